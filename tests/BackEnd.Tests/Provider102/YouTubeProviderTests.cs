using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BackEnd.Tests.Providers;
using cg190q;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider102
{
    /// <summary>
    /// The YouTube provider (102) through its data connection's data-access chain (YouTubeDataConnection.VC, built by ProviderRegistry.v) against a
    /// local HTTP server that answers as the YouTube Data API would, from the data below: the API's address (fixed in
    /// JAV.i) is sent there through a WebRequest prefix. The tests share that prefix, so they stay in one class.
    /// </summary>
    public class YouTubeProviderTests : IDisposable
    {
        private const string VideoParts = "part=contentDetails,id,player,recordingDetails,snippet,statistics,status";
        private static string serverUrl;
        private readonly Dictionary<string, string> answers = new Dictionary<string, string>();
        private readonly LocalHttpServer server;

        static YouTubeProviderTests()
        {
            WebRequest.RegisterPrefix("https://www.googleapis.com/youtube/v3/", new ToLocalServer());
        }

        public YouTubeProviderTests()
        {
            server = new LocalHttpServer(r => answers.TryGetValue(r.Method + " " + r.PathAndQuery, out string body)
                ? new LocalHttpServer.Reply { Body = body, ContentType = "application/json; charset=UTF-8" }
                : new LocalHttpServer.Reply { Status = 404, ContentType = "application/json", Body = "{\"error\":{\"code\":404,\"message\":\"Not Found\"}}" });
            serverUrl = server.BaseUrl;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static List<string> Run(string connection, string sql)
        {
            IDataAccess chain = new YouTubeDataConnection(connection).VC();
            IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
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
            return server.Requests.ConvertAll(r => r.Method + " " + r.PathAndQuery + " " + r.Headers["Authorization"]);
        }

        [Fact]
        public void VideosAreReadFromTheServiceByTheirIds()
        {
            answers["GET /youtube/v3/videos?maxResults=50&" + VideoParts + "&id=a,b"] = "{\"pageInfo\":{\"totalResults\":2,\"resultsPerPage\":2},\"items\":["
                + "{\"id\":\"a\",\"snippet\":{\"title\":\"First\",\"publishedAt\":\"2020-01-02T03:04:05Z\",\"tags\":[\"x\",\"y\"]},\"statistics\":{\"viewCount\":\"12\"}},"
                + "{\"id\":\"b\",\"snippet\":{\"title\":\"Second\",\"publishedAt\":\"2021-05-06T07:08:09Z\"},\"statistics\":{\"viewCount\":\"3\"}}]}";

            List<string> rows = Run("OAuthAccessToken=t0k", "SELECT Id, Title, PublishedAt, ViewCount, TagsAggregate FROM Videos WHERE Id IN ('a', 'b')");

            Assert.Equal(new[] { "a|First|2020-01-02T03:04:05.0000000Z|12|[\"x\",\"y\"]", "b|Second|2021-05-06T07:08:09.0000000Z|3|" }, rows);
            Assert.Equal(new[] { "GET /youtube/v3/videos?maxResults=50&" + VideoParts + "&id=a,b Bearer t0k" }, Requests());
        }

        [Fact]
        public void TablesColumnsAndKeysAreListedAndTheConnectionTestAsksForTheLanguages()
        {
            answers["GET /youtube/v3/i18nLanguages?part=snippet"] = "{\"items\":[{\"id\":\"en\",\"snippet\":{\"hl\":\"en\",\"name\":\"English\"}}]}";
            IDataAccess chain = new YouTubeDataConnection("OAuthAccessToken=t").VC();

            Assert.Contains(chain.GetTables(null, null, null, null), t => t.GetTableName() == "Videos" && t.GetTableType() == "VIEW");
            ColumnInfo[] columns = chain.GetColumns(null, null, "Videos", null);
            Assert.Contains(columns, c => c.GetColumnName() == "Id" && c.GetIsKey());
            Assert.Contains(columns, c => c.GetColumnName() == "ViewCount" && c.GetDataType() == (int)System.Data.DbType.Int64);
            Assert.Equal(new[] { "Videos|VIEW" }, Run("OAuthAccessToken=t", "SELECT TableName, TableType FROM sys_views WHERE TableName = 'Videos'"));
            Assert.Equal(new[] { "Id|string|True" }, Run("OAuthAccessToken=t", "SELECT ColumnName, DataTypeName, IsKey FROM sys_tablecolumns WHERE TableName = 'Captions' AND IsKey = 'true'"));
            Assert.Equal(new[] { "VideoId|Videos|ID" }, Run("OAuthAccessToken=t", "SELECT ColumnName, ReferencedTableName, ReferencedColumnName FROM sys_foreignkeys WHERE TableName = 'Captions'"));

            chain.TestConnection();
            Assert.Equal(new[] { "GET /youtube/v3/i18nLanguages?part=snippet Bearer t" }, Requests());
        }

        [Fact]
        public void PagesAreFollowedByTheirTokenUntilTheLimit()
        {
            const string Activities = "GET /youtube/v3/activities?maxResults=3&mine=true&part=contentDetails,id,snippet";
            answers[Activities] = "{\"nextPageToken\":\"p2\",\"items\":[{\"id\":\"a1\"},{\"id\":\"a2\"}]}";
            answers[Activities + "&pageToken=p2"] = "{\"nextPageToken\":\"p3\",\"items\":[{\"id\":\"a3\"},{\"id\":\"a4\"}]}";

            Assert.Equal(new[] { "a1", "a2", "a3" }, Run("OAuthAccessToken=t", "SELECT Id FROM Activities LIMIT 3"));
            Assert.Equal(2, Requests().Count);
        }

        [Fact]
        public void SearchFiltersSendTheQueryToTheSearchEndpointWithTheDateBound()
        {
            answers["GET /youtube/v3/search?maxResults=50&q=cats&publishedAfter=2020-01-01T00:00:01Z&type=video&part=snippet"] =
                "{\"items\":[{\"id\":{\"kind\":\"youtube#video\",\"videoId\":\"v9\"},\"snippet\":{\"title\":\"Cat\",\"publishedAt\":\"2021-03-04T05:06:07Z\"}}]}";

            Assert.Equal(new[] { "v9|Cat|cats" }, Run("OAuthAccessToken=t", "SELECT Id, Title, SearchTerms FROM Videos WHERE SearchTerms = 'cats' AND PublishedAt > '2020-01-01T00:00:00Z'"));
        }

        [Fact]
        public void AChannelsVideosAreReadFromEveryPageOfItsSearchFiftyToARequest()
        {
            Func<int, int, string> ids = (from, count) => string.Join(",", Enumerable.Range(from, count).Select(i => "v" + i));
            Func<int, int, string> items = (from, count) => string.Join(",", Enumerable.Range(from, count).Select(i => "{\"id\":\"v" + i + "\",\"snippet\":{\"channelId\":\"ch1\",\"title\":\"T" + i + "\"}}"));
            const string Search = "GET /youtube/v3/search?part=id&type=video&maxResults=50&channelId=ch1";
            answers[Search] = "{\"nextPageToken\":\"n2\",\"items\":[" + items(0, 50).Replace("\"id\":\"v", "\"id\":{\"videoId\":\"v").Replace("\",\"snippet", "\"},\"snippet") + "]}";
            answers[Search + "&pageToken=n2"] = "{\"items\":[{\"id\":{\"videoId\":\"v50\"}}]}";
            answers["GET /youtube/v3/videos?maxResults=50&" + VideoParts + "&id=" + ids(0, 50)] = "{\"items\":[" + items(0, 50) + "]}";
            answers["GET /youtube/v3/videos?maxResults=50&" + VideoParts + "&id=v50"] = "{\"items\":[" + items(50, 1) + "]}";

            List<string> rows = Run("OAuthAccessToken=t", "SELECT Id, Title FROM Videos WHERE ChannelId = 'ch1'");

            Assert.Equal(Enumerable.Range(0, 51).Select(i => "v" + i + "|T" + i), rows);
            Assert.Equal(4, Requests().Count);
        }

        [Fact]
        public void WhatTheRequestDoesNotTakeIsAppliedToTheRowsThatComeBack()
        {
            const string Playlists = "GET /youtube/v3/playlists?maxResults=2&channelId=ch1&part=contentDetails,id,player,snippet,status";
            answers[Playlists] = "{\"nextPageToken\":\"p2\",\"items\":[{\"id\":\"l1\",\"snippet\":{\"channelId\":\"ch1\",\"title\":\"First\"},\"contentDetails\":{\"itemCount\":4}},"
                + "{\"id\":\"l2\",\"snippet\":{\"channelId\":\"ch1\",\"title\":\"Second\"},\"contentDetails\":{\"itemCount\":9}}]}";
            answers[Playlists + "&pageToken=p2"] = "{\"items\":[{\"id\":\"l3\",\"snippet\":{\"channelId\":\"ch1\",\"title\":\"Third\"},\"contentDetails\":{\"itemCount\":7}},"
                + "{\"id\":\"l4\",\"snippet\":{\"channelId\":\"ch1\",\"title\":\"Fourth\"},\"contentDetails\":{\"itemCount\":12}}]}";
            answers["GET /youtube/v3/i18nRegions?part=snippet"] = "{\"items\":[{\"id\":\"US\",\"snippet\":{\"gl\":\"US\",\"name\":\"United States\"}},"
                + "{\"id\":\"TR\",\"snippet\":{\"gl\":\"TR\",\"name\":\"Turkey\"}},{\"id\":\"TH\",\"snippet\":{\"gl\":\"TH\",\"name\":\"Thailand\"}}]}";
            const string Search = "GET /youtube/v3/search?maxResults=2&order=title&q=cats&type=video&part=snippet";
            answers[Search] = "{\"nextPageToken\":\"s2\",\"items\":[{\"id\":{\"videoId\":\"v1\"},\"snippet\":{\"title\":\"Alley\"}},{\"id\":{\"videoId\":\"v2\"},\"snippet\":{\"title\":\"Barn\"}}]}";
            answers[Search + "&pageToken=s2"] = "{\"items\":[{\"id\":{\"videoId\":\"v3\"},\"snippet\":{\"title\":\"Cellar\"}}]}";

            Assert.Equal(new[] { "Second|9", "Third|7" }, Run("OAuthAccessToken=t", "SELECT Title, VideoCount FROM Playlists WHERE ChannelId = 'ch1' AND VideoCount > 5 LIMIT 2"));
            Assert.Equal(new[] { "TR|Turkey", "TH|Thailand" }, Run("OAuthAccessToken=t", "SELECT Id, Name FROM Regions WHERE Name LIKE 'T%'"));
            Assert.Equal(new[] { "Thailand" }, Run("OAuthAccessToken=t", "SELECT Name FROM Regions WHERE Country <> 'US' LIMIT 1 OFFSET 1"));
            Assert.Equal(new[] { "v3|Cellar", "v2|Barn" }, Run("OAuthAccessToken=t", "SELECT Id, Title FROM Videos WHERE SearchTerms = 'cats' ORDER BY Title DESC LIMIT 2"));
            Assert.Equal(new[] { "v1|Alley|cats", "v2|Barn|cats" }, Run("OAuthAccessToken=t", "SELECT Id, Title, SearchTerms FROM Videos WHERE SearchTerms = 'cats' AND SearchTerms LIKE 'ca%' ORDER BY Title LIMIT 2"));
            Assert.Empty(Run("OAuthAccessToken=t", "SELECT Id, Title FROM Videos WHERE SearchTerms = 'cats' AND SearchTerms LIKE 'dog%' ORDER BY Title LIMIT 2"));
            Assert.Equal("The column [Colour] does not exist.", Assert.Throws<DriverException>(() => Run("OAuthAccessToken=t", "SELECT Id, Colour FROM Regions")).Message);
        }

        [Fact]
        public void AnOrOrInOverAFilterColumnReadsEachValueInTurn()
        {
            const string Playlists = "GET /youtube/v3/playlists?maxResults=50&";
            const string Parts = "&part=contentDetails,id,player,snippet,status";
            Func<string, string, string, int, string> item = (id, channel, privacy, count) => "{\"id\":\"" + id + "\",\"snippet\":{\"channelId\":\"" + channel
                + "\",\"publishedAt\":\"2020-0" + count + "-01T00:00:00Z\"},\"status\":{\"privacyStatus\":\"" + privacy + "\"},\"contentDetails\":{\"itemCount\":" + count + "}}";
            answers[Playlists + "channelId=UCorchard42" + Parts] = "{\"nextPageToken\":\"p2\",\"items\":[" + item("o1", "UCorchard42", "public", 9) + "," + item("o2", "UCorchard42", "private", 3) + "]}";
            answers[Playlists + "channelId=UCorchard42" + Parts + "&pageToken=p2"] = "{\"items\":[" + item("o3", "UCorchard42", "private", 7) + "]}";
            answers[Playlists + "channelId=UCme" + Parts] = "{\"items\":[" + item("m1", "UCme", "public", 2) + "]}";
            answers[Playlists + "mine=true" + Parts] = answers[Playlists + "channelId=UCme" + Parts];

            Assert.Equal(new[] { "o1", "o2", "o3", "m1" }, Run("OAuthAccessToken=t", "SELECT Id FROM Playlists WHERE ChannelId = 'UCorchard42' OR ChannelId = 'UCme'"));
            Assert.Equal(new[] { "o1|9", "o2|3", "o3|7", "m1|2" }, Run("OAuthAccessToken=t", "SELECT Id, VideoCount FROM Playlists WHERE ChannelId IN ('UCorchard42', 'UCme')"));
            Assert.Equal(new[] { "o1", "o2" }, Run("OAuthAccessToken=t", "SELECT Id FROM Playlists WHERE ChannelId = 'UCorchard42' AND PrivacyStatus = 'public' OR ChannelId = 'UCorchard42' AND VideoCount < 5"));
            Assert.Equal(new[] { "o3" }, Run("OAuthAccessToken=t", "SELECT Id FROM Playlists WHERE (ChannelId = 'UCorchard42' OR ChannelId = 'UCme') AND NOT PrivacyStatus = 'public' AND VideoCount > 5"));
            Assert.Equal(new[] { "o1", "o3" }, Run("OAuthAccessToken=t", "SELECT Id FROM Playlists WHERE ChannelId = 'UCorchard42' AND PublishedAt > '2020-05-01'"));
            answers["GET /youtube/v3/videos?maxResults=50&" + VideoParts + "&id=a,b"] = "{\"items\":[{\"id\":\"a\",\"snippet\":{\"publishedAt\":\"2020-01-02T03:04:05Z\"}},{\"id\":\"b\",\"snippet\":{\"publishedAt\":\"2021-05-06T07:08:09Z\"}}]}";
            Assert.Equal(new[] { "a" }, Run("OAuthAccessToken=t", "SELECT Id FROM Videos WHERE Id IN ('a', 'b') AND PublishedAt < '2021-01-01'"));
            Assert.Equal("Only one of those parameters 'id, ChannelId, chart, myRating' must be specified.", Assert.Throws<RQ>(() => Run("OAuthAccessToken=t", "SELECT Id FROM Videos WHERE Title = 'x'")).Message);
        }

        [Fact]
        public void StatementsTheApiCannotTakeTheOAuthSignInAndAnUnknownTableAreRefused()
        {
            Assert.Equal("You must provide the OAuth access token. Refer to the help documentation to obtain the access token.",
                Assert.Throws<RQ>(() => Run("", "SELECT Id FROM Videos WHERE Id = 'a'")).Message);
            Assert.Equal("An invalid filters combination is specified in query. Please check the documentation for more detailed information.",
                Assert.Throws<RQ>(() => Run("OAuthAccessToken=t", "SELECT Id FROM Channels WHERE Id = 'c' AND CategoryId = 'g'")).Message);
            Assert.Equal("VIDEOS table does not support ordering or ordering is not supported for use in conjunction with the filter parameters.",
                Assert.Throws<RQ>(() => Run("OAuthAccessToken=t", "SELECT Id FROM Videos WHERE Id = 'a' ORDER BY Title")).Message);
            Assert.Equal("The OAuth sign-in to Google is not available: give the access token (OAuthAccessToken).",
                Assert.Throws<RQ>(() => Run("", "EXEC RefreshOAuthAccessToken @OAuthRefreshToken = 'r'")).Message);
            Assert.Equal("The condition on the input column [SearchTerms] can't be applied: the service does not take it, and the rows do not hold the column's value.",
                Assert.Throws<RQ>(() => Run("OAuthAccessToken=t", "SELECT Id FROM Videos WHERE SearchTerms LIKE 'cat%'")).Message);
            Assert.Empty(server.Requests);
            Assert.Equal("The table [Nope] does not exist.", Assert.Throws<RQ>(() => Run("OAuthAccessToken=t", "SELECT * FROM Nope")).Message);
            Assert.StartsWith("HTTP protocol error. 404", Assert.Throws<RQ>(() => Run("OAuthAccessToken=t", "SELECT Id FROM Videos WHERE Id = 'gone'")).Message);
        }

        [Fact]
        public void OpeningTheConnectionIsRefusedWithoutALicence()
        {
            RQ error = Assert.Throws<RQ>(() => new global::YouTubeConnection("OAuthAccessToken=t;RTK=ABCDEF").Open());

            Assert.StartsWith("Could not find a valid license for using CData ADO.NET Provider for YouTube 2019 on this system.", error.Message);
            Assert.Equal("LicenseException:G", error.j());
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
