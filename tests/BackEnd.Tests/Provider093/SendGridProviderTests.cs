using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.CData.SendGrid;
using System.Globalization;
using System.Linq;
using System.Net;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider093
{
    /// <summary>
    /// The SendGrid provider (093) behind its licence check: statements made by the data connection's statement
    /// factory run through its data-access chain, table scripts and operations against a local HTTP server that
    /// answers the v3 API's requests; the API's address (fixed in the provider) is sent there through a WebRequest
    /// prefix. The tests share that prefix, so they stay in one class (run one after another).
    /// </summary>
    public class SendGridProviderTests
    {
        private static string serverUrl;

        static SendGridProviderTests()
        {
            WebRequest.RegisterPrefix("https://api.sendgrid.com/", new ToLocalServer());
        }

        private static LocalHttpServer Server(params string[] answers)
        {
            int next = 0;
            LocalHttpServer server = new LocalHttpServer(request =>
            {
                string answer = answers[Math.Min(next++, answers.Length - 1)];
                int status = answer.StartsWith("4", StringComparison.Ordinal) ? int.Parse(answer.Substring(0, 3)) : 200;
                return new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = status == 200 ? answer : answer.Substring(4) };
            });
            serverUrl = server.BaseUrl;
            return server;
        }

        private static SendGridDataConnection Connect(string apiKey, params string[] properties)
        {
            Hashtable values = new Hashtable { { "apikey", apiKey } };
            foreach (string property in properties)
            {
                values[property.Split('=')[0]] = property.Split('=')[1];
            }
            SendGridDataConnection connection = new SendGridDataConnection("SendGrid");
            connection.SetConnectionProperties(values);
            connection.Open();
            return connection;
        }

        private static IResultSet Run(SendGridDataConnection connection, string sql, params QueryParameter[] parameters)
        {
            QueryParameterCollection given = new QueryParameterCollection();
            foreach (QueryParameter parameter in parameters)
            {
                given.Add(parameter);
            }
            return connection.IZ().Fw(connection, (int)CommandType.Text, sql).Mw(given);
        }

        private static List<string> Rows(IResultSet result)
        {
            List<string> rows = new List<string>();
            while (result.Next())
            {
                List<string> values = new List<string>();
                for (int i = 0; i < result.GetColumnCount(); i++)
                {
                    object value = result.GetValue(i);
                    values.Add(value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
                }
                rows.Add(string.Join("|", values));
            }
            return rows;
        }

        [Fact]
        public void SelectAsksForTheKeysRecordAndReadsTheAnswerIntoTypedRows()
        {
            using (LocalHttpServer server = Server("{\"id\":5,\"email_to\":\"ops@example.com\",\"percentage\":90,\"created_at\":1700000000,\"type\":\"usage_limit\"}"))
            {
                List<string> rows = Rows(Run(Connect("k3y"), "SELECT Id, EmailTo, Percentage, CreatedAt FROM Alerts WHERE Id = @id", new QueryParameter("@id", 5)));

                Assert.Equal(new[] { "5|ops@example.com|90|2023-11-14 22:13" }, rows);
                LocalHttpServer.Request request = Assert.Single(server.Requests);
                Assert.Equal("GET /v3/alerts/5", request.Method + " " + request.PathAndQuery);
                Assert.Equal("Bearer k3y", request.Headers["Authorization"]);
            }
        }

        [Fact]
        public void TheWhereTheAddressDoesNotTakeIsAppliedToTheRows()
        {
            using (LocalHttpServer server = Server("[{\"id\":1,\"email_to\":\"a@example.com\",\"type\":\"usage_limit\",\"percentage\":90},"
                + "{\"id\":2,\"email_to\":\"b@example.com\",\"type\":\"stats_notification\",\"frequency\":\"daily\"},"
                + "{\"id\":3,\"email_to\":\"c@example.com\",\"type\":\"usage_limit\",\"percentage\":50}]"))
            {
                SendGridDataConnection connection = Connect("k3y");

                Assert.Equal(new[] { "1|usage_limit", "3|usage_limit" }, Rows(Run(connection, "SELECT Id, Type FROM Alerts WHERE Type = 'usage_limit'")));
                Assert.Equal(new[] { "b@example.com", "c@example.com" }, Rows(Run(connection, "SELECT EmailTo AS Mail FROM Alerts WHERE Percentage < @p OR Type = 'stats_notification'", new QueryParameter("@p", 80))));
                IResultSet all = Run(connection, "SELECT * FROM Alerts WHERE Type = 'usage_limit' AND Percentage > 60");
                Assert.Equal(7, all.GetColumnCount());
                Assert.Equal(new[] { "1|||a@example.com|90|usage_limit|" }, Rows(all));
                Assert.All(server.Requests, request => Assert.Equal("GET /v3/alerts", request.Method + " " + request.PathAndQuery));
            }
        }

        [Fact]
        public void OrderOffsetLimitCountAndKeyInOrRangeAreAppliedToAllTheRows()
        {
            using (LocalHttpServer server = Server("[{\"id\":31,\"email_to\":\"a@example.com\",\"type\":\"usage_limit\",\"percentage\":90,\"created_at\":1700000000},"
                + "{\"id\":32,\"email_to\":\"b@example.com\",\"type\":\"stats_notification\",\"created_at\":1700000300},"
                + "{\"id\":33,\"email_to\":\"c@example.com\",\"type\":\"usage_limit\",\"percentage\":50,\"created_at\":1700000100}]"))
            {
                SendGridDataConnection connection = Connect("k3y");

                Assert.Equal(new[] { "32|2023-11-14 22:18" }, Rows(Run(connection, "SELECT Id, CreatedAt FROM Alerts ORDER BY CreatedAt DESC LIMIT 1")));
                Assert.Equal(new[] { "32", "33" }, Rows(Run(connection, "SELECT Id FROM Alerts ORDER BY Id LIMIT 2 OFFSET 1")));
                Assert.Equal(new[] { "3" }, Rows(Run(connection, "SELECT COUNT(*) FROM Alerts")));
                Assert.Equal(new[] { "2" }, Rows(Run(connection, "SELECT COUNT(*) FROM Alerts WHERE Type = 'usage_limit'")));
                Assert.Equal(new[] { "31", "32" }, Rows(Run(connection, "SELECT Id FROM Alerts WHERE Id IN (31, 32)")));
                Assert.Equal(new[] { "33|c@example.com", "32|b@example.com" }, Rows(Run(connection, "SELECT Id, EmailTo AS Mail FROM Alerts WHERE Id > 31 OR Id = 99 ORDER BY 2 DESC")));
                Assert.Equal(new[] { "31|a@example.com" }, Rows(Run(connection, "SELECT Id AS No, EmailTo FROM Alerts WHERE Id <= 31")));
                Assert.Equal(new[] { "33" }, Rows(Run(connection, "SELECT Id FROM Alerts WHERE NOT Id = 31 AND EmailTo LIKE 'c%' AND Percentage IS NOT NULL")));
                Assert.All(server.Requests, request => Assert.Equal("GET /v3/alerts", request.Method + " " + request.PathAndQuery));
            }
        }

        [Fact]
        public void AStatsTableGivesARowForEachEntryOfADate()
        {
            using (LocalHttpServer server = Server("[{\"date\":\"2024-01-04\",\"stats\":[{\"type\":\"browser\",\"name\":\"Chrome\",\"metrics\":{\"clicks\":5}},{\"type\":\"browser\",\"name\":\"Firefox\",\"metrics\":{\"clicks\":3}}]},"
                + "{\"date\":\"2024-01-05\",\"stats\":[{\"type\":\"browser\",\"name\":\"Chrome\",\"metrics\":{\"clicks\":7}}]}]"))
            {
                SendGridDataConnection connection = Connect("k3y");

                Assert.Equal(new[] { "Firefox|2024-01-04 00:00|3", "Chrome|2024-01-04 00:00|5", "Chrome|2024-01-05 00:00|7" }, Rows(Run(connection, "SELECT Name, Date, Clicks FROM StatsByBrowser WHERE Date >= '2024-01-04' ORDER BY Clicks")));
                Assert.Equal(new[] { "3" }, Rows(Run(connection, "SELECT Clicks FROM StatsByBrowser WHERE Date >= '2024-01-04' AND Name = 'Firefox'")));
            }
        }

        [Fact]
        public void AnUpdateOrDeleteGoesOutOnlyForAnEqualityOnTheKey()
        {
            using (LocalHttpServer server = Server("{}"))
            {
                SendGridDataConnection connection = Connect("k3y");

                Assert.Equal(1, Run(connection, "DELETE FROM Alerts WHERE Id = 31").GetRowsAffected());
                foreach (string sql in new[] { "DELETE FROM Alerts WHERE Id = 31 AND Type = 'x'", "DELETE FROM Alerts WHERE Id = 31 OR Id = 32", "UPDATE Alerts SET Percentage = 5 WHERE Id IN (31, 32)" })
                {
                    Assert.Equal("An UPDATE or DELETE of Alerts takes only = on its key joined by AND.", Assert.ThrowsAny<Exception>(() => Run(connection, sql)).Message);
                }
                Assert.Equal("DELETE /v3/alerts/31", Assert.Single(server.Requests).Method + " " + server.Requests[0].PathAndQuery);
            }
        }

        [Fact]
        public void AnUpdateWhoseKeyEqualitiesDisagreeIsRefusedBeforeAnyRequest()
        {
            using (LocalHttpServer server = Server("{\"id\":31}"))
            {
                SendGridDataConnection connection = Connect("k3y");

                Assert.Equal("An UPDATE or DELETE of Alerts names no row: its WHERE gives Id two values.", Assert.ThrowsAny<Exception>(() => Run(connection, "UPDATE Alerts SET Percentage = 5 WHERE Id = 31 AND Id = 32")).Message);
                Assert.Empty(server.Requests);
                Assert.Equal(1, Run(connection, "UPDATE Alerts SET Percentage = 5 WHERE Id = 31 AND Id = 31").GetRowsAffected());
                Assert.Equal("PATCH /v3/alerts/31", Assert.Single(server.Requests).Method + " " + server.Requests[0].PathAndQuery);
            }
        }

        [Fact]
        public void AnUpdateOfARecipientPatchesTheOneItsWhereNames()
        {
            using (LocalHttpServer server = Server("{\"id\":\"YQ==\",\"email\":\"a@example.com\"}", "{\"persisted_recipients\":[\"YQ==\"]}"))
            {
                SendGridDataConnection connection = Connect("k3y", "schema=Legacy");

                Assert.Equal("An UPDATE of Recipients takes its Id from the WHERE.", Assert.ThrowsAny<Exception>(() => Run(connection, "UPDATE Recipients SET FirstName = 'Ann'")).Message);
                Run(connection, "UPDATE Recipients SET FirstName = 'Ann' WHERE Id = 'YQ=='");
                Assert.Equal(new[] { "GET /v3/contactdb/recipients/YQ== ", "PATCH /v3/contactdb/recipients [{\"first_name\":\"Ann\",\"email\":\"a@example.com\"}]" },
                    server.Requests.ConvertAll(request => request.Method + " " + request.PathAndQuery + " " + request.Body));
            }
        }

        [Fact]
        public void ARecipientsListIdIsTakenOnlyFromAnEquality()
        {
            using (LocalHttpServer server = Server("{\"recipients\":[{\"id\":\"cjE=\",\"email\":\"r1@example.com\"}]}"))
            {
                SendGridDataConnection connection = Connect("k3y", "schema=Legacy");

                foreach (string sql in new[] { "SELECT Id FROM Recipients WHERE ListId IN (7, 8)", "SELECT Id FROM Recipients WHERE ListId = 7 OR ListId = 8", "SELECT Id FROM Recipients WHERE ListId <> 7" })
                {
                    Assert.Equal("The input ListId is taken only from = joined by AND.", Assert.ThrowsAny<Exception>(() => Run(connection, sql)).Message);
                }
                Assert.Empty(server.Requests);
                Assert.Equal(new[] { "cjE=|7" }, Rows(Run(connection, "SELECT Id, ListId FROM Recipients WHERE ListId = 7")));
                Assert.Equal("/v3/contactdb/lists/7/recipients", Assert.Single(server.Requests).PathAndQuery);
            }
        }

        [Fact]
        public void ASegmentsConditionsAreReadIntoTheirColumns()
        {
            using (LocalHttpServer server = Server("{\"segments\":[{\"id\":1,\"name\":\"Li\",\"list_id\":7,\"conditions\":[{\"field\":\"email\",\"value\":\"x\",\"operator\":\"eq\",\"and_or\":\"\"},"
                + "{\"field\":\"last_name\",\"value\":\"Li\",\"operator\":\"ne\",\"and_or\":\"and\"}]}]}"))
            {
                List<string> rows = Rows(Run(Connect("k3y", "schema=Legacy"), "SELECT Id, ConditionsField1, ConditionsOperator1, ConditionsField2, ConditionsValue2, ConditionsAndOr2 FROM Segments"));

                Assert.Equal(new[] { "1|email|=|last_name|Li|and" }, rows);
            }
        }

        [Fact]
        public void TheSchemaListsTheScriptTablesAndTheContactsTableWithTheAccountsCustomFields()
        {
            using (LocalHttpServer server = Server("{\"custom_fields\":[{\"id\":\"e1_T\",\"name\":\"favorite_color\",\"field_type\":\"Text\"}],\"reserved_fields\":[]}"))
            {
                SendGridDataConnection connection = Connect("k3y", "includecustomfields=True");

                TableInfo[] tables = connection.GetTables(null, null, null);
                Assert.Contains(tables, table => table.GetTableName() == "NMCLists");
                Assert.Contains(tables, table => table.GetTableName() == "NMCContacts");
                Assert.DoesNotContain(tables, table => table.GetTableName() == "Lists" || table.GetTableName().StartsWith("Sys_", StringComparison.Ordinal));
                ColumnInfo emailTo = Assert.Single(connection.GetColumns(null, null, "Alerts"), column => column.GetColumnName() == "EmailTo");
                Assert.Equal("Email_To", emailTo.GetExtraInfo("other:outputname"));
                ColumnInfo[] contacts = connection.GetColumns(null, null, "NMCContacts");
                Assert.True(Assert.Single(contacts, column => column.GetColumnName() == "Id").GetIsKey());
                Assert.Equal("custom_fields/favorite_color", Assert.Single(contacts, column => column.GetColumnName() == "favorite_color").GetExtraInfo("other:outputname"));
                Assert.Equal("GET /v3/marketing/field_definitions", server.Requests[0].Method + " " + server.Requests[0].PathAndQuery);
            }
        }

        [Fact]
        public void InsertPostsTheColumnsByTheirJsonNamesAndGivesTheCreatedId()
        {
            using (LocalHttpServer server = Server("{\"id\":12,\"email_to\":\"ops@example.com\",\"type\":\"usage_limit\",\"percentage\":90}"))
            {
                IResultSet result = Run(Connect("k3y"), "INSERT INTO Alerts (EmailTo, Type, Percentage) VALUES ('ops@example.com', 'usage_limit', 90)");

                Assert.Equal(1, result.GetRowsAffected());
                Assert.True(result.Next());
                Assert.Equal(12, result.GetValue(0));
                LocalHttpServer.Request request = Assert.Single(server.Requests);
                Assert.Equal("POST /v3/alerts", request.Method + " " + request.PathAndQuery);
                Assert.Equal("{\"email_to\":\"ops@example.com\",\"type\":\"usage_limit\",\"percentage\":90}", request.Body);
            }
        }

        [Fact]
        public void AWriteNamesAFieldByItsOutputNameWhereItHasNoPath()
        {
            using (LocalHttpServer server = Server("{\"id\":1}"))
            {
                Assert.Equal(1, Run(Connect("k3y"), "UPDATE UnsubscribeGroups SET IsDefault = true WHERE Id = 1").GetRowsAffected());

                Assert.Equal("PATCH /v3/asm/groups/1 {\"is_default\":true}", Assert.Single(server.Requests).Method + " " + server.Requests[0].PathAndQuery + " " + server.Requests[0].Body);
            }
        }

        [Fact]
        public void AWriteSendsADateTimeInIsoForm()
        {
            using (LocalHttpServer server = Server("{\"id\":\"s1\"}"))
            {
                Run(Connect("k3y"), "INSERT INTO NMCSingleSends (Name, SendAt) VALUES ('Two', '2024-02-01 10:30:00')");

                Assert.Equal("{\"name\":\"Two\",\"send_at\":\"2024-02-01T10:30:00Z\"}", Assert.Single(server.Requests).Body);
            }
        }

        [Fact]
        public void AnInsertPutsItsAddressColumnsValueIntoTheAddress()
        {
            using (LocalHttpServer server = Server("{\"id\":1234,\"send_at\":1700000000,\"status\":\"Scheduled\"}"))
            {
                Assert.Equal(1, Run(Connect("k3y", "schema=Legacy"), "INSERT INTO Schedules (MarketingCampaignId, SendAt) VALUES (1234, '2023-11-14 22:13:20')").GetRowsAffected());

                LocalHttpServer.Request request = Assert.Single(server.Requests);
                Assert.Equal("POST /v3/campaigns/1234/schedules", request.Method + " " + request.PathAndQuery);
            }
        }

        [Fact]
        public void TheNextPageIsAskedForAtTheAddressTheAnswerGives()
        {
            using (LocalHttpServer server = Server(
                "{\"result\":[{\"id\":\"a1\",\"name\":\"Customers\",\"contact_count\":3}],\"_metadata\":{\"next\":\"https://api.sendgrid.com/v3/marketing/lists?page_token=p2\"}}",
                "{\"result\":[{\"id\":\"b2\",\"name\":\"Leads\",\"contact_count\":4}],\"_metadata\":{}}"))
            {
                List<string> rows = Rows(Run(Connect("k3y"), "SELECT Id, Name, ContactCount FROM NMCLists"));

                Assert.Equal(new[] { "a1|Customers|3", "b2|Leads|4" }, rows);
                Assert.Equal(new[] { "/v3/marketing/lists", "/v3/marketing/lists?page_token=p2" }, server.Requests.ConvertAll(request => request.PathAndQuery));
            }
        }

        [Fact]
        public void RecipientsAreReadPageByPageUpToTheirCount()
        {
            using (LocalHttpServer server = Server(
                "{\"recipients\":[{\"id\":\"cjE=\",\"email\":\"r1@example.com\"},{\"id\":\"cjI=\",\"email\":\"r2@example.com\"}],\"recipient_count\":3}",
                "{\"recipients\":[{\"id\":\"cjM=\",\"email\":\"r3@example.com\"}],\"recipient_count\":3}"))
            {
                List<string> rows = Rows(Run(Connect("k3y", "schema=Legacy"), "SELECT Id, Email FROM Recipients"));

                Assert.Equal(new[] { "cjE=|r1@example.com", "cjI=|r2@example.com", "cjM=|r3@example.com" }, rows);
                Assert.Equal(new[] { "/v3/contactdb/recipients", "/v3/contactdb/recipients?page=2" }, server.Requests.ConvertAll(request => request.PathAndQuery));
            }
        }

        [Fact]
        public void SuppressionsAreAskedPageByPageByLimitAndOffsetUntilAShortPage()
        {
            Func<int, int, string> page = (from, count) => "[" + string.Join(",", Enumerable.Range(from, count).Select(i => "{\"email\":\"u" + i + "@example.com\",\"created\":1700000000}")) + "]";
            using (LocalHttpServer server = Server(page(0, 500), page(500, 2)))
            {
                List<string> rows = Rows(Run(Connect("k3y"), "SELECT Email FROM InvalidEmails"));

                Assert.Equal(502, rows.Count);
                Assert.Equal("u501@example.com", rows[501]);
                Assert.Equal(new[] { "/v3/suppression/invalid_emails?limit=500&offset=0", "/v3/suppression/invalid_emails?limit=500&offset=500" }, server.Requests.ConvertAll(request => request.PathAndQuery));
            }
        }

        [Fact]
        public void AProcedurePostsToItsAddressAndGivesItsOutputs()
        {
            using (LocalHttpServer server = Server("{}"))
            {
                List<string> rows = Rows(Run(Connect("k3y", "schema=Legacy"), "EXEC AddRecipientToList @ListId = 7, @RecipientId = 'cmVj'"));

                Assert.Equal(new[] { "True" }, rows);
                Assert.Equal("POST /v3/contactdb/lists/7/recipients/cmVj", Assert.Single(server.Requests).Method + " " + server.Requests[0].PathAndQuery);
            }
        }

        [Fact]
        public void AnErrorAnswerIsRefusedWithTheApisMessage()
        {
            using (LocalHttpServer server = Server("401 {\"errors\":[{\"field\":null,\"message\":\"authorization required\"}]}"))
            {
                Exception error = Assert.ThrowsAny<Exception>(() => Run(Connect("wrong"), "SELECT * FROM Alerts"));

                Assert.Equal("authorization required", error.Message);
            }
        }

        [Fact]
        public void AMissingApiKeyOrAnUnknownTableIsRefusedBeforeAnyRequest()
        {
            using (LocalHttpServer server = Server("[]"))
            {
                Assert.Equal("Authorization properties not set up properly.", Assert.ThrowsAny<Exception>(() => Run(Connect(""), "SELECT * FROM Alerts")).Message);
                Assert.Equal("The table Nowhere does not exist.", Assert.ThrowsAny<Exception>(() => Run(Connect("k3y"), "SELECT * FROM Nowhere")).Message);
                Assert.Empty(server.Requests);
            }
        }

        [Fact]
        public void ThePublicConnectionRefusesEveryRuntimeAndOemKey()
        {
            using (LocalHttpServer server = Server("[]"))
            {
                SendGridConnection connection = (SendGridConnection)SendGridProviderFactory.Instance.CreateConnection();
                connection.ConnectionString = "APIKey=k3y;RTK=ABC;OEMKey=XYZ";

                Assert.False(connection.CheckRuntimeLicense);
                Exception error = Assert.ThrowsAny<Exception>(() => new SendGridCommand("SELECT * FROM Alerts", connection).ExecuteReader());
                Assert.IsType<LicenseException>(error.InnerException);
                Assert.Empty(server.Requests);
            }
        }

        [Fact]
        public void EveryFileOfAContactsExportIsRead()
        {
            // the export's status gives its file URLs as one comma-separated value, the form the reader splits
            string files = null;
            using (LocalHttpServer server = new LocalHttpServer(request =>
            {
                string path = request.PathAndQuery;
                string body = path.EndsWith("field_definitions") ? "{\"custom_fields\":[],\"reserved_fields\":[]}"
                    : path.EndsWith("/exports") ? "{\"id\":\"j1\"}"
                    : path.EndsWith("/exports/j1") ? "{\"status\":\"ready\",\"urls\":\"" + files + "f1.csv," + files + "f2.csv\"}"
                    : path.EndsWith("f1.csv") ? "email,first_name\na@example.com,Ann\n"
                    : "email,first_name\nb@example.com,Bob\n";
                return new LocalHttpServer.Reply { ContentType = "application/json", Body = body };
            }))
            {
                serverUrl = server.BaseUrl;
                files = server.BaseUrl;
                List<string> rows = Rows(Run(Connect("k3y"), "SELECT Email, FirstName FROM NMCContacts"));

                Assert.Equal(new[] { "a@example.com|Ann", "b@example.com|Bob" }, rows);
                Assert.Equal(new[] { "/f1.csv", "/f2.csv" }, server.Requests.ConvertAll(request => request.PathAndQuery).FindAll(path => path.EndsWith(".csv")));
            }
        }

        [Fact]
        public void AnUndocumentedPropertyDoesNotStopAnOpenAfterTheDatabaseWasRead()
        {
            SendGridConnection connection = (SendGridConnection)SendGridProviderFactory.Instance.CreateConnection();
            connection.ConnectionString = "APIKey=k3y;Colour=red";
            Assert.NotNull(connection.Database);

            // the open gets as far as the licence check (which the public connection fails)
            Exception error = Assert.ThrowsAny<Exception>(() => connection.Open());
            Assert.IsType<LicenseException>(error.InnerException);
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
