using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using BackEnd.Tests.Providers;
using dlo220J;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Provider071
{
    /// <summary>
    /// The Gmail provider's statements on the Gmail API (Schema=REST) through its data-access chain against a local
    /// stand-in of the API, which answers each request with the next answer a test gives it; the provider's requests
    /// to the API's fixed address reach it through a WebRequest prefix. The tests share that address, so they run one
    /// after another (one class).
    /// </summary>
    public class GmailProviderTests : IDisposable
    {
        private static string serverUrl;
        private readonly Queue<KeyValuePair<int, string>> answers = new Queue<KeyValuePair<int, string>>();
        private readonly LocalHttpServer server;

        static GmailProviderTests()
        {
            WebRequest.RegisterPrefix("https://www.googleapis.com/gmail/v1/", new ToLocalServer());
        }

        public GmailProviderTests()
        {
            server = new LocalHttpServer(request =>
            {
                KeyValuePair<int, string> answer = answers.Dequeue();
                return new LocalHttpServer.Reply { Status = answer.Key, Body = answer.Value, ContentType = "application/json; charset=UTF-8" };
            });
            serverUrl = server.BaseUrl;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private GmailProviderTests Answer(int status, string json)
        {
            answers.Enqueue(new KeyValuePair<int, string>(status, json));
            return this;
        }

        /// <summary>The requests the service was sent: "METHOD path Authorization body".</summary>
        private List<string> Requests()
        {
            return server.Requests.ConvertAll(request => request.Method + " " + request.PathAndQuery + " " + request.Headers["Authorization"] + (request.Body.Length > 0 ? " " + request.Body : ""));
        }

        private const string Labels = "{\"labels\":[{\"id\":\"INBOX\",\"name\":\"INBOX\",\"type\":\"system\"},{\"id\":\"Label_1\",\"name\":\"Work\",\"type\":\"user\"}]}";

        private static IDataAccess Chain(string connectionString)
        {
            return GmailDataAccess.Create(new GmailConnection(connectionString));
        }

        private static List<string> Run(IDataAccess chain, string sql, out int affected)
        {
            IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
            List<string> rows = new List<string>();
            while (result.Next())
            {
                string[] row = new string[result.GetColumnCount()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = Convert.ToString(result.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
                }
                rows.Add(string.Join("|", row));
            }
            affected = result.GetRowsAffected();
            return rows;
        }

        [Fact]
        public void SelectOnALabelSearchesItsMessagesAndFetchesEachOne()
        {
            Answer(200, Labels)
                .Answer(200, "{\"messages\":[{\"id\":\"m1\",\"threadId\":\"t1\"}],\"resultSizeEstimate\":1}")
                .Answer(200, "{\"id\":\"m1\",\"threadId\":\"t1\",\"labelIds\":[\"INBOX\",\"UNREAD\"],\"internalDate\":\"1704067200000\",\"payload\":{\"mimeType\":\"text/plain\","
                    + "\"headers\":[{\"name\":\"From\",\"value\":\"Ann <ann@example.org>\"},{\"name\":\"Subject\",\"value\":\"Hello\"}],\"body\":{\"size\":5,\"data\":\"SGVsbG8\"}}}");
            IDataAccess chain = Chain("Schema=REST;OAuthAccessToken=t0k");
            int affected;
            List<string> rows = Run(chain, "SELECT Id, Subject, [From], Content, Labels, Date FROM INBOX WHERE [From] = 'Ann <ann@example.org>'", out affected);

            Assert.Equal(new[] { "m1|Hello|Ann <ann@example.org>|Hello|INBOX,UNREAD|01/01/2024 00:00:00" }, rows);
            Assert.Equal(new[]
            {
                "GET /gmail/v1/users/me/labels Bearer t0k",
                "GET /gmail/v1/users/me/messages?q=From:\"ann@example.org\"&labelIds=INBOX Bearer t0k",
                "GET /gmail/v1/users/me/messages/m1?q=From:\"ann@example.org\" Bearer t0k"
            }, Requests());
            Assert.Contains(chain.GetTables(null, null, null, null), table => table.GetTableName() == "Work" && table.GetTableType() == "VIEW");
            Assert.Contains(chain.GetTables(null, null, null, null), table => table.GetTableName() == "Filters");
            Assert.Contains(chain.GetColumns(null, null, "Work", null), column => column.GetColumnName() == "Subject");

            // Two pages of three messages: the rows pass the row filter for the LIKE, the order, the COUNT.
            foreach (string sql in new[] { "SELECT Id, Subject AS S FROM INBOX WHERE Subject LIKE 'Wal%' OR Subject = 'Hazel' ORDER BY Date DESC", "SELECT COUNT(*) FROM INBOX WHERE Subject = 'Hazel'" })
            {
                Answer(200, "{\"messages\":[{\"id\":\"m1\"},{\"id\":\"m2\"}],\"nextPageToken\":\"p2\"}").Answer(200, Message("m1", "Hazel order", 1)).Answer(200, Message("m2", "Hazel", 2))
                    .Answer(200, "{\"messages\":[{\"id\":\"m3\"}]}").Answer(200, Message("m3", "Walnut", 3));
                rows.AddRange(Run(chain, sql, out affected));
            }
            Assert.Equal(new[] { "m1|Hello|Ann <ann@example.org>|Hello|INBOX,UNREAD|01/01/2024 00:00:00", "m3|Walnut", "m2|Hazel", "1" }, rows);
            Assert.Contains(Requests(), request => request.Contains("pageToken=p2"));
        }

        [Fact]
        public void ALabelsViewHoldsOnlyItsMessagesAndAWriteChangesOnlyTheMessageItsWholeWhereNames()
        {
            string sent = "{\"id\":\"mQ7\",\"labelIds\":[\"SENT\"],\"sizeEstimate\":40,\"payload\":{\"headers\":[]}}";
            Answer(200, Labels).Answer(200, sent).Answer(200, sent).Answer(200, sent).Answer(200, "{\"messages\":[]}").Answer(200, "{}");
            IDataAccess chain = Chain("Schema=REST;OAuthAccessToken=t");
            int affected;

            Assert.Empty(Run(chain, "SELECT Id FROM INBOX WHERE Id = 'mQ7'", out affected));
            Assert.Equal(new[] { "mQ7|40" }, Run(chain, "SELECT Id, Size FROM Messages WHERE Id = 'mQ7'", out affected));
            Run(chain, "DELETE FROM INBOX WHERE Id = 'mQ7'", out affected);
            Assert.Equal(0, affected);
            Run(chain, "DELETE FROM INBOX WHERE Id = 'mQ1' AND Id = 'mQ2'", out affected);
            Assert.Equal(0, affected);
            Run(chain, "SELECT Id FROM INBOX WHERE Date = '2025-02-04 09:30:00'", out affected);
            Run(chain, "DELETE FROM Threads WHERE Id = 't1'", out affected);
            Assert.Equal(new[]
            {
                "GET /gmail/v1/users/me/labels Bearer t", "GET /gmail/v1/users/me/messages/mQ7 Bearer t", "GET /gmail/v1/users/me/messages/mQ7 Bearer t", "GET /gmail/v1/users/me/messages/mQ7 Bearer t",
                "GET /gmail/v1/users/me/messages?q=after:2025/02/03 before:2025/02/05&labelIds=INBOX Bearer t", "POST /gmail/v1/users/me/threads/t1/trash Bearer t"
            }, Requests());
        }

        [Fact]
        public void TheAttachmentsOfAMessageAreItsPartsWithTheMessageIdOfTheWhere()
        {
            Answer(200, Labels).Answer(200, "{\"id\":\"m3\",\"payload\":{\"mimeType\":\"multipart/mixed\",\"headers\":[],\"parts\":[{\"partId\":\"0\",\"mimeType\":\"text/plain\",\"filename\":\"\",\"body\":{\"size\":4,\"data\":\"Ym9keQ\"}},"
                + "{\"partId\":\"1\",\"mimeType\":\"application/pdf\",\"filename\":\"plan.pdf\",\"body\":{\"size\":2048,\"attachmentId\":\"ANGj1\"}}]}}");
            int affected;

            Assert.Equal(new[] { "ANGj1|m3|plan.pdf|2048" }, Run(Chain("Schema=REST;OAuthAccessToken=t"), "SELECT Id, MessageId, Filename, Size FROM Attachments WHERE MessageId = 'm3' AND Size > 100", out affected));
            Assert.Equal("GET /gmail/v1/users/me/messages/m3 Bearer t", Requests()[1]);
        }

        [Fact]
        public void AMessagesAttachmentIdsAreThoseItsPartsName()
        {
            Answer(200, Labels).Answer(200, "{\"id\":\"m4\",\"labelIds\":[\"INBOX\"],\"payload\":{\"mimeType\":\"multipart/mixed\",\"headers\":[],\"parts\":["
                + "{\"mimeType\":\"application/pdf\",\"headers\":[{\"name\":\"X-Attachment-Id\",\"value\":\"f_a\"}],\"body\":{\"size\":2048}},"
                + "{\"mimeType\":\"text/plain\",\"headers\":[],\"body\":{\"size\":4,\"data\":\"Ym9keQ\"}}]}}");
            int affected;

            Assert.Equal(new[] { "m4|f_a" }, Run(Chain("Schema=REST;OAuthAccessToken=t"), "SELECT Id, AttachmentIds FROM Messages WHERE Id = 'm4'", out affected));
        }

        [Fact]
        public void AnInputGoesOutAsTheApisParameterWithItsBooleanLiteral()
        {
            Answer(200, Labels).Answer(200, "{\"messages\":[]}");
            int affected;

            Assert.Empty(Run(Chain("Schema=REST;OAuthAccessToken=t"), "SELECT Id FROM Messages WHERE IncludeSpamTrash = true", out affected));
            Assert.Equal("GET /gmail/v1/users/me/messages?includeSpamTrash=true Bearer t", Requests()[1]);
        }

        [Fact]
        public void HistoryRecordsGiveTheChangesOfEachRecord()
        {
            Answer(200, Labels).Answer(200, "{\"history\":[{\"id\":\"101\",\"messagesAdded\":[{\"message\":{\"id\":\"m1\"}}]},{\"id\":\"102\",\"labelsRemoved\":[{\"message\":{\"id\":\"m2\"},\"labelIds\":[\"UNREAD\"]}]}],\"historyId\":\"103\"}");
            int affected;

            Assert.Equal(new[] { "101|[{\"message\":{\"id\":\"m1\"}}]|", "102||[{\"message\":{\"id\":\"m2\"},\"labelIds\":[\"UNREAD\"]}]" },
                Run(Chain("Schema=REST;OAuthAccessToken=t"), "SELECT Id, MessagesAdded, LabelsRemoved FROM History WHERE Id > 100", out affected));
            Assert.Equal("GET /gmail/v1/users/me/history?startHistoryId=100 Bearer t", Requests()[1]);
        }

        [Fact]
        public void TheFiltersToColumnsDescriptionIsWhole()
        {
            Answer(200, Labels);
            ColumnInfo to = Array.Find(Chain("Schema=REST;OAuthAccessToken=t").GetColumns(null, null, "Filters", null), column => column.GetColumnName() == "To");

            Assert.EndsWith("Includes recipients in the 'to', 'cc', and 'bcc' header fields.", to.GetDescription());
        }

        private static string Message(string id, string subject, int day)
        {
            return "{\"id\":\"" + id + "\",\"labelIds\":[\"INBOX\"],\"internalDate\":\"" + (1704067200000 + day * 86400000L) + "\",\"payload\":{\"headers\":[{\"name\":\"Subject\",\"value\":\"" + subject + "\"}]}}";
        }

        [Fact]
        public void InsertIntoMessagesSendsARawMimeMessage()
        {
            Answer(200, Labels).Answer(200, "{\"id\":\"s1\",\"threadId\":\"t9\",\"labelIds\":[\"SENT\"]}");
            int affected;
            Run(Chain("Schema=REST;OAuthAccessToken=t"), "INSERT INTO Messages (To, Subject, Content) VALUES ('bob@example.org', 'Hi', 'Body text')", out affected);

            Assert.Equal(1, affected);
            string send = Requests()[1];
            Assert.StartsWith("POST /gmail/v1/users/me/messages/send Bearer t {\"raw\":", send);
            string raw = (string)JObject.Parse(send.Substring(send.IndexOf('{')))["raw"];
            string mime = Encoding.UTF8.GetString(Convert.FromBase64String(raw.Replace('-', '+').Replace('_', '/')));
            Assert.Contains("To: bob@example.org\n", mime);
            Assert.Contains("Content-Type: text/plain; charset=us-ascii\nContent-Transfer-Encoding: 7bit\n\nBody text\n", mime);
        }

        [Fact]
        public void InsertIntoLabelsAndFiltersSendsTheApisFields()
        {
            Answer(200, Labels).Answer(200, "{\"id\":\"Label_2\"}").Answer(200, "{\"id\":\"f9\"}");
            IDataAccess chain = Chain("Schema=REST;OAuthAccessToken=t");
            int affected;
            Run(chain, "INSERT INTO Labels (Name, MessageListVisibility) VALUES ('Fig', 'hide')", out affected);
            Run(chain, "INSERT INTO Filters ([From], Forward, AddLabelIds, HasAttachment, ExcludedChats, Size) VALUES ('ann@example.org', 'bob@example.org', 'Label_1,Label_2', true, false, 1000)", out affected);

            Assert.Equal(new[]
            {
                "POST /gmail/v1/users/me/labels Bearer t {\"name\":\"Fig\",\"messageListVisibility\":\"hide\"}",
                "POST /gmail/v1/users/me/settings/filters Bearer t {\"criteria\":{\"from\":\"ann@example.org\",\"hasAttachment\":true,\"excludeChats\":false,\"size\":1000},\"action\":{\"forward\":\"bob@example.org\",\"addLabelIds\":[\"Label_1\",\"Label_2\"]}}"
            }, Requests().GetRange(1, 2));
        }

        [Fact]
        public void AnErrorOfTheApiIsReadFromItsErrorMessage()
        {
            Answer(200, Labels).Answer(404, "{\"error\":{\"code\":404,\"message\":\"Requested entity was not found.\"}}");
            int affected;
            ProviderException error = Assert.Throws<ProviderException>(() => Run(Chain("Schema=REST;OAuthAccessToken=t"), "SELECT Id FROM Messages WHERE Id = 'gone'", out affected));

            Assert.Equal("Requested entity was not found.", error.Message);
            Assert.Equal("404", error.Code);
            Assert.Equal("GET /gmail/v1/users/me/messages/gone Bearer t", Requests()[1]);
        }

        [Fact]
        public void StatementsTheProviderCannotSendAreRefusedBeforeTheirRequest()
        {
            Answer(200, Labels);
            int affected;
            IDataAccess chain = Chain("Schema=REST;OAuthAccessToken=t");
            Assert.Contains("takes only equalities on the table's key", Assert.Throws<ProviderException>(() => Run(chain, "DELETE FROM INBOX WHERE Id = 'x' OR Id = 'y'", out affected)).Message);
            Assert.Equal("The table 'Nope' does not exist.", Assert.Throws<ProviderException>(() => Run(chain, "SELECT * FROM Nope", out affected)).Message);
            Assert.Equal("The statement is not supported on this table.", Assert.Throws<ProviderException>(() => Run(chain, "INSERT INTO Threads (Snippet) VALUES ('x')", out affected)).Message);
            Assert.StartsWith("You must provide the OAuth access token.", Assert.Throws<ProviderException>(() => Run(Chain("Schema=REST"), "SELECT Id FROM INBOX", out affected)).Message);
            Assert.Single(Requests());
        }

        [Fact]
        public void TheSendMailMessageProcedureRunsTheOperationItsScriptNames()
        {
            Answer(200, "{\"id\":\"s2\",\"threadId\":\"t2\"}");
            int affected;
            List<string> rows = Run(Chain("Schema=REST;OAuthAccessToken=t"), "EXEC SendMailMessage @To = 'bob@example.org', @Subject = 'Hi', @Content = 'Text'", out affected);

            Assert.Equal(new[] { "s2|t2" }, rows);
            Assert.StartsWith("POST /gmail/v1/users/me/messages/send Bearer t {\"raw\":", Assert.Single(Requests()));
        }

        private sealed class ToLocalServer : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(serverUrl + uri.PathAndQuery.TrimStart('/')));
            }
        }
    }
}
