/*
 * Clones an HttpWebRequest into a new request for the same URI. Copy hands the property copying to
 * PropertyCopier, registers ContentLength and some Connection and Expect values as ignored, and
 * routes Headers to HandleHeaders. HandleHeaders replays each header, sending restricted ones
 * through their typed properties or AddRange, which is where AddRangeHeader parses the Range
 * value.
 */
using System;
using System.Net;
using System.Linq;
using System.Globalization;
using Syrilix.Common;

namespace Syrilix.Web
{
    static class HttpWebRequestExtender
    {
        /// <summary>
        /// These headers are managed by HttpWebRequest itself, so they are skipped rather than
        /// copied; the match is case-sensitive.
        /// </summary>
        private static readonly string[] IGNORED_HEADERS = new[] { "Connection", "Host", "Content-Length", "Expect" };

        public static HttpWebRequest Copy(this HttpWebRequest webRequest)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(webRequest.RequestUri);

            PropertyCopier<HttpWebRequest> copier = new PropertyCopier<HttpWebRequest>();
            copier.AddIgnore(x => x.ContentLength);
            copier.AddIgnore(x => x.Connection, "Keep-Alive", "Close", null);
            copier.AddIgnore(x => x.Expect, "100-continue");
            copier.AddHandler(x => x.Headers, HandleHeaders);

            return copier.Copy(webRequest, request);
        }

        /// <summary>
        /// Returns false when the value is not a header collection, and true once every header has
        /// been replayed onto the target.
        /// </summary>
        private static bool HandleHeaders(object target, object value)
        {
            if(!(value is WebHeaderCollection))
            {
                return false;
            }

            WebHeaderCollection source = (WebHeaderCollection)value;
            HttpWebRequest request = (HttpWebRequest)target;
            foreach (var item in source)
            {
                string key = item.ToString();
                string itemValue = source[key];

                if (IGNORED_HEADERS.Contains(key))
                {
                    continue;
                }

                // Content-Type, User-Agent, Accept, Referer, Date, If-Modified-Since and Range are
                // restricted headers, so they go through their properties or methods instead of Headers.Add.
                if (key == "Content-Type")
                {
                    request.ContentType = itemValue;
                }
                else if (key == "User-Agent")
                {
                    request.UserAgent = itemValue;
                }
                else if (key == "Accept")
                {
                    request.Accept = itemValue;
                }
                else if (key == "Referer")
                {
                    request.Referer = itemValue;
                }
                else if (key == "Date")
                {
                    // Date and If-Modified-Since are parsed with the invariant culture, and a
                    // value that cannot be parsed throws a FormatException.
                    request.Date = DateTime.Parse(itemValue, CultureInfo.InvariantCulture);
                }
                else if (key == "If-Modified-Since")
                {
                    request.IfModifiedSince = DateTime.Parse(itemValue, CultureInfo.InvariantCulture);
                }
                else if (key == "Range")
                {
                    AddRangeHeader(request, itemValue);
                }
                else
                {
                    request.Headers.Add(key, itemValue);
                }
            }
            return true;
        }

        /// <summary>
        /// Splits "bytes=0-99,200-" into unit "bytes" and the calls AddRange(bytes, 0, 99) and
        /// AddRange(bytes, 200); a suffix part such as "-500" becomes AddRange(bytes, -500), the
        /// last 500 units. A value without '=' makes Substring throw, because IndexOf returns -1.
        /// </summary>
        private static void AddRangeHeader(HttpWebRequest request, string value)
        {
            int eq = value.IndexOf('=');
            string unit = value.Substring(0, eq).Trim();
            foreach (string part in value.Substring(eq + 1).Split(','))
            {
                string[] bounds = part.Trim().Split('-');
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
