/*
 * Runs SQL statements through the Bing provider's data-access chain against BingService, a local
 * HTTP listener that replies with queued JSON answers in order and records each request's path,
 * query and subscription key. Each test queues the answers it needs and runs statements with Run.
 * It then checks the rows and the requests, which shows what the provider sends to the service
 * (search terms, market, paging) and what the engine filters and sorts locally. The schema and
 * unknown-table tests create no BingService.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using App.BingAdo;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider062
{
    using DataConnection = App.BingAdo.DataConnection;   // 061 declares a DataConnection in the global namespace

    /// <summary>
    /// The Bing provider's statements through its data-access chain (BingAdoConfig.CreateDataAccess, behind the
    /// licence check of BingConnection.Open) against a local stand-in of the Bing Search API. The tests share the
    /// service's address, so they run one after another (one class).
    /// </summary>
    public class BingProviderTests
    {
        /// <summary>
        /// Each call builds a fresh chain on a new connection. The default string carries only the
        /// key k1, which the service records from the Ocp-Apim-Subscription-Key header of each
        /// request, as the Keys checks show.
        /// </summary>
        private static IDataAccess Chain(string connectionString = "APIKey=k1")
        {
            return BingAdoConfig.CreateDataAccess(new DataConnection(connectionString), DataAccessOptions.EnhancedQuery);
        }

        private static List<object[]> Run(string sql)
        {
            IDataAccess chain = Chain();
            // The statement is parsed, wrapped in a SQLQuery and executed with no parameters. The
            // rows are read eagerly so the assertions can index them after the result set is
            // exhausted.
            IResultSet result = chain.ExecuteQuery(chain.CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0)), null, 0);
            List<object[]> rows = new List<object[]>();
            while (result.Next())
            {
                // The column count follows the select list, so Title, ContentUrl, Width gives
                // three entries per row.
                object[] row = new object[result.GetColumnCount()];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = result.GetValue(i);
                }
                rows.Add(row);
            }
            return rows;
        }

        private static string Images(int total, params string[] items)
        {
            // Builds an Images answer: total becomes totalEstimatedMatches and the items are
            // joined into value, so Images(3, a, b, c) gives three results.
            return "{\"_type\":\"Images\",\"totalEstimatedMatches\":" + total + ",\"value\":[" + string.Join(",", items) + "]}";
        }

        [Fact]
        public void SelectSendsTheInputsAndFollowsFullPagesUpToTheLimit()
        {
            using (BingService service = new BingService())
            {
                // A full first page of exactly 100 items is what leads to a second request. Widths
                // run from 100 to 199.
                string[] firstPage = Enumerable.Range(0, 100).Select(i => "{\"name\":\"owl " + i + "\",\"contentUrl\":\"http://i.example/" + i + ".jpg\",\"width\":" + (100 + i) + "}").ToArray();
                service.Answer(Images(500, firstPage))
                    .Answer(Images(500, Enumerable.Range(100, 5).Select(i => "{\"name\":\"owl " + i + "\",\"width\":1}").ToArray()));

                // LIMIT 102 takes all 100 rows of page one and the first two of the five on page
                // two, so the last row is owl 101.
                List<object[]> rows = Run("SELECT Title, ContentUrl, Width FROM ImageSearch WHERE SearchTerms = 'owl' AND Market = 'en-US' LIMIT 102");

                Assert.Equal(102, rows.Count);
                // Width arrives as a long (100L), not an int.
                Assert.Equal(new object[] { "owl 0", "http://i.example/0.jpg", 100L }, rows[0]);
                Assert.Equal("owl 101", rows[101][0]);
                // Both requests ask for count=100 even though only two more rows are needed. The
                // second adds offset=100, the number already read, and Market is sent as mkt.
                Assert.Equal(new[] { "/bing/v7.0/images/search?q=owl&mkt=en-US&count=100", "/bing/v7.0/images/search?q=owl&mkt=en-US&count=100&offset=100" }, service.Requests);
                Assert.Equal(new[] { "k1", "k1" }, service.Keys);
            }
        }

        [Fact]
        public void TheTablesAndColumnsAreThoseOfTheScripts()
        {
            IDataAccess chain = Chain();

            // Neither the table list nor the column list needs a request.
            string[] tables = chain.GetTables(null, null, null, null).Select(table => table.GetTableName()).ToArray();
            ColumnInfo[] columns = chain.GetColumns(null, null, "NewsSearch", null);

            // Sorting first means only the set of seven names is checked, not their order.
            Assert.Equal(new[] { "ImageSearch", "NewsSearch", "Search", "Sys_Connect", "Sys_Indexes", "VideoSearch", "WebSearch" }, tables.OrderBy(name => name).ToArray());
            // Column order is checked as returned and ends with SearchTerms, Market, SafeSearch,
            // Country and Freshness. Other tests send the first two of these as q and mkt.
            Assert.Equal(new[] { "Title", "Description", "URL", "Thumbnail", "DatePublished", "Category", "ProviderName", "SearchTerms", "Market", "SafeSearch", "Country", "Freshness" },
                columns.Select(column => column.GetColumnName()).ToArray());
            // Index 4 is DatePublished and index 6 is ProviderName.
            Assert.Equal((int)System.Data.DbType.DateTime, columns[4].GetDataType());
            Assert.Equal("provider/name", columns[6].GetExtraInfo("other:xpath"));
        }

        [Fact]
        public void ACountReadsTheTotalFromOneRequest()
        {
            using (BingService service = new BingService())
            {
                // The total 1234 differs from the two items in value, so the count must come from
                // totalEstimatedMatches, not from counting rows.
                service.Answer("{\"webPages\":{\"totalEstimatedMatches\":1234,\"value\":[{\"name\":\"a\"},{\"name\":\"b\"}]}}");

                List<object[]> rows = Run("SELECT COUNT(*) FROM WebSearch WHERE SearchTerms = 'owl'");

                Assert.Equal(1234L, Assert.Single(rows)[0]);
                // One request with count=50 and offset=2147483647 (int.MaxValue); no further page
                // is asked for.
                Assert.Equal("/bing/v7.0/search?q=owl&count=50&offset=2147483647", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void TheSearchTableTagsEachRowWithItsAnswerType()
        {
            using (BingService service = new BingService())
            {
                // Three sections: webPages items carry url, images carry contentUrl, and news
                // carry neither.
                service.Answer("{\"webPages\":{\"totalEstimatedMatches\":90,\"value\":[{\"name\":\"w1\",\"url\":\"http://w.example/\"}]},"
                    + "\"images\":{\"value\":[{\"name\":\"i1\",\"contentUrl\":\"http://i.example/1.jpg\"}]},\"news\":{\"value\":[{\"name\":\"n1\"}]}}");

                List<object[]> rows = Run("SELECT SearchType, Title, URL FROM Search WHERE SearchTerms = 'owl'");

                // Rows follow the section order, one per item, tagged with the section name. A
                // missing URL joins as empty, as in images|i1|.
                Assert.Equal(new[] { "webPages|w1|http://w.example/", "images|i1|", "news|n1|" }, rows.Select(row => string.Join("|", row)).ToArray());
            }
        }

        [Fact]
        public void VideoRunTimesAreGivenAsHoursMinutesAndSeconds()
        {
            using (BingService service = new BingService())
            {
                service.Answer("{\"value\":[{\"name\":\"v1\",\"duration\":\"PT1H2M3S\"},{\"name\":\"v2\",\"duration\":\"PT4M5S\"},{\"name\":\"v3\",\"duration\":\"P1DT2H\"}]}");

                List<object[]> rows = Run("SELECT Title, RunTime FROM VideoSearch WHERE SearchTerms = 'owl'");

                // PT1H2M3S gives 1:02:03 with unpadded hours, and PT4M5S gives 04:05 with no hour
                // part. P1DT2H folds the day into hours: 24 + 2 gives 26:00:00.
                Assert.Equal(new[] { "1:02:03", "04:05", "26:00:00" }, rows.Select(row => (string)row[1]).ToArray());
                Assert.StartsWith("/bing/v7.0/videos/search?q=owl", service.Requests[0]);
            }
        }

        [Fact]
        public void CriteriaOnResultColumnsAndOrderByAreAppliedToTheRows()
        {
            using (BingService service = new BingService())
            {
                service.Answer(Images(3, "{\"name\":\"a\",\"width\":100}", "{\"name\":\"b\",\"width\":250}", "{\"name\":\"c\",\"width\":300}"));

                List<object[]> rows = Run("SELECT Title FROM ImageSearch WHERE SearchTerms = 'owl' AND Width >= 200 ORDER BY Width DESC");

                // Width >= 200 drops a, and descending width puts c (300) before b (250).
                Assert.Equal(new[] { "c", "b" }, rows.Select(row => (string)row[0]).ToArray());
                // Neither Width nor the ORDER BY appears in the request, so both are applied to
                // the returned rows.
                Assert.Equal("/bing/v7.0/images/search?q=owl&count=100", Assert.Single(service.Requests));
            }
        }

        [Fact]
        public void WhatTheServiceDoesNotTakePassesTheEnginesRowFilter()
        {
            // n_3 has no category, which the NULL and <> checks below rely on.
            string news = "{\"value\":[{\"name\":\"n1\",\"datePublished\":\"2024-01-01T09:00:00.0000000Z\",\"category\":\"Sports\"},"
                + "{\"name\":\"n2\",\"datePublished\":\"2024-02-01T10:30:00.0000000Z\",\"category\":\"Politics\"},{\"name\":\"n_3\",\"datePublished\":\"2023-12-31T23:00:00.0000000Z\"}]}";
            using (BingService service = new BingService())
            {
                // Answers are dequeued in order: six news answers for the six NewsSearch runs,
                // then the video answer for the seventh request.
                for (int i = 0; i < 6; i++)
                {
                    service.Answer(news);
                }
                service.Answer("{\"value\":[{\"name\":\"v1\",\"viewCount\":3000000000},{\"name\":\"v2\",\"viewCount\":12}]}");

                // Titles compare as strings descending; '_' sorts after '2' and '1', so n_3 comes
                // first.
                Assert.Equal(new[] { "n_3", "n2", "n1" }, Run("SELECT Title AS T FROM NewsSearch WHERE SearchTerms = 'x' AND Market = 'de-DE' ORDER BY T DESC").Select(row => (string)row[0]).ToArray());
                // ORDER BY 2 sorts Category ascending with the null of n_3 first, printed as n_3|.
                Assert.Equal(new[] { "n_3|", "n2|Politics", "n1|Sports" }, Run("SELECT Title, Category FROM NewsSearch WHERE SearchTerms = 'x' ORDER BY 2").Select(row => string.Join("|", row)).ToArray());
                // The seven-request total below counts this run too, so its request goes out
                // before the unknown column Nope fails it.
                Assert.ThrowsAny<DbException>(() => Run("SELECT Title FROM NewsSearch WHERE SearchTerms = 'x' AND Nope = 1"));
                // The zoneless literal matches n1's UTC time and no other item.
                Assert.Equal("n1", Assert.Single(Run("SELECT Title FROM NewsSearch WHERE SearchTerms = 'x' AND DatePublished = '2024-01-01T09:00:00'"))[0]);
                // In LIKE, _ matches one character, so 'n_3' matches n_3 only. IS NULL also picks
                // n_3, yet the row comes back once.
                Assert.Equal("n_3", Assert.Single(Run("SELECT Title FROM NewsSearch WHERE SearchTerms = 'x' AND (Title LIKE 'n_3' OR Category IS NULL)"))[0]);
                // Category <> 'Music' is not true for n_3's null category, leaving n1 and n2.
                Assert.Equal(2, Assert.Single(Run("SELECT COUNT(*) FROM NewsSearch WHERE SearchTerms = 'x' AND Category <> 'Music'"))[0]);
                // viewCount 3000000000 exceeds the int range and comes back as a long; only v1
                // passes ViewCount > 100.
                Assert.Equal(new object[] { "v1", 3000000000L }, Assert.Single(Run("SELECT Title, ViewCount FROM VideoSearch WHERE SearchTerms = 'x' AND ViewCount > 100")));
                Assert.Equal("/bing/v7.0/news/search?q=x&mkt=de-DE&count=100", service.Requests[0]);
                Assert.Equal(7, service.Requests.Count);
            }
        }

        [Fact]
        public void AnOperatorTheProviderDoesNotTakeIsRefusedBeforeAnyRequest()
        {
            using (BingService service = new BingService())
            {
                // The LIKE on SearchTerms is refused with this message before anything is sent.
                Exception error = Assert.ThrowsAny<DbException>(() => Run("SELECT Title FROM ImageSearch WHERE SearchTerms LIKE 'ow%'"));

                Assert.Equal("Operator LIKE not supported", error.Message);
                Assert.Empty(service.Requests);
            }
        }

        [Fact]
        public void AnErrorAnswerGivesTheServicesMessage()
        {
            using (BingService service = new BingService())
            {
                // The 401 answer's message and statusCode become the exception's Message and Code,
                // the latter as the string "401".
                service.Answer(401, "{\"statusCode\":401,\"message\":\"Access denied due to invalid subscription key.\"}");

                // APIVersion=V5 switches the path to v5.0; TestConnection sends a search for usa.
                BingException error = Assert.Throws<BingException>(() => Chain("APIKey=bad;APIVersion=V5").TestConnection());

                Assert.Equal("Access denied due to invalid subscription key.", error.Message);
                Assert.Equal("401", error.Code);
                Assert.Equal("/bing/v5.0/search?q=usa", Assert.Single(service.Requests));
                Assert.Equal("bad", service.Keys[0]);
            }
        }

        [Fact]
        public void AnUnknownTableIsRefused()
        {
            Exception error = Assert.ThrowsAny<DbException>(() => Run("SELECT Title FROM MapSearch WHERE SearchTerms = 'owl'"));

            Assert.Equal("The table MapSearch does not exist.", error.Message);
        }

        [Fact]
        public void ThePublicConnectionDoesNotOpenWithoutALicence()
        {
            // With RTK=ABC, Open fails on the licence and the connection stays Closed.
            using (DbConnection connection = BingProviderFactory.Instance.CreateConnection())
            {
                connection.ConnectionString = "APIKey=k1;RTK=ABC";

                Exception error = Assert.ThrowsAny<DbException>(() => connection.Open());

                Assert.Contains("licence could not be validated", error.Message);
                Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
            }
        }
    }
}
