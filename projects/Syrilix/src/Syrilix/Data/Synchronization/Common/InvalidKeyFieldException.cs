using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A primary or replication key field that the table of an entity does not hold or cannot use.
    /// </summary>
    [Serializable]
    public class InvalidKeyFieldException : Exception
    {
        public InvalidKeyFieldException() { }

        public InvalidKeyFieldException(string message) : base(message) { }

        public InvalidKeyFieldException(string message, Exception innerException) : base(message, innerException) { }

        protected InvalidKeyFieldException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
