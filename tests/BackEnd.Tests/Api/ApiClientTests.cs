/*
 * Starts the API test routes on a free loopback port with OWIN self-hosting. It checks that
 * SynchronousClient reads the server info and the connection list, and that a 404 answer reaches
 * the caller as an ApiCallException carrying the status code.
 */
using System;
using System.Net;
using Microsoft.Owin.Hosting;
using Syrilix.Data.Synchronization.Api.Client;
using Xunit;

namespace BackEnd.Tests.Api
{
    /// <summary>
    /// In the Api collection, xUnit never runs this class in parallel with the other classes in
    /// that collection.
    /// </summary>
    [Collection("Api")]
    public class ApiClientTests
    {
        [Fact]
        public void SynchronousClientWorksAgainstTheSelfHostedApi()
        {
            var url = ApiFixture.FreeLocalUrl();
            using (WebApp.Start<ApiTestStartup>(url))
            {
                // The URL from FreeLocalUrl ends in '/', and that slash is trimmed before the
                // client gets the URL.
                var client = new SynchronousClient(url.TrimEnd('/'), 1, 0, TimeSpan.FromSeconds(10));

                Assert.False(string.IsNullOrEmpty(client.GetServerInfo().Version));
                Assert.NotNull(client.GetConnections());

                var error = Assert.Throws<ApiCallException>(() => client.GetConnection("Missing"));
                Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
            }
        }
    }
}
