/*
 * Declares an internal exception type with the usual four constructors, each passing its message
 * and inner exception straight to the Exception base.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint
{
    [Serializable]
    [DebuggerNonUserCode]
    internal class UnsupportedFieldExeption : Exception
    {
        public UnsupportedFieldExeption()
        {
        }

        public UnsupportedFieldExeption(string message) : base(message)
        {
        }

        public UnsupportedFieldExeption(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data, which goes with the Serializable attribute
        /// above.
        /// </summary>
        protected UnsupportedFieldExeption(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
