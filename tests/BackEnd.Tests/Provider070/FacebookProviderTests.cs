using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using FacebookConnector;
using Xunit;

namespace BackEnd.Tests.Provider070
{
    /// <summary>
    /// The Facebook provider's statements through its data-access chain (ConnectorSetup.CreateDataAccess) against a
    /// local stand-in of the Graph API. The tests share the service's address, so they run one after another (one class).
    /// </summary>
    public class FacebookProviderTests
    {
        private static IDataAccess Chain(string connectionString)
        {
            return ConnectorSetup.CreateDataAccess(new ApiConnection(connectionString), DataAccessOptions.None);
        }

        private static List<object[]> Run(IDataAccess chain, string sql)
        {
            IDataStatement statement = chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0));
            IResultSet result = chain.ExecuteQuery(statement, null, 0);
            List<object[]> rows = new List<object[]>();
            while (result.Next())
            {
                object[] row = new object[result.GetColumnCount()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = result.GetValue(i);
                }
                rows.Add(row);
            }
            return rows;
        }

        [Fact]
        public void SelectAsksTheGraphApiAndReadsTheDataIntoRows()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(200, "{\"data\":[{\"permission\":\"public_profile\",\"status\":\"granted\"},{\"permission\":\"email\",\"status\":\"declined\"}]}");
                IDataAccess chain = Chain("OAuthAccessToken=t0k;Version=11.0;UseAppsecretProof=false");
                List<object[]> rows = Run(chain, "SELECT PermissionName, Status FROM Permissions");

                Assert.Equal("GET /v11.0/me/permissions?&limit=50&access_token=t0k", Assert.Single(service.Requests));
                Assert.Equal(new object[] { "public_profile", "granted" }, rows[0]);
                Assert.Equal(new object[] { "email", "declined" }, rows[1]);

                Assert.Contains(chain.GetTables(null, null, null, null), table => table.GetTableName() == "Posts");
                Assert.True(Array.Exists(chain.GetColumns(null, null, "Permissions", null), column => column.GetColumnName() == "PermissionName" && column.GetIsKey()));
            }
        }

        [Fact]
        public void SelectFollowsThePagesAndAppliesTheWholeStatementToTheRows()
        {
            using (GraphService service = new GraphService())
            {
                string first = "{\"data\":[{\"id\":\"1_1\",\"message\":\"Live jazz this Friday\",\"created_time\":\"2020-05-01T10:00:00+0000\",\"likes\":{\"summary\":{\"total_count\":12}}},"
                    + "{\"id\":\"1_3\",\"message\":\"Boat trip\",\"created_time\":\"2021-05-01T10:00:00+0000\"}],\"paging\":{\"next\":\"https://graph.facebook.com/v11.0/p1/posts?after=2\"}}";
                string second = "{\"data\":[{\"id\":\"1_2\",\"message\":\"Oatmeal recipe\",\"created_time\":\"2022-05-01T10:00:00+0000\",\"likes\":{\"summary\":{\"total_count\":3}}}]}";
                for (int i = 0; i < 5; i++)
                {
                    service.Answer(200, first).Answer(200, second);
                }
                IDataAccess chain = Chain("OAuthAccessToken=t0k;Version=11.0;UseAppsecretProof=false");

                Assert.Equal("1_1", Assert.Single(Run(chain, "SELECT ID FROM Posts WHERE Target = 'p1' AND Message = 'Live jazz this Friday'"))[0]);
                Assert.Equal(new[] { "GET /v11.0/p1/posts?&limit=100&fields=id%2Cmessage&access_token=t0k", "GET /v11.0/p1/posts?after=2&access_token=t0k" }, service.Requests);
                Assert.Equal(new[] { "1_3", "1_2" }, Run(chain, "SELECT ID FROM Posts WHERE Target = 'p1' AND Message LIKE '%oat%'").ConvertAll(row => row[0]));
                List<object[]> ordered = Run(chain, "SELECT ID, CreatedTime, LikesCount FROM Posts WHERE Target = 'p1' ORDER BY ID DESC");
                Assert.Equal(new object[] { "1_3", new DateTime(2021, 5, 1, 10, 0, 0), null }, ordered[0]);
                Assert.Equal(new object[] { "1_2", new DateTime(2022, 5, 1, 10, 0, 0), 3 }, ordered[1]);
                Assert.Equal("1_1", ordered[2][0]);
                Assert.Equal(3, Assert.Single(Run(chain, "SELECT COUNT(*) FROM Posts WHERE Target = 'p1'"))[0]);
                Assert.Contains("[Nope]", Assert.ThrowsAny<Exception>(() => Run(chain, "SELECT Nope FROM Posts WHERE Target = 'p1'")).Message);
                Assert.Contains("Target", Assert.ThrowsAny<Exception>(() => Run(chain, "SELECT ID FROM Posts WHERE Target = 'p1' OR Target = 'p2'")).Message);
                Assert.Equal(10, service.Requests.Count);

                service.Answer(200, "{\"data\":[{\"name\":\"page_fans\",\"period\":\"day\",\"values\":[{\"value\":10,\"end_time\":\"2020-01-02T08:00:00+0000\"},{\"value\":12,\"end_time\":\"2020-01-03T08:00:00+0000\"},{\"value\":15,\"end_time\":\"2020-01-04T08:00:00+0000\"}]}]}");
                Assert.Equal(new[] { 12L, 15L }, Run(chain, "SELECT Value FROM SimpleInsights WHERE Target = 'p1' AND InsightName = 'PAGE_FANS' AND Period = 'day' AND Value > 10").ConvertAll(row => (long)row[0]));
                service.Answer(200, "{\"data\":[{\"name\":\"page_fans\",\"period\":\"day\",\"values\":[{\"value\":10,\"end_time\":\"2020-01-02T08:00:00+0000\"},{\"value\":12,\"end_time\":\"2020-01-03T08:00:00+0000\"}]}]}");
                Assert.Equal(new object[] { new DateTime(2020, 1, 2), 12L }, Assert.Single(Run(chain, "SELECT EndTime, Value FROM SimpleInsights WHERE Target = 'p1' AND InsightName = 'PAGE_FANS' AND Period = 'day' AND Value = 12")));
            }
        }

        [Fact]
        public void InsightsReadEachPeriodOfAnInAndTakeTheSettingsOfTheirTablesScript()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(200, "{\"data\":[{\"name\":\"page_fans\",\"period\":\"day\",\"values\":[{\"value\":10,\"end_time\":\"2020-01-02T08:00:00+0000\"}]}]}")
                    .Answer(200, "{\"data\":[{\"name\":\"page_fans\",\"period\":\"week\",\"values\":[{\"value\":70,\"end_time\":\"2020-01-02T08:00:00+0000\"}]}]}")
                    .Answer(200, "{\"data\":[{\"name\":\"total_video_views\",\"period\":\"lifetime\",\"values\":[{\"value\":500}]}]}");
                IDataAccess chain = Chain("OAuthAccessToken=t0k;Version=11.0;UseAppsecretProof=false");
                string dates = " AND FromDateTime = '2020-01-01' AND ToDateTime = '2020-01-03'";

                List<object[]> rows = Run(chain, "SELECT Period, Value FROM SimpleInsights WHERE Target = 'p1' AND InsightName = 'PAGE_FANS' AND Period IN ('day', 'week')" + dates);
                Assert.Equal(new[] { new object[] { "day", 10L }, new object[] { "week", 70L } }, rows);
                Assert.Equal(500L, Assert.Single(Run(chain, "SELECT Value FROM SimpleVideoInsights WHERE Target = 'v1' AND InsightName = 'TOTAL_VIDEO_VIEWS'" + dates))[0]);
                Assert.Equal(new[] { "GET /v11.0/p1/insights/?metric=page_fans&period=day&since=1577836800&until=1578009600&access_token=t0k",
                    "GET /v11.0/p1/insights/?metric=page_fans&period=week&since=1577836800&until=1578009600&access_token=t0k",
                    "GET /v11.0/v1/video_insights/?metric=total_video_views&period=lifetime&since=1577836800&until=1578009600&access_token=t0k" }, service.Requests);
            }
        }

        [Fact]
        public void SelectGivesEachRowOfAListItsAggregatesAndReadsARepeatedTargetOnce()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(200, "{\"data\":[{\"id\":\"1_1\",\"message_tags\":[{\"id\":\"77\",\"name\":\"Bo\"}]},{\"id\":\"1_2\"}]}");
                List<object[]> rows = Run(Chain("OAuthAccessToken=t0k;Version=11.0;UseAppsecretProof=false"), "SELECT ID, MessageTags FROM Posts WHERE Target IN ('p1', 'p1') AND MessageTags LIKE '%Bo%'");

                Assert.Equal(new object[] { "1_1", "[{\"id\":\"77\",\"name\":\"Bo\"}]" }, Assert.Single(rows));
                Assert.Equal("GET /v11.0/p1/posts?&limit=100&fields=id%2Cmessage_tags&access_token=t0k", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void AnAppSecretAddsTheProofOfTheTokenToTheRequest()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(200, "{\"data\":[]}");
                Run(Chain("OAuthAccessToken=t0k;OAuthClientSecret=s3cr3t;Version=11.0"), "SELECT PermissionName FROM Permissions");

                string proof;
                using (System.Security.Cryptography.HMACSHA256 hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes("s3cr3t")))
                {
                    proof = BitConverter.ToString(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes("t0k"))).Replace("-", "").ToLowerInvariant();
                }
                Assert.EndsWith("&access_token=t0k&appsecret_proof=" + proof, Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void InsertPostsTheWritableColumnsToTheTargetsEdge()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(200, "{\"id\":\"1_2\"}");
                List<object[]> rows = Run(Chain("OAuthAccessToken=t0k;Version=11.0;UseAppsecretProof=false"), "INSERT INTO Posts (Target, Message) VALUES ('me', 'hi there')");

                Assert.Equal("POST /v11.0/me/feed/?&access_token=t0k message=hi%20there", Assert.Single(service.Requests));
                Assert.Equal("1_2", Assert.Single(rows)[0]);
            }
        }

        [Fact]
        public void InsertPostsToTheStatementsTargetAndDeleteCountsTheRowItRemoved()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(200, "{\"id\":\"4410_7\"}").Answer(200, "{\"success\":true}");
                IDataAccess chain = Chain("OAuthAccessToken=t0k;Version=11.0;UseAppsecretProof=false");
                List<object[]> rows = Run(chain, "INSERT INTO Posts (Target, Message) VALUES ('4410', 'hi')");
                IResultSet deleted = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse("DELETE FROM Posts WHERE ID = '4410_7'"), 0)), null, 0);

                Assert.Equal(new[] { "POST /v11.0/4410/feed/?&access_token=t0k message=hi", "DELETE /v11.0/4410_7?access_token=t0k" }, service.Requests);
                Assert.Equal("4410_7", Assert.Single(rows)[0]);
                Assert.Equal(1, deleted.GetRowsAffected());
            }
        }

        [Fact]
        public void DeleteTakesThePostOnlyFromIdsThatAgreeAndChecksTheRestOnThePostsReadFirst()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(200, "{\"data\":[{\"id\":\"4410_1\"}]}").Answer(200, "{\"data\":[{\"id\":\"4410_1\"}]}").Answer(200, "{\"success\":true}");
                IDataAccess chain = Chain("OAuthAccessToken=t0k;Version=11.0;UseAppsecretProof=false");
                Func<string, int> affected = sql => chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0).GetRowsAffected();

                Assert.Equal(0, affected("DELETE FROM Posts WHERE ID = '5520_2' AND Target = '4410'"));
                Assert.Equal(0, affected("DELETE FROM Posts WHERE ID = '4410_1' AND ID = '4410_2'"));
                Assert.Equal(1, affected("DELETE FROM Posts WHERE ID = '4410_1' AND Target = '4410'"));
                Assert.Contains("ID =", Assert.ThrowsAny<Exception>(() => Run(chain, "DELETE FROM Posts WHERE ID = '4410_1' OR ID = '4410_2'")).Message);
                Assert.Contains("not allow", Assert.ThrowsAny<Exception>(() => Run(chain, "UPDATE Posts SET Message = 'x' WHERE ID = '4410_1' AND Message = 'hi'")).Message);
                Assert.Equal(new[] { "GET /v11.0/4410/posts?&limit=100&fields=id&access_token=t0k", "GET /v11.0/4410/posts?&limit=100&fields=id&access_token=t0k",
                    "DELETE /v11.0/4410_1?access_token=t0k" }, service.Requests);
            }
        }

        [Fact]
        public void SelectAsksForFromAsAGraphFieldReadsEachIdOfAnInAndTakesAnInput()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(200, "{\"id\":\"4410_3\",\"from\":{\"id\":\"4410\",\"name\":\"Jazz Bar\"}}").Answer(200, "{\"id\":\"5520_1\",\"from\":{\"id\":\"5520\",\"name\":\"Cafe\"}}")
                    .Answer(200, "{\"data\":[{\"id\":\"5520_2\"}]}");
                IDataAccess chain = Chain("OAuthAccessToken=t0k;Version=11.0;UseAppsecretProof=false");

                Assert.Equal(new[] { "Jazz Bar", "Cafe" }, Run(chain, "SELECT ID, FromName FROM Posts WHERE ID = '4410_3' OR ID IN ('5520_1')").ConvertAll(row => row[1]));
                Assert.Equal("5520_2", Assert.Single(Run(chain, "SELECT ID FROM Posts WHERE TaggedUser = '77'"))[0]);
                Assert.Equal(new[] { "GET /v11.0/4410_3/?fields=id%2Cfrom%7Bname%7D&access_token=t0k", "GET /v11.0/5520_1/?fields=id%2Cfrom%7Bname%7D&access_token=t0k",
                    "GET /v11.0/77/tagged?&limit=50&fields=id&access_token=t0k" }, service.Requests);
            }
        }

        private sealed class UsageRequest : IQueryRequest
        {
            public void Yh(SelectRequest request)
            {
                request.Bl("x-ad-account-usage", "0.99");
                request.fg();
            }
        }

        [Fact]
        public void AUsageAboveTheThrottlePercentMakesEachFurtherRequestWait()
        {
            FacebookQuery query = new FacebookQuery();
            query.Configure(new ConnectionAccess(new DataRow(), new Dictionary<string, object> { ["connection"] = new ApiConnection("OAuthAccessToken=busy;ThrottleSeconds=2") }, null), false);
            query.ExecuteWithThrottle(new UsageRequest(), new DataRow(), query, "x-ad-account-usage");
            query.ExecuteWithThrottle(new UsageRequest(), new DataRow(), query, "x-ad-account-usage");
            DateTime start = DateTime.UtcNow;
            query.ExecuteWithThrottle(new UsageRequest(), new DataRow(), query, "x-ad-account-usage");

            Assert.True(DateTime.UtcNow - start > TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void AnErrorAnswerGivesTheGraphApiMessage()
        {
            using (GraphService service = new GraphService())
            {
                service.Answer(400, "{\"error\":{\"message\":\"Invalid OAuth access token.\",\"type\":\"OAuthException\",\"code\":190}}");
                Exception error = Assert.ThrowsAny<Exception>(() => Run(Chain("OAuthAccessToken=bad;UseAppsecretProof=false"), "SELECT PermissionName FROM Permissions"));

                Assert.Contains("Invalid OAuth access token.", error.Message);
            }
        }

        [Fact]
        public void DeleteWithoutAnAccessTokenIsRefusedBeforeAnyRequest()
        {
            using (GraphService service = new GraphService())
            {
                Exception error = Assert.ThrowsAny<Exception>(() => Run(Chain("Version=11.0"), "DELETE FROM Posts WHERE ID = '10_20'"));

                Assert.Equal("The [AccessToken] must be specified to execute a DELETE operation.", error.Message);
                Assert.Empty(service.Requests);
            }
        }
    }
}
