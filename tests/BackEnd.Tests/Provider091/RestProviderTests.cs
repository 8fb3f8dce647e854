using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using BackEnd.Tests.Providers;
using dwo220E;
using MelmeTro;
using Xunit;

namespace BackEnd.Tests.Provider091
{
    /// <summary>
    /// The REST provider's delimited-file reader (DelimitedFileReader) run on its own, behind the licence check: a file or a
    /// localhost URL read into rows; the delimiter rule; the licence check of the write command.
    /// </summary>
    public class RestProviderTests
    {
        private static List<MIRORELItem> Read(MIRORELItem input)
        {
            MIRORELContext context = new MIRORELContext(input);
            context.SetObject("connection", new rg("", null));
            new DelimitedFileReader().Exec(context);
            return context.Rows;
        }

        private static MIRORELItem Input(string uri, string format)
        {
            MIRORELItem input = new MIRORELItem();
            input.SetAttr("URI", uri);
            input.SetAttr("HDR", "true");
            input.SetAttr("FMT", format);
            return input;
        }

        [Fact]
        public void ReadsALocalDelimitedFileIntoRows()
        {
            string folder = Path.Combine(Path.GetTempPath(), "t091_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "people.txt");
                File.WriteAllText(file, "Name;City\r\n\"Ann; Lee\";Oslo\r\nBob;\"Rome\"\r\n");
                List<MIRORELItem> rows = Read(Input(file, "Delimited(;)"));
                Assert.Equal(2, rows.Count);
                Assert.Equal("Ann; Lee", rows[0].GetAttr("Name"));
                Assert.Equal("Oslo", rows[0].GetAttr("City"));
                Assert.Equal("Rome", rows[1].GetAttr("City"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ReadsAUrlIntoRows()
        {
            using (LocalHttpServer server = new LocalHttpServer(request => new LocalHttpServer.Reply { ContentType = "text/csv", Body = "id,total\n7,12.5\n" }))
            {
                List<MIRORELItem> rows = Read(Input(server.BaseUrl + "orders.csv", null));
                Assert.Single(rows);
                Assert.Equal("7", rows[0].GetAttr("id"));
                Assert.Equal("12.5", rows[0].GetAttr("total"));
                Assert.Equal("GET", server.Requests[0].Method);
                Assert.Equal("/orders.csv", server.Requests[0].PathAndQuery);
            }
        }

        [Fact]
        public void ReadsAGzipAndAZipAtAUrlIntoRows()
        {
            byte[] csv = System.Text.Encoding.UTF8.GetBytes("id,total\n7,12.5\n8,3\n");
            MemoryStream gzip = new MemoryStream();
            using (GZipStream zipper = new GZipStream(gzip, CompressionMode.Compress, true)) zipper.Write(csv, 0, csv.Length);
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (Stream entry = archive.CreateEntry("orders.csv").Open()) entry.Write(csv, 0, csv.Length);
            string baseUrl = "http://localhost:" + LocalHttpServer.GetFreePort() + "/";
            List<string> paths = new List<string>();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(baseUrl);
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext call = listener.GetContext();
                            lock (paths) paths.Add(call.Request.Url.AbsolutePath);
                            byte[] body = call.Request.Url.AbsolutePath.EndsWith(".gz") ? gzip.ToArray() : zip.ToArray();
                            call.Response.ContentLength64 = body.Length;
                            call.Response.OutputStream.Write(body, 0, body.Length);
                            call.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
                foreach (string name in new[] { "orders.csv.gz", "orders.zip" })
                {
                    List<MIRORELItem> rows = Read(Input(baseUrl + "data/" + name, null));
                    Assert.Equal(2, rows.Count);
                    Assert.Equal("7", rows[0].GetAttr("id"));
                    Assert.Equal("12.5", rows[0].GetAttr("total"));
                    Assert.Equal("3", rows[1].GetAttr("total"));
                }
            }
            Assert.Equal(new[] { "/data/orders.csv.gz", "/data/orders.zip" }, paths.ToArray());
        }

        [Fact]
        public void TheTablesAreThoseTheDiscoveryFindsAtTheUri()
        {
            string file = Path.Combine(Path.GetTempPath(), "t091_" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, "{\"people\":[{\"name\":\"Ann\"},{\"name\":\"Bob\"}]}");
            try
            {
                EvdeFen.Sql.TableInfo[] tables = new rg("URI=" + file + ";XPath=/json/people", null).GetTables(null, null, null);
                Assert.Single(tables);
                Assert.Equal("people", tables[0].GetTableName());
                Assert.Equal("/json/people", tables[0].GetExtraInfo("other:xpath"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AHeaderIsReadWhateverTheChunkItEndsInAndCountedWithASchema()
        {
            string folder = Path.Combine(Path.GetTempPath(), "t091_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // a zip entry whose header line runs past the first chunk the archive reader hands over
                string header = "id,total";
                for (int i = 0; i < 1500; i++) header += ",extra" + i;
                byte[] csv = System.Text.Encoding.UTF8.GetBytes(header + "\n7,12.5\n8,3\n");
                string zip = Path.Combine(folder, "orders.zip");
                using (ZipArchive archive = new ZipArchive(File.Create(zip), ZipArchiveMode.Create))
                using (Stream entry = archive.CreateEntry("orders.csv").Open()) entry.Write(csv, 0, csv.Length);
                List<MIRORELItem> rows = Read(Input(zip, null));
                Assert.Equal(2, rows.Count);
                Assert.Equal("7", rows[0].GetAttr("id"));
                Assert.Equal("3", rows[1].GetAttr("total"));

                // HDR and IgnoreIncompleteRows with the columns from schema.ini: only the short row is left out
                File.WriteAllText(Path.Combine(folder, "schema.ini"), "[people.csv]\r\nFormat=CSVDelimited\r\nColNameHeader=True\r\nCol1=Name Text\r\nCol2=City Text\r\n");
                File.WriteAllText(Path.Combine(folder, "people.csv"), "Name,City\r\nAnn,Oslo\r\nBob\r\nCy,Rome\r\n");
                MIRORELItem input = Input(Path.Combine(folder, "people.csv"), null);
                input.SetAttr("IgnoreIncompleteRows", "true");
                rows = Read(input);
                Assert.Equal(new[] { "Ann|Oslo", "Cy|Rome" }, rows.ConvertAll(row => row.GetAttr("Name") + "|" + row.GetAttr("City")).ToArray());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AValueSetInAJsonBodyKeepsTheSiblingsWhoseNamesItBeginsWith()
        {
            MIRORELItem item = new MIRORELItem();
            item.SetAttr("ContentType", "application/json");
            item.SetAttr("data", "{\"o\":{\"a\":1}}");
            FnI.W(item, "/o/ab", "2", JsonValueKinds.P);
            Assert.Equal("{\"o\":{\"a\":1,\"ab\":2}}", item.GetAttr("data"));

            // every path is taken under /json, not only those up to the first with a parent in the body
            item.SetAttr("data", "{\"o\":{\"a\":1},\"q\":{\"b\":2}}");
            EcB<string> paths = new EcB<string>();
            EcB<string> values = new EcB<string>();
            EcB<int> types = new EcB<int>();
            paths.Add("/o/x"); values.Add("3"); types.Add(JsonValueKinds.P);
            paths.Add("/q/z"); values.Add("4"); types.Add(JsonValueKinds.P);
            FnI.b(item, paths, values, types);
            Newtonsoft.Json.Linq.JObject body = Newtonsoft.Json.Linq.JObject.Parse(item.GetAttr("data"));
            Assert.Equal(new[] { "a=1", "b=2", "x=3", "z=4" }, new[] { "o.a", "q.b", "o.x", "q.z" }.Select(name => name.Substring(2) + "=" + body.SelectToken(name)).ToArray());
        }

        [Fact]
        public void AnEmptyDelimiterIsRefused()
        {
            MIRORELException error = Assert.Throws<MIRORELException>(() => FileFormatSettings.E("Delimited()"));
            Assert.Equal("300", error.GetCode());
        }

        [Fact]
        public void WritingNeedsALicence()
        {
            MIRORELItem input = new MIRORELItem();
            input.SetAttr("query", "INSERT INTO people (Name) VALUES ('Cy')");
            MIRORELContext context = new MIRORELContext(input);
            context.SetObject("connection", new rg("Location=" + Path.GetTempPath(), null));
            MIRORELException error = Assert.Throws<MIRORELException>(() => new CsvTableModifyCommand().Exec(context));
            Assert.Contains("not licensed", error.Message);
        }
    }
}
