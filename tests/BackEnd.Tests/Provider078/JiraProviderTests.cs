using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider078
{
    using Jira = bj220w.Jira;
    using JiraService = bj220w.JiraService;
    using VAg = bj220w.VAg;
    using uT = bj220w.uT;
    using StrFunction = bj220w.StrFunction;
    using VcX = bj220w.VcX;
    using Vsc = bj220w.Vsc;
    using VAV = bj220w.VAV;
    using VAN = bj220w.VAN;

    public class JiraProviderTests
    {
        private static LocalHttpServer.Reply Json(string body, int status = 200)
        {
            return new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = body };
        }

        /// <summary>Runs sql through the part's data-access chain and reads the rows as text.</summary>
        private static List<string[]> Query(Jira connection, string sql)
        {
            return Read(Run(connection, sql));
        }

        private static IResultSet Run(Jira connection, string sql)
        {
            IDataAccess access = JiraService.Chain(connection);
            return access.ExecuteQuery(access.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 1)), null, 0);
        }

        private static List<string[]> Read(IResultSet result)
        {
            List<string[]> rows = new List<string[]>();
            while (result.Next())
                rows.Add(Enumerable.Range(0, result.GetColumnCount()).Select(index => result.GetValue(index)?.ToString()).ToArray());
            return rows;
        }

        [Fact]
        public void Select_ReadsProjectsFromTheService()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("[{\"id\":\"10000\",\"key\":\"EV\",\"name\":\"Evdefen\",\"projectTypeKey\":\"software\"},{\"id\":\"10001\",\"key\":\"OPS\",\"name\":\"Operations\",\"projectTypeKey\":\"business\"}]")))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl + ";User=ann@example.test;APIToken=T0K");

                Assert.Contains("Projects", connection.GetTables(null, null, null).Select(table => table.GetTableName()));
                Assert.Equal(new[] { "Id", "Key", "Name", "ProjectTypeKey" }, connection.GetColumns(null, null, "Projects").Select(column => column.GetColumnName()));

                List<string[]> rows = Query(connection, "SELECT Id, Key, Name, ProjectTypeKey FROM Projects");

                Assert.Equal(new[] { new[] { "10000", "EV", "Evdefen", "software" }, new[] { "10001", "OPS", "Operations", "business" } }, rows);
                LocalHttpServer.Request sent = server.Requests.Single();
                Assert.Equal("GET", sent.Method);
                Assert.Equal("/rest/api/2/project", sent.PathAndQuery);
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann@example.test:T0K")), sent.Headers["Authorization"]);
                Assert.Equal("true", connection.GetConnectionProperty("_noCriteriaSpecified"));
            }
        }

        [Fact]
        public void Select_FillsTheIssueOfTheWatchersPathFromTheWhere()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"watchers\":[{\"accountId\":\"a1\",\"displayName\":\"Ann\"}]}")))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                List<string[]> rows = Query(connection, "SELECT AccountId, DisplayName FROM Watchers WHERE IssueId = 'EV-7'");

                Assert.Equal(new[] { new[] { "a1", "Ann" } }, rows);
                Assert.Equal("/rest/api/2/issue/EV-7/watchers", server.Requests.Single().PathAndQuery);
            }
        }

        [Fact]
        public void Select_Issues_SendsTheWhereAsJql()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"issues\":[{\"id\":\"10010\",\"key\":\"EV-7\",\"fields\":{\"summary\":\"Fix sync\",\"status\":{\"name\":\"Open\"}}}]}")))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                List<string[]> rows = Query(connection, "SELECT Key, Summary, StatusName FROM Issues WHERE Key = 'EV-7'");

                Assert.Equal(new[] { new[] { "EV-7", "Fix sync", "Open" } }, rows);
                string sent = server.Requests.Single().PathAndQuery;
                Assert.StartsWith("/rest/api/2/search?", sent);
                Assert.Contains("?jql=key+=+\"EV-7\"+ORDER+BY+id+ASC&", sent);
                Assert.Contains("&fields=id,key,summary,status&", sent);
            }
        }

        /// <summary>A page of items (startAt and maxResults from the request) as the service's paged answers give it.</summary>
        private static LocalHttpServer.Reply Page(LocalHttpServer.Request request, string array, params string[] items)
        {
            int startAt = int.Parse(System.Text.RegularExpressions.Regex.Match(request.PathAndQuery, "[?&]startAt=(\\d+)").Groups[1].Value);
            int maxResults = int.Parse(System.Text.RegularExpressions.Regex.Match(request.PathAndQuery, "[?&]maxResults=(\\d+)").Groups[1].Value);
            string[] page = items.Skip(startAt).Take(maxResults).ToArray();
            return Json("{\"startAt\":" + startAt + ",\"maxResults\":" + maxResults + ",\"total\":" + items.Length + ",\"isLast\":" + (startAt + page.Length >= items.Length ? "true" : "false") + ",\"" + array + "\":[" + string.Join(",", page) + "]}");
        }

        [Fact]
        public void Select_GivesTheAskedRowsAndColumns_SendingWhatTheServiceTakes_AndFollowsItsPages()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                request.PathAndQuery == "/rest/api/2/project"
                    ? Json("[{\"id\":\"9\",\"key\":\"EV\",\"name\":\"Evdefen\",\"projectTypeKey\":\"software\"},{\"id\":\"10\",\"key\":\"OPS\",\"name\":\"Operations\",\"projectTypeKey\":\"business\"},{\"id\":\"11\",\"key\":\"HR\",\"name\":\"People\",\"projectTypeKey\":\"business\"}]")
                : request.PathAndQuery.StartsWith("/rest/api/2/search?")
                    ? Page(request, "issues", "{\"id\":\"11\",\"key\":\"EV-1\",\"fields\":{\"summary\":\"a\",\"status\":{\"name\":\"In Progress\"}}}", "{\"id\":\"12\",\"key\":\"EV-2\",\"fields\":{\"summary\":\"b\",\"status\":{\"name\":\"In Progress\"}}}", "{\"id\":\"13\",\"key\":\"EV-3\",\"fields\":{\"summary\":\"c\",\"status\":{\"name\":\"In Progress\"}}}")
                    : Page(request, "values", "{\"accountId\":\"a1\",\"displayName\":\"Ann\"}", "{\"accountId\":\"a2\",\"displayName\":\"Bob\"}", "{\"accountId\":\"a3\",\"displayName\":\"Cy\"}")))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl + ";Pagesize=2");

                IResultSet projects = Run(connection, "SELECT Name, Key FROM Projects");
                Assert.Equal(new[] { "Name", "Key" }, projects.GetMetadata().Select(column => column.GetColumnName()));
                Assert.Equal(new[] { new[] { "Evdefen", "EV" }, new[] { "Operations", "OPS" }, new[] { "People", "HR" } }, Read(projects));
                Assert.Equal(new[] { new[] { "OPS" }, new[] { "HR" } }, Query(connection, "SELECT Key FROM Projects WHERE ProjectTypeKey = 'business'"));
                Assert.Equal(new[] { new[] { "HR" }, new[] { "OPS" } }, Query(connection, "SELECT Key FROM Projects WHERE Id > 9 ORDER BY Id DESC"));

                server.Requests.Clear();
                Assert.Equal(new[] { new[] { "EV-1", "In Progress" }, new[] { "EV-2", "In Progress" }, new[] { "EV-3", "In Progress" } },
                    Query(connection, "SELECT Key, StatusName FROM Issues WHERE StatusName = 'In Progress'"));
                Assert.Equal(new[] { "/rest/api/2/search?jql=status+=+\"In+Progress\"+ORDER+BY+id+ASC&fields=id,key,summary,status&maxResults=2&startAt=0",
                    "/rest/api/2/search?jql=status+=+\"In+Progress\"+ORDER+BY+id+ASC&fields=id,key,summary,status&maxResults=2&startAt=2" },
                    server.Requests.Select(sent => sent.PathAndQuery));

                server.Requests.Clear();
                Assert.Equal(new[] { new[] { "Ann", "gardeners" }, new[] { "Cy", "gardeners" } },
                    Query(connection, "SELECT DisplayName, GroupName FROM Users WHERE DisplayName <> 'Bob' AND GroupName = 'gardeners'"));
                Assert.Equal(new[] { "/rest/api/2/group/member?groupname=gardeners&maxResults=2&startAt=0", "/rest/api/2/group/member?groupname=gardeners&maxResults=2&startAt=2" },
                    server.Requests.Select(sent => sent.PathAndQuery));
                // An ORDER BY alias or position is applied to the rows of every page.
                Assert.Equal(new[] { new[] { "EV-3" }, new[] { "EV-2" }, new[] { "EV-1" } }, Query(connection, "SELECT Key AS k FROM Issues ORDER BY k DESC"));
                Assert.Equal(new[] { new[] { "Cy" }, new[] { "Bob" }, new[] { "Ann" } }, Query(connection, "SELECT DisplayName FROM Users WHERE GroupName = 'gardeners' ORDER BY 1 DESC"));
            }
        }

        [Fact]
        public void Select_Issues_OrAndNotThatJqlCannotCarry_AreAppliedToTheRows()
        {
            string[][] issues = { new[] { "EV-1", "alpha", "Open" }, new[] { "EV-2", "beta", "Done" }, new[] { "EV-3", "gamma", "Open" } };
            using (LocalHttpServer server = new LocalHttpServer(request =>
            {
                // The service: a search gives the issues its JQL's status = / summary !~ clauses keep.
                string jql = Uri.UnescapeDataString(System.Text.RegularExpressions.Regex.Match(request.PathAndQuery, "jql=([^&]*)").Groups[1].Value.Replace("+", " "));
                System.Text.RegularExpressions.Match status = System.Text.RegularExpressions.Regex.Match(jql, "status = \"([^\"]*)\"");
                System.Text.RegularExpressions.Match notLike = System.Text.RegularExpressions.Regex.Match(jql, "summary !~ \"([^\"*]*)\\*\"");
                IEnumerable<string[]> kept = issues.Where(issue => (!status.Success || issue[2] == status.Groups[1].Value) && (!notLike.Success || !issue[1].StartsWith(notLike.Groups[1].Value)));
                return Json("{\"total\":" + kept.Count() + ",\"issues\":[" + string.Join(",", kept.Select(issue => "{\"key\":\"" + issue[0] + "\",\"fields\":{\"summary\":\"" + issue[1] + "\",\"status\":{\"name\":\"" + issue[2] + "\"}}}")) + "]}");
            }))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                Assert.Equal(new[] { new[] { "EV-2" }, new[] { "EV-3" } }, Query(connection, "SELECT Key FROM Issues WHERE StatusName = 'Done' OR Summary = 'gamma'"));
                Assert.Equal(new[] { new[] { "EV-1" }, new[] { "EV-3" } }, Query(connection, "SELECT Key FROM Issues WHERE NOT (StatusName = 'Done')"));
                Assert.Equal(new[] { new[] { "EV-2" }, new[] { "EV-3" } }, Query(connection, "SELECT Key FROM Issues WHERE NOT (StatusName = 'Open' AND Summary LIKE 'a%')"));
                Assert.Equal(new[] { new[] { "EV-2" } }, Query(connection, "SELECT Key FROM Issues WHERE NOT (Summary LIKE 'a%') AND StatusName = 'Done'"));
                Assert.Equal(new[] { "", "", "", "(summary !~ \"a*\" AND status = \"Done\")" },
                    server.Requests.Select(sent => Uri.UnescapeDataString(System.Text.RegularExpressions.Regex.Match(sent.PathAndQuery, "jql=([^&]*)").Groups[1].Value.Replace("+", " ")).Replace(" ORDER BY id ASC", "").Replace("ORDER BY id ASC", "")));
            }
        }

        [Fact]
        public void Select_Issues_LikeWithADoubleQuote_SendsTheQuote()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"issues\":[{\"key\":\"EV-1\",\"fields\":{\"summary\":\"say \\\"hi\\\"\"}}]}")))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                Assert.Equal(new[] { new[] { "EV-1" } }, Query(connection, "SELECT Key FROM Issues WHERE Summary LIKE 'say \"hi%'"));
                Assert.Contains("summary ~ \"say \\u0022hi*\"", Uri.UnescapeDataString(server.Requests.Single().PathAndQuery.Replace("+", " ")));
            }
        }

        [Fact]
        public void Select_InputUnderOrOrIn_ReadsEachValue_ElseIsRefused()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                request.PathAndQuery.StartsWith("/rest/api/2/issue/GRN-12/") ? Json("{\"watchers\":[{\"accountId\":\"a1\",\"displayName\":\"Ann\"},{\"accountId\":\"a2\",\"displayName\":\"Bob\"}]}")
                : request.PathAndQuery.StartsWith("/rest/api/2/issue/GRN-13/") ? Json("{\"watchers\":[{\"accountId\":\"a3\",\"displayName\":\"Cy\"}]}")
                : request.PathAndQuery.Contains("groupname=pickers") ? Page(request, "values", "{\"accountId\":\"a3\",\"displayName\":\"Cy\"}")
                : Page(request, "values", "{\"accountId\":\"a1\",\"displayName\":\"Ann\"}", "{\"accountId\":\"a2\",\"displayName\":\"Bob\"}", "{\"accountId\":\"a4\",\"displayName\":\"Di\"}")))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl + ";Pagesize=2");

                Assert.Equal(new[] { new[] { "a1", "GRN-12" }, new[] { "a2", "GRN-12" }, new[] { "a3", "GRN-13" } },
                    Query(connection, "SELECT AccountId, IssueId FROM Watchers WHERE IssueId = 'GRN-12' OR IssueId = 'GRN-13'"));
                Assert.Equal(new[] { new[] { "a2", "GRN-12" }, new[] { "a3", "GRN-13" } },
                    Query(connection, "SELECT AccountId, IssueId FROM Watchers WHERE IssueId IN ('GRN-12', 'GRN-13') AND DisplayName <> 'Ann'"));
                Assert.Empty(Query(connection, "SELECT AccountId FROM Watchers WHERE IssueId = 'GRN-12' AND IssueId = 'GRN-13'"));
                Assert.Equal("At least IssueId must be specified in this SQL Query",
                    Assert.ThrowsAny<Exception>(() => Query(connection, "SELECT * FROM Watchers WHERE IssueId = 'GRN-12' OR DisplayName = 'Cy'")).Message);
                Assert.Equal("At least IssueId must be specified in this SQL Query",
                    Assert.ThrowsAny<Exception>(() => Query(connection, "SELECT * FROM Watchers WHERE NOT (IssueId = 'GRN-12')")).Message);

                server.Requests.Clear();
                Assert.Equal(new[] { new[] { "Ann", "gardeners" }, new[] { "Bob", "gardeners" }, new[] { "Di", "gardeners" }, new[] { "Cy", "pickers" } },
                    Query(connection, "SELECT DisplayName, GroupName FROM Users WHERE GroupName = 'gardeners' OR GroupName = 'pickers'"));
                Assert.Equal(new[] { "/rest/api/2/group/member?groupname=gardeners&maxResults=2&startAt=0", "/rest/api/2/group/member?groupname=gardeners&maxResults=2&startAt=2",
                    "/rest/api/2/group/member?groupname=pickers&maxResults=2&startAt=0" }, server.Requests.Select(sent => sent.PathAndQuery));
            }
        }

        [Fact]
        public void Select_WithoutTheInputTheTableRequires_IsRefused()
        {
            Jira connection = new Jira("URL=http://localhost:1/");

            Exception error = Assert.ThrowsAny<Exception>(() => Query(connection, "SELECT * FROM Watchers"));

            Assert.Equal("At least IssueId must be specified in this SQL Query", error.Message);
        }

        [Fact]
        public void Select_ServiceError_IsReportedWithItsMessages()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"errorMessages\":[\"Issue does not exist or you do not have permission to see it.\"]}", 404)))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                Exception error = Assert.ThrowsAny<Exception>(() => Query(connection, "SELECT * FROM Watchers WHERE IssueId = 'NOPE-1'"));

                Assert.Equal("Issue does not exist or you do not have permission to see it.", error.Message);
            }
        }

        [Fact]
        public void Select_RefusedWithFieldErrors_ReportsThem()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"errorMessages\":[],\"errors\":{\"status\":\"Field 'status' does not exist.\"}}", 400)))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                Exception error = Assert.ThrowsAny<Exception>(() => Query(connection, "SELECT Key FROM Issues WHERE StatusName = 'x'"));

                Assert.Equal("status: Field 'status' does not exist.", error.Message);
            }
        }

        [Fact]
        public void InsertUpdateDelete_Issues_SendTheIssueRequests()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => request.Method == "POST"
                ? Json("{\"id\":\"10011\",\"key\":\"EV-8\",\"self\":\"x\"}", 201)
                : new LocalHttpServer.Reply { Status = 204 }))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                IResultSet inserted = Run(connection, "INSERT INTO Issues (Summary) VALUES ('Sync stalls')");
                IResultSet updated = Run(connection, "UPDATE Issues SET Summary = 'Sync stalls at night' WHERE Key = 'EV-8'");
                IResultSet deleted = Run(connection, "DELETE FROM Issues WHERE Key = 'EV-8'");

                Assert.Equal(new[] { new[] { "10011", "EV-8", null, null } }, Read(inserted));
                Assert.Equal(new[] { 1, 1, 1 }, new[] { inserted.GetRowsAffected(), updated.GetRowsAffected(), deleted.GetRowsAffected() });
                Assert.Equal(new[] { "POST /rest/api/2/issue {\"fields\":{\"summary\":\"Sync stalls\"}}", "PUT /rest/api/2/issue/EV-8 {\"fields\":{\"summary\":\"Sync stalls at night\"}}", "DELETE /rest/api/2/issue/EV-8 " },
                    server.Requests.Select(sent => sent.Method + " " + sent.PathAndQuery + " " + sent.Body));
            }
        }

        [Fact]
        public void UpdateDelete_WithAWhereOtherThanOneKeyEquality_IsRefused()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { Status = 204 }))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                foreach (string sql in new[] { "UPDATE Issues SET Summary = 'x' WHERE Key = 'EV-1' AND StatusName = 'Done'", "DELETE FROM Issues WHERE Key = 'EV-1' OR Key = 'EV-2'", "DELETE FROM Issues WHERE Summary = 'a'" })
                    Assert.StartsWith("An UPDATE or DELETE of Issues takes one row by its key", Assert.ThrowsAny<Exception>(() => Run(connection, sql)).Message);
                Assert.Empty(server.Requests);
                Assert.Equal(1, Run(connection, "DELETE FROM Issues WHERE Id = 10").GetRowsAffected());
                Assert.Equal("DELETE /rest/api/2/issue/10", server.Requests.Single().Method + " " + server.Requests.Single().PathAndQuery);
            }
        }

        [Fact]
        public void NullValue_ClearsTheFieldInAnUpdate_AndIsLeftOutOfAnInsert()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => request.Method == "POST"
                ? Json("{\"id\":\"10012\",\"key\":\"EV-9\"}", 201)
                : new LocalHttpServer.Reply { Status = 204 }))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                Run(connection, "INSERT INTO Issues (Summary) VALUES (NULL)");
                Run(connection, "UPDATE Issues SET Summary = NULL WHERE Key = 'EV-9'");

                Assert.Equal(new[] { "{}", "{\"fields\":{\"summary\":null}}" }, server.Requests.Select(sent => sent.Body));
            }
        }

        [Fact]
        public void Update_RefusedByTheService_IsReportedWithItsMessages()
        {
            using (LocalHttpServer server = new LocalHttpServer(request =>
                Json("{\"errorMessages\":[\"Issue does not exist or you do not have permission to see it.\"]}", 404)))
            {
                Jira connection = new Jira("URL=" + server.BaseUrl);

                Exception error = Assert.ThrowsAny<Exception>(() => Run(connection, "UPDATE Issues SET Summary = 'x' WHERE Key = 'NOPE-1'"));

                Assert.Equal("Issue does not exist or you do not have permission to see it.", error.Message);
                Assert.Equal("PUT /rest/api/2/issue/NOPE-1", server.Requests.Single().Method + " " + server.Requests.Single().PathAndQuery);
            }
        }

        [Fact]
        public void InsertBody_OnACloudInstance_KeepsTheDocumentOfADescriptionAndATextareaField()
        {
            var upsert = new EvdeFen.ADO.UsingJIRA.Upsert { tableName = "Issues", bIsCloudInstance = true };
            var values = new EvdeFen.ADO.UsingJIRA.ValueList<EvdeFen.ADO.UsingJIRA.JIRARequestHelper.ColumnValue>();
            foreach (string[] column in new[] { new[] { "Description", "fields/description" }, new[] { "Notes", "fields/customfield_10010", "other:customFieldType", "textarea", "other:urlname", "customfield_10010" } })
                values.Add(new EvdeFen.ADO.UsingJIRA.JIRARequestHelper.ColumnValue { Value = "hi",
                    Column = new ColumnInfo(0, null, null, "Issues", null, column[0], null, 16, 4000, 0, 0, false, false, false, true, false, false, false, null, null, new List<string> { "other:relativexpath" }.Concat(column.Skip(1)).ToList()) });

            string document = "{\"type\":\"doc\",\"version\":1.0,\"content[0]\":{\"type\":\"paragraph\",\"content[0]\":{\"type\":\"text\",\"text\":\"hi\"}}}";
            Assert.Equal("{\"JSON\":{\"fields\":{\"description\":" + document + ",\"customfield_10010\":" + document + "}}}", upsert.BuildInsertBody(values, "Issues", false, true, null));
        }

        [Fact]
        public void SqlMath_Atn2OfNegativeCoordinates_CeilingOfAFraction_AndDateNameOfFractionParts()
        {
            Assert.Equal(Math.Atan2(-1, -2).ToString(), new evdefen.jira.udf.ATN2().eval(new[] { "-1", "-2" }));
            Assert.Equal("2", new evdefen.jira.udf.CEILING().eval(new[] { "1.2" }));
            Assert.Equal(new[] { "123456", "123456700" }, new[] { "mcs", "ns" }.Select(part => new evdefen.jira.udf.DATENAME().eval(new[] { part, "2024-01-15 10:20:30.1234567" })));
        }

        [Fact]
        public void EoMonth_GivesTheLastDayOfTheMonthAfterTheMonthsToAdd()
        {
            Assert.Equal("2024-02-29", new VAg().cM(new[] { "2024-01-15", "1" }));
        }

        [Fact]
        public void EoMonth_WithMonthsToAddNotAnInteger_IsRefused()
        {
            uT error = Assert.ThrowsAny<uT>(() => new VAg().cM(new[] { "2024-01-15", "x" }));

            Assert.Equal("The value for month_to_add must be an integer.", error.Message);
        }

        [Fact]
        public void DatePart_MicrosecondNanosecondAndIsoWeek_GiveThoseParts()
        {
            Assert.Equal("123456", new VAV().cM(new[] { "microsecond", "2024-01-15 10:20:30.1234567" }));
            Assert.Equal("123456700", new VAV().cM(new[] { "ns", "2024-01-15 10:20:30.1234567" }));
            Assert.Equal(new[] { "53", "1" }, new[] { "2021-01-01", "2024-12-30" }.Select(date => new VAV().cM(new[] { "iso_week", date })));
        }

        [Fact]
        public void DateTime2FromParts_PadsTheFractionToItsPrecisionOnTheLeft()
        {
            Assert.Equal("2024-01-15 10:20:30.005", new VAN().cM(new[] { "2024", "1", "15", "10", "20", "30", "5", "3" }));
        }

        [Fact]
        public void Str_RoundsToTheDecimalsItShows()
        {
            Assert.Equal("124", new StrFunction().cM(new[] { "123.6" }));
            Assert.Equal("0.15", new StrFunction().cM(new[] { "0.15", "10", "2" }));
            Assert.Equal("1.00", new StrFunction().cM(new[] { "0.999", "5", "2" }));
        }

        [Fact]
        public void Soundex_CollapsesAdjacentCodesOfOneGroup_AlsoWithTheFirstLetter()
        {
            Assert.Equal("A261", new Vsc().cM(new[] { "Ashcraft" }));
            Assert.Equal("P236", new Vsc().cM(new[] { "Pfister" }));
        }

        [Fact]
        public void Unicode_OfAnEmptyString_IsNull()
        {
            Assert.Null(new VcX().cM(new[] { "" }));
        }
    }
}
