namespace reo220X {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Text.RegularExpressions;

	/// <summary>
	/// The IMAP client of the IMAP operations (ExecuteImapOperation). Each call signs in, does its work on the input's mailbox,
	/// ids ("id", "messagestolist"), flags, labels and search keys, writes its rows (qX) and signs out. uidmode: ids
	/// are UIDs, else message sequence numbers.
	/// </summary>
	internal class ImapClient : MailSession {
		private int tag;
		private bool gmail;
		private bool outlook;
		private bool listed = true;
		private bool missing;

		public ImapClient(OperationRun info) : base(info) {
		}

		protected override int PlainPort { get { return 143; } }
		protected override int TlsPort { get { return 993; } }

		public void E(bool value) {
			gmail = value;
		}

		public void O(bool value) {
			outlook = value;
		}

		private bool Uid {
			get { return pH.kk(info.qv("uidmode"), false); }
		}

		private string Prefix {
			get { return Uid ? "UID " : ""; }
		}

		protected override void Start(bool explicitTls) {
			ReadLine();
			if (explicitTls) {
				Command("STARTTLS", null);
				Secure(info.qv("Server"));
			}
			Command("LOGIN " + Quote(info.qv("User")) + " " + Quote(info.qv("Password")), null);
		}

		protected override void End() {
			Command("LOGOUT", null);
		}

		/// <summary>connect: signs in and out.</summary>
		public void O() {
			Run(() => { });
		}

		/// <summary>imapDisconnect: each call signs out when done, so no session stays open.</summary>
		public string y() {
			return "Disconnected.";
		}

		/// <summary>imapListMessages: the mailbox's messages from startpageindex, at most maxitems, ItemsPerPage a FETCH.</summary>
		public void l(bool headers) {
			listed = headers;
			Run(() => {
				int count = Select(true);
				int first = Math.Max(1, int.Parse(pH.kM(info.qv("startpageindex"), "1")));
				int max = int.Parse(pH.kM(info.qv("maxitems"), "-1"));
				int last = max > 0 ? Math.Min(count, first + max - 1) : count;
				int page = Math.Max(1, int.Parse(pH.kM(info.qv("ItemsPerPage"), "1000")));
				for (int start = first; start <= last; start += page) {
					Fetch("FETCH " + start + ":" + Math.Min(last, start + page - 1));
				}
			});
		}

		/// <summary>imapSearch: the messages of messagestolist (a number beyond the mailbox's is none of them), or else those the search keys find.</summary>
		public void OU() {
			Run(() => {
				int count = Select(true);
				string ids = info.qv("messagestolist");
				if (pH.Jn(ids)) {
					List<string> found = new List<string>();
					Command(Prefix + "SEARCH " + pH.kM(info.qv("searchcriteria"), "ALL"), (line, literals) => {
						if (line.StartsWith("* SEARCH")) {
							found.AddRange(line.Substring(8).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
						}
					});
					ids = string.Join(",", found.ToArray());
				}
				if (!Uid) {
					ids = string.Join(",", Array.FindAll(ids.Split(','), id => { int n; return int.TryParse(id, out n) && n >= 1 && n <= count; }));
				}
				if (!pH.Jn(ids)) {
					Fetch(Prefix + "FETCH " + ids.Replace(" ", ""));
				}
			});
		}

		/// <summary>imapGetPart: the text of a message's part (partid, else the whole text) as partdata.</summary>
		public void ExceptionWrappingDataAccess() {
			Run(() => {
				Select(true);
				Command(Prefix + "FETCH " + Id() + " BODY.PEEK[" + pH.kM(info.qv("partid"), "TEXT") + "]", (line, literals) => {
					if (literals.Count > 0) {
						info.jY("partdata", literals[0]);
						info.qX();
					}
				});
			});
		}

		/// <summary>imapListMailboxes: the mailboxes the search pattern matches, with their counts unless outputMailboxOnly.</summary>
		public void Or() {
			Run(() => {
				List<string> names = new List<string>();
				Command("LIST \"\" " + Quote(pH.kM(info.qv("searchcriteria"), "*")), (line, literals) => {
					Match m = Regex.Match(line, "^\\* LIST \\(([^)]*)\\) (?:\"(?:[^\"\\\\]|\\\\.)*\"|NIL) (.*)$");
					if (m.Success && m.Groups[1].Value.IndexOf("\\Noselect", StringComparison.OrdinalIgnoreCase) < 0) {
						names.Add(literals.Count > 0 ? literals[0] : Unquote(m.Groups[2].Value));
					}
				});
				foreach (string name in names) {
					info.jY("mailbox", name);
					if (!pH.kk(info.qv("outputMailboxOnly"), false)) {
						Status(name);
					}
					info.qX();
				}
			});
		}

		/// <summary>imapGetMailboxInfo: the mailbox's message, recent and unread counts.</summary>
		public void Ok() {
			Run(() => {
				string name = info.qv("mailbox");
				info.jY("mailbox", name);
				Status(name);
				info.qX();
			});
		}

		/// <summary>imapCreateMailbox</summary>
		public void OX() {
			Change(() => Command("CREATE " + Quote(info.qv("mailbox")), null));
		}

		/// <summary>imapRenameMailbox: mailbox to newname.</summary>
		public void Ol() {
			Change(() => Command("RENAME " + Quote(info.qv("mailbox")) + " " + Quote(info.qv("newname")), null));
		}

		/// <summary>imapDeleteMailbox</summary>
		public void OG() {
			Change(() => Command("DELETE " + Quote(info.qv("mailbox")), null));
		}

		/// <summary>imapSetFlags add, replace, remove.</summary>
		public void l() {
			Store("+FLAGS", info.qv("flags"));
		}

		public void U() {
			Store("FLAGS", info.qv("flags"));
		}

		public void OQ() {
			Store("-FLAGS", info.qv("flags"));
		}

		/// <summary>imapSetLabels add, replace, remove (Gmail's X-GM-LABELS).</summary>
		public void OB() {
			Store("+X-GM-LABELS", info.qv("labels"));
		}

		public void d() {
			Store("X-GM-LABELS", info.qv("labels"));
		}

		public void OO() {
			Store("-X-GM-LABELS", info.qv("labels"));
		}

		/// <summary>imapMoveEmails: copies the message to destination and removes it from the mailbox.</summary>
		public void Oe() {
			Change(() => {
				if (!Holds()) {
					return;
				}
				string expunge = Expunge();
				Command(Prefix + "COPY " + Id() + " " + Quote(info.qv("destination")), null);
				Command(Prefix + "STORE " + Id() + " +FLAGS.SILENT (\\Deleted)", null);
				Command(expunge, null);
			});
		}

		/// <summary>imapDelete: removes the message.</summary>
		public void Oy() {
			Change(() => {
				if (!Holds()) {
					return;
				}
				string expunge = Expunge();
				Command(Prefix + "STORE " + Id() + " +FLAGS.SILENT (\\Deleted)", null);
				Command(expunge, null);
			});
		}

		/// <summary>imapPut: appends a message made of the input to the mailbox.</summary>
		public void OA() {
			Change(() => {
				byte[] message = Encoding.UTF8.GetBytes(Compose());
				string current = "a" + (++tag);
				Write(current + " APPEND " + Quote(info.qv("mailbox")) + " {" + message.Length + "}\r\n");
				string line = ReadLine();
				if (!line.StartsWith("+")) {
					throw new ProviderException("IMAP: " + line);
				}
				Write(Encoding.UTF8.GetString(message) + "\r\n");
				Finish(current, null);
			});
		}

		/// <summary>
		/// The command that removes the message (id) and no other: UID EXPUNGE of its UID (UIDPLUS), as a plain EXPUNGE
		/// removes every message flagged \Deleted. Asked before any change; a server without UIDPLUS is refused then.
		/// </summary>
		private string Expunge() {
			bool plus = false;
			Command("CAPABILITY", (line, literals) => plus |= Regex.IsMatch(line, "^\\* CAPABILITY .*\\b(UIDPLUS|IMAP4rev2)\\b", RegexOptions.IgnoreCase));
			if (!plus) {
				throw new ProviderException("IMAP: the server does not take UID EXPUNGE (UIDPLUS), which removes one message alone; EXPUNGE would remove every message flagged \\Deleted.");
			}
			string uid = Uid ? Id() : null;
			if (!Uid) {
				Command("FETCH " + Id() + " (UID)", (line, literals) => {
					Match m = Regex.Match(line, "^\\* " + Id() + " FETCH \\(.*\\bUID (\\d+)");
					uid = m.Success ? m.Groups[1].Value : uid;
				});
			}
			if (uid == null) {
				throw new ProviderException("IMAP: the server gave no UID for message " + Id() + ", so it can not be removed alone.");
			}
			return "UID EXPUNGE " + uid;
		}

		private void Store(string item, string values) {
			Change(() => {
				if (!Holds()) {
					return;
				}
				Command(Prefix + "STORE " + Id() + " " + item + ".SILENT (" + values + ")", null);
			});
		}

		/// <summary>
		/// A change: its row says it succeeded; a change of a message the mailbox does not hold writes no row.
		/// </summary>
		private void Change(Action work) {
			missing = false;
			Run(work);
			if (!missing) {
				info.jY("success", "true");
				info.qX();
			}
		}

		/// <summary>
		/// Selects the mailbox and tells whether it holds the message (id): a number up to its count, a UID the server
		/// names when asked for it.
		/// </summary>
		private bool Holds() {
			int count = Select(false);
			int number;
			missing = Uid || int.TryParse(Id(), out number) && number > count;
			if (Uid) {
				Command("UID FETCH " + Id() + " (UID)", (line, literals) => missing &= !Regex.IsMatch(line, "^\\* \\d+ FETCH"));
			}
			return !missing;
		}

		private string Id() {
			string id = pH.kM(info.qv("id"), info.qv("messagestolist"));
			if (pH.Jn(id)) {
				throw new ProviderException("IMAP: a message id is needed.");
			}
			return id.Replace(" ", "");
		}

		private int Select(bool readOnly) {
			int count = 0;
			Command((readOnly ? "EXAMINE " : "SELECT ") + Quote(pH.kM(info.qv("mailbox"), "INBOX")), (line, literals) => {
				Match m = Regex.Match(line, "^\\* (\\d+) EXISTS");
				if (m.Success) {
					count = int.Parse(m.Groups[1].Value);
				}
			});
			return count;
		}

		private void Status(string name) {
			Command("STATUS " + Quote(name) + " (MESSAGES RECENT UNSEEN)", (line, literals) => {
				foreach (Match m in Regex.Matches(line, "(MESSAGES|RECENT|UNSEEN) (\\d+)")) {
					string key = m.Groups[1].Value == "MESSAGES" ? "messages" : m.Groups[1].Value == "RECENT" ? "recent" : "unreadmessagecount";
					info.jY(key, m.Groups[2].Value);
				}
				info.jY("messagecount", info.qc().qo("messages"));
			});
		}

		/// <summary>
		/// Fetches messages and writes a row each: id, size, flags (labels on Gmail), the header fields, and with
		/// IncludeMessage the headers and text.
		/// </summary>
		private void Fetch(string command) {
			bool whole = pH.kk(info.qv("IncludeMessage"), false);
			string items = "UID FLAGS RFC822.SIZE" + (gmail ? " X-GM-LABELS" : "") + " BODY.PEEK[HEADER]" + (whole ? " BODY.PEEK[TEXT]" : "");
			Command(command + " (" + items + ")", (line, literals) => {
				Match fetch = Regex.Match(line, "^\\* (\\d+) FETCH");
				if (!fetch.Success) {
					return;
				}
				string header = null, body = null;
				string[] parts = Regex.Split(line, "\\{\\d+\\}");
				for (int i = 0; i < literals.Count && i < parts.Length; i++) {
					if (parts[i].Contains("BODY[HEADER]")) {
						header = literals[i];
					} else if (parts[i].Contains("BODY[TEXT]")) {
						body = literals[i];
					}
				}
				Match uid = Regex.Match(line, "UID (\\d+)");
				info.jY("id", Uid ? uid.Groups[1].Value : fetch.Groups[1].Value);
				info.jY("size", Regex.Match(line, "RFC822\\.SIZE (\\d+)").Groups[1].Value);
				info.jY("flags", Regex.Match(line, "FLAGS \\(([^)]*)\\)").Groups[1].Value);
				if (gmail) {
					info.jY("labels", Regex.Match(line, "X-GM-LABELS \\(([^)]*)\\)").Groups[1].Value);
				}
				if (listed || whole) {
					Message(header, body, whole);
				}
				info.qX();
			});
		}

		/// <summary>
		/// Sends a command and hands each untagged response (its text and literals) to handler; a NO or BAD answer
		/// is an error.
		/// </summary>
		private void Command(string command, Action<string, List<string>> handler) {
			string current = "a" + (++tag);
			Write(current + " " + command + "\r\n");
			Finish(current, handler);
		}

		private void Finish(string current, Action<string, List<string>> handler) {
			while (true) {
				List<string> literals = new List<string>();
				StringBuilder text = new StringBuilder();
				string line = ReadLine();
				Match literal;
				while ((literal = Regex.Match(line, "\\{(\\d+)\\}$")).Success) {
					text.Append(line);
					literals.Add(ReadBytes(int.Parse(literal.Groups[1].Value)));
					line = ReadLine();
				}
				text.Append(line);
				string response = text.ToString();
				if (response.StartsWith(current + " ")) {
					string status = response.Substring(current.Length + 1);
					if (!status.StartsWith("OK")) {
						throw new ProviderException("IMAP: " + status);
					}
					return;
				}
				if (handler != null && response.StartsWith("* ")) {
					handler(response, literals);
				}
			}
		}

		private static string Quote(string value) {
			return "\"" + (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		private static string Unquote(string value) {
			return value.StartsWith("\"") ? value.Substring(1, value.Length - 2).Replace("\\\"", "\"").Replace("\\\\", "\\") : value;
		}
	}
}
