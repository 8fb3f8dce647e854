using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Syrilix.CloudConnector.Common
{
    /// <summary>
    /// Raised when an item's name breaks a data source's naming rules. There is no parameterless
    /// constructor, so every instance carries a message; the CA1032 suppression covers that gap.
    /// [Serializable] needs the protected serialization constructor: without it, deserializing the
    /// exception fails. The debugger steps over these members.
    /// </summary>
    [Serializable]
    [DebuggerNonUserCode]
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
    public class NamingRestrictionViolationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the NamingRestrictionViolationException class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public NamingRestrictionViolationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NamingRestrictionViolationException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The inner exception.</param>
        public NamingRestrictionViolationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NamingRestrictionViolationException class with serialized data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected NamingRestrictionViolationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
