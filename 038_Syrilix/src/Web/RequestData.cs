/*
 * Describes an HTTP request as URL, method, body, headers, cookies, credentials and redirect flag,
 * and lets one description be layered onto another. MergeFrom overwrites only what the incoming
 * request sets, so a request built from AuthenticationData, with an empty URL, method and body,
 * contributes just its headers, cookies and credentials. Cookies are kept by name,
 * case-insensitively, so a later cookie replaces an earlier one with the same name.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class RequestData
    {
        private readonly IDictionary<string, Cookie> _cookies = new Dictionary<string, Cookie>(StringComparer.InvariantCultureIgnoreCase);

        public string Url { get; private set; }
        public string Method { get; private set; }
        public string Body { get; private set; }
        public IDictionary<string, string> Headers { get; private set; }
        public IEnumerable<Cookie> Cookies => _cookies.Values;
        public ICredentials Credentials { get; private set; }
        public bool AutoRedirect { get; private set; }

        public RequestData(string url, string method, string body, IDictionary<string, string> headers, IEnumerable<Cookie> cookies, ICredentials credentials, bool autoRedirect)
        {
            Url = url;
            Method = method;
            Body = body;
            // The caller's dictionary is kept, not copied, so MergeFrom changes it too; a null one
            // is replaced by an empty dictionary.
            Headers = headers;
            Credentials = credentials;
            AutoRedirect = autoRedirect;
            if (Headers == null)
            {
                Headers = new Dictionary<string, string>();
            }
            // Dictionary.Add throws for two cookies whose names are equal or differ only in case.
            foreach (Cookie cookie in cookies)
            {
                _cookies.Add(cookie.Name, cookie);
            }
        }

        public RequestData(AuthenticationData authenticationData)
            : this(string.Empty, string.Empty, string.Empty, authenticationData.CreateHeaderDictionary(), authenticationData.Cookies, authenticationData.Credentials, false)
        {
        }

        public CookieCollection CreateCookieCollection()
        {
            CookieCollection cookieCollection = new CookieCollection();
            foreach (var cookie in Cookies)
            {
                cookieCollection.Add(cookie);
            }
            return cookieCollection;
        }

        public void MergeFrom(RequestData requestData)
        {
            if (!string.IsNullOrEmpty(requestData.Url))
            {
                Url = requestData.Url;
            }
            if (!string.IsNullOrEmpty(requestData.Method))
            {
                Method = requestData.Method;
            }
            if (!string.IsNullOrEmpty(requestData.Body))
            {
                Body = requestData.Body;
            }
            foreach (var pair in requestData.Headers)
            {
                // Remove followed by Add replaces an existing header, so the incoming value wins:
                // merging Accept a into Accept b leaves a.
                if (Headers.ContainsKey(pair.Key))
                {
                    Headers.Remove(pair.Key);
                }
                Headers.Add(pair.Key, pair.Value);
            }
            foreach (var cookie in requestData.Cookies)
            {
                if (_cookies.ContainsKey(cookie.Name))
                {
                    _cookies.Remove(cookie.Name);
                }
                _cookies.Add(cookie.Name, cookie);
            }
            if (requestData.Credentials != null)
            {
                Credentials = requestData.Credentials;
            }
            // Copied unconditionally, so merging a request created from AuthenticationData resets
            // this flag to false.
            AutoRedirect = requestData.AutoRedirect;
        }
    }
}
