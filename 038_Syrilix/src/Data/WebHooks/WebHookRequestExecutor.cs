/*
 * Builds and sends JSON POST requests to a webhook URL using a given authentication. GetWebRequest
 * checks the URL, sets up the request and writes the body. SendWebRequest then gets the response,
 * and when it catches a WebException it throws an exception that carries the server's response
 * text.
 */
using System;
using System.Net;
using Syrilix.Common;
using Syrilix.Web;

namespace Syrilix.Data.WebHooks
{
	/// <summary>
	/// Executes webhook requests
	/// </summary>
	internal static class WebHookRequestExecutor
	{
		public static AuthenticatedWebRequest GetWebRequest(string targetUrl, IHttpWebRequestAuthentication authentication, string content)
		{
			// Both relative and absolute URLs pass this check.
			if (!Uri.IsWellFormedUriString(targetUrl, UriKind.RelativeOrAbsolute))
				throw ErrorHandling.CreateException<UriFormatException>("Url: {0} is not a valid url.", targetUrl);
			var request = new AuthenticatedWebRequest(targetUrl, authentication);
			if (request == null)
				throw ErrorHandling.CreateException<ArgumentNullException>("Error occurred while connecting '{0}'. Please check if address is valid.", targetUrl);
			request.Method = "POST";
			// Redirects are not followed, so the caller gets the response from the given URL
			// itself.
			request.AllowAutoRedirect = false;
			request.ContentType = "application/json";
			request.KeepAlive = false;
			// The content is encoded as ASCII, so a character outside ASCII becomes '?'.
			var contentBytes = System.Text.Encoding.ASCII.GetBytes(content);
			using (var requestStream = request.GetRequestStream())
				requestStream.Write(contentBytes, 0, content.Length);
			return request;
		}

		public static HttpWebResponse SendWebRequest(string url, string content)
		{
			// This overload sends the request without credentials, using anonymous authentication.
			return SendWebRequest(url, content, new AuthenticationHandler(new AnonymousAuthentication()));
		}

		public static HttpWebResponse SendWebRequest(string url, string content, IHttpWebRequestAuthentication authentication)
		{
			var request = GetWebRequest(url, authentication, content);
			try
			{
				return request.GetResponse();
			}
			catch (WebException ex)
			{
				// The body is read only when the server returned a response, for example a 500
				// error with an error page; otherwise the message uses an empty string.
				var responseBody = ex.Response == null
					? string.Empty
					: Syrilix.Web.Http.ReadResponseAsText(ex.Response);
				throw ErrorHandling.CreateException(
					"Request failed with error '{0}' and response '{1}'!",
					ex.Message, responseBody);
			}
		}
	}
}
