using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI
{
    /// <summary>
    /// Information about a message.
    /// </summary>
    public class MessageViewModel : ViewModelBase
    {
        /// <summary>
        /// All four values are set only here. The properties have private setters, so a message
        /// never changes after it is constructed.
        /// </summary>
        public MessageViewModel(string name, string title, string message, MessageType messageType)
        {
            DisplayName = name;
            Title = title;
            Message = message;
            MessageType = messageType;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public string Message { get; private set; }

        /// <summary>
        /// Gets the type of the message.
        /// </summary>
        /// <value>
        /// The type of the message.
        /// </value>
        public MessageType MessageType { get; private set; }
    }
}
