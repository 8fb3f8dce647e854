/*
 * Sends JSON payloads to a web hook URL as POST requests, with optional authentication.
 * GetWebRequest builds the request and writes the body, and SendWebRequest then fetches the
 * response, turning HTTP failures into exceptions that include the server's reply.
 */
using System;
using System.Net;
using System.Text;
using Syrilix.Common;
using Syrilix.Web;

namespace Syrilix.Data.WebHooks
{
	public static class WebHookRequestExecutor
	{
		public static AuthenticatedWebRequest GetWebRequest(string targetUrl, IHttpWebRequestAuthentication authentication, string content)
		{
			// Both relative and absolute URLs pass this check; anything else throws
			// UriFormatException.
			if (!Uri.IsWellFormedUriString(targetUrl, UriKind.RelativeOrAbsolute))
			{
				throw ErrorHandling.CreateException<UriFormatException>("Url: {0} is not a valid url.", new object[]
				{
					targetUrl
				});
			}
			AuthenticatedWebRequest authenticatedWebRequest = new AuthenticatedWebRequest(targetUrl, authentication);
			if (authenticatedWebRequest == null)
			{
				throw ErrorHandling.CreateException<ArgumentNullException>("Error occurred while connecting '{0}'. Please check if address is valid.", new object[]
				{
					targetUrl
				});
			}
			authenticatedWebRequest.Method = "POST";
			// Redirect responses are returned to the caller instead of being followed.
			authenticatedWebRequest.AllowAutoRedirect = false;
			authenticatedWebRequest.ContentType = "application/json";
			authenticatedWebRequest.KeepAlive = false;
			// The body is written as ASCII, so any non-ASCII character is sent as '?'; one byte
			// per character keeps content.Length equal to the byte count.
			authenticatedWebRequest.GetRequestStream().Write(Encoding.ASCII.GetBytes(content), 0, content.Length);
			return authenticatedWebRequest;
		}

		public static HttpWebResponse SendWebRequest(string url, string content)
		{
			// With no authentication given, the request is sent with an anonymous authentication
			// handler.
			return WebHookRequestExecutor.SendWebRequest(url, content, new AuthenticationHandler(new AnonymousAuthentication()));
		}

		public static HttpWebResponse SendWebRequest(string url, string content, IHttpWebRequestAuthentication authentication)
		{
			AuthenticatedWebRequest webRequest = WebHookRequestExecutor.GetWebRequest(url, authentication, content);
			try
			{
				return webRequest.GetResponse();
			}
			catch (WebException ex)
			{
				// Reads the body of an error response, such as a 4xx or 5xx reply, so it can go
				// into the new exception's message; it is empty when no response arrived.
				string arg = (ex.Response == null) ? string.Empty : Http.ReadResponseAsText(ex.Response);
				throw ErrorHandling.CreateException("Request failed with error '{0}' and response '{1}'!", new object[]
				{
					ex.Message,
					arg
				});
			}
		}
	}
}
