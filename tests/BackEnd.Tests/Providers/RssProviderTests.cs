/*
 * Tests a data provider that reads RSS 2.0, Atom and RDF feeds as table rows. Helper methods
 * render Entry lists into each feed format, a local HTTP server serves the rendered text, and Read
 * opens a connection from the provider's factory, runs the query and turns each row into a
 * dictionary keyed by column name. The tests then check which column names and values each format
 * yields, how several URLs in one connection string combine, and which connection strings are
 * refused as soon as they are assigned.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BackEnd.Tests.Providers
{
    public class RssProviderTests
    {
        /// <summary>
        /// Namespaces for building Atom and RDF documents; Rss1 also builds the expected RDF column
        /// names, which keep their namespace in braces.
        /// </summary>
        private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private static readonly XNamespace Rss1 = "http://purl.org/rss/1.0/";

        /// <summary>
        /// One feed entry as the builders render it; RdfFeed writes no date, so Published only
        /// reaches RSS and Atom output.
        /// </summary>
        private sealed class Entry
        {
            public string Title;
            public string Link;
            public DateTime Published;
            public string[] Categories;
        }

        /// <summary>
        /// Renders one item per entry; pubDate uses the "R" format (RFC 1123), and each category is
        /// its own element, so an entry with no categories has no category element.
        /// </summary>
        private static string RssFeed(IEnumerable<Entry> entries) => new XDocument(
            new XElement("rss", new XAttribute("version", "2.0"),
                new XElement("channel", new XElement("title", "channel"),
                    entries.Select(x => new XElement("item",
                        new XElement("title", x.Title),
                        new XElement("link", x.Link),
                        new XElement("pubDate", x.Published.ToString("R")),
                        x.Categories.Select(c => new XElement("category", c))))))).ToString();

        /// <summary>
        /// Atom puts the link in an href attribute and each category in a term attribute, and
        /// writes published in the sortable "s" format, which carries no time zone offset.
        /// </summary>
        private static string AtomFeed(IEnumerable<Entry> entries) => new XDocument(
            new XElement(Atom + "feed", new XElement(Atom + "title", "feed"),
                entries.Select(x => new XElement(Atom + "entry",
                    new XElement(Atom + "title", x.Title),
                    new XElement(Atom + "link", new XAttribute("href", x.Link)),
                    new XElement(Atom + "published", x.Published.ToString("s")),
                    x.Categories.Select(c => new XElement(Atom + "category", new XAttribute("term", c))))))).ToString();

        /// <summary>
        /// The channel sits beside the items inside the RDF root, and each item element is in the
        /// RSS 1.0 namespace rather than the RDF one.
        /// </summary>
        private static string RdfFeed(IEnumerable<Entry> entries) => new XDocument(
            new XElement(Rdf + "RDF", new XElement(Rss1 + "channel", new XElement(Rss1 + "title", "channel")),
                entries.Select(x => new XElement(Rss1 + "item",
                    new XElement(Rss1 + "title", x.Title),
                    new XElement(Rss1 + "link", x.Link),
                    x.Categories.Select(c => new XElement(Rss1 + "category", c)))))).ToString();

        /// <summary>
        /// The command text names no table; the feeds come from the Url in the connection string.
        /// ToDictionary throws if the reader reports two fields with the same name.
        /// </summary>
        private static List<Dictionary<string, object>> Read(string connectionString)
        {
            // The cast fails at run time unless Instance is a DbProviderFactory, so the provider
            // is exercised through the standard factory API.
            var factory = (DbProviderFactory)Syrilix.Rss.Provider.Instance;
            using (var connection = factory.CreateConnection())
            {
                connection.ConnectionString = connectionString;
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "SELECT *";
                var rows = new List<Dictionary<string, object>>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // GetName and GetValue are passed as method groups, as key and element
                        // selectors, each receiving the field index.
                        rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetValue));
                    }
                }

                return rows;
            }
        }

        [Fact]
        public void ReadsTheEntriesOfEveryListedFeedThroughTheFactory()
        {
            // The server looks up the feed by request path, so a path missing from this dictionary
            // throws inside the handler.
            var feeds = new Dictionary<string, Entry[]>
            {
                ["/news"] = new[] { new Entry { Title = "First", Link = "http://example.org/1", Published = new DateTime(2024, 3, 1, 10, 0, 0), Categories = new[] { "a" } } },
                ["/more"] = new[] { new Entry { Title = "Second", Link = "http://example.org/2", Published = new DateTime(2024, 3, 2, 11, 30, 0), Categories = new string[0] } }
            };
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { ContentType = "application/rss+xml", Body = RssFeed(feeds[r.PathAndQuery]) }))
            {
                // Two feed URLs in one Url value, separated by a comma; FeedSource is expected
                // back in a source column on every row.
                var rows = Read($"Url={server.BaseUrl}news,{server.BaseUrl}more;FeedType=RSS;FeedSource=press");

                // One row per entry, in the order the URLs were listed.
                Assert.Equal(new[] { "First", "Second" }, rows.Select(x => x["title"]));
                Assert.Equal("http://example.org/2", rows[1]["link"]);
                // The "R" format writes the time as GMT, so the value read back is turned to UTC
                // before it is compared with the clock time the entry was given.
                Assert.Equal(new DateTime(2024, 3, 2, 11, 30, 0), ((DateTime)rows[1]["pubDate"]).ToUniversalTime());
                Assert.All(rows, x => Assert.Equal("press", x["source"]));
            }
        }

        /// <summary>
        /// The same entries as RSS 2.0, Atom and RDF: each parser finds the entries, takes Atom
        /// links from href and categories from term, and joins repeated elements with commas.
        /// </summary>
        [Theory]
        [InlineData("RSS")]
        [InlineData("Atom")]
        [InlineData("RDF")]
        public void EachFeedTypeYieldsItsEntriesAsRows(string feedType)
        {
            var entries = new[]
            {
                new Entry { Title = "One", Link = "http://example.org/one", Published = new DateTime(2024, 1, 5, 8, 0, 0), Categories = new[] { "x", "y" } },
                new Entry { Title = "Two", Link = "http://example.org/two", Published = new DateTime(2024, 1, 6, 9, 0, 0), Categories = new[] { "z" } }
            };
            // Picks the renderer for this case; the same two entries are served whatever the
            // request path.
            var render = new Dictionary<string, Func<IEnumerable<Entry>, string>> { ["RSS"] = RssFeed, ["Atom"] = AtomFeed, ["RDF"] = RdfFeed }[feedType];
            // Every format is served with the same generic content type; only FeedType in the
            // connection string differs between cases.
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { ContentType = "application/xml", Body = render(entries) }))
            {
                var rows = Read($"Url={server.BaseUrl}feed;FeedType={feedType}");

                // RDF columns are named in the {namespace}name form that XName.ToString gives,
                // while RSS and Atom columns use the bare local name.
                var titleField = feedType == "RDF" ? "{" + Rss1 + "}title" : "title";
                var linkField = feedType == "RDF" ? "{" + Rss1 + "}link" : "link";
                var categoryField = feedType == "RDF" ? "{" + Rss1 + "}category" : "category";
                Assert.Equal(new[] { "One", "Two" }, rows.Select(x => x[titleField]));
                Assert.Equal(new[] { "http://example.org/one", "http://example.org/two" }, rows.Select(x => x[linkField]));
                // The first entry's two categories come back as the single value "x,y"; the second
                // entry's one category stays "z".
                Assert.Equal(new[] { "x,y", "z" }, rows.Select(x => x[categoryField]));
            }
        }

        /// <summary>
        /// The first case names an unknown FeedType, which the message must repeat; the second
        /// gives a URL the provider cannot reach, reported as a connection that could not be
        /// established.
        /// </summary>
        [Theory]
        [InlineData("Url=http://localhost:1/feed;FeedType=Json", "Json")]
        [InlineData("Url=ftp-nonsense:;FeedType=RSS", "could not be established")]
        public void ABadConnectionStringIsRejected(string connectionString, string message)
        {
            // Only the assignment sits inside the lambda, so an exception from CreateConnection
            // fails the test instead of passing it.
            var connection = ((DbProviderFactory)Syrilix.Rss.Provider.Instance).CreateConnection();
            var exception = Assert.ThrowsAny<Exception>(() => connection.ConnectionString = connectionString);
            Assert.Contains(message, exception.Message);
        }
    }
}
