/*
 * Handles sticky notes. New items get the sticky-note item class, and before each update the
 * subject and the text body are kept in step with each other.
 */
using System;
using Syrilix.Common;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class NoteDefinition<T> : ExchangeItemTypeDefinition<T> where T : Item
    {
        public NoteDefinition(ExchangeAccess service) : base(service, ItemType.Note)
        {
        }

        public override Item CreateNew()
        {
            var item = base.CreateNew();
            item.ItemClass = "ipm.stickynote";
            return item;
        }

        public override void Update(Item item)
        {
            // Reads TextBody without a null check, so the text body has to be loaded before Update
            // is called.
            var subject = item.Subject;
            var text = item.TextBody.Text;

            var isSubjectEmpty = string.IsNullOrEmpty(subject);
            var isTextEmpty = string.IsNullOrEmpty(text);

            // With neither a subject nor text there is nothing to sync, and the update is skipped
            // entirely without reaching the server.
            if (isSubjectEmpty && isTextEmpty)
            {
                return;
            }

            if (isTextEmpty)
            {
                //The display text is written to the body.
                item.Body.Text = subject;
            }
            else
            {
                // The subject becomes the first line of the text. The index of the first newline,
                // or -1 if there is none, is passed to SubstringOrAll.
                var endIndex = text.IndexOf(Environment.NewLine, StringComparison.Ordinal);
                item.Subject = text.SubstringOrAll(0, endIndex);
            }

            base.Update(item);
        }
    }
}
