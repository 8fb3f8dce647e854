/*
 * Exercises the routes for dynamic columns, entity preview and validation, runs under deletion
 * protection, logs and server settings, through the shared fixture's in-memory HttpClient. Each
 * test builds its own pair of SQLite files with CreateConnection, which then posts a LeftToRight
 * connection with automatic mapping over them. Send builds a request with an optional JSON body,
 * and Json parses any response body. Run starts a synchronization and polls the history and status
 * routes until it is over. Connection and file names differ per test because every test in the
 * collection shares one synchronization system and one data folder.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Syrilix.Diagnostics;
using Xunit;

namespace BackEnd.Tests.Api
{
    /// <summary>
    /// The dynamic column, data entity, run control, log and server routes, through the controllers over SQLite.
    /// </summary>
    [Collection("Api")]
    public class ApiServerRouteTests
    {
        /// <summary>
        /// Both fields come from the collection fixture, so every test here talks to the same
        /// in-memory server and writes into the same folder.
        /// </summary>
        private readonly HttpClient _http;
        private readonly string _directory;

        public ApiServerRouteTests(ApiFixture fixture)
        {
            _http = fixture.Http;
            _directory = fixture.DataDirectory;
        }

        [Fact]
        public async Task DynamicColumnIsCreatedUpdatedValidatedAndCalculated()
        {
            // The left table holds only row 2, so the data preview later shows Id 2 with its
            // calculated column.
            await CreateConnection("Columns", "columns-left.db", "columns-right.db", "INSERT INTO Items VALUES (2, 'Pear')");
            const string columns = "v1/connections/Columns/leftEntity/dynamicColumns/";

            // The body is the expression sent as a JSON string. A second POST under the same
            // column name gets 400 Bad Request.
            Assert.Equal(HttpStatusCode.OK, (await Send("POST", columns + "Double", "\"return Id * 2;\"")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", columns + "Double", "\"return 1;\"")).StatusCode);
            // The PUT renames Double to Triple and replaces its expression, so the old name
            // answers 404 afterwards.
            var updated = await Json(await Send("PUT", columns + "Double", "{\"name\":\"Triple\",\"expression\":\"return Id * 3;\"}"));
            Assert.Equal("Triple", (string)updated["name"]);
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", columns + "Double")).StatusCode);

            // Validation answers with an array whose first item carries a severity. The stored
            // expression passes, while validateExpression checks an unstored one that names Idd, a
            // column the table does not have.
            Assert.Equal("success", (string)(await Json(await Send("GET", columns + "Triple/validate")))[0]["severity"]);
            var invalid = await Json(await Send("POST", columns + "validateExpression", "\"return Idd;\""));
            Assert.Equal("error", (string)invalid[0]["severity"]);

            // top=1 reads the single left row, Id 2, whose Triple value is 2 × 3 = 6. The value
            // comes back as a string in a key/value list.
            var data = await Json(await Send("GET", "v1/connections/Columns/leftEntity/data?top=1"));
            Assert.Contains(data["records"][0], x => (string)x["key"] == "Triple" && (string)x["value"] == "6");
        }

        [Fact]
        public async Task DataEntityIsPreviewedAndValidated()
        {
            // Two left rows, so that top=2 can return both of them.
            await CreateConnection("Preview", "preview-left.db", "preview-right.db", "INSERT INTO Items VALUES (1, 'Apple')", "INSERT INTO Items VALUES (2, 'Pear')");
            // This entity is sent in the request body and is not stored in the connection, so
            // preview and validation work on it directly.
            var entity = Entity("Other", Path.Combine(_directory, "preview-left.db"), "SELECT Id, Title FROM Items");

            var data = await Json(await Send("POST", "v1/connections/Preview/data?top=2", entity));
            Assert.Equal(2, data["records"].Count());
            var validation = await Json(await Send("POST", "v1/connections/Preview/validateEntity", entity));
            Assert.True((bool)validation["selectStatement"]["isValid"]);
            // The same entity also passes the primary key check of the validation route that
            // stands outside any connection.
            Assert.True((bool)(await Json(await Send("POST", "v1/dataEntity/validate", entity)))["primaryKey"]["isValid"]);

            // A provider that opens its connection only to read passes the read's error on as it is.
            var unknownColumn = Entity("Other", Path.Combine(_directory, "preview-left.db"), "SELECT Nope FROM Items");
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", "v1/dataEntity/validate", unknownColumn)).StatusCode);
        }

        [Fact]
        public async Task RunIgnoringDeletionProtectionDeletesWhatTheLastRunRefusedAndItsLogIsReadAndDeleted()
        {
            // The left file starts with row 1 only and the right file gets rows 1 to 3, so a
            // left-to-right run wants to delete rows 2 and 3 on the right.
            await CreateConnection("Guarded", "guarded-left.db", "guarded-right.db", "INSERT INTO Items VALUES (1, 'Apple')");
            var right = Path.Combine(_directory, "guarded-right.db");
            ApiServerTests.Execute(right, "INSERT INTO Items VALUES (1, 'Apple')", "INSERT INTO Items VALUES (2, 'Pear')", "INSERT INTO Items VALUES (3, 'Plum')");
            // Aborting before any run answers with a plain JSON string, not an error status.
            Assert.Equal("Connection 'Guarded' was not running.", (string)await Json(await Send("POST", "v1/connections/Guarded/abortSync")));

            // Two of three rows to delete is more than the threshold of 30 percent; the flag sets aside a protection
            // that stopped the last run only.
            await Run("v1/connections/Guarded/startSync/true", 1);
            // No earlier run was stopped, so the flag has no effect yet. Deleting 2 of 3 rows is
            // about 67 percent, so the deletion is refused and all three right rows remain.
            Assert.Equal(3, ApiServerTests.Read(right).Count);
            // This time the previous run is the refused one, so rows 2 and 3 are deleted. Run
            // waits until the history holds two entries.
            await Run("v1/connections/Guarded/startSync/true", 2);
            Assert.Equal(new[] { "1:Apple" }, ApiServerTests.Read(right));

            Assert.Equal(HttpStatusCode.OK, (await Send("GET", "v1/connections/executingStatus")).StatusCode);
            // The log is read with a POST. After the DELETE, the same read returns an empty array.
            Assert.NotEmpty(await Json(await Send("POST", "v1/connections/Guarded/log")));
            Assert.Equal(HttpStatusCode.OK, (await Send("DELETE", "v1/connections/Guarded/log")).StatusCode);
            Assert.Empty(await Json(await Send("POST", "v1/connections/Guarded/log")));
        }

        [Fact]
        public async Task ServerLogLevelLicenceAndSupportPackageRoutesAnswer()
        {
            // Logger.MinLoggingLevel is process-wide, so it is saved here and restored in finally,
            // along with a PUT of info through the route, whether or not the asserts pass.
            var level = Logger.MinLoggingLevel;
            try
            {
                // The PUT and the GET both answer with the level as a JSON string.
                Assert.Equal("debug", (string)await Json(await Send("PUT", "v1/server/globalLogLevel/debug")));
                Assert.Equal("debug", (string)await Json(await Send("GET", "v1/server/globalLogLevel")));
            }
            finally
            {
                await Send("PUT", "v1/server/globalLogLevel/info");
                Logger.MinLoggingLevel = level;
            }

            // The licence check refuses a file that is not a signed licence, and nothing is installed.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", "v1/server/license", "\"<License />\"")).StatusCode);
            Assert.False(File.Exists(Path.Combine(_directory, "License.xml")));
            // Validating with no licence installed still answers 200 OK.
            Assert.Equal(HttpStatusCode.OK, (await Send("GET", "v1/server/license/validate")).StatusCode);

            var package = await Send("GET", "v1/server/globalSupportPackage");
            // The support package is served as a zip archive, which is then opened straight from
            // the response stream.
            Assert.Equal("application/zip", package.Content.Headers.ContentType.MediaType);
            using (var zip = new ZipArchive(await package.Content.ReadAsStreamAsync()))
            {
                // The log configuration that the log level was written to, read back for the values it must mask.
                Assert.Contains(zip.Entries, x => x.Name == "nlog.config");
            }
        }

        /// <summary>
        /// Creates both SQLite files in the data folder with the same Items table and puts the
        /// given rows only into the left one. It then posts a connection whose two entities read
        /// Items from each file, and requires 201 Created.
        /// </summary>
        private async Task CreateConnection(string name, string left, string right, params string[] leftRows)
        {
            left = Path.Combine(_directory, left);
            right = Path.Combine(_directory, right);
            ApiServerTests.Execute(left, new[] { "CREATE TABLE Items (Id INTEGER PRIMARY KEY, Title TEXT)" }.Concat(leftRows).ToArray());
            ApiServerTests.Execute(right, "CREATE TABLE Items (Id INTEGER PRIMARY KEY, Title TEXT)");
            var body = "{\"name\":\"" + name + "\",\"direction\":\"LeftToRight\",\"mapping\":{\"auto\":true,\"entries\":[]},\"leftEntity\":"
                       + Entity("Source", left, "SELECT Id, Title FROM Items") + ",\"rightEntity\":" + Entity("Target", right, "SELECT Id, Title FROM Items") + "}";
            Assert.Equal(HttpStatusCode.Created, (await Send("POST", "v1/connections", body)).StatusCode);
        }

        /// <summary>
        /// Starts a run with a POST and waits until the history holds at least `runs` entries and
        /// the status reports isRunning false. It polls every 100 ms for at most 600 rounds, about
        /// a minute, and the loop ends after the last round either way.
        /// </summary>
        private async Task Run(string url, int runs)
        {
            Assert.Equal(HttpStatusCode.OK, (await Send("POST", url)).StatusCode);
            // The run is asynchronous and stands in the history from its start: it is over once the status says so.
            var connection = url.Substring(0, url.IndexOf("/startSync"));
            // The status is read only once the history is long enough, because || skips its right
            // side when the count is still short.
            for (var i = 0; i < 600 && ((await Json(await Send("GET", connection + "/history"))).Count() < runs || (bool)(await Json(await Send("GET", connection + "/status")))["isRunning"]); i++)
            {
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// Builds the JSON of a SQLite entity keyed on Id, with a deletion protection threshold of
        /// 30 percent. Its connection string is "Data Source=" followed by the file path.
        /// </summary>
        private static string Entity(string name, string database, string select)
        {
            return "{\"name\":\"" + name + "\",\"providerInvariantName\":\"Mono.Data.Sqlite\",\"connectionString\":\"Data Source="
                   + database + "\",\"selectStatement\":\"" + select + "\",\"primaryKey\":\"Id\",\"deletionProtectionThreshold\":30}";
        }

        /// <summary>
        /// Parses any JSON value, so callers can index objects and arrays or cast a plain string.
        /// </summary>
        private static async Task<JToken> Json(HttpResponseMessage response)
        {
            return JToken.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The method name is used as given, and a body, when there is one, goes out as UTF-8
        /// application/json. Relative URLs resolve against the fixture's localhost base address.
        /// </summary>
        private Task<HttpResponseMessage> Send(string method, string url, string json = null)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (json != null)
            {
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            }
            return _http.SendAsync(request);
        }
    }
}
