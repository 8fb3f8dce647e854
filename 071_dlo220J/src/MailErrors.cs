/*
 * Holds the English texts of the mail provider's error messages in one shared catalog and turns
 * them into exceptions. The static instance u is filled once in the constructor, with each key
 * mapped to the text to show. l hands that instance, the operation name, the message key and its
 * format arguments to CatalogErrors.K, and callers throw the ProviderException it returns. ct is
 * the lookup side: it returns the stored text for a key only in the CatalogErrors.V locale.
 */
using System;
using EvdeFen.Sql;

namespace dlo220J
{
	internal class MailErrors : ITranslationCatalog
	{
		public static MailErrors u = new MailErrors();

		/// <summary>
		/// Key is the message as callers pass it to l, and value is the text ct returns, so a
		/// caller's literal wording is what gets looked up.
		/// </summary>
		private PJY<string, string> messages = null;

		protected internal MailErrors()
		{
			messages = new PJY<string, string>();
			messages.k("'startid' is only valid when 'uidmode' is FALSE.", "'startid' is only valid when 'uidmode' is FALSE.");
			messages.k("'sortcriteria' is only valid when 'uidmode' is TRUE.", "'sortcriteria' is only valid when 'uidmode' is TRUE.");
			messages.k("The operation {0} has not been mapped.", "The operation {0} has not been mapped.");
			messages.k("You must specify the protocol to be used, either IMAP or POP.", "You must specify the protocol to be used, either IMAP or POP.");
			messages.k("Invalid flag {0} included in the search criteria.", "Invalid flag {0} included in the search criteria.");
			// A few entries store wording that differs from their key, as here and in the ORDER BY
			// column entry below; ct returns the stored wording, not the key.
			messages.k("The operator {0} is not supported for the column {1}", "'{0} is not supported for the column {1}");
			messages.k("Only COUNT(*) and COUNT(Id) are supported. Filtering with WHERE clauses is not supported.", "Only COUNT(*) and COUNT(Id) are supported. Filtering with WHERE clauses is not supported.");
			messages.k("You must specify a new mailbox name.", "You must specify a new mailbox name.");
			messages.k("Action not supported. You must execute SELECT, UPDATE, INSERT, or DELETE.", "Action not supported. You must execute SELECT, UPDATE, INSERT, or DELETE.");
			messages.k("To send an email, you must specify the ToEmail and Subject.  To put an email, you must specify a mailbox.", "To send an email, you must specify the ToEmail and Subject.  To put an email, you must specify a mailbox.");
			messages.k("You must specify a MessageBody.", "You must specify a MessageBody.");
			messages.k("Attachments and AttachmentData must contain the same number of items when specifying attachment data.", "Attachments and AttachmentData must contain the same number of items when specifying attachment data.");
			messages.k("You cannot update multiple Labels, Flags, or Mailboxes at the same time.", "You cannot update multiple Labels, Flags, or Mailboxes at the same time.");
			messages.k("This feature is limited to use with Google only.", "This feature is limited to use with Google only.");
			messages.k("You must specify both the the Message Id of the message you want to move.", "You must specify both the the Message Id of the message you want to move.");
			messages.k("You cannot update this column.", "You cannot update this column.");
			messages.k("You must specify the Id of the mail item to delete.", "You must specify the Id of the mail item to delete.");
			messages.k("To send an email, you must specify the ToEmail and Subject.", "To send an email, you must specify the ToEmail and Subject.");
			messages.k("Gmail does not support ordering results.", "Gmail does not support ordering results.");
			messages.k("You cannot ORDER BY the {0} column with IMAP. Only Date, To, From, CC, Subject, and Size are available for ORDER BY.", "You can not ORDER BY the {0} column with IMAP. Only Date, To, From, CC, Subject, and Size are available for ORDER BY.");
			messages.k("ORDER BY is not supported for the {0} table", "ORDER BY is not supported for the {0} table");
		}

		/// <summary>
		/// Format arguments, such as the values for {0} and {1}, are passed on unchanged to
		/// CatalogErrors.K.
		/// </summary>
		public static ProviderException l(string operation, string message, params object[] args)
		{
			return CatalogErrors.K(MailErrors.u, operation, message, args);
		}

		/// <summary>
		/// Falls back to the key in every other case: a locale other than CatalogErrors.V, or a
		/// looked-up value for which jB holds. Example: ct(V, "You must specify a MessageBody.")
		/// returns that same text. The locale must not be null, because Equals is called on it.
		/// </summary>
		public string ct(string locale, string key)
		{
			string text = key;
			if (locale.Equals(CatalogErrors.V))
			{
				string translated = messages.e(key);
				if (!TextHelpers.jB(translated))
				{
					text = translated;
				}
			}
			return text;
		}
	}
}
