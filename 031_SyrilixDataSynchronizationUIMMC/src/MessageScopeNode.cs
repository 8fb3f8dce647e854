/*
 * Turns a MessageViewModel into an MMC scope node whose only view is a message view. The view
 * shows the model's title and message, with an icon taken from the model's message type by
 * GetMessageIcon. The node's display name and the view's display name both come from the model.
 */
using Microsoft.ManagementConsole;
using System;

namespace Syrilix.Data.Synchronization.UI.MMC
{
    /// <summary>
    /// The NodeType GUID is how MMC identifies this node type; the constants below repeat the same
    /// GUID and description.
    /// </summary>
    [NodeType("{65124ae8-ece7-48fb-9ee4-c4c0fb3b13b6}", Description = "Data Entity Scope Node")]
    public class MessageScopeNode : ScopeNodeBase
    {
        private const string GUID = "{65124ae8-ece7-48fb-9ee4-c4c0fb3b13b6}";
        private const string DESCRIPTION = "Data Entity Scope Node";

        public MessageScopeNode(MessageViewModel model) : base(model)
        {
            base.DisplayName = model.DisplayName;
            MessageViewDescription messageViewDescription = new MessageViewDescription(model.Title, model.Message, MessageScopeNode.GetMessageIcon(model.MessageType));
            messageViewDescription.DisplayName = model.DisplayName;
            // The extra local changes nothing, since it holds the same view description that was
            // already configured.
            MessageViewDescription messageViewDescription1 = messageViewDescription;
            base.ViewDescriptions.Add(messageViewDescription1);
        }

        /// <summary>
        /// Each of the five MessageType values maps to the MessageViewIcon of the same name; for
        /// example, MessageType.Warning gives MessageViewIcon.Warning. Any other value, such as an
        /// integer cast to MessageType, skips every case and throws ArgumentOutOfRangeException.
        /// </summary>
        private static MessageViewIcon GetMessageIcon(MessageType messageType)
        {
            MessageType messageType1 = messageType;
            switch (messageType1)
            {
                case MessageType.Error:
                    {
                        return MessageViewIcon.Error;
                    }
                case MessageType.Information:
                    {
                        return MessageViewIcon.Information;
                    }
                case MessageType.None:
                    {
                        return MessageViewIcon.None;
                    }
                case MessageType.Warning:
                    {
                        return MessageViewIcon.Warning;
                    }
                case MessageType.Question:
                    {
                        return MessageViewIcon.Question;
                    }
            }
            throw new ArgumentOutOfRangeException(string.Format("The message type '{0}' is not supported!", messageType));
        }
    }
}
