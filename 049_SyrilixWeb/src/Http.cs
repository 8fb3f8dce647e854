/*
 * Static helpers that build, send and read HttpWebRequest calls, and that spot redirects to
 * sign-in pages. Every public Execute* overload only fills in defaults and ends in the private
 * eight-argument ExecuteRequest. That method logs a masked prefix of the data and folds GET data
 * into the query string. It then builds the request through CreateRequest, adds cookies, writes
 * any body and follows 301 responses by calling itself again. The Create*Request methods return
 * unsent requests built through the same CreateRequest, and the remaining methods turn responses
 * into strings or XML or inspect URIs and headers for re-authentication.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Web
{
    public static class Http
    {
        /// <summary>
        /// Sent as the User-Agent of every request built by CreateRequest, unless a headers entry
        /// named User-Agent with a non-empty value replaces it.
        /// </summary>
        private const string DEFAULT_USER_AGENT =
            "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";

        /// <summary>
        /// Default Content-Type for every request built here, GETs included; a mimeType argument or
        /// a Content-Type entry in the headers dictionary replaces it.
        /// </summary>
        private const string DEFAULT_HTTP_REQUEST_MIME_TYPE = "application/x-www-form-urlencoded";

        private const string REDIRECTION_LOCATION_HEADER = "Location";

        private const string HTTP_POST_METHOD = "POST";
        private const string HTTP_GET_METHOD = "GET";

        private const string INVALID_RESPONSE_MESSAGE = "The request to URL '{0}' returned (null)!";

        /// <summary>
        /// The greedy group masks everything after "passwd=" up to the last word boundary:
        /// "a=1&amp;passwd=secret&amp;x=2" is logged as "a=1&amp;passwd=xxxxxx".
        /// </summary>
        private static readonly Regex _passwordRegex = new Regex("passwd=(.*)\\b", RegexOptions.Compiled);
        private const string PASSWORD_REGEX_REPLACEMENT = "xxxxxx";

        /// <summary>
        /// Counts nested 301 follow-ups on the current thread only, so concurrent requests on other
        /// threads do not share one redirect limit.
        /// </summary>
        [ThreadStatic]
        private static int _redirectionDepth;

        /// <summary>
        /// Each HttpWebResponse returned by these overloads is still open, and the caller must
        /// dispose it.
        /// </summary>
        public static HttpWebResponse ExecuteRequest(string url, string method)
        {
            return ExecuteRequest(url, method, null, DEFAULT_HTTP_REQUEST_MIME_TYPE);
        }

        public static HttpWebResponse ExecuteRequest(string url, string method, string data)
        {
            return ExecuteRequest(url, method, data, DEFAULT_HTTP_REQUEST_MIME_TYPE);
        }

        public static HttpWebResponse ExecuteRequest(string url, string method, string data, CookieCollection cookies)
        {
            return ExecuteRequest(url, method, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, cookies);
        }

        public static HttpWebResponse ExecutePostRequest(string url, string data, bool allowAutoRedirect)
        {
            return ExecuteRequest(url, HTTP_POST_METHOD, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, allowAutoRedirect: allowAutoRedirect);
        }

        public static HttpWebResponse ExecutePostRequest(string url, string data, CookieCollection cookies)
        {
            return ExecuteRequest(url, HTTP_POST_METHOD, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, cookies: cookies);
        }

        public static HttpWebResponse ExecutePostRequest(string url, string data, string mimeType, CookieCollection cookies)
        {
            return ExecuteRequest(url, HTTP_POST_METHOD, data, mimeType, cookies: cookies);
        }

        public static HttpWebResponse ExecutePostRequest(string url, string data, string mimeType = DEFAULT_HTTP_REQUEST_MIME_TYPE)
        {
            return ExecuteRequest(url, HTTP_POST_METHOD, data, mimeType);
        }

        /// <summary>
        /// AllowAutoRedirect defaults to false, but ExecuteRequest still follows a 301 itself;
        /// other 3xx responses come back to the caller.
        /// </summary>
        public static HttpWebResponse ExecuteGetRequest(string url, bool allowAutoRedirect = false)
        {
            return ExecuteRequest(url, HTTP_GET_METHOD, null, DEFAULT_HTTP_REQUEST_MIME_TYPE, allowAutoRedirect: allowAutoRedirect);
        }

        public static HttpWebResponse ExecuteRequest(string url, string method, string data, CookieCollection cookies, IDictionary<string, string> headers, bool allowAutoRedirect)
        {
            return ExecuteRequest(url, method, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, cookies, headers, allowAutoRedirect);
        }

        public static HttpWebResponse ExecuteRequest(string url, string method, string data, CookieCollection cookies, IDictionary<string, string> headers, bool allowAutoRedirect, ICredentials credentials)
        {
            return ExecuteRequest(url, method, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, cookies, headers, allowAutoRedirect, credentials);
        }

        /// <summary>
        /// Supplies null credentials, so requests through this overload keep the DefaultCredentials
        /// set by CreateRequest.
        /// </summary>
        private static HttpWebResponse ExecuteRequest(string url, string method, string data, string mimeType, CookieCollection cookies = null, IDictionary<string, string> headers = null, bool allowAutoRedirect = false)
        {
            return ExecuteRequest(url, method, data, mimeType, cookies, headers, allowAutoRedirect, null);
        }

        /// <summary>
        /// Builds the request without sending it; no data, cookies or extra headers are attached,
        /// and the caller calls GetResponse.
        /// </summary>
        public static HttpWebRequest CreateGetRequest(Uri url)
        {
            return CreateRequest(url, HTTP_GET_METHOD, DEFAULT_HTTP_REQUEST_MIME_TYPE, DEFAULT_USER_AGENT, allowAutoRedirect: false);
        }

        public static HttpWebRequest CreateGetRequest(Uri url, bool allowAutoRedirect)
        {
            var request = CreateGetRequest(url);
            // Set after creation because CreateGetRequest always builds with auto-redirect off.
            request.AllowAutoRedirect = allowAutoRedirect;
            return request;
        }

        public static HttpWebRequest CreatePostRequest(string url)
        {
            return CreatePostRequest(new Uri(url));
        }

        public static HttpWebRequest CreatePostRequest(Uri url)
        {
            return CreateRequest(url, HTTP_POST_METHOD, DEFAULT_HTTP_REQUEST_MIME_TYPE, DEFAULT_USER_AGENT, allowAutoRedirect: false);
        }

        public static HttpWebRequest CreateRestRequest(string url)
        {
            return CreateRestRequest(new Uri(url));
        }

        /// <summary>
        /// Starts from a plain GET request and replaces the form content type with Atom types;
        /// Accept asks for Atom XML.
        /// </summary>
        public static HttpWebRequest CreateRestRequest(Uri url)
        {
            var request = CreateGetRequest(url);
            request.Method = HTTP_GET_METHOD;
            request.Accept = "application/atom+xml";
            request.ContentType = "application/atom+xml;type=entry";
            request.AllowAutoRedirect = false;
            request.UserAgent = DEFAULT_USER_AGENT;
            return request;
        }

        /// <summary>
        /// The body is decoded as UTF-8, an empty body throws InvalidOperationException, and
        /// XDocument.Parse throws on malformed XML; the response is disposed either way.
        /// </summary>
        public static XDocument GetRestResponse(AuthenticatedWebRequest webRequest)
        {
            using (var response = webRequest.GetResponse())
            {
                if (response == null)
                {
                    throw new InvalidOperationException(string.Format(INVALID_RESPONSE_MESSAGE, webRequest.RequestUri));
                }
                using (
                    var reader = new StreamReader(response.GetResponseStream(),
                    Encoding.UTF8))
                {
                    string xmlData = reader.ReadToEnd();
                    reader.Close();

                    if (string.IsNullOrEmpty(xmlData))
                    {
                        throw new InvalidOperationException("The response had no content!");
                    }

                    var content = XDocument.Parse(xmlData);

                    return content;
                }
            }
        }

        /// <summary>
        /// Sends a GET through the private GetResponseText(HttpWebRequest), which forces UTF-8
        /// decoding; an error status surfaces as the WebException from GetResponse.
        /// </summary>
        public static string GetResponseText(string url)
        {
            return GetResponseText(CreateGetRequest(new Uri(url)));
        }

        /// <summary>
        /// Closes the response stream but not the response. StreamReader picks the encoding from a
        /// byte order mark and otherwise decodes as UTF-8.
        /// </summary>
        public static string GetResponseText(HttpWebResponse response)
        {
            using (var stream = response.GetResponseStream())
            using (var text = new StreamReader(stream))
            {
                return text.ReadToEnd();
            }
        }

        public static string GetAbsoluteUrl(string url, string protocolHost)
        {
            if (!url.StartsWith("/")) return url;
            return protocolHost + url;
        }

        /// <summary>
        /// Both public ReadBody overloads dispose the stream they read, so a body or listener input
        /// can be read only once.
        /// </summary>
        public static string ReadBody(HttpWebResponse response)
        {
            using (var stream = response.GetResponseStream())
            {
                return ReadBody(stream);
            }
        }

        public static string ReadBody(HttpListenerRequest request)
        {
            using (var stream = request.InputStream)
            {
                return ReadBody(stream);
            }
        }

        private static HttpWebResponse ExecuteRequest(string url, string method, string data, string mimeType, CookieCollection cookies, IDictionary<string, string> headers, bool allowAutoRedirect, ICredentials credentials)
        {
            // Null data becomes empty so the length checks, logging and body writing below never
            // see null.
            data = data ?? string.Empty;

            var data50 = data.SubstringOrAll(0, 50);

            // Only this short prefix reaches the log, with any passwd value in it masked first.
            var data50Safe = _passwordRegex.Replace(data50, match =>
            {
                var candidate = match.Groups[1].Value;
                return match.Value.Replace(candidate, PASSWORD_REGEX_REPLACEMENT);
            });

            Logger.Write(LoggingLevel.Verbose, "Sending {0} request to '{1}' (Mime-type:{2}, Data50:{3})", method, url, mimeType, data50Safe);

            var requestUrl = method.EqualsIgnoreCase(HTTP_GET_METHOD) && data.Length > 0
                ? url + (url.Contains("?") ? "&" : "?") + data
                : url;

            var request = CreateRequest(new Uri(requestUrl), method, mimeType, DEFAULT_USER_AGENT, headers, allowAutoRedirect);

            // Caller credentials replace the DefaultCredentials assigned in CreateRequest.
            if (credentials != null)
            {
                request.Credentials = credentials;
            }

            // Must come after CreateRequest, which creates the CookieContainer that AddCookies
            // fills.
            AddCookies(request, cookies);

            // A POST always writes a body, even an empty one, so Content-Length is sent; a GET
            // with data sends it in the query string instead.
            if ((!string.IsNullOrEmpty(data) && !method.EqualsIgnoreCase(HTTP_GET_METHOD)) || method.EqualsIgnoreCase(HTTP_POST_METHOD))
            {
                // ConvertToBinary rethrows encoding failures as ArgumentException before any body
                // bytes are written.
                var binary = ConvertToBinary(data);
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(binary, 0, binary.Length);
                }
            }

            // HttpWebRequest.GetResponse throws WebException for 4xx and 5xx statuses, so only
            // success and redirect responses reach the code below.
            var response = request.GetResponse() as HttpWebResponse;

            if (response == null)
            {
                throw new InvalidOperationException(
                    string.Format(Syrilix_Web_Texts.EmptyResponseErrorMessage, request.RequestUri));
            }

            // Only 301 is followed here, by re-running the whole request against the Location
            // header; other redirects are returned to the caller. The retry drops the credentials
            // argument, so it runs with the default credentials, and it sends the cookies and
            // headers only to the same host. The 301 response is closed first, and the number of
            // hops is limited by MaximumAutomaticRedirections.
            if (response.StatusCode == HttpStatusCode.MovedPermanently)
            {
                var forwardedUrl = response.Headers[REDIRECTION_LOCATION_HEADER];
                response.Close();
                Logger.Write(LoggingLevel.Verbose, "Request to '{0}' has been forwarded to '{1}'", request.RequestUri, forwardedUrl);
                // A relative Location is resolved against the request URL.
                var forwardedUri = new Uri(request.RequestUri, forwardedUrl);
                var sameHost = forwardedUri.Host.Equals(request.RequestUri.Host, StringComparison.OrdinalIgnoreCase);
                // The check comes before the increment. With MaximumAutomaticRedirections at 2,
                // the first two 301s are followed at depths 0 and 1, and a third 301 at depth 2
                // throws.
                if (_redirectionDepth >= request.MaximumAutomaticRedirections)
                {
                    throw new WebException(string.Format("Too many redirections for '{0}'", url));
                }

                // The finally block restores the thread-static counter even when the nested
                // request throws, so later calls on this thread do not start with a leftover
                // count.
                _redirectionDepth++;
                try
                {
                    // Method and data are resent unchanged, so a POST answered with 301 is posted
                    // again to the new URL.
                    return ExecuteRequest(forwardedUri.AbsoluteUri, method, data, mimeType, sameHost ? cookies : null, sameHost ? headers : null, allowAutoRedirect);
                }
                finally
                {
                    _redirectionDepth--;
                }
            }

            // The final response is returned open; disposing it is the caller's job.
            Logger.Write(LoggingLevel.Verbose, "{0}-request on '{1}' returned {2}", method, url, response.StatusCode);

            return response;
        }

        /// <summary>
        /// Copies the whole stream into memory before decoding, with byte order mark detection and
        /// UTF-8 otherwise. A null stream gives an empty string.
        /// </summary>
        private static string ReadBody(Stream stream)
        {
            if (stream == null)
            {
                return string.Empty;
            }

            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                memoryStream.Position = 0;

                using (var reader = new StreamReader(memoryStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Extension that accepts only an HttpWebResponse. A null response, another response type
        /// or a missing stream throws the exception built by ErrorHandling.CreateException, and the
        /// response itself is not disposed.
        /// </summary>
        public static string ReadResponseAsText(this WebResponse response)
        {
            if (response == null)
            {
                throw ErrorHandling.CreateException("Response is null");
            }

            var httpResponse = response as HttpWebResponse;

            if (httpResponse == null)
            {
                throw ErrorHandling.CreateException("Response has incompatible type '{0}'", response.GetType());
            }

            using (var stream = httpResponse.GetResponseStream())
            {
                if (stream == null)
                {
                    throw ErrorHandling.CreateException("Response returned no stream");
                }

                using (var reader = new StreamReader(stream))
                {
                    var content = reader.ReadToEnd();
                    return content;
                }
            }
        }

        /// <summary>
        /// Each cookie is copied with its name, value and path but with the request's host as
        /// domain. This lets cookies gathered elsewhere be sent to this host. Null cookies add
        /// nothing.
        /// </summary>
        private static void AddCookies(HttpWebRequest request, CookieCollection cookies)
        {
            if (cookies == null) return;

            var host = request.RequestUri.Host;

            var hostSpecificCookies = new CookieCollection();

            foreach (Cookie cookie in cookies)
            {
                hostSpecificCookies.Add(new Cookie(cookie.Name, cookie.Value, cookie.Path, host));
            }

            request.CookieContainer.Add(hostSpecificCookies);
        }

        /// <summary>
        /// Disposes the response and decodes the body as UTF-8 whatever charset the response
        /// declares.
        /// </summary>
        private static string GetResponseText(HttpWebRequest webRequest)
        {
            string content;

            using (var response = webRequest.GetResponse() as HttpWebResponse)
            {
                if (response == null)
                {
                    throw new InvalidOperationException(string.Format(INVALID_RESPONSE_MESSAGE, webRequest.RequestUri));
                }
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    content = reader.ReadToEnd();
                    reader.Close();
                }
            }

            return content;
        }

        private static HttpWebRequest CreateRequest(Uri url, string method, string mimeType, string userAgent, IDictionary<string, string> headers = null, bool allowAutoRedirect = false)
        {
            if (headers == null)
            {
                headers = new Dictionary<string, string>();
            }

            // WebRequest.Create yields an HttpWebRequest only for http and https URIs; other
            // schemes end in the ArgumentException below.
            var webRequest = WebRequest.Create(url) as HttpWebRequest;

            if (webRequest == null)
            {
                throw new ArgumentException(string.Format(Syrilix_Web_Texts.InvalidHttpRequestErrorMessage, url));
            }
            webRequest.Method = method;
            // A fresh collection means only the headers applied below are sent.
            webRequest.Headers = new WebHeaderCollection();

            if (!string.IsNullOrEmpty(mimeType))
            {
                webRequest.ContentType = mimeType;
            }

            // Runs after ContentType is taken from mimeType, so a Content-Type entry overrides it,
            // and an empty User-Agent entry keeps the default. Other restricted names such as
            // Accept or Host reach Headers.Add, which rejects them with ArgumentException.
            foreach (var header in headers)
            {
                if (header.Key.Equals("Content-Type", StringComparison.InvariantCultureIgnoreCase))
                {
                    webRequest.ContentType = header.Value;
                    continue;
                }

                if (header.Key.Equals("User-Agent", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(header.Value))
                    {
                        userAgent = header.Value;
                    }
                    continue;
                }

                webRequest.Headers.Add(header.Key, header.Value);
            }

            webRequest.CookieContainer = new CookieContainer();
            webRequest.AllowAutoRedirect = allowAutoRedirect;
            // ExecuteRequest replaces this when explicit credentials are passed.
            webRequest.Credentials = CredentialCache.DefaultCredentials;
            webRequest.UserAgent = userAgent;
            return webRequest;
        }

        /// <summary>
        /// Any encoding exception is rethrown as ArgumentException for the stringValue parameter,
        /// with the original kept as inner exception.
        /// </summary>
        private static byte[] ConvertToBinary(string stringValue)
        {
            try
            {
                return Encoding.UTF8.GetBytes(stringValue);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("The string value '" + stringValue + "' could not be converted from UTF8 to binary: " + ex.Message, "stringValue", ex);
            }
        }

        public static bool NeedsReAuthentication(Uri requestUri, Uri responseUri)
        {
            return responseUri != null
                   && (HasBeenRedirectedTo(requestUri, responseUri, "signout")
                       || HasBeenRedirectedTo(requestUri, responseUri, "authorize")
                       || HasBeenRedirectedTo(requestUri, responseUri, "login.microsoftonline.com"));
        }

        public static bool NeedsReAuthentication(WebRequest request, WebResponse response)
        {
            return NeedsReAuthentication(request.RequestUri, response.ResponseUri);
        }

        private static bool HasBeenRedirectedTo(Uri requestUri, Uri responseUri, string urlPart)
        {
            // A marker present in both URIs does not count, so a request that already targeted a
            // sign-in page is not reported as redirected to it.
            return UriContains(responseUri, urlPart) && !UriContains(requestUri, urlPart);
        }

        private static bool UriContains(Uri uri, string substring)
        {
            return uri.ToString().ContainsCaseInsensitive(substring);
        }

        /// <summary>
        /// Checks the Location header with the URI rules first. It then returns true only when a
        /// WWW-Authenticate value contains "invalid_token", with case-sensitive matching.
        /// </summary>
        public static bool NeedsReAuthentication(Uri originalUri, HttpResponseMessage response)
        {
            if (NeedsReAuthentication(originalUri, response.Headers.Location))
            {
                return true;
            }

            var headers = response.Headers.ToDictionary(x => x.Key, x => x.Value);

            if (!headers.ContainsKey("WWW-Authenticate"))
            {
                return false;
            }

            var authenticationHeaders = headers["WWW-Authenticate"];

            if (authenticationHeaders.Any(x => x.Contains("invalid_token")))
            {
                return true;
            }

            return false;
        }
    }
}
