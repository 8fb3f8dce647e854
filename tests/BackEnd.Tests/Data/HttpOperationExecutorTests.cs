using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Operations;
using Syrilix.Data.Sdr.Operations.Http;
using Syrilix.Data.Sdr.Serialization.Json;
using Syrilix.Http;
using Xunit;
using Record = Syrilix.Data.Sdr.Record;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// Reads and writes records through <see cref="HttpOperationExecutor"/> against a small JSON service on localhost.
    /// </summary>
    public class HttpOperationExecutorTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _baseUrl;
        private readonly List<string> _requests = new List<string>();
        private readonly JsonRecordSerializer _serializer = new JsonRecordSerializer(false, false, null);

        public HttpOperationExecutorTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _baseUrl = "http://localhost:" + port + "/items";
            _listener.Prefixes.Add(_baseUrl + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                var request = context.Request;
                string body;
                using (var reader = new StreamReader(request.InputStream))
                    body = reader.ReadToEnd();
                lock (_requests)
                    _requests.Add(request.HttpMethod + " " + request.Url.PathAndQuery + " " + body.Replace("\r", "").Replace("\n", "").Replace(" ", ""));

                string answer = null;
                if (request.HttpMethod == "GET" && request.Url.Query == "")
                {
                    context.Response.Headers["X-Next"] = _baseUrl + "/?page=2";
                    answer = "[{\"Id\":1,\"Name\":\"a\"},{\"Id\":2,\"Name\":\"b\"}]";
                }
                else if (request.HttpMethod == "GET")
                    answer = "[{\"Id\":3,\"Name\":\"c\"}]";
                else if (request.HttpMethod == "POST")
                    answer = "{\"Id\":7}";
                else if (request.HttpMethod == "PUT")
                    answer = "[{\"Id\":8},{\"Id\":9}]";

                if (answer == null)
                    context.Response.StatusCode = 204;
                else
                {
                    var bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                context.Response.Close();
            }
        }

        private HttpOperationExecutor CreateExecutor(HttpClient client)
        {
            var configurator = new HttpRequestConfiguratorCollection(new IHttpRequestRecordOperationConfigurator[]
            {
                new RecordInBodyRequestConfigurator(Operation.Insert, HttpMethod.Post, _serializer),
                new RecordInBodyRequestConfigurator(Operation.Update, HttpMethod.Put, _serializer),
                new DeleteRequestConfigurator()
            });
            return new HttpOperationExecutor(client, new JsonSerializationManager(_serializer), new HeaderPagingHandler(),
                configurator, new OneByOneExecutor(client, new Type[0]), new SkippedRequestRetryCondition());
        }

        [Theory]
        [InlineData(0, new long[] { 1, 2, 3 })]
        [InlineData(2, new long[] { 1, 2 })]
        public async Task RecordsAreReadPageByPageUpToTheLimit(int limit, long[] expectedIds)
        {
            using (var client = new HttpClient())
            {
                var records = await CreateExecutor(client).ReadRecords(_baseUrl + "/", limit == 0 ? Limit.Unrestricted : (Limit)limit, new Progress<int>(), CancellationToken.None);

                Assert.Equal(expectedIds, records.Select(x => (long)x["Id"]));
                Assert.Equal(limit == 0 ? 2 : 1, _requests.Count);
            }
        }

        [Fact]
        public async Task OperationsAreSentAndTheirResultsMergedIntoTheRecords()
        {
            var schema = new Schema();
            schema.AddField(new Field("Id", typeof(long)));
            schema.AddField(new Field("Name", typeof(string)));
            var insert = new RecordOperation(Operation.Insert, new Record(new Dictionary<string, object> { { "Name", "new" } }));
            var update = new RecordOperation(Operation.Update, new Record(new Dictionary<string, object> { { "Id", 8L }, { "Name", "x" } }));
            var delete = new RecordOperation(Operation.Delete, new Record(new Dictionary<string, object> { { "Id", 2L } }));
            var processed = new List<RecordOperation>();

            using (var client = new HttpClient())
                await CreateExecutor(client).Execute(_baseUrl + "/", schema, new[] { insert, update, delete }, processed.Add, CancellationToken.None);

            Assert.Equal(new[] { insert, update, delete }, processed);
            Assert.True(insert.Success);
            Assert.Equal(7L, insert.Record["Id"]);
            Assert.False(update.Success);
            Assert.True(delete.Success && delete.Executed);
            Assert.Equal(new[] { "POST", "PUT", "DELETE" }, _requests.Select(x => x.Split(' ')[0]));
            Assert.Contains("{\"Name\":\"new\"}", _requests[0]);
        }

        [Fact]
        public async Task AnOperationWhoseRequestCannotBeBuiltLeavesTheOthersResultsInPlace()
        {
            var schema = new Schema();
            schema.AddField(new Field("Id", typeof(long)));
            schema.AddField(new Field("Name", typeof(string)));
            var broken = new RecordOperation(Operation.Insert, new Record(new Dictionary<string, object> { { "Name", "broken" } }));
            var insert = new RecordOperation(Operation.Insert, new Record(new Dictionary<string, object> { { "Name", "new" } }));
            var processed = new List<RecordOperation>();

            using (var client = new HttpClient())
            {
                var configurator = new HttpRequestConfiguratorCollection(new IHttpRequestRecordOperationConfigurator[]
                {
                    new FailingConfigurator("broken"),
                    new RecordInBodyRequestConfigurator(Operation.Insert, HttpMethod.Post, _serializer)
                });
                var executor = new HttpOperationExecutor(client, new JsonSerializationManager(_serializer), new HeaderPagingHandler(),
                    configurator, new OneByOneExecutor(client, new Type[0]), new SkippedRequestRetryCondition());
                await executor.Execute(_baseUrl + "/", schema, new[] { broken, insert }, processed.Add, CancellationToken.None);
            }

            Assert.Equal(new[] { broken, insert }, processed);
            Assert.False(broken.Success);
            Assert.False(broken.Record.Contains("Id"));
            Assert.True(insert.Success);
            Assert.Equal(7L, insert.Record["Id"]);
        }

        private class FailingConfigurator : IHttpRequestRecordOperationConfigurator
        {
            private readonly string _name;

            public FailingConfigurator(string name)
            {
                _name = name;
            }

            public Task Configure(HttpRequestMessage request, Schema schema, RecordOperation recordOperation)
            {
                if ((string)recordOperation.Record["Name"] == _name)
                    throw new InvalidOperationException("The request cannot be built.");
                return Task.FromResult(0);
            }
        }

        private class JsonSerializationManager : IHttpSerializationManager
        {
            private readonly JsonRecordSerializer _serializer;

            public JsonSerializationManager(JsonRecordSerializer serializer)
            {
                _serializer = serializer;
            }

            public string AcceptedMediaTypes => _serializer.MediaType;

            public async Task<IEnumerable<Record>> Deserialize(HttpResponseMessage response)
            {
                return _serializer.Deserialize(await response.Content.ReadAsStringAsync());
            }
        }

        private class HeaderPagingHandler : IHttpPagingHandler
        {
            public Task<HttpRequestMessage> GetNextRequest(HttpResponseMessage response)
            {
                IEnumerable<string> next;
                return Task.FromResult(response.Headers.TryGetValues("X-Next", out next)
                    ? new HttpRequestMessage(HttpMethod.Get, next.First())
                    : null);
            }
        }
    }
}
