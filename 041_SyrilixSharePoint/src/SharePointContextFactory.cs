/*
 * Creates a SharePointClientContext and connects it once, turning HTTP failures into a
 * WebException that names the URL, the status and the authentication.
 */
using System;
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
                Logger.Write(LoggingLevel.Trace, Texts.ConnectingToSharePointMessage, sharePointUrl);
                // Retry is off for the first connect, so a wrong URL or wrong credentials fail
                // after one attempt; only a successful connect turns retry on for later calls.
                context.ConnectionRetryEnabled = false;
                context.Connect();
                context.ConnectionRetryEnabled = true;
                Logger.Write(LoggingLevel.Debug, Texts.SuccessfullyConnectedMessage, sharePointUrl);
            }
            catch (WebException ex)
            {
                var httpRequest = ex.Response as HttpWebResponse;
                // Only failures that carry an HTTP response are rewrapped; other WebExceptions are
                // rethrown unchanged, keeping their stack trace.
                if (httpRequest != null)
                {
                    string authenticationInfo = String.Format(Texts.AuthenticationInfoMessage, authentication);
                    throw new WebException(String.Format(Texts.HttpConnectionErrorMessage, sharePointUrl, (int)httpRequest.StatusCode, httpRequest.StatusDescription, authenticationInfo), ex);
                }
                throw;
            }

            return context;
        }
    }
}
