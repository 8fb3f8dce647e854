/*
 * Collects the cookies, extra headers and credentials that an authentication step produces, and
 * later turns them into a CookieContainer, a WebHeaderCollection or a header dictionary for a
 * request. Cookies and headers are each keyed by name, so AddCookie and AddHeader reject
 * duplicates, while MergeTo copies into another instance and overwrites entries that have the same
 * name. Clear empties all three so the object can be reused.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Syrilix.Common;

namespace Syrilix.Web
{
    /// <summary>
    /// Shares HTTP information like cookies, HTTP headers and credentials in the authentication process.
    /// </summary>
    public class AuthenticationData
    {
        /// <summary>
        /// Null when the parameterless constructor is used.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Keyed by cookie name alone, so two cookies with the same name but different domains or
        /// paths cannot both be held.
        /// </summary>
        private readonly IDictionary<string, Cookie> _cookies = new Dictionary<string, Cookie>();
        /// <summary>
        /// Uses the default ordinal comparer, so header names that differ only in case are stored
        /// as separate entries.
        /// </summary>
        private readonly IDictionary<string, string> _headers = new Dictionary<string, string>();

        public ICredentials Credentials { get; set; }

        public IEnumerable<Cookie> Cookies => _cookies.Values;

        public AuthenticationData()
        {
        }

        public AuthenticationData(string url) => Url = url;

        /// <summary>
        /// Each call builds a new container from the current cookies, so cookies added later do not
        /// reach containers already handed out.
        /// </summary>
        public CookieContainer CreateCookieContainer()
        {
            var cookieContainer = new CookieContainer();
            foreach (var cookie in _cookies.Values)
            {
                cookieContainer.Add(cookie);
            }
            return cookieContainer;
        }

        public WebHeaderCollection CreateHeaderCollection()
        {
            var collection = new WebHeaderCollection();
            foreach (var header in _headers)
            {
                collection.Add(header.Key, header.Value);
            }
            return collection;
        }

        /// <summary>
        /// Returns a copy, so changing the result does not affect this instance.
        /// </summary>
        public IDictionary<string, string> CreateHeaderDictionary()
        {
            return _headers.ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        public void AddCookie(Cookie cookie)
        {
            if (_cookies.ContainsKey(cookie.Name))
            {
                throw ErrorHandling.CreateException("A cookie named '{0}' is already present!", cookie.Name);
            }
            
            _cookies.Add(cookie.Name, cookie);
        }

        public void AddHeader(string name, string value)
        {
            if (_headers.ContainsKey(name))
            {
                throw ErrorHandling.CreateException("A header named '{0}' is already present!", name);
            }

            _headers.Add(name, value);
        }

        /// <summary>
        /// Unlike AddCookie and AddHeader, this overwrites same-named entries in the target instead
        /// of throwing. Credentials are copied only when set here, so a null value here never
        /// erases the target's credentials. Each cookie is rebuilt from its name, value, path,
        /// domain and expiry, so the target does not share this instance's Cookie objects.
        /// </summary>
        public void MergeTo(AuthenticationData authenticationData)
        {
            if (Credentials != null)
            {
                authenticationData.Credentials = Credentials;
            }

            foreach (var cookie in _cookies.Values)
            {
                var newCookie = new Cookie(cookie.Name, cookie.Value, cookie.Path, cookie.Domain) { Expires = cookie.Expires };
                authenticationData._cookies[cookie.Name] = newCookie;
            }

            foreach (var header in _headers)
            {
                authenticationData._headers[header.Key] = header.Value;
            }
        }

        public void Clear()
        {
            _headers.Clear();
            _cookies.Clear();
            Credentials = null;
        }
    }
}
