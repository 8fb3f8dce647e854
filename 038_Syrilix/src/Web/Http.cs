/*
 * Builds, sends and reads HttpWebRequest traffic. The public ExecuteRequest, ExecutePostRequest
 * and ExecuteGetRequest overloads fill in defaults and end up in one private ExecuteRequest. That
 * method builds the request through CreateRequest, attaches cookies, writes the body and follows
 * 301 responses by calling itself again. Other helpers create preset GET, POST and REST requests
 * and read response or listener bodies as text or XML. They also decide, from redirect targets or
 * WWW-Authenticate values, whether a login must be repeated. The only shared state is a per-thread
 * counter of nested 301 hops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Syrilix.Common;
using Syrilix.Diagnostics;
using System.Net.Http;
using System.Net;
using System.Linq;

namespace Syrilix.Web
{
    static class Http
    {
        /// <summary>
        /// Sent as the User-Agent on every request built here, unless a non-empty User-Agent entry
        /// in the headers dictionary replaces it in CreateRequest.
        /// </summary>
        private const string DEFAULT_USER_AGENT = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)";
        private const string DEFAULT_HTTP_REQUEST_MIME_TYPE = "application/x-www-form-urlencoded";
        private const string REDIRECTION_LOCATION_HEADER = "Location";
        private const string HTTP_POST_METHOD = "POST";
        private const string HTTP_GET_METHOD = "GET";
        private const string INVALID_RESPONSE_MESSAGE = "The request to URL '{0}' returned (null)!";

        /// <summary>
        /// The capture is greedy up to the last word boundary, so for a preview of
        /// "passwd=abc&amp;x=1" group 1 is "abc&amp;x=1", not only "abc".
        /// </summary>
        private static readonly Regex _passwordRegex = new Regex(@"passwd=(.*)\b", RegexOptions.Compiled);
        private const string PASSWORD_REGEX_REPLACEMENT = "xxxxxx";

        /// <summary>
        /// Counts the 301 hops of the chain running on the current thread, so chains on other
        /// threads never add to each other's limit.
        /// </summary>
        [ThreadStatic]
        private static int _redirectionDepth;

        public static HttpWebResponse ExecuteRequest(string url, string method)
        {
            return Http.ExecuteRequest(url, method, null, DEFAULT_HTTP_REQUEST_MIME_TYPE, null, null, false);
        }

        public static HttpWebResponse ExecuteRequest(string url, string method, string data, CookieCollection cookies)
        {
            return Http.ExecuteRequest(url, method, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, cookies, null, false);
        }

        public static HttpWebResponse ExecutePostRequest(string url, string data, bool allowAutoRedirect)
        {
            return Http.ExecuteRequest(url, HTTP_POST_METHOD, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, null, null, allowAutoRedirect);
        }

        public static HttpWebResponse ExecutePostRequest(string url, string data, CookieCollection cookies)
        {
            return Http.ExecuteRequest(url, HTTP_POST_METHOD, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, cookies, null, false);
        }

        public static HttpWebResponse ExecutePostRequest(string url, string data, string mimeType, CookieCollection cookies)
        {
            return Http.ExecuteRequest(url, HTTP_POST_METHOD, data, mimeType, cookies, null, false);
        }

        public static HttpWebResponse ExecuteGetRequest(string url, bool allowAutoRedirect = false)
        {
            return Http.ExecuteRequest(url, HTTP_GET_METHOD, null, DEFAULT_HTTP_REQUEST_MIME_TYPE, null, null, allowAutoRedirect);
        }

        /// <summary>
        /// Overloads without a mimeType always pass the form-urlencoded default; a Content-Type
        /// entry in headers still wins, because CreateRequest applies header entries after the mime
        /// type.
        /// </summary>
        public static HttpWebResponse ExecuteRequest(string url, string method, string data, CookieCollection cookies, IDictionary<string, string> headers, bool allowAutoRedirect)
        {
            return ExecuteRequest(url, method, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, cookies, headers, allowAutoRedirect);
        }

        public static HttpWebResponse ExecuteRequest(string url, string method, string data, CookieCollection cookies, IDictionary<string, string> headers, bool allowAutoRedirect, 
            ICredentials credentials)
        {
            return ExecuteRequest(url, method, data, DEFAULT_HTTP_REQUEST_MIME_TYPE, cookies, headers, allowAutoRedirect, credentials);
        }

        private static HttpWebResponse ExecuteRequest(string url, string method, string data, string mimeType, CookieCollection cookies, IDictionary<string, string> headers, bool allowAutoRedirect)
        {
            return ExecuteRequest(url, method, data, mimeType, cookies, headers, allowAutoRedirect, null);
        }

        private static HttpWebResponse ExecuteRequest(string url, string method, string data, string mimeType, CookieCollection cookies, IDictionary<string, string> headers, bool allowAutoRedirect,
            ICredentials credentials)
        {
            // Null data is treated as empty, so the logging, the query string check and the body
            // check below never see null.
            data = data ?? string.Empty;
            // Only the first 50 characters are logged, with the passwd value masked by the regex
            // above.
            string data50 = data.SubstringOrAll(0, 50);
            string transformedData50 = _passwordRegex.Replace(data50, match => data50.Replace(match.Groups[1].Value, PASSWORD_REGEX_REPLACEMENT));
            Logger.Write(LoggingLevel.InputOutput, "Sending {0} request to '{1}' (Mime-type:{2}, Data50:{3})", method, url, mimeType, transformedData50);
            string requestUrl = method.EqualsIgnoreCase(HTTP_GET_METHOD) && data.Length > 0
                ? url + (url.Contains("?") ? "&" : "?") + data
                : url;
            // The explicit credentials replace the default credentials that CreateRequest assigns.
            HttpWebRequest request = CreateRequest(new Uri(requestUrl), method, mimeType, DEFAULT_USER_AGENT, headers, allowAutoRedirect);
            if (credentials != null)
            {
                request.Credentials = credentials;
            }

            // Must follow CreateRequest, which creates the CookieContainer that AddCookies fills.
            AddCookies(request, cookies);

            // A POST always opens a request stream, even with an empty body, so that a zero
            // Content-Length is sent. A GET never opens one, because writing a body on a GET
            // makes GetRequestStream throw; its data goes into the query string instead.
            if ((!string.IsNullOrEmpty(data) && !method.EqualsIgnoreCase(HTTP_GET_METHOD)) || method.EqualsIgnoreCase(HTTP_POST_METHOD))
            {
                byte[] binaryData = ConvertToBinary(data);
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(binaryData, 0, binaryData.Length);
                }
            }

            // HttpWebRequest throws a WebException from GetResponse for error statuses, so only
            // non-error responses reach the checks below.
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            if (response == null)
            {
                throw new InvalidOperationException(string.Format(Syrilix_Web_Texts.EmptyResponseErrorMessage, request.RequestUri));
            }

            // Only 301 is followed here, and it is followed even when allowAutoRedirect is false.
            // The new request reuses the method and body, and the cookies and headers only when the
            // target is on the same host, but it drops the
            // credentials, which fall back to the default credentials from CreateRequest. The number
            // of hops is limited by MaximumAutomaticRedirections. The 301 response is closed first.
            if (response.StatusCode == HttpStatusCode.MovedPermanently)
            {
                string redirectionUrl = response.Headers[REDIRECTION_LOCATION_HEADER];
                response.Close();
                Logger.Write(LoggingLevel.InputOutput, "Request to '{0}' has been forwarded to '{1}'", request.RequestUri, redirectionUrl);
                // Relative Location values are resolved against the request URL.
                Uri redirectionUri = new Uri(request.RequestUri, redirectionUrl);
                // Only the host names are compared, ignoring case, so a change of scheme or port
                // still counts as the same host and keeps the cookies and headers.
                bool sameHost = redirectionUri.Host.Equals(request.RequestUri.Host, StringComparison.OrdinalIgnoreCase);
                // With the default limit of 50, the first response has depth 0 and each hop adds
                // one, so 50 hops are followed and the 51st 301 throws.
                if (_redirectionDepth >= request.MaximumAutomaticRedirections)
                {
                    throw new WebException(string.Format("Too many redirections for '{0}'", url));
                }

                // The decrement in finally brings the counter back even when the nested request
                // throws, so a failed chain does not shrink the limit for later requests on this
                // thread.
                _redirectionDepth++;
                try
                {
                    return Http.ExecuteRequest(redirectionUri.AbsoluteUri, method, data, mimeType, sameHost ? cookies : null, sameHost ? headers : null, allowAutoRedirect);
                }
                finally
                {
                    _redirectionDepth--;
                }
            }

            Logger.Write(LoggingLevel.InputOutput, "{0}-request on '{1}' returned {2}", method, url, response.StatusCode);

            // The caller owns the returned response and has to close it.
            return response;
        }

        /// <summary>
        /// Disposes the response stream after reading, but not the response itself.
        /// </summary>
        public static string ReadBody(HttpWebResponse response)
        {
            using (Stream responseStream = response.GetResponseStream())
            {
                return ReadBody(responseStream);
            }
        }

        public static string ReadBody(HttpListenerRequest request)
        {
            using (Stream inputStream = request.InputStream)
            {
                return ReadBody(inputStream);
            }
        }

        private static string ReadBody(Stream stream)
        {
            // A null stream yields an empty string rather than an exception.
            if (stream == null)
            {
                return string.Empty;
            }

            // convert the stream to a byte array
            using (MemoryStream memoryStream = new MemoryStream())
            {
                StreamExtender.CopyTo(stream, memoryStream);
                // The copy leaves the position at the end, so it is rewound to let the reader
                // start at the first byte.
                memoryStream.Position = 0;
                // convert the byte array to a string
                using (StreamReader sr = new StreamReader(memoryStream))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Unlike ReadBody, this fails loudly: a null response, a non-HTTP response or a missing
        /// stream each throw.
        /// </summary>
        public static string ReadResponseAsText(WebResponse response)
        {
            if (response == null)
            {
                throw ErrorHandling.CreateException("Response is null");
            }

            if (!(response is HttpWebResponse))
            {
                throw ErrorHandling.CreateException("Response has incompatible type '{0}'", response.GetType());
            }

            using (Stream stream = ((HttpWebResponse)response).GetResponseStream())
            {
                if (stream == null)
                {
                    throw ErrorHandling.CreateException("Response returned no stream");
                }

                using (StreamReader streamReader = new StreamReader(stream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Each cookie is rebuilt with the request's host as its domain, dropping any domain it
        /// had, so all passed cookies are sent to whatever host is being requested, including the
        /// same-host target of a 301.
        /// </summary>
        private static void AddCookies(HttpWebRequest request, CookieCollection cookies)
        {
            if (cookies == null)
            {
                return;
            }
            
            string host = request.RequestUri.Host;
            
            CookieCollection collection = new CookieCollection();
            foreach (Cookie cookie in cookies)
            {
                collection.Add(new Cookie(cookie.Name, cookie.Value, cookie.Path, host));
            }

            request.CookieContainer.Add(collection);
        }

        /// <summary>
        /// Reads the body as UTF-8 regardless of the response charset and disposes the response
        /// before returning.
        /// </summary>
        private static string GetResponseText(HttpWebRequest webRequest)
        {
            string text;
            using (HttpWebResponse response = webRequest.GetResponse() as HttpWebResponse)
            {
                if (response == null)
                {
                    throw new InvalidOperationException(string.Format(INVALID_RESPONSE_MESSAGE, webRequest.RequestUri));
                }

                using (StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    text = streamReader.ReadToEnd();
                    streamReader.Close();
                }
            }
            return text;
        }

        /// <summary>
        /// An empty body throws before parsing; any other body is handed to XDocument.Parse, which
        /// throws on malformed XML.
        /// </summary>
        public static XDocument GetRestResponse(AuthenticatedWebRequest webRequest)
        {
            using (HttpWebResponse response = webRequest.GetResponse())
            {
                if (response == null)
                {
                    throw new InvalidOperationException(string.Format(INVALID_RESPONSE_MESSAGE, webRequest.RequestUri));
                }

                using (StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string responseText = streamReader.ReadToEnd();
                    streamReader.Close();

                    if (string.IsNullOrEmpty(responseText))
                    {
                        throw new InvalidOperationException("The response had no content!");
                    }
                    return XDocument.Parse(responseText);
                }
            }
        }

        /// <summary>
        /// Sends a plain GET that does not follow redirects and returns the body text.
        /// </summary>
        public static string GetResponseText(string url)
        {
            return GetResponseText(CreateGetRequest(new Uri(url)));
        }

        /// <summary>
        /// Decodes with StreamReader's default encoding detection and leaves closing the response
        /// to the caller.
        /// </summary>
        public static string GetResponseText(HttpWebResponse response)
        {
            using (Stream responseStream = response.GetResponseStream())
            {
                using (StreamReader streamReader = new StreamReader(responseStream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }

        public static HttpWebRequest CreateGetRequest(Uri url)
        {
            return CreateRequest(url, HTTP_GET_METHOD, DEFAULT_HTTP_REQUEST_MIME_TYPE, DEFAULT_USER_AGENT, null, false);
        }

        /// <summary>
        /// The flag is applied after CreateGetRequest has set AllowAutoRedirect to false.
        /// </summary>
        public static HttpWebRequest CreateGetRequest(Uri url, bool allowAutoRedirect)
        {
            HttpWebRequest request = CreateGetRequest(url);
            request.AllowAutoRedirect = allowAutoRedirect;
            return request;
        }

        public static HttpWebRequest CreatePostRequest(string url)
        {
            return CreatePostRequest(new Uri(url));
        }

        public static HttpWebRequest CreatePostRequest(Uri url)
        {
            return CreateRequest(url, HTTP_POST_METHOD, DEFAULT_HTTP_REQUEST_MIME_TYPE, DEFAULT_USER_AGENT, null, false);
        }

        public static HttpWebRequest CreateRestRequest(string url)
        {
            return CreateRestRequest(new Uri(url));
        }

        /// <summary>
        /// Starts from a default GET, then asks for Atom XML, sets an Atom entry content type in
        /// place of the form default, and turns off redirects.
        /// </summary>
        public static HttpWebRequest CreateRestRequest(Uri url)
        {
            HttpWebRequest request = CreateGetRequest(url);
            request.Method = HTTP_GET_METHOD;
            request.Accept = "application/atom+xml"; // Read
            request.ContentType = "application/atom+xml;type=entry"; // Write
            request.AllowAutoRedirect = false;
            request.UserAgent = DEFAULT_USER_AGENT;
            return request;
        }

        public static string GetAbsoluteUrl(string url, string protocolHost)
        {
            if (!url.StartsWith("/"))
            {
                return url;
            }

            return protocolHost + url;
        }

        /// <summary>
        /// Null headers become an empty dictionary so the loop below runs without a null check.
        /// </summary>
        private static HttpWebRequest CreateRequest(Uri url, string method, string mimeType, string userAgent, IDictionary<string, string> headers, bool allowAutoRedirect)
        {
            if (headers == null)
            {
                headers = new Dictionary<string, string>();
            }

            // WebRequest.Create returns a different request type for non-HTTP schemes, which the
            // as-cast turns into null and the check turns into an ArgumentException.
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            if (request == null)
            {
                throw new ArgumentException(string.Format(Syrilix_Web_Texts.InvalidHttpRequestErrorMessage, url));
            }

            request.Method = method;
            request.Headers = new WebHeaderCollection();
            if (!string.IsNullOrEmpty(mimeType))
            {
                request.ContentType = mimeType;
            }
            
            // Content-Type and User-Agent entries are taken out of the dictionary and applied
            // through properties, so a Content-Type entry overrides mimeType and an empty
            // User-Agent keeps the passed default.
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (header.Key.Equals("Content-Type", StringComparison.InvariantCultureIgnoreCase))
                {
                    request.ContentType = header.Value;
                }
                else if (header.Key.Equals("User-Agent", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(header.Value))
                    {
                        userAgent = header.Value;
                    }
                }
                else
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }

            request.CookieContainer = new CookieContainer();
            request.AllowAutoRedirect = allowAutoRedirect;
            // Default credentials are the baseline; ExecuteRequest replaces them only when it is
            // given explicit ones.
            request.Credentials = CredentialCache.DefaultCredentials;
            request.UserAgent = userAgent;
            return request;
        }

        /// <summary>
        /// Wraps any encoding failure in an ArgumentException that names the parameter and quotes
        /// the input.
        /// </summary>
        private static byte[] ConvertToBinary(string stringValue)
        {
            try
            {
                return Encoding.UTF8.GetBytes(stringValue);
            }
            catch (Exception e)
            {
                throw new ArgumentException("The string value '" + stringValue + "' could not be converted from UTF8 to binary: " + e.Message, "stringValue", e);
            }
        }

        /// <summary>
        /// Determines if a valid login is required and the given request may still succeed after login.
        /// </summary>
        public static bool NeedsReAuthentication(Uri requestUri, Uri responseUri)
        {
            // Without a response URI there is nothing to compare, so no re-login is reported.
            if (responseUri == null)
            {
                return false;
            }

            /*
                signout: Only request that may need a login is the signout request. Usually a login is not required for the logout redirection.
                authorize: During EWS requests the response location got the part 'authorize' that indicates a reauth necessity
                login.microsoftonline.com: After revoking the permission to the App the request ended there.
             */
            return HasBeenRedirectedTo(requestUri, responseUri, "signout") 
                || HasBeenRedirectedTo(requestUri, responseUri, "authorize")
                || HasBeenRedirectedTo(requestUri, responseUri, "login.microsoftonline.com");
        }

        /// <summary>
        /// ResponseUri is the address that finally answered, so a redirect followed by the request
        /// is compared against the original URI.
        /// </summary>
        public static bool NeedsReAuthentication(WebRequest request, WebResponse response)
        {
            return NeedsReAuthentication(request.RequestUri, response.ResponseUri);
        }

        private static bool HasBeenRedirectedTo(Uri requestUri, Uri responseUri, string urlPart)
        {
            return UriContains(responseUri, urlPart) && !UriContains(requestUri, urlPart);
        }

        private static bool UriContains(Uri uri, string substring)
        {
            return uri.ToString().ContainsCaseInsensitive(substring);
        }

        public static bool NeedsReAuthentication(Uri originalUri, HttpResponseMessage response)
        {
            // A missing Location header is null, which the first check turns into false before
            // WWW-Authenticate is examined.
            if (NeedsReAuthentication(originalUri, response.Headers.Location))
            {
                return true;
            }
            
            #region This part is only available for the download of a file

            if (response.Headers.ToDictionary(x => x.Key, x => x.Value).ContainsKey("WWW-Authenticate"))
            {
                // Any WWW-Authenticate value containing "invalid_token", compared with case,
                // counts as a need to log in again.
                if (response.Headers.ToDictionary(x => x.Key, x => x.Value)["WWW-Authenticate"].Any(x => x.Contains("invalid_token")))
                {
                    return true;
                }
            }
            #endregion

            return false;
        }
    }
}
