/*
 * Exception raised when there are more connections than allowed. The protected constructor,
 * together with the Serializable attribute, lets the exception be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// More connections than the license allows.
    /// </summary>
    [Serializable]
    public class ConnectionLimitExceededException : Exception
    {
        public ConnectionLimitExceededException() { }

        public ConnectionLimitExceededException(string message) : base(message) { }

        public ConnectionLimitExceededException(string message, Exception innerException) : base(message, innerException) { }

        protected ConnectionLimitExceededException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
