/*
 * Runs an HTTP request and collects its response body. SendRequest calls the subclass's
 * BeforeSend, executes the request by method name, calls AfterSend, and then hands back the body
 * as text through Transfer. Body bytes arrive through OnChunkReceived. An ApiException raised
 * while buffering is kept in LastError and rethrown by the next Transfer or ReadBytes. The other
 * On… callbacks are empty, and the virtual ones are there for subclasses to override.
 */
using EvdeFen.Sql;

namespace HubSpotConnector
{
    internal abstract class HttpClientBase
    {
        // Fields
        protected internal ApiException LastError;
        /// <summary>
        /// Filled only through OnChunkReceived and read out by Transfer and ReadBytes.
        /// </summary>
        protected internal BodyBuffer Body = new BodyBuffer();

        // Methods
        public HttpClientBase()
        {
        }

        public string Get(HttpRequestRunner request)
        {
            return this.SendRequest(request, "GET", null);
        }

        public virtual void OnHeader(string name, string value)
        {
        }

        public string ReadText()
        {
            return this.Transfer(null);
        }

        public void OnResponseLine(string version, int code, string description)
        {
        }

        public virtual void OnFlagsReceived(string name, bool[] flags)
        {
        }

        public void OnStatusReceived(int code, string message)
        {
        }

        public void OnStatusChanged(int code, string message)
        {
        }

        public void OnWarning(int code, string message)
        {
        }

        public void OnAuthChallenge(string scheme, int code, string parameters)
        {
        }

        public void OnSecurityInfo(string certEncoded, string certSubject, string certIssuer, string status, string info, bool accept)
        {
        }

        public string SendRequest(HttpRequestRunner request, string method)
        {
            return this.SendRequest(request, method, null);
        }

        public string SendRequest(HttpRequestRunner request, string method, string encoding)
        {
            // Order matters: a subclass prepares in BeforeSend and finishes in AfterSend, and only
            // after both does Transfer read the buffered body.
            this.BeforeSend(request);
            request.X(method);
            this.AfterSend(request);
            return this.Transfer(encoding);
        }

        protected internal abstract void AfterSend(HttpRequestRunner request);

        public void OnRedirect(int code)
        {
        }

        public void OnUrlChanged(string url)
        {
        }

        protected internal abstract void BeforeSend(HttpRequestRunner request);

        public void OnTimeout(int seconds)
        {
        }

        public void OnCookie(int code, string name, string value)
        {
        }

        public string Transfer(string encoding)
        {
            // A stored buffering error takes precedence over whatever the body holds, so a partly
            // buffered response is not returned.
            if (this.LastError != null)
            {
                throw this.LastError;
            }
            string result;
            // When StringHelper.Qj returns true for encoding, the text comes from Body.X().
            // Otherwise Body.t(encoding) is applied first and Body.A() supplies the text.
            if (StringHelper.Qj(encoding))
            {
                result = this.Body.X();
                return result;
            }
            this.Body.t(encoding);
            result = this.Body.A();
            return result;
        }

        public byte[] ReadBytes()
        {
            if (this.LastError != null)
            {
                throw this.LastError;
            }
            return this.Body.r();
        }

        public virtual void OnChunkReceived(int direction, byte[] data, int offset, int length)
        {
            // Only chunks with direction 1 are buffered. Buffering stops after the first failure,
            // so LastError keeps the earliest ApiException.
            if (direction == 1 && this.LastError == null)
            {
                try
                {
                    this.Body.w(data, offset, length);
                }
                catch (ApiException ex)
                {
                    this.LastError = ex;
                }
            }
        }

        public void OnMultipartPart(byte[] data, string name, string fileName, string contentType, bool[] flags)
        {
        }
    }
}
