/*
 * Adapts an AuthenticatedWebRequest to the SharePoint client runtime's WebRequestExecutor.
 * Request-side members pass straight through to the wrapped request, whose timeout comes from the
 * client context and whose method defaults to POST. Callers must set the headers, content type and
 * request body first, then call Execute, which sends the request and stores the response. Only
 * after Execute can they read the status, headers and response stream; before that, each response
 * member throws InvalidOperationException. Dispose closes the stored response if there is one and
 * does nothing otherwise.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using Syrilix.Common;
using Syrilix.Web;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class AuthenticatedWebRequestExecutor : WebRequestExecutor
    {
        private readonly AuthenticatedWebRequest _webRequest;
        /// <summary>
        /// Null until Execute completes; every response-side member depends on it.
        /// </summary>
        private HttpWebResponse _webResponse;

        public AuthenticatedWebRequestExecutor(ClientRuntimeContext context, string requestUrl, IHttpWebRequestAuthentication authentication)
        {
            ErrorHandling.CheckForNull("context", context);
            ErrorHandling.CheckForNull("requestUrl", requestUrl);
            
            _webRequest = new AuthenticatedWebRequest(requestUrl,authentication)
            {
                Timeout = context.RequestTimeout,
                Method = "POST",
                UserAgent = string.Format("ISV|Layer2GmbH|CloudConnector/{0}", Assembly.GetExecutingAssembly().GetName().Version)
            };
        }

        #region Overrides of WebRequestExecutor

        public override string RequestContentType
        {
            get { return _webRequest.ContentType; }
            set { _webRequest.ContentType = value; }
        }

        public override WebHeaderCollection RequestHeaders
        {
            get { return _webRequest.Headers; }
        }

        public override string RequestMethod
        {
            get { return _webRequest.Method; }
            set { _webRequest.Method = value; }
        }

        public override bool RequestKeepAlive
        {
            get { return _webRequest.KeepAlive; }
            set { _webRequest.KeepAlive = value; }
        }

        public override HttpStatusCode StatusCode
        {
            get
            {
                if (_webResponse == null)
                    throw new InvalidOperationException("_webResponse is null");

                return _webResponse.StatusCode;

            }
        }

        public override string ResponseContentType
        {
            get
            {
                if (_webResponse == null)
                    throw new InvalidOperationException("_webResponse is null");
                return _webResponse.ContentType;
            }
        }

        public override WebHeaderCollection ResponseHeaders
        {
            get
            {
                if (_webResponse == null)
                    throw new InvalidOperationException("_webResponse is null");
                return _webResponse.Headers;

            }
        }

        public override Stream GetRequestStream()
        {
            return _webRequest.GetRequestStream();
        }

        public override void Execute()
        {
            // Sending happens here, so any body written through GetRequestStream must be complete
            // before this call.
            _webResponse = _webRequest.GetResponse();
        }

        public override Stream GetResponseStream()
        {
            if (_webResponse == null)
                throw new InvalidOperationException("_webResponse is null");
            return _webResponse.GetResponseStream();
        }

        public override void Dispose()
        {
            if (_webResponse != null)
            
            _webResponse.Close();
        }

        #endregion
    }
}
