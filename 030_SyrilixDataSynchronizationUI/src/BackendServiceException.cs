/*
 * An exception type that carries only a message, or a message with an inner exception.
 */
using System;

namespace Syrilix.Data.Synchronization.UI
{
    public class BackendServiceException : Exception
    {
        public BackendServiceException(string message) : base(message)
        {
        }

        public BackendServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
