using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BackEnd.Tests.Providers;
using Syrilix.Http;
using Syrilix.Http.ErrorHandlers;
using Syrilix.Web;
using Xunit;

namespace BackEnd.Tests.Http
{
    public class HttpExecutionTests
    {
        private static HttpClient CreateClient(params DelegatingHandler[] handlers)
        {
            HttpMessageHandler pipeline = new HttpClientHandler();
            foreach (var handler in Enumerable.Reverse(handlers))
            {
                handler.InnerHandler = pipeline;
                pipeline = handler;
            }

            return new HttpClient(pipeline);
        }

        [Fact]
        public async Task OneByOneStopsAtAnAbortingErrorAndReportsTheRestAsSkippedAndRetryable()
        {
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { Status = r.PathAndQuery == "/fail" ? 500 : 200, Body = "ok" }))
            {
                var executor = new OneByOneExecutor(CreateClient(new HttpStatusErrorHandler()), new[] { typeof(HttpException) });
                var requests = new[] { "ok", "fail", "later" }.Select(x => new HttpRequestMessage(HttpMethod.Get, server.BaseUrl + x)).ToList();
                var results = new List<RequestExecutionResult>();

                await executor.Send(requests, results.Add, CancellationToken.None);

                Assert.Equal(3, results.Count);
                Assert.Equal(HttpStatusCode.OK, results[0].Response.StatusCode);
                Assert.Equal(HttpStatusCode.InternalServerError, Assert.IsType<HttpException>(results[1].Error).StatusCode);
                Assert.IsType<RequestSkippedException>(results[2].Error);
                Assert.DoesNotContain(server.Requests, x => x.PathAndQuery == "/later");

                var retry = new RetryRequestConditionCollection(new IRetryRequestCondition[0]);
                Assert.False(retry.CanRetry(results[2]));
                retry.Add(new SkippedRequestRetryCondition());
                Assert.Equal(new[] { false, false, true }, results.Select(retry.CanRetry).ToArray());
            }
        }

        [Fact]
        public async Task FailedBatchFallsBackToSendingEachRequest()
        {
            using (var server = new LocalHttpServer(r => r.PathAndQuery == "/$batch"
                ? new LocalHttpServer.Reply { Status = 404, ContentType = "text/xml", Body = "<error><message>no batch here</message></error>" }
                : new LocalHttpServer.Reply { Body = "single " + r.PathAndQuery }))
            {
                var client = CreateClient();
                var executor = new FallbackRequestExecutor(new IHttpRequestExecutor[]
                {
                    new MultipartHttpBatchExecutor(client, server.BaseUrl + "$batch", new DelegatingHandler[0]),
                    new OneByOneExecutor(client, new Type[0])
                });
                var results = new List<RequestExecutionResult>();

                await executor.Send(new[] { new HttpRequestMessage(HttpMethod.Get, server.BaseUrl + "a"), new HttpRequestMessage(HttpMethod.Get, server.BaseUrl + "b") },
                    results.Add, CancellationToken.None);

                Assert.Equal(new[] { "single /a", "single /b" }, await Task.WhenAll(results.Select(x => x.Response.Content.ReadAsStringAsync())));
                Assert.Equal(new[] { "/$batch", "/a", "/b" }, server.Requests.Select(x => x.PathAndQuery).ToArray());
            }
        }

        [Fact]
        public async Task BatchAnswersAreMatchedToTheirRequestsByPosition()
        {
            const string boundary = "batchresponse_1";
            var body = string.Join("\r\n", new[]
            {
                "--" + boundary, "Content-Type: application/http", "Content-Transfer-Encoding: binary", "",
                "HTTP/1.1 200 OK", "Content-Type: text/plain", "", "first",
                "--" + boundary, "Content-Type: application/http", "Content-Transfer-Encoding: binary", "",
                "HTTP/1.1 404 Not Found", "Content-Type: text/plain", "", "second",
                "--" + boundary + "--", ""
            });
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { ContentType = "multipart/mixed; boundary=" + boundary, Body = body }))
            {
                var executor = new MultipartHttpBatchExecutor(CreateClient(), server.BaseUrl + "$batch", new DelegatingHandler[] { new HttpStatusErrorHandler() });
                var requests = new[] { new HttpRequestMessage(HttpMethod.Get, server.BaseUrl + "x"), new HttpRequestMessage(HttpMethod.Delete, server.BaseUrl + "y") };
                var results = new List<RequestExecutionResult>();

                await executor.Send(requests, results.Add, CancellationToken.None);

                Assert.Single(server.Requests);
                Assert.Equal("POST", server.Requests[0].Method);
                Assert.Contains("DELETE ", server.Requests[0].Body);
                Assert.Contains("/y ", server.Requests[0].Body);
                Assert.Same(requests[0], results[0].Request);
                Assert.Equal("first", await results[0].Response.Content.ReadAsStringAsync());
                Assert.Same(requests[1], results[1].Request);
                Assert.Equal(HttpStatusCode.NotFound, Assert.IsType<HttpException>(results[1].Error).StatusCode);
            }
        }

        [Fact]
        public async Task ARequestWithoutABatchAnswerGetsItsOwnError()
        {
            const string boundary = "batchresponse_2";
            var body = string.Join("\r\n", new[]
            {
                "--" + boundary, "Content-Type: application/http", "Content-Transfer-Encoding: binary", "",
                "HTTP/1.1 200 OK", "Content-Type: text/plain", "", "first",
                "--" + boundary + "--", ""
            });
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { ContentType = "multipart/mixed; boundary=" + boundary, Body = body }))
            {
                var executor = new MultipartHttpBatchExecutor(CreateClient(), server.BaseUrl + "$batch", new DelegatingHandler[0]);
                var requests = new[] { new HttpRequestMessage(HttpMethod.Get, server.BaseUrl + "x"), new HttpRequestMessage(HttpMethod.Get, server.BaseUrl + "y") };
                var results = new List<RequestExecutionResult>();

                await executor.Send(requests, results.Add, CancellationToken.None);

                Assert.Equal(2, results.Count);
                Assert.Same(requests[1], results[1].Request);
                Assert.IsType<InvalidOperationException>(results[1].Error);
            }
        }

        [Fact]
        public async Task RejectedSignInIsRetriedOnceWithAFreshSignIn()
        {
            var authentication = new CountingTokenAuthentication();
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { Status = r.Headers["X-Token"] == "2" ? 200 : 401, Body = "data" }))
            {
                var client = CreateClient(new AuthenticationMessageHandler(authentication), new HttpStatusErrorHandler());

                var response = await client.GetAsync(server.BaseUrl + "list");

                Assert.Equal("data", await response.Content.ReadAsStringAsync());
                Assert.Equal(new[] { "1", "2" }, server.Requests.Select(x => x.Headers["X-Token"]).ToArray());
                Assert.Equal(new[] { false, true }, authentication.ForcedCalls.ToArray());
            }
        }

        [Theory]
        [InlineData(400, "{\"error\":{\"message\":\"quota exceeded\"}}", true, true)]
        [InlineData(200, "{\"error\":{\"message\":\"quota exceeded\"}}", true, false)]
        [InlineData(200, "{\"value\":[]}", false, false)]
        public async Task JsonErrorAnswersBecomeExceptionsCarryingTheServerMessage(int status, string json, bool fails, bool asHttpException)
        {
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { Status = status, ContentType = "application/json", Body = json }))
            {
                var client = CreateClient(new GenericJsonErrorHandler());

                var error = await Record.ExceptionAsync(() => client.GetAsync(server.BaseUrl));

                if (!fails)
                {
                    Assert.Null(error);
                    return;
                }

                Assert.Equal(asHttpException, error is HttpException);
                Assert.Contains("quota exceeded", error.Message);
            }
        }

        private class CountingTokenAuthentication : BaseAuthentication
        {
            private int _token;

            public List<bool> ForcedCalls { get; } = new List<bool>();

            public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
            {
                ForcedCalls.Add(forceNewAuth);
                if (_token == 0 || forceNewAuth)
                {
                    _token++;
                }

                authenticationData.AddHeader("X-Token", _token.ToString());
            }
        }
    }
}
