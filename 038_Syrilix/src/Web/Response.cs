/*
 * Wraps an HttpWebResponse, reading its body once in the constructor and exposing status, headers,
 * cookies and URLs through the wrapped response.
 */
using System;
using System.Net;
using System.IO.Compression;
using System.Text;
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class Response
    {
        private readonly HttpWebResponse _response;

        public Response(HttpWebResponse response, string originalRequestUrl)
        {
            ErrorHandling.CheckForNull("response", response);
            _response = response;
            OriginalRequestUrl = originalRequestUrl;
            // Read eagerly, so Body and ToString work from the stored string without touching the
            // response stream again.
            Body = Http.ReadBody(response);
        }

        public int StatusCode => (int)_response.StatusCode;

        /// <summary>
        /// This is the HttpStatusCode enum name, so 404 gives "NotFound".
        /// </summary>
        public string StatusName => _response.StatusCode.ToString();

        public WebHeaderCollection Headers => _response.Headers;

        public CookieCollection Cookies => _response.Cookies;

        public string CookieNames
        { 
            get
            {
                StringBuilder builder = new StringBuilder();
                foreach (Cookie cookie in _response.Cookies)
                {
                    builder.Append(cookie.Name);
                    builder.Append(",");
                }
                // Each name is followed by a comma and the last one is trimmed, so cookies A and B
                // give "A,B" and no cookies give an empty string.
                return builder.ToString().TrimEnd(',');
            }
        }

        public string OriginalRequestUrl { get; private set; }

        /// <summary>
        /// ResponseUri can differ from OriginalRequestUrl when the request was redirected.
        /// </summary>
        public string Url => _response.ResponseUri.ToString();

        public string Body { get; private set; }

        public override string ToString()
        {
            List<string> list = new List<string>();
            foreach (string key in Headers.Keys)
            {
                string value = Headers[key];
                list.Add(key + ":" + value);
            }
            string text = list.ToHumanReadable(JoinWord.None);
            return "Headers: " + text + " Body: " + Body;
        }
    }
}
