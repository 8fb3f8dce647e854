using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A data entity definition that is missing or does not hold together.
    /// </summary>
    [Serializable]
    public class InvalidDataEntityException : Exception
    {
        public InvalidDataEntityException() { }

        public InvalidDataEntityException(string message) : base(message) { }

        public InvalidDataEntityException(string message, Exception innerException) : base(message, innerException) { }

        protected InvalidDataEntityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
