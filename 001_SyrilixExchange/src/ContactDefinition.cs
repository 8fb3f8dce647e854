/*
 * Updates contacts after clearing the mailbox type of each stored email address, then hands the
 * item to the generic update. Items that are not contacts go straight to the base update.
 */
using System;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class ContactDefinition<T> : ExchangeItemTypeDefinition<T> where T : Item
    {
        public ContactDefinition(ExchangeAccess service) : base(service, ItemType.Contact)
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

            //The EmailAddress, MailboxType is readonly.
            foreach (EmailAddressKey key in Enum.GetValues(typeof(EmailAddressKey)))
            {
                EmailAddress emailAddress;
                // TryGetValue leaves emailAddress null for a key the contact has no entry for, so
                // absent slots are skipped below.
                contact.EmailAddresses.TryGetValue(key, out emailAddress);

                if (emailAddress != null)
                {
                    emailAddress.MailboxType = null;
                }
            }

            base.Update(item);
        }
    }
}
