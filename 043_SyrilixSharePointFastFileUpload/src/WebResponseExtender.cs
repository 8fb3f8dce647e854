/*
 * Decides whether a web response signals that the server is throttling requests, and logs a
 * warning when it does.
 */
using System.Net;

namespace Syrilix.SharePoint.FastFileUpload
{
	public static class WebResponseExtender
	{
		public static bool IsThrottled(this WebResponse response)
		{
			// Null and non-HTTP responses fail this cast and count as not throttled.
			var webResponse = response as HttpWebResponse;
			if (webResponse == null)
			{
				return false;
			}
			
			// Both 429 Too Many Requests and 503 Service Unavailable are treated as throttling.
			var throttled = webResponse.StatusCode == (HttpStatusCode)429 || webResponse.StatusCode == HttpStatusCode.ServiceUnavailable;
			if (throttled)
			{
				Diagnostics.Logger.Write(Diagnostics.LoggingLevel.Warning, string.Format("Server responded with status code {0} ({1}) which indicates throttling due to server overload.", (int)webResponse.StatusCode, webResponse.StatusDescription));
			}

			return throttled;
		}
	}
}
