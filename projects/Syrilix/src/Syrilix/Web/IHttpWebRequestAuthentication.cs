using System;
using System.Net;

namespace Syrilix.Web
{
    /// <summary>
    /// Signs a web request before it is sent.
    /// </summary>
    public interface IHttpWebRequestAuthentication
    {
        void Authenticate(HttpWebRequest request, Boolean forceNewAuth);

        /// <summary>
        /// What the last Authenticate call put on the request: credentials, cookies and headers.
        /// </summary>
        AuthenticationData AuthenticationData { get; }
    }
}
