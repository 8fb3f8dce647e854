using System.Collections.Generic;
using System.IO;
using dlo220J;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider071
{
    /// <summary>The Gmail provider's mailbox tables over POP (Protocol=POP) against a local POP3 server.</summary>
    public class PopMailboxTests
    {
        private static readonly string[] Messages =
        {
            "From: Ann <ann@example.org>\r\nTo: bob@example.org\r\nSubject: Hello\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\nMessage-ID: <a1@example.org>\r\n\r\nFirst body\r\n",
            "From: carl@example.org\r\nTo: bob@example.org, dora@example.org\r\nSubject: Again\r\nDate: Tue, 2 Jan 2024 10:00:00 +0000\r\n\r\nSecond body\r\n"
        };

        /// <summary>Answers a POP3 command from the messages (USER/PASS, STAT, LIST, RETR, QUIT).</summary>
        private static bool Answer(string line, StreamWriter writer)
        {
            string[] words = line.Split(' ');
            int number = words.Length > 1 && int.TryParse(words[1], out number) ? number : 0;
            switch (words[0])
            {
                case "CAPA":
                    writer.WriteLine("+OK\r\nUSER\r\n.");
                    return true;
                case "STAT":
                    writer.WriteLine("+OK " + Messages.Length + " 300");
                    return true;
                case "LIST":
                    writer.WriteLine(number > 0 ? "+OK " + number + " " + Messages[number - 1].Length : "+OK\r\n1 " + Messages[0].Length + "\r\n2 " + Messages[1].Length + "\r\n.");
                    return true;
                case "RETR":
                    writer.WriteLine("+OK\r\n" + Messages[number - 1] + ".");
                    return true;
                default:
                    writer.WriteLine(words[0] == "USER" || words[0] == "PASS" || words[0] == "QUIT" ? "+OK" : "-ERR unknown command");
                    return words[0] != "QUIT";
            }
        }

        private static List<string> Select(IDataAccess chain, string sql)
        {
            IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
            List<string> rows = new List<string>();
            while (result.Next())
            {
                string[] row = new string[result.GetColumnCount()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = (string)result.GetValue(i);
                }
                rows.Add(string.Join("|", row));
            }
            return rows;
        }

        [Fact]
        public void TheInboxListsItsMessagesFromTheServer()
        {
            using (MailServer server = new MailServer("+OK ready", Answer))
            {
                IDataAccess chain = GmailDataAccess.Create(new GmailConnection("Protocol=POP;Server=localhost;SSLMode=NONE;User=bob;Password=pw;Port=" + server.Port));

                Assert.Equal("Inbox", Assert.Single(chain.GetTables(null, null, null, null)).GetTableName());
                List<string> rows = Select(chain, "SELECT Id, Subject, [From], FullFrom, [To], MessageBody FROM Inbox");

                Assert.Equal(new[]
                {
                    "1|Hello|ann@example.org|\"Ann\" <ann@example.org>|bob@example.org|Available when specifying only a single message Id or setting IncludeMessage connection property to true.",
                    "2|Again|carl@example.org|carl@example.org|bob@example.org; dora@example.org|Available when specifying only a single message Id or setting IncludeMessage connection property to true."
                }, rows);
                Assert.Equal(new[] { "2|Again" }, Select(chain, "SELECT Id, Subject FROM Inbox WHERE Subject LIKE 'Ag%' AND Mailbox = 'Inbox'"));
                Assert.Contains("USER bob", server.Lines);
            }
        }

        [Fact]
        public void AProtocolMustBeImapOrPop()
        {
            Assert.Equal("You must specify the protocol to be used, either IMAP or POP.",
                Assert.Throws<ProviderException>(() => GmailDataAccess.Create(new GmailConnection("Protocol=SMTP")).GetTables(null, null, null, null)).Message);
        }
    }
}
