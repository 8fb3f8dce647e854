/*
 * Supplies the SharePoint client runtime with request executors that carry the authentication
 * given at construction. Each ClientRuntimeContext request built through this factory goes through
 * an AuthenticatedWebRequestExecutor.
 */
using System;
using Syrilix.Common;
using Syrilix.Web;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class AuthenticatedWebRequestExecutorFactory : WebRequestExecutorFactory
    {
        private readonly IHttpWebRequestAuthentication _authentication;

        public AuthenticatedWebRequestExecutorFactory(IHttpWebRequestAuthentication authentication)
        {
            _authentication = authentication;
        }

        public override WebRequestExecutor CreateWebRequestExecutor(ClientRuntimeContext context, string requestUrl)
        {
            ErrorHandling.CheckForNull(nameof(context), context);

            // An empty URL is rejected the same way as a null one, with ArgumentNullException.
            if (string.IsNullOrEmpty(requestUrl))
            {
                throw new ArgumentNullException(nameof(requestUrl));
            }

            return new AuthenticatedWebRequestExecutor(context, requestUrl, _authentication);
        }
    }
}
