using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// An ADO.NET provider that is not registered or cannot be created.
    /// </summary>
    [Serializable]
    public class InvalidProviderException : Exception
    {
        public InvalidProviderException() { }

        public InvalidProviderException(string message) : base(message) { }

        public InvalidProviderException(string message, Exception innerException) : base(message, innerException) { }

        protected InvalidProviderException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
