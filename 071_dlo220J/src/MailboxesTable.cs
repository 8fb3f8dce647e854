/*
 * Serves the mailbox table by setting the operation name o in d before a.Oa runs with this object
 * as row handler. With B set, SELECT lists mailboxes or reads one mailbox's info, INSERT creates,
 * UPDATE renames and DELETE removes. Without B, only SELECT is answered. vc renames the returned
 * mailbox, messages and recent fields to the table's column names.
 */
using System;
using System.Data;

namespace dlo220J {
	internal class MailboxesTable : MailTableBase, IMailOperation, IOperationRowHandler {
		protected internal bool isSelect = false;

		/// <summary>
		/// The two arrays are paired by index. A value is written under the target name only when
		/// the source is non-empty and the names differ ignoring case, so a row with messages 12
		/// also gets MessagesCount 12.
		/// </summary>
		protected internal static void CopyRenamedFields(NamedValueItem row, string[] sourceFields, string[] targetFields) {
			for (int index = 0; index < sourceFields.Length; index++) {
				if (TextHelpers.jB(row.hv(sourceFields[index])) || sourceFields[index].ToLower().Equals(targetFields[index].ToLower())) {
					continue;
				}

				row.Uc(targetFields[index], row.hv(sourceFields[index]));
			}
		}

		public string Sz() {
			string result = "";
			return result;
		}

		public void Sh(OperationContext context) {
			this.Mi(context);
			// A null R counts as SELECT, and vc checks R for null too.
			this.isSelect = (R == null || R.GetStatementType() == EvdeFen.Sql.StatementType.SELECT);
			if (this.B) {
				this.PrepareImapOperation();
			}
			else if (this.isSelect) {
				a.FS("Id", "Inbox");
				a.FS("Mailbox", "Inbox");
				a.FS("MessagesCount", "0");
				a.FS("RecentMessagesCount", "0");
				a.BX();
			}
			else {
				throw MailTableErrors.k("Mailboxes", "POP does not support mailboxes. Only INBOX is available.");
			}

			this.ChooseComponent();

			d.Uc("operation", o);

			this.h = TextHelpers.Lr(o, "popGetPart");
			a.Oa(m, d, this);
		}

		protected internal void PrepareImapOperation() {
			if (this.isSelect) {
				this.PrepareSelect();
			}
			else if (R.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || R.IsStoredProcedure()) {
				o = "imapCreateMailbox";
			}
			else if (R.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE) {
				this.PrepareRename();
			}
			else if (R.GetStatementType() == EvdeFen.Sql.StatementType.DELETE) {
				this.PrepareDelete();
			}
		}

		private void PrepareSelect() {
			// A given Mailbox asks for that mailbox's info. Otherwise all mailboxes are listed,
			// with searchcriteria falling back to "*".
			if (!TextHelpers.jB(a.Ba("Mailbox"))) {
				o = "imapGetMailboxInfo";
				d.Uc("mailbox", a.Ba("Mailbox"));
			}
			else {
				o = "imapListMailboxes";
				d.Uc("searchcriteria", TextHelpers.Lc(a.Ba("Mailbox"), "*"));
				d.Uc("outputMailboxOnly", "true");
			}
		}

		/// <summary>
		/// The new name comes from Mailbox and the current one from Id. It throws when no new name
		/// is given.
		/// </summary>
		private void PrepareRename() {
			if (TextHelpers.jB(a.Ba("Mailbox"))) {
				throw MailErrors.l("Mailboxes", "You must specify a new mailbox name.");
			}

			o = "imapRenameMailbox";
			d.Uc("newname", d.hv("Mailbox"));
			d.Uc("mailbox", d.hv("Id"));
		}

		private void PrepareDelete() {
			o = "imapDeleteMailbox";
			// mailbox is filled from Id only when there is no Mailbox value.
			if (TextHelpers.jB(a.Ba("Mailbox"))) {
				d.Uc("mailbox", d.hv("Id"));
			}
		}

		public void vc(NamedValueItem row) {
			// After a successful INSERT, the row gets the value read through a.Ba("Mailbox").
			if (R != null && R.GetStatementType() == EvdeFen.Sql.StatementType.INSERT && TextHelpers.Lg(row.hv("success"), false)) {
				row.Uc("Mailbox", a.Ba("Mailbox"));
			}

			MailboxesTable.CopyRenamedFields(row, this.sourceFields, this.targetFields);

			if (this.h) {
				this.Y(row);
			}

			a.BX();
		}

		protected internal virtual void ChooseComponent() {
			if (this.B) {
				m = new ImapComponent();
			}
		}

		protected internal string[] targetFields = { "Id", "MessagesCount", "RecentMessagesCount" };
		protected internal string[] sourceFields = { "mailbox", "messages", "recent" };
	}
}
