using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// A conflict that the conflict resolution does not resolve and that stops the run.
    /// </summary>
    [Serializable]
    public class SynchronizationConflictException : Exception
    {
        public SynchronizationConflictException() { }

        public SynchronizationConflictException(string message) : base(message) { }

        public SynchronizationConflictException(string message, Exception innerException) : base(message, innerException) { }

        protected SynchronizationConflictException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
