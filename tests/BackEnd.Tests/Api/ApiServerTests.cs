using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Api
{
    [Collection("Api")]
    public class ApiServerTests
    {
        private readonly HttpClient _http;
        private readonly string _directory;

        public ApiServerTests(ApiFixture fixture)
        {
            _http = fixture.Http;
            _directory = fixture.DataDirectory;
        }

        [Fact]
        public async Task ConnectionWithTwoSqliteEntitiesIsSynchronizedAndItsHistoryRead()
        {
            var left = Path.Combine(_directory, "job-left.db");
            var right = Path.Combine(_directory, "job-right.db");
            Execute(left, "CREATE TABLE Items (Id INTEGER PRIMARY KEY, Title TEXT)", "INSERT INTO Items VALUES (1, 'Apple')", "INSERT INTO Items VALUES (2, 'Pear')");
            Execute(right, "CREATE TABLE Items (Id INTEGER PRIMARY KEY, Title TEXT)");
            var entity = "{{\"name\":\"{0}\",\"providerInvariantName\":\"Mono.Data.Sqlite\",\"connectionString\":\"Data Source={1}\",\"selectStatement\":\"SELECT Id, Title FROM Items\",\"primaryKey\":\"Id\"}}";
            var body = "{\"name\":\"Job\",\"direction\":\"LeftToRight\",\"mapping\":{\"auto\":true,\"entries\":[]},\"leftEntity\":"
                       + string.Format(entity, "Fruit", left) + ",\"rightEntity\":" + string.Format(entity, "Copy", right) + "}";

            Assert.Equal(HttpStatusCode.Created, (await Send("POST", "v1/connections", body)).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Send("POST", "v1/connections/Job/startSync")).StatusCode);
            var history = new JArray();
            // The run is asynchronous and stands in the history from its start: it is over once the status says so.
            for (var i = 0; i < 600 && (history.Count == 0 || (bool)JObject.Parse(await (await Send("GET", "v1/connections/Job/status")).Content.ReadAsStringAsync())["isRunning"]); i++)
            {
                await Task.Delay(100);
                history = JArray.Parse(await (await Send("GET", "v1/connections/Job/history")).Content.ReadAsStringAsync());
            }

            Assert.Single(history);
            Assert.Equal(2, (int)history[0]["successfulCount"]);
            Assert.Equal(2, (int)history[0]["rightEntitySummary"]["inserted"]);
            Assert.Equal(new[] { "1:Apple", "2:Pear" }, Read(right));
        }

        [Fact]
        public async Task ConnectionIsCreatedRenamedCopiedAndDeleted()
        {
            var created = await Send("POST", "v1/connections", "{\"name\":\"Orders\"}");
            Assert.Equal(HttpStatusCode.Created, created.StatusCode);
            Assert.Equal("Orders", (string)JObject.Parse(await created.Content.ReadAsStringAsync())["name"]);

            var all = JArray.Parse(await (await Send("GET", "v1/connections")).Content.ReadAsStringAsync());
            Assert.Contains(all, x => (string)x["name"] == "Orders");

            Assert.Equal(HttpStatusCode.OK, (await Send("POST", "v1/connections/Orders/rename?newName=Sales")).StatusCode);
            Assert.Equal(HttpStatusCode.Created, (await Send("POST", "v1/connections/Sales/copy?newName=Sales2")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Send("DELETE", "v1/connections/Sales")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", "v1/connections/Sales")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await Send("GET", "v1/connections/Sales2/status")).StatusCode);
        }

        [Fact]
        public async Task ConnectionWithAMappingOfOnlyTheAutoFlagIsCreated()
        {
            var created = await Send("POST", "v1/connections", "{\"name\":\"AutoOnly\",\"mapping\":{\"auto\":true}}");

            Assert.Equal(HttpStatusCode.Created, created.StatusCode);
            Assert.True((bool)JObject.Parse(await created.Content.ReadAsStringAsync())["mapping"]["auto"]);
        }

        [Theory]
        [InlineData("GET", "v1/connections/Missing", HttpStatusCode.NotFound)]
        [InlineData("DELETE", "v1/connections/Missing", HttpStatusCode.NotFound)]
        [InlineData("POST", "v1/connections/Missing/startSync", HttpStatusCode.NotFound)]
        [InlineData("GET", "v1/connections/Missing/leftEntity", HttpStatusCode.NotFound)]
        [InlineData("POST", "v1/connections/Missing/rename?newName=Other", HttpStatusCode.NotFound)]
        [InlineData("POST", "v1/connections/Taken/rename?newName=Taken", HttpStatusCode.BadRequest)]
        [InlineData("POST", "v1/connections/Taken/copy?newName=a%3Ab", HttpStatusCode.BadRequest)]
        [InlineData("GET", "v1/connections/histories?count=many", HttpStatusCode.BadRequest)]
        [InlineData("POST", "v1/connections/Missing/abortSync", HttpStatusCode.NotFound)]
        [InlineData("DELETE", "v1/connections/Missing/log", HttpStatusCode.NotFound)]
        [InlineData("GET", "v1/connections/Missing/supportPackage", HttpStatusCode.NotFound)]
        [InlineData("GET", "v1/connections/Taken/middleEntity/dynamicColumns/X", HttpStatusCode.BadRequest)]
        [InlineData("GET", "v1/connections/Taken/leftEntity/dynamicColumns/Missing", HttpStatusCode.NotFound)]
        [InlineData("POST", "v1/connections/Taken/rightEntity/dynamicColumns/validateExpression", HttpStatusCode.BadRequest)]
        [InlineData("PUT", "v1/server/globalLogLevel/loud", HttpStatusCode.BadRequest)]
        public async Task ConnectionRoutesAnswerErrors(string method, string url, HttpStatusCode expected)
        {
            await Send("POST", "v1/connections", "{\"name\":\"Taken\"}");

            var response = await Send(method, url);

            Assert.Equal(expected, response.StatusCode);
        }

        [Fact]
        public async Task ServerAndProviderRoutesAnswer()
        {
            var server = await Send("GET", "v1/server");
            Assert.Equal(HttpStatusCode.OK, server.StatusCode);
            Assert.NotNull((string)JObject.Parse(await server.Content.ReadAsStringAsync())["version"]);

            // No license file is installed where LicenseFilePath points.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("GET", "v1/server/license")).StatusCode);
            Assert.Equal(JTokenType.Array, JToken.Parse(await (await Send("GET", "v1/providers")).Content.ReadAsStringAsync()).Type);
        }

        private static DbConnection Open(string database)
        {
            var connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection();
            connection.ConnectionString = "Data Source=" + database;
            connection.Open();
            return connection;
        }

        internal static void Execute(string database, params string[] statements)
        {
            using (var connection = Open(database))
            {
                foreach (var sql in statements)
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        internal static List<string> Read(string database)
        {
            var rows = new List<string>();
            using (var connection = Open(database))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT Id, Title FROM Items ORDER BY Id";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(reader.GetValue(0) + ":" + reader.GetValue(1));
                    }
                }
            }
            return rows;
        }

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
