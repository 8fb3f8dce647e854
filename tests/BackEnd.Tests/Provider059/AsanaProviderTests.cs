using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using BackEnd.Tests.Providers;
using EvdeFen.Asana.Sql;
using EvdeFen.Sql;
using uj220e;
using Xunit;

namespace BackEnd.Tests.Provider059
{
    /// <summary>
    /// The Asana provider's statements through its data-access chain (OperationRegistry.N) against a local HTTP server: the
    /// service's address (fixed in the provider) is sent there through a WebRequest prefix. The tests share that
    /// prefix, so they stay in one class (run one after another).
    /// </summary>
    public class AsanaProviderTests
    {
        private static string serverUrl;

        static AsanaProviderTests()
        {
            WebRequest.RegisterPrefix("https://app.asana.com/api/1.0/", new ToLocalServer());
        }

        private static List<string> Select(string connectionString, string sql)
        {
            IDataAccess chain = OperationRegistry.N(new ProviderConnection(connectionString), DataAccessOptions.None);
            IDataStatement statement = chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0));
            IResultSet result = chain.ExecuteQuery(statement, null, 0);
            List<string> rows = new List<string>();
            while (result.Next())
            {
                List<string> values = new List<string>();
                for (int i = 0; i < result.GetColumnCount(); i++)
                {
                    values.Add((string)result.GetValue(i));
                }
                rows.Add(string.Join("|", values));
            }
            return rows;
        }

        private static LocalHttpServer Server(int status, string json)
        {
            LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = json });
            serverUrl = server.BaseUrl;
            return server;
        }

        [Fact]
        public void SelectGetsTheTablesPathWithTheFilterAndReadsTheDataIntoRows()
        {
            using (LocalHttpServer server = Server(200, "{\"data\":[{\"gid\":\"p1\",\"name\":\"Launch\",\"workspace\":{\"gid\":\"w1\"},\"default_view\":\"board\"},{\"gid\":\"p2\",\"name\":\"Docs\",\"workspace\":{\"gid\":\"w1\"},\"default_view\":\"list\"}]}"))
            {
                List<string> rows = Select("OAuthAccessToken=t0k", "SELECT Id, Name, WorkspaceId FROM Projects WHERE WorkspaceId = 'w1'");

                LocalHttpServer.Request request = Assert.Single(server.Requests);
                Assert.Equal("GET /api/1.0/projects/?workspace=w1&limit=100&opt_fields=gid,name,workspace Bearer t0k", request.Method + " " + request.PathAndQuery + " " + request.Headers["Authorization"]);
                Assert.Equal(new[] { "p1|Launch|w1", "p2|Docs|w1" }, rows);
                // a field name the table's definition writes with a trailing space goes out and is read without it
                Assert.Equal(new[] { "p1|board" }, Select("OAuthAccessToken=t0k", "SELECT Id, DefaultView FROM Projects WHERE DefaultView = 'board'"));
                Assert.EndsWith("&opt_fields=gid,default_view", server.Requests[1].PathAndQuery);

                ProviderConnection connection = new ProviderConnection("");
                Assert.Contains(connection.GetTables(null, null, null), table => table.GetTableName() == "Tasks");
                Assert.Contains(connection.GetColumns(null, null, "Tasks"), column => column.GetColumnName() == "Id" && column.GetIsKey());
            }
        }

        [Fact]
        public void InsertAndUpdateSendTypedValuesAndGiveTheAnswersRow()
        {
            using (LocalHttpServer server = Server(200, "{\"data\":{\"gid\":\"t9\",\"name\":\"Write\",\"completed\":true}}"))
            {
                IDataAccess chain = OperationRegistry.N(new ProviderConnection("OAuthAccessToken=t"), DataAccessOptions.None);
                IResultSet inserted = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("INSERT INTO Tasks (Name, Completed, WorkspaceId) VALUES ('Write', true, 'w1')"), 0)), null, 0);
                IResultSet updated = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE Tasks SET Completed = true WHERE Id = 't9'"), 0)), null, 0);

                Assert.Equal("POST /api/1.0/tasks {\"data\":{\"name\":\"Write\",\"completed\":true,\"workspace\":\"w1\"}}", server.Requests[0].Method + " " + server.Requests[0].PathAndQuery + " " + server.Requests[0].Body);
                Assert.Equal("PUT /api/1.0/tasks/t9/ {\"data\":{\"completed\":true}}", server.Requests[2].Method + " " + server.Requests[2].PathAndQuery + " " + server.Requests[2].Body);
                Assert.Equal(1, inserted.GetRowsAffected());
                Assert.True(inserted.Next());
                Assert.Equal("t9", inserted.GetValue(Array.FindIndex(inserted.GetMetadata(), column => column.GetColumnName() == "Id")));
                Assert.Equal(1, updated.GetRowsAffected());

                chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("INSERT INTO ProjectStatuses (Text, ProjectId) VALUES ('all good', 'p1')"), 0)), null, 0);
                Assert.Equal("POST /api/1.0/projects/p1/project_statuses {\"data\":{\"text\":\"all good\"}}", server.Requests[3].Method + " " + server.Requests[3].PathAndQuery + " " + server.Requests[3].Body);
                Assert.Equal("The column [Colour] does not exist.", Assert.ThrowsAny<Exception>(() => chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("INSERT INTO Tasks (Name, Colour) VALUES ('a', 'x')"), 0)), null, 0)).Message);
                Assert.Equal(4, server.Requests.Count);
            }
        }

        [Fact]
        public void InsertAndUpdateSendDateColumnsAsDaysAndDateTimesInFullAndNullAsNull()
        {
            using (LocalHttpServer server = Server(200, "{\"data\":{\"gid\":\"t9\",\"name\":\"Write\"}}"))
            {
                IDataAccess chain = OperationRegistry.N(new ProviderConnection("OAuthAccessToken=t"), DataAccessOptions.None);
                chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("INSERT INTO Tasks (Name, DueOn, startOn, DueAt) VALUES ('Write', '2026-01-02', '2026-01-01', '2026-01-02T10:30:00Z')"), 0)), null, 0);
                chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE Tasks SET DueOn = '2026-03-04' WHERE Id = 't9'"), 0)), null, 0);
                chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("UPDATE Tasks SET DueOn = NULL, Tags = NULL WHERE Id = 't9'"), 0)), null, 0);

                Assert.Equal("{\"data\":{\"name\":\"Write\",\"due_on\":\"2026-01-02\",\"start_on\":\"2026-01-01\",\"due_at\":\"2026-01-02T10:30:00Z\"}}", server.Requests[0].Body);
                Assert.Equal("PUT /api/1.0/tasks/t9/ {\"data\":{\"due_on\":\"2026-03-04\"}}", server.Requests[2].Method + " " + server.Requests[2].PathAndQuery + " " + server.Requests[2].Body);
                Assert.Equal("PUT /api/1.0/tasks/t9/ {\"data\":{\"due_on\":null,\"tags\":null}}", server.Requests[4].Method + " " + server.Requests[4].PathAndQuery + " " + server.Requests[4].Body);
            }
        }

        [Fact]
        public void SelectFollowsTheNextPagesAndAppliesTheWholeStatementToTypedRows()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
            {
                int offset = request.PathAndQuery.Contains("offset=") ? int.Parse(request.PathAndQuery.Split(new[] { "offset=" }, StringSplitOptions.None)[1]) : 0;
                List<string> tasks = new List<string>();
                for (int i = offset; i < Math.Min(offset + 100, 230); i++)
                {
                    tasks.Add("{\"gid\":\"t" + i + "\",\"name\":\"Buoy " + i + "\",\"completed\":" + (i % 2 == 0 ? "true" : "false") + ",\"num_subtasks\":" + i + "}");
                }
                string next = offset + 100 < 230 ? "{\"uri\":\"https://app.asana.com/api/1.0/projects/p1/tasks?limit=100&offset=" + (offset + 100) + "\"}" : "null";
                return new LocalHttpServer.Reply { ContentType = "application/json", Body = "{\"data\":[" + string.Join(",", tasks) + "],\"next_page\":" + next + "}" };
            }))
            {
                serverUrl = server.BaseUrl;
                IDataAccess chain = OperationRegistry.N(new ProviderConnection("OAuthAccessToken=t;ProjectId=p1;WorkspaceId=w1"), DataAccessOptions.None);
                Func<string, List<object[]>> select = sql =>
                {
                    IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
                    List<object[]> rows = new List<object[]>();
                    while (result.Next())
                    {
                        object[] row = new object[result.GetColumnCount()];
                        for (int i = 0; i < row.Length; i++) row[i] = result.GetValue(i);
                        rows.Add(row);
                    }
                    return rows;
                };

                Assert.Equal(230, select("SELECT COUNT(*) FROM Tasks WHERE ProjectId = 'p1'")[0][0]);
                Assert.Equal(new[] { "/api/1.0/projects/p1/tasks/?limit=100&opt_fields=projects", "/api/1.0/projects/p1/tasks?limit=100&offset=100", "/api/1.0/projects/p1/tasks?limit=100&offset=200" }, server.Requests.ConvertAll(r => r.PathAndQuery));
                Assert.Equal(new[] { new object[] { "t12", true, 12 }, new object[] { "t120", true, 120 }, new object[] { "t122", true, 122 } }, select("SELECT Id, Completed, NumberofSubTasks FROM Tasks WHERE Completed = true AND Name LIKE 'Buoy 12%' LIMIT 3"));
                Assert.Equal(new[] { "Buoy 99", "Buoy 98", "Buoy 97" }, select("SELECT Name FROM Tasks ORDER BY Name DESC LIMIT 3").ConvertAll(row => row[0]));
                Assert.Equal(new[] { "t200", "t201", "t202" }, select("SELECT Id FROM Tasks LIMIT 3 OFFSET 200").ConvertAll(row => row[0]));
                Assert.Equal(229, select("SELECT COUNT(*) FROM Tasks WHERE NOT Id = 't1'")[0][0]);
                Assert.Contains("Colour", Assert.ThrowsAny<Exception>(() => select("SELECT Colour FROM Tags")).Message);
                Assert.Contains("ProjectId IN", Assert.ThrowsAny<Exception>(() => select("SELECT Id FROM Tasks WHERE ProjectId IN ('p1', 'p2')")).Message);
                Assert.Contains("ProjectId and TagId", Assert.ThrowsAny<Exception>(() => select("SELECT Id FROM Tasks WHERE ProjectId = 'p1' AND TagId = 't5'")).Message);
            }
        }

        [Fact]
        public void UpdateAndDeleteChangeOnlyTheRowTheirWholeWhereNames()
        {
            string task9103 = "{\"gid\":\"9103\",\"name\":\"Gamma\",\"projects\":[{\"gid\":\"78\"}]}";
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply
            {
                ContentType = "application/json",
                Body = request.PathAndQuery.StartsWith("/api/1.0/projects/77/") ? "{\"data\":[{\"gid\":\"9101\",\"projects\":[{\"gid\":\"77\"}]}]}"
                    : request.PathAndQuery.StartsWith("/api/1.0/projects/78/") ? "{\"data\":[" + task9103 + "]}" : "{\"data\":" + task9103 + "}"
            }))
            {
                serverUrl = server.BaseUrl;
                IDataAccess chain = OperationRegistry.N(new ProviderConnection("OAuthAccessToken=t"), DataAccessOptions.None);
                Func<string, IResultSet> run = sql => chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);

                Assert.Equal(new[] { "9103|78" }, Select("OAuthAccessToken=t", "SELECT Id, ProjectId FROM Tasks WHERE Id = '9103'"));
                Assert.Equal(0, run("UPDATE Tasks SET Name = 'x' WHERE Id = '9103' AND ProjectId = '77'").GetRowsAffected());
                Assert.Equal(0, run("DELETE FROM Tasks WHERE Id = '9107' AND Id = '9103'").GetRowsAffected());
                Assert.Equal(1, run("DELETE FROM Tasks WHERE Id = '9103' AND ProjectId = '78'").GetRowsAffected());
                Assert.Contains("Id = 't1' OR Id = 't2'", Assert.ThrowsAny<Exception>(() => run("DELETE FROM Tasks WHERE Id = 't1' OR Id = 't2'")).Message);
                Assert.Equal(new[] { "GET", "GET", "GET", "GET", "DELETE /api/1.0/tasks/9103/" }, server.Requests.ConvertAll(r => r.Method == "GET" ? "GET" : r.Method + " " + r.PathAndQuery));
            }
        }

        [Fact]
        public void SubTasksUpdateSendsTheTasksPutOnlyForTheRowItsWholeWhereNames()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply
            {
                ContentType = "application/json",
                Body = request.PathAndQuery.StartsWith("/api/1.0/tasks/p1/subtasks") ? "{\"data\":[{\"gid\":\"s2\",\"name\":\"Sub\"},{\"gid\":\"s3\",\"name\":\"Other\"}]}"
                    : request.PathAndQuery.StartsWith("/api/1.0/tasks/p2/subtasks") ? "{\"data\":[]}" : "{\"data\":{\"gid\":\"s2\",\"name\":\"x\"}}"
            }))
            {
                serverUrl = server.BaseUrl;
                IDataAccess chain = OperationRegistry.N(new ProviderConnection("OAuthAccessToken=t"), DataAccessOptions.None);
                Func<string, IResultSet> run = sql => chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);

                Assert.Equal(1, run("UPDATE SubTasks SET Name = 'x', Completed = true WHERE ParentTaskId = 'p1' AND Id = 's2'").GetRowsAffected());
                Assert.Equal(0, run("UPDATE SubTasks SET Name = 'x' WHERE ParentTaskId = 'p2' AND Id = 's2'").GetRowsAffected());
                Assert.Equal(0, run("UPDATE SubTasks SET Name = 'x' WHERE ParentTaskId = 'p1' AND Id = 's2' AND Name = 'Other'").GetRowsAffected());
                Assert.Equal(new[] { "GET", "PUT /api/1.0/tasks/s2/ {\"data\":{\"name\":\"x\",\"completed\":true}}", "GET", "GET" }, server.Requests.ConvertAll(r => r.Method == "GET" ? "GET" : r.Method + " " + r.PathAndQuery + " " + r.Body));
            }
        }

        [Fact]
        public void MembershipWritesSendTheParentAndTheMemberTheStatementGives()
        {
            using (LocalHttpServer server = Server(200, "{\"data\":[{\"gid\":\"m1\",\"user\":{\"gid\":\"u1\"},\"project\":{\"gid\":\"p1\"}}]}"))
            {
                IDataAccess chain = OperationRegistry.N(new ProviderConnection("OAuthAccessToken=t"), DataAccessOptions.None);
                chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("INSERT INTO ProjectMembership (UserId, ProjectId) VALUES ('u2', 'p2')"), 0)), null, 0);
                chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("DELETE FROM ProjectMembership WHERE ProjectId = 'p1' AND UserId = 'u1'"), 0)), null, 0);
                Assert.Contains("gives none", Assert.ThrowsAny<Exception>(() => chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("DELETE FROM ProjectMembership WHERE ProjectId = 'p1'"), 0)), null, 0)).Message);

                Assert.Equal(new[] { "POST /api/1.0/projects/p2/addMembers {\"data\":{\"members\":\"u2\"}}", "GET /api/1.0/projects/p1/project_memberships/?limit=100&opt_fields=gid,project,write_access,user,resource_type ",
                    "POST /api/1.0/projects/p1/removeMembers {\"data\":{\"members\":\"u1\"}}", "GET /api/1.0/projects/p1/project_memberships/?limit=100&opt_fields=gid,project,write_access,user,resource_type " }, server.Requests.ConvertAll(r => r.Method + " " + r.PathAndQuery + " " + r.Body));
            }
        }

        [Fact]
        public void AttachmentsWithoutATaskAreRefusedBeforeAnyRequest()
        {
            using (LocalHttpServer server = Server(200, "{\"data\":[]}"))
            {
                Exception error = Assert.ThrowsAny<Exception>(() => Select("OAuthAccessToken=t", "SELECT Name FROM Attachments"));

                Assert.Equal("Column TaskID or Id is required to retrieve the results from Attachments table", error.Message);
                Assert.Empty(server.Requests);
            }
        }

        [Fact]
        public void AnErrorAnswerIsThrownWithTheServicesMessage()
        {
            using (Server(400, "{\"errors\":[{\"message\":\"workspace: Not a recognized ID: w9\",\"help\":\"See docs\"}]}"))
            {
                ProviderException error = Assert.IsAssignableFrom<ProviderException>(Assert.ThrowsAny<Exception>(() => Select("OAuthAccessToken=t", "SELECT Id FROM Projects WHERE WorkspaceId = 'w9'")));

                Assert.Equal("400", error.Code);
                Assert.Equal("workspace: Not a recognized ID: w9", error.Message);
            }
        }

        [Fact]
        public void AScriptThatIncludesItselfStopsAtTheNestingLimit()
        {
            string path = Path.Combine(Path.GetTempPath(), "asana059-" + Guid.NewGuid().ToString("N") + ".rsb");
            File.WriteAllText(path, "<mirorel:script><mirorel:include file=\"" + Path.GetFileName(path) + "\"/></mirorel:script>");
            try
            {
                ScriptFileDocument document = new ScriptFileDocument(path, path);
                document.M();

                DirectiveException error = Assert.Throws<DirectiveException>(() => document.jS(new ScriptRun()));

                Assert.Equal("Unable to include file because scripts circular references.", error.Message);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private sealed class ToLocalServer : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(serverUrl.TrimEnd('/') + uri.PathAndQuery));
            }
        }
    }
}
