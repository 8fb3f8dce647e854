/*
 * Creates a SharePointClientContext and connects it at once by loading the web with retries turned
 * off, so a failing site fails on the first attempt. Retries are turned back on for later work.
 */
using System.Net;
using Syrilix.Diagnostics;
using Syrilix.Web;

namespace Syrilix.SharePoint
{
	internal static class SharePointContextFactory
	{
		public static SharePointClientContext Create(string sharePointUrl, IHttpWebRequestAuthentication authentication, int requestTimeout)
		{
			var context = new SharePointClientContext(sharePointUrl, authentication, requestTimeout);

			try
			{
				Logger.Write(LoggingLevel.Verbose, Texts.ConnectingToSharePointMessage, sharePointUrl);
				context.ConnectionRetryEnabled = false;
				context.Connect();
				context.ConnectionRetryEnabled = true;
				Logger.Write(LoggingLevel.Info, Texts.SuccessfullyConnectedMessage, sharePointUrl);
			}
			catch(WebException ex)
			{
				// An HTTP error that has a response is rethrown with the URL, status code,
				// description and authentication details; any other failure propagates unchanged.
				var response = ex.Response as HttpWebResponse;

				if(response != null)
				{
					var authenticationInfo = string.Format(Texts.AuthenticationInfoMessage, authentication);
					throw new WebException(string.Format(Texts.HttpConnectionErrorMessage, sharePointUrl,
						(int)response.StatusCode, response.StatusDescription, authenticationInfo), ex);
				}

				throw;
			}

			return context;
		}
	}
}
