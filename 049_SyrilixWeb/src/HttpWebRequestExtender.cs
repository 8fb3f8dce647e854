/*
 * Clones an HttpWebRequest by creating a new request for the same URI and letting PropertyCopier
 * transfer its properties. ContentLength is registered with AddIgnore, and so are Connection and
 * Expect together with listed values. Headers go through HandleHeaders instead. That handler
 * re-adds each header, routing restricted names to their typed properties and Range to
 * AddRangeHeader.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using Syrilix.Common;

namespace Syrilix.Web
{
    public static class HttpWebRequestExtender
    {
        /// <summary>
        /// Names the request sets up itself; they are skipped when headers are copied. The
        /// comparison is case-sensitive.
        /// </summary>
        private static readonly string[] IGNORED_HEADERS = new[] {"Connection", "Host", "Content-Length", "Expect"};

        public static HttpWebRequest Copy(this HttpWebRequest webRequest)
        {
            // The cast assumes the source URI is http or https, as only those give an
            // HttpWebRequest.
            var newRequest = (HttpWebRequest)WebRequest.Create(webRequest.RequestUri);

            var propertyCopier = new PropertyCopier<HttpWebRequest>();
            propertyCopier.AddIgnore<long>(x => x.ContentLength);
            propertyCopier.AddIgnore<string>(x => x.Connection, "Keep-Alive", "Close", null);
            propertyCopier.AddIgnore<string>(x => x.Expect, "100-continue");

            // Headers need their own handler because the copied request rejects restricted names
            // added through Headers.Add.
            propertyCopier.AddHandler<WebHeaderCollection>(x => x.Headers, HandleHeaders);

            return propertyCopier.Copy(webRequest, newRequest);
        }

        /// <summary>
        /// Returns false for a value that is not a header collection so the copier can treat it
        /// otherwise; Content-Type, User-Agent, Accept, Referer, Date, If-Modified-Since and Range
        /// must go through their properties or methods.
        /// </summary>
        private static bool HandleHeaders(object target, object value)
        {
            if (!(value is WebHeaderCollection))
            {
                return false;
            }

            var headers = (WebHeaderCollection) value;
            var request = (HttpWebRequest) target;

            foreach (var objectHeader in headers)
            {
                var header = objectHeader.ToString();
                var headerValue = headers[header];

                // Skipped headers are left for the new request to generate.
                if (IGNORED_HEADERS.Contains(header))
                {
                    continue;
                }

                if (header == "Content-Type")
                {
                    request.ContentType = headerValue;
                    continue;
                }
                if (header == "User-Agent")
                {
                    request.UserAgent = headerValue;
                    continue;
                }
                if (header == "Accept")
                {
                    request.Accept = headerValue;
                    continue;
                }
                if (header == "Referer")
                {
                    request.Referer = headerValue;
                    continue;
                }
                if (header == "Date")
                {
                    // Date and If-Modified-Since are parsed with the invariant culture; a value
                    // DateTime.Parse cannot read throws FormatException.
                    request.Date = DateTime.Parse(headerValue, CultureInfo.InvariantCulture);
                    continue;
                }
                if (header == "If-Modified-Since")
                {
                    request.IfModifiedSince = DateTime.Parse(headerValue, CultureInfo.InvariantCulture);
                    continue;
                }
                if (header == "Range")
                {
                    AddRangeHeader(request, headerValue);
                    continue;
                }

                // All remaining headers are copied verbatim.
                request.Headers.Add(header, headerValue);
            }

            return true;
        }

        /// <summary>
        /// Parses "unit=ranges": "bytes=0-99,200-" calls AddRange("bytes", 0, 99) and
        /// AddRange("bytes", 200). "bytes=-500" calls AddRange("bytes", -500), a suffix range. A
        /// value without "=" throws from Substring.
        /// </summary>
        private static void AddRangeHeader(HttpWebRequest request, string value)
        {
            var eq = value.IndexOf('=');
            var unit = value.Substring(0, eq).Trim();
            foreach (var part in value.Substring(eq + 1).Split(','))
            {
                var bounds = part.Trim().Split('-');
                if (bounds[0].Length == 0)
                {
                    request.AddRange(unit, -long.Parse(bounds[1]));
                }
                else if (bounds[1].Length == 0)
                {
                    request.AddRange(unit, long.Parse(bounds[0]));
                }
                else
                {
                    request.AddRange(unit, long.Parse(bounds[0]), long.Parse(bounds[1]));
                }
            }
        }
    }
}
