using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.MainSystem
{
    /// <summary>
    /// Exception thrown when something wents wrong during initialization.
    /// </summary>
    [Serializable, DebuggerNonUserCode]
    public class NotInitializedException : Exception
    {
        /// <summary>
        /// Constructs a NotInitializedException.
        /// </summary>
        public NotInitializedException()
        {
        }

        /// <summary>
        /// Constructs a NotInitializedException.
        /// </summary>
        /// <param name="message">Message.</param>
        public NotInitializedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructs a NotInitializedException.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="innerException">Inner exception.</param>
        public NotInitializedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructs a NotInitializedException.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="context">Strreaming context.</param>
        protected NotInitializedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
