/*
 * Uploads a stream directly to a URL with an AuthenticatedWebClient built on each call from the
 * stored authentication and request timeout, and returns the same URL.
 */
using System.IO;
using Syrilix.Web;

namespace Syrilix.SharePoint
{
    internal class HttpUploader : IUploader
    {
        private readonly IHttpWebRequestAuthentication _authentication;
        private readonly int _requestTimeout;

        public HttpUploader(IHttpWebRequestAuthentication authentication, int requestTimeout)
        {
            _authentication = authentication;
            _requestTimeout = requestTimeout;
        }

        public string UploadFile(string url, Stream content)
        {
            var webClient = new AuthenticatedWebClient(_authentication, _requestTimeout);
            webClient.UploadFile(url, content);
            return url;
        }
    }
}
