/*
 * Exception type that adds nothing to Exception beyond the usual four constructors, so handlers
 * can only tell it apart by its type.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace Syrilix.Data
{
    /// <summary>
    /// DebuggerNonUserCode makes the debugger step over these constructors.
    /// </summary>
    [Serializable]
    [DebuggerNonUserCode]
    public class InvalidAuthenticationMethodException : Exception
    {
        #region Constructors

        public InvalidAuthenticationMethodException()
        {
        }

        public InvalidAuthenticationMethodException(string message)
            : base(message)
        {
        }

        public InvalidAuthenticationMethodException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The serialization constructor lets the Serializable type be rebuilt from
        /// SerializationInfo when deserialized.
        /// </summary>
        protected InvalidAuthenticationMethodException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
