using System;
using System.Runtime.Serialization;

namespace Syrilix.Reflection
{
    /// <summary>
    /// Thrown when a property or an index that is read does not exist.
    /// </summary>
    [Serializable]
    public class UnknownPropertyException : Exception
    {
        public UnknownPropertyException(string message) : base(message)
        {
        }

        public UnknownPropertyException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UnknownPropertyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
