/*
 * Exception type with the standard four constructors; the protected one rebuilds the exception
 * during deserialization, as the Serializable attribute requires.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint
{
    [Serializable, DebuggerNonUserCode]
    public class UnknownListItemException : Exception
    {
        public UnknownListItemException()
        {
        }

        public UnknownListItemException(string message) : base(message)
        {
        }

        public UnknownListItemException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UnknownListItemException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
