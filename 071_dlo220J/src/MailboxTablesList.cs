/*
 * Lists the mailbox tables, one row each with name, full name, type, schema and catalog. Names
 * come from d's TableName or Tables entries when present. Otherwise a MailboxesTable operation
 * runs with Action SysTables, with this object as row handler.
 */
using System;
using EvdeFen.Sql;

namespace dlo220J {
	internal class MailboxTablesList : MailTableBase, IMailOperation, IOperationRowHandler {
		protected internal string schemaName;
        protected internal string catalogName;

		public string Sz() {
			string result = "";
			return result;
		}

		public void Sh(OperationContext context) {
			// Nothing is written when OperationHelpers.gT rejects the context.
			if (!OperationHelpers.gT(context)) {
				return;
			}

			Mi(context);

			schemaName = F.GetSchemaName();
			catalogName = F.GetCatalogName();

			// A single TableName is used before the Tables list, and each name becomes one row.
			if (d.hj("TableName") > 0) {
				a.FS("TableName", d.hv("TableName"));
				a.BX();
			}
			else if (d.hj("Tables") > 0) {
				for (int index = 0; index < d.hj("Tables"); index++) {
					a.FS("TableName", d.UR("Tables", index));
					a.BX();
				}
			} else {
				d.Uc("Action", "SysTables");
				a.Oa(CreateMailboxesTable(), d, this);
			}
		}

		public void vc(NamedValueItem row) {
			string mailbox = GetMailboxName(row);

			// Rows with no mailbox, or where PfL.m matches "[Gmail]", are dropped. TableName is
			// the mailbox passed through TextHelpers.Ju for "[" and "]", while other:FullTableName
			// keeps the mailbox as returned.
			if (mailbox != null && !PfL.m(mailbox, "[Gmail]")) {

				string tableName = TextHelpers.Ju(mailbox, "[", "");
				tableName = TextHelpers.Ju(tableName, "]", "");

				a.FS("TableName", tableName);
				a.FS("other:FullTableName", mailbox);
				a.FS("TableType", "TABLE");

				a.FS("BaseSchemaName", schemaName);
				a.FS("BaseCatalogName", catalogName);
				a.BX();
			}
		}

		/// <summary>
		/// Virtual hooks, so a subclass can read the mailbox from another field or supply another
		/// mailboxes operation.
		/// </summary>
		protected internal virtual string GetMailboxName(NamedValueItem row) {
			string mailbox = row.hv("Mailbox");
			return mailbox;
		}

        protected internal virtual IMailOperation CreateMailboxesTable() {
			IMailOperation table = new MailboxesTable();
			return table;
        }
	}
}
