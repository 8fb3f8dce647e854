/*
 * Turns a statement on a mailbox table into an operation request and then shapes the rows that
 * come back. Sh reads the parsed statement R and its criteria. It folds connection and WHERE
 * values into the item d, and lets the Prepare methods pick the operation name o and the component
 * m. B decides between PrepareImap and PreparePop. Last, Sh passes m, d and this object as row
 * handler to a.Oa. vc shapes each row it is given: it fills placeholder text, rebuilds the
 * rows@next paging token and joins per-part lists back into columns. SplitLists and JoinLists are
 * inverses over the same paired field arrays.
 */
using System;
using System.Data;
using EvdeFen.Sql;

namespace dlo220J {
	#pragma warning disable 109, 114, 219, 429, 168, 162
	internal class MailMessagesTable : MailTableBase, IMailOperation, IOperationRowHandler {
		/// <summary>
		/// Taken from the statement. SetOptions writes it to d as Mailbox, vc writes it to each
		/// message row, and PrepareSelect uses it as Id for count queries.
		/// </summary>
		protected internal string tableName = "";
		protected internal string countFunction = "";
		protected internal string countColumn = "";
		/// <summary>
		/// Set in Sh from d or the WHERE criteria. PrepareSelect or PreparePop may set it again for
		/// a single-id lookup. vc uses it to decide whether body, headers and attachment data get
		/// placeholder text.
		/// </summary>
		protected internal bool includeMessage = false;
		protected internal bool downloadAttachments = false;
		protected internal MailSearchTranslator criteria = null;
		protected internal bool isModification = false;
		protected internal bool isCountQuery = false;

		/// <summary>
		/// Paired by index with partColumnFields: entry i here names the per-item field and entry i
		/// there names the joined column. Both arrays must keep the same order and length, eight
		/// each.
		/// </summary>
		protected internal static string[] partItemFields = { "attachment", "AttachmentData", "InlineImage", "InlineImageData", "part:contenttype", "part:filename", "part:id", "part:size" };
		protected internal static string[] partColumnFields = { "Attachments", "AttachmentData", "InlineImage", "InlineImageData", "PartContentTypes", "PartFilenames", "PartIds", "PartSizes" };
		protected internal EvdeFen.Sql.StatementType statementType;

		public string Sz() {
			string result = null;
			return result;
		}

		public void Sh(OperationContext context) {
			Mi(context);

			this.tableName = base.R.GetStatement().GetTableName();
			this.isModification = (base.R.GetStatementType() != EvdeFen.Sql.StatementType.SELECT);

			bool isGmail = TextHelpers.Lr(this.F.GetConnectionProperty("EmailService"), "Gmail");
			criteria = new MailSearchTranslator(isGmail);

			cmj = OperationHelpers.k(this.a, this.tableName);
			criteria.r(cmj);
			criteria.A(base.R);

			this.statementType = base.R.GetStatementType();

			this.includeMessage = (base.R.GetStatementType() == EvdeFen.Sql.StatementType.SELECT && TextHelpers.Lg(this.d.hv("IncludeMessage"), false));
			this.downloadAttachments = TextHelpers.Lg(this.d.hv("DownloadAttachments"), false);

			// A DownloadAttachments value found only in the WHERE criteria is written back to d as
			// "true". SetPaging reads d alone, so without this it would not cut the page size to
			// 25.
			if (!this.downloadAttachments) {
				this.downloadAttachments = TextHelpers.Lg(OperationHelpers.Il(base.R.GetStatement().GetCriteria(), "DownloadAttachments"), false);
				if (this.downloadAttachments) {
					this.d.Uc("DownloadAttachments", "true");
				}
			}

			// IncludeMessage gets the same lookup, first d and then the criteria, with the same
			// write-back. The value set here holds until PrepareSelect or PreparePop may set it
			// again.
			this.includeMessage = TextHelpers.Lg(this.d.hv("IncludeMessage"), false);
			if (!this.includeMessage) {
				this.includeMessage = TextHelpers.Lg(OperationHelpers.Il(base.R.GetStatement().GetCriteria(), "IncludeMessage"), false);
				if (this.includeMessage) {
					this.d.Uc("IncludeMessage", "true");
				}
			}

			this.countColumn = criteria.m();
			countFunction = criteria.G();

			// When TextHelpers.jB does not hold for countFunction, this is a count query. vc then
			// writes only the count column, and PrepareSelect redirects to the mailboxes
			// operation.
			this.isCountQuery = (!TextHelpers.jB(countFunction));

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

			// Each of the eight part columns in d is split on ';' into its paired item field.
			SplitLists(this.d, partItemFields, partColumnFields);

			// ChooseComponent swaps only a PopComponent. A SendMessageOperation from
			// PrepareInsert, or the MailboxesTable from a count query (which also clears B), stays
			// in m.
			ChooseComponent();

			// o is final only after the Prepare methods, so "operation" cannot be written earlier.
			this.d.Uc("operation", this.o);

			this.h = TextHelpers.Lr(this.o, "popGetPart");

			// SendMessageOperation derives from SmtpSendOperationBase, so an INSERT that
			// PrepareInsert routes to sending gets these defaults.
			if (this.m is SmtpSendOperationBase) {
				this.SetSendDefaults();
			}

			this.a.Oa(this.m, this.d, this);
		}

		protected internal virtual void ChooseComponent() {
			if (this.m is PopComponent && this.B) {
				this.m = new ImapComponent();
			}
		}

		/// <summary>
		/// Each key goes through SetDefault, which writes back TextHelpers.Lc of the value already
		/// in d and the fallback, with the existing value passed first.
		/// </summary>
		private void SetSendDefaults() {
			this.SetDefault("importance", "UNSPECIFIED");
			this.SetDefault("priority", "UNSPECIFIED");
			this.SetDefault("sensitivity", "UNSPECIFIED");
			this.SetDefault("useipv6", "false");
			this.SetDefault("charset", "UTF-8");
		}

		private void SetDefault(string name, string defaultValue) {
			this.d.Uc(name, TextHelpers.Lc(this.d.hv(name), defaultValue));
		}

		/// <summary>
		/// The page size comes from d, else from the WHERE criteria with "1000" as fallback. It is
		/// forced to "25" when IncludeMessage or DownloadAttachments is set in d, overriding both
		/// sources.
		/// </summary>
		private void SetPaging() {
			string itemsPerPage = TextHelpers.Lc(this.d.hv("ItemsPerPage"), null);
			if (TextHelpers.jB(itemsPerPage)) {
				itemsPerPage = TextHelpers.Lc(OperationHelpers.Il(base.R.GetStatement().GetCriteria(), "ItemsPerPage"), "1000");
			}

			if (TextHelpers.Lg(this.d.hv("IncludeMessage"), false) || TextHelpers.Lg(this.d.hv("DownloadAttachments"), false)) {
				itemsPerPage = "25";
			}

			this.d.Uc("ItemsPerPage", itemsPerPage);

			// rows@next is the token vc builds, either nextpageindex or
			// nextpageindex;messagestolist. For "2;5,6" the first ';' is at index 1, so PfL.b gets
			// 0 and 1 for startpageindex and PfL.J gets 2 for messagestolist. A token without ';'
			// goes whole into startpageindex.
			string nextPage = this.d.hv("rows@next");
			if (!TextHelpers.jB(nextPage)) {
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
			// gmail sets isgmailspecial, which PrepareUpdate later requires for label updates.
			// outlook forces ShowLabels and ShowThreadId to FALSE. Other services only default
			// them, and ShowMsgID, to FALSE.
			if (TextHelpers.Lr(emailService, "gmail")) {
				this.d.Uc("isgmailspecial", "true");
			}
			else if (TextHelpers.Lr(emailService, "outlook")) {
				this.d.Uc("isoutlookspecial", "true");
				this.d.Uc("ShowLabels", "FALSE");
				this.d.Uc("ShowThreadId", "FALSE");
			}
			else {
				this.SetDefault("ShowLabels", "FALSE");
				this.SetDefault("ShowThreadId", "FALSE");
				this.SetDefault("ShowMsgID", "FALSE");
			}

			// The plain table name goes under Mailbox. ResolveMailboxNames later adds the full
			// server name under mailbox.
			this.d.Uc("Mailbox", this.tableName);

			// "" + bool yields "True" or "False", so each of these five keys ends up holding one
			// of those two strings.
			this.d.Uc("uidmode", "" + TextHelpers.Lg(this.d.hv("uidmode"), false));

			this.d.Uc("IsHTML", "" + TextHelpers.Lg(this.d.hv("IsHTML"), true));
			this.d.Uc("ShowLabels", "" + TextHelpers.Lg(this.d.hv("ShowLabels"), true));
			this.d.Uc("ShowThreadId", "" + TextHelpers.Lg(this.d.hv("ShowThreadId"), true));
			this.d.Uc("ShowMsgId", "" + TextHelpers.Lg(this.d.hv("ShowMsgId"), true));
			this.d.Uc("Overwrite", "" + TextHelpers.Lg(this.d.hv("Overwrite"), false));

			// maxitems is written only for a positive criteria.f(). PreparePop may still replace
			// it with "1" for a single id.
			if (this.criteria.f() > 0) {
				this.d.Uc("maxitems", TextHelpers.BX(this.criteria.f()));
			}

			// Sort and search text are passed only when B holds, the same flag that picks
			// PrepareImap over PreparePop.
			if (this.B) {
				this.d.Uc("sortcriteria", criteria.N());
				this.d.Uc("searchcriteria", criteria.s());
			}

			// Written unconditionally, so d's id entry always reflects the current statement's
			// criteria.
			string id = OperationHelpers.Il(base.R.GetStatement().GetCriteria(), "id");
			this.d.Uc("id", id);
		}

		/// <summary>
		/// Count rows, stored-procedure rows and message rows are handled in three exclusive
		/// branches, and every branch ends at the final a.BX().
		/// </summary>
		public void vc(NamedValueItem row) {
			if (this.isCountQuery) {
				// The count column gets TextHelpers.Lc of messagecount and unreadmessagecount,
				// with messagecount passed first.
				row.Uc(this.countColumn, TextHelpers.Lc(row.hv("messagecount"), row.hv("unreadmessagecount")));
			}
			else if (base.R.IsStoredProcedure()) {
				// For a stored procedure only the returned messageid is written, after
				// a.Ba().hU(null) is called.
				string messageId = row.hv("messageid");
				a.Ba().hU(null);
				a.FS("messageid", messageId);
			}
			else {
				row.Uc("Mailbox", this.tableName);

				// The placeholder is used only when the row has no body and includeMessage is
				// false. Otherwise MessageBody copies body, even when it is empty.
				if (TextHelpers.jB(row.hv("body")) && !this.includeMessage) {
					row.Uc("MessageBody", "Available when specifying only a single message Id or setting IncludeMessage connection property to true.");
				}
				else {
					row.Uc("MessageBody", row.hv("body"));
				}

				if (TextHelpers.jB(row.hv("headers")) && !this.includeMessage) {
					row.Uc("Headers", "Available when specifying only a single message Id or setting IncludeMessage connection property to true.");
				}

				// Real attachment data stays only when includeMessage is true and either the row
				// has AttachmentData values or downloadAttachments is set. For example,
				// includeMessage true, no values and downloadAttachments false gets the
				// placeholder.
				if (!((row.hj("AttachmentData") != 0 || this.downloadAttachments) && this.includeMessage)) {
					row.Uc("AttachmentData", "Available when specifying only a single message Id and DownloadAttachments=true.");
				}

				// Builds the token SetPaging parses on the next call: nextpageindex 3 with
				// messagestolist 7,8 becomes "3;7,8".
				if (!TextHelpers.jB(row.hv("nextpageindex"))) {
					if (!TextHelpers.jB(row.hv("messagestolist"))) {
						row.Uc("rows@next", row.hv("nextpageindex") + ";" + row.hv("messagestolist"));
					}
					else {
						row.Uc("rows@next", row.hv("nextpageindex"));
					}
				}

				// The inverse of the SplitLists call in Sh: the per-part items become the eight
				// joined columns again.
				this.JoinLists(row, partItemFields, partColumnFields);

				if (this.h) {
					base.Y(row);
				}

				// A modification emits an extra @affectedrows row for each message row, before
				// this method's own a.BX().
				if (this.isModification) {
					this.WriteAffectedRows(row);
				}
			}

			a.BX();
		}

		/// <summary>
		/// savedRow comes from a.BQ(), and TextHelpers.Ky is called with a.Ba() and savedRow before
		/// the "1" row is written with a.BX(). The second Ky call swaps the two arguments. Both Ky
		/// calls must stay around hU("*"), FS and BX in this order.
		/// </summary>
		private void WriteAffectedRows(NamedValueItem row) {
			NamedValueItem savedRow = a.BQ();
			if (row.hc()) {
				savedRow.hL(true);
			}

			TextHelpers.Ky(a.Ba(), savedRow, false);
			a.Ba().hU("*");

			 a.FS("@affectedrows", "1");
			 a.BX();

			TextHelpers.Ky(savedRow, a.Ba(), false);
		}
        
		/// <summary>
		/// Dispatches on statementType. A stored procedure not reported as SELECT takes the insert
		/// path, since it is tested together with INSERT.
		/// </summary>
		private void PrepareImap(NamedValueItem input) {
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
				// DELETE needs an Id in the WHERE criteria; without one it throws before o is set.
				if (TextHelpers.jB(OperationHelpers.Il(base.R.GetStatement().GetCriteria(), "Id"))) {
					throw MailErrors.l("MailMessages", "You must specify the Id of the mail item to delete.");
				}
				else {
					o = "imapDelete";
				}
			}
		}

		private void PrepareUpdate(NamedValueItem input) {
			string labels = OperationHelpers.IU(base.R.GetStatement().GetColumns(), "Labels");
			string flags = OperationHelpers.IU(base.R.GetStatement().GetColumns(), "Flags");

			// Throws when at least two of Labels, Flags and DestinationMailbox are set. With
			// Labels and Flags, or any pair that includes a destination, all three tests hold.
			// Labels alone fails the innermost test, and Flags alone fails the middle one.
			if (!TextHelpers.jB(labels) || !TextHelpers.jB(flags)) {
				if (!TextHelpers.jB(a.Ba("DestinationMailbox")) || !TextHelpers.jB(labels)) {
					if (!TextHelpers.jB(a.Ba("DestinationMailbox")) || !TextHelpers.jB(flags)) {
						throw MailErrors.l("MailMessages", "You cannot update multiple Labels, Flags, or Mailboxes at the same time.");
					}
				}
			}

			// Label updates need isgmailspecial from SetOptions. Items are joined with single
			// spaces, with none before the first, so if TextHelpers.oA returns Work and Home the
			// value is "Work Home".
			if (!TextHelpers.jB(labels)) {
				if (!TextHelpers.Lg(input.hv("isgmailspecial"), false)) {
					throw MailErrors.l("MailMessages", "This feature is limited to use with Google only.");
				}

				input.Uc("operationType", "replace");

				TextBuilder labelList = new TextBuilder();
				string labelText = OperationHelpers.IU(base.R.GetStatement().GetColumns(), "labels");
				string[] labelItems = TextHelpers.oA(labelText, ",");
				for(int index = 0;index < labelItems.Length;index++) {
					labelList.hy(((labelList.Y() == 0 ? "" : " ")) + labelItems[index]);
				}

				input.Uc("labels", labelList.ToString());
				o = "imapSetLabels";
			}
			else if (!TextHelpers.jB(flags)) {
				input.Uc("operationType", "replace");

				string flagText = OperationHelpers.IU(base.R.GetStatement().GetColumns(), "flags");
				string[] flagItems = TextHelpers.oA(flagText, ",");
				TextBuilder flagList = new TextBuilder();
				for(int index = 0;index < flagItems.Length;index++) {
					flagList.hy(((flagList.Y() == 0 ? "" : " ")) + "\\" + flagItems[index]);
				}

				input.Uc("flags", flagList.ToString());
				o = "imapSetFlags";
            }
			else {
				// With neither Labels nor Flags, only a new Mailbox is accepted. It becomes
				// destination, which ResolveMailboxNames resolves later, and the current mailbox
				// is taken from d's Table entry. Mailbox and Id must then both be present.
				if (!TextHelpers.jB(OperationHelpers.IU(base.R.GetStatement().GetColumns(), "Mailbox"))) {
					o = "imapMoveEmails";
					input.Uc("destination", OperationHelpers.IU(base.R.GetStatement().GetColumns(), "Mailbox"));
					input.Uc("Mailbox", input.hv("Table"));

					if (TextHelpers.jB(input.hv("Mailbox")) || TextHelpers.jB(input.hv("Id"))) {
						throw MailErrors.l("MailMessages", "You must specify both the the Message Id of the message you want to move.");
					}
				}
				else {
					throw MailErrors.l("MailMessages", "You cannot update this column.");
				}
			}
		}

		/// <summary>
		/// Returns TextHelpers.Lc of the statement column and the d entry with the same name, with
		/// the column passed first.
		/// </summary>
		private string GetValue(string column) {
			string value = TextHelpers.Lc(OperationHelpers.IU(base.R.GetStatement().GetColumns(), column), this.d.hv(column));
			return value;
		}

		private void PrepareInsert(NamedValueItem input) {
			string to = this.GetValue("To");
			string cc = this.GetValue("cc");
			string bcc = this.GetValue("bcc");
			string subject = this.GetValue("Subject");
			string mailbox = this.GetValue("Mailbox");

			string body = this.GetValue("MessageBody");

			input.Uc("Attachment", TextHelpers.Lc(this.GetValue("Attachments"), input.hv("Attachment")));
			input.Uc("AttachmentData", TextHelpers.Lc(this.GetValue("AttachmentData"), input.hv("AttachmentData")));

			bool isHtml = TextHelpers.Lg(this.GetValue("IsHTML"), false);

			// Any one of To, cc or bcc counts as a recipient.
			bool hasRecipients = ((!TextHelpers.jB(to) || !TextHelpers.jB(cc) || !TextHelpers.jB(bcc)));
			// Sending needs a recipient and a subject; putting needs a mailbox.
			if (!(hasRecipients && !TextHelpers.jB(subject)) && TextHelpers.jB(mailbox)) {
				throw MailErrors.l("MailMessages", "To send an email, you must specify the ToEmail and Subject.  To put an email, you must specify a mailbox.");
			}

			if (TextHelpers.jB(body)) {
				throw MailErrors.l("MailMessages", "You must specify a MessageBody.");
			}

			input.Uc("To", TextHelpers.Ju(to, ";", ","));
			input.Uc("cc", TextHelpers.Ju(cc, ";", ","));
			input.Uc("bcc", TextHelpers.Ju(bcc, ";", ","));

			string bodyField = isHtml ? "html" : "text";
			input.Uc(bodyField, body);

			// Sending is chosen when recipients and a subject are present, and also whenever B is
			// false. So an insert through PreparePop always gets SendMessageOperation; only
			// otherwise does a mailbox select imapPut.
			if ((hasRecipients && !TextHelpers.jB(subject)) || !this.B) {
				this.m = new SendMessageOperation();
			}
			else if (!TextHelpers.jB(mailbox)) {
				this.o = "imapPut";
			}

			input.Uc("subject", subject);

			SplitLists(input, new string[] { "attachment" }, new string[] { "Attachment" });
			SplitLists(input, new string[] { "attachmentData" }, new string[] { "AttachmentData" });

			// The counts may differ only when there is no AttachmentData. Two names with one data
			// item throw; two names with none pass.
			if (input.hj("Attachment") != input.hj("AttachmentData") && input.hj("AttachmentData") > 0) {
				throw MailErrors.l("MailMessages", "Attachments and AttachmentData must contain the same number of items when specifying attachment data.");
			}
		}

		private void PrepareSelect(NamedValueItem input) {
			// A count query is redirected to the mailboxes operation for this table. B is cleared
			// and m becomes MailboxesTable, so ChooseComponent keeps it.
			if (this.isCountQuery) {
				input.Uc("Id", tableName);
				this.o = "emailadoMailboxes";
				this.B = false;
				this.m = new MailboxesTable();
			}
			else {
				// A search runs when criteria.k() gives ids or d has SearchCriteria. The ids also
				// replace any messagestolist that SetPaging took from rows@next.
				if (!TextHelpers.jB(criteria.k()) || !TextHelpers.jB(input.hv("SearchCriteria"))) {
					string ids = criteria.k();
					this.includeMessage = (!TextHelpers.jB(ids) && !TextHelpers.Jv(ids, ",", false));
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

		private void PreparePop(NamedValueItem input) {
			if (this.statementType == EvdeFen.Sql.StatementType.SELECT) {
				// Uses the same single-id test as PrepareSelect. startid takes the ids, maxitems
				// becomes "1" over any value from SetOptions, and the message is included.
				string ids = criteria.k();
				if (!TextHelpers.jB(ids) && !TextHelpers.Jv(ids, ",", false)) {
					input.Uc("startid", ids);
					input.Uc("maxitems", "1");
					input.Uc("IncludeMessage", "TRUE");
					this.includeMessage = true;
				}

				this.o = "popListMessages";
			}
			else if (this.statementType == EvdeFen.Sql.StatementType.DELETE) {
				string id = OperationHelpers.Il(base.R.GetStatement().GetCriteria(), "Id");
				if (TextHelpers.jB(id)) {
					throw MailTableErrors.k("MailMessages", "You must specify the Id of the mail item to delete.");
				}
				else {
					this.o = "popDelete";
				}
			}
			else if (this.statementType == EvdeFen.Sql.StatementType.INSERT || base.R.IsStoredProcedure()) {
				this.PrepareInsert(input);
			}
			else {
				throw MailTableErrors.k("MailMessages", "Action not supported. You must execute SELECT, INSERT, or DELETE.");
			}
		}

		/// <summary>
		/// Pieces are numbered across all values of a column, so values "a; b" and "c" put a, b and
		/// c at positions 0, 1 and 2. Each piece is trimmed. PartFilenames pieces also pass through
		/// TextHelpers.Ju with a double quote and an empty string.
		/// </summary>
		protected internal void SplitLists(NamedValueItem row, string[] itemFields, string[] columnFields) {
			for (int field = 0; field < itemFields.Length; field++) {
				int valueCount = row.hj(columnFields[field]);
				int position = 0;
				for (int valueIndex = 0; valueIndex < valueCount; valueIndex++) {
					string[] parts = row.UR(columnFields[field], valueIndex).Split(';');
					for (int partIndex = 0; partIndex < parts.Length; partIndex++) {
						string part = parts[partIndex].Trim();

						if (columnFields[field].Equals("PartFilenames")) {
							row.Oy(itemFields[field], TextHelpers.Ju(part, "\"", ""), position);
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
		/// Items are joined with "; ", and PartFilenames items are wrapped in double quotes, so
		/// a.txt and b.pdf give "a.txt"; "b.pdf" with the quotes. A field with no items leaves its
		/// column untouched.
		/// </summary>
		protected internal void JoinLists(NamedValueItem row, string[] itemFields, string[] columnFields) {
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

		/// <summary>
		/// Skipped for stored procedures. Otherwise the table's other:FullTableName extra info goes
		/// into d's mailbox entry; MailboxTablesList.vc writes that same key next to the
		/// bracket-free TableName.
		/// </summary>
		protected internal void ResolveMailboxNames() {
			if (R.IsStoredProcedure()) {
				return;
			}

			EvdeFen.Sql.TableInfo tableInfo = OperationHelpers.k(a, tableName, true);
			string fullName = tableInfo.GetExtraInfo("other:FullTableName");
			d.Uc("mailbox", fullName);

			string destination = d.hv("destination");
			if (!TextHelpers.jB(destination)) {
				// A destination given by its full server name is no table name and is kept as given.
				EvdeFen.Sql.TableInfo destinationInfo = OperationHelpers.k(a, destination, false);
				if (destinationInfo != null) {
					d.Uc("destination", destinationInfo.GetExtraInfo("other:FullTableName"));
				}
			}
		}
	}
}
