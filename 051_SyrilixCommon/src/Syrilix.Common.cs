using System;
using System.Runtime.Serialization;

namespace Syrilix.Common
{
    /// <summary>
    /// Is thrown if there is an attempt to retrieve a value but no retrieval callback has been specified.
    /// </summary>
    [Serializable]
    public class NoAutomaticCacheRetrievalException : Exception
    {
        /// <summary>
        /// Thrown by caches built without a retrieval callback when a value is read before it has
        /// been set.
        /// </summary>
        public NoAutomaticCacheRetrievalException(string message) : base(message)
        {
        }

        public NoAutomaticCacheRetrievalException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Required so the exception can be deserialized.
        /// </summary>
        protected NoAutomaticCacheRetrievalException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Thrown if values cannot be converted to other types.
    /// </summary>
    [Serializable]
    public class ConversionException : Exception
    {
        /// <summary>
        /// Wraps overflow, cast and format failures raised during a conversion.
        /// </summary>
        public ConversionException(string message) : base(message)
        {
        }

        public ConversionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ConversionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
