/*
 * Provides the socket layer for a Redis connection. ConnectionWrapper fronts an ISocketDriver that
 * starts as an SslSocket for the given host and port and can be swapped for a TcpSocket. It
 * forwards most setters; the TcpSocket-only setters do nothing on an SslSocket, and
 * SetEventListener does nothing on a TcpSocket. SslSocket keeps its configuration in a
 * ConnectionSettings object built with itself as argument. Its On methods log socket events,
 * validate the server certificate, and hand incoming bytes to a data receiver or stream filter,
 * storing delivery errors for GetLastError instead of throwing them. BufferAdapter exposes a
 * ByteQueue as a StreamBase.
 */
using System;
using System.IO;

using EvdeFen.Sql;
using EvdeFen;
using System.Runtime.CompilerServices;

namespace App.ProviderMetadata
{
    /// <summary>
    /// Host and port are kept so that a replacement socket can be pointed at the same endpoint.
    /// </summary>
    internal class ConnectionWrapper
    {
        private ISocketDriver socket;
        private string host;
        private int port;

        /// <summary>
        /// Starts with an SslSocket; UseTcpSocket is the only way to change that.
        /// </summary>
        public ConnectionWrapper(string host, int port)
        {
            this.host = host;
            this.port = port;
            socket = new SslSocket(host, port);
        }

        /// <summary>
        /// Connections that are not DataConnection are ignored. Each string from
        /// ConnectionParams.Pb is passed to the socket's GetSetting, which on an SslSocket routes
        /// to the same member its constructor uses for "Name=value" strings. The finally block
        /// disposes the enumerator even if a setting throws.
        /// </summary>
        public void ApplyConnectionSettings(IDataConnection connection)
        {
            bool isDataConnection = (Object) connection is DataConnection;
            if (!isDataConnection)
            {
                return;
            }

            ItemList<string> settings = ConnectionParams.Pb((DataConnection) ((Object) connection));
            ItemEnumerator<string> enumerator = settings.c();
            try
            {
                while (enumerator.MoveNext())
                {
                    string setting = enumerator.get_Current();
                    socket.GetSetting(setting);
                }
            }
            finally
            {
                bool missing = enumerator == null;
                if (!missing)
                {
                    ((IDisposable) enumerator).Dispose();
                }
            }
        }

        /// <summary>
        /// Goes through GetSetting with a "Name=value" string, the same path
        /// ApplyConnectionSettings uses.
        /// </summary>
        public void EnableSslPacketLogging()
        {
            socket.GetSetting("LogSSLPackets=true");
        }

        public void EnableSshPacketLogging()
        {
            socket.GetSetting("LogSSHPackets=true");
        }

        /// <summary>
        /// Replaces the socket object when useTcp is true. Only host and port are carried over, so
        /// anything already applied to the old socket, such as settings, a logger or an event
        /// listener, must be applied again after this call. Passing false leaves the current socket
        /// in place.
        /// </summary>
        public void UseTcpSocket(bool useTcp)
        {
            bool skip = !useTcp;
            if (!skip)
            {
                socket = new TcpSocket();
                socket.SetHost(host);
                socket.SetPort(port);
            }
        }

        /// <summary>
        /// This and the other TcpSocket-only setters do nothing while the socket is an SslSocket.
        /// </summary>
        public void SetLogFile(string path)
        {
            bool skip = !(socket is TcpSocket);
            if (!skip)
            {
                ((TcpSocket) socket).G(path);
            }
        }

        public void SetIntOption(int value)
        {
            bool skip = !(socket is TcpSocket);
            if (!skip)
            {
                ((TcpSocket) socket).A(value);
            }
        }

        public void SetStringOption(string value)
        {
            bool skip = !(socket is TcpSocket);
            if (!skip)
            {
                ((TcpSocket) socket).c(value);
            }
        }

        public void SetLogPrefix(string prefix)
        {
            bool skip = !(socket is TcpSocket);
            if (!skip)
            {
                ((TcpSocket) socket).m(prefix);
            }
        }

        public void SetDescription(string description)
        {
            bool skip = !(socket is TcpSocket);
            if (!skip)
            {
                ((TcpSocket) socket).Q(description);
            }
        }

        public string GetSetting(string setting)
        {
            string value = socket.GetSetting(setting);
            return value;
        }

        public void SetProxy(int proxyType, string proxyHost, string proxyUser, string proxyPassword)
        {
            socket.SetProxy(proxyType, proxyHost, proxyUser, proxyPassword);
        }

        public void SetTcpProxy(int proxyType, string proxyHost, string proxyUser, string proxyPassword)
        {
            bool skip = !(socket is TcpSocket);
            if (!skip)
            {
                ((TcpSocket) socket).l(proxyType, proxyHost, proxyUser, proxyPassword);
            }
        }

        public void SetFilter(string filter)
        {
            bool skip = !(socket is TcpSocket);
            if (!skip)
            {
                ((TcpSocket) socket).v(filter);
            }
        }

        public void SetServerCertificate(string certificate)
        {
            socket.SetServerCertificate(certificate);
        }

        public void SetLogger(ILogger logger)
        {
            socket.SetLogger(logger);
        }

        public void SetStreamFilter(IStreamFilter filter)
        {
            socket.SetStreamFilter(filter);
        }

        public void SendBytes(byte[] data)
        {
            socket.SendBytes(data);
        }

        public void SetOption(string option)
        {
            socket.SetStringOption(option);
        }

        public void ClearOption(string option)
        {
            socket.ClearOption(option);
        }

        public void SetMaxLineLength(int length)
        {
            socket.SetMaxLineLength(length);
        }

        public void SetCipherList(string ciphers)
        {
            socket.SetCipherList(ciphers);
        }

        public void SetProtocolVersion(string version)
        {
            socket.SetProtocolVersion(version);
        }

        public void SetTimeoutMs(int timeout)
        {
            socket.SetTimeoutMs(timeout);
        }

        public bool IsReady()
        {
            bool ready = socket.IsReady();
            return ready;
        }

        public void SetBlocking(bool blocking)
        {
            socket.SetBlocking(blocking);
        }

        public void Shutdown()
        {
            socket.Shutdown();
        }

        /// <summary>
        /// Calls the socket's Release, which is separate from Shutdown.
        /// </summary>
        public void Reset()
        {
            socket.Release();
        }

        /// <summary>
        /// On an SslSocket the target Connect method has an empty body, so this call starts nothing
        /// there.
        /// </summary>
        public void Connect()
        {
            socket.Connect();
        }

        /// <summary>
        /// Only an SslSocket takes the listener, which then receives that socket's OnDisconnected
        /// callbacks.
        /// </summary>
        public void SetEventListener(IRedisDataSource listener)
        {
            bool skip = !(socket is SslSocket);
            if (!skip)
            {
                ((SslSocket) socket).SetEventListener(listener);
            }
        }
    }

    /// <summary>
    /// A StreamBase over a ByteQueue in which every override forwards to the queue.
    /// </summary>
    internal class BufferAdapter : StreamBase
    {
        private ByteQueue queue;

        public override void Reset()
        {
            queue.V();
        }

        public override void Compact()
        {
            queue.Q();
        }

        public override void Skip(int count)
        {
            queue.E(count);
        }

        public override int GetAvailable()
        {
            int available = queue.h();
            return available;
        }

        /// <summary>
        /// True when the queue.h value, the same value GetAvailable returns, is positive.
        /// </summary>
        public override bool HasData()
        {
            bool hasData = queue.h() > 0;
            return hasData;
        }

        /// <summary>
        /// Allocates a new array of count bytes on each call and hands it to the queue.
        /// </summary>
        public override void Fill(int count)
        {
            byte[] buffer = new byte[count];
            queue.c(buffer, count);
        }

        public override int ReadInto(byte[] buffer, int offset, int count)
        {
            int read = queue.H(buffer, offset, count);
            return read;
        }
    }

    /// <summary>
    /// A socket driver that keeps its state in a ConnectionSettings object and receives its events
    /// through the IRedisDataSource methods below. The logger, receiver, stream filter and event
    /// listener are all optional, and each use checks for null first.
    /// </summary>
    internal sealed class SslSocket : IRedisDataSource, ISocketDriver
    {
        private string serverCertificate;
        private string serverName;
        private int bufferSize;
        private int pendingCount;
        private IDataReceiver dataReceiver;
        private IStreamFilter streamFilter;
        private string logPrefix;
        private string connectionName;
        private IRedisDataSource eventListener;
        /// <summary>
        /// Built in the constructor with this instance as argument, and used as the lock object by
        /// NotifyWaiters.
        /// </summary>
        private readonly ConnectionSettings socket;
        /// <summary>
        /// Set by OnDataReceived when the receiver or the stream filter throws. GetLastError
        /// returns it, or null before any failure.
        /// </summary>
        private RedisCommandException lastError;
        private EvdeFen.Sql.ILogger logger = null;

        /// <summary>
        /// Applies fixed "Name=value" settings first, then host and port.
        /// </summary>
        public SslSocket(string host, int port)
        {
            socket = new ConnectionSettings(this);
            socket.e("MaxLineLength=65536");
            socket.e("InBufferSize=0x40000");
            bool ipv4 = host == null || !(host.IndexOf(":") > -1);
            if (!ipv4)
            {
                socket.e("UseIPv6=true");
            }
            else
            {
                socket.e("UseIPv6=false");
            }

            socket.e("SSLIncludeCertChain=1");
            socket.c(false);
            socket.u(host);
            socket.P(port);
            socket.j("NONE");
            bufferSize = 40960;
            pendingCount = 0;
            // The log prefix until SetConnectionName supplies a name.
            logPrefix = "ClientPort";
        }

        public void SetEventListener(IRedisDataSource listener)
        {
            eventListener = listener;
        }

        /// <summary>
        /// Passes the string to the same member the constructor uses for its "Name=value" strings
        /// and returns whatever that member returns. ConnectionWrapper uses this call to apply
        /// settings as well as to query them.
        /// </summary>
        public string GetSetting(string setting)
        {
            string value = socket.e(setting);
            return value;
        }

        public void EnableOption(bool enabled)
        {
            socket.c(enabled);
        }

        /// <summary>
        /// A timeout of zero leaves the current value unchanged.
        /// </summary>
        public void SetSocketTimeout(int timeout)
        {
            bool hasTimeout = !(timeout == 0);
            if (!hasTimeout)
            {
                return;
            }

            socket.h(timeout);
        }

        public void SetProxy(int proxyType, string proxyHost, string proxyUser, string proxyPassword)
        {
            socket.j(proxyType, proxyHost, proxyUser, proxyPassword);
        }

        /// <summary>
        /// The steps run in a fixed order. The certificate goes to socket.x when
        /// ConnectionStringParser.H accepts it. The text from ConnectionStringParser.f is then
        /// checked for a PEM header without a trailer, and passed to socket.p only if the first
        /// step did not load anything. Finally it is set as SSLServerCACerts. Failures in the two
        /// loading steps are logged and rethrown as System.Exception carrying the inner exception's
        /// text, while a failure setting SSLServerCACerts is only logged.
        /// </summary>
        public void SetServerCertificate(string certificate)
        {
            // Stored before any loading is attempted, so it is kept even if loading fails, and
            // OnServerAuthentication reads it later.
            serverCertificate = certificate;
            bool loaded = false;
            string encoded = null;
            bool skip = !ConnectionStringParser.H(certificate);
            if (!skip)
            {
                try
                {
                    socket.x(certificate);
                    loaded = true;
                }
                catch (System.Exception ex)
                {
                    skip = logger == null;
                    if (!skip)
                    {
                        logger.Log(4, "SSLServerCert File", ConnectionStringParser.Rb(ex), "TCP", "");
                    }

                    throw new System.Exception("Set SSL server certificate failed: " + ex);
                }
            }

            try
            {
                encoded = ConnectionStringParser.f(certificate, false);
            }
            catch (System.Exception)
            {
                throw;
            }

            skip = ConnectionStringParser.yt(encoded);
            if (!skip)
            {
                // A '-----BEGIN' marker with no '-----END' after it throws. Text without any
                // marker passes this check.
                int begin = encoded.IndexOf("-----BEGIN");
                skip = begin == -1;
                if (!skip)
                {
                    int end = encoded.IndexOf("-----END", begin + 5);
                    skip = !(end == -1);
                    if (!skip)
                    {
                        throw new System.Exception("Invalid certificate, could not find trailer after -----BEGIN");
                    }
                }
            }

            // Skipped when the first step already loaded the certificate.
            skip = loaded || encoded == null || !(encoded.Length > 0);
            if (!skip)
            {
                try
                {
                    socket.p(9, encoded, "", "*");
                }
                catch (System.Exception ex)
                {
                    skip = logger == null;
                    if (!skip)
                    {
                        logger.Log(4, "SSLServerCert Encoded", ConnectionStringParser.Rb(ex), "TCP", "");
                    }

                    throw new System.Exception("Set SSL server certificate failed: " + ex);
                }
            }

            try
            {
                skip = encoded == null || !(encoded.Length > 0);
                if (!skip)
                {
                    socket.e("SSLServerCACerts=" + encoded);
                }
            }
            catch (System.Exception ex)
            {
                skip = logger == null;
                if (!skip)
                {
                    logger.Log(4, "SSLServerCACert", ConnectionStringParser.Rb(ex), "TCP", "");
                }
            }
        }

        public void SetLogger(EvdeFen.Sql.ILogger newLogger)
        {
            logger = newLogger;
        }

        public void SetServerName(string name)
        {
            serverName = name;
        }

        /// <summary>
        /// A null name is ignored and keeps the previous prefix; otherwise log lines are tagged
        /// "[Connection: name]".
        /// </summary>
        public void SetConnectionName(string name)
        {
            bool missing = name == null;
            if (!missing)
            {
                connectionName = name;
                logPrefix = "[Connection: " + name + "]";
            }
        }

        public void SetDataReceiver(IDataReceiver receiver)
        {
            dataReceiver = receiver;
        }

        public void SetStreamFilter(IStreamFilter filter)
        {
            streamFilter = filter;
        }

        /// <summary>
        /// Sends the whole array through SendChunk.
        /// </summary>
        public void SendBytes(byte[] data)
        {
            SendChunk(data, 0, data.Length);
        }

        public void SetStringOption(string option)
        {
            socket.j(option);
        }

        public void ClearOption(string option)
        {
            socket.W(option);
        }

        public void SetMaxLineLength(int length)
        {
            socket.d(length);
        }

        public void SetCipherList(string ciphers)
        {
            socket.K(ciphers);
        }

        public void SetProtocolVersion(string version)
        {
            socket.t(version);
        }

        public void SetTimeoutMs(int timeout)
        {
            socket.a(timeout);
        }

        public bool IsReady()
        {
            bool ready = socket.j();
            return ready;
        }

        public void SetBlocking(bool blocking)
        {
            socket.b(blocking);
        }

        public void Shutdown()
        {
            socket.h();
        }

        public int GetPendingBytes()
        {
            int pending = socket.o();
            return pending;
        }

        public void ResetNative()
        {
            socket.N();
        }

        /// <summary>
        /// Monitor.PulseAll throws SynchronizationLockException unless the calling thread holds the
        /// monitor on the settings object, so callers must lock that object first.
        /// </summary>
        public void NotifyWaiters()
        {
            System.Threading.Monitor.PulseAll(socket);
        }

        public void SetHost(string host)
        {
            socket.u(host);
        }

        public void SetPort(int port)
        {
            socket.P(port);
        }

        public void Release()
        {
            socket.m();
        }

        public void Connect()
        {
        }

        public int GetHandle()
        {
            int handle = socket.i();
            return handle;
        }

        /// <summary>
        /// Disposes the settings object; Release and Shutdown are separate calls.
        /// </summary>
        public void Destroy()
        {
            socket.Dispose();
        }

        public string ReadString()
        {
            string value = socket.B();
            return value;
        }

        public RedisCommandException GetLastError()
        {
            RedisCommandException error = lastError;
            return error;
        }

        /// <summary>
        /// Null data or a zero count returns before anything is logged or sent. Otherwise begin and
        /// end entries bracket the send, and the bytes are logged before socket.o is called.
        /// </summary>
        public void SendChunk(byte[] data, int offset, int count)
        {
            bool hasData = data != null && count != 0;
            if (!hasData)
            {
                return;
            }

            bool skip = logger == null;
            if (!skip)
            {
                logger.Log(3, logPrefix, "Send Begin - Length: " + count, "TCP", "SENT");
                logger.Log(5, logPrefix, data, offset, count, "TCP", "SENT");
            }

            socket.o(data, offset, count);
            skip = logger == null;
            if (!skip)
            {
                logger.Log(3, logPrefix, "Send End.", "TCP", "SENT");
            }
        }

        public void OnConnected(int code, string description)
        {
            if (logger != null)
            {
                logger.Log(2, logPrefix, "Connected (" + code + " - " + description + ")", "TCP", "RECEIVE");
            }
        }

        /// <summary>
        /// accept is a one-element flag array shared with the caller. If it is already true, no
        /// validation runs. Otherwise CertificateValidator.W decides, using the stored certificate
        /// and server name, and if it throws, the error is logged and the flag keeps its false
        /// value. The certificate details are logged in every case.
        /// </summary>
        public void OnServerAuthentication(byte[] certEncoded, string subject, string issuer, string status, bool[] accept)
        {
            bool skip = accept[0];
            if (!skip)
            {
                try
                {
                    accept[0] = CertificateValidator.W(connectionName, ConnectionStringParser.yl(serverCertificate), serverName, certEncoded, accept[0]);
                }
                catch (System.Exception ex)
                {
                    skip = logger == null;
                    if (!skip)
                    {
                        logger.Log(0, logPrefix, ExceptionFormatter.Q(ex), "TCP", "");
                    }
                }
            }

            skip = logger == null;
            if (!skip)
            {
                logger.Log(2, logPrefix, "SSLServerAuthentication", "TCP", "");
                logger.Log(3, logPrefix, "CertEncoded: ", "TCP", "");
                logger.Log(3, logPrefix, certEncoded, "TCP", "");
                logger.Log(3, logPrefix, "Subject: " + subject, "TCP", "");
                logger.Log(3, logPrefix, "Issuer: " + issuer, "TCP", "");
                logger.Log(3, logPrefix, "Status: " + status, "TCP", "");
                logger.Log(3, logPrefix, "Accept: " + (accept[0] ? "true" : "false"), "TCP", "");
            }
        }

        /// <summary>
        /// Null data is dropped. The logged length is data.Length, or socket.w() when a stream
        /// filter is set. A data receiver takes precedence: when one is set, the bytes go only to
        /// it and the method returns, so the stream filter is fed only when no receiver exists.
        /// </summary>
        public void OnDataReceived(byte[] data, bool last)
        {
            int length;
            System.Exception error;
            bool hasData = !(data == null);
            if (!hasData)
            {
                return;
            }

            length = data.Length;
            bool skip = streamFilter == null;
            if (!skip)
            {
                length = socket.w();
            }

            skip = logger == null;
            if (!skip)
            {
                logger.Log(3, logPrefix, "DataIn, Length: " + length, "TCP", "RECEIVE");
                logger.Log(5, logPrefix, data, 0, length, "TCP", "RECEIVE");
            }

            skip = dataReceiver == null;
            if (!skip)
            {
                try
                {
                    dataReceiver.a(data);
                }
                catch (System.Exception ex)
                {
                    // The error is not rethrown. A RedisCommandException is kept as it is and any
                    // other exception is wrapped in one, so callers learn of the failure only
                    // through GetLastError.
                    error = ex;
                    skip = logger == null;
                    if (!skip)
                    {
                        logger.Log(0, logPrefix, ErrorFormatter.e(error), "TCP", "RECEIVE");
                    }

                    skip = !(error is RedisCommandException);
                    if (!skip)
                    {
                        lastError = (RedisCommandException) error;
                    }
                    else
                    {
                        lastError = new RedisCommandException((string) null, ConnectionStringParser.Rb(error), error);
                    }

                    return;
                }

                return;
            }

            skip = streamFilter == null;
            if (!skip)
            {
                try
                {
                    // The filter is given socket.w() as the count, the same value used for
                    // logging.
                    streamFilter.ik(data, 0, socket.w());
                }
                catch (System.Exception ex)
                {
                    error = ex;
                    skip = logger == null;
                    if (!skip)
                    {
                        logger.Log(0, logPrefix, ErrorFormatter.e(error), "TCP", "RECEIVE");
                    }

                    skip = !(error is RedisCommandException);
                    if (!skip)
                    {
                        lastError = (RedisCommandException) error;
                    }
                    else
                    {
                        lastError = new RedisCommandException((string) null, ConnectionStringParser.Rb(error), error);
                    }
                }
            }
        }

        public void OnConnectionStatus(string connectionEvent, int code, string description)
        {
            if (logger != null)
            {
                logger.Log(2, logPrefix, "ConnectionStatus: " + connectionEvent + " (" + code + " - " + description + ")", "TCP", "");
            }
        }

        /// <summary>
        /// The listener is notified before the disconnect is logged. An exception from the listener
        /// is logged and swallowed, so the disconnect log entry is still written.
        /// </summary>
        public void OnDisconnected(int code, string description)
        {
            bool skip;
            try
            {
                skip = eventListener == null;
                if (!skip)
                {
                    eventListener.OnDisconnected(code, description);
                }
            }
            catch (System.Exception ex)
            {
                skip = logger == null;
                if (!skip)
                {
                    logger.Log(0, logPrefix, ErrorFormatter.e(ex), "TCP", "");
                }
            }

            skip = logger == null;
            if (!skip)
            {
                logger.Log(2, logPrefix, "Disconnected (" + code + " - " + description + ")", "TCP", "");
            }
        }

        public void OnSocketError(int code, string description)
        {
            if (logger != null)
            {
                logger.Log(0, logPrefix, "Socket Error (" + code + " - " + description + ")", "TCP", "");
            }
        }

        public void OnIdle()
        {
        }

        public void OnSslStatus(string message)
        {
            if (logger != null)
            {
                logger.Log(3, logPrefix, "SSLStatus: " + message, "TCP", "");
            }
        }
    }
}
