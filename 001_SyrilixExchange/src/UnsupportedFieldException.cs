/*
 * Thrown when a field is set to a value the Exchange layer does not support, for example marking
 * an appointment as all-day or recurring.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Exchange
{
    [Serializable]
    [DebuggerNonUserCode]
    public class UnsupportedFieldException : Exception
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
        /// This constructor lets the [Serializable] exception be rebuilt from serialized data.
        /// </summary>
        protected UnsupportedFieldException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
