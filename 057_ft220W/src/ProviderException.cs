namespace ft220W
{
    using System;

    /// <summary>
    /// Internal implementation.
    /// </summary>
    internal class ProviderException : ENT 
    {
        /// <summary>
        /// Construct a error exception declaration with specific detail.
        /// </summary>
        /// <param name="message">
        /// Error detail description.
        /// </param>
        public ProviderException(string message) : base("", message)
        {
        }

        /// <summary>
        /// Wrap an exception object into an instance of this exception.
        /// </summary>
        /// <param name="innerException">
        /// Exception object which you need to wrap
        /// </param>
        public ProviderException(Exception innerException) : base("", innerException.Message, innerException)
        {
        }
    }
}
