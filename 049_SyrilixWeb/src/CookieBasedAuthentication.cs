/*
 * Authenticates by logging in through the cookie provider at the root of the target URL and
 * copying each returned cookie into the authentication data. The copies are rescoped to path "/"
 * and the URL's host, so only the name and value carry over.
 */
using System.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using System;
using System.Net;
using System.Text;

namespace Syrilix.Web
{
    public class CookieBasedAuthentication : BaseAuthentication
    {
        private readonly ICookieProvider _cookieProvider;

        public CookieBasedAuthentication(ICookieProvider cookieProvider)
        {
            _cookieProvider = cookieProvider;
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            ErrorHandling.CheckForNull(nameof(authenticationData), authenticationData);
            // A null or empty URL returns without logging in or adding any cookies.
            if (string.IsNullOrEmpty(authenticationData.Url))
            {
                return;
            }

            Uri uri = new Uri(authenticationData.Url);
            string loginUrl = $"{uri.Scheme}://{uri.Authority}";
            CookieCollection authenticationCookies = _cookieProvider.Login(loginUrl);

            // Builds "'a', 'b'" for the debug log; TrimEnd removes the trailing separator.
            StringBuilder builder = new StringBuilder();
            foreach (Cookie loginCookie in authenticationCookies)
            {
                builder.AppendFormat("'{0}', ", loginCookie.Name);
            }
            Logger.Write(LoggingLevel.Debug, "{0} authentication-cookies retrieved: {1}", authenticationCookies.Count,
                builder.ToString().TrimEnd(' ', ','));

            foreach (Cookie authenticationCookie in authenticationCookies)
            {
                Logger.Write(LoggingLevel.Debug, "Copying cookie '{0}' for host '{1}'", authenticationCookie.Name, uri.Host);
                authenticationData.AddCookie(new Cookie(authenticationCookie.Name, authenticationCookie.Value, "/",
                    uri.Host));
            }
        }

        /// <summary>
        /// Describes this authentication by the provider's own text.
        /// </summary>
        public override string ToString()
        {
            return _cookieProvider.ToString();
        }
    }
}
