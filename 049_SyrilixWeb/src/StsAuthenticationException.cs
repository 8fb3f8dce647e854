/*
 * An AuthenticationException subclass that adds only the standard constructors, so callers can
 * catch it separately from other authentication failures. DebuggerNonUserCode makes the debugger
 * step over its code.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Authentication;

namespace Syrilix.Web
{
    [DebuggerNonUserCode]
    [Serializable]
    public class StsAuthenticationException : AuthenticationException
    {
        public StsAuthenticationException()
        {
        }

        public StsAuthenticationException(string message) : base(message)
        {
        }

        public StsAuthenticationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets serialization rebuild the exception, as [Serializable] requires.
        /// </summary>
        protected StsAuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
