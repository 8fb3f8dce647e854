using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BackEnd.Tests.Providers;
using EvdeFen.Sql;
using rto220B;
using Xunit;

namespace BackEnd.Tests.Provider100
{
    /// <summary>
    /// The Twitter provider (100) through its data connection's data-access chain (ProviderRegistry.H) against a local HTTP server
    /// that answers as the Twitter API would, from the data below: the API's addresses (fixed in the operations) are
    /// sent there (under /host/...) through WebRequest prefixes. The tests share those prefixes, so they stay in one
    /// class. Each test signs with its own access token, since the provider keeps the rate limits per token.
    /// </summary>
    public class TwitterProviderTests : IDisposable
    {
        private const string Api = "/api.twitter.com/1.1/";
        private const string Credentials = "OAuthClientId=ck;OAuthClientSecret=cs;OAuthAccessTokenSecret=ts;OAuthAccessToken=";
        private static string serverUrl;
        private readonly Dictionary<string, Queue<LocalHttpServer.Reply>> answers = new Dictionary<string, Queue<LocalHttpServer.Reply>>();
        private readonly LocalHttpServer server;

        static TwitterProviderTests()
        {
            foreach (string prefix in new[] { "https://api.twitter.com/", "https://stream.twitter.com/" })
            {
                WebRequest.RegisterPrefix(prefix, new ToLocalServer());
            }
        }

        public TwitterProviderTests()
        {
            server = new LocalHttpServer(r =>
            {
                lock (answers)
                {
                    return answers.TryGetValue(r.Method + " " + r.PathAndQuery, out Queue<LocalHttpServer.Reply> replies)
                        ? (replies.Count > 1 ? replies.Dequeue() : replies.Peek())
                        : new LocalHttpServer.Reply { Status = 404, ContentType = "application/json", Body = "{\"errors\":[{\"code\":34,\"message\":\"Sorry, that page does not exist.\"}]}" };
                }
            });
            serverUrl = server.BaseUrl;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>Adds an answer to a request (JSON; a status and headers as name, value pairs after it).</summary>
        private void Answer(string request, string json, int status = 200, params string[] headers)
        {
            LocalHttpServer.Reply reply = new LocalHttpServer.Reply { Status = status, ContentType = "application/json;charset=utf-8", Body = json };
            for (int i = 0; i + 1 < headers.Length; i += 2)
            {
                reply.Headers[headers[i]] = headers[i + 1];
            }
            if (!answers.ContainsKey(request))
            {
                answers[request] = new Queue<LocalHttpServer.Reply>();
            }
            answers[request].Enqueue(reply);
        }

        private static IDataAccess Chain(string connection)
        {
            return ProviderRegistry.H(new TwitterDataConnection(connection), DataAccessOptions.EnhancedQuery);
        }

        private static IResultSet Execute(string connection, string sql)
        {
            IDataAccess chain = Chain(connection);
            return chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
        }

        private static List<string> Run(string connection, string sql)
        {
            IResultSet result = Execute(connection, sql);
            List<string> rows = new List<string>();
            while (result.Next())
            {
                List<string> values = new List<string>();
                for (int i = 0; i < result.GetColumnCount(); i++)
                {
                    object value = result.GetValue(i);
                    values.Add(value is DateTime ? ((DateTime)value).ToString("o") : Convert.ToString(value));
                }
                rows.Add(string.Join("|", values));
            }
            return rows;
        }

        private List<string> Requests()
        {
            lock (server.Requests)
            {
                return server.Requests.ConvertAll(r => r.Method + " " + r.PathAndQuery);
            }
        }

        [Fact]
        public void TweetsAreSearchedPageByPageWithSignedRequests()
        {
            const string Search = "GET " + Api + "search/tweets.json?q=cats&show_user=false&result_type=mixed&tweet_mode=extended&count=100";
            const string Next = "GET " + Api + "search/tweets.json?q=cats&max_id=1000&show_user=false&result_type=mixed&tweet_mode=extended&count=100";
            Answer(Search, "{\"statuses\":[{\"id\":1002,\"id_str\":\"1002\",\"full_text\":\"Cat one\",\"created_at\":\"Wed Oct 10 20:19:24 +0000 2018\",\"user\":{\"id\":7,\"screen_name\":\"kit\"}},"
                + "{\"id\":1001,\"id_str\":\"1001\",\"full_text\":\"Cat two\",\"created_at\":\"Wed Oct 10 20:19:20 +0000 2018\",\"user\":{\"id\":8,\"screen_name\":\"tom\"}}]}");
            Answer(Next, "{\"statuses\":[]}");

            List<string> rows = Run(Credentials + "t1", "SELECT ID, Text, Created_At, From_User_Screen_Name FROM Tweets WHERE SearchTerms = 'cats'");

            Assert.Equal(new[] { "1002|Cat one|2018-10-10T20:19:24.0000000Z|kit", "1001|Cat two|2018-10-10T20:19:20.0000000Z|tom" }, rows);
            Assert.Equal(new[] { Search, Next }, Requests());
            string authorization = server.Requests[0].Headers["Authorization"];
            Assert.StartsWith("OAuth ", authorization);
            Assert.Contains("oauth_consumer_key=\"ck\"", authorization);
            Assert.Contains("oauth_token=\"t1\"", authorization);
            Assert.Contains("oauth_signature=\"", authorization);
        }

        [Fact]
        public void TablesColumnsAndProceduresComeFromTheScriptsAndTheConnectionTestReadsTheHomeTimeline()
        {
            Answer("GET " + Api + "statuses/home_timeline.json?tweet_mode=extended&count=200", "[]");
            IDataAccess chain = Chain(Credentials + "t2");

            Assert.Contains(chain.GetTables(null, null, null, null), t => t.GetTableName() == "Tweets" && t.GetTableType() == "TABLE");
            Assert.Contains(chain.GetTables(null, null, null, null), t => t.GetTableName() == "Trends" && t.GetTableType() == "VIEW");
            ColumnInfo[] columns = chain.GetColumns(null, null, "Tweets", null);
            Assert.Contains(columns, c => c.GetColumnName() == "ID" && c.GetIsKey());
            Assert.Contains(columns, c => c.GetColumnName() == "Created_At" && c.GetDataType() == (int)System.Data.DbType.DateTime);
            Assert.Contains(chain.GetProcedures(null, null, null), p => p.GetProcedureName() == "GetRemainingRequests");

            chain.TestConnection();
            Assert.Equal(new[] { "GET " + Api + "statuses/home_timeline.json?tweet_mode=extended&count=200" }, Requests());
        }

        [Fact]
        public void ATweetIsPostedAsAFormAndDeletedById()
        {
            Answer("POST " + Api + "statuses/update.json", "{\"id\":55,\"id_str\":\"55\",\"full_text\":\"Hello, world!\"}");
            Answer("POST " + Api + "statuses/destroy/55.json", "{\"id\":55,\"id_str\":\"55\"}");
            Answer("GET " + Api + "statuses/show/55.json?trim_user=false&include_entities=false&tweet_mode=extended", Tweet(55, "Hello, world!", "Fri Jun 05 10:00:00 +0000 2020", 0));

            Assert.Equal(1, Execute(Credentials + "t3", "INSERT INTO Tweets (Text) VALUES ('Hello, world!')").GetRowsAffected());
            Assert.Equal(1, Execute(Credentials + "t3", "DELETE FROM Tweets WHERE ID = '55'").GetRowsAffected());

            Assert.Equal(new[] { "POST " + Api + "statuses/update.json", "GET " + Api + "statuses/show/55.json?trim_user=false&include_entities=false&tweet_mode=extended", "POST " + Api + "statuses/destroy/55.json" }, Requests());
            Assert.Equal("status=Hello%2C%20world%21", server.Requests[0].Body);
            Assert.Equal("application/x-www-form-urlencoded", server.Requests[0].ContentType);
            Assert.Equal("id=55", server.Requests[2].Body);
        }

        [Fact]
        public void TheRateLimitProcedureReadsTheLimitsOfEachResource()
        {
            Answer("GET " + Api + "application/rate_limit_status.json?resources=search",
                "{\"resources\":{\"search\":{\"/search/tweets\":{\"limit\":180,\"remaining\":179,\"reset\":1403602426}}}}");

            IResultSet result = Execute(Credentials + "t4", "EXEC GetRemainingRequests @Resources = 'search'");

            Assert.True(result.Next());
            Assert.Equal(new object[] { "179", "1403602426", "180", "/search/tweets" }, new[] { result.GetValue(0), result.GetValue(2), result.GetValue(3), result.GetValue(4) });
            Assert.False(result.Next());
        }

        [Fact]
        public void TheAccessTokenIsExchangedForTheVerifierAndTheBrowserSignInIsRefused()
        {
            Answer("POST /api.twitter.com/oauth/access_token", "oauth_token=at&oauth_token_secret=as&screen_name=kit");

            List<string> rows = Run("OAuthClientId=ck;OAuthClientSecret=cs", "EXEC GetOAuthAccessToken @AuthMode = 'WEB', @AuthToken = 'rt', @AuthKey = 'rs', @Verifier = 'v9'");

            Assert.Equal(new[] { "at|as|-1" }, rows);
            string authorization = server.Requests[0].Headers["Authorization"];
            Assert.Contains("oauth_token=\"rt\"", authorization);
            Assert.Contains("oauth_verifier=\"v9\"", authorization);
            Assert.StartsWith("The OAuth sign-in in a browser is not available here",
                Assert.ThrowsAny<Exception>(() => Run("OAuthClientId=ck;OAuthClientSecret=cs", "EXEC GetOAuthAccessToken")).Message);
            Assert.Single(server.Requests);
        }

        [Fact]
        public void StatementsTheProviderCannotTakeAreRefusedBeforeAnyRequest()
        {
            Assert.Equal("Authentication is required in all requests to Twitter. Please set the OAuth connection properties.",
                Assert.ThrowsAny<Exception>(() => Run("OAuthClientId=ck", "SELECT ID FROM Tweets")).Message);
            Assert.Equal("The table [Nope] does not exist.", Assert.ThrowsAny<Exception>(() => Run(Credentials + "t5", "SELECT * FROM Nope")).Message);
            Assert.Equal("Updates cannot be performed on tweets.",
                Assert.ThrowsAny<Exception>(() => Run(Credentials + "t5", "UPDATE Tweets SET Text = 'x' WHERE ID = '1'")).Message);
            Assert.Equal("Invalid use of AND operator.  An AND cannot be performed on the same column using the specified operators: ID AND ID",
                Assert.ThrowsAny<Exception>(() => Run(Credentials + "t5", "SELECT ID FROM Tweets WHERE ID = '5' AND ID > '3'")).Message);
            Assert.Equal("The column [Track] takes only =.", Assert.ThrowsAny<Exception>(() => Run(Credentials + "t5", "SELECT ID FROM TweetStream WHERE Track = 'a' OR Track = 'b'")).Message);
            Assert.Equal("A DELETE changes only the authenticated account's own rows; the column [Following_Screen_Name] names another user's.",
                Assert.ThrowsAny<Exception>(() => Run(Credentials + "t5", "DELETE FROM Following WHERE Following_Screen_Name = 'mkeel'")).Message);
            Assert.Equal("Only JPG, PNG, GIF, WEBP, MP4 format are supported!",
                Assert.ThrowsAny<Exception>(() => Run(Credentials + "t5", "INSERT INTO Tweets (Text, MediaFilePath) VALUES ('x', 'notes.txt')")).Message);
            Assert.Empty(server.Requests);
            Assert.Null(Tdx.w("SNO"));
        }

        [Fact]
        public void ARequestTooManyIsSentAgainOnceAndAnEndpointAtItsLimitIsNotAskedAgain()
        {
            const string Home = "GET " + Api + "statuses/home_timeline.json?tweet_mode=extended&count=200";
            string reset = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds().ToString();
            Answer(Home, "{\"errors\":[{\"code\":88,\"message\":\"Rate limit exceeded\"}]}", 429);
            Answer(Home, "[{\"id\":9,\"id_str\":\"9\",\"full_text\":\"Last\"}]", 200, "x-rate-limit-limit", "15", "x-rate-limit-remaining", "0", "x-rate-limit-reset", reset);

            Exception error = Assert.ThrowsAny<Exception>(() => Run(Credentials + "t6", "SELECT ID, Text FROM Tweets"));

            Assert.StartsWith("The request limit of [15] has been reached for endpoint [https://api.twitter.com/1.1/statuses/home_timeline.json].", error.Message);
            Assert.Equal(new[] { Home, Home }, Requests());
        }

        [Fact]
        public void TheStreamIsReadUntilItsLimit()
        {
            Answer("GET /stream.twitter.com/1.1/statuses/sample.json", "{\"id\":1,\"text\":\"one\"}\r\n{\"id\":2,\"text\":\"two\"}\r\n{\"id\":3,\"text\":\"three\"}\r\n");

            Assert.Equal(new[] { "1|one", "2|two" }, Run(Credentials + "t7", "SELECT ID, Text FROM TweetStream LIMIT 2"));
        }

        private const string Home = "GET " + Api + "statuses/home_timeline.json?";

        /// <summary>Five tweets of the home timeline on two pages (and the last, empty one); 7706 and 7705 have more than two likes.</summary>
        private void AnswerHomeTimeline()
        {
            Answer(Home + "tweet_mode=extended&count=200", "[" + Tweet(7707, "seven", "Wed Oct 10 20:19:24 +0000 2018", 1) + "," + Tweet(7706, "six", "Sat Jan 04 10:00:00 +0000 2020", 5) + "," + Tweet(7705, "five", "Mon Mar 02 10:00:00 +0000 2020", 3) + "]");
            Answer(Home + "max_id=7704&tweet_mode=extended&count=200", "[" + Tweet(7704, "four", "Tue Dec 31 10:00:00 +0000 2019", 0) + "," + Tweet(7703, "three", "Fri Jun 05 10:00:00 +0000 2020", 2) + "]");
            Answer(Home + "max_id=7702&tweet_mode=extended&count=200", "[]");
        }

        private static string Tweet(int id, string text, string created, int likes)
        {
            return "{\"id\":" + id + ",\"id_str\":\"" + id + "\",\"full_text\":\"" + text + "\",\"created_at\":\"" + created + "\",\"favorite_count\":" + likes + "}";
        }

        [Fact]
        public void KeysAndInputsUnderOrAndInAreReadInTurnAndTheRowsPassTheEngineRowFilter()
        {
            AnswerHomeTimeline();
            foreach (int id in new[] { 7706, 7707 })
            {
                Answer("GET " + Api + "statuses/show/" + id + ".json?trim_user=false&include_entities=false&tweet_mode=extended", Tweet(id, "t" + id, "Fri Jun 05 10:00:00 +0000 2020", 2));
            }
            foreach (string term in new[] { "cats|1001", "dogs|2001" })
            {
                string[] parts = term.Split('|');
                Answer("GET " + Api + "search/tweets.json?q=" + parts[0] + "&show_user=false&result_type=mixed&tweet_mode=extended&count=100", "{\"statuses\":[" + Tweet(int.Parse(parts[1]), parts[0], "Fri Jun 05 10:00:00 +0000 2020", 2) + "]}");
                Answer("GET " + Api + "search/tweets.json?q=" + parts[0] + "&max_id=" + (int.Parse(parts[1]) - 1) + "&show_user=false&result_type=mixed&tweet_mode=extended&count=100", "{\"statuses\":[]}");
            }
            Answer("GET " + Api + "friends/ids.json?count=5000&cursor=-1", "{\"ids\":[11,12,13],\"next_cursor\":0}");
            Answer("GET " + Api + "users/lookup.json?user_id=11,12,13", "[{\"id\":11,\"name\":\"A\",\"followers_count\":3},{\"id\":12,\"name\":\"B\",\"followers_count\":1},{\"id\":13,\"name\":\"C\",\"followers_count\":2}]");
            const string Credential = Credentials + "t8";

            Assert.Equal(new[] { "7706", "7707" }, Run(Credential, "SELECT ID FROM Tweets WHERE ID = '7706' OR ID = '7707'"));
            Assert.Equal(new[] { "7706", "7707" }, Run(Credential, "SELECT ID FROM Tweets WHERE ID IN ('7706', '7707')"));
            Assert.Equal(new[] { "7706" }, Run(Credential, "SELECT ID FROM Tweets WHERE ID IN ('7706', '9999')"));
            Assert.Equal(new[] { "1001|cats", "2001|dogs" }, Run(Credential, "SELECT ID, Text FROM Tweets WHERE SearchTerms IN ('cats', 'dogs')"));
            Assert.Equal(new[] { "7707", "7706" }, Run(Credential, "SELECT ID FROM Tweets WHERE ID >= 7706"));
            Assert.Equal(new[] { "7706|5", "7705|3", "7703|2" }, Run(Credential, "SELECT ID, Favorite_Count AS Likes FROM Tweets WHERE Created_At > '2020-01-01' ORDER BY Likes DESC"));
            Assert.Equal(new[] { "2" }, Run(Credential, "SELECT COUNT(*) FROM Tweets WHERE Favorite_Count > 2"));
            Assert.Equal(new[] { "5" }, Run(Credential, "SELECT COUNT(*) FROM Tweets LIMIT 1"));
            Assert.Equal("The column [Nope] does not exist.", Assert.ThrowsAny<Exception>(() => Run(Credential, "SELECT ID FROM Tweets WHERE Nope = 1")).Message);
            Assert.Equal(new[] { "13|C", "11|A" }, Run(Credential, "SELECT ID, Name FROM Following WHERE Followers_Count > 1 ORDER BY Followers_Count"));
        }

        [Fact]
        public void MentionsAndRetweetsAreReadPageByPage()
        {
            foreach (string timeline in new[] { "statuses/mentions_timeline.json?|include_entities=false&trim_user=false&tweet_mode=extended&count=200", "statuses/retweets_of_me.json?|trim_user=false&tweet_mode=extended&count=100" })
            {
                string[] parts = timeline.Split('|');
                Answer("GET " + Api + parts[0] + parts[1], "[" + Tweet(7707, "seven", "Wed Oct 10 20:19:24 +0000 2018", 1) + "]");
                Answer("GET " + Api + parts[0] + "max_id=7706&" + parts[1], "[" + Tweet(7704, "four", "Tue Dec 31 10:00:00 +0000 2019", 0) + "]");
                Answer("GET " + Api + parts[0] + "max_id=7703&" + parts[1], "[]");
            }

            Assert.Equal(new[] { "7707", "7704" }, Run(Credentials + "t12", "SELECT ID FROM Mentions"));
            Assert.Equal(new[] { "7707", "7704" }, Run(Credentials + "t12", "SELECT ID FROM Retweets"));
        }

        [Fact]
        public void ListMembersUnderInAreReadListByListAndTheDefaultListsRowsHoldItsId()
        {
            Answer("GET " + Api + "lists/members.json?list_id=77&cursor=-1", "{\"users\":[{\"id\":9001,\"id_str\":\"9001\"}],\"next_cursor\":0}");
            Answer("GET " + Api + "lists/members.json?list_id=78&cursor=-1", "{\"users\":[{\"id\":9004,\"id_str\":\"9004\"}],\"next_cursor\":0}");
            Answer("GET " + Api + "lists/members.json?list_id=2031945&cursor=-1", "{\"users\":[{\"id\":783214,\"id_str\":\"783214\"}],\"next_cursor\":0}");

            Assert.Equal(new[] { "9001|77", "9004|78" }, Run(Credentials + "t13", "SELECT ID, List_Id FROM ListMembers WHERE List_Id IN ('77', '78')"));
            Assert.Equal(new[] { "783214|2031945" }, Run(Credentials + "t13", "SELECT ID, List_Id FROM ListMembers"));
        }

        [Fact]
        public void TrendsNearCoordinatesHoldTheCoordinatesTheyWereLookedUpBy()
        {
            Answer("GET " + Api + "trends/closest.json?lat=51.5&long=-0.12", "[{\"country\":\"United Kingdom\",\"countryCode\":\"GB\",\"woeid\":44418}]");
            Answer("GET " + Api + "trends/place.json?id=44418", "[{\"trends\":[{\"name\":\"#tide\",\"query\":\"%23tide\"}],\"as_of\":\"2024-05-01T10:00:00Z\"}]");

            Assert.Equal(new[] { "#tide|44418|51.5|-0.12" }, Run(Credentials + "t14", "SELECT Topic, WoeId, Latitude, Longitude FROM Trends WHERE Latitude = '51.5' AND Longitude = '-0.12'"));
        }

        [Fact]
        public void ADeleteRemovesOnlyTheTweetsItsWholeWhereNames()
        {
            AnswerHomeTimeline();
            foreach (int id in new[] { 7703, 7706, 7707 })
            {
                Answer("GET " + Api + "statuses/show/" + id + ".json?trim_user=false&include_entities=false&tweet_mode=extended", Tweet(id, "three", "Fri Jun 05 10:00:00 +0000 2020", 2));
                Answer("POST " + Api + "statuses/destroy/" + id + ".json", Tweet(id, "gone", "Fri Jun 05 10:00:00 +0000 2020", 0));
            }
            const string Credential = Credentials + "t9";

            Assert.Equal(0, Execute(Credential, "DELETE FROM Tweets WHERE ID = '7703' AND Text = 'nope'").GetRowsAffected());
            Assert.Equal(2, Execute(Credential, "DELETE FROM Tweets WHERE ID = '7706' OR ID = '7707'").GetRowsAffected());
            Assert.Equal(1, Execute(Credential, "DELETE FROM Tweets WHERE Text = 'three'").GetRowsAffected());

            Assert.Equal(new[] { "POST " + Api + "statuses/destroy/7706.json", "POST " + Api + "statuses/destroy/7707.json", "POST " + Api + "statuses/destroy/7703.json" },
                Requests().FindAll(r => r.StartsWith("POST")));
        }

        [Fact]
        public void AFollowingDeleteUnfollowsAndCountsOnlyTheUsersTheAccountFollows()
        {
            Answer("GET " + Api + "friends/ids.json?count=5000&cursor=-1", "{\"ids\":[9001,9002],\"next_cursor\":0}");
            Answer("GET " + Api + "users/lookup.json?user_id=9001,9002", "[{\"id\":9001,\"id_str\":\"9001\",\"screen_name\":\"mkeel\"},{\"id\":9002,\"id_str\":\"9002\",\"screen_name\":\"quayside_ops\"}]");
            Answer("POST " + Api + "friendships/destroy.json", "{\"id\":9001,\"screen_name\":\"mkeel\"}");
            const string Credential = Credentials + "t15";

            Assert.Equal(0, Execute(Credential, "DELETE FROM Following WHERE ID = '9005'").GetRowsAffected());
            Assert.Equal(1, Execute(Credential, "DELETE FROM Following WHERE ID = '9005' OR ID = '9001'").GetRowsAffected());

            Assert.Equal("user_id=9001", server.Requests.FindAll(r => r.Method == "POST").Single().Body);
        }

        [Fact]
        public void ScreenNamesUnderInAreLookedUpInTurnAndFollowingListsTheAccountsOwnFriends()
        {
            foreach (string user in new[] { "9001|mkeel|Mara Keel", "9004|lhull|L Hull" })
            {
                string[] parts = user.Split('|');
                Answer("GET " + Api + "users/lookup.json?screen_name=" + parts[1] + "&include_entities=false", "[{\"id\":" + parts[0] + ",\"id_str\":\"" + parts[0] + "\",\"screen_name\":\"" + parts[1] + "\",\"name\":\"" + parts[2] + "\"}]");
            }
            foreach (string tweet in new[] { "8903|quayside_ops", "8901|tidewatch" })
            {
                string[] parts = tweet.Split('|');
                Answer("GET " + Api + "statuses/user_timeline.json?screen_name=" + parts[1] + "&tweet_mode=extended&count=200", "[{\"id\":" + parts[0] + ",\"id_str\":\"" + parts[0] + "\",\"user\":{\"screen_name\":\"" + parts[1] + "\"}}]");
                Answer("GET " + Api + "statuses/user_timeline.json?screen_name=" + parts[1] + "&max_id=" + (int.Parse(parts[0]) - 1) + "&tweet_mode=extended&count=200", "[]");
            }
            Answer("GET " + Api + "friends/ids.json?count=5000&cursor=-1", "{\"ids\":[9001,9002],\"next_cursor\":0}");
            Answer("GET " + Api + "users/lookup.json?user_id=9001,9002", "[{\"id\":9001,\"screen_name\":\"mkeel\"},{\"id\":9002,\"screen_name\":\"quayside_ops\"}]");
            Answer("POST " + Api + "friendships/destroy.json", "{\"id\":9001,\"screen_name\":\"mkeel\"}");
            const string Credential = Credentials + "t10";

            Assert.Equal(new[] { "9001|Mara Keel", "9004|L Hull" }, Run(Credential, "SELECT ID, Name FROM Users WHERE Screen_Name IN ('mkeel', 'nobody', 'lhull')"));
            Assert.Equal(new[] { "8903", "8901" }, Run(Credential, "SELECT ID FROM Tweets WHERE From_User_Screen_Name IN ('quayside_ops', 'tidewatch')"));
            Assert.Equal(1, Execute(Credential, "DELETE FROM Following WHERE ID = '9001' AND Screen_Name = 'mkeel'").GetRowsAffected());

            Assert.Equal("user_id=9001&screen_name=mkeel", server.Requests.Find(r => r.Method == "POST").Body);
            Assert.DoesNotContain(Requests(), r => r.Contains("screen_name=twitter") || r.Contains("home_timeline") || r.Contains("friends/ids.json?count=5000&screen_name"));
        }

        [Fact]
        public void AnOrAcrossKeyAndLookupColumnsReadsEachSidesRowsOnce()
        {
            foreach (string user in new[] { "9001|mkeel|Mara Keel", "9004|lhull|L Hull" })
            {
                string[] parts = user.Split('|');
                string json = "[{\"id\":" + parts[0] + ",\"id_str\":\"" + parts[0] + "\",\"screen_name\":\"" + parts[1] + "\",\"name\":\"" + parts[2] + "\"}]";
                Answer("GET " + Api + "users/lookup.json?screen_name=" + parts[1] + "&include_entities=false", json);
                Answer("GET " + Api + "users/lookup.json?user_id=" + parts[0] + "&include_entities=false", json);
            }
            Answer("GET " + Api + "statuses/user_timeline.json?screen_name=tidewatch&tweet_mode=extended&count=200", "[{\"id\":8901,\"id_str\":\"8901\",\"user\":{\"screen_name\":\"tidewatch\"}}]");
            Answer("GET " + Api + "statuses/user_timeline.json?screen_name=tidewatch&max_id=8900&tweet_mode=extended&count=200", "[]");
            Answer("GET " + Api + "statuses/show/8903.json?trim_user=false&include_entities=false&tweet_mode=extended", "{\"id\":8903,\"id_str\":\"8903\",\"user\":{\"screen_name\":\"quayside_ops\"}}");
            const string Credential = Credentials + "t11";

            Assert.Equal(new[] { "9001|Mara Keel", "9004|L Hull" }, Run(Credential, "SELECT ID, Name FROM Users WHERE Screen_Name = 'mkeel' OR ID = '9004'"));
            Assert.Equal(new[] { "9001|Mara Keel" }, Run(Credential, "SELECT ID, Name FROM Users WHERE Screen_Name = 'mkeel' OR ID = '9001'"));
            Assert.Equal(new[] { "8901|tidewatch", "8903|quayside_ops" }, Run(Credential, "SELECT ID, From_User_Screen_Name FROM Tweets WHERE From_User_Screen_Name = 'tidewatch' OR ID = '8903'"));
            Assert.StartsWith("An OR between a condition that names rows by a key or lookup column and one that does not is not supported",
                Assert.ThrowsAny<Exception>(() => Run(Credential, "SELECT ID FROM Users WHERE Screen_Name = 'mkeel' OR Name = 'L Hull'")).Message);
            Assert.DoesNotContain(Requests(), r => r.Contains("screen_name=twitter") || r.Contains("home_timeline"));
        }

        [Fact]
        public void ADirectMessageKeepsItsQuotesAndFollowingIsReadOnEveryPage()
        {
            Answer("POST " + Api + "direct_messages/events/new.json", "{\"event\":{\"id\":\"d1\",\"message_create\":{\"target\":{\"recipient_id\":\"42\"},\"message_data\":{\"text\":\"x\"}}}}");
            Answer("GET " + Api + "friends/ids.json?count=5000&cursor=-1", "{\"ids\":[11],\"next_cursor\":77}");
            Answer("GET " + Api + "friends/ids.json?count=5000&cursor=77", "{\"ids\":[12],\"next_cursor\":0}");
            Answer("GET " + Api + "users/lookup.json?user_id=11", "[{\"id\":11,\"id_str\":\"11\",\"name\":\"A\"}]");
            Answer("GET " + Api + "users/lookup.json?user_id=12", "[{\"id\":12,\"id_str\":\"12\",\"name\":\"B\"}]");
            const string Credential = Credentials + "t16";

            Execute(Credential, "INSERT INTO DirectMessages (Recipient_ID, Text) VALUES ('42', 'Say \"hi\" \\o/')");
            Assert.Equal("Say \"hi\" \\o/", (string)Newtonsoft.Json.Linq.JObject.Parse(server.Requests.Single().Body)["event"]["message_create"]["message_data"]["text"]);

            Assert.Equal(new[] { "11|A", "12|B" }, Run(Credential, "SELECT ID, Name FROM Following"));
        }

        private sealed class ToLocalServer : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(serverUrl + uri.Host + uri.PathAndQuery));
            }
        }
    }
}
