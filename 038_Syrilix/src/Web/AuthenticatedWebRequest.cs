using System;
using System.IO;
using System.Net;
using Syrilix.Common;

namespace Syrilix.Web
{
    public class AuthenticatedWebRequest
    {        
        private readonly IHttpWebRequestAuthentication _authentication;
        private HttpWebRequest _webRequest;

        public AuthenticatedWebRequest(string address, IHttpWebRequestAuthentication authentication) : this(new Uri(address), authentication)
        {
        }

        public AuthenticatedWebRequest(Uri address, IHttpWebRequestAuthentication authentication) : this(WebRequest.Create(address), authentication)
        {
        }
                
        public AuthenticatedWebRequest(WebRequest webRequest, IHttpWebRequestAuthentication authentication)
        {
            ErrorHandling.CheckForNull(nameof(webRequest), webRequest);

            Type expectedType = typeof(HttpWebRequest);
            Type actualType   = webRequest.GetType();

            if (actualType != expectedType)
            {
                throw new ArgumentException(string.Format(Syrilix_Web_Texts.UnsupportedWebRequestTypeErrorMessage, webRequest.RequestUri, actualType, expectedType));
            }

            UploadBufferSize = 1048576;
            _webRequest = (HttpWebRequest)webRequest;
            _authentication = authentication;
            AuthenticateWebRequest();
        }

        public int Timeout
        {
            set
            {
                _webRequest.Timeout = value;
            }
        }

        public string UserAgent
        {
            set
            {
                _webRequest.UserAgent = value;
            }
        }

        public long ContentLength
        {
            set
            {
                _webRequest.ContentLength = value;
            }
        }

        public long UploadBufferSize
        {
            get;
            set;
        }

        public bool AllowWriteStreamBuffering
        {
            set
            {
                _webRequest.AllowWriteStreamBuffering = value;
            }
        }

        public bool KeepAlive
        {
            get
            {
                return _webRequest.KeepAlive;
            }

            set
            {
                _webRequest.KeepAlive = value;
            }
        }

        public int ReadWriteTimeout
        {
            set
            {
                _webRequest.ReadWriteTimeout = value;
            }
        }

        public bool AllowAutoRedirect
        {
            set
            {
                _webRequest.AllowAutoRedirect = value;
            }
        }

        public string Method
        {
            get
            {
                return _webRequest.Method;
            }

            set
            {
                _webRequest.Method = value;
            }
        }

        public string ContentType
        {
            get
            {
                return _webRequest.ContentType;
            }

            set
            {
                _webRequest.ContentType = value;
            }
        }

        public Uri RequestUri
        {
            get
            {
                return _webRequest.RequestUri;
            }
        }

        public WebHeaderCollection Headers
        {
            get
            {
                return _webRequest.Headers;
            }
        }

        public Stream GetRequestStream()
        {
            return _requestStream;
        }

        public HttpWebResponse Upload(Stream data)
        {
            if (data != null)
            {
                _requestStream = data;
            }

            return GetResponse();
        }

        public HttpWebResponse GetResponse()
        {
            InsertStream();
            HttpWebResponse webResponse;
            if (!TryGetResponse(out webResponse) || Http.NeedsReAuthentication(_webRequest, webResponse))
            {
                webResponse.Close();
                ReAuthenticate();
                webResponse = (HttpWebResponse)_webRequest.GetResponse();
            }

            return webResponse;
        }

        private bool TryGetResponse(out HttpWebResponse response)
        {
            try
            {
                response = (HttpWebResponse)_webRequest.GetResponse();
            }
            catch (WebException ex)
            {
                response = (HttpWebResponse)ex.Response;                

                if (response == null)
                {
                    throw;
                }

                if ((response.StatusCode != HttpStatusCode.Forbidden) && (response.StatusCode != HttpStatusCode.Unauthorized))
                {
                    throw;
                }

                if (_requestStream.CanSeek == false)
                {
                    throw;
                }

                return false;
            }

            return true;
        }

        private void ReAuthenticate()
        {
            _requestStream.Position = 0;
            _webRequest = _webRequest.Copy();
            AuthenticateWebRequest(true);
            InsertStream();
        }

        private Stream _requestStream = new MemoryStream();
        private readonly object _lock = new object();

        private void InsertStream()
        {
            lock (_lock)
            {
                if (_requestStream.CanRead == false)
                {
                    MemoryStream memoryStream = _requestStream as MemoryStream;
                    if (memoryStream != null)
                    {
                        _requestStream = new MemoryStream(memoryStream.ToArray());
                    }
                }

                if (_requestStream.Length > 0)
                {
                    using (Stream stream = _webRequest.GetRequestStream())
                    {
                        _requestStream.CopyTo(stream, UploadBufferSize);
                    }
                }
            }
        }

        private void AuthenticateWebRequest(bool forceNewAuth = false)
        {
            if (_authentication == null)
            {
                return;
            }

            _authentication.Authenticate(_webRequest, forceNewAuth);
        }
    }
}
