using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using BackEnd.Tests.Providers;
using MelmeTro;
using rro220s;
using Xunit;

namespace BackEnd.Tests.Rss092
{
    public class RssLocationTests
    {
        private const string Feed = "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Local</title>" +
            "<item><title>First</title></item><item><title>Second</title></item></channel></rss>";

        /// <summary>Serves the files of folder; a missing file is a 404 with a storage-style error body.</summary>
        private static LocalHttpServer ServeFolder(string folder, Func<LocalHttpServer.Request, bool> accept = null)
        {
            return new LocalHttpServer(request =>
            {
                if (accept != null && !accept(request))
                    return new LocalHttpServer.Reply { Status = 403, ContentType = "application/xml", Body = "<?xml version=\"1.0\"?><Error><Code>AuthenticationFailed</Code><Message>Bad signature.</Message></Error>" };
                string relative = request.PathAndQuery.Split('?')[0].TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
                string path = Path.Combine(folder, relative);
                if (!File.Exists(path))
                    return new LocalHttpServer.Reply { Status = 404, ContentType = "application/xml", Body = "<?xml version=\"1.0\"?><Error><Code>BlobNotFound</Code><Message>The specified blob does not exist.</Message></Error>" };
                return new LocalHttpServer.Reply { ContentType = "application/rss+xml", Body = File.ReadAllText(path) };
            });
        }

        private static string FeedFolder(string relative)
        {
            string folder = Path.Combine(Path.GetTempPath(), "rss092-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(folder, relative.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, Feed);
            return folder;
        }

        private static string[] ItemTitles(Stream stream)
        {
            XDocument document = XDocument.Load(stream);
            return Array.ConvertAll(new System.Collections.Generic.List<XElement>(document.Descendants("item")).ToArray(), item => (string)item.Element("title"));
        }

        [Fact]
        public void HttpLocation_ReadsFeedFromLocalFolder()
        {
            string folder = FeedFolder("feeds/news.xml");
            using (LocalHttpServer server = ServeFolder(folder))
            {
                RSSHttpLocation location = new RSSHttpLocation();
                using (Stream stream = location.Open(server.BaseUrl + "feeds/news.xml", "r", false))
                {
                    Assert.Equal(new[] { "First", "Second" }, ItemTitles(stream));
                }
                Assert.Equal("news.xml", location.GetName(server.BaseUrl + "feeds/news.xml"));
            }
        }

        [Theory]
        [InlineData("rw")]
        [InlineData("r+")]
        [InlineData("w+")]
        public void HttpLocation_RefusesReadWriteAndAppend(string mode)
        {
            RSSHttpLocation location = new RSSHttpLocation();
            Assert.Throws<NotSupportedException>(() => location.Open("http://localhost:1/feed.xml", mode, false));
        }

        private static string Sign(string key, string text)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Convert.FromBase64String(key)))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>Accepts a request whose Authorization is the shared-key signature of its date and path with key.</summary>
        private static Func<LocalHttpServer.Request, bool> SignedWith(string key)
        {
            return request =>
            {
                string date = request.Headers["x-ms-date"];
                string path = request.PathAndQuery.Split('?')[0];
                string expected = "SharedKey acct:" + Sign(key, "GET\n\n\n\nx-ms-date:" + date + "\n/acct" + path);
                return request.Headers["Authorization"] == expected;
            };
        }

        [Fact]
        public void AzureLocation_ReadsBlobSignedWithSharedKey()
        {
            // The key holds '+' characters, which a query string turns into spaces.
            const string key = "++++AQID";
            string folder = FeedFolder("acct/feeds/news.xml");
            using (LocalHttpServer server = ServeFolder(folder, SignedWith(key)))
            {
                string url = server.BaseUrl.Replace("http://", "mscs://") + "acct/feeds/news.xml?SharedKey=" + key;
                using (Stream stream = new AzureStorageLocation().Db(url, "r", false))
                {
                    Assert.Equal(new[] { "First", "Second" }, ItemTitles(stream));
                }
            }
        }

        [Fact]
        public void AzureLocation_CopiesAfterALastModifiedQueryAndReportsTheStatusOfAHeadError()
        {
            // As the blob service answers: HEAD gives the blob's headers (an error only its status and error-code
            // header), GET its content, PUT stores it.
            Dictionary<string, string> blobs = new Dictionary<string, string> { { "/acct/feeds/news.xml", Feed } };
            using (LocalHttpServer server = new LocalHttpServer(request =>
            {
                string path = request.PathAndQuery.Split('?')[0];
                if (request.Method == "PUT")
                {
                    lock (blobs)
                        blobs[path] = request.Body;
                    return new LocalHttpServer.Reply { Status = 201 };
                }
                string blob;
                lock (blobs)
                    blobs.TryGetValue(path, out blob);
                if (blob == null)
                {
                    LocalHttpServer.Reply missing = new LocalHttpServer.Reply { Status = 404, ContentType = "application/xml" };
                    missing.Headers["x-ms-error-code"] = "BlobNotFound";
                    if (request.Method != "HEAD")
                        missing.Body = "<?xml version=\"1.0\"?><Error><Code>BlobNotFound</Code><Message>The specified blob does not exist.</Message></Error>";
                    return missing;
                }
                LocalHttpServer.Reply found = new LocalHttpServer.Reply { ContentType = "application/rss+xml", Body = request.Method == "HEAD" ? "" : blob };
                found.Headers["Last-Modified"] = "Tue, 02 Mar 2021 10:00:00 GMT";
                return found;
            }))
            {
                // Two connections per host, as .NET's default: a response left open holds one (Mono's client frees a
                // HEAD's connection by itself, so there the copy completes either way).
                ServicePointManager.FindServicePoint(new Uri(server.BaseUrl)).ConnectionLimit = 2;
                string root = server.BaseUrl.Replace("http://", "mscs://") + "acct/feeds/";
                AzureStorageLocation location = new AzureStorageLocation();
                Assert.Equal(TimeHelpers.d(new DateTime(2021, 3, 2, 10, 0, 0, DateTimeKind.Utc).ToLocalTime().Ticks), location.NY(root + "news.xml?SharedKey=AQID"));
                Task copy = Task.Run(() => location.mj(root + "news.xml?SharedKey=AQID", root + "copy.xml?SharedKey=AQID"));
                Assert.True(copy.Wait(TimeSpan.FromSeconds(30)), "The copy did not complete.");
                lock (blobs)
                    Assert.Equal(Feed, blobs["/acct/feeds/copy.xml"]);
                ScriptEngineException error = Assert.Throws<ScriptEngineException>(() => location.NY(root + "missing.xml?SharedKey=AQID"));
                Assert.Equal("(404) Not Found", error.Message);
            }
        }

        [Theory]
        [InlineData("acct/feeds/missing.xml?SharedKey=AQID", "(BlobNotFound) The specified blob does not exist.")]
        [InlineData("acct/feeds/news.xml?SharedKey=AQIDBA==", "(AuthenticationFailed) Bad signature.")]
        [InlineData("acct/feeds/news.xml", "The Azure SharedKey is required on the query string")]
        public void AzureLocation_Errors(string path, string message)
        {
            string folder = FeedFolder("acct/feeds/news.xml");
            using (LocalHttpServer server = ServeFolder(folder, SignedWith("AQID")))
            {
                string url = server.BaseUrl.Replace("http://", "mscs://") + path;
                ScriptEngineException error = Assert.Throws<ScriptEngineException>(() => new AzureStorageLocation().Db(url, "r", false).Dispose());
                Assert.Equal(message, error.Message);
            }
        }
    }
}
