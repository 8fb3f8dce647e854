/*
 * Sends each request down the handler chain with authentication applied, and turns certain
 * authentication failures into one more attempt. A copy of the request is taken before anything is
 * sent, and only for requests without content; without that copy a 302, 401 or 403 is simply
 * rethrown. A 302 that Web.Http.NeedsReAuthentication does not flag is followed to its Location
 * without calling Authenticate. Any other case calls Authenticate again with true before
 * resending, and a further 302 on that resend is followed once more.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Diagnostics;
using Syrilix.Web;

namespace Syrilix.Http
{
    internal class AuthenticationMessageHandler : CancellableMessageHandler
    {
        private readonly IAuthentication _authentication;
        
        public AuthenticationMessageHandler(IAuthentication authentication)
        {
            _authentication = authentication;
        }

        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpRequestMessage originalRequest = null;
            // Only bodiless requests get a copy, so requests with content are never retried. The
            // copy is taken before Authenticate runs on the request, so it carries the headers
            // from before authentication.
            if (request.Content == null)
            { 
                originalRequest = await request.Clone();
            }

            return await AuthenticateOrRetryWithClearedAuthCache(request, originalRequest, cancellationToken);
        }

        private async Task<HttpResponseMessage> AuthenticateOrRetryWithClearedAuthCache(HttpRequestMessage request, HttpRequestMessage originalRequest, CancellationToken cancellationToken)
        {
            try
            {
                await request.Authenticate(_authentication, false, cancellationToken);
                return await base.SendAsync(request, cancellationToken);
            }
            catch (HttpException ex)
            {
                // For example, a 500, or a 401 on a request that has content, skips this block and
                // is rethrown below.
                if (IsPossibleAuthenticationError(ex) && originalRequest != null)
                {
                    // SharePoint returns 302 instead of 401 in case the response is unauthorized
                    var isAuthenticationRelatedRedirectResponse = IsAuthenticationRelatedRedirect(ex, request.RequestUri);
                    if (isAuthenticationRelatedRedirectResponse)
                    { 
                        // The copy has not been authenticated by this handler, so the redirect
                        // target gets the request as it was before authentication.
                        originalRequest.RequestUri = ex.Response.Headers.Location;                        
                        return await base.SendAsync(originalRequest, cancellationToken);
                    }

                    await originalRequest.Authenticate(_authentication, true, cancellationToken);
                    // This second copy is taken after the authentication with true, so a later
                    // redirect resend carries that authentication.
                    var retriedRequest = await originalRequest.Clone();
                    
                    try
                    {                        
                        return await base.SendAsync(originalRequest, cancellationToken);
                    }
                    catch (HttpException exWithNewAuthCache)
                    {
                        // SharePoint returns most authentication errors as 302 redirects, so we need to handle them accordingly and allow for retries
                        // example: a token might be valid, but not really - SharePoint will return 302 to /login.                        
                        if (exWithNewAuthCache.StatusCode != HttpStatusCode.Found)
                            ExceptionDispatchInfo.Capture(exWithNewAuthCache).Throw();

                        // Only a 302 gets here, because the line above rethrows everything else.
                        // Any failure of this final send propagates unchanged.
                        retriedRequest.RequestUri = exWithNewAuthCache.Response.Headers.Location;
                        return await base.SendAsync(retriedRequest, cancellationToken);
                    }
                }

                // Capture and Throw keep the original stack trace. The plain throw after it is
                // never reached; it only gives the catch block an ending the compiler accepts.
                ExceptionDispatchInfo.Capture(ex).Throw();
                throw;
            }
        }

        private static bool IsAuthenticationRelatedRedirect(HttpException ex, Uri originalUri)
        {
            // A 302 that NeedsReAuthentication reports as not needing re-authentication counts as
            // an ordinary redirect.
            return ex.StatusCode == HttpStatusCode.Found && !Web.Http.NeedsReAuthentication(originalUri, ex.Response);
        }

        private static bool IsPossibleAuthenticationError(HttpException ex)
        {
            return ex.StatusCode == HttpStatusCode.Found || ex.StatusCode == HttpStatusCode.Unauthorized || ex.StatusCode == HttpStatusCode.Forbidden;
        }
    }
}
