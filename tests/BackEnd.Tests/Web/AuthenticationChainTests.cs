using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Syrilix.Web;
using Xunit;

namespace BackEnd.Tests.Web
{
    public class AuthenticationChainTests
    {
        private static Dictionary<string, string> Settings(string authentication, string timeout = null)
        {
            var settings = new Dictionary<string, string> { { "Authentication", authentication } };
            if (timeout != null)
            {
                settings.Add("AuthenticationTimeout", timeout);
            }

            return settings;
        }

        [Fact]
        public void ConfiguredMethodsSignInInOrderAndTheResultIsReusedUntilForced()
        {
            var factory = new FakeFactory();
            var authentication = new EnhancedAuthenticationFactory(factory).Create(Settings("first,,second"));
            var url = "https://chain-" + Guid.NewGuid().ToString("N") + ".example/list";

            var data = new AuthenticationData(url);
            authentication.Authenticate(data, false);
            var reused = new AuthenticationData(url);
            authentication.Authenticate(reused, false);
            authentication.Authenticate(new AuthenticationData(url), true);

            Assert.Equal(new[] { "X-first", "X-second" }, data.CreateHeaderDictionary().Keys.OrderBy(x => x));
            Assert.Equal(new[] { "X-first", "X-second" }, reused.CreateHeaderDictionary().Keys.OrderBy(x => x));
            Assert.Equal(new[] { "first", "second" }, factory.Created.Select(x => x.Name));
            Assert.Equal(new[] { 2, 2 }, factory.Created.Select(x => x.Calls));
        }

        [Theory]
        [InlineData("0.00005", 2)]
        [InlineData("2", 1)]
        [InlineData("not a number", 1)]
        public void SignInsExpireAfterTheTimeoutButNeverLaterThanOneHour(string timeout, int expectedCalls)
        {
            var factory = new FakeFactory();
            var authentication = new EnhancedAuthenticationFactory(factory).Create(Settings("only", timeout));
            var url = "https://timeout-" + Guid.NewGuid().ToString("N") + ".example/";

            authentication.Authenticate(new AuthenticationData(url), false);
            Thread.Sleep(400);
            authentication.Authenticate(new AuthenticationData(url), false);

            Assert.Equal(expectedCalls, factory.Created.Single().Calls);
        }

        [Fact]
        public void UnknownMethodNamesAreRejectedWhenTheChainIsBuilt()
        {
            var error = Assert.ThrowsAny<Exception>(() => new EnhancedAuthenticationFactory(new FakeFactory()).Create(Settings("first,unknown")));

            Assert.Contains("'unknown' could not be found", error.Message);
        }

        [Fact]
        public void SignInIsCopiedOntoTheWebRequest()
        {
            var handler = new AuthenticationHandler(new FakeAuthentication("cookie"));
            var request = WebRequest.CreateHttp("http://localhost:8080/items");
            request.Headers["X-cookie"] = "old";

            handler.Authenticate(request, false);

            Assert.Equal("cookie", request.Headers["X-cookie"]);
            Assert.Equal("token", request.CookieContainer.GetCookies(request.RequestUri)["s-cookie"]?.Value);
            Assert.Equal("user", ((NetworkCredential)request.Credentials).UserName);
        }

        [Fact]
        public void ARequestWithAnAcceptHeaderIsCopiedForASecondSignIn()
        {
            var request = WebRequest.CreateHttp("http://localhost:8080/items");
            request.Accept = "application/atom+xml";

            var copy = request.Copy();

            Assert.Equal("application/atom+xml", copy.Accept);
        }

        [Theory]
        [InlineData("settings.Password", "Password")]
        [InlineData("Persisted.Token", "failing on 'http://localhost:8080/items' failed")]
        public void FailedSignInsNameWhatWasMissing(string missingValue, string expected)
        {
            var handler = new AuthenticationHandler(new FakeAuthentication("failing")
            {
                Failure = new InvalidAuthenticationDescriptionException("broken", new MissingValueStoreEntryException(missingValue))
            });

            var error = Assert.ThrowsAny<Exception>(() => handler.Authenticate(WebRequest.CreateHttp("http://localhost:8080/items"), false));

            Assert.Contains(expected, error.Message);
        }

        private class FakeFactory : IAuthenticationFactory
        {
            public List<FakeAuthentication> Created { get; } = new List<FakeAuthentication>();

            public IAuthentication Create(IDictionary<string, string> settings)
            {
                var name = settings["Authentication"];
                if (name == "unknown")
                {
                    return null;
                }

                var authentication = new FakeAuthentication(name);
                Created.Add(authentication);
                return authentication;
            }
        }

        private class FakeAuthentication : BaseAuthentication
        {
            public FakeAuthentication(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public int Calls { get; private set; }

            public Exception Failure { get; set; }

            public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
            {
                Calls++;
                if (Failure != null)
                {
                    throw Failure;
                }

                authenticationData.AddHeader("X-" + Name, Name);
                authenticationData.AddCookie(new Cookie("s-" + Name, "token", "/", "sign-in.example"));
                authenticationData.Credentials = new NetworkCredential("user", "secret");
            }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
