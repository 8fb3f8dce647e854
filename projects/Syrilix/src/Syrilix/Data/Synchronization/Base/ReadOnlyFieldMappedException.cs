/*
 * Exception raised when a mapping would write to a read-only field, offering the standard
 * constructors and the serialization constructor that [Serializable] relies on.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// A read-only field that a mapping would write to.
    /// </summary>
    [Serializable]
    public class ReadOnlyFieldMappedException : Exception
    {
        public ReadOnlyFieldMappedException() { }

        public ReadOnlyFieldMappedException(string message) : base(message) { }

        public ReadOnlyFieldMappedException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        protected ReadOnlyFieldMappedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
