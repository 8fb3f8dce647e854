/*
 * Maps a SQL statement on the mailbox table to an IMAP mailbox request or, on the POP path, to a
 * fixed Inbox answer. rL sets d, lets w choose t on the IMAP path, stores t as the operation
 * attribute and hands the executor, Y and itself to cjz.Gj. rA(AttributeItem) renames result
 * columns with p and adds @affectedrows for successful changes.
 */
namespace reo220X {
	using System;
	
	using EvdeFen.Sql;
	
	using System.Net.Sockets;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;
	using System.Windows.Forms;
	
	internal class MailboxesOperation : EmailOperationBase, IEmailOperation, IRowReceiver {
		protected internal bool d;
		public string rA() {
			string text = "";
			return text;
		}
		public void rL(OperationRun info) {
			J(info);
			// A missing statement is treated the same as SELECT.
			this.d = (this.e == null || this.e.GetStatementType() == StatementType.SELECT);
			bool flag = !this.c;
			if (!flag) {
				this.w();
			} else {
				flag = !this.d;
				if (!flag) {
					// POP offers only Inbox, so a SELECT writes one fixed row with zero counts and
					// any other statement throws.
					this.cjz.jY("Id", "Inbox");
					this.cjz.jY("Mailbox", "Inbox");
					this.cjz.jY("MessagesCount", "0");
					this.cjz.jY("RecentMessagesCount", "0");
					this.cjz.qX();
				} else {
					throw PopErrors.x("Mailboxes", "POP does not support mailboxes. Only INBOX is available.", new object[0]);
				}
			}
			this.uj();
			this.Y.LA("operation", this.t);
			this.W = pH.kd(this.t, "popGetPart");
			this.cjz.Gj(this.f, this.Y, this);
		}
		protected internal void w() {
			bool flag = !this.d;
			if (!flag) {
				this.PrepareSelect();
			} else {
				flag = (this.e.GetStatementType() != StatementType.INSERT && !this.e.IsStoredProcedure());
				if (!flag) {
					this.t = "imapCreateMailbox";
				} else {
					flag = !(this.e.GetStatementType() == StatementType.UPDATE);
					if (!flag) {
						this.PrepareRename();
					} else {
						flag = !(this.e.GetStatementType() == StatementType.DELETE);
						if (!flag) {
							this.PrepareDelete();
						}
					}
				}
			}
		}
		private void PrepareSelect() {
			// imapGetMailboxInfo is used when Mailbox fails pH.Jn. Otherwise every mailbox is
			// listed, with searchcriteria taken from pH.kM of Mailbox and "*".
			bool flag = pH.Jn(this.cjz.qv("Mailbox"));
			if (!flag) {
				this.t = "imapGetMailboxInfo";
				this.Y.LA("mailbox", this.cjz.qv("Mailbox"));
			} else {
				this.t = "imapListMailboxes";
				this.Y.LA("searchcriteria", pH.kM(this.cjz.qv("Mailbox"), "*"));
				this.Y.LA("outputMailboxOnly", "false");
			}
		}
		/// <summary>
		/// A rename takes the new name from Mailbox and the current name from Id.
		/// </summary>
		private void PrepareRename() {
			bool flag = !pH.Jn(this.cjz.qv("Mailbox"));
			if (!flag) {
				throw OperationErrors.O("Mailboxes", "You must specify a new mailbox name.", new object[0]);
			}
			this.t = "imapRenameMailbox";
			this.Y.LA("newname", this.Y.qo("Mailbox"));
			this.Y.LA("mailbox", this.Y.qo("Id"));
		}
		/// <summary>
		/// Id is used as the mailbox name only when pH.Jn holds for Mailbox.
		/// </summary>
		private void PrepareDelete() {
			this.t = "imapDeleteMailbox";
			bool flag = !pH.Jn(this.cjz.qv("Mailbox"));
			if (!flag) {
				this.Y.LA("mailbox", this.Y.qo("Id"));
			}
		}
		public void rA(AttributeItem info) {
			// A successful INSERT copies Mailbox from cjz onto the result.
			bool flag = this.e == null || this.e.GetStatementType() != StatementType.INSERT || !pH.kk(info.qo("success"), false);
			if (!flag) {
				info.LA("Mailbox", this.cjz.qv("Mailbox"));
			}
			MailboxesOperation.p(info, this.I, this.D);
			if (!this.d && pH.kk(info.qo("success"), false)) {
				info.LA("@affectedrows", "1");
			}
			flag = !this.W;
			if (!flag) {
				base.E(info);
			}
			this.cjz.qX();
		}
		protected internal virtual void uj() {
			bool flag = !this.c;
			if (!flag) {
				this.f = new ExecuteImapOperation();
			}
		}
		/// <summary>
		/// Copies each source value to the target name at the same index. It skips values that pass
		/// pH.Jn and names that are equal ignoring case. Here mailbox, messages and recent become
		/// Id, MessagesCount and RecentMessagesCount.
		/// </summary>
		protected internal static void p(AttributeItem info, string[] sourceNames, string[] targetNames) {
			int i = 0;
			while (i < sourceNames.Length) {
				bool flag = pH.Jn(info.qo(sourceNames[i]));
				if (flag || sourceNames[i].ToLower().Equals(targetNames[i].ToLower())) {
				} else {
					info.LA(targetNames[i], info.qo(sourceNames[i]));
				}
				i++;
			}
		}

		protected internal string[] D = new string[]
		{
			"Id",
			"MessagesCount",
			"RecentMessagesCount"
		};
		protected internal string[] I = new string[]
		{
			"mailbox",
			"messages",
			"recent"
		};
	}
}
