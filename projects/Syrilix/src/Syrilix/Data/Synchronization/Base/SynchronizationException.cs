/*
 * Exception that reports a failed synchronization run, offering the usual constructors and the
 * deserialization constructor that [Serializable] needs.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// A run that failed.
    /// </summary>
    [Serializable]
    public class SynchronizationException : Exception
    {
        public SynchronizationException() { }

        public SynchronizationException(string message) : base(message) { }

        public SynchronizationException(string message, Exception innerException) : base(message, innerException) { }

        protected SynchronizationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
