/*
 * Helpers that inspect a WebResponse for server throttling. IsThrottled treats HTTP 429 and 503 as
 * throttling and logs a warning. GetRetryAfterMilliseconds turns the Retry-After header into a
 * wait in milliseconds.
 */
using Syrilix.Diagnostics;

using System;
using System.Net;

namespace Syrilix.SharePoint
{
    public static class WebResponseExtender
    {
        public static bool IsThrottled(this WebResponse response)
        {
            // Non-HTTP responses count as not throttled, and so does a null response.
            var httpResponse = response as HttpWebResponse;

            if (httpResponse == null)
            {
                return false;
            }

            var isThrottled = httpResponse.StatusCode == (HttpStatusCode)429 /* Too Many Requests */ ||
                httpResponse.StatusCode == HttpStatusCode.ServiceUnavailable;

            if (isThrottled)
            {
                Logger.Write(LoggingLevel.Warning, string.Format("Server responded with status code {0} ({1}) which indicates throttling due to server overload.",
                    (int)httpResponse.StatusCode, httpResponse.StatusDescription));
            }

            return isThrottled;
        }

        public static int? GetRetryAfterMilliseconds(this WebResponse response)
        {
            /*
            Simple example (returns 60 second Retry-After offset):

            HTTP/1.1 503 Service Unavailable
            Retry-After: 60
            */

            var header = response.Headers[HttpResponseHeader.RetryAfter];

            int seconds;
            // A header given in seconds, such as 60, becomes 60000.
            if (int.TryParse(header, out seconds))
            {
                return seconds * 1000 /* Milliseconds */;
            }

            /*
            Example with specified date/time (must be GMT, as per RFC 2616 section 3.3.1):

            HTTP/1.1 503 Service Unavailable
            Retry-After: Fri, 31 Dec 1999 23:59:59 GMT
            */

            DateTime retryAfterDate;
            // Otherwise the header is read as a date; a missing header, or text in neither form,
            // gives null.
            if (!DateTime.TryParse(header, out retryAfterDate))
            {
                return null;
            }

            var retryMilliseconds = (retryAfterDate - DateTime.Now).TotalMilliseconds;

            // A date already in the past gives 0 rather than a negative wait.
            return retryMilliseconds < 0 ? 0 : Convert.ToInt32(retryMilliseconds);
        }
    }
}
