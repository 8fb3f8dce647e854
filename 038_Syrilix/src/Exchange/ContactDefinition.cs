/*
 * Before a contact is updated, clears the MailboxType of each email address entry and then runs
 * the base update; items that are not contacts go straight to the base update.
 */
using System;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
	internal class ContactDefinition<T> : ExchangeItemTypeDefinition<T> where T : Item
	{
		public ContactDefinition(ExchangeService service)
			: base(service, ItemType.Contact)
		{
		}

		public override void Update(Item item)
		{
			var contact = item as Contact;
			if (contact == null)
			{
				base.Update(item);
				return;
			}
			foreach (EmailAddressKey addressKey in Enum.GetValues(typeof(EmailAddressKey)))
			{
				EmailAddress address;
				// TryGetValue leaves address null for a key with no entry, and such keys are
				// skipped.
				contact.EmailAddresses.TryGetValue(addressKey, out address);
				if (address != null)
					address.MailboxType = null;
			}
			base.Update(item);
		}
	}
}
