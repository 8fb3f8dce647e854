/*
 * Defines an internal exception type with the usual constructors: empty, message only, message
 * with inner exception, and the serialization constructor.
 */
namespace Syrilix.Exchange
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    [Serializable]
    [DebuggerNonUserCode]
    internal class UnsupportedFieldException : Exception
    {
        public UnsupportedFieldException()
        {
        }

        public UnsupportedFieldException(string message)
            : base(message)
        {
        }

        public UnsupportedFieldException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized state, which the base constructor restores,
        /// including its message.
        /// </summary>
        protected UnsupportedFieldException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
