using System;
using System.Net;

namespace Syrilix.Web
{
    /// <summary>
    /// Claims sign-in of an XRM site: the security token service, realm and sign-in address come as
    /// text, empty ones take the defaults of the claims sign-in.
    /// </summary>
    public class XrmLiveCookieProvider : ICookieProvider
    {
        private readonly string _user;
        private readonly SharePointClaimsCookieProvider _claims;

        public XrmLiveCookieProvider(string user, string password, string secureTokenService, string realm, string signInUrl)
        {
            _user = user;
            _claims = new SharePointClaimsCookieProvider(ToUri(secureTokenService), ToUri(signInUrl), ToUri(realm), user, password, false);
        }

        public CookieCollection Login(string targetUrl)
        {
            return _claims.Login(targetUrl);
        }

        public override string ToString()
        {
            return $"XRM-Live authentication for user '{_user}'";
        }

        private static Uri ToUri(string url)
        {
            return string.IsNullOrEmpty(url) ? null : new Uri(url);
        }
    }
}
