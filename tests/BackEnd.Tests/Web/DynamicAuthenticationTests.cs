using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BackEnd.Tests.Providers;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Web;
using Xunit;

namespace BackEnd.Tests.Web
{
    public class DynamicAuthenticationTests
    {
        private const string Description = @"<Authentication>
  <Actions>
    <Request Url=""[Settings.Url]login"" Method=""POST"" Body=""user=[Settings.User;urlEncode]"" />
    <Store Name=""Output.RequiredCookies"" Value=""session"" />
    <xi:include xmlns:xi=""http://www.w3.org/2001/XInclude"" href=""Shared/OptionalCookie.xml"" />
  </Actions>
</Authentication>";

        private const string SharedAction = @"<Store Name=""Output.OptionalCookies"" Value=""theme"" />";

        [Fact]
        public void DescribedSignInPostsTheFormAndHandsBackTheSessionCookie()
        {
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply
            {
                Body = "welcome",
                Headers = { { "Set-Cookie", r.Body == "user=bob+smith" ? "session=s-1; path=/" : "other=x; path=/" } }
            }))
            {
                var files = Files();
                var settings = new Dictionary<string, string> { { "Url", server.BaseUrl }, { "User", "bob smith" }, { "Password", "pw-secret" } };
                var authentication = new DynamicAuthentication(new AuthenticationDescriptionProvider(files), settings, "Portal",
                    files, new InMemoryPersistenceHandler());

                var data = new AuthenticationData(server.BaseUrl + "list");
                authentication.Authenticate(data, false);

                var request = Assert.Single(server.Requests);
                Assert.Equal("/login", request.PathAndQuery);
                Assert.Equal("s-1", Assert.Single(data.Cookies).Value);
                Assert.StartsWith("'Portal' with '", authentication.ToString());
                Assert.DoesNotContain("pw-secret", authentication.ToString());
            }
        }

        [Fact]
        public void ARequiredCookieThatIsNotReturnedFailsTheSignIn()
        {
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply { Headers = { { "Set-Cookie", "other=x; path=/" } } }))
            {
                var files = Files();
                var settings = new Dictionary<string, string> { { "Url", server.BaseUrl }, { "User", "eve" } };
                var authentication = new DynamicAuthentication(new AuthenticationDescriptionProvider(files), settings, "Portal",
                    files, new InMemoryPersistenceHandler());

                var error = Assert.ThrowsAny<Exception>(() => authentication.Authenticate(new AuthenticationData(server.BaseUrl), false));

                Assert.Contains("'session' is required", error.Message);
            }
        }

        [Fact]
        public void RedirectsThatPointBackToEachOtherFailTheSignInAfterFiftyHops()
        {
            using (var server = new LocalHttpServer(r => new LocalHttpServer.Reply
            {
                Status = 302,
                Headers = { { "Location", r.PathAndQuery == "/login" ? "/back" : "/login" } }
            }))
            {
                var files = Files();
                var settings = new Dictionary<string, string> { { "Url", server.BaseUrl }, { "User", "bob" } };
                var authentication = new DynamicAuthentication(new AuthenticationDescriptionProvider(files), settings, "Portal",
                    files, new InMemoryPersistenceHandler());

                var error = Assert.ThrowsAny<Exception>(() => authentication.Authenticate(new AuthenticationData(server.BaseUrl), false));

                Assert.Contains("Too many redirections", error.Message);
                Assert.Equal(51, server.Requests.Count);
            }
        }

        private static InMemoryFileSystem Files()
        {
            var files = new InMemoryFileSystem();
            files.Add("Portal.xml", Encoding.UTF8.GetBytes(Description));
            files.Add("Shared/OptionalCookie.xml", Encoding.UTF8.GetBytes(SharedAction));
            return files;
        }
    }
}
