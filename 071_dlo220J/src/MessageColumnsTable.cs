/*
 * Describes the message table's columns, writing one metadata row per column in a fixed order. The
 * 27 message columns come first, then 18 pseudo columns. Each ColumnDefinition holds one column's
 * attributes. WriteColumn writes them, plus the schema and catalog names, as a row ended by
 * a.BX(). Each of the ten writable message columns is one that MailMessagesTable reads in
 * PrepareInsert or PrepareUpdate.
 */
using System;

namespace dlo220J {
	internal class MessageColumnsTable : MailTableBase, IMailOperation {
		public string catalogName;
		public string schemaName;

		/// <summary>
		/// The constructor assigns all eleven fields, so every initial value here is replaced.
		/// Arguments must come in this order: name, table, type, read-only, key, size, description,
		/// values, scope, address flag, pseudo flag.
		/// </summary>
		internal sealed class ColumnDefinition {
			public string ColumnName = "";
			public string TableName = "";
			public string DataTypeName = "";
			public bool IsReadOnly = true;
			public bool IsKey = false;
			public string ColumnSize = "";
			public string Description = "";
			public string Values = "";
			public string Scope = "";
			public bool IsAddress = false;
			public bool IsPseudoColumn = false;

			public ColumnDefinition(string columnName, string tableName, string dataTypeName, bool isReadOnly, bool isKey, string columnSize, string description, string values, string scope, bool isAddress, bool isPseudoColumn) {
				this.ColumnName = columnName;
				this.TableName = tableName;
				this.DataTypeName = dataTypeName;
				this.IsReadOnly = isReadOnly;
				this.IsKey = isKey;
				this.ColumnSize = columnSize;
				this.Description = description;
				this.Values = values;
				this.Scope = scope;
				this.IsAddress = isAddress;
				this.IsPseudoColumn = isPseudoColumn;
			}
		}

		public string Sz() {
			string result = "";
			return result;
		}

		/// <summary>
		/// Booleans are written as "True" or "False" through "" + bool. Scope goes under
		/// MailTableBase.l and IsAddress under MailTableBase.M. schemaName and catalogName must be
		/// set before the first call, as Sh does.
		/// </summary>
		private void WriteColumn(MessageColumnsTable.ColumnDefinition column) {
			this.a.FS("TableName", column.TableName);
			this.a.FS("ColumnName", column.ColumnName);
			this.a.FS("DataTypeName", column.DataTypeName);
			this.a.FS("IsReadOnly", "" + column.IsReadOnly);
			this.a.FS("IsKey", "" + column.IsKey);
			this.a.FS("ColumnSize", column.ColumnSize);
			this.a.FS("Description", column.Description);
			this.a.FS("Values", column.Values);
			this.a.FS(MailTableBase.l, column.Scope);
			this.a.FS(MailTableBase.M, "" + column.IsAddress);
			this.a.FS("IsPseudoColumn", "" + column.IsPseudoColumn);
			this.a.FS("BaseSchemaName", this.schemaName);
			this.a.FS("BaseCatalogName", this.catalogName);
			this.a.BX();
		}

		public void Sh(OperationContext context) {
			Mi(context);

			// Fills the TableName of every row written below.
			string tablename = this.a.Ba("tablename");
            // The result of a.Bi("connection") is cast to IDataConnection. A value of another type
            // throws InvalidCastException here, before any row is written.
            this.F = (EvdeFen.Sql.IDataConnection) this.a.Bi("connection");
            this.catalogName = F.GetCatalogName();
			this.schemaName = F.GetSchemaName();

			// Id is the only key column.
			ColumnDefinition eMail = new ColumnDefinition("Id", tablename, "string", true, true, null, "The primary key of the table.", null, null, false, false);
			WriteColumn(eMail);
			// Mailbox is writable: setting it in an UPDATE becomes imapMoveEmails in
			// MailMessagesTable.PrepareUpdate.
			eMail = new ColumnDefinition("Mailbox", tablename, "string", false, false, null, "The current mailbox that the item is listed in. Updating this value will move the message to a new mailbox.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("Subject", tablename, "string", false, false, null, "The subject of the current message.", null, "basic", false, false);
			WriteColumn(eMail);
			// Each address comes as a read-only Full form with names and a plain form flagged as
			// an address. From is read-only, while To, CC and BCC take values for sending.
			eMail = new ColumnDefinition("FullFrom", tablename, "string", true, false, null, "The sender name and email address of the current message.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("From", tablename, "string", true, false, null, "The sender email address of the current message.", null, "basic", true, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("FullTo", tablename, "string", true, false, null, "A semicolon-separated list of the names and email addresses of the recipients.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("To", tablename, "string", false, false, null, "A semicolon-separated list of the email addresses of the recipients.", null, "basic", true, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("FullCC", tablename, "string", true, false, null, "A semicolon-separated list of the names and email addresses of the CCed recipients.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("CC", tablename, "string", false, false, null, "A semicolon-separated list of the email addresses of the CCed recipients.", null, "basic", true, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("FullBCC", tablename, "string", true, false, null, "A semicolon-separated list of the names and email addresses of the BCCed recipients. This field is only applicable for sent mail.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("BCC", tablename, "string", false, false, null, "A semicolon-separated list of the  email addresses of the BCCed recipients. This field is only applicable for sent mail.", null, "basic", true, false);
			WriteColumn(eMail);
			// Date is the only datetime column and Size the only int column; all others are
			// string.
			eMail = new ColumnDefinition("Date", tablename, "datetime", true, false, null, "The date and time the current message was sent.", null, "imap", false, false);
			WriteColumn(eMail);
			// Only MessageBody (65536) and AttachmentData (10000) carry a ColumnSize; every other
			// column passes null.
			eMail = new ColumnDefinition("MessageBody", tablename, "string", false, false, "65536", "The message body. This field can only be set if you specify a single Id in SELECT.", null, "basic", false, false);
			WriteColumn(eMail);
			// Attachments and AttachmentData are ;-separated lists. PrepareInsert splits them and
			// requires equal counts when data is given.
			eMail = new ColumnDefinition("Attachments", tablename, "string", false, false, null, "A semicolon-separated list of the attachment file names (with the path specified if reading from a file) included in the message.", null, "imap", false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("AttachmentData", tablename, "string", false, false, "10000", "A semicolon-separated list of the base-64-encoded attachment data included in the message. The file name in the Attachments field must also be specified to use this field.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("Size", tablename, "int", true, false, null, "The size in bytes of the current message.", null, "imap", false, false);
			WriteColumn(eMail);
			// Flags is the only column with a Values list, 13 names. PrepareUpdate prefixes each
			// requested flag with a backslash.
			eMail = new ColumnDefinition("Flags", tablename, "string", false, false, null, "The flags set on the current message.", "ANSWERED,DELETED,DRAFT,FLAGGED,NEW,OLD,RECENT,SEEN,UNANSWERED,UNDELETED,UNDRAFT,UNFLAGGED,UNSEEN", "imap", false, false);
			WriteColumn(eMail);
			// Label updates pass only with isgmailspecial set, which PrepareUpdate checks.
			eMail = new ColumnDefinition("Labels", tablename, "string", false, false, null, "The labels of the message, separated by spaces. Gmail treats labels as mailboxes.", null, "imap", false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("ThreadId", tablename, "string", true, false, null, "The Gmail thread Id associated with the current message. Several messages may have the same thread Id.", null, "imap", false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("MsgId", tablename, "string", true, false, null, "The message Id associated with the current message. For Gmail, this is a globally unique Id assigned by Google separate from the IMAP Id/UID.", null, "imap", false, false);
			WriteColumn(eMail);
			// The four Part columns are the joined forms built by MailMessagesTable.JoinLists;
			// PartFilenames holds quoted names.
			eMail = new ColumnDefinition("PartIds", tablename, "string", true, false, null, "The Id of the message part.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("PartFilenames", tablename, "string", true, false, null, "The file name of the message part.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("PartContentTypes", tablename, "string", true, false, null, "The content type of the message part.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("PartSizes", tablename, "string", true, false, null, "The size of the message part.", null, null, false, false);
			WriteColumn(eMail);
			// MailMessagesTable.vc puts placeholder text here when no headers were fetched and
			// includeMessage is false.
			eMail = new ColumnDefinition("Headers", tablename, "string", true, false, null, "The message headers for the specified mail message. This field is only available if you specify a single Id in SELECT.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("AttachmentHeaders", tablename, "string", true, false, null, "The message headers for the specified mail message. This field is only available if you specify a single Id in SELECT.", null, null, false, false);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("ContentIds", tablename, "string", true, false, null, "The content id headers for the specified mail message. This field is only available if you specify a single Id in SELECT.", null, null, false, false);
			WriteColumn(eMail);

			// Passthrough Field
			eMail = new ColumnDefinition("SearchCriteria", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			// ItemsPerPage, SearchCriteria above and the sixteen pseudo columns below are all
			// writable, with empty descriptions and IsPseudoColumn true. Their names match keys
			// MailMessagesTable reads, such as ItemsPerPage in SetPaging.
			eMail = new ColumnDefinition("ItemsPerPage", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			// IsHTML picks html or text as the body key in PrepareInsert.
			eMail = new ColumnDefinition("IsHTML", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			// Importance, Priority and Sensitivity match by name, ignoring case, the keys
			// SetSendDefaults fills with UNSPECIFIED.
			eMail = new ColumnDefinition("Importance", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("Priority", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("Sensitivity", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("DeliveryNotification", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("ReadReceipt", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("ShowLabels", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("ShowThreadId", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("ShowMsgId", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("UIDMode", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("HasAttachments", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			// DownloadAttachments, AttachmentFolder and IncludeMessage are the only pseudo columns
			// with basic scope; the rest are imap.
			eMail = new ColumnDefinition("DownloadAttachments", tablename, "string", false, false, null, "", null, "basic", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("AttachmentFolder", tablename, "string", false, false, null, "", null, "basic", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("EMLFolder", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			eMail = new ColumnDefinition("Overwrite", tablename, "string", false, false, null, "", null, "imap", false, true);
			WriteColumn(eMail);
			// IncludeMessage or DownloadAttachments in the WHERE criteria is picked up by
			// MailMessagesTable.Sh and cuts the page size to 25.
			eMail = new ColumnDefinition("IncludeMessage", tablename, "string", false, false, null, "", null, "basic", false, true);
			WriteColumn(eMail);
		}
	}
}
