using System;
using System.Net;

namespace Syrilix.Web
{
    /// <summary>
    /// Signs in at a site and returns the cookies that carry the sign-in.
    /// </summary>
    public interface ICookieProvider
    {
        CookieCollection Login(String targetUrl);
    }
}
