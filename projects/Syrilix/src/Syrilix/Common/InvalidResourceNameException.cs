using System;
using System.Runtime.Serialization;

namespace Syrilix.Common
{
    /// <summary>
    /// Thrown when an assembly holds no embedded resource of the requested name.
    /// </summary>
    [Serializable]
    public class InvalidResourceNameException : Exception
    {
        public InvalidResourceNameException(string message) : base(message)
        {
        }

        public InvalidResourceNameException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidResourceNameException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
