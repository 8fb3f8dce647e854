using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using EvdeFen.Sql;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Pop3;
using MailKit.Net.Smtp;
using MailKit.Search;
using MailKit.Security;
using MimeKit;

namespace dlo220J {
	/// <summary>
	/// The base of the mail tables and their IMAP and POP components: the context (a), its input (d), the connection
	/// (F) and statement (R) it runs for, whether the connection uses IMAP (B; the Protocol property, IMAP or POP),
	/// the operation to run (o) with the component (m; the POP one, PopComponent, unless a table picks another), whether rows
	/// of a part go through Y (h), and the table's columns (cmj). l and u name a column's scope ("basic": POP too,
	/// "imap"), M whether it holds addresses.
	/// </summary>
	internal abstract class MailTableBase {
		public static readonly string l = "other:scope";
		public static readonly string u = l;
		public static readonly string M = "other:isaddress";

		protected internal OperationContext a;
		protected internal NamedValueItem d;
		protected internal string o;
		protected internal IMailOperation m;
		protected internal bool h;
		protected internal bool B;
		protected internal IDataConnection F;
		protected internal SqlParser R;
		protected internal TableColumns cmj;

		protected internal void Mi(OperationContext context) {
			a = context;
			d = context.Bp();
			F = (IDataConnection)context.Bi("connection");
			R = context.Bi("statement") as SqlParser;
			string protocol = TextHelpers.Lc(context.Ba("Protocol"), "IMAP");
			if(!TextHelpers.Lr(protocol, "IMAP") && !TextHelpers.Lr(protocol, "POP")) {
				throw MailErrors.l("Connection", "You must specify the protocol to be used, either IMAP or POP.");
			}
			B = TextHelpers.Lr(protocol, "IMAP");
			o = context.Ba("Operation");
			m = new PopComponent();
			h = false;
		}

		/// <summary>A message part's row: its data (base 64) is saved to the file the input names (LocalFile), when it names one.</summary>
		protected internal void Y(NamedValueItem row) {
			string file = a.Ba("LocalFile");
			if(!TextHelpers.jB(file) && !TextHelpers.jB(row.hv("data"))) {
				File.WriteAllBytes(file, Convert.FromBase64String(row.hv("data")));
				row.Uc("LocalFile", file);
			}
		}
	}

	/// <summary>
	/// Sends a message over SMTP (SMTPServer, SMTPPort; the User and Password, SSLMode of the connection) from the
	/// input: From (else the User), To, cc, bcc (comma-separated), subject, html or text, the attachments (attachment:
	/// file names, with attachmentData: their base-64 data, else read from the files) and importance, priority and
	/// sensitivity; writes the new message's id (messageid).
	/// </summary>
	internal abstract class SmtpSendOperationBase : MailTableBase, IMailOperation {
		public abstract string Sz();

		public void Sh(OperationContext context) {
			Mi(context);
			MimeMessage message = MailSession.Compose(context);
			using(SmtpClient client = new SmtpClient()) {
				MailSession.Open(client, context, "SMTPServer", "SMTPPort", 25, 465);
				client.Send(message);
				client.Disconnect(true);
			}
			context.FS("messageid", message.MessageId);
			context.BX();
		}
	}

	/// <summary>
	/// The IMAP operations of the mail tables (over MailKit's IMAP client), on the input of the context they run in:
	/// the server (Server, Port, SSLMode, User, Password or OAuthAccessToken, Timeout), the mailbox, the messages
	/// (Id: numbers, or UIDs when uidmode is set; "1:5,7" lists), and what each operation takes. Each writes its
	/// rows to the context (a message's: Id, Subject, From, To, CC, BCC and their Full forms, Date, Size, Flags,
	/// Labels, ThreadId, MsgId, the parts' lists, and with IncludeMessage its body and headers).
	/// </summary>
	internal sealed class ImapOperations {
		private readonly OperationContext request;
		private bool gmail;
		private bool outlook;

		public ImapOperations(OperationContext request) {
			this.request = request;
		}

		/// <summary>Gmail's extensions (labels, thread and message ids).</summary>
		public void o(bool on) {
			gmail = on;
		}

		/// <summary>Outlook's server (nothing here reads it differently).</summary>
		public void e(bool on) {
			outlook = on;
		}

		/// <summary>Signs in and out (the connection test).</summary>
		public void I() {
			Run(client => { });
		}

		/// <summary>No IMAP connection is kept open, so there is none to close.</summary>
		public string x() {
			return "No connection is open.";
		}

		/// <summary>The mailboxes that match the pattern (searchcriteria; "*" any text), with their counts unless outputMailboxOnly.</summary>
		public void Ix() {
			string pattern = TextHelpers.Lc(request.Ba("searchcriteria"), "*");
			bool namesOnly = TextHelpers.Lg(request.Ba("outputMailboxOnly"), false);
			Run(client => {
				foreach(IMailFolder folder in client.GetFolders(client.PersonalNamespaces[0])) {
					if(!XML.MatchCondition(folder.FullName, pattern)) {
						continue;
					}
					request.FS("mailbox", folder.FullName);
					if(!namesOnly && folder.Exists && (folder.Attributes & FolderAttributes.NoSelect) == 0) {
						folder.Status(StatusItems.Count | StatusItems.Recent | StatusItems.Unread);
						WriteCounts(folder);
					}
					request.BX();
				}
			});
		}

		/// <summary>The counts of the mailbox.</summary>
		public void Ie() {
			Run(client => {
				IMailFolder folder = client.GetFolder(request.Ba("mailbox"));
				folder.Status(StatusItems.Count | StatusItems.Recent | StatusItems.Unread);
				request.FS("mailbox", folder.FullName);
				WriteCounts(folder);
				request.BX();
			});
		}

		public void f() {
			Run(client => {
				string name = request.Ba("mailbox");
				IMailFolder parent = client.GetFolder(client.PersonalNamespaces[0]);
				parent.Create(name, true);
				Success();
			});
		}

		public void Iv() {
			Run(client => {
				IMailFolder folder = client.GetFolder(request.Ba("mailbox"));
				folder.Rename(folder.ParentFolder, request.Ba("newname"));
				Success();
			});
		}

		public void s() {
			Run(client => {
				client.GetFolder(request.Ba("mailbox")).Delete();
				Success();
			});
		}

		/// <summary>The messages the ids (messagestolist) or the search (searchcriteria) give.</summary>
		public void Iw() {
			List();
		}

		/// <summary>
		/// The messages of the mailbox, a page (ItemsPerPage from startpageindex; at most maxitems) at a time (their
		/// headers are always read, whatever the flag says).
		/// </summary>
		public void A(bool withHeaders) {
			List();
		}

		/// <summary>Puts a message (made from the input as for sending) into the mailbox.</summary>
		public void Ig() {
			Run(client => {
				IMailFolder folder = Open(client, FolderAccess.ReadWrite);
				UniqueId? uid = folder.Append(MailSession.Compose(request));
				request.FS("messageid", uid.HasValue ? uid.Value.Id.ToString(CultureInfo.InvariantCulture) : null);
				request.BX();
			});
		}

		/// <summary>Deletes the messages (Id).</summary>
		public void A() {
			Change((folder, uids) => {
				folder.AddFlags(uids, MessageFlags.Deleted, true);
				folder.Expunge(uids);
			});
		}

		public void r() {
			Change((folder, uids) => folder.AddFlags(uids, Flags(), true));
		}

		public void C() {
			Change((folder, uids) => folder.SetFlags(uids, Flags(), true));
		}

		public void IP() {
			Change((folder, uids) => folder.RemoveFlags(uids, Flags(), true));
		}

		public void u() {
			Change((folder, uids) => folder.AddLabels(uids, Labels(), true));
		}

		public void l() {
			Change((folder, uids) => folder.SetLabels(uids, Labels(), true));
		}

		public void o() {
			Change((folder, uids) => folder.RemoveLabels(uids, Labels(), true));
		}

		/// <summary>Moves the messages (Id) to the destination mailbox.</summary>
		public void In() {
			Run(client => {
				IMailFolder folder = Open(client, FolderAccess.ReadWrite);
				IList<UniqueId> uids = Found(folder);
				if(uids.Count > 0) {
					folder.MoveTo(uids, client.GetFolder(request.Ba("destination")));
				}
				foreach(UniqueId uid in uids) {
					Success();
				}
			});
		}

		/// <summary>A part of a message (Id; the part by its number, partid, or its file name).</summary>
		public void It() {
			Run(client => {
				IMailFolder folder = Open(client, FolderAccess.ReadOnly);
				foreach(UniqueId uid in Uids(folder, request.Ba("Id"))) {
					MailSession.WritePart(request, folder.GetMessage(uid));
				}
			});
		}

		/// <summary>
		/// The messages of the ids (messagestolist), else of the search (searchcriteria; sorted by sortcriteria when
		/// the server sorts), else all; a page of them, with the index of the next page on the last row.
		/// </summary>
		private void List() {
			bool uidMode = TextHelpers.Lg(request.Ba("uidmode"), false);
			bool include = TextHelpers.Lg(request.Ba("IncludeMessage"), false);
			Run(client => {
				ImapFolder folder = (ImapFolder)Open(client, FolderAccess.ReadOnly);
				IList<UniqueId> uids;
				string ids = request.Ba("messagestolist");
				string search = request.Ba("searchcriteria");
				string sort = request.Ba("sortcriteria");
				if(!TextHelpers.jB(ids)) {
					uids = Uids(folder, ids);
				} else if(!TextHelpers.jB(sort) && (client.Capabilities & ImapCapabilities.Sort) != 0) {
					uids = folder.Sort("(" + sort + ") UTF-8 " + TextHelpers.Lc(search, "ALL")).UniqueIds;
				} else {
					uids = TextHelpers.jB(search) ? folder.Search(SearchQuery.All) : folder.Search(search).UniqueIds;
				}
				int first = Math.Max(TextHelpers.LA(request.Ba("startpageindex"), 1), 1);
				int last = Math.Min(uids.Count, first - 1 + TextHelpers.LA(request.Ba("ItemsPerPage"), 1000));
				int max = TextHelpers.LA(request.Ba("maxitems"), -1);
				if(max > 0) {
					last = Math.Min(last, first - 1 + max);
				}
				List<UniqueId> page = new List<UniqueId>();
				for(int position = first; position <= last; position++) {
					page.Add(uids[position - 1]);
				}
				MessageSummaryItems items = MessageSummaryItems.Envelope | MessageSummaryItems.Size | MessageSummaryItems.Flags
					| MessageSummaryItems.UniqueId | MessageSummaryItems.BodyStructure | MessageSummaryItems.InternalDate;
				if(gmail && (client.Capabilities & ImapCapabilities.GMailExt1) != 0) {
					items |= MessageSummaryItems.GMailLabels | MessageSummaryItems.GMailThreadId | MessageSummaryItems.GMailMessageId;
				}
				IList<IMessageSummary> summaries = page.Count == 0 ? new List<IMessageSummary>() : folder.Fetch(page, items);
				for(int index = 0; index < summaries.Count; index++) {
					IMessageSummary summary = summaries[index];
					string id = uidMode ? summary.UniqueId.Id.ToString(CultureInfo.InvariantCulture) : (summary.Index + 1).ToString(CultureInfo.InvariantCulture);
					Envelope envelope = summary.Envelope;
					MailSession.WriteEnvelope(request, id, envelope.Subject, envelope.From, envelope.To, envelope.Cc, envelope.Bcc, envelope.Date ?? summary.InternalDate, envelope.MessageId, summary.Size ?? 0);
					request.FS("Flags", FlagText(summary.Flags ?? MessageFlags.None));
					if(summary.GMailLabels != null) {
						request.FS("Labels", string.Join(" ", summary.GMailLabels));
						request.FS("ThreadId", summary.GMailThreadId.HasValue ? summary.GMailThreadId.Value.ToString(CultureInfo.InvariantCulture) : null);
						request.FS("MsgId", summary.GMailMessageId.HasValue ? summary.GMailMessageId.Value.ToString(CultureInfo.InvariantCulture) : null);
					}
					int part = 0;
					foreach(BodyPartBasic body in summary.BodyParts) {
						MailSession.WritePartInfo(request, part++, body.PartSpecifier, body.FileName, body.ContentType.MimeType, body.Octets.ToString(CultureInfo.InvariantCulture), body.IsAttachment);
					}
					if(include) {
						MailSession.WriteContent(request, folder.GetMessage(summary.UniqueId));
					}
					if(index == summaries.Count - 1 && last < uids.Count && (max <= 0 || last - first + 1 < max)) {
						request.FS("nextpageindex", (last + 1).ToString(CultureInfo.InvariantCulture));
						request.FS("messagestolist", ids);
					}
					request.BX();
				}
			});
		}

		private void WriteCounts(IMailFolder folder) {
			request.FS("messages", folder.Count.ToString(CultureInfo.InvariantCulture));
			request.FS("recent", folder.Recent.ToString(CultureInfo.InvariantCulture));
			request.FS("unseen", folder.Unread.ToString(CultureInfo.InvariantCulture));
			request.FS("messagecount", folder.Count.ToString(CultureInfo.InvariantCulture));
			request.FS("unreadmessagecount", folder.Unread.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>Changes the messages (Id) the mailbox holds, with a row for each; when it holds none, nothing is sent and no row is written.</summary>
		private void Change(Action<IMailFolder, IList<UniqueId>> change) {
			Run(client => {
				IMailFolder folder = Open(client, FolderAccess.ReadWrite);
				IList<UniqueId> uids = Found(folder);
				if(uids.Count > 0) {
					change(folder, uids);
				}
				foreach(UniqueId uid in uids) {
					Success();
				}
			});
		}

		/// <summary>The UIDs of the messages (Id) the mailbox holds; all of them when no Id is given (no WHERE).</summary>
		private IList<UniqueId> Found(IMailFolder folder) {
			IList<UniqueId> uids = TextHelpers.jB(request.Ba("Id")) ? folder.Search(SearchQuery.All) : Uids(folder, request.Ba("Id"));
			return uids.Count > 0 && TextHelpers.Lg(request.Ba("uidmode"), false) ? folder.Search(SearchQuery.Uids(uids)) : uids;
		}

		private void Success() {
			request.FS("success", "true");
			request.BX();
		}

		private IMailFolder Open(ImapClient client, FolderAccess access) {
			string name = TextHelpers.Lc(request.Ba("mailbox"), "INBOX");
			IMailFolder folder = TextHelpers.Lr(name, "INBOX") ? client.Inbox : client.GetFolder(name);
			folder.Open(access);
			return folder;
		}

		/// <summary>The UIDs of the messages a list of ids names (numbers, or UIDs with uidmode).</summary>
		private IList<UniqueId> Uids(IMailFolder folder, string ids) {
			List<int> numbers = MailSession.Numbers(ids);
			if(TextHelpers.Lg(request.Ba("uidmode"), false)) {
				return numbers.ConvertAll(number => new UniqueId((uint)number));
			}
			List<UniqueId> uids = new List<UniqueId>();
			foreach(IMessageSummary summary in folder.Fetch(numbers.ConvertAll(number => number - 1), MessageSummaryItems.UniqueId)) {
				uids.Add(summary.UniqueId);
			}
			return uids;
		}

		private MessageFlags Flags() {
			MessageFlags flags = MessageFlags.None;
			foreach(string item in TextHelpers.oA(request.Ba("flags"), " ")) {
				MessageFlags flag;
				if(Enum.TryParse(item.TrimStart('\\'), true, out flag)) {
					flags |= flag;
				}
			}
			return flags;
		}

		private IList<string> Labels() {
			return TextHelpers.oA(request.Ba("labels"), " ");
		}

		private static string FlagText(MessageFlags flags) {
			List<string> names = new List<string>();
			foreach(MessageFlags flag in new[] { MessageFlags.Seen, MessageFlags.Answered, MessageFlags.Flagged, MessageFlags.Deleted, MessageFlags.Draft, MessageFlags.Recent }) {
				if((flags & flag) != 0) {
					names.Add("\\" + flag);
				}
			}
			return string.Join(" ", names.ToArray());
		}

		private void Run(Action<ImapClient> work) {
			using(ImapClient client = new ImapClient()) {
				MailSession.Open(client, request, "Server", "Port", 143, 993);
				work(client);
				client.Disconnect(true);
			}
		}
	}

	/// <summary>
	/// The POP operations of the mail tables (over MailKit's POP3 client), on the input as for IMAP: the messages
	/// are numbered from 1 (Id).
	/// </summary>
	internal sealed class PopOperations {
		private readonly OperationContext request;

		public PopOperations(OperationContext request) {
			this.request = request;
		}

		/// <summary>Signs in and out (the connection test).</summary>
		public void N() {
			Run(client => { });
		}

		/// <summary>No POP connection is kept open, so there is none to close.</summary>
		public string o() {
			return "No connection is open.";
		}

		/// <summary>The messages, a page (ItemsPerPage from startpageindex, or the one from startid; at most maxitems) at a time.</summary>
		public void D() {
			List(DateTimeOffset.MinValue);
		}

		/// <summary>The messages sent on or after a date (dateafter).</summary>
		public void s() {
			List(DateTimeValue.J(request.Ba("dateafter"), false, true).dN());
		}

		/// <summary>Deletes the messages (Id).</summary>
		public void T() {
			Run(client => {
				foreach(int number in MailSession.Numbers(request.Ba("Id"))) {
					client.DeleteMessage(number - 1);
				}
			});
		}

		/// <summary>A part of a message (Id; the part by its number, partid, or its file name).</summary>
		public void e() {
			Run(client => {
				foreach(int number in MailSession.Numbers(request.Ba("Id"))) {
					MailSession.WritePart(request, client.GetMessage(number - 1));
				}
			});
		}

		private void List(DateTimeOffset after) {
			bool include = TextHelpers.Lg(request.Ba("IncludeMessage"), false);
			Run(client => {
				int count = client.Count;
				int first = Math.Max(TextHelpers.LA(request.Ba("startid"), TextHelpers.LA(request.Ba("startpageindex"), 1)), 1);
				int last = Math.Min(count, first - 1 + TextHelpers.LA(request.Ba("ItemsPerPage"), 1000));
				int max = TextHelpers.LA(request.Ba("maxitems"), -1);
				if(max > 0) {
					last = Math.Min(last, first - 1 + max);
				}
				for(int number = first; number <= last; number++) {
					MimeMessage message = client.GetMessage(number - 1);
					if(message.Date < after) {
						continue;
					}
					MailSession.WriteEnvelope(request, number.ToString(CultureInfo.InvariantCulture), message.Subject, message.From, message.To, message.Cc, message.Bcc, message.Date, message.MessageId, client.GetMessageSize(number - 1));
					int part = 0;
					foreach(MimeEntity body in message.BodyParts) {
						MimePart mime = body as MimePart;
						MailSession.WritePartInfo(request, part, (part + 1).ToString(CultureInfo.InvariantCulture), mime == null ? null : mime.FileName, body.ContentType.MimeType, null, body.IsAttachment);
						part++;
					}
					if(include) {
						MailSession.WriteContent(request, message);
					}
					if(number == last && last < count && (max <= 0 || last - first + 1 < max)) {
						request.FS("nextpageindex", (last + 1).ToString(CultureInfo.InvariantCulture));
					}
					request.BX();
				}
			});
		}

		private void Run(Action<Pop3Client> work) {
			using(Pop3Client client = new Pop3Client()) {
				MailSession.Open(client, request, "Server", "Port", 110, 995);
				work(client);
				client.Disconnect(true);
			}
		}
	}

	/// <summary>What the mail components share: signing in to a server, making a message from the input, writing a message's rows.</summary>
	internal static class MailSession {
		/// <summary>
		/// Connects to the server the properties name (SSLMode: NONE, IMPLICIT, EXPLICIT, AUTOMATIC by default; the
		/// port of the mode by default) and signs in with the User and Password, or with OAuth and the access token
		/// when there is no password.
		/// </summary>
		internal static void Open(MailService client, OperationContext request, string serverProperty, string portProperty, int plainPort, int tlsPort) {
			string server = request.Ba(serverProperty);
			if(TextHelpers.jB(server)) {
				throw new ProviderException("400", "The " + serverProperty + " connection property must be set.");
			}
			string mode = TextHelpers.Lc(request.Ba("SSLMode"), "AUTOMATIC").ToUpperInvariant();
			SecureSocketOptions options = mode == "NONE" ? SecureSocketOptions.None : mode == "IMPLICIT" ? SecureSocketOptions.SslOnConnect
				: mode == "EXPLICIT" ? SecureSocketOptions.StartTls : SecureSocketOptions.Auto;
			client.Timeout = 1000 * TextHelpers.LA(request.Ba("Timeout"), 60);
			client.Connect(server, TextHelpers.LA(request.Ba(portProperty), mode == "IMPLICIT" ? tlsPort : plainPort), options);
			string user = request.Ba("User");
			if(TextHelpers.jB(user)) {
				return;
			}
			if(TextHelpers.jB(request.Ba("Password")) && !TextHelpers.jB(request.Ba("OAuthAccessToken"))) {
				client.Authenticate(new SaslMechanismOAuth2(user, request.Ba("OAuthAccessToken")));
			} else {
				client.Authenticate(user, request.Ba("Password") ?? "");
			}
		}

		/// <summary>A message from the input (see SmtpSendOperationBase).</summary>
		internal static MimeMessage Compose(OperationContext request) {
			NamedValueItem input = request.Bp();
			MimeMessage message = new MimeMessage();
			message.From.Add(MailboxAddress.Parse(TextHelpers.Lc(request.Ba("From"), request.Ba("User"))));
			Add(message.To, request.Ba("To"));
			Add(message.Cc, request.Ba("cc"));
			Add(message.Bcc, request.Ba("bcc"));
			message.Subject = request.Ba("subject") ?? "";
			BodyBuilder body = new BodyBuilder();
			body.HtmlBody = request.Ba("html");
			body.TextBody = request.Ba("text");
			for(int index = 0; index < input.hj("attachment"); index++) {
				string name = input.UR("attachment", index);
				string data = input.UR("attachmentData", index);
				if(TextHelpers.jB(name)) {
					continue;
				}
				if(TextHelpers.jB(data)) {
					body.Attachments.Add(name);
				} else {
					body.Attachments.Add(Path.GetFileName(name), Convert.FromBase64String(data));
				}
			}
			message.Body = body.ToMessageBody();
			Header(message, "Importance", request.Ba("importance"));
			Header(message, "Priority", request.Ba("priority"));
			Header(message, "Sensitivity", request.Ba("sensitivity"));
			return message;
		}

		internal static void WriteEnvelope(OperationContext request, string id, string subject, InternetAddressList from, InternetAddressList to, InternetAddressList cc, InternetAddressList bcc, DateTimeOffset? date, string messageId, long size) {
			request.FS("Id", id);
			request.FS("Subject", subject);
			Addresses(request, "From", from);
			Addresses(request, "To", to);
			Addresses(request, "CC", cc);
			Addresses(request, "BCC", bcc);
			request.FS("Date", date.HasValue ? date.Value.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture) : null);
			request.FS("MsgId", messageId);
			request.FS("Size", size.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>One part of a message in the part lists (and the attachments' list for an attachment).</summary>
		internal static void WritePartInfo(OperationContext request, int index, string id, string fileName, string contentType, string size, bool attachment) {
			NamedValueItem row = request.Ba();
			row.Oy("part:id", id, index);
			row.Oy("part:filename", fileName, index);
			row.Oy("part:contenttype", contentType, index);
			row.Oy("part:size", size, index);
			if(attachment && !TextHelpers.jB(fileName)) {
				row.Add("attachment", fileName);
			}
		}

		/// <summary>The message's body (its HTML, else its text) and headers.</summary>
		internal static void WriteContent(OperationContext request, MimeMessage message) {
			request.FS("body", message.HtmlBody ?? message.TextBody);
			request.FS("headers", message.Headers.ToString());
		}

		/// <summary>The part of a message the input names (partid: its number from 1; else its file name), as a row with its data.</summary>
		internal static void WritePart(OperationContext request, MimeMessage message) {
			int wanted = TextHelpers.LA(request.Ba("partid"), 0);
			string file = request.Ba("filename");
			int number = 0;
			foreach(MimeEntity entity in message.BodyParts) {
				number++;
				MimePart part = entity as MimePart;
				if(part == null || (wanted > 0 ? number != wanted : !TextHelpers.Lr(part.FileName, file))) {
					continue;
				}
				using(MemoryStream data = new MemoryStream()) {
					part.Content.DecodeTo(data);
					request.FS("partid", number.ToString(CultureInfo.InvariantCulture));
					request.FS("filename", part.FileName);
					request.FS("contenttype", part.ContentType.MimeType);
					request.FS("data", Convert.ToBase64String(data.ToArray()));
				}
				request.BX();
			}
		}

		/// <summary>Numbers of a list such as "1:3,7" (1, 2, 3, 7).</summary>
		internal static List<int> Numbers(string ids) {
			List<int> numbers = new List<int>();
			foreach(string item in TextHelpers.oA(ids, ",")) {
				string[] range = item.Split(':');
				int start = int.Parse(range[0].Trim(), CultureInfo.InvariantCulture);
				int end = range.Length > 1 ? int.Parse(range[1].Trim(), CultureInfo.InvariantCulture) : start;
				for(int number = start; number <= end; number++) {
					numbers.Add(number);
				}
			}
			return numbers;
		}

		private static void Addresses(OperationContext request, string name, InternetAddressList addresses) {
			if(addresses == null) {
				return;
			}
			List<string> full = new List<string>();
			List<string> plain = new List<string>();
			foreach(MailboxAddress address in addresses.Mailboxes) {
				full.Add(address.ToString());
				plain.Add(address.Address);
			}
			request.FS("Full" + name, full.Count == 0 ? null : string.Join("; ", full.ToArray()));
			request.FS(name, plain.Count == 0 ? null : string.Join("; ", plain.ToArray()));
		}

		private static void Add(InternetAddressList list, string addresses) {
			foreach(string address in TextHelpers.oA(addresses, ",")) {
				if(!TextHelpers.jB(address.Trim())) {
					list.Add(MailboxAddress.Parse(address.Trim()));
				}
			}
		}

		private static void Header(MimeMessage message, string name, string value) {
			if(!TextHelpers.jB(value) && !TextHelpers.Lr(value, "UNSPECIFIED")) {
				message.Headers.Add(name, value);
			}
		}
	}

	/// <summary>
	/// The OAuth procedures (GetOAuthAccessToken, RefreshOAuthAccessToken): the sign-in with Google's authorization
	/// server, which is out of reach here; the OAuthAccessToken connection property gives a token.
	/// </summary>
	internal sealed class OAuthTokenOperation : IMailOperation {
		public string Sz() {
			return "";
		}

		public void Sh(OperationContext context) {
			throw new ProviderException("500", "OAuth sign-in with Google is not available; give the OAuthAccessToken connection property.");
		}
	}

	/// <summary>The OAuth procedure GetOAuthAuthorizationURL: refused as OAuthTokenOperation is.</summary>
	internal sealed class OAuthAuthorizationUrlOperation : IMailOperation {
		public string Sz() {
			return "";
		}

		public void Sh(OperationContext context) {
			throw new ProviderException("500", "OAuth sign-in with Google is not available; give the OAuthAccessToken connection property.");
		}
	}

	/// <summary>Gives an OAuth procedure's input the connection's OAuth properties it does not set itself.</summary>
	internal static class TYY {
		private static readonly string[] Names = { "OAuthClientId", "OAuthClientSecret", "OAuthAccessToken", "OAuthRefreshToken", "CallbackURL", "Scope" };

		public static void o(OperationContext context, NamedValueItem inputs) {
			foreach(string name in Names) {
				if(TextHelpers.jB(inputs.hv(name)) && !TextHelpers.jB(context.Ba(name))) {
					inputs.Uc(name, context.Ba(name));
				}
			}
		}
	}

	/// <summary>
	/// The OAuth procedures' values: l puts Google's authorization and token addresses into the input, r gives the
	/// token service's answer the procedures' output names.
	/// </summary>
	internal static class TOO {
		public static void l(NamedValueItem inputs) {
			inputs.Uc("OAuthAuthorizationURL", "https://accounts.google.com/o/oauth2/auth");
			inputs.Uc("OAuthAccessTokenURL", "https://accounts.google.com/o/oauth2/token");
		}

		public static void r(NamedValueItem row) {
			Rename(row, "access_token", "OAuthAccessToken");
			Rename(row, "refresh_token", "OAuthRefreshToken");
			Rename(row, "expires_in", "ExpiresIn");
		}

		private static void Rename(NamedValueItem row, string from, string to) {
			if(row.hv(from) != null) {
				row.Uc(to, row.hv(from));
				row.Remove(from);
			}
		}
	}
}
