/*
 * Exception type the naming enforcers throw when a value breaks a restriction, carrying a message
 * and an optional inner exception.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Common
{
    /// <summary>
    /// Exception that is thrown when a pre-defined naming restriction is violated.
    /// </summary>
    [Serializable]
    [DebuggerNonUserCodeAttribute]
    public class NamingRestrictionViolationException : Exception
    {
        public NamingRestrictionViolationException(string message) : base(message)
        {
        }

        public NamingRestrictionViolationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor matching the Serializable attribute, so the exception can be
        /// rebuilt from SerializationInfo.
        /// </summary>
        protected NamingRestrictionViolationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
