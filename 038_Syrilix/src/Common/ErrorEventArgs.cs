using System;

namespace Syrilix.Common
{
    /// <summary>
    /// Provides information used by classes reacting to error events.
    /// </summary>
    internal class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorEventArgs" /> class.
        /// </summary>
        /// <param name="ex">The exception.</param>
        protected ErrorEventArgs(Exception ex)
        {
            // The constructor is protected, so only derived types create these arguments.
            Exception = ex;
        }

        /// <summary>
        /// Gets the <see cref="Exception" /> related to the error.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether further execution should continue.
        /// </summary>
        public bool Continue
        {
            // Defaults to false, so handlers must set it explicitly for execution to go on.
            get;
            set;
        }
    }
}
