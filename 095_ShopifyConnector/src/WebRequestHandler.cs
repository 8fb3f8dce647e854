/*
 * Runs an HTTP request through an HttpClientSession built around the given HttpRequest. Execute
 * sends the request and then calls httpClient.o in a finally block. Kind-1 response chunks are
 * partly buffered and fed to a TextEncoder. That TextEncoder holds this object as its Wi target,
 * and WriteChars forwards characters to outputWriter. A Content-Type header with a charset can
 * swap in a new decoder for later chunks. Failures raised by the send, or caught while chunks are
 * processed, reach ReportError, which either hands them to errorHandler or throws them.
 */
namespace ShopifyConnector {
    internal class WebRequestHandler : T, P, Wi {
        protected internal HttpClientSession httpClient;
        protected internal HttpRequest connection;
        protected internal iY outputWriter;
        protected internal xiF errorHandler;
        private TextEncoder textDecoder;
        protected internal System.Exception lastException = null;
        protected internal ResponseBytes responseBuffer = new ResponseBytes();
        /// <summary>
        /// Limit compared against responseBuffer.S() before each append in OnDataChunk. Because the
        /// check comes before the append, a whole chunk is still added while the limit has not been
        /// reached.
        /// </summary>
        private int maxBufferedBytes = 1024;
        public WebRequestHandler(HttpRequest request, iY writer) {
            connection = request;
            httpClient = new HttpClientSession(request);
            httpClient.f(this);
            // request.r() takes the place the charset takes in OnResponseHeader; that method may
            // replace this decoder once the response headers arrive.
            this.textDecoder = new TextEncoder(request.r(), (Wi) this);
            this.outputWriter = writer;
        }
        public void SendGet() {
            this.Execute("GET");
        }
        public void SendPost() {
            this.Execute("POST");
        }
        /// <summary>
        /// Errors reach ReportError by two paths. A throw from httpClient.S is reported at once; if
        /// that report throws, it leaves after the finally, and the last line never runs. Errors
        /// caught in OnDataChunk wait in lastException and are reported only after httpClient.o.
        /// With an errorHandler, ReportError can therefore run twice.
        /// </summary>
        public void Execute(string method) {
            try {
                try {
                    httpClient.S(method);
                } catch (System.Exception ex) {
                    // report exceptions raised while the request runs
                    ReportError(ex);
                }
            } finally {
                // fire any remaining events
                httpClient.o();
            }
            // this order should report the appropriate ACTUAL exception
            ReportError(lastException);
        }
        /// <summary>
        /// Other exception types are wrapped under the key ExecuteRequest, with StringUtil.NV text.
        /// An errorHandler is called even when error is null and then receives a null third
        /// argument. Without one, only a non-null error is thrown, so ReportError(null) does
        /// nothing.
        /// </summary>
        private void ReportError(System.Exception error) {
            ApiException apiError = null;
            if (error != null) {
                if (error is ApiException) {
                    apiError = (ApiException) error;
                } else {
                    apiError = ConnectorErrorHelper.CreateError("ExecuteRequest", StringUtil.NV(error));
                }
            }
            if (errorHandler != null) {
                errorHandler.q(httpClient.v(), responseBuffer.q(), apiError);
            } else if (apiError != null) {
                throw apiError;
            }
        }
        /** 
         * <summary>Sets the url of the request; call before the request is executed</summary>
         */
        public void SetUrl(string url) {
            httpClient.L(url);
        }
        /// <summary>
        /// Empty handlers: these events are received and ignored.
        /// </summary>
        public void OnNotice(int code, string text) {
        }
        public void OnNoticeDetail(string name, int code, string text) {
        }
        public void OnWarning(int code, string text) {
        }
        public void OnProgress(int percent) {
        }
        public void OnInfo(int code, string text) {
        }
        public virtual void OnResponseHeader(string name, string value) {
            if (StringUtil.xy(name, "Content-Type")) {
                // allows any downstream objects to capture the content type
                if (errorHandler != null) {
                    errorHandler.V(value);
                }
                // For "text/html; charset=utf-8", "charset" starts at index 11. Adding 8 gives 19,
                // the index just past "charset=".
                if (value.ToLower().Contains("charset")) {
                    string charset = ResourceMatcher.h(value, value.ToLower().IndexOf("charset") + 8);
                    if (charset.Contains(";")) {
                        charset = ResourceMatcher.m(charset, 0, charset.IndexOf(";"));
                    }
                    if (StringUtil.xy(charset, "windows-31j")) {
                        charset = "shift_jis";
                    }
                    try {
                        this.textDecoder = new TextEncoder(charset, (Wi) this);
                    } catch (System.Exception) {
                        // keep the current decoder if the character-set is not supported on this machine
                    }
                }
            }
        }
        public void OnCookie(int code, string name, string value) {
        }
        public void OnFlags(string name, bool[] flags) {
        }
        public void OnFormField(string name, string value, string path, string domain, string expires, bool secure) {
        }
        public void OnNamedValue(string name, int code, string value) {
        }
        public void OnDataChunk(int kind, long position, int length, byte[] data) {
            // Only kind-1 chunks are buffered and decoded; every other kind is ignored.
            if (kind == 1) {
                try {
                    // keep the first bytes of the response for error reporting
                    if (responseBuffer.S() < maxBufferedBytes) {
                        responseBuffer.j(data);
                    }
                    // After the first failure, decoding stops for the rest of the response, but
                    // buffering goes on. Execute's final ReportError raises the stored exception.
                    if (lastException == null) {
                        this.textDecoder.Y(data, 0, data.Length);
                    }
                } catch (System.Exception ex) {
                    lastException = ex;
                }
            }
        }
        public void OnStatus(int code) {
        }
        public void OnRedirect(string location) {
        }
        public void OnRawData(byte[] data, string name, string type, string charset, bool[] flags) {
        }
        public void WriteChars(char[] buffer, int offset, int count) {
            // With no outputWriter, decoded characters are dropped.
            if (this.outputWriter != null) {
                this.outputWriter.D(buffer, offset, count);
            }
        }
    }
}
