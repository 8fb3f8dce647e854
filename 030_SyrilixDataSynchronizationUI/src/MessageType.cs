namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// An enumeration that represents the message type.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// The error message (an error occurred during processing).
        /// </summary>
        Error,

        /// <summary>
        /// The information message (the engine provides information about its status).
        /// </summary>
        Information,

        /// <summary>
        /// The empty message.
        /// </summary>
        None,

        /// <summary>
        /// The question message.
        /// </summary>
        Question,

        /// <summary>
        /// The warning message (the engine has detected a problem during processing,
        /// but it was able to continue).
        /// </summary>
        Warning
    }
}
