using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Web;
using Xunit;

namespace BackEnd.Tests.Web
{
    public class RefreshTokenTests
    {
        [Fact]
        public void AccessTokensComeFromTheNewestAcceptedRefreshTokenWhichIsThenReplaced()
        {
            var storage = new RefreshTokenStorage("bob", "primary", "", new MemoryFactory());
            var http = new FakeTokenService("primary");

            var first = new AuthenticationData("https://tenant.example/sites/a");
            new MicrosoftRefreshTokenAuthentication(http, "client", storage).Authenticate(first, false);

            Assert.Equal("Bearer access-1", first.CreateHeaderDictionary()["Authorization"]);
            Assert.Equal(new[] { "refresh-1", "primary" }, storage.GetTokens("https://tenant.example/other/page"));

            var authentication = new MicrosoftRefreshTokenAuthentication(http, "client", storage);
            var second = new AuthenticationData("https://tenant.example/sites/a");
            authentication.Authenticate(second, false);
            authentication.Authenticate(new AuthenticationData("https://tenant.example/sites/a"), false);

            Assert.Equal("Bearer access-2", second.CreateHeaderDictionary()["Authorization"]);
            Assert.Equal(new[] { "primary", "refresh-1", "primary" }, http.Offered);
            Assert.All(http.Posts, x => Assert.StartsWith("grant_type=refresh_token&client_id=client&refresh_token=", x));
        }

        [Fact]
        public void RejectionOfEveryRefreshTokenFailsTheSignIn()
        {
            var storage = new InMemoryTokenStorage();
            storage.AddToken("https://tenant.example", "stale");

            var error = Assert.Throws<AuthenticationException>(() =>
                new MicrosoftRefreshTokenAuthentication(new FakeTokenService("primary"), "client", storage)
                    .Authenticate(new AuthenticationData("https://tenant.example"), false));

            Assert.Contains("token revoked", error.Message);
        }

        [Fact]
        public void AStoreThatRefusesReadingLeavesThePrimaryToken()
        {
            var storage = new RefreshTokenStorage("bob", "primary", "", new DeniedFactory());

            Assert.Equal(new[] { "primary" }, storage.GetTokens("https://tenant.example/sites/a"));
        }

        private class FakeTokenService : IHttp
        {
            private readonly string _accepted;
            private int _issued;

            public FakeTokenService(string accepted)
            {
                _accepted = accepted;
            }

            public List<string> Posts { get; } = new List<string>();

            public IEnumerable<string> Offered => Posts.Select(x => x.Substring(x.LastIndexOf('=') + 1));

            public string ExecuteRequest(string postData)
            {
                Posts.Add(postData);
                if (!postData.EndsWith("refresh_token=" + _accepted))
                {
                    return "{\"error_description\":\"token revoked\"}";
                }

                _issued++;
                return "{\"token_type\":\"Bearer\",\"access_token\":\"access-" + _issued + "\",\"refresh_token\":\"refresh-" + _issued + "\",\"expires_in\":3600}";
            }
        }

        private class DeniedFactory : IPersistenceHandlerFactory, IPersistenceHandler
        {
            public IPersistenceHandler Create(string name) => this;

            public void Save(object value)
            {
            }

            public T Load<T>(T defaultValue) => throw new UnauthorizedAccessException("denied");
        }

        private class MemoryFactory : IPersistenceHandlerFactory
        {
            private readonly Dictionary<string, IPersistenceHandler> _handlers = new Dictionary<string, IPersistenceHandler>();

            public IPersistenceHandler Create(string name)
            {
                if (!_handlers.TryGetValue(name, out var handler))
                {
                    _handlers[name] = handler = new InMemoryPersistenceHandler();
                }

                return handler;
            }
        }
    }
}
