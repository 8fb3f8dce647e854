/*
 * Exception type with message-only and message-plus-cause constructors, each passing its arguments
 * straight to Exception.
 */
using System;

namespace Syrilix.Web
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly.
    /// </summary>
    class InvalidAuthenticationDescriptionException : Exception
    {
        public InvalidAuthenticationDescriptionException(string message)
            : base(message)
        { }

        public InvalidAuthenticationDescriptionException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
