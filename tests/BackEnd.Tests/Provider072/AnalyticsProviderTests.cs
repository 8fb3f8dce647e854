namespace BackEnd.Tests.Provider072
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.CData.GoogleAnalytics;
    using System.Data.Common;
    using System.IO;
    using AnalyticsConnector;
    using EvdeFen.Sql;
    using Xunit;

    /// <summary>
    /// The Google Analytics provider behind its licence check: its public connection is opened through its internal
    /// data connection, and statements run through the connection's statements and data-access chain against a local
    /// stand-in of Google's services. The tests share the services' addresses, so they run one after another (one class).
    /// </summary>
    public class AnalyticsProviderTests : IDisposable
    {
        private const string Metadata = "{\"dimensions\":[{\"apiName\":\"country\",\"uiName\":\"Country\"},{\"apiName\":\"date\",\"uiName\":\"Date\"}],"
            + "\"metrics\":[{\"apiName\":\"activeUsers\",\"uiName\":\"Active users\",\"type\":\"TYPE_INTEGER\"}]}";

        private readonly string location = Path.Combine(Path.GetTempPath(), "ga072-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(location))
            {
                Directory.Delete(location, true);
            }
        }

        /// <summary>A connection whose data connection is open (the licence check is not passed through).</summary>
        private GoogleAnalyticsConnection Open(string properties)
        {
            GoogleAnalyticsConnection connection = new GoogleAnalyticsConnection("Location=" + location + ";" + properties);
            connection.Initialize();
            connection.M().Open();
            return connection;
        }

        private static List<object[]> Run(GoogleAnalyticsConnection connection, string sql)
        {
            AdoStatement statement = connection.M((int)CommandType.Text, sql);
            GoogleAnalyticsDataReader reader = new GoogleAnalyticsDataReader(statement.bG(new QueryParameterCollection()), "Table", 0);
            reader.O();
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return rows;
        }

        [Fact]
        public void ACreatedReportTableIsListedAndReadThroughTheDataApi()
        {
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1;PropertyId=123"))
            {
                service.Answer(200, Metadata).Answer(200, "{\"dimensionHeaders\":[{\"name\":\"country\"},{\"name\":\"date\"}],"
                    + "\"metricHeaders\":[{\"name\":\"activeUsers\",\"type\":\"TYPE_INTEGER\"}],"
                    + "\"rows\":[{\"dimensionValues\":[{\"value\":\"Spain\"},{\"value\":\"20230105\"}],\"metricValues\":[{\"value\":\"42\"}]},"
                    + "{\"dimensionValues\":[{\"value\":\"Spain\"},{\"value\":\"20230106\"}],\"metricValues\":[{\"value\":\"7\"}]}],"
                    + "\"rowCount\":2,\"kind\":\"analyticsData#runReport\"}");

                List<object[]> created = Run(connection, "EXEC CreateSchema @TableName = 'Visits', @Dimensions = 'country,date', @Metrics = 'activeUsers'");
                DataTable columns = connection.GetSchema("Columns", new[] { null, null, "Visits" });
                List<object[]> rows = Run(connection, "SELECT country, date, activeUsers FROM Visits "
                    + "WHERE StartDate = '2023-01-01' AND EndDate = '2023-01-31' AND country = 'Spain' ORDER BY activeUsers DESC");

                Assert.Equal("True", created[0][0]);
                Assert.Equal(new[] { "Visits" }, Array.ConvertAll(connection.GetSchema("Tables").Select(), row => (string)row["TABLE_NAME"]));
                Assert.Contains(columns.Select(), row => (string)row["COLUMN_NAME"] == "activeUsers" && (string)row["DATA_TYPE"] == "Int32" && (string)row["IS_DIMENSION"] == "false");
                Assert.Contains(columns.Select(), row => (string)row["COLUMN_NAME"] == "country" && (string)row["IS_DIMENSION"] == "true");
                Assert.Equal(2, rows.Count);
                Assert.Equal(new object[] { "Spain", "2023-01-05", 42 }, rows[0]);
                Assert.Equal(7, rows[1][2]);
                Assert.Equal("GET /v1alpha/properties/123/metadata Bearer tok1", service.Requests[0]);
                string report = service.Requests[1];
                Assert.StartsWith("POST /v1beta/properties/123:runReport Bearer tok1 ", report);
                Assert.Contains("\"dateRanges\":[{\"startDate\":\"2023-01-01\",\"endDate\":\"2023-01-31\",\"name\":\"0\"}]", report);
                Assert.Contains("\"metrics\":[{\"name\":\"activeUsers\"}]", report);
                Assert.Contains("\"dimensions\":[{\"name\":\"country\"},{\"name\":\"date\"}]", report);
                Assert.Contains("\"dimensionFilter\":{\"filter\":{\"fieldName\":\"country\",\"stringFilter\":{\"value\":\"Spain\",\"matchType\":\"EXACT\",\"caseSensitive\":true}}}", report);
                Assert.Contains("\"orderBys\":[{\"metric\":{\"metricName\":\"activeUsers\"},\"desc\":true}]", report);
                Assert.Contains("\"keepEmptyRows\":true", report);
            }
        }

        /// <summary>A page of a GA4 report of 450 rows (city, sessions = 700 + row), 200 rows a page.</summary>
        private static string Ga4Page(int page)
        {
            string[] cities = { "Izmir", "Ankara", "Antalya" };
            List<string> rows = new List<string>();
            for (int i = page * 200; i < Math.Min(450, page * 200 + 200); i++)
            {
                rows.Add("{\"dimensionValues\":[{\"value\":\"" + cities[i % 3] + "\"}],\"metricValues\":[{\"value\":\"" + (700 + i) + "\"}]}");
            }
            return "{\"dimensionHeaders\":[{\"name\":\"city\"}],\"metricHeaders\":[{\"name\":\"sessions\",\"type\":\"TYPE_INTEGER\"}],"
                + "\"rows\":[" + string.Join(",", rows) + "],\"rowCount\":450}";
        }

        [Fact]
        public void ConditionsTheServiceCannotTakeOrderLimitAndOffsetApplyToAllPagesRead()
        {
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1;PropertyId=123"))
            {
                service.Answer(200, "{\"dimensions\":[{\"apiName\":\"city\"}],\"metrics\":[{\"apiName\":\"sessions\",\"type\":\"TYPE_INTEGER\"}]}");
                Run(connection, "EXEC CreateSchema @TableName = 'Cities', @Dimensions = 'city', @Metrics = 'sessions'");
                Func<string, List<object[]>> query = sql =>
                {
                    service.Answer(200, Ga4Page(0)).Answer(200, Ga4Page(1)).Answer(200, Ga4Page(2));
                    return Run(connection, "SELECT city, sessions AS s FROM Cities " + sql);
                };

                Assert.Equal(300, query("WHERE city <> 'Izmir'").FindAll(row => (string)row[0] != "Izmir").Count);
                Assert.Contains("\"dimensionFilter\":{\"notExpression\":{\"filter\":{\"fieldName\":\"city\"", service.Requests[service.Requests.Count - 1]);
                Assert.Equal(449, query("WHERE sessions <> 705").Count);
                Assert.Equal(300, query("WHERE city LIKE 'An%'").FindAll(row => ((string)row[0]).StartsWith("An")).Count);
                Assert.Equal(new[] { new object[] { "Antalya", 705 }, new object[] { "Antalya", 885 } }, query("WHERE sessions IN (705, 885)"));
                Assert.Equal(350, query("WHERE city = 'Izmir' OR sessions > 850").Count);
                Assert.Equal(49, query("WHERE city = 'Izmir' AND sessions > 850 AND sessions < 1000").Count);
                Assert.Contains("\"metricFilter\":{\"andGroup\":{\"expressions\":[{", service.Requests[service.Requests.Count - 1]);
                Assert.Equal(new object[] { "Antalya", 1149 }, query("ORDER BY s DESC")[0]);
                Assert.Equal(new object[] { "Izmir", 700 }, query("ORDER BY 2")[0]);
                Assert.Equal(300, query("LIMIT 300").Count);
                List<object[]> offset = query("LIMIT 10 OFFSET 5");
                Assert.Equal(new object[] { "Antalya", 705 }, offset[0]);
                Assert.Equal(714, offset[9][1]);
                Assert.Contains("\"offset\":\"0\",\"limit\":\"200\"", service.Requests[service.Requests.Count - 3]);
                Assert.Contains("\"offset\":\"400\"", service.Requests[service.Requests.Count - 1]);
            }
        }

        [Fact]
        public void ADurationMetricReadsAsANumberAndSortsAsOne()
        {
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1;PropertyId=123"))
            {
                service.Answer(200, "{\"dimensions\":[{\"apiName\":\"city\"}],\"metrics\":[{\"apiName\":\"userEngagementDuration\",\"type\":\"TYPE_SECONDS\"}]}")
                    .Answer(200, "{\"dimensionHeaders\":[{\"name\":\"city\"}],\"metricHeaders\":[{\"name\":\"userEngagementDuration\",\"type\":\"TYPE_SECONDS\"}],\"rows\":["
                    + "{\"dimensionValues\":[{\"value\":\"Antalya\"}],\"metricValues\":[{\"value\":\"70\"}]},{\"dimensionValues\":[{\"value\":\"Izmir\"}],\"metricValues\":[{\"value\":\"150.5\"}]},"
                    + "{\"dimensionValues\":[{\"value\":\"Ankara\"}],\"metricValues\":[{\"value\":\"1009.5\"}]}],\"rowCount\":3}");
                Run(connection, "EXEC CreateSchema @TableName = 'Engagement', @Dimensions = 'city', @Metrics = 'userEngagementDuration'");

                Assert.Equal(new[] { new object[] { "Ankara", 1009.5m }, new object[] { "Izmir", 150.5m }, new object[] { "Antalya", 70m } },
                    Run(connection, "SELECT city, userEngagementDuration FROM Engagement ORDER BY userEngagementDuration DESC"));
            }
        }

        [Fact]
        public void AConditionOnADimensionNotSelectedIsSentWholeAndAnInputIsTakenOnlyFromEqualities()
        {
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1;PropertyId=123"))
            {
                string report = "{\"dimensionHeaders\":[{\"name\":\"city\"}],\"metricHeaders\":[{\"name\":\"sessions\",\"type\":\"TYPE_INTEGER\"}],"
                    + "\"rows\":[{\"dimensionValues\":[{\"value\":\"Izmir\"}],\"metricValues\":[{\"value\":\"12\"}]}],\"rowCount\":1}";
                service.Answer(200, "{\"dimensions\":[{\"apiName\":\"city\"},{\"apiName\":\"deviceCategory\"}],\"metrics\":[{\"apiName\":\"sessions\",\"type\":\"TYPE_INTEGER\"}]}")
                    .Answer(200, report).Answer(200, report);
                Run(connection, "EXEC CreateSchema @TableName = 'Traffic', @Dimensions = 'city,deviceCategory', @Metrics = 'sessions'");

                Assert.Equal(new[] { new object[] { "Izmir", 12 } },
                    Run(connection, "SELECT city, sessions FROM Traffic WHERE deviceCategory <> 'tablet' AND (deviceCategory LIKE 'mob%' OR deviceCategory IN ('desktop', 'tv'))"));
                Assert.Contains("\"dimensionFilter\":{\"andGroup\":{\"expressions\":[{\"notExpression\":{\"filter\":{\"fieldName\":\"deviceCategory\",\"stringFilter\":{\"value\":\"tablet\","
                    + "\"matchType\":\"EXACT\",\"caseSensitive\":true}}}},{\"orGroup\":{\"expressions\":[{\"filter\":{\"fieldName\":\"deviceCategory\",\"stringFilter\":{\"value\":\"(?s)mob.*\","
                    + "\"matchType\":\"FULL_REGEXP\",\"caseSensitive\":false}}},{\"filter\":{\"fieldName\":\"deviceCategory\",\"inListFilter\":{\"values\":[\"desktop\",\"tv\"],\"caseSensitive\":true}}}]}}]}}",
                    service.Requests[1]);
                Assert.Contains("add it to the select list", Assert.ThrowsAny<Exception>(() => Run(connection, "SELECT city, sessions FROM Traffic WHERE deviceCategory IS NULL")).Message);
                Assert.Contains("StartDate is taken only from one '='", Assert.ThrowsAny<Exception>(() => Run(connection, "SELECT city, sessions FROM Traffic WHERE StartDate > '2026-12-11'")).Message);
                Assert.Contains("StartDate is taken only from one '='", Assert.ThrowsAny<Exception>(() => Run(connection, "SELECT city, sessions FROM Traffic WHERE StartDate = '2026-12-01' AND StartDate = '2026-12-05'")).Message);
                Assert.Equal(3, service.Requests.Count);
                // Two "=" on StartDate and on EndDate give two date ranges; the service names each row's by the range's name.
                service.Answer(200, "{\"dimensionHeaders\":[{\"name\":\"city\"},{\"name\":\"dateRange\"}],\"metricHeaders\":[{\"name\":\"sessions\",\"type\":\"TYPE_INTEGER\"}],"
                    + "\"rows\":[{\"dimensionValues\":[{\"value\":\"Izmir\"},{\"value\":\"0\"}],\"metricValues\":[{\"value\":\"12\"}]},"
                    + "{\"dimensionValues\":[{\"value\":\"Izmir\"},{\"value\":\"1\"}],\"metricValues\":[{\"value\":\"30\"}]}],\"rowCount\":2}");
                Assert.Equal(new[] { new object[] { "Izmir", 12, "2026-11-01", "2026-11-30" }, new object[] { "Izmir", 30, "2026-12-01", "2026-12-31" } }, Run(connection,
                    "SELECT city, sessions, StartDate, EndDate FROM Traffic WHERE StartDate = '2026-11-01' AND EndDate = '2026-11-30' AND StartDate = '2026-12-01' AND EndDate = '2026-12-31'"));
                Assert.Contains("\"dateRanges\":[{\"startDate\":\"2026-11-01\",\"endDate\":\"2026-11-30\",\"name\":\"0\"},{\"startDate\":\"2026-12-01\",\"endDate\":\"2026-12-31\",\"name\":\"1\"}]", service.Requests[3]);
                // An IN on Dimensions runs as one report a value (the query slicer); ORDER BY and LIMIT apply to all their rows.
                Func<string, string, int, string, int, string> byDimension = (dimension, first, firstSessions, second, secondSessions) =>
                    "{\"dimensionHeaders\":[{\"name\":\"city\"},{\"name\":\"" + dimension + "\"}],\"metricHeaders\":[{\"name\":\"sessions\",\"type\":\"TYPE_INTEGER\"}],\"rows\":["
                    + "{\"dimensionValues\":[{\"value\":\"Izmir\"},{\"value\":\"" + first + "\"}],\"metricValues\":[{\"value\":\"" + firstSessions + "\"}]},"
                    + "{\"dimensionValues\":[{\"value\":\"Ankara\"},{\"value\":\"" + second + "\"}],\"metricValues\":[{\"value\":\"" + secondSessions + "\"}]}],\"rowCount\":2}";
                service.Answer(200, byDimension("deviceCategory", "mobile", 5, "tablet", 9)).Answer(200, byDimension("date", "20261201", 8, "20261202", 3));
                Assert.Equal(new[] { new object[] { "Ankara", 9 }, new object[] { "Izmir", 8 }, new object[] { "Izmir", 5 } },
                    Run(connection, "SELECT city, sessions FROM Traffic WHERE Dimensions IN ('deviceCategory', 'date') ORDER BY sessions DESC LIMIT 3"));
                // An internal column in a list reads as in "*" (empty where the rows do not hold it).
                service.Answer(200, report);
                Assert.Equal(new[] { new object[] { "Izmir", DBNull.Value, 12 } }, Run(connection, "SELECT city, Dimensions, sessions FROM Traffic"));
            }
        }

        [Fact]
        public void AUniversalAnalyticsReportSendsEachConditionsOwnOperatorAndGivesEachDateRangesRowsTheirDimensions()
        {
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1;Schema=UniversalAnalytics;Profile=12345"))
            using (GoogleAnalyticsConnection v3 = Open("OAuthAccessToken=tok1;Schema=UniversalAnalytics;Profile=12345;ApiVersion=V3"))
            {
                service.Answer(200, "{\"items\":[{\"id\":\"ga:city\",\"attributes\":{\"type\":\"DIMENSION\",\"dataType\":\"STRING\"}},"
                    + "{\"id\":\"ga:sessions\",\"attributes\":{\"type\":\"METRIC\",\"dataType\":\"INTEGER\"}}]}")
                    .Answer(200, "{\"reports\":[{\"columnHeader\":{\"dimensions\":[\"ga:city\"],\"metricHeader\":{\"metricHeaderEntries\":[{\"name\":\"ga:sessions\",\"type\":\"INTEGER\"}]}},"
                    + "\"data\":{\"rows\":[{\"dimensions\":[\"Ankara\"],\"metrics\":[{\"values\":[\"12\"]},{\"values\":[\"30\"]}]}]}}]}");
                Run(connection, "EXEC CreateSchema @TableName = 'Cities', @Dimensions = 'city', @Metrics = 'sessions'");
                string ranges = " AND StartDate = '2026-11-01' AND EndDate = '2026-11-30' AND StartDate = '2026-12-01' AND EndDate = '2026-12-31'";

                Assert.Equal(new[] { new object[] { "Ankara", 12, "2026-11-01" }, new object[] { "Ankara", 30, "2026-12-01" } },
                    Run(connection, "SELECT city, sessions, StartDate FROM Cities WHERE city IN ('Izmir', 'Ankara') AND city <> 'Izmir'" + ranges));
                Assert.Contains("\"dateRanges\":[{\"startDate\":\"2026-11-01\",\"endDate\":\"2026-11-30\"},{\"startDate\":\"2026-12-01\",\"endDate\":\"2026-12-31\"}],"
                    + "\"metrics\":[{\"expression\":\"ga:sessions\"}],\"dimensions\":[{\"name\":\"ga:city\"}],\"filtersExpression\":\"ga:city!=Izmir\"", service.Requests[1]);
                Assert.Contains("The V3 API takes one date range", Assert.ThrowsAny<Exception>(() => Run(v3, "SELECT city, sessions FROM Cities WHERE city = 'Ankara'" + ranges)).Message);
                Assert.Equal(2, service.Requests.Count);
            }
        }

        [Fact]
        public void ADefaultFilterConditionOnAColumnItListsInDimensionsIsNotSent()
        {
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1;Schema=UniversalAnalytics;Profile=12345;DefaultFilter=\"Dimensions = 'city' AND city = 'Ankara'\""))
            {
                service.Answer(200, "{\"items\":[{\"id\":\"ga:city\",\"attributes\":{\"type\":\"DIMENSION\",\"dataType\":\"STRING\"}},"
                    + "{\"id\":\"ga:sessions\",\"attributes\":{\"type\":\"METRIC\",\"dataType\":\"INTEGER\"}}]}")
                    .Answer(200, "{\"reports\":[{\"columnHeader\":{\"dimensions\":[\"ga:city\"],\"metricHeader\":{\"metricHeaderEntries\":[{\"name\":\"ga:sessions\",\"type\":\"INTEGER\"}]}},"
                    + "\"data\":{\"rows\":[{\"dimensions\":[\"Ankara\"],\"metrics\":[{\"values\":[\"12\"]}]}]}}]}");
                Run(connection, "EXEC CreateSchema @TableName = 'Cities', @Dimensions = 'city', @Metrics = 'sessions'");
                Assert.Equal(new[] { new object[] { "Ankara", 12 } }, Run(connection, "SELECT city, sessions FROM Cities"));

                Assert.DoesNotContain("ga:city==Ankara", service.Requests[1]);
            }
        }

        [Fact]
        public void AManagementTableTakesAnIdOnlyFromAnEqualityAndFiltersAllPagesRead()
        {
            string folder = Directory.CreateDirectory(Path.Combine(location, "GoogleAnalytics4")).FullName;
            foreach (string[] table in new[] { new[] { "Accounts", "AccountsList", "name", "deleted\" xs:type=\"boolean" }, new[] { "Properties", "PropertiesList", "Id", "parent" } })
            {
                File.WriteAllText(Path.Combine(folder, table[0] + ".rsd"), "<api:script><api:info><attr name=\"" + table[2] + "\" key=\"true\" /><attr name=\"" + table[3] + "\" />"
                    + "<attr name=\"displayName\" /></api:info><api:set attr=\"service\" value=\"Management\" /><api:script method=\"GET\"><api:set attr=\"operation\" "
                    + "value=\"googleanalytics" + table[1] + "\" /><api:call op=\"googleanalyticsadoGetAnalyticsData\" output=\"out\"><api:push item=\"out\"/></api:call></api:script></api:script>");
            }
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1"))
            {
                Func<string, List<object[]>> accounts = sql =>
                {
                    service.Answer(200, "{\"accounts\":[{\"name\":\"accounts/1\"},{\"name\":\"accounts/2\",\"deleted\":true}],\"nextPageToken\":\"t2\"}")
                        .Answer(200, "{\"accounts\":[{\"name\":\"accounts/3\"},{\"name\":\"accounts/4\",\"deleted\":true}]}");
                    return Run(connection, sql);
                };

                Assert.Equal(new[] { new object[] { "accounts/2" }, new object[] { "accounts/4" } }, accounts("SELECT name FROM Accounts WHERE deleted = true"));
                Assert.Equal(3, accounts("SELECT name FROM Accounts WHERE name <> 'accounts/2'").Count);
                Assert.Equal(new[] { new object[] { "accounts/1" }, new object[] { "accounts/3" } }, accounts("SELECT name FROM Accounts WHERE deleted = false"));
                Assert.Equal("GET /v1alpha/accounts?pageSize=200&pageToken=t2 Bearer tok1", service.Requests[service.Requests.Count - 1]);
                service.Answer(200, "{\"accounts\":[{\"name\":\"accounts/1\"},{\"name\":\"accounts/2\"}]}")
                    .Answer(200, "{\"properties\":[{\"name\":\"properties/11\",\"parent\":\"accounts/1\",\"displayName\":\"P11\"}]}")
                    .Answer(200, "{\"properties\":[{\"name\":\"properties/21\",\"parent\":\"accounts/2\",\"displayName\":\"P21\"}],\"nextPageToken\":\"n2\"}")
                    .Answer(200, "{\"properties\":[{\"name\":\"properties/22\",\"parent\":\"accounts/2\",\"displayName\":\"P22\"}]}");
                Assert.Equal(new[] { new object[] { "22", "P22" }, new object[] { "21", "P21" } },
                    Run(connection, "SELECT Id, displayName FROM Properties WHERE parent <> 'accounts/1' OR Id IN ('11') AND displayName = 'none' ORDER BY 2 DESC"));
                Assert.Equal("GET /v1alpha/properties?filter=parent:accounts/2&pageSize=200&pageToken=n2 Bearer tok1", service.Requests[service.Requests.Count - 1]);
                // An id the service does not find (404) gives no row.
                service.Answer(200, "{\"name\":\"properties/11\",\"parent\":\"accounts/1\",\"displayName\":\"P11\"}")
                    .Answer(404, "{\"error\":{\"code\":404,\"message\":\"Requested entity was not found.\",\"status\":\"NOT_FOUND\"}}");
                Assert.Equal(new[] { new object[] { "11", "P11" } }, Run(connection, "SELECT Id, displayName FROM Properties WHERE Id IN ('11', '99')"));
            }
        }

        [Fact]
        public void TheServicesErrorMessageIsTheQuerysError()
        {
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1;PropertyId=123"))
            {
                service.Answer(200, Metadata).Answer(403, "{\"error\":{\"code\":403,\"message\":\"User does not have sufficient permissions for this property.\",\"status\":\"PERMISSION_DENIED\"}}");
                Run(connection, "EXEC CreateSchema @TableName = 'Visits', @Dimensions = 'country', @Metrics = 'activeUsers'");

                Exception error = Assert.ThrowsAny<Exception>(() => Run(connection, "SELECT country, activeUsers FROM Visits"));

                Assert.Equal("User does not have sufficient permissions for this property.", error.Message);
            }
        }

        [Fact]
        public void SortingByADimensionAndAMetricIsRefusedBeforeAnyReportRequest()
        {
            using (AnalyticsService service = new AnalyticsService())
            using (GoogleAnalyticsConnection connection = Open("OAuthAccessToken=tok1;PropertyId=123"))
            {
                service.Answer(200, Metadata);
                Run(connection, "EXEC CreateSchema @TableName = 'Visits', @Dimensions = 'country', @Metrics = 'activeUsers'");

                Exception error = Assert.ThrowsAny<Exception>(() => Run(connection, "SELECT country, activeUsers FROM Visits ORDER BY country, activeUsers"));

                Assert.Contains("ORDER BY both Dimension(s) and Metric(s) is not supported", error.Message);
                Assert.Single(service.Requests);
            }
        }

        [Fact]
        public void AQueryWithoutAnAccessTokenIsRefused()
        {
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(location, "GoogleAnalytics4")).FullName, "Visits.rsd"),
                "<api:script xmlns:api=\"http://apiscript.com/ns?v1\"><api:info title=\"Visits\">"
                + "<attr name=\"country\" xs:type=\"string\" other:dimension=\"true\" /><attr name=\"activeUsers\" xs:type=\"integer\" other:dimension=\"false\" />"
                + "</api:info><api:set attr=\"service\" value=\"Reporting\" /><api:script method=\"GET\"><api:set attr=\"operation\" value=\"googleanalyticsReportingList\" />"
                + "<api:call op=\"googleanalyticsadoGetAnalyticsData\" output=\"out\"><api:push item=\"out\"/></api:call></api:script></api:script>");
            using (GoogleAnalyticsConnection connection = Open("PropertyId=123"))
            {
                Exception error = Assert.ThrowsAny<Exception>(() => Run(connection, "SELECT country, activeUsers FROM Visits"));

                Assert.Equal("You must provide the OAuth access token. Refer to the help documentation to obtain the access token.", error.Message);
            }
        }

        [Fact]
        public void ThePublicConnectionDoesNotOpenWithoutALicence()
        {
            using (GoogleAnalyticsConnection connection = new GoogleAnalyticsConnection("OAuthAccessToken=tok1;RTK=ABC;OEMKey=XYZ"))
            {
                Exception error = Assert.ThrowsAny<DbException>(() => connection.Open());

                Assert.Contains("licence could not be validated", error.Message);
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }
    }
}
