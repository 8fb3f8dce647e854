using System;
using System.Runtime.Serialization;
using System.Security.Authentication;

namespace Syrilix.Web
{
    /// <summary>
    /// The protected constructor lets the exception be deserialized, which Serializable types need.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class StsAuthenticationException : AuthenticationException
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

        protected StsAuthenticationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
