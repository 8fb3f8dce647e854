/*
 * Treats notes as sticky notes: a new item gets the class "ipm.stickynote", and Update fills an
 * empty subject or body from the other before saving.
 */
using System;
using Syrilix.Common;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class NoteDefinition<T> : ExchangeItemTypeDefinition<T> where T : Item
	{
		public NoteDefinition(ExchangeService service)
			: base(service, ItemType.Note)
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
			var providedSubject = item.Subject;
			var providedBody = item.TextBody.Text;

			// hasSubject and hasBody are true when that text is empty.
			var hasSubject = string.IsNullOrEmpty(providedSubject);
			var hasBody = string.IsNullOrEmpty(providedBody);

			// When both are empty the method returns without calling base.Update, so nothing is
			// saved.
			if (hasSubject && hasBody)
				return;
			if (hasBody)
				item.Body.Text = providedSubject;
			else
			{
				// The subject becomes the body text from position 0 up to the first
				// Environment.NewLine.
				var breakIndex = providedBody.IndexOf(Environment.NewLine, StringComparison.Ordinal);
				item.Subject = providedBody.SubstringOrAll(0, breakIndex);
			}
			base.Update(item);
		}
	}
}
