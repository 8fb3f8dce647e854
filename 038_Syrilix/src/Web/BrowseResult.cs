/*
 * Carries the outcome of a browse: a URL and body on success, an exception on error, or an aborted
 * marker with an empty URL and body.
 */
using System;
using System.Net;

namespace Syrilix.Web
{
    internal class BrowseResult
    {
        public BrowseResult(string url, string body)
        {
            Url = url;
            Body = body;
        }

        public BrowseResult(Exception error)
        {
            Error = error;
        }

        /// <summary>
        /// Builds a new instance on every access.
        /// </summary>
        public static BrowseResult Aborted => new BrowseResult(string.Empty, string.Empty) {WasAborted = true};

        public BrowseResult(HttpListenerRequest request)
            : this(request.Url.ToString(), Http.ReadBody(request))
        {
        }

        public string Url { get; }

        public string Body { get; }

        public Exception Error { get; }

        public bool WasAborted { get; private set; }
    }
}
