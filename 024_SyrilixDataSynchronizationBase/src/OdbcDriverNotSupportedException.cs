/*
 * Defines a serializable exception type with the standard constructors, so callers can raise it
 * bare, with a message, or with a message wrapping an inner exception.
 */
namespace Syrilix.Data.Synchronization.Base
{
    using global::System;
    using global::System.Runtime.Serialization;

    [Serializable]
    public class OdbcDriverNotSupportedException : Exception
    {
        public OdbcDriverNotSupportedException()
        {
        }

        public OdbcDriverNotSupportedException(string message) : base(message)
        {
        }

        public OdbcDriverNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception during deserialization; since the class adds no fields, the base
        /// class restores all state.
        /// </summary>
        protected OdbcDriverNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
