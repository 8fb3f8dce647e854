/*
 * Uploads a stream to a URL with a new AuthenticatedWebClient per call, built from the stored
 * authentication and request timeout, and returns the same URL it was given.
 */
using System.IO;
using Syrilix.Common;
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
            var client = new AuthenticatedWebClient(_authentication, _requestTimeout);

            client.UploadFile(url, content);

	        return url;
        }
    }
}
