using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.CData.Email;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EvdeFen.Sql;
using reo220X;
using Xunit;

namespace BackEnd.Tests.Provider067 {
	/// <summary>
	/// The Email provider (067) behind its licence check: its data connection (EmailDataConnection) and data-access chain against a
	/// small IMAP listener on localhost that answers from the messages a test gives it.
	/// </summary>
	public class EmailProviderTests {
		[Fact]
		public void SelectListsTablesAndReadsTheMailboxsMessagesAsRows() {
			using (ImapListener server = new ImapListener("From: Ann <ann@example.org>\r\nSubject: =?UTF-8?B?SGVsbG8=?=\r\n\r\nHi\r\n", "From: bob@example.org\r\nSubject: Two\r\n\r\nYo\r\n")) {
				EmailDataConnection connection = server.Open("");
				TableInfo[] tables = connection.GetTables(null, null, null);
				Assert.Equal(new[] { "Mailboxes", "INBOX", "Archive" }, Array.ConvertAll(tables, t => t.GetTableName()));
				Assert.Contains(connection.GetColumns(null, null, "INBOX"), c => c.GetColumnName() == "Subject");
				IResultSet rows = connection.ExecuteQuery("SELECT Id, Subject, [From] FROM INBOX", null, 0);
				List<string> read = new List<string>();
				while (rows.Next()) {
					read.Add(rows.GetValue(0) + " " + rows.GetValue(1) + " " + rows.GetValue(2));
				}
				Assert.Equal(new[] { "1 Hello ann@example.org", "2 Two bob@example.org" }, read);
				Assert.Contains("EXAMINE \"INBOX\"", server.Commands);
			}
		}

		[Fact]
		public void TheMailboxesWhereKeepsOnlyTheMatchingMailboxes() {
			using (ImapListener server = new ImapListener()) {
				server.More = new[] { "Receipts", "Travel", "Rent" };
				EmailDataConnection connection = server.Open("");
				Assert.Equal(new[] { "Receipts|Receipts|8|0" }, Read(connection.ExecuteQuery("SELECT * FROM Mailboxes WHERE Mailbox='Receipts'", null, 0)));
				Assert.Contains("STATUS \"Receipts\" (MESSAGES RECENT UNSEEN)", server.Commands);
				QueryParameterCollection parameters = new QueryParameterCollection();
				parameters.Add(new QueryParameter("@box", "Travel"));
				Assert.Equal(new[] { "Travel" }, Read(connection.ExecuteQuery("SELECT Id AS Name FROM Mailboxes WHERE Mailbox = @box OR Mailbox = 'Nowhere'", parameters, 0)));
			}
		}

		[Fact]
		public void MessageRowsPassTheWhereOrderAndLimitExactlyWithTheirColumnsTypes() {
			using (ImapListener server = new ImapListener(
				"Subject: Report\r\nDate: Tue, 02 Jan 2024 10:00:00 +0000\r\n\r\nx\r\n",
				"Subject: Report and more\r\nDate: Wed, 27 Dec 2023 09:00:00 +0100 (CET)\r\n\r\nlonger text\r\n",
				"Subject: Other\r\n\r\ny\r\n")) {
				EmailDataConnection connection = server.Open("");
				QueryParameterCollection parameters = new QueryParameterCollection();
				parameters.Add(new QueryParameter("@subject", "Report"));
				Assert.Equal(new[] { "1|Report" }, Read(connection.ExecuteQuery("SELECT Id, Subject FROM INBOX WHERE Subject = @subject AND ItemsPerPage = 5", parameters, 0)));
				Assert.Contains("SEARCH SUBJECT \"Report\"", server.Commands);
				Assert.Equal(new[] { "2", "1" }, Read(connection.ExecuteQuery("SELECT Id FROM INBOX WHERE Subject LIKE 'Report%' ORDER BY Date", null, 0)));
				IResultSet rows = connection.ExecuteQuery("SELECT Subject, Size FROM INBOX WHERE Size > 50 ORDER BY Size DESC LIMIT 1 OFFSET 1", null, 0);
				Assert.True(rows.Next());
				Assert.Equal(new object[] { "Report", 61 }, new[] { rows.GetValue(0), rows.GetValue(1) });
				Assert.False(rows.Next());
				Assert.Equal(new[] { "2" }, Read(connection.ExecuteQuery("SELECT COUNT(*) FROM INBOX WHERE Subject LIKE 'Report%'", null, 0)));
				rows = connection.ExecuteQuery("SELECT COUNT(*) AS Messages FROM INBOX", null, 0);
				Assert.True(rows.Next());
				Assert.Equal(new object[] { "Messages", (int)System.Data.DbType.Int32, 3 }, new[] { rows.GetMetadata()[0].GetColumnName(), rows.GetMetadata()[0].GetDataType(), rows.GetValue(0) });
				Assert.Contains("STATUS \"INBOX\" (MESSAGES RECENT UNSEEN)", server.Commands);
				Assert.Equal(new[] { "2" }, Read(connection.ExecuteQuery("SELECT Id FROM INBOX LIMIT 1 OFFSET 1", null, 0)));
				Assert.Equal(new[] { "3" }, Read(connection.ExecuteQuery("SELECT Id FROM INBOX WHERE Id IN (2, 3) AND Id = 3", null, 0)));
				Assert.Equal(new[] { "3" }, Read(connection.ExecuteQuery("SELECT Id FROM INBOX WHERE Id IN (3, 9)", null, 0)));
				Assert.Equal(new[] { "2" }, Read(connection.ExecuteQuery("SELECT Id FROM INBOX WHERE MessageBody LIKE '%longer%'", null, 0)));
				Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("SELECT COUNT(*), MAX(Size) FROM INBOX", null, 0));
			}
		}

		[Fact]
		public void InnerWildcardsAndAPopCountGiveExactlyTheMatchingRows() {
			string[] mails = { "Subject: Spare parts invoice\r\n\r\nx\r\n", "Subject: Spare wheel\r\n\r\ny\r\n", "Subject: Cider press manual\r\n\r\nz\r\n", "Subject: Ciderpress\r\n\r\nw\r\n" };
			using (ImapListener server = new ImapListener(mails)) {
				EmailDataConnection connection = server.Open("");
				Assert.Equal(new[] { "1|Spare parts invoice" }, Read(connection.ExecuteQuery("SELECT Id, Subject FROM INBOX WHERE Subject LIKE 'Spare%invoice'", null, 0)));
				Assert.Equal(new[] { "3" }, Read(connection.ExecuteQuery("SELECT Id FROM INBOX WHERE Subject LIKE 'Cider_press%'", null, 0)));
				Assert.Contains("SEARCH SUBJECT \"Cider\"", server.Commands);
				Assert.Equal(new[] { "Archive|7" }, Read(connection.ExecuteQuery("SELECT Id, MessagesCount FROM Mailboxes WHERE MessagesCount > 4", null, 0)));
				Assert.Equal(new[] { "Archive" }, Read(connection.ExecuteQuery("SELECT TableName FROM sys_tables WHERE TableName LIKE 'A%'", null, 0)));
			}
			using (ImapListener server = new ImapListener(mails) { Pop = true }) {
				EmailDataConnection connection = server.Open("", "POP");
				IResultSet rows = connection.ExecuteQuery("SELECT COUNT(*) FROM INBOX", null, 0);
				Assert.True(rows.Next());
				Assert.Equal(new object[] { (int)System.Data.DbType.Int32, 4 }, new[] { rows.GetMetadata()[0].GetDataType(), rows.GetValue(0) });
				Assert.False(rows.Next());
				Assert.Equal(new[] { "2" }, Read(connection.ExecuteQuery("SELECT COUNT(*) FROM INBOX WHERE Subject LIKE 'Spare%'", null, 0)));
				Assert.Equal(new[] { "4|Ciderpress", "3|Cider press manual" }, Read(connection.ExecuteQuery("SELECT Id, Subject FROM INBOX WHERE Subject LIKE 'Cider%' ORDER BY Id DESC", null, 0)));
			}
		}

		[Fact]
		public void ASearchTextGoesOutOnlyUpToItsFirstCharacterBeyondAscii() {
			using (ImapListener server = new ImapListener("Subject: =?UTF-8?Q?Gr=C3=BC=C3=9Fe_aus_Wien?=\r\n\r\nx\r\n", "Subject: Grand tour\r\n\r\ny\r\n")) {
				Assert.Equal(new[] { "1" }, Read(server.Open("").ExecuteQuery("SELECT Id FROM INBOX WHERE Subject = 'Grüße aus Wien'", null, 0)));
				Assert.Contains("SEARCH SUBJECT \"Gr\"", server.Commands);
			}
		}

		[Fact]
		public void AWriteTakesItsRowOnlyFromAnIdEqualityAndCountsIt() {
			using (ImapListener server = new ImapListener("Subject: One\r\n\r\nx\r\n", "Subject: Two\r\n\r\ny\r\n", "Subject: Three\r\n\r\nz\r\n")) {
				EmailDataConnection connection = server.Open("");
				Exception error = Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("DELETE FROM INBOX WHERE Id = 2 AND Subject = 'One'", null, 0));
				Assert.Contains("takes only Id = value", error.Message);
				Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("UPDATE INBOX SET Flags = 'Seen' WHERE Id = 1 OR Id = 3", null, 0));
				Assert.DoesNotContain(server.Commands, c => c.Contains("STORE"));
				Assert.Equal(1, connection.ExecuteQuery("DELETE FROM Mailboxes WHERE Id = 'Archive'", null, 0).GetRowsAffected());
				Assert.Contains("DELETE \"Archive\"", server.Commands);
			}
		}

		[Fact]
		public void IdEqualitiesThatDisagreeAreRefusedBeforeAnyChange() {
			using (ImapListener server = new ImapListener("Subject: One\r\n\r\nx\r\n", "Subject: Two\r\n\r\ny\r\n", "Subject: Three\r\n\r\nz\r\n")) {
				EmailDataConnection connection = server.Open("");
				Assert.Contains("one value", Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("UPDATE INBOX SET Flags = 'Answered' WHERE Id = 2 AND Id = 3", null, 0)).Message);
				Assert.DoesNotContain(server.Commands, c => c.Contains("STORE") || c == "EXPUNGE");
				Assert.Equal(1, connection.ExecuteQuery("DELETE FROM INBOX WHERE Id = 2 AND Id = '2'", null, 0).GetRowsAffected());
				Assert.Contains("STORE 2 +FLAGS.SILENT (\\Deleted)", server.Commands);
			}
		}

		[Fact]
		public void MovingAMessageCopiesItToTheOtherMailboxAndRemovesItHere() {
			using (ImapListener server = new ImapListener("Subject: One\r\n\r\nx\r\n", "Subject: Two\r\n\r\ny\r\n")) {
				Assert.Equal(1, server.Open("").ExecuteQuery("UPDATE INBOX SET Mailbox = 'Archive' WHERE Id = 2", null, 0).GetRowsAffected());
				Assert.Equal(new[] { "SELECT \"INBOX\"", "CAPABILITY", "FETCH 2 (UID)", "COPY 2 \"Archive\"", "STORE 2 +FLAGS.SILENT (\\Deleted)", "UID EXPUNGE 102" }, server.Commands.GetRange(server.Commands.IndexOf("SELECT \"INBOX\""), 6));
			}
		}

		[Fact]
		public void ADeleteExpungesOnlyItsOwnMessageOrIsRefusedBeforeAnyChange() {
			using (ImapListener server = new ImapListener("Subject: One\r\n\r\nx\r\n", "Subject: Two\r\n\r\ny\r\n")) {
				EmailDataConnection connection = server.Open("");
				Assert.Equal(1, connection.ExecuteQuery("DELETE FROM INBOX WHERE Id = 1", null, 0).GetRowsAffected());
				Assert.Contains("UID EXPUNGE 101", server.Commands);
				Assert.DoesNotContain("EXPUNGE", server.Commands);
				server.UidPlus = false;
				Assert.Contains("UIDPLUS", Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("DELETE FROM INBOX WHERE Id = 2", null, 0)).Message);
				Assert.DoesNotContain("STORE 2 +FLAGS.SILENT (\\Deleted)", server.Commands);
			}
		}

		[Fact]
		public void AWriteOnAMessageTheMailboxDoesNotHoldChangesNothingAndCountsNoRow() {
			using (ImapListener server = new ImapListener("Subject: One\r\n\r\nx\r\n")) {
				Assert.Equal(0, server.Open("").ExecuteQuery("UPDATE INBOX SET Flags = 'Seen' WHERE Id = 99", null, 0).GetRowsAffected());
				Assert.Equal(0, server.Open("").ExecuteQuery("DELETE FROM INBOX WHERE Id = 99", null, 0).GetRowsAffected());
				server.UidMode = "true";
				Assert.Equal(0, server.Open("").ExecuteQuery("DELETE FROM INBOX WHERE Id = 199", null, 0).GetRowsAffected());
				Assert.DoesNotContain(server.Commands, c => c.Contains("STORE") || c.Contains("EXPUNGE"));
				Assert.Equal(1, server.Open("").ExecuteQuery("DELETE FROM INBOX WHERE Id = 101", null, 0).GetRowsAffected());
				Assert.Contains("UID STORE 101 +FLAGS.SILENT (\\Deleted)", server.Commands);
			}
		}

		private static List<string> Read(IResultSet rows) {
			List<string> read = new List<string>();
			while (rows.Next()) {
				List<string> values = new List<string>();
				for (int i = 0; i < rows.GetColumnCount(); i++) {
					values.Add(Convert.ToString(rows.GetValue(i)));
				}
				read.Add(string.Join("|", values));
			}
			return read;
		}

		[Fact]
		public void AnUnknownTableIsRefused() {
			using (ImapListener server = new ImapListener()) {
				Exception error = Assert.ThrowsAny<Exception>(() => server.Open("").ExecuteQuery("SELECT * FROM Nowhere", null, 0));
				Assert.Contains("does not exist", error.Message);
			}
		}

		[Fact]
		public void UpdatingFlagsStoresThemAndCountsTheRow() {
			using (ImapListener server = new ImapListener("Subject: One\r\n\r\nx\r\n")) {
				EmailDataConnection connection = server.Open("");
				Assert.ThrowsAny<Exception>(() => connection.ExecuteQuery("UPDATE INBOX SET Flags = 'Seen', Mailbox = 'Archive' WHERE Id = 1", null, 0));
				Assert.DoesNotContain(server.Commands, c => c.StartsWith("STORE") || c.StartsWith("COPY"));
				IResultSet result = connection.ExecuteQuery("UPDATE INBOX SET Flags = 'Seen, Flagged' WHERE Id = 1", null, 0);
				Assert.Equal(1, result.GetRowsAffected());
				Assert.Contains("STORE 1 FLAGS.SILENT (\\Seen \\Flagged)", server.Commands);
			}
		}

		[Fact]
		public void AnInsertWithOnlyABodyPutsTheMessageIntoTheMailbox() {
			using (ImapListener server = new ImapListener()) {
				Assert.Equal(1, server.Open("").ExecuteQuery("INSERT INTO INBOX (MessageBody) VALUES ('Hi')", null, 0).GetRowsAffected());
				Assert.Contains(server.Commands, c => c.StartsWith("APPEND \"INBOX\""));
			}
		}

		[Fact]
		public void AReadonlyConnectionRefusesChanges() {
			using (ImapListener server = new ImapListener("Subject: One\r\n\r\nx\r\n")) {
				Exception error = Assert.ThrowsAny<Exception>(() => server.Open("true").ExecuteQuery("UPDATE INBOX SET Flags = 'Seen' WHERE Id = 1", null, 0));
				Assert.Contains("403", error.Message);
				Assert.DoesNotContain(server.Commands, c => c.StartsWith("STORE"));
			}
		}

		[Fact]
		public void DeletingNeedsTheMessageId() {
			using (ImapListener server = new ImapListener("Subject: One\r\n\r\nx\r\n")) {
				Exception error = Assert.ThrowsAny<Exception>(() => server.Open("").ExecuteQuery("DELETE FROM INBOX", null, 0));
				Assert.Contains("You must specify the Id", error.Message);
			}
		}

		[Fact]
		public void ThePublicConnectionRefusesEveryRuntimeAndOemKey() {
			using (ImapListener server = new ImapListener()) {
				EmailConnection connection = new EmailConnection("Server=127.0.0.1;Port=" + server.Port + ";User=u;Password=p;RTK=ABC;OEMKey=XYZ");
				Assert.False(connection.CheckRuntimeLicense);
				Exception error = Assert.ThrowsAny<Exception>(() => connection.Open());
				Assert.IsType<LicenseException>(error.InnerException);
				Assert.Empty(server.Commands);
			}
		}

		/// <summary>
		/// An IMAP server on a free localhost port with one mailbox (INBOX, and Archive listed) holding the messages given
		/// (UIDs from 101, a UID FETCH naming only those it holds); it refuses a message number beyond them and 8-bit
		/// search text as IMAP servers do.
		/// </summary>
		private sealed class ImapListener : IDisposable {
			private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			private readonly string[] messages;
			public readonly List<string> Commands = new List<string>();
			public string[] More = new string[0];
			public bool Pop;
			public bool UidPlus = true;
			public string UidMode = "";

			public ImapListener(params string[] messages) {
				this.messages = messages;
				listener.Start();
				new Thread(Serve) { IsBackground = true }.Start();
			}

			public int Port {
				get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
			}

			public EmailDataConnection Open(string readOnly, string protocol = "") {
				KeyValueMap<string, object> properties = new KeyValueMap<string, object>();
				properties.Put("server", "127.0.0.1");
				properties.Put("port", Port.ToString());
				properties.Put("user", "u");
				properties.Put("password", "p");
				properties.Put("readonly", readOnly);
				properties.Put("protocol", protocol);
				properties.Put("uidmode", UidMode);
				EmailDataConnection connection = new EmailDataConnection(ProviderDescription.m);
				connection.y(properties);
				connection.Open();
				return connection;
			}

			private void Serve() {
				try {
					while (true) {
						using (TcpClient client = listener.AcceptTcpClient())
						using (NetworkStream stream = client.GetStream()) {
							StreamReader reader = new StreamReader(stream, Encoding.UTF8);
							Action<string> send = text => { byte[] b = Encoding.UTF8.GetBytes(text); stream.Write(b, 0, b.Length); };
							send(Pop ? "+OK ready\r\n" : "* OK ready\r\n");
							string line;
							while ((line = reader.ReadLine()) != null) {
								if (Pop) {
									// POP: STAT, LIST n, TOP n 0 and RETR n on the messages given; else +OK.
									string[] word = line.Split(' ');
									int n = word.Length > 1 && word[0] != "USER" && word[0] != "PASS" ? int.Parse(word[1]) - 1 : 0;
									send(word[0] == "STAT" ? "+OK " + messages.Length + " 0\r\n" : word[0] == "LIST" ? "+OK " + word[1] + " " + messages[n].Length + "\r\n"
										: word[0] == "TOP" || word[0] == "RETR" ? "+OK\r\n" + messages[n] + ".\r\n" : "+OK\r\n");
									if (word[0] == "QUIT") {
										break;
									}
									continue;
								}
								string tag = line.Substring(0, line.IndexOf(' '));
								string command = line.Substring(tag.Length + 1);
								lock (Commands) {
									Commands.Add(command);
								}
								if (command == "CAPABILITY") {
									send("* CAPABILITY IMAP4rev1" + (UidPlus ? " UIDPLUS" : "") + "\r\n");
								} else if (command.StartsWith("LIST")) {
									send("* LIST () \"/\" INBOX\r\n* LIST (\\HasNoChildren) \"/\" \"Archive\"\r\n");
									foreach (string box in More) {
										send("* LIST () \"/\" \"" + box + "\"\r\n");
									}
								} else if (command.StartsWith("STATUS")) {
									string box = command.Split('"')[1];
									send("* STATUS \"" + box + "\" (MESSAGES " + (box == "INBOX" ? messages.Length : box.Length) + " RECENT 0 UNSEEN 0)\r\n");
								} else if (command.StartsWith("EXAMINE") || command.StartsWith("SELECT")) {
									send("* " + messages.Length + " EXISTS\r\n");
								} else if (command.StartsWith("SEARCH")) {
									if (Array.Exists(command.ToCharArray(), c => c > 127)) {
										send(tag + " BAD [BADCHARSET] 8-bit text without CHARSET\r\n");
										continue;
									}
									List<string> found = new List<string>();
									for (int i = 0; i < messages.Length; i++) {
										if (messages[i].IndexOf(command.Split('"')[1], StringComparison.OrdinalIgnoreCase) >= 0) {
											found.Add((i + 1).ToString());
										}
									}
									send("* SEARCH " + string.Join(" ", found) + "\r\n");
								} else if (command.StartsWith("APPEND")) {
									send("+ go\r\n");
									int size = int.Parse(command.Split('{')[1].TrimEnd('}')) + 2;
									reader.ReadBlock(new char[size], 0, size);
								} else if (command.StartsWith("UID FETCH")) {
									int uid = int.Parse(command.Split(' ')[2]);
									if (uid > 100 && uid <= 100 + messages.Length) {
										send("* " + (uid - 100) + " FETCH (UID " + uid + ")\r\n");
									}
								} else if (command.StartsWith("FETCH")) {
									if (Array.Exists(command.Split(' ')[1].Split(',', ':'), id => int.Parse(id) < 1 || int.Parse(id) > messages.Length)) {
										send(tag + " BAD Invalid messageset\r\n");
										continue;
									}
									foreach (int i in Set(command.Split(' ')[1])) {
										string header = messages[i].Substring(0, messages[i].IndexOf("\r\n\r\n") + 4);
										string text = command.Contains("BODY.PEEK[TEXT]") ? " BODY[TEXT] {" + Encoding.UTF8.GetByteCount(messages[i].Substring(header.Length)) + "}\r\n" + messages[i].Substring(header.Length) : "";
										send("* " + (i + 1) + " FETCH (UID " + (i + 101) + " FLAGS () RFC822.SIZE " + messages[i].Length + " BODY[HEADER] {" + Encoding.UTF8.GetByteCount(header) + "}\r\n" + header + text + ")\r\n");
									}
								}
								send(tag + " OK done\r\n");
								if (command == "LOGOUT") {
									break;
								}
							}
						}
					}
				} catch (Exception) {
				}
			}

			/// <summary>The message indexes (from 0) of an IMAP sequence set (1:3, 2,4).</summary>
			private IEnumerable<int> Set(string set) {
				foreach (string part in set.Split(',')) {
					string[] range = part.Split(':');
					for (int id = int.Parse(range[0]); id <= int.Parse(range[range.Length - 1]) && id <= messages.Length; id++) {
						yield return id - 1;
					}
				}
			}

			public void Dispose() {
				listener.Stop();
			}
		}
	}
}
