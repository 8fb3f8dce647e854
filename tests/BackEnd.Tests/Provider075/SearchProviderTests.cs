using System;
using System.Collections.Generic;
using System.Data.CData.GoogleSearch;
using System.Data.Common;
using System.Linq;
using App.Sorting;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Provider075
{
    /// <summary>
    /// The Google Search provider's statements through its data-access chain (SearchProviderSetup.CreateDataAccess)
    /// against a local stand-in of the service. The tests share the service's address, so they run one after another
    /// (one class).
    /// </summary>
    public class SearchProviderTests
    {
        /// <summary>
        /// The key and id set here come back as the key and cx query parameters checked in the
        /// first test.
        /// </summary>
        private static IDataAccess Chain()
        {
            ConnectionDescriptor connection = new ConnectionDescriptor(ConnectionDefaults.a);
            connection.SetConnectionProperty("APIKey", "k1");
            connection.SetConnectionProperty("CustomSearchId", "cx1");
            return SearchProviderSetup.CreateDataAccess(connection, DataAccessOptions.EnhancedQuery);
        }

        /// <summary>
        /// Values keep the provider's types, so tests compare strings, ints, longs, bools and null
        /// directly.
        /// </summary>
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
        public void SelectSendsTheFiltersAndFollowsThePagesUpToTheLimit()
        {
            using (SearchService service = new SearchService())
            {
                service.Answer("{\"searchInformation\":{\"totalResults\":\"40\"},\"queries\":{\"nextPage\":[{\"startIndex\":3}]},"
                        + "\"items\":[{\"title\":\"Cats\",\"link\":\"http://a.example/1\"},{\"title\":\"More cats\",\"link\":\"http://a.example/2\"}]}")
                    .Answer("{\"searchInformation\":{\"totalResults\":\"40\"},\"queries\":{\"nextPage\":[{\"startIndex\":5}]},"
                        + "\"items\":[{\"title\":\"Kittens\",\"link\":\"http://b.example/3\"},{\"title\":\"Lions\",\"link\":\"http://b.example/4\"}]}");

                // LIMIT 3 is reached in the second page, so no third request is made even though
                // that page names a next start index.
                List<object[]> rows = Run(Chain(), "SELECT Title, Link AS Url FROM WebSearch WHERE SearchTerms = 'cats' AND Site = 'x.org' LIMIT 3");

                Assert.Equal(new[] { "Cats", "More cats", "Kittens" }, rows.ConvertAll(row => (string)row[0]));
                Assert.Equal("http://b.example/3", rows[2][1]);
                Assert.Equal(2, service.Requests.Count);
                // SearchTerms goes as q; Site = as siteSearch with the include filter.
                Assert.StartsWith("/customsearch/v1/?", service.Requests[0]);
                // The parameters are sorted before comparing, so their order in the URL does not
                // matter.
                Assert.Equal(new[] { "cx=cx1", "key=k1", "q=cats", "siteSearch=x.org", "siteSearchFilter=i" },
                    service.Requests[0].Substring(service.Requests[0].IndexOf('?') + 1).Split('&').OrderBy(part => part).ToArray());
                // The second request's start comes from the first page's nextPage startIndex, 3.
                Assert.EndsWith("&start=3", service.Requests[1]);
            }
        }

        [Fact]
        public void WhatTheServiceDoesNotTakeIsAppliedToTheTypedRowsOfEveryPage()
        {
            string[] pages = {
                "{\"queries\":{\"nextPage\":[{\"startIndex\":3}]},\"items\":[{\"title\":\"Foghorn acoustics\",\"image\":{\"width\":90}},{\"title\":\"Buoys\",\"image\":{\"width\":800}}]}",
                "{\"queries\":{\"nextPage\":[{\"startIndex\":5}]},\"items\":[{\"title\":\"Sirens\",\"image\":{\"width\":100}},{\"title\":\"Horns\",\"image\":{\"width\":1200}}]}",
                "{\"items\":[{\"title\":\"Bells\",\"image\":{\"width\":5}}]}" };
            using (SearchService service = new SearchService())
            {
                // Queues the three pages three times, one full set for each of the three SELECTs
                // below; the last page has no nextPage, which ends each scan.
                Array.ForEach(new[] { 0, 1, 2 }, i => Array.ForEach(pages, page => service.Answer(page)));

                // Title = is checked on the rows of all three pages, leaving only the first item.
                List<object[]> one = Run(Chain(), "SELECT Title FROM ImageSearch WHERE Title = 'Foghorn acoustics' AND SearchTerms = 'fog'");
                // Widths 90, 800, 100, 1200 and 5 sort as 1200, 800, 100, 90, 5; OFFSET 1 skips
                // Horns and LIMIT 2 keeps Buoys and Sirens.
                List<object[]> ordered = Run(Chain(), "SELECT Title AS T, Width FROM ImageSearch WHERE SearchTerms = 'fog' ORDER BY Width DESC LIMIT 2 OFFSET 1");
                // The widths over 95 are 800, 100 and 1200, so the count is 3.
                List<object[]> counted = Run(Chain(), "SELECT COUNT(*) FROM ImageSearch WHERE SearchTerms = 'fog' AND Width > 95");

                Assert.Equal("Foghorn acoustics", Assert.Single(one)[0]);
                Assert.Equal(new object[] { "Buoys", 800 }, ordered[0]);
                Assert.Equal(new object[] { "Sirens", 100 }, ordered[1]);
                Assert.Equal(2, ordered.Count);
                Assert.Equal(3, Assert.Single(counted)[0]);
                Assert.Equal(9, service.Requests.Count);
                // A condition joined by OR is refused, and the unchanged count of nine shows that
                // no request went out.
                Exception error = Assert.ThrowsAny<DbException>(() => Run(Chain(), "SELECT Title FROM WebSearch WHERE SearchTerms = 'fog' OR Site = 'b.org'"));
                Assert.Contains("OR", error.Message);
                Assert.Equal(9, service.Requests.Count);
                service.Answer(pages[2]);
                Run(Chain(), "SELECT Title FROM WebSearch WHERE SearchTerms = 'fog' AND TraditionalChineseSearch = true AND Site <> 'b.org' AND Date > '"
                    + DateTime.UtcNow.AddDays(-10).ToString("yyyy-MM-dd") + "'");
                // The tenth request is the one just run: TraditionalChineseSearch = true goes as
                // c2coff=1, and Site <> goes as siteSearch with the exclude filter.
                Assert.Contains("c2coff=1", service.Requests[9]);
                Assert.Contains("siteSearch=b.org&siteSearchFilter=e", service.Requests[9]);
                // a date under > goes as the service's "past days" form
                Assert.Contains("dateRestrict=d10", service.Requests[9]);
            }
        }

        [Fact]
        public void TheSearchFiltersHoldTheirAgreeingValuesInTheRows()
        {
            using (SearchService service = new SearchService())
            {
                service.Answer("{\"items\":[{\"title\":\"Beam\"},{\"title\":\"lighthouse\"}]}");

                // Title <> SearchTerms drops the item titled lighthouse after reading, which
                // leaves Beam.
                List<object[]> rows = Run(Chain(), "SELECT Title, SearchTerms, TraditionalChineseSearch, Site FROM WebSearch "
                    + "WHERE SearchTerms = 'lighthouse' AND TraditionalChineseSearch = true AND Site <> 'b.org' AND Title <> SearchTerms");

                // Columns with an = condition report that value in each row; Site under <> has no
                // single value and reads null.
                Assert.Equal(new object[] { "Beam", "lighthouse", true, null }, Assert.Single(rows));
                service.Answer("{\"items\":[{\"title\":\"Beam\"}]}");
                // Two different values for SearchTerms can never both hold, so no row is returned.
                Assert.Empty(Run(Chain(), "SELECT Title FROM WebSearch WHERE SearchTerms = 'lighthouse' AND SearchTerms = 'beam'"));
            }
        }

        [Fact]
        public void TotalResultsGivesOneRowFromOneRequest()
        {
            using (SearchService service = new SearchService())
            {
                service.Answer("{\"searchInformation\":{\"totalResults\":\"1234\"},\"queries\":{\"nextPage\":[{\"startIndex\":11}]},"
                    + "\"items\":[{\"title\":\"a\"},{\"title\":\"b\"}]}");

                // One request is made despite the next-page token, and the total arrives as a long
                // parsed from the JSON string.
                List<object[]> rows = Run(Chain(), "SELECT TotalResults() AS Total FROM ImageSearch WHERE SearchTerms = 'owl'");

                Assert.Equal(1234L, Assert.Single(rows)[0]);
                Assert.Contains("searchType=image", Assert.Single(service.Requests));
                // a search with no items totals 0; a result column or a condition on one is refused before any request
                service.Answer("{\"searchInformation\":{\"totalResults\":\"0\"}}");
                Assert.Equal(0L, Assert.Single(Run(Chain(), "SELECT TotalResults() FROM WebSearch WHERE SearchTerms = 'qqzx'"))[0]);
                // TotalResults() cannot be combined with a condition on a result column or with a
                // result column in the select list; neither statement sends a request, so the
                // count stays at two.
                Exception error = Assert.ThrowsAny<DbException>(() => Run(Chain(), "SELECT TotalResults() FROM ImageSearch WHERE SearchTerms = 'owl' AND Width > 90"));
                Assert.Contains("TotalResults()", error.Message);
                Assert.ThrowsAny<DbException>(() => Run(Chain(), "SELECT TotalResults(), Title FROM ImageSearch WHERE SearchTerms = 'owl'"));
                Assert.Equal(2, service.Requests.Count);
            }
        }

        [Fact]
        public void AQueryWithoutSearchTermsIsRefusedBeforeAnyRequest()
        {
            using (SearchService service = new SearchService())
            {
                // Site alone is not enough: SearchTerms must be given with =.
                Exception error = Assert.ThrowsAny<DbException>(() => Run(Chain(), "SELECT Title FROM WebSearch WHERE Site = 'x.org'"));

                Assert.Contains("'=' operator for the 'SearchTerms' column", error.Message);
                Assert.Empty(service.Requests);
            }
        }

        [Fact]
        public void AnUnknownTableIsRefused()
        {
            // NewsSearch is not one of the provider's tables, so the chain refuses it.
            Exception error = Assert.ThrowsAny<DbException>(() => Run(Chain(), "SELECT Title FROM NewsSearch WHERE SearchTerms = 'x'"));

            Assert.Contains("NewsSearch does not exist", error.Message);
        }

        [Fact]
        public void ThePublicConnectionDoesNotOpenWithoutALicence()
        {
            // The connection string carries an RTK value that fails licence validation, so Open
            // throws and leaves the connection closed.
            using (GoogleSearchConnection connection = new GoogleSearchConnection("APIKey=k1;CustomSearchId=cx1;RTK=ABC"))
            {
                Exception error = Assert.ThrowsAny<DbException>(() => connection.Open());
                Assert.Contains("licence could not be validated", error.Message);
                Assert.Equal(System.Data.ConnectionState.Closed, connection.State);
            }
        }
    }
}
