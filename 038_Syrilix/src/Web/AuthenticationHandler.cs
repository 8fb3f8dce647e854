/*
 * Adapts an IAuthentication to an HttpWebRequest. Each call creates fresh AuthenticationData from
 * the request URL, lets the authentication fill it, and copies the resulting credentials, cookies
 * and headers onto the request. Authentication failures are converted into descriptive exceptions
 * by the shared helper. The data from the last call stays readable through the property until the
 * next call replaces it.
 */
using System.Linq;
using System.Net;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class AuthenticationHandler : IHttpWebRequestAuthentication
    {
        private readonly IAuthentication _authentication;

        public AuthenticationData AuthenticationData { get; private set; }

        public AuthenticationHandler(IAuthentication authentication)
        {
            ErrorHandling.CheckForNull(nameof(authentication), authentication);

            _authentication = authentication;
        }

        public void Authenticate(HttpWebRequest request, bool forceNewAuth)
        {
            ErrorHandling.CheckForNull(nameof(request), request);

            // A new object on each call means nothing from a previous authentication carries over.
            AuthenticationData = new AuthenticationData(request.RequestUri.ToString());
            Authenticate(forceNewAuth);
            UpdateRequest(request);
        }

        public override string ToString()
        {
            return _authentication.ToString();
        }

        private void Authenticate(bool forceNewAuth)
        {
            try
            {
                _authentication.Authenticate(AuthenticationData, forceNewAuth);
            }
            catch (System.Exception ex)
            {                
                // The helper throws in every case except a thread abort. In that case control
                // returns here and the request is updated with whatever data exists.
                AuthenticationExtensions.HandleAuthenticationException(AuthenticationData.Url, _authentication, ex);
            }
        }

        private void UpdateRequest(HttpWebRequest request)
        {                        
            // Credentials are assigned unconditionally, so any credentials set earlier on the
            // request are overwritten.
            request.Credentials = AuthenticationData.Credentials;
            UpdateCookies(request);
            UpdateHeaders(request);
        }

        private void UpdateCookies(HttpWebRequest request)
        {
            if (request.CookieContainer == null)
            {
                request.CookieContainer = new CookieContainer();
            }

            foreach (Cookie cookie in AuthenticationData.Cookies)
            {
                // Each cookie is re-created for the request's host, keeping its name, value and
                // path but not its own domain or expiry. The container then sends it to this host.
                Cookie defaultCookie = new Cookie(cookie.Name, cookie.Value, cookie.Path, request.RequestUri.Host);
                request.CookieContainer.Add(defaultCookie);
            }
        }

        private void UpdateHeaders(WebRequest request)
        {
            if (request.Headers == null)
            {
                request.Headers = new WebHeaderCollection();
            }

            WebHeaderCollection headerCollection = AuthenticationData.CreateHeaderCollection();
            foreach (string headerName in headerCollection)
            {
                // An existing header is removed first, so the authentication's value replaces it
                // instead of being combined with it.
                if (request.Headers.AllKeys.Contains(headerName))
                {
                    request.Headers.Remove(headerName);
                }                

                request.Headers[headerName] = headerCollection[headerName];
            }
        }
    }
}
