/*
 * Implements ICookieProvider without sending a request. Login returns the cookies from
 * TokenAuthentication's container that apply to the target URL; the container comes from the
 * cookie path given to the constructor.
 */
using System.Net;

namespace Syrilix.Web
{
    public class IeCookieProvider : ICookieProvider
    {
        private readonly TokenAuthentication _authentication;

        public IeCookieProvider(string cookiePath)
        {
            _authentication = new TokenAuthentication(cookiePath);
        }

        public CookieCollection Login(string targetUrl)
        {
            var uri = new System.Uri(targetUrl);
            
            return _authentication.GetCookieContainer().GetCookies(uri);
        }

        public override string ToString()
        {
            return "IE-Cookie Authentication (Cookie-Manager)";
        }
    }
}
