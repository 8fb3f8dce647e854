/*
 * Authenticates by logging in through a cookie provider at the scheme and authority of the target
 * URL. The returned cookies are copied into the authentication data, rebound to path "/" on the
 * URL's host.
 */
using System;
using System.Net;
using System.Text;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    internal class CookieBasedAuthentication : BaseAuthentication
    {
        private readonly ICookieProvider _cookieProvider;

        public CookieBasedAuthentication(ICookieProvider cookieProvider)
        {
            _cookieProvider = cookieProvider;
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            ErrorHandling.CheckForNull(nameof(authenticationData), authenticationData);

            if (string.IsNullOrEmpty(authenticationData.Url))
            {
                // Without a URL there is nothing to log in to, so no cookies are added.
                return;
            }

            Uri uri = new Uri(authenticationData.Url);
            string loginPageUrl =
                $"{uri.Scheme}://{uri.Authority}";

            CookieCollection cookies = _cookieProvider.Login(loginPageUrl);
            var stringBuilder = new StringBuilder();
            foreach (Cookie cookie in cookies)
            {
                stringBuilder.AppendFormat("'{0}', ", cookie.Name);
            }

            Logger.Write(LoggingLevel.Debug, "{0} authentication-cookies retrieved: {1}", cookies.Count,
                stringBuilder.ToString().TrimEnd(' ', ','));

            foreach (Cookie cookie in cookies)
            {
                Logger.Write(LoggingLevel.Debug, "Copying cookie '{0}' for host '{1}'", cookie.Name, uri.Host);
                // A new cookie is built, so the provider's original domain and path are not kept.
                authenticationData.AddCookie(new Cookie(cookie.Name, cookie.Value, "/", uri.Host));
            }
        }

        public override String ToString()
        {
            return _cookieProvider.ToString();
        }
    }
}
