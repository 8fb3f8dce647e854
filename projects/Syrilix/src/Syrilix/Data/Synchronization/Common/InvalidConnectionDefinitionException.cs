using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A connection definition that cannot be read or does not hold together.
    /// </summary>
    [Serializable]
    public class InvalidConnectionDefinitionException : Exception
    {
        public InvalidConnectionDefinitionException() { }

        public InvalidConnectionDefinitionException(string message) : base(message) { }

        public InvalidConnectionDefinitionException(string message, Exception innerException) : base(message, innerException) { }

        protected InvalidConnectionDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
