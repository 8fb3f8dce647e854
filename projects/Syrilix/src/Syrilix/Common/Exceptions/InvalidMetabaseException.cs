using System;
using System.Runtime.Serialization;

namespace Syrilix.Common.Exceptions
{
    /// <summary>
    /// Thrown when the stored metabase of a synchronization table can not be adjusted to the
    /// current schema of its data source.
    /// </summary>
    [Serializable]
    public class InvalidMetabaseException : Exception
    {
        public InvalidMetabaseException(string message) : base(message)
        {
        }

        public InvalidMetabaseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidMetabaseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
