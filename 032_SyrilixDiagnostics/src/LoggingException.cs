/*
 * Wraps a failure that occurred while logging, keeping the original as inner exception.
 */
using System;

namespace Syrilix.Diagnostics
{
    public class LoggingException : Exception
    {
        public LoggingException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
