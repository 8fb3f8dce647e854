using System;
using System.IO;

namespace FacebookConnector
{
    internal class RequestProxy : IRequestSink, IRequestCallback, System.IDisposable
    {
        public RequestProxy()
            : this(null)
        {
        }

        public RequestProxy(IRequestListener listener)
            : this(listener, null)
        {
        }

        private RequestEngine engine = null;

        private IRequestListener listener = null;

        /// <summary>
        /// A null owner makes this proxy its own owner, so the engine always has a non-null owner
        /// to report back to.
        /// </summary>
        public RequestProxy(IRequestListener listener, object owner)
        {
            this.listener = listener;
            // The defaults below set the engine to a known starting state: empty strings, a retry
            // count of 0, buffer size 0 and max length 0. The timeout starts at 60, the same unit
            // SetTimeoutSeconds takes.
            try
            {
                this.engine = new RequestEngine(this, owner == null ? this : owner);
                this.engine.Nc("");
                this.engine.NR(true);
                this.engine.NO("");
                this.engine.Nw(0);
                this.engine.aH(0);
                this.engine.K("");
                this.engine.Nj("");
                this.engine.x("");
                this.engine.lB(60);
                this.engine.aq(0L);
                this.engine.Nq("");
                this.engine.Ni("");
            }
            catch (RequestException)
            {
            }
        }

        /// <summary>
        /// Nulling the field makes a second Dispose a no-op. Any other member used after Dispose
        /// dereferences null.
        /// </summary>
        public void Dispose()
        {
            if (this.engine != null)
            {
                this.engine.Dispose();
                this.engine = null;
            };
        }

        public void SetListener(IRequestListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Every setter follows the same pattern: engine RequestException errors are rewrapped as
        /// ClientException so callers see one client-facing exception type, while other exception
        /// types pass through unchanged.
        /// </summary>
        public void SetRealm(string value)
        {
            try
            {
                this.engine.Nc(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetUsername(string value)
        {
            try
            {
                this.engine.NO(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        /// <summary>
        /// Getters are not wrapped, so any exception the engine raises here reaches the caller
        /// as-is.
        /// </summary>
        public int GetRetryCount()
        {
            int result = this.engine.yK();
            return result;
        }

        public void SetRetryCount(int value)
        {
            try
            {
                this.engine.Nw(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public bool IsFollowingRedirects()
        {
            bool result = this.engine.es();
            return result;
        }

        public void SetFollowRedirects(bool value)
        {
            try
            {
                this.engine.da(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string GetContentType()
        {
            string result = this.engine.Rz();
            return result;
        }

        public void SetContentType(string value)
        {
            try
            {
                this.engine.NG(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        /// <summary>
        /// This works on the engine's live header collection directly, without the ClientException
        /// wrapping.
        /// </summary>
        public void ClearHeaders()
        {
            this.engine.yj().Clear();
        }

        public void AddHeader(string name, string value)
        {
            this.engine.yj().Add(new HeaderEntry(name, value));
        }

        public void ResetCache()
        {
            try
            {
                this.engine.ds(new CacheOptions());
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetConnectionLimit(int value)
        {
            try
            {
                this.engine.em().y(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetServerName(string value)
        {
            try
            {
                this.engine.em().v(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetProxyHost(string value)
        {
            try
            {
                this.engine.em().H(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetProxyPort(int value)
        {
            try
            {
                this.engine.em().D(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetProxyUser(string value)
        {
            try
            {
                this.engine.em().p(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public int GetAuthMode()
        {
            int result = this.engine.yg();
            return result;
        }

        public void SetBufferSize(int value)
        {
            try
            {
                this.engine.aH(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string GetUserAgent()
        {
            string result = this.engine.yi();
            return result;
        }

        public void SetUserAgent(string value)
        {
            try
            {
                this.engine.aD(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetHostHeader(string value)
        {
            try
            {
                this.engine.aa(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public bool IsSecure()
        {
            bool result = this.engine.Rx();
            return result;
        }

        public void SetMethod(string value)
        {
            try
            {
                this.engine.Nl(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetBody(string value)
        {
            try
            {
                this.engine.K(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetTarget(string value)
        {
            try
            {
                this.engine.lP(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetPath(string value)
        {
            try
            {
                this.engine.ax(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public int GetHeaderCount()
        {
            int result = this.engine.yA().Count;
            return result;
        }

        /// <summary>
        /// The index is passed straight to the engine's collection; valid values run from 0 to
        /// GetHeaderCount() - 1.
        /// </summary>
        public string GetHeaderName(int index)
        {
            string result = ((HeaderItem)this.engine.yA()[index]).r();
            return result;
        }

        public string GetHeaderValue(int index)
        {
            string result = ((HeaderItem)this.engine.yA()[index]).K();
            return result;
        }

        public string GetRawContent()
        {
            string result = this.engine.yl();
            return result;
        }

        public void SetQueryString(string value)
        {
            try
            {
                this.engine.Nj(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public byte[] GetPayload()
        {
            byte[] result = this.engine.Ri();
            return result;
        }

        public void SetPayload(byte[] value)
        {
            try
            {
                this.engine.NE(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void AddParameter(string name, int value)
        {
            try
            {
                this.engine.NY(new ParameterEntry(name, value));
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetAuthScheme(int value)
        {
            try
            {
                this.engine.Rj().r(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        /// <summary>
        /// Names are matched case-insensitively through ToUpper, for example "ntlm" maps to scheme
        /// 4. The numeric codes 0 to 5 must stay in step with the values SetAuthScheme accepts.
        /// </summary>
        public void SetAuthSchemeByName(string value)
        {
            try
            {
                bool hasValue = !(value == null);
                if (!hasValue)
                {
                    // A null name is raised as RequestException so that the catch below turns it
                    // into ClientException like every other failure.
                    throw new RequestException("The Enum string value can't be null.");
                };

                switch (value.ToUpper())
                {
                    case "BASIC":
                        // SetAuthScheme already wraps failures in ClientException, which is not
                        // caught here because the catch only takes RequestException, so the
                        // exception is not wrapped twice.
                        this.SetAuthScheme(0);
                        break;
                    case "DIGEST":
                        this.SetAuthScheme(1);
                        break;
                    case "PROPRIETARY":
                        this.SetAuthScheme(2);
                        break;
                    case "NONE":
                        this.SetAuthScheme(3);
                        break;
                    case "NTLM":
                        this.SetAuthScheme(4);
                        break;
                    case "NEGOTIATE":
                        this.SetAuthScheme(5);
                        break;
                    default:
                        throw new RequestException("The Enum string value '" + value + "' is invalid.");
                }
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetAllowPersistence(bool value)
        {
            try
            {
                this.engine.Rj().i(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetCredentialSecret(string value)
        {
            try
            {
                this.engine.Rj().N(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetCredentialLevel(int value)
        {
            try
            {
                this.engine.Rj().D(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetCredentialHost(string value)
        {
            try
            {
                this.engine.Rj().T(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetCharset(string value)
        {
            try
            {
                this.engine.NZ(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void AddEntry(string value)
        {
            try
            {
                this.engine.dR(new FormEntry(value));
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void AddEntryWithId(int kind, string name, string value, string extra)
        {
            try
            {
                this.engine.dR(new FormEntry(kind, name, value, extra));
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        /// <summary>
        /// Uses the engine's lR call rather than dR as AddEntryWithId does, so the entry goes
        /// through a different engine path with the same arguments.
        /// </summary>
        public void InsertEntry(int kind, string name, string value, string extra)
        {
            try
            {
                this.engine.lR(new FormEntry(kind, name, value, extra));
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string GetBodyString()
        {
            string result = this.engine.yF();
            return result;
        }

        public void SetTimeoutSeconds(int value)
        {
            try
            {
                this.engine.lB(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public int GetTimeoutSeconds()
        {
            int result = this.engine.x();
            return result;
        }

        public byte[] GetRawBody()
        {
            byte[] result = this.engine.yO();
            return result;
        }

        public void SetMaxLength(long value)
        {
            try
            {
                this.engine.aq(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string GetEncoding()
        {
            string result = this.engine.yc();
            return result;
        }

        public string GetResponseText()
        {
            string result = this.engine.RF();
            return result;
        }

        public void SetOrigin(string value)
        {
            try
            {
                this.engine.Nq(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetReferer(string value)
        {
            try
            {
                this.engine.Nm(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetLanguage(string value)
        {
            try
            {
                this.engine.Nk(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string GetProxyHeader()
        {
            string result = this.engine.yu();
            return result;
        }

        public void SetBoundary(string value)
        {
            try
            {
                this.engine.Ni(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string ResolveUrl(string value)
        {
            try
            {
                return ((IUrlResolver)this.engine).w(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetHost(string value)
        {
            try
            {
                this.engine.H(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetEncodingName(string value)
        {
            try
            {
                this.engine.q(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetMimeType(string value)
        {
            try
            {
                this.engine.D(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void Reset()
        {
            try
            {
                this.engine.ld();
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetCookie(string value)
        {
            try
            {
                this.engine.G(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetHeaderValue(string value)
        {
            try
            {
                this.engine.S(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void Execute()
        {
            try
            {
                this.engine.u();
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void WriteStream(System.IO.Stream stream)
        {
            try
            {
                // The cast requires the caller's stream to be a StreamBody. Any other Stream type
                // throws InvalidCastException, which is not turned into ClientException.
                this.engine.j((StreamBody)stream);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void ReadStream(System.IO.Stream stream)
        {
            try
            {
                this.engine.i((StreamBody)stream);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        /// <summary>
        /// The engine-to-listener callbacks below are all optional. With no listener set, each
        /// event is dropped silently.
        /// </summary>
        public virtual void NotifyCode(int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.I(code, text);
            };
        }

        public virtual void NotifyDetail(string name, int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.t(name, code, text);
            };
        }

        public virtual void ReportWarning(int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.f(code, text);
            };
        }

        public virtual void ReportCode(int code)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.t(code);
            };
        }

        public virtual void ReportInfo(int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.R(code, text);
            };
        }

        public virtual void ReportMessage(string name, string value)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.P(name, value);
            };
        }

        public virtual void ReportDetails(int code, string name, string value)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.s(code, name, value);
            };
        }

        public virtual void ReportFlags(string name, bool[] flags)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.l(name, flags);
            };
        }

        public virtual void NotifyFull(string first, string second, string third, string fourth, string fifth, bool flag)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.c(first, second, third, fourth, fifth, flag);
            };
        }

        public virtual void NotifyBytes(byte[] data, string first, string second, string third, bool[] flags)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.h(data, first, second, third, flags);
            };
        }

        public virtual void NotifyText(string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.s(text);
            };
        }

        public virtual void ReportStatus(int code)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.I(code);
            };
        }

        public virtual void ReportTagged(string tag, int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.I(tag, code, text);
            };
        }

        public virtual void NotifyBlob(int kind, long position, int length, byte[] data)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.h(kind, position, length, data);
            };
        }
    }

    /// <summary>
    /// Passes the observer as the listener; the base class then treats it like any other listener,
    /// including when it is null.
    /// </summary>
    internal class ObservableRequestProxy : RequestProxy
    {
        public ObservableRequestProxy()
            : this(null)
        {
        }

        public ObservableRequestProxy(IRequestObserver observer)
            : base(observer)
        {
        }
    }

    internal class ResponseWrapper : ResponseBase, IResponseSink, System.IDisposable
    {
        public ResponseWrapper()
            : this(null)
        {
        }

        public ResponseWrapper(IResponseHandler handler)
            : this(handler, null)
        {
        }

        private ResponseEngine engine = null;

        private IResponseHandler handler = null;

        /// <summary>
        /// Same construction rules as RequestProxy: a null owner becomes this instance, and
        /// failures while applying defaults are swallowed. The initial chunk size is 2048 and the
        /// priority is 3.
        /// </summary>
        public ResponseWrapper(IResponseHandler handler, object owner)
        {
            this.handler = handler;
            try
            {
                this.engine = new ResponseEngine(this, owner == null ? this : owner);
                this.engine.b(new byte[0]);
                this.engine.i(0);
                this.engine.e(2048);
                this.engine.y(false);
                this.engine.M(0);
                this.engine.lg(false);
                this.engine.dp(true);
                this.engine.ll(0);
                this.engine.lf(false);
                this.engine.Rj(3);
            }
            catch (RequestException)
            {
            }
        }

        public void Dispose()
        {
            if (this.engine != null)
            {
                this.engine.Dispose();
                this.engine = null;
            };
        }

        public void SetChunkSize(int value)
        {
            try
            {
                this.engine.e(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetStreaming(bool value)
        {
            try
            {
                this.engine.y(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public bool IsStreaming()
        {
            bool result = this.engine.M();
            return result;
        }

        public void SetKeepAlive(bool value)
        {
            try
            {
                this.engine.gn(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string GetLocation()
        {
            string result = this.engine.gY();
            return result;
        }

        public void SetLocation(string value)
        {
            try
            {
                this.engine.lP(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public int GetStatusCode()
        {
            int result = this.engine.gQ();
            return result;
        }

        public void SetTimeout(int value)
        {
            try
            {
                this.engine.ll(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void AddChunk(int kind, byte[] data, string name, string extra)
        {
            try
            {
                // The data is cloned so that later changes the caller makes to its array cannot
                // alter the queued chunk. Null is passed through as null.
                this.engine.lR(new FormEntry(kind, data != null ? (byte[])data.Clone() : null, name, extra));
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetPriority(int value)
        {
            try
            {
                this.engine.Rj(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string ReadValue(string name)
        {
            try
            {
                return this.engine.w(name);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void Finish()
        {
            try
            {
                this.engine.xI();
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void AddHeader(string name, string value)
        {
            try
            {
                this.engine.N((object)name, value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void Flush()
        {
            try
            {
                this.engine.e();
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        /// <summary>
        /// Each handler callback is skipped when no handler was supplied.
        /// </summary>
        public virtual void OnHeader(string name, int code, string text)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.f(name, code, text);
            };
        }

        public virtual void OnFlags(string name, int code, bool[] flags)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.R(name, code, flags);
            };
        }

        public virtual void OnBody(string name, byte[] data, bool flag)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.P(name, data, flag);
            };
        }

        public virtual void OnRedirect(string name, int code, string text)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.l(name, code, text);
            };
        }

        public virtual void OnCookie(string name, int code, string text)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.g(name, code, text);
            };
        }

        public virtual void OnEnd(string name)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.f(name);
            };
        }

        public virtual void OnPart(string name, byte[] data, string first, string second, string third, bool[] flags)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.J(name, data, first, second, third, flags);
            };
        }

        public virtual void OnTable(string name, string first, string second, int[] codes, string[] keys, string[] values, string[] extras)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.h(name, first, second, codes, keys, values, extras);
            };
        }

        public virtual void OnPair(string name, string value)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.g(name, value);
            };
        }
    }

    internal class DefaultResponseWrapper : ResponseWrapper
    {
        public DefaultResponseWrapper()
            : this(null)
        {
        }

        public DefaultResponseWrapper(IResponseListener2 listener)
            : base(listener)
        {
        }
    }

    internal class ConnectionWrapper2 : ConnectionBase, IRequestCallback, System.IDisposable
    {
        public ConnectionWrapper2()
            : this(null)
        {
        }

        public ConnectionWrapper2(IConnectionListener listener)
            : this(listener, null)
        {
        }

        private ConnectionEngine engine = null;

        private IConnectionListener listener = null;

        /// <summary>
        /// A null owner becomes this instance. The priority starts at 3 and the timeout at 60; an
        /// error while applying defaults is swallowed, leaving the engine possibly unset.
        /// </summary>
        public ConnectionWrapper2(IConnectionListener listener, object owner)
        {
            this.listener = listener;
            try
            {
                this.engine = new ConnectionEngine((object)this, owner == null ? this : owner);
                this.engine.dC(new byte[0]);
                this.engine.lg(false);
                this.engine.dp(true);
                this.engine.ll(0);
                this.engine.@do("");
                this.engine.dW(0);
                this.engine.Rj(3);
                this.engine.lB(60);
            }
            catch (RequestException)
            {
            }
        }

        public void Dispose()
        {
            if (this.engine != null)
            {
                this.engine.Dispose();
                this.engine = null;
            };
        }

        public string ReadText(string name)
        {
            try
            {
                return this.engine.w(name);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public virtual void OnStatusCode(int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.A(code, text);
            };
        }

        public virtual void OnDetails(string name, int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.A(name, code, text);
            };
        }

        public virtual void OnBlock(byte[] data, bool flag)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.d(data, flag);
            };
        }

        public virtual void OnCode(int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.U(code, text);
            };
        }

        public virtual void OnInfo(int code, string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.E(code, text);
            };
        }

        public virtual void OnComplete()
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.J();
            };
        }

        public virtual void OnPacket(byte[] data, string first, string second, string third, bool[] flags)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.c(data, first, second, third, flags);
            };
        }

        public virtual void OnMessage(string text)
        {
            bool noListener = this.listener == null;
            if (!noListener)
            {
                this.listener.R(text);
            };
        }
    }

    internal class JsonReaderWrapper : JsonReaderBase, System.IDisposable
    {
        public JsonReaderWrapper()
            : this(null)
        {
        }

        public JsonReaderWrapper(IJsonReaderHandler handler)
            : this(handler, null)
        {
        }

        private JsonEngine engine = null;

        private IJsonReaderHandler handler = null;

        /// <summary>
        /// Strict mode starts on, and every string option starts empty. As with the other wrappers,
        /// a failed default leaves the reader half-configured without any error.
        /// </summary>
        public JsonReaderWrapper(IJsonReaderHandler handler, object owner)
        {
            this.handler = handler;
            try
            {
                this.engine = new JsonEngine(this, owner == null ? this : owner);
                this.engine.o(true);
                this.engine.C("");
                this.engine.y("");
                this.engine.b("");
                this.engine.S("");
                this.engine.N(false);
                this.engine.K(true);
                this.engine.L("");
                this.engine.T("");
                this.engine.u("");
                this.engine.M("");
            }
            catch (RequestException)
            {
            }
        }

        public void Dispose()
        {
            if (this.engine != null)
            {
                this.engine.Dispose();
                this.engine = null;
            };
        }

        /// <summary>
        /// The handler can be replaced at any time; events raised afterward go to the new handler,
        /// or are dropped if it is null.
        /// </summary>
        public void SetHandler(IJsonReaderHandler handler)
        {
            this.handler = handler;
        }

        public void SetStrictMode(bool value)
        {
            try
            {
                this.engine.o(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetInput(string value)
        {
            try
            {
                this.engine.C(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SetSourceName(string value)
        {
            try
            {
                this.engine.y(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public int GetChildCount()
        {
            int result = this.engine.C().Count;
            return result;
        }

        /// <summary>
        /// The index must be in the range 0 to GetChildCount() - 1.
        /// </summary>
        public string GetChildName(int index)
        {
            string result = ((JsonItem)this.engine.C()[index]).N();
            return result;
        }

        public string GetChildValue(int index)
        {
            string result = ((JsonItem)this.engine.C()[index]).K();
            return result;
        }

        public string GetCurrentPath()
        {
            string result = this.engine.p();
            return result;
        }

        public int GetTokenType()
        {
            int result = this.engine.v();
            return result;
        }

        /// <summary>
        /// Maps the engine's token codes 0 to 5 onto names, for example 3 becomes "NUMBER". Any
        /// other code raises ClientException.
        /// </summary>
        public string GetTokenTypeName()
        {
            string result;
            int tokenType;
            try
            {
                int value = this.GetTokenType();
                tokenType = value;
                switch (tokenType)
                {
                    case 0:
                        result = "OBJECT";
                        break;
                    case 1:
                        result = "ARRAY";
                        break;
                    case 2:
                        result = "STRING";
                        break;
                    case 3:
                        result = "NUMBER";
                        break;
                    case 4:
                        result = "BOOL";
                        break;
                    case 5:
                        result = "NULL";
                        break;
                    default:
                        // Raised as RequestException so that the surrounding catch rewraps it as
                        // ClientException.
                        throw new RequestException("The Enum value '" + value + "' is invalid.");
                };
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };

            return result;
        }

        public string GetNextToken()
        {
            string result = this.engine.a();
            return result;
        }

        public void SetCurrentName(string value)
        {
            try
            {
                this.engine.u(value);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string GetSourceName()
        {
            string result = this.engine.y();
            return result;
        }

        public void ReadChars(char[] buffer, int offset, int count)
        {
            try
            {
                this.engine.w(buffer, offset, count);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string ReadString(string path)
        {
            try
            {
                return this.engine.w(path);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public int ReadInt(int index)
        {
            try
            {
                return this.engine.og(index);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public string ReadDecimal(int index)
        {
            try
            {
                return this.engine.oW(index);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public int GetDepth()
        {
            try
            {
                return this.engine.F();
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public bool HasProperty(string name)
        {
            try
            {
                return this.engine.oo(name);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void SkipValue()
        {
            try
            {
                this.engine.i();
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public void CloseScope()
        {
            try
            {
                this.engine.o();
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public bool HasKey(string name)
        {
            try
            {
                return this.engine.oC(name);
            }
            catch (RequestException ex)
            {
                throw new ClientException(ex);
            };
        }

        public virtual void OnStringValue(string value)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.P(value);
            };
        }

        public virtual void OnNullValue()
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.Y();
            };
        }

        public virtual void OnNumberValue(string value)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.l(value);
            };
        }

        public virtual void OnKeyValue(int index, string value)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.W(index, value);
            };
        }

        public virtual void OnBoolValue(string value)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.g(value);
            };
        }

        public virtual void OnArrayStart(string name)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.A(name);
            };
        }

        public virtual void OnObjectEnd()
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.Q();
            };
        }

        public virtual void OnKeyName(string name)
        {
            bool noHandler = this.handler == null;
            if (!noHandler)
            {
                this.handler.d(name);
            };
        }
    }

    internal class SimpleJsonReader : JsonReaderWrapper
    {
        public SimpleJsonReader()
            : this(null)
        {
        }

        public SimpleJsonReader(IJsonReaderObserver observer)
            : base(observer)
        {
        }

        /// <summary>
        /// The input must be set before skipping. SkipValue walks whatever input the engine
        /// currently holds, which may be left over from an earlier call.
        /// </summary>
        public void ReadAndSkip(string input)
        {
            this.SetInput(input);
            this.SkipValue();
        }
    }

    /// <summary>
    /// Base for request/reply exchanges over HttpPost. Subclasses supply the header and body
    /// writing, while incoming reply bytes collect in a StreamBuffer until ReadResponse drains
    /// them.
    /// </summary>
    internal abstract class MessageHandlerBase
    {
        /// <summary>
        /// Holds the first error raised during an exchange. ReadResponse rethrows it in place of
        /// returning data.
        /// </summary>
        protected internal LookupException pendingError;

        protected internal abstract void WriteHeaders(HttpPost request);

        protected internal abstract void WriteBody(HttpPost request);

        /// <summary>
        /// One buffer per handler instance, so a handler should carry one exchange at a time.
        /// </summary>
        protected internal StreamBuffer buffer = new StreamBuffer();

        public MessageHandlerBase()
        {
        }

        /// <summary>
        /// Sends with no target, so the reply is read back through the buffer's default path rather
        /// than being redirected to a named target.
        /// </summary>
        public string Send(HttpPost request, string method)
        {
            string result = this.SendWithBody(request, method, null);
            return result;
        }

        /// <summary>
        /// The order is fixed: headers first, then the method, then the body, and only then the
        /// reply. Reading the reply before WriteBody runs would see an empty or stale buffer.
        /// </summary>
        public string SendWithBody(HttpPost request, string method, string target)
        {
            this.WriteHeaders(request);
            request.e(method);
            this.WriteBody(request);
            string result = this.ReadResponse(target);
            return result;
        }

        public string SendPost(HttpPost request)
        {
            string result = this.SendWithBody(request, "POST", null);
            return result;
        }

        public string Read()
        {
            string result = this.ReadResponse(null);
            return result;
        }

        /// <summary>
        /// A deferred error takes precedence over the buffer's contents. Once SetError or
        /// WriteBytes has stored an exception, every later read throws that same exception instead
        /// of returning text.
        /// </summary>
        public string ReadResponse(string target)
        {
            string result;
            bool noError = this.pendingError == null;
            if (!noError)
            {
                // The stored exception is never cleared here, so one failed exchange poisons every
                // later read on this handler instance.
                throw this.pendingError;
            };

            // When the target is rejected by StringHelper.qP, the buffer's default read is used.
            // Any other target is first handed to the buffer and then read back.
            noError = !StringHelper.qP(target);
            if (!noError)
            {
                result = this.buffer.k();
            }
            else
            {
                this.buffer.N(target);
                result = this.buffer.x();
            };

            return result;
        }

        public void OnStatusLine(int code, string text)
        {
        }

        public void OnLine(string name, int code, string text)
        {
        }

        /// <summary>
        /// Code 0 is treated as "no error" and ignored. Only the first nonzero code is kept, so
        /// later errors cannot overwrite the one that caused the failure.
        /// </summary>
        public void SetError(int code, string message)
        {
            bool skip = code == 0 || this.pendingError != null;
            if (!skip)
            {
                // The numeric code is carried as a string, for example 404 becomes "404".
                this.pendingError = new LookupException("" + code, message);
            };
        }

        public void OnCode(int code)
        {
        }

        public void OnInfoLine(int code, string text)
        {
        }

        public void OnPairLine(string name, string value)
        {
        }

        public void OnMessageHeader(int code, string name, string value)
        {
        }

        public void OnFlagList(string name, bool[] flags)
        {
        }

        public void OnFullMessage(string first, string second, string third, string fourth, string fifth, bool flag)
        {
        }

        public void OnPayload(byte[] data, string first, string second, string third, bool[] flags)
        {
        }

        public void OnText(string text)
        {
        }

        public void OnResultCode(int code)
        {
        }

        public void OnResultLine(string name, int code, string text)
        {
        }

        /// <summary>
        /// Only kind 1 is buffered, and every other kind is dropped silently. Once an error is
        /// pending, further bytes are also ignored so that a partial reply is not appended after
        /// the failure.
        /// </summary>
        public virtual void WriteBytes(int kind, byte[] data, int offset, int count)
        {
            bool skip = kind != 1 || this.pendingError != null;
            if (!skip)
            {
                try
                {
                    this.buffer.e(data, offset, count);
                }
                catch (LookupException ex)
                {
                    // A buffer failure is stored rather than thrown, so the engine callback
                    // returns normally. The error then surfaces on the next ReadResponse.
                    this.pendingError = ex;
                };
            };
        }
    }
}
