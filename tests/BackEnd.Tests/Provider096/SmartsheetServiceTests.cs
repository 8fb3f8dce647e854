using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BackEnd.Tests.Providers;
using bs220P;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider096
{
    /// <summary>
    /// The Smartsheet provider's statements through its data-access chain (ProviderRegistry.x) against a local HTTP server: the
    /// service's address (fixed in the provider) is sent there through a WebRequest prefix. The tests share that
    /// prefix, so they stay in one class (run one after another).
    /// </summary>
    public class SmartsheetServiceTests
    {
        private const string Home = "{\"sheets\":[{\"id\":111,\"name\":\"Budget\"}],\"folders\":[{\"id\":7,\"name\":\"Plans\",\"sheets\":[{\"id\":222,\"name\":\"Roadmap\"}]}],\"reports\":[],\"workspaces\":[]}";
        private const string Columns = "{\"id\":111,\"columns\":[{\"id\":501,\"index\":0,\"title\":\"Item\",\"type\":\"TEXT_NUMBER\"},{\"id\":502,\"index\":1,\"title\":\"Done\",\"type\":\"CHECKBOX\"}]}";
        private const string Rows = "{\"id\":111,\"totalRowCount\":2,\"rows\":["
            + "{\"id\":9001,\"rowNumber\":1,\"cells\":[{\"columnId\":501,\"value\":\"Pens\",\"displayValue\":\"Pens\"},{\"columnId\":502,\"value\":true}]},"
            + "{\"id\":9002,\"rowNumber\":2,\"cells\":[{\"columnId\":501,\"value\":12,\"displayValue\":\"12\"},{\"columnId\":502,\"value\":false}]}]}";

        private static string serverUrl;

        static SmartsheetServiceTests()
        {
            WebRequest.RegisterPrefix("https://api.smartsheet.com/2.0/", new ToLocalServer());
        }

        /// <summary>The service: the home and the sheet's columns, else the answer the test gives (the rows by default).</summary>
        private static LocalHttpServer Server(int status = 200, string answer = Rows)
        {
            LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply
            {
                ContentType = "application/json",
                Status = request.PathAndQuery == "/2.0/home" || request.PathAndQuery.StartsWith("/2.0/sheets/111?pageSize=100&") ? 200 : status,
                Body = request.PathAndQuery == "/2.0/home" ? Home
                    : request.PathAndQuery.StartsWith("/2.0/sheets/111?pageSize=100&") ? Columns
                    : answer
            });
            serverUrl = server.BaseUrl;
            return server;
        }

        private static IResultSet Run(SmartsheetDataConnection connection, string sql)
        {
            IDataAccess chain = ProviderRegistry.x(connection, DataAccessOptions.None);
            return chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
        }

        private static List<string> Select(SmartsheetDataConnection connection, string sql)
        {
            IResultSet result = Run(connection, sql);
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

        [Fact]
        public void ASheetIsListedAndItsRowsAreReadByColumnTitle()
        {
            using (LocalHttpServer server = Server())
            {
                SmartsheetDataConnection connection = new SmartsheetDataConnection("AuthScheme=PersonalAccessToken;PersonalAccessToken=t0k");

                List<string> rows = Select(connection, "SELECT RowId, Item, Done FROM Sheet_Budget");

                Assert.Equal(new[] { "9001|Pens|true", "9002|12|false" }, rows);
                Assert.Equal("Bearer t0k", server.Requests[0].Headers["Authorization"]);
                TableInfo[] tables = connection.GetTables(null, null, null);
                Assert.Equal(new[] { "Sheet_Budget", "Sheet_Roadmap", "Info_Folders", "Info_Templates" }, Array.ConvertAll(tables, table => table.GetTableName()));
                Assert.Equal("7", tables[1].GetExtraInfo("folderid"));
                Assert.Equal(new[] { "RowId", "Item", "Done", "ToTop" }, Array.ConvertAll(connection.GetColumns(null, null, "Sheet_Budget"), column => column.GetColumnName()));
                ColumnInfo[] folderColumns = connection.GetColumns(null, null, "Info_Folders");
                Assert.Equal(new[] { "Id", "Name", "Permalink", "Favorite", "WorkspaceId" }, Array.ConvertAll(folderColumns, column => column.GetColumnName()));
                Assert.True(folderColumns[0].GetIsKey());
            }
        }

        [Fact]
        public void AConditionOnACellIsAppliedToTheRowsAndADeleteReportsItsCount()
        {
            const string stock = "{\"id\":111,\"columns\":[{\"id\":501,\"index\":0,\"title\":\"Item\",\"type\":\"TEXT_NUMBER\"},{\"id\":503,\"index\":1,\"title\":\"Lager\",\"type\":\"TEXT_NUMBER\"}]}";
            const string rows = "{\"id\":111,\"totalRowCount\":3,\"rows\":["
                + "{\"id\":9001,\"rowNumber\":1,\"cells\":[{\"columnId\":501,\"value\":\"Pens\"},{\"columnId\":503,\"value\":\"Halle A\"}]},"
                + "{\"id\":9002,\"rowNumber\":2,\"cells\":[{\"columnId\":501,\"value\":\"Tape\"},{\"columnId\":503,\"value\":\"Halle B\"}]},"
                + "{\"id\":9003,\"rowNumber\":3,\"cells\":[{\"columnId\":501,\"value\":\"Ink\"},{\"columnId\":503,\"value\":\"Halle B\"}]}]}";
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply
            {
                ContentType = "application/json",
                Body = request.PathAndQuery == "/2.0/home" ? Home
                    : request.PathAndQuery.StartsWith("/2.0/sheets/111?pageSize=100&") ? stock
                    : request.Method == "DELETE" ? "{\"message\":\"SUCCESS\",\"result\":[9001]}" : rows
            }))
            {
                serverUrl = server.BaseUrl;
                SmartsheetDataConnection connection = new SmartsheetDataConnection("PersonalAccessToken=t");
                IDataAccess chain = ProviderRegistry.x(connection, DataAccessOptions.None);
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@lager", "Halle B"));
                IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT Item, Lager FROM Sheet_Budget WHERE Lager = @lager ORDER BY Item"), 0)), parameters, 0);
                List<string> found = new List<string>();
                while (result.Next())
                {
                    found.Add(result.GetValue(0) + "|" + result.GetValue(1));
                }

                Assert.Equal(new[] { "Ink|Halle B", "Tape|Halle B" }, found);
                Assert.Equal(new[] { "9001|Pens" }, Select(connection, "SELECT RowId, Item FROM Sheet_Budget WHERE Lager <> 'Halle B'"));
                IResultSet count = Run(connection, "SELECT COUNT(*) AS n FROM Sheet_Budget WHERE Lager = 'Halle B'");
                Assert.True(count.Next());
                Assert.Equal(2, Convert.ToInt32(count.GetValue(0)));
                Assert.Equal(1, Run(connection, "DELETE FROM Sheet_Budget WHERE RowId = '9001'").GetRowsAffected());
                Assert.Equal("/2.0/sheets/111/rows?ids=9001", server.Requests.Find(request => request.Method == "DELETE").PathAndQuery);
            }
        }

        [Fact]
        public void TheServicesNextPagesAreFollowedAndALimitIsNotSentWithAConditionAppliedToTheRows()
        {
            string[] rows = new[] { "Pens", "Tape", "Ink", "Glue", "Clips" }
                .Select((item, i) => "{\"id\":" + (9001 + i) + ",\"cells\":[{\"columnId\":501,\"value\":\"" + item + "\"},{\"columnId\":502,\"value\":false}]}").ToArray();
            string[] templates = { "{\"id\":1,\"name\":\"A\"}", "{\"id\":2,\"name\":\"B\"}", "{\"id\":3,\"name\":\"C\"}" };
            using (LocalHttpServer server = new LocalHttpServer(request =>
            {
                // The service's pages: pageSize rows of page (from 1) of the sheet's rows or the templates.
                Func<string, int, int> argument = (name, fallback) =>
                {
                    System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(request.PathAndQuery, "[?&]" + name + "=(\\d+)");
                    return match.Success ? int.Parse(match.Groups[1].Value) : fallback;
                };
                int size = argument("pageSize", 100), page = argument("page", 1);
                Func<string[], string> pageOf = items => string.Join(",", items.Skip((page - 1) * size).Take(size));
                return new LocalHttpServer.Reply
                {
                    ContentType = "application/json",
                    Body = request.PathAndQuery == "/2.0/home" ? Home
                        : request.PathAndQuery.StartsWith("/2.0/sheets/111?pageSize=100&") ? Columns
                        : request.PathAndQuery.StartsWith("/2.0/templates") ? "{\"pageNumber\":" + page + ",\"pageSize\":" + size + ",\"totalCount\":3,\"data\":[" + pageOf(templates) + "]}"
                        : "{\"id\":111,\"totalRowCount\":5,\"rows\":[" + pageOf(rows) + "]}"
                };
            }))
            {
                serverUrl = server.BaseUrl;
                SmartsheetDataConnection connection = new SmartsheetDataConnection("PersonalAccessToken=t;PageSize=2");

                Assert.Equal(new[] { "9001|Pens", "9002|Tape", "9003|Ink", "9004|Glue", "9005|Clips" }, Select(connection, "SELECT RowId, Item FROM Sheet_Budget"));
                Assert.Equal(new[] { "/2.0/sheets/111?pageSize=2&page=1", "/2.0/sheets/111?pageSize=2&page=2", "/2.0/sheets/111?pageSize=2&page=3" },
                    server.Requests.FindAll(request => request.PathAndQuery.StartsWith("/2.0/sheets/111?pageSize=2")).ConvertAll(request => request.PathAndQuery));
                Assert.Equal(new[] { "Pens", "Glue" }, Select(connection, "SELECT Item FROM Sheet_Budget WHERE Item LIKE '%e%' ORDER BY Item DESC LIMIT 2 OFFSET 1"));
                Assert.Equal(new[] { "3|C" }, Select(connection, "SELECT Id, Name FROM Info_Templates WHERE Name = 'C' LIMIT 1"));
                Assert.Equal(new[] { "9003|Ink" }, Select(connection, "SELECT RowId, Item FROM Sheet_Budget LIMIT 1 OFFSET 2"));
                Assert.Equal("/2.0/sheets/111?pageSize=2&page=2", server.Requests[server.Requests.Count - 1].PathAndQuery);
                // A COUNT or DISTINCT under a LIMIT reads every page.
                foreach (string sql in new[] { "SELECT COUNT(*) FROM Sheet_Budget LIMIT 1", "SELECT COUNT(*) FROM Info_Templates LIMIT 1" })
                {
                    IResultSet count = Run(connection, sql);
                    Assert.True(count.Next());
                    Assert.Equal(sql.Contains("Sheet") ? 5 : 3, count.GetValue(0));
                }
            }
        }

        /// <summary>A sheet of three rows over a text, a number, a date and a checkbox column, read two rows to a page.</summary>
        private static LocalHttpServer Stock()
        {
            string[] rows = { "7701,Pens,Halle A,12.5,2024-03-01,true", "7702,Tape,Halle B,3,2024-01-15,false", "7703,Ink,Halle B,40,2023-12-31,true" };
            rows = Array.ConvertAll(rows, row => row.Split(',')).Select(v => "{\"id\":" + v[0] + ",\"cells\":[{\"columnId\":501,\"value\":\"" + v[1] + "\"},{\"columnId\":503,\"value\":\""
                + v[2] + "\"},{\"columnId\":504,\"value\":" + v[3] + "},{\"columnId\":505,\"value\":\"" + v[4] + "\"},{\"columnId\":502,\"value\":" + v[5] + "}]}").ToArray();
            const string columns = "\"columns\":[{\"id\":501,\"index\":0,\"title\":\"Item\",\"type\":\"TEXT_NUMBER\"},{\"id\":503,\"index\":1,\"title\":\"Lager\",\"type\":\"TEXT_NUMBER\"},"
                + "{\"id\":504,\"index\":2,\"title\":\"Menge\",\"type\":\"TEXT_NUMBER\"},{\"id\":505,\"index\":3,\"title\":\"Datum\",\"type\":\"DATE\"},{\"id\":502,\"index\":4,\"title\":\"Done\",\"type\":\"CHECKBOX\"}]";
            LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply
            {
                ContentType = "application/json",
                Body = request.PathAndQuery == "/2.0/home" ? Home
                    : request.PathAndQuery.Contains("&level=2&include=objectValue") ? "{\"id\":111," + columns + ",\"rows\":[" + string.Join(",", rows) + "]}"
                    : request.Method != "GET" ? "{\"message\":\"SUCCESS\",\"result\":[{\"id\":7702}]}"
                    : "{\"id\":111,\"totalRowCount\":3,\"rows\":[" + string.Join(",", rows.Skip(request.PathAndQuery.EndsWith("page=2") ? 2 : 0).Take(2)) + "]}"
            });
            serverUrl = server.BaseUrl;
            return server;
        }

        [Fact]
        public void ASheetsValuesKeepTheTypesItsColumnsSay()
        {
            using (LocalHttpServer server = Stock())
            {
                IResultSet result = Run(new SmartsheetDataConnection("PersonalAccessToken=t;PageSize=2;TypeDetectionScheme=RowScan;RowScanDepth=10"), "SELECT RowId, Menge, Datum, Done FROM Sheet_Budget WHERE Datum > '2023-06-01' ORDER BY Menge DESC");

                List<object[]> rows = new List<object[]>();
                while (result.Next())
                {
                    rows.Add(new[] { result.GetValue(0), result.GetValue(1), result.GetValue(2), result.GetValue(3) });
                }
                Assert.Equal(new[] { new object[] { "7703", 40m, new DateTime(2023, 12, 31), true }, new object[] { "7701", 12.5m, new DateTime(2024, 3, 1), true },
                    new object[] { "7702", 3m, new DateTime(2024, 1, 15), false } }, rows);
                Assert.Contains(server.Requests, request => request.PathAndQuery == "/2.0/sheets/111?pageSize=2&page=2");
                // Without TypeDetectionScheme in the string its documented default, RowScan, types the columns.
                IResultSet plain = Run(new SmartsheetDataConnection("PersonalAccessToken=t;PageSize=2"), "SELECT Menge, Datum, Done FROM Sheet_Budget ORDER BY Menge");
                Assert.Equal(new object[] { 3m, new DateTime(2024, 1, 15), false, 12.5m, new DateTime(2024, 3, 1), true, 40m, new DateTime(2023, 12, 31), true },
                    Enumerable.Range(0, 9).Select(i => i % 3 != 0 || plain.Next() ? plain.GetValue(i % 3) : null).ToArray());
            }
        }

        [Fact]
        public void AnUpdateOrDeleteChangesOnlyTheRowItsWholeWhereNames()
        {
            using (LocalHttpServer server = Stock())
            {
                SmartsheetDataConnection connection = new SmartsheetDataConnection("PersonalAccessToken=t;PageSize=2");

                Assert.Equal(0, Run(connection, "UPDATE Sheet_Budget SET Item = 'X' WHERE RowId = '7701' AND Lager = 'Halle B'").GetRowsAffected());
                Assert.Equal(0, Run(connection, "DELETE FROM Sheet_Budget WHERE RowId = '7701' AND Lager = 'Halle B'").GetRowsAffected());
                Assert.DoesNotContain(server.Requests, request => request.Method != "GET");
                Assert.Equal(1, Run(connection, "UPDATE Sheet_Budget SET Item = 'X' WHERE RowId = '7702' AND Lager = 'Halle B'").GetRowsAffected());
                Assert.Equal("{\"cells\":[{\"columnId\":501,\"value\":\"X\"}],\"id\":7702}", server.Requests.Find(request => request.Method == "PUT").Body);
                Assert.Equal("RowId should be specified in this SQL statement.", Assert.Throws<ProviderException>(() => Run(connection, "UPDATE Sheet_Budget SET Item = 'X' WHERE Lager = 'Halle B'")).Message);
                Assert.Throws<ProviderException>(() => Run(connection, "DELETE FROM Sheet_Budget WHERE RowId = '7701' OR RowId = '7702'"));
                Assert.Single(server.Requests, request => request.Method != "GET");
            }
        }

        [Fact]
        public void AnUpdateWhoseRowIdsDisagreeChangesNoRow()
        {
            using (LocalHttpServer server = Stock())
            {
                SmartsheetDataConnection connection = new SmartsheetDataConnection("PersonalAccessToken=t;PageSize=2");

                Assert.Equal(0, Run(connection, "UPDATE Sheet_Budget SET Item = 'X' WHERE RowId = '7701' AND RowId = '7702'").GetRowsAffected());
                Assert.DoesNotContain(server.Requests, request => request.Method != "GET");
            }
        }

        [Fact]
        public void AnUnknownTableIsRefused()
        {
            using (Server())
            {
                ProviderException error = Assert.Throws<ProviderException>(() => Select(new SmartsheetDataConnection("PersonalAccessToken=t"), "SELECT * FROM Sheet_Nothing"));

                Assert.Equal("A table could not be found that matches [Sheet_Nothing].", error.Message);
            }
        }

        [Fact]
        public void AnInsertPostsTheValuesAsCellsByColumnId()
        {
            using (LocalHttpServer server = Server(200, "{\"message\":\"SUCCESS\",\"result\":{\"id\":9003}}"))
            {
                SmartsheetDataConnection connection = new SmartsheetDataConnection("PersonalAccessToken=t");
                Assert.Equal("The column [Nope] does not exist.", Assert.Throws<ProviderException>(() => Run(connection, "INSERT INTO Sheet_Budget (Item, Nope) VALUES ('Ink', 'x')")).Message);
                Assert.Equal("The column [Nope] does not exist.", Assert.Throws<ProviderException>(() => Run(connection, "UPDATE Sheet_Budget SET Nope = 'x' WHERE RowId = '9001'")).Message);
                IResultSet result = Run(connection, "INSERT INTO Sheet_Budget (Item, Done) VALUES ('Ink', 'true')");

                LocalHttpServer.Request post = server.Requests.Find(request => request.Method == "POST");
                Assert.Equal("/2.0/sheets/111/rows", post.PathAndQuery);
                Assert.Equal("{\"cells\":[{\"columnId\":501,\"value\":\"Ink\"},{\"columnId\":502,\"value\":true}]}", post.Body);
                Assert.Equal(1, result.GetRowsAffected());
            }
        }

        [Fact]
        public void AnErrorAnswerIsThrownWithTheServicesMessageButASheetNotFoundGivesNoRows()
        {
            using (Server(403, "{\"errorCode\":1004,\"message\":\"You are not authorized to perform this action.\"}"))
            {
                ProviderException error = Assert.Throws<ProviderException>(() => Select(new SmartsheetDataConnection("PersonalAccessToken=t"), "SELECT Item FROM Sheet_Budget"));

                Assert.Equal("403", error.Code);
                Assert.Equal("You are not authorized to perform this action.", error.Message);
            }
            using (Server(404, "{\"errorCode\":1006,\"message\":\"Not Found\"}"))
            {
                Assert.Empty(Select(new SmartsheetDataConnection("PersonalAccessToken=t"), "SELECT Item FROM Sheet_Budget"));
            }
        }

        [Fact]
        public void CopySheetAndMoveSheetPostTheSheetToItsDestination()
        {
            using (LocalHttpServer server = Server(200, "{\"message\":\"SUCCESS\",\"result\":{\"id\":333,\"name\":\"Budget 2\"}}"))
            {
                SmartsheetDataConnection connection = new SmartsheetDataConnection("PersonalAccessToken=t");

                Assert.Equal(new[] { "True" }, Select(connection, "EXEC CopySheet @SheetId = '111', @DestinationType = 'folder', @DestinationId = '7', @NewName = 'Budget 2', @Include = 'data', @Exclude = 'sheetHyperlinks'"));
                Assert.Equal(new[] { "True" }, Select(connection, "EXEC MoveSheet @SheetId = '111', @DestinationType = 'workspace', @DestinationId = '55'"));
                Assert.Equal("DestinationId should be specified in this SQL statement.", Assert.Throws<ProviderException>(() => Select(connection, "EXEC CopySheet @SheetId = '111', @DestinationType = 'folder', @NewName = 'B'")).Message);
                Assert.Equal(new[] { "POST /2.0/sheets/111/copy?include=data&exclude=sheetHyperlinks {\"destinationType\":\"folder\",\"destinationId\":7,\"newName\":\"Budget 2\"}",
                    "POST /2.0/sheets/111/move {\"destinationType\":\"workspace\",\"destinationId\":55}" }, server.Requests.ConvertAll(request => request.Method + " " + request.PathAndQuery + " " + request.Body));
            }
        }

        [Fact]
        public void CreateSchemaWritesTheTablesSchemaFileAndRefusesAMissingInput()
        {
            using (Server())
            {
                SmartsheetDataConnection connection = new SmartsheetDataConnection("PersonalAccessToken=t");
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Budget096.rsd");

                Assert.Equal(new[] { "success" }, Select(connection, "EXEC CreateSchema @TableName = 'Sheet_Budget', @FileName = '" + file + "'"));
                Assert.Contains("<attr name=\"Done\"", System.IO.File.ReadAllText(file));
                System.IO.File.Delete(file);
                Assert.Equal("FileName should be specified in this SQL statement.", Assert.Throws<ProviderException>(() => Select(connection, "EXEC CreateSchema @TableName = 'Sheet_Budget'")).Message);
            }
        }

        [Fact]
        public void RefreshOAuthAccessTokenSendsTheRefreshTokenGiven()
        {
            using (LocalHttpServer server = Server(200, "{\"access_token\":\"a2\",\"token_type\":\"bearer\",\"refresh_token\":\"r2\",\"expires_in\":604799}"))
            {
                SmartsheetDataConnection connection = new SmartsheetDataConnection("OAuthClientId=id1;OAuthClientSecret=s3cret");

                Assert.Equal(new[] { "a2|r2|604799" }, Select(connection, "EXEC RefreshOAuthAccessToken @OAuthRefreshToken = 'r1'"));
                Assert.StartsWith("grant_type=refresh_token&refresh_token=r1&client_id=id1&", Assert.Single(server.Requests).Body);
            }
        }

        [Fact]
        public void GetOAuthAccessTokenSendsTheSecretHashedWithTheCode()
        {
            using (LocalHttpServer server = Server(200, "{\"access_token\":\"a1\",\"token_type\":\"bearer\",\"refresh_token\":\"r1\",\"expires_in\":604799}"))
            {
                List<string> rows = Select(new SmartsheetDataConnection("OAuthClientId=id1;OAuthClientSecret=s3cret"), "EXEC GetOAuthAccessToken @Verifier = 'c0de'");

                string hash;
                using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
                {
                    hash = BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes("s3cret|c0de"))).Replace("-", "").ToLowerInvariant();
                }
                LocalHttpServer.Request token = Assert.Single(server.Requests);
                Assert.Equal("POST /2.0/token", token.Method + " " + token.PathAndQuery);
                Assert.StartsWith("grant_type=authorization_code&code=c0de&client_id=id1&hash=" + hash + "&", token.Body);
                Assert.DoesNotContain("s3cret", token.Body);
                Assert.Equal(new[] { "a1|r1|604799" }, rows);
            }
        }

        [Fact]
        public void ARefreshAnswerWithoutARefreshTokenStillGivesTheAccessToken()
        {
            using (Server(200, "{\"access_token\":\"a3\",\"token_type\":\"bearer\",\"expires_in\":604799}"))
            {
                List<string> rows = Select(new SmartsheetDataConnection("OAuthClientId=id1;OAuthClientSecret=s3cret"), "EXEC RefreshOAuthAccessToken @OAuthRefreshToken = 'r1'");

                Assert.Equal("a3", Assert.Single(rows).Split('|')[0]);
            }
        }

        [Fact]
        public void InHeaderModeEachColumnIsNamedByItsOwnHeaderCell()
        {
            const string twins = "{\"id\":111,\"columns\":[{\"id\":501,\"index\":0,\"title\":\"Item\",\"type\":\"TEXT_NUMBER\"},{\"id\":502,\"index\":1,\"title\":\"Item\",\"type\":\"TEXT_NUMBER\"}],"
                + "\"rows\":[{\"id\":9001,\"cells\":[{\"columnId\":501,\"value\":\"Code\"},{\"columnId\":502,\"value\":\"Label\"}]},{\"id\":9002,\"cells\":[{\"columnId\":501,\"value\":\"A1\"},{\"columnId\":502,\"value\":\"Pens\"}]}]}";
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply
            {
                ContentType = "application/json",
                Body = request.PathAndQuery == "/2.0/home" ? Home : twins
            }))
            {
                serverUrl = server.BaseUrl;
                SmartsheetDataConnection connection = new SmartsheetDataConnection("PersonalAccessToken=t;Header=true;TypeDetectionScheme=RowScan");

                Assert.Equal(new[] { "RowId", "Code", "Label", "ToTop" }, Array.ConvertAll(connection.GetColumns(null, null, "Sheet_Budget"), column => column.GetColumnName()));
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
