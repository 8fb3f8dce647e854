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
                IDataAccess chain = GmailDataAccess.Create(new vJ("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                Assert.Equal(new[] { "INBOX", "Gmail/Sent Mail" }, Array.ConvertAll(chain.GetTables(null, null, null, null), table => table.GetTableName()));
                IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT Id, Subject FROM [Gmail/Sent Mail] WHERE Subject = 'Hi' AND Date >= '2024-01-05'"), 0)), null, 0);

                Assert.False(result.Next());
                Assert.Contains(server.Lines, line => line.EndsWith(" EXAMINE \"[Gmail]/Sent Mail\"", StringComparison.Ordinal));
                Assert.Contains(server.Lines, line => line.EndsWith(" UID SEARCH SUBJECT \"Hi\" OR (SINCE \"05-Jan-2024\") (ON \"05-Jan-2024\")", StringComparison.Ordinal));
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
                IDataAccess chain = GmailDataAccess.Create(new vJ("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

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
        public void AMoveChangesTheMessageOfItsIdAndReportsNoRowForAnIdTheMailboxDoesNotHold()
        {
            using (MailServer server = new MailServer("* OK [CAPABILITY IMAP4rev1 UIDPLUS MOVE] ready", AnswerWithOneMessage))
            {
                IDataAccess chain = GmailDataAccess.Create(new vJ("Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                IResultSet missing = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE INBOX SET Mailbox = '[Gmail]/Sent Mail' WHERE Id = 5"), 0)), null, 0);

                Assert.Equal(0, missing.GetRowsAffected());
                Assert.DoesNotContain(server.Lines, line => line.Contains(" UID MOVE "));

                IResultSet moved = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE INBOX SET Mailbox = '[Gmail]/Sent Mail' WHERE Id = 1"), 0)), null, 0);

                Assert.Equal(1, moved.GetRowsAffected());
                Assert.Contains(server.Lines, line => line.EndsWith(" UID MOVE 7 \"[Gmail]/Sent Mail\"", StringComparison.Ordinal));
            }
        }
    }
}
