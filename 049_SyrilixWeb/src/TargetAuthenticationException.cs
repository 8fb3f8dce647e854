/*
 * Defines an authentication failure tied to a target; it derives from AuthenticationException, so
 * handlers for that base type also catch it.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Authentication;

namespace Syrilix.Web
{
    [Serializable]
    [DebuggerNonUserCode]
    public class TargetAuthenticationException : AuthenticationException
    {
        public TargetAuthenticationException()
        {
        }

        public TargetAuthenticationException(string message) : base(message)
        {
        }

        public TargetAuthenticationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor rebuilds the exception from SerializationInfo, which the
        /// Serializable attribute relies on.
        /// </summary>
        protected TargetAuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
