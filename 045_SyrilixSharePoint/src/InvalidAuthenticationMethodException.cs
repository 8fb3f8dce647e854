/*
 * Exception type whose constructors only pass their arguments on to the matching Exception
 * constructors and add no state of their own.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint
{
    [Serializable]
    [DebuggerNonUserCode()]
    public class InvalidAuthenticationMethodException : Exception
    {
                 

        public InvalidAuthenticationMethodException() { }

        public InvalidAuthenticationMethodException(string message) : base(message) { }

        public InvalidAuthenticationMethodException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Protected serialization constructor, which the Serializable attribute relies on to
        /// rebuild an instance.
        /// </summary>
        protected InvalidAuthenticationMethodException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
