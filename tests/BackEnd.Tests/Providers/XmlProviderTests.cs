/*
 * Tests a provider that runs SELECT statements with XPath-like paths over XML documents. Orders
 * renders an orders document, and Query opens a factory connection on a URL or a file path and
 * loads the reader into a DataTable. One test drives XmlTableSource directly on a temporary folder
 * to check how documents are merged and keyed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BackEnd.Tests.Providers
{
    public class XmlProviderTests
    {
        /// <summary>
        /// Each order becomes an order element, with the id as an attribute and the customer as a
        /// child element.
        /// </summary>
        private static string Orders(params (int Id, string Customer)[] orders) => new XDocument(
            new XElement("orders", orders.Select(x => new XElement("order", new XAttribute("id", x.Id), new XElement("customer", x.Customer))))).ToString();

        /// <summary>
        /// Only the Url key is set, so either an HTTP URL or a local path can be passed; Load reads
        /// every row before the reader and connection are disposed.
        /// </summary>
        private static DataTable Query(string url, string query)
        {
            var factory = (DbProviderFactory)Syrilix.Xml.Provider.Instance;
            using (var connection = factory.CreateConnection())
            {
                connection.ConnectionString = "Url=" + url;
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = query;
                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }

                return table;
            }
        }

        [Fact]
        public void SelectsRecordsOfADocumentOverHttpThroughTheFactory()
        {
            var data = new[] { (1, "Ann"), (2, "Bob"), (3, "Cid") };
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { ContentType = "application/xml", Body = Orders(data) }))
            {
                // @id selects the attribute, aliased to Id, while customer selects the child
                // element by name.
                var table = Query(server.BaseUrl + "orders", "SELECT @id AS Id, customer FROM /orders/order");

                // The values come back as strings: an int 1 would not equal the expected "1".
                Assert.Equal(new[] { "1", "2", "3" }, table.Rows.Cast<DataRow>().Select(x => x["Id"]));
                Assert.Equal(new[] { "Ann", "Bob", "Cid" }, table.Rows.Cast<DataRow>().Select(x => x["customer"]));
                // A single request shows the document is fetched once for the query.
                Assert.Single(server.Requests);
            }
        }

        /// <summary>
        /// A folder's documents are merged with their relative path; the key is the path alone while
        /// every document holds at most one record, and the path with the record id otherwise.
        /// </summary>
        [Theory]
        [InlineData(1, "FilePath")]
        [InlineData(2, "FilePath|L2CC_ID")]
        public void AFolderIsMergedAndKeyedByFile(int ordersInSecondFile, string key)
        {
            // A unique folder under the temp path keeps runs apart; the finally block deletes it
            // together with its files.
            var folder = Path.Combine(Path.GetTempPath(), "xml-provider-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "a.xml"), Orders((1, "Ann")));
                // Ids start at 2, so with ordersInSecondFile 2 the file holds ids 2 and 3; one
                // document then has two records, and the key must add L2CC_ID.
                File.WriteAllText(Path.Combine(folder, "b.xml"), Orders(Enumerable.Range(2, ordersInSecondFile).Select(x => (x, "C" + x)).ToArray()));

                // The source is built with a document loader and a file system object so that Load
                // can take a folder path.
                var source = new Syrilix.Xml.XmlTableSource(null, new Syrilix.Web.XDocumentLoader(), new Syrilix.CloudConnector.Common.FileSystem());
                source.Load(folder);
                var table = source.ExecuteQuery("SELECT * FROM /orders/order");

                Assert.Equal(1 + ordersInSecondFile, table.Rows.Count);
                // Separators are trimmed from both ends because the relative path may start with
                // one; Distinct leaves one value per file.
                Assert.Equal(new[] { "a.xml", "b.xml" }, table.Rows.Cast<DataRow>().Select(x => ((string)x["FilePath"]).Trim('/', '\\')).Distinct().OrderBy(x => x));
                Assert.Equal(key, string.Join("|", table.PrimaryKey.Select(x => x.ColumnName)));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AMissingFileIsReported()
        {
            // A fresh GUID file name ensures the file does not exist.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            var exception = Assert.ThrowsAny<Exception>(() => Query(path, "SELECT * FROM /a"));
            Assert.Contains("could not be found", exception.Message);
        }
    }
}
