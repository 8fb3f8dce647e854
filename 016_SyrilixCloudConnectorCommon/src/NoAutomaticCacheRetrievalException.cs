/*
 * Declares an exception type that carries a message and an optional inner exception, and that can
 * be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.CloudConnector.Common
{
    [Serializable]
    public class NoAutomaticCacheRetrievalException : Exception
    {
        public NoAutomaticCacheRetrievalException(string message) : base(message)
        {
        }

        public NoAutomaticCacheRetrievalException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Used during deserialization to rebuild the base Exception state from the stored
        /// SerializationInfo.
        /// </summary>
        protected NoAutomaticCacheRetrievalException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

    }
}
