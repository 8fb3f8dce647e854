using System;
using System.Data;
using EvdeFen.Sql;

namespace dlo220J {
	#pragma warning disable 109, 114, 219, 429, 168, 162
	/// <summary>
	/// Message table for one mailbox. It turns SELECT, INSERT, UPDATE and DELETE, and stored
	/// procedure calls, into IMAP or POP operations, and it reshapes the rows that come back.
	/// </summary>
	internal class MailMessagesTable : MailTableBase, rS, eY {
		protected internal string tableName = "";
		protected internal string countFunction = "";
		protected internal string countColumn = "";
		protected internal bool includeMessage = false;
		protected internal bool downloadAttachments = false;
		protected internal MailSearchTranslator criteria = null;
		protected internal bool isModification = false;
		protected internal bool isCountQuery = false;

		/// <summary>
		/// Matched by index with partColumnFields. Each column holds a "; " joined list that is
		/// split into, and joined back from, the per-item field.
		/// </summary>
		protected internal static string[] partItemFields = { "attachment", "AttachmentData", "InlineImage", "InlineImageData", "part:contenttype", "part:filename", "part:id", "part:size" };
		protected internal static string[] partColumnFields = { "Attachments", "AttachmentData", "InlineImage", "InlineImageData", "PartContentTypes", "PartFilenames", "PartIds", "PartSizes" };
		protected internal EvdeFen.Sql.StatementType statementType;

		public string Sz() {
			string result = null;
			return result;
		}

		public void Sh(PBr context) {
			Mi(context);

			this.tableName = base.R.GetStatement().GetTableName();
			this.isModification = (base.R.GetStatementType() != EvdeFen.Sql.StatementType.SELECT);

			bool isGmail = OD.Lr(this.F.GetConnectionProperty("EmailService"), "Gmail");
			criteria = new MailSearchTranslator(isGmail);

			cmj = AQ.k(this.a, this.tableName);
			criteria.r(cmj);
			criteria.A(base.R);

			this.statementType = base.R.GetStatementType();

			// This value is replaced below; the later check reads both the input and the WHERE
			// criteria.
			this.includeMessage = (base.R.GetStatementType() == EvdeFen.Sql.StatementType.SELECT && OD.Lg(this.d.hv("IncludeMessage"), false));
			this.downloadAttachments = OD.Lg(this.d.hv("DownloadAttachments"), false);

			// A flag found only in the criteria is written into the input too, so that SetPaging
			// and the operation see it.
			if (!this.downloadAttachments) {
				this.downloadAttachments = OD.Lg(AQ.Il(base.R.GetStatement().GetCriteria(), "DownloadAttachments"), false);
				if (this.downloadAttachments) {
					this.d.Uc("DownloadAttachments", "true");
				}
			}

			this.includeMessage = OD.Lg(this.d.hv("IncludeMessage"), false);
			if (!this.includeMessage) {
				this.includeMessage = OD.Lg(AQ.Il(base.R.GetStatement().GetCriteria(), "IncludeMessage"), false);
				if (this.includeMessage) {
					this.d.Uc("IncludeMessage", "true");
				}
			}

			this.countColumn = criteria.m();
			countFunction = criteria.G();

			// A count function in the query makes it a count query. PrepareSelect then sends it to
			// MailboxesTable instead.
			this.isCountQuery = (!OD.jB(countFunction));

			// Order matters here. Paging and options go into the input before the Prepare methods
			// read it, and the mailbox names are resolved after the operation sets its destination.
			this.SetPaging();
			this.SetOptions();
			if (this.B) {
				PrepareImap(this.d);
			}
			else {
				PreparePop(this.d);
			}
			this.ResolveMailboxNames();

			// Splits the joined part columns into item lists before the operation runs, so the
			// values match the item form.
			SplitLists(this.d, partItemFields, partColumnFields);

			ChooseComponent();

			this.d.Uc("operation", this.o);

			this.h = OD.Lr(this.o, "popGetPart");

			// Send defaults are added only when PrepareInsert picked SendMessageOperation. Values
			// the caller already gave are kept.
			if (this.m is TQB) {
				this.SetSendDefaults();
			}

			this.a.Oa(this.m, this.d, this);
		}

		protected internal virtual void ChooseComponent() {
			if (this.m is PopComponent && this.B) {
				this.m = new ImapComponent();
			}
		}

		private void SetSendDefaults() {
			this.SetDefault("importance", "UNSPECIFIED");
			this.SetDefault("priority", "UNSPECIFIED");
			this.SetDefault("sensitivity", "UNSPECIFIED");
			this.SetDefault("useipv6", "false");
			this.SetDefault("charset", "UTF-8");
		}

		private void SetDefault(string name, string defaultValue) {
			this.d.Uc(name, OD.Lc(this.d.hv(name), defaultValue));
		}

		private void SetPaging() {
			// The ItemsPerPage input comes first, then the criteria, then "1000". Fetching bodies
			// or attachments forces pages of 25, whatever was asked.
			string itemsPerPage = OD.Lc(this.d.hv("ItemsPerPage"), null);
			if (OD.jB(itemsPerPage)) {
				itemsPerPage = OD.Lc(AQ.Il(base.R.GetStatement().GetCriteria(), "ItemsPerPage"), "1000");
			}

			if (OD.Lg(this.d.hv("IncludeMessage"), false) || OD.Lg(this.d.hv("DownloadAttachments"), false)) {
				itemsPerPage = "25";
			}

			this.d.Uc("ItemsPerPage", itemsPerPage);

			// The next-page token has the form "index;ids". For example, "3;10,11" sets
			// startpageindex to 3 and messagestolist to "10,11". A token with no ";" is only an
			// index.
			string nextPage = this.d.hv("rows@next");
			if (!OD.jB(nextPage)) {
				if (nextPage.Contains(";"))  {
					this.d.Uc("startpageindex", PfL.b(nextPage, 0, nextPage.IndexOf(";")));
					this.d.Uc("messagestolist", PfL.J(nextPage, nextPage.IndexOf(";") + 1));
				}
				else
				{
					this.d.Uc("startpageindex", nextPage);
				}
			}
		}

		private void SetOptions() {
			string emailService = this.d.hv("EmailService");
			if (OD.Lr(emailService, "gmail")) {
				this.d.Uc("isgmailspecial", "true");
			}
			else if (OD.Lr(emailService, "outlook")) {
				this.d.Uc("isoutlookspecial", "true");
				this.d.Uc("ShowLabels", "FALSE");
				this.d.Uc("ShowThreadId", "FALSE");
			}
			else {
				// Outside Gmail and Outlook, the label, thread and message-id columns are off by
				// default. An explicit input value still wins below, because the default is only
				// applied when the value is empty.
				this.SetDefault("ShowLabels", "FALSE");
				this.SetDefault("ShowThreadId", "FALSE");
				this.SetDefault("ShowMsgID", "FALSE");
			}

			// The table name is the short name. ResolveMailboxNames later stores the full name
			// under "mailbox".
			this.d.Uc("Mailbox", this.tableName);

			this.d.Uc("uidmode", "" + OD.Lg(this.d.hv("uidmode"), false));

			this.d.Uc("IsHTML", "" + OD.Lg(this.d.hv("IsHTML"), true));
			this.d.Uc("ShowLabels", "" + OD.Lg(this.d.hv("ShowLabels"), true));
			this.d.Uc("ShowThreadId", "" + OD.Lg(this.d.hv("ShowThreadId"), true));
			this.d.Uc("ShowMsgId", "" + OD.Lg(this.d.hv("ShowMsgId"), true));
			this.d.Uc("Overwrite", "" + OD.Lg(this.d.hv("Overwrite"), false));

			// A positive limit from the criteria is passed on as maxitems.
			if (this.criteria.f() > 0) {
				this.d.Uc("maxitems", OD.BX(this.criteria.f()));
			}

			if (this.B) {
				this.d.Uc("sortcriteria", criteria.N());
				this.d.Uc("searchcriteria", criteria.s());
			}

			string id = AQ.Il(base.R.GetStatement().GetCriteria(), "id");
			this.d.Uc("id", id);
		}

		public void vc(PXG row) {
			if (this.isCountQuery) {
				// A count query takes the total message count, or the unread count when the total
				// is empty, and puts it in the counted column.
				row.Uc(this.countColumn, OD.Lc(row.hv("messagecount"), row.hv("unreadmessagecount")));
			}
			else if (base.R.IsStoredProcedure()) {
				string messageId = row.hv("messageid");
				// For a stored procedure call, the output row is cleared and only the new message
				// id is returned.
				a.Ba().hU(null);
				a.FS("messageid", messageId);
			}
			else {
				row.Uc("Mailbox", this.tableName);

				if (OD.jB(row.hv("body")) && !this.includeMessage) {
					row.Uc("MessageBody", "Available when specifying only a single message Id or setting IncludeMessage connection property to true.");
				}
				else {
					row.Uc("MessageBody", row.hv("body"));
				}

				if (OD.jB(row.hv("headers")) && !this.includeMessage) {
					row.Uc("Headers", "Available when specifying only a single message Id or setting IncludeMessage connection property to true.");
				}

				// Attachment data is kept only when IncludeMessage is on and there is data, or
				// downloading was asked for. In every other case a note is shown.
				if (!((row.hj("AttachmentData") != 0 || this.downloadAttachments) && this.includeMessage)) {
					row.Uc("AttachmentData", "Available when specifying only a single message Id and DownloadAttachments=true.");
				}

				// The next-page token is built the same way SetPaging reads it.
				if (!OD.jB(row.hv("nextpageindex"))) {
					if (!OD.jB(row.hv("messagestolist"))) {
						row.Uc("rows@next", row.hv("nextpageindex") + ";" + row.hv("messagestolist"));
					}
					else {
						row.Uc("rows@next", row.hv("nextpageindex"));
					}
				}

				this.JoinLists(row, partItemFields, partColumnFields);

				if (this.h) {
					base.Y(row);
				}

				if (this.isModification) {
					this.WriteAffectedRows(row);
				}
			}

			a.BX();
		}

		private void WriteAffectedRows(PXG row) {
			// The current output row is saved, replaced by a row that holds only "@affectedrows" =
			// 1, and then put back, so each changed message yields one count row.
			PXG savedRow = a.BQ();
			if (row.hc()) {
				savedRow.hL(true);
			}

			OD.Ky(a.Ba(), savedRow, false);
			a.Ba().hU("*");

			 a.FS("@affectedrows", "1");
			 a.BX();

			OD.Ky(savedRow, a.Ba(), false);
		}
        
		private void PrepareImap(PXG input) {
			if (this.statementType == EvdeFen.Sql.StatementType.SELECT) {
				this.PrepareSelect(input);
			}
			else if (this.statementType == EvdeFen.Sql.StatementType.INSERT || base.R.IsStoredProcedure()) {
				this.PrepareInsert(input);
			}
			else if (this.statementType == EvdeFen.Sql.StatementType.UPDATE) {
				this.PrepareUpdate(input);
			}
			else if (this.statementType == EvdeFen.Sql.StatementType.DELETE) {
				// A DELETE with no Id in its criteria is refused rather than run against the whole
				// mailbox.
				if (OD.jB(AQ.Il(base.R.GetStatement().GetCriteria(), "Id"))) {
					throw MailErrors.l("MailMessages", "You must specify the Id of the mail item to delete.");
				}
				else {
					o = "imapDelete";
				}
			}
		}

		private void PrepareUpdate(PXG input) {
			string labels = AQ.IU(base.R.GetStatement().GetColumns(), "Labels");
			string flags = AQ.IU(base.R.GetStatement().GetColumns(), "Flags");

			// Only one kind of change is allowed per UPDATE: labels, flags or a destination
			// mailbox. Setting any two of them throws.
			if (!OD.jB(labels) || !OD.jB(flags)) {
				if (!OD.jB(a.Ba("DestinationMailbox")) || !OD.jB(labels)) {
					if (!OD.jB(a.Ba("DestinationMailbox")) || !OD.jB(flags)) {
						throw MailErrors.l("MailMessages", "You cannot update multiple Labels, Flags, or Mailboxes at the same time.");
					}
				}
			}

			if (!OD.jB(labels)) {
				if (!OD.Lg(input.hv("isgmailspecial"), false)) {
					throw MailErrors.l("MailMessages", "This feature is limited to use with Google only.");
				}

				input.Uc("operationType", "replace");

				PvQ labelList = new PvQ();
				string labelText = AQ.IU(base.R.GetStatement().GetColumns(), "labels");
				// Items are separated by commas and sent separated by spaces, for example "A,B"
				// becomes "A B". Each flag also gets a backslash in front, for example
				// "SEEN,DRAFT" becomes "\SEEN \DRAFT".
				string[] labelItems = OD.oA(labelText, ",");
				for(int index = 0;index < labelItems.Length;index++) {
					labelList.hy(((labelList.Y() == 0 ? "" : " ")) + labelItems[index]);
				}

				input.Uc("labels", labelList.ToString());
				o = "imapSetLabels";
			}
			else if (!OD.jB(flags)) {
				// Flags replace the current set; they are not added to it.
				input.Uc("operationType", "replace");

				string flagText = AQ.IU(base.R.GetStatement().GetColumns(), "flags");
				string[] flagItems = OD.oA(flagText, ",");
				PvQ flagList = new PvQ();
				for(int index = 0;index < flagItems.Length;index++) {
					flagList.hy(((flagList.Y() == 0 ? "" : " ")) + "\\" + flagItems[index]);
				}

				input.Uc("flags", flagList.ToString());
				o = "imapSetFlags";
            }
			else {
				if (!OD.jB(AQ.IU(base.R.GetStatement().GetColumns(), "Mailbox"))) {
					// Setting Mailbox moves the message. The source comes from the "Table" input.
					o = "imapMoveEmails";
					input.Uc("destination", AQ.IU(base.R.GetStatement().GetColumns(), "Mailbox"));
					input.Uc("Mailbox", input.hv("Table"));

					if (OD.jB(input.hv("Mailbox")) || OD.jB(input.hv("Id"))) {
						throw MailErrors.l("MailMessages", "You must specify both the the Message Id of the message you want to move.");
					}
				}
				else {
					throw MailErrors.l("MailMessages", "You cannot update this column.");
				}
			}
		}

		private string GetValue(string column) {
			// A value set in the statement's columns comes first, then the input value.
			string value = OD.Lc(AQ.IU(base.R.GetStatement().GetColumns(), column), this.d.hv(column));
			return value;
		}

		private void PrepareInsert(PXG input) {
			string to = this.GetValue("To");
			string cc = this.GetValue("cc");
			string bcc = this.GetValue("bcc");
			string subject = this.GetValue("Subject");
			string mailbox = this.GetValue("Mailbox");

			string body = this.GetValue("MessageBody");

			input.Uc("Attachment", OD.Lc(this.GetValue("Attachments"), input.hv("Attachment")));
			input.Uc("AttachmentData", OD.Lc(this.GetValue("AttachmentData"), input.hv("AttachmentData")));

			bool isHtml = OD.Lg(this.GetValue("IsHTML"), false);

			bool hasRecipients = ((!OD.jB(to) || !OD.jB(cc) || !OD.jB(bcc)));
			// Sending needs a recipient and a subject. The check also throws when there are no
			// recipients at all, even if a mailbox is given.
			if (!hasRecipients || (OD.jB(subject) && OD.jB(mailbox))) {
				throw MailErrors.l("MailMessages", "To send an email, you must specify the ToEmail and Subject.  To put an email, you must specify a mailbox.");
			}

			if (OD.jB(body)) {
				throw MailErrors.l("MailMessages", "You must specify a MessageBody.");
			}

			// Recipient lists are sent with commas in place of semicolons.
			input.Uc("To", OD.Ju(to, ";", ","));
			input.Uc("cc", OD.Ju(cc, ";", ","));
			input.Uc("bcc", OD.Ju(bcc, ";", ","));

			string bodyField = isHtml ? "html" : "text";
			input.Uc(bodyField, body);

			// POP can only send. Under IMAP, a message with recipients and a subject is sent, and
			// otherwise it is put into the mailbox.
			if ((hasRecipients && !OD.jB(subject)) || !this.B) {
				this.m = new SendMessageOperation();
			}
			else if (!OD.jB(mailbox)) {
				this.o = "imapPut";
			}

			input.Uc("subject", subject);

			SplitLists(input, new string[] { "attachment" }, new string[] { "Attachment" });
			SplitLists(input, new string[] { "attachmentData" }, new string[] { "AttachmentData" });

			// With attachment data present, each data item must match one attachment name at the
			// same index.
			if (input.hj("Attachment") != input.hj("AttachmentData") && input.hj("AttachmentData") > 0) {
				throw MailErrors.l("MailMessages", "Attachments and AttachmentData must contain the same number of items when specifying attachment data.");
			}
		}

		private void PrepareSelect(PXG input) {
			if (this.isCountQuery) {
				input.Uc("Id", tableName);
				this.o = "emailadoMailboxes";
				// The count is read from the mailbox listing, so this switches to POP-style
				// handling with MailboxesTable.
				this.B = false;
				this.m = new MailboxesTable();
			}
			else {
				if (!OD.jB(criteria.k()) || !OD.jB(input.hv("SearchCriteria"))) {
					string ids = criteria.k();
					// One id with no comma loads the full message. A list of ids only gets a
					// search.
					this.includeMessage = (!OD.jB(ids) && !OD.Jv(ids, ",", false));
					if (this.includeMessage) {
						input.Uc("IncludeMessage", "TRUE");
					}

					input.Uc("messagestolist", ids);
					o = "imapSearch";
				}
				else {
					this.o = "imapListMessages";
				}
			}
		}

		private void PreparePop(PXG input) {
			if (this.statementType == EvdeFen.Sql.StatementType.SELECT) {
				string ids = criteria.k();
				// POP fetches a single message by starting at that id with maxitems set to 1, and
				// includes its body.
				if (!OD.jB(ids) && !OD.Jv(ids, ",", false)) {
					input.Uc("startid", ids);
					input.Uc("maxitems", "1");
					input.Uc("IncludeMessage", "TRUE");
					this.includeMessage = true;
				}

				this.o = "popListMessages";
			}
			else if (this.statementType == EvdeFen.Sql.StatementType.DELETE) {
				string id = AQ.Il(base.R.GetStatement().GetCriteria(), "Id");
				if (OD.jB(id)) {
					throw TJO.k("MailMessages", "You must specify the Id of the mail item to delete.");
				}
				else {
					this.o = "popDelete";
				}
			}
			else if (this.statementType == EvdeFen.Sql.StatementType.INSERT || base.R.IsStoredProcedure()) {
				this.PrepareInsert(input);
			}
			else {
				throw TJO.k("MailMessages", "Action not supported. You must execute SELECT, INSERT, or DELETE.");
			}
		}

		/// <summary>
		/// Each column value is split on ";" and the parts are trimmed. They are stored in order
		/// under the item field, even when there are several column values. Quotes are removed from
		/// file names, for example "\"a.txt\"; \"b.pdf\"" gives a.txt and b.pdf.
		/// </summary>
		protected internal void SplitLists(PXG row, string[] itemFields, string[] columnFields) {
			for (int field = 0; field < itemFields.Length; field++) {
				int valueCount = row.hj(columnFields[field]);
				int position = 0;
				for (int valueIndex = 0; valueIndex < valueCount; valueIndex++) {
					string[] parts = row.UR(columnFields[field], valueIndex).Split(';');
					for (int partIndex = 0; partIndex < parts.Length; partIndex++) {
						string part = parts[partIndex].Trim();

						if (columnFields[field].Equals("PartFilenames")) {
							row.Oy(itemFields[field], OD.Ju(part, "\"", ""), position);
						}
						else {
							row.Oy(itemFields[field], part, position);
						}
						position++;
					}
				}
            }
		}

		/// <summary>
		/// The reverse of SplitLists: items are joined with "; " and file names are put back in
		/// quotes. An empty item list leaves the column as it is.
		/// </summary>
		protected internal void JoinLists(PXG row, string[] itemFields, string[] columnFields) {
			for (int field = 0; field < itemFields.Length; field++) {
				int valueCount = row.hj(itemFields[field]);

				string joined = "";
				if (valueCount > 0) {
					for (int valueIndex = 0; valueIndex < valueCount; valueIndex++) {
						if (joined.Length > 0) {
							joined += "; ";
						}

						if (columnFields[field].Equals("PartFilenames")) {
							joined = joined + "\"" + row.UR(itemFields[field], valueIndex) + "\"";
						}
						else {
							joined += row.UR(itemFields[field], valueIndex);
						}
					}

					row.Uc(columnFields[field], joined);
				}
			}
		}

		protected internal void ResolveMailboxNames() {
			// Stored procedures do not name a table, so there is nothing to resolve.
			if (R.IsStoredProcedure()) {
				return;
			}

			// Table names can be stripped of brackets (see MailboxTablesList). The full
			// server-side name is taken from "other:FullTableName" and used for both the source
			// and the destination.
			EvdeFen.Sql.TableInfo tableInfo = AQ.k(a, tableName, true);
			string fullName = tableInfo.GetExtraInfo("other:FullTableName");
			d.Uc("mailbox", fullName);

			string destination = d.hv("destination");
			if (!OD.jB(destination)) {
				// A destination given by its full server name is no table name and is kept as given.
				EvdeFen.Sql.TableInfo destinationInfo = AQ.k(a, destination, false);
				if (destinationInfo != null) {
					d.Uc("destination", destinationInfo.GetExtraInfo("other:FullTableName"));
				}
			}
		}
	}
}
