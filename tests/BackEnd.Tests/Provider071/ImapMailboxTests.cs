using System;
using System.IO;
using dlo220J;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider071
{
    /// <summary>The Gmail provider's mailbox tables over IMAP (the default protocol) against a local IMAP server.</summary>
    public class ImapMailboxTests
    {
        private static readonly string[] Mailboxes = { "INBOX", "[Gmail]", "[Gmail]/Sent Mail" };

        /// <summary>Answers an IMAP command: LOGIN, LIST of the mailboxes, EXAMINE (all empty), UID SEARCH, LOGOUT.</summary>
        private static bool Answer(string line, StreamWriter writer)
        {
            string tag = line.Substring(0, line.IndexOf(' '));
            string command = line.Substring(tag.Length + 1);
            if (command.StartsWith("LIST", StringComparison.Ordinal))
            {
                foreach (string mailbox in command.EndsWith("\"\"", StringComparison.Ordinal) ? new[] { "" } : Mailboxes)
                {
                    if (mailbox == "" || command.EndsWith("\"*\"", StringComparison.Ordinal) || command.EndsWith("\"" + mailbox + "\"", StringComparison.Ordinal))
                    {
                        writer.WriteLine("* LIST (" + (mailbox == "[Gmail]" || mailbox == "" ? "\\Noselect" : "\\HasNoChildren") + ") \"/\" \"" + mailbox + "\"");
                    }
                }
            }
            else if (command.StartsWith("EXAMINE", StringComparison.Ordinal))
            {
                writer.WriteLine("* 0 EXISTS\r\n* OK [UIDVALIDITY 1] valid\r\n" + tag + " OK [READ-ONLY] done");
                return true;
            }
            else if (command.StartsWith("UID SEARCH", StringComparison.Ordinal))
            {
                writer.WriteLine("* SEARCH");
            }
            else if (command == "LOGOUT")
            {
                writer.WriteLine("* BYE\r\n" + tag + " OK done");
                return false;
            }
            writer.WriteLine(tag + (command.StartsWith("NAMESPACE", StringComparison.Ordinal) ? " BAD unknown command" : " OK done"));
            return true;
        }

        [Fact]
        public void MailboxesAreTablesAndTheWhereClauseBecomesAnImapSearch()
        {
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1] ready", Answer))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                Assert.Equal(new[] { "INBOX", "Gmail/Sent Mail" }, Array.ConvertAll(chain.GetTables(null, null, null, null), table => table.GetTableName()));
                IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT Id, Subject FROM [Gmail/Sent Mail] WHERE Subject = 'Hi' AND Date >= '2024-01-05'"), 0)), null, 0);

                Assert.False(result.Next());
                Assert.Contains(server.Lines, line => line.EndsWith(" EXAMINE \"[Gmail]/Sent Mail\"", StringComparison.Ordinal));
                Assert.Contains(server.Lines, line => line.EndsWith(" UID SEARCH SUBJECT \"Hi\" OR (SINCE \"05-Jan-2024\") (ON \"05-Jan-2024\")", StringComparison.Ordinal));
            }
        }

        [Fact]
        public void AFlagsFilterBecomesTheSearchKeyOfItsFlag()
        {
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1] ready", Answer))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                Assert.Equal("", Rows(chain, "SELECT Id FROM INBOX WHERE Flags = 'seen'"));
                Assert.Contains(server.Lines, line => line.EndsWith(" UID SEARCH SEEN", StringComparison.Ordinal));
            }
        }

        private static readonly string[] Envelopes =
        {
            "\"Tue, 04 Feb 2025 09:30:00 +0000\" \"Hazel order\"", "\"Tue, 04 Feb 2025 12:00:00 +0000\" \"Hazel\"", "\"Wed, 05 Feb 2025 08:00:00 +0000\" \"Walnut\""
        };

        /// <summary>Answers as Answer does, with INBOX holding three messages (UIDs 1-3) that every search gives, for reading or writing.</summary>
        private static bool AnswerWithThreeMessages(string line, StreamWriter writer)
        {
            string tag = line.Substring(0, line.IndexOf(' '));
            string command = line.Substring(tag.Length + 1);
            if (command.StartsWith("EXAMINE", StringComparison.Ordinal) || command.StartsWith("SELECT", StringComparison.Ordinal))
            {
                writer.WriteLine("* 3 EXISTS\r\n* OK [UIDVALIDITY 1] valid\r\n" + tag + " OK [READ-" + (command[0] == 'S' ? "WRITE" : "ONLY") + "] done");
                return true;
            }
            if (command.StartsWith("UID SEARCH", StringComparison.Ordinal))
            {
                writer.WriteLine("* SEARCH 1 2 3\r\n" + tag + " OK done");
                return true;
            }
            if (command.StartsWith("UID FETCH", StringComparison.Ordinal))
            {
                string set = command.Split(' ')[2];
                for (int uid = 1; uid <= 3; uid++)
                {
                    if (set.Contains(":") ? uid <= set[2] - '0' : Array.IndexOf(set.Split(','), uid.ToString()) >= 0)
                    {
                        writer.WriteLine("* " + uid + " FETCH (UID " + uid + " FLAGS () RFC822.SIZE " + (uid * 100) + " ENVELOPE (" + Envelopes[uid - 1]
                            + " ((\"Ann\" NIL \"ann\" \"example.org\")) NIL NIL ((NIL NIL \"bob\" \"example.org\")) NIL NIL NIL \"<m" + uid + "@example.org>\")"
                            + " BODYSTRUCTURE (\"TEXT\" \"PLAIN\" (\"CHARSET\" \"us-ascii\") NIL NIL \"7BIT\" 5 1 NIL NIL NIL NIL))");
                    }
                }
                writer.WriteLine(tag + " OK done");
                return true;
            }
            return Answer(line, writer);
        }

        private static string Rows(IDataAccess chain, string sql)
        {
            IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
            string rows = "";
            while (result.Next())
            {
                for (int i = 0; i < result.GetColumnCount(); i++)
                {
                    rows += (i == 0 ? rows.Length == 0 ? "" : ";" : "|") + Convert.ToString(result.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return rows;
        }

        [Fact]
        public void TheMessagesASearchGivesPassTheRowFilterForWhatTheSearchDidNotApply()
        {
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1] ready", AnswerWithThreeMessages))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                Assert.Equal("2|Hazel", Rows(chain, "SELECT Id, Subject FROM INBOX WHERE Subject = 'Hazel'"));
                Assert.Equal("2;3", Rows(chain, "SELECT Id FROM INBOX WHERE Date >= '2025-02-04T12:00:00'"));
                Assert.Equal("3", Rows(chain, "SELECT Id FROM INBOX WHERE Subject LIKE 'Wal%'"));
                Assert.Equal("3|Walnut;2|Hazel;1|Hazel order", Rows(chain, "SELECT Id, Subject AS S FROM INBOX ORDER BY Date DESC"));
                Assert.Equal("2", Rows(chain, "SELECT Id FROM INBOX ORDER BY Id LIMIT 1 OFFSET 1"));
                Assert.Equal("1", Rows(chain, "SELECT COUNT(*) FROM INBOX WHERE Subject = 'Hazel'"));
                Assert.Equal("1;3", Rows(chain, "SELECT Id FROM INBOX WHERE Id = 1 OR Size > 250"));
                Assert.Equal("1;2;3", Rows(chain, "SELECT Id FROM INBOX WHERE ItemsPerPage = 2"));
                IResultSet typed = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT Date, Size FROM INBOX LIMIT 1"), 0)), null, 0);
                Assert.True(typed.Next());
                Assert.Equal(new DateTime(2025, 2, 4, 9, 30, 0), typed.GetValue(0));
                Assert.Equal(100, typed.GetValue(1));
                Assert.DoesNotContain(server.Lines, line => line.EndsWith(" FETCH 1 UID", StringComparison.Ordinal));
                Assert.Contains("takes only equalities on the table's key", Assert.Throws<ProviderException>(() => Rows(chain, "DELETE FROM INBOX WHERE Id = 1 AND Subject = 'Hazel'")).Message);
            }
        }

        /// <summary>Answers as Answer does, with INBOX holding one message (number 1, UID 7) that can be deleted.</summary>
        private static bool AnswerWithOneMessage(string line, StreamWriter writer)
        {
            string tag = line.Substring(0, line.IndexOf(' '));
            string command = line.Substring(tag.Length + 1);
            if (command.StartsWith("SELECT", StringComparison.Ordinal))
            {
                writer.WriteLine("* 1 EXISTS\r\n* OK [UIDVALIDITY 1] valid\r\n" + tag + " OK [READ-WRITE] done");
                return true;
            }
            if (command.StartsWith("FETCH 1 ", StringComparison.Ordinal))
            {
                writer.WriteLine("* 1 FETCH (UID 7)");
            }
            else if (command.StartsWith("UID EXPUNGE 7", StringComparison.Ordinal))
            {
                writer.WriteLine("* 1 EXPUNGE");
            }
            if (command.StartsWith("FETCH", StringComparison.Ordinal) || command.StartsWith("UID", StringComparison.Ordinal))
            {
                writer.WriteLine(tag + " OK done");
                return true;
            }
            return Answer(line, writer);
        }

        [Fact]
        public void ADeleteRemovesTheMessageOfItsIdAndReportsNoRowForAnIdTheMailboxDoesNotHold()
        {
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1 UIDPLUS] ready", AnswerWithOneMessage))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                IResultSet missing = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("DELETE FROM INBOX WHERE Id = 5"), 0)), null, 0);

                Assert.Equal(0, missing.GetRowsAffected());
                Assert.DoesNotContain(server.Lines, line => line.Contains(" STORE "));

                IResultSet deleted = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("DELETE FROM INBOX WHERE Id = 1"), 0)), null, 0);

                Assert.Equal(1, deleted.GetRowsAffected());
                Assert.Contains(server.Lines, line => line.EndsWith(" UID STORE 7 +FLAGS.SILENT (\\Deleted)", StringComparison.Ordinal));
                Assert.Contains(server.Lines, line => line.EndsWith(" UID EXPUNGE 7", StringComparison.Ordinal));
            }
        }

        [Fact]
        public void AnUpdateWithoutAWhereSetsTheFlagsOfEveryMessageAndReportsARowForEach()
        {
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1] ready", AnswerWithThreeMessages))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                IResultSet updated = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE INBOX SET Flags = 'Seen'"), 0)), null, 0);

                Assert.Equal(3, updated.GetRowsAffected());
                Assert.Contains(server.Lines, line => line.EndsWith(" UID STORE 1:3 FLAGS.SILENT (\\Seen)", StringComparison.Ordinal));
                Assert.Contains("the Id of the mail item to delete", Assert.Throws<ProviderException>(() => Rows(chain, "DELETE FROM INBOX")).Message);
            }
        }

        [Fact]
        public void AMoveChangesTheMessageOfItsIdAndReportsNoRowForAnIdTheMailboxDoesNotHold()
        {
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1 UIDPLUS MOVE] ready", AnswerWithOneMessage))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                IResultSet missing = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE INBOX SET Mailbox = '[Gmail]/Sent Mail' WHERE Id = 5"), 0)), null, 0);
                IResultSet none = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE INBOX SET Mailbox = '[Gmail]/Sent Mail' WHERE Id = 1 AND Id = 5"), 0)), null, 0);

                Assert.Equal(0, missing.GetRowsAffected());
                Assert.Equal(0, none.GetRowsAffected());
                Assert.DoesNotContain(server.Lines, line => line.Contains(" UID MOVE "));

                IResultSet moved = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE INBOX SET Mailbox = '[Gmail]/Sent Mail' WHERE Id = 1"), 0)), null, 0);

                Assert.Equal(1, moved.GetRowsAffected());
                Assert.Contains(server.Lines, line => line.EndsWith(" UID MOVE 7 \"[Gmail]/Sent Mail\"", StringComparison.Ordinal));
            }
        }

        [Fact]
        public void AnInsertWithABodyAndNoRecipientPutsTheMessageIntoTheMailbox()
        {
            int literal = -1;
            string appendTag = null;
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1] ready", (line, writer) =>
            {
                if (literal >= 0)
                {
                    literal -= line.Length + 2;
                    if (literal < 0)
                    {
                        writer.WriteLine(appendTag + " OK done");
                    }
                    return true;
                }
                if (line.Contains(" APPEND "))
                {
                    appendTag = line.Substring(0, line.IndexOf(' '));
                    literal = int.Parse(line.Substring(line.LastIndexOf('{') + 1).TrimEnd('}'));
                    writer.WriteLine("+ go");
                    return true;
                }
                return Answer(line, writer);
            }))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                Assert.Equal(1, chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("INSERT INTO INBOX (MessageBody) VALUES ('Hi')"), 0)), null, 0).GetRowsAffected());
                Assert.Contains(server.Lines, line => line.Contains(" APPEND INBOX {"));
            }
        }

        [Fact]
        public void AMoveTakesTheTableNamesOfItsSourceAndDestinationAsTheirFullMailboxNames()
        {
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1 UIDPLUS MOVE] ready", AnswerWithOneMessage))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                IResultSet moved = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE INBOX SET Mailbox = 'Gmail/Sent Mail' WHERE Id = 1"), 0)), null, 0);
                IResultSet back = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE [Gmail/Sent Mail] SET Mailbox = 'INBOX' WHERE Id = 1"), 0)), null, 0);

                Assert.Equal(1, moved.GetRowsAffected());
                Assert.Equal(1, back.GetRowsAffected());
                Assert.Contains(server.Lines, line => line.EndsWith(" UID MOVE 7 \"[Gmail]/Sent Mail\"", StringComparison.Ordinal));
                Assert.Contains(server.Lines, line => line.EndsWith(" SELECT \"[Gmail]/Sent Mail\"", StringComparison.Ordinal));
            }
        }
    }
}
