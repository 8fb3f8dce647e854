/*
 * Wraps a socket component B, configured in the constructor for the given host and port, and
 * implements IClientSocket by forwarding setters and I/O to it. Its event methods, such as
 * OnDataReceived, ValidateServerCert and OnDisconnected, log through an optional ILogger. Received
 * data goes to a data handler or else to an event handler. Exceptions from those handlers are not
 * rethrown but kept in lastError for GetLastError. SetServerCertificate checks and loads a server
 * certificate and stores the raw value, which ValidateServerCert later passes to
 * ServerCertificateCheck.
 */
using System;
using System.IO;
using EvdeFen.Sql;

namespace PostgresDriver {
    // The TCP/SSL client socket holder.
    internal sealed class SecureSocket : ConnectionBase, IClientSocket {
        /// <summary>
        /// Overwritten by each exception caught in OnDataReceived; nothing in this class clears it.
        /// </summary>
        private PgsqlException lastError;
        /// <summary>
        /// Kept as given so ValidateServerCert can pass it, converted by StringChecks.rx, to
        /// ServerCertificateCheck.
        /// </summary>
        private string serverCert;

        private string serverName;

        private int maxLineLength;

        private int reserved;

        private ISocketDataReceiver dataHandler;

        private PacketStreamBase eventHandler;

        /// <summary>
        /// Prefixed to every log line; starts as ClientPort and becomes [Connection: id] once
        /// SetConnectionId gets a non-null id.
        /// </summary>
        private string logPrefix;

        private string connectionId;

        private ConnectionBase parent;

        private readonly B component;

        private ILogger logger = null;

        public SecureSocket(string aM, int aO) : base() {
            component = new B(this);
            component.H("MaxLineLength=65536");
            component.H("InBufferSize=0x40000");
            // A colon in the host selects IPv6, e.g. ::1 enables it while localhost or a null host
            // keep it off.
            if ((aM == null) || (aM.IndexOf(":") <= -1)) {
                component.H("UseIPv6=false");
            }
            else {
                component.H("UseIPv6=true");
            }

            component.H("SSLIncludeCertChain=1");
            component.k(false);
            // The constructor's host and port go to the component here; SetHostName and
            // SetTimeoutMillis repeat the same o and G calls later.
            component.o(aM);
            component.G(aO);
            component.I("NONE");
            this.maxLineLength = 40960;
            this.reserved = 0;
            this.logPrefix = "ClientPort";
        }

        public void SetParent(ConnectionBase aN) {
            this.parent = aN;
        }

        public string GetProperty(string aN) {
            var aO = component.H(aN);
            return aO;
        }

        public void SetDebug(bool aN) {
            component.k(aN);
        }

        public void SetKeepAlive(int aN) {
            // Zero is treated as no change and is not passed to the component.
            if (aN == 0) {
                return;
            }
            else {
                component.a(aN);
            }
        }

        public void SetTunnel(int aN, string aO, string aP, string aQ) {
            component.D(aN, aO, aP, aQ);
        }

        public void SetServerCertificate(string aN) {
            serverCert = aN;
            // aO records whether the value was loaded directly through component.Q, which
            // suppresses the encoded load below.
            bool aO = false;
            string aP = null;
            // If that direct load fails, the error is logged at level 4 and rethrown wrapped in a
            // plain Exception.
            if (StringChecks.a(aN)) {
                try {
                    component.Q(aN);
                    aO = true;
                }
                catch (Exception aS) {
                    if (logger != null) {
                        logger.Log(4, "SSLServerCert File", StringChecks.dn(aS), "TCP", "");
                    }

                    throw new Exception("Set SSL server certificate failed: " + aS);
                }
            }

            try {
                // The value is converted by StringChecks.ik, and any exception from it propagates
                // unchanged.
                aP = StringChecks.ik(aN, false);
            }
            catch (Exception) {
                throw;
            }

            if (StringChecks.JY(aP) == false) {
                // A -----BEGIN header needs a -----END somewhere after it. For example, text
                // starting with -----BEGIN CERTIFICATE----- but lacking -----END throws here,
                // before the encoded load and the CA setting below.
                int aU = aP.IndexOf("-----BEGIN");
                if (aU != -1) {
                    int aV = aP.IndexOf("-----END", aU + 5);
                    if (aV == -1) {
                        throw new Exception("Invalid certificate, could not find trailer after -----BEGIN");
                    }
                }
            }

            // Skipped when the direct load succeeded; an empty converted value loads nothing.
            if ((aO == false) && (aP != null) && (aP.Length > 0)) {
                try {
                    component.N(9, aP, "", "*");
                }
                catch (Exception aR) {
                    if (logger != null) {
                        logger.Log(4, "SSLServerCert Encoded", StringChecks.dn(aR), "TCP", "");
                    }

                    throw new Exception("Set SSL server certificate failed: " + aR);
                }
            }

            try {
                // Unlike the two loads above, a failure to set the CA certificates is only logged,
                // and SetServerCertificate still returns normally.
                if ((aP != null) && (aP.Length > 0)) {
                    component.H("SSLServerCACerts=" + aP);
                }
            }
            catch (Exception aT) {
                if (logger != null) {
                    logger.Log(4, "SSLServerCACert", StringChecks.dn(aT), "TCP", "");
                }
            }
        }

        public void SetLogger(ILogger aN) {
            this.logger = aN;
        }

        public void SetServerName(string aN) {
            serverName = aN;
        }

        public void SetConnectionId(string aN) {
            // A null id leaves both connectionId and the log prefix unchanged.
            if (aN != null) {
                connectionId = aN;
                logPrefix = "[Connection: " + aN + "]";
            }
        }

        public void SetDataHandler(ISocketDataReceiver aN) {
            dataHandler = aN;
        }

        public void SetEventHandler(PacketStreamBase aN) {
            eventHandler = aN;
        }

        public void SendAll(byte[] aN) {
            Send(aN, 0, aN.Length);
        }

        public void SetLocalAddress(string aN) {
            component.I(aN);
        }

        public void SetRemoteAddress(string aN) {
            component.j(aN);
        }

        public void SetLocalPort(int aN) {
            component.U(aN);
        }

        public void SetProxyHost(string aN) {
            component.E(aN);
        }

        public void SetProxyType(string aN) {
            component.W(aN);
        }

        public void SetRemotePort(int aN) {
            component.M(aN);
        }

        public bool IsConnected() {
            var aN = component.u();
            return aN;
        }

        public void SetNoDelay(bool aN) {
            component.P(aN);
        }

        public void Shutdown() {
            component.q();
        }

        public int GetAvailable() {
            var aN = component.S();
            return aN;
        }

        public void CloseSocket() {
            component.C();
        }

        public void NotifyAll() {
            // Monitor.PulseAll requires the caller to hold the lock on component; otherwise it
            // throws SynchronizationLockException.
            System.Threading.Monitor.PulseAll(component);
        }

        public void SetHostName(string aN) {
            component.o(aN);
        }

        public void SetTimeoutMillis(int aN) {
            component.G(aN);
        }

        public void Bind() {
            component.l();
        }

        public void ClearBuffers() {
        }

        public int GetBytesRead() {
            var aN = component.h();
            return aN;
        }

        public void Close() {
            component.Dispose();
        }

        public string ReadLine() {
            var aN = component.e();
            return aN;
        }

        public PgsqlException GetLastError() {
            var aN = lastError;
            return aN;
        }

        public void Send(byte[] aN, int aO, int aP) {
            // A null array or a zero length sends and logs nothing; offset and length are
            // otherwise passed to the component as given.
            if (aN == null || aP == 0) {
                return;
            }

            if (logger != null) {
                logger.Log(3, logPrefix, "Send Begin - Length: " + aP, "TCP", "SENT");
                // Level 5 logs the raw bytes of the sent range, and level 3 logs the begin and end
                // markers.
                logger.Log(5, logPrefix, aN, aO, aP, "TCP", "SENT");
            }

            component.a(aN, aO, aP);

            if (logger != null) {
                logger.Log(3, logPrefix, "Send End.", "TCP", "SENT");
            }
        }

        public void LogConnected(int aN, string aO) {
            if (logger != null) {
                logger.Log(2, logPrefix, "Connected (" + aN + " - " + aO + ")", "TCP", "RECEIVE");
            }
        }

        public void ValidateServerCert(byte[] aN, string aO, string aP, string aQ, bool[] aR) {
            // The certificate is checked by ServerCertificateCheck.D only when not already accepted; an exception
            // leaves aR[0] false and is only logged.
            if (aR[0] == false) {
                try {
                    aR[0] = ServerCertificateCheck.D(connectionId, StringChecks.rx(serverCert), serverName, aN, aR[0]);
                }
                catch (Exception aS) {
                    if (logger != null) {
                        logger.Log(0, logPrefix, ExceptionFormatter.S(aS), "TCP", "");
                    }
                }
            }

            // This logging runs whether or not the check ran, and reports the final value of
            // aR[0].
            if (logger != null) {
                logger.Log(2, logPrefix, "SSLServerAuthentication", "TCP", "");
                logger.Log(3, logPrefix, "CertEncoded: ", "TCP", "");
                logger.Log(3, logPrefix, aN, "TCP", "");
                logger.Log(3, logPrefix, "Subject: " + aO, "TCP", "");
                logger.Log(3, logPrefix, "Issuer: " + aP, "TCP", "");
                logger.Log(3, logPrefix, "Status: " + aQ, "TCP", "");
                logger.Log(3, logPrefix, "Accept: " + ((aR[0]) ? "true" : "false"), "TCP", "");
            }
        }

        public void OnDataReceived(byte[] aN, bool aO) {
            if (aN == null) {
                return;
            }

            int aP = aN.Length;
            // With an event handler set, the logged length comes from component.i() rather than
            // the array length, so the logged slice can differ from aN.Length.
            if (eventHandler != null) {
                aP = component.i();
            }

            if (logger != null) {
                logger.Log(3, logPrefix, "DataIn, Length: " + aP, "TCP", "RECEIVE");
                logger.Log(5, logPrefix, aN, 0, aP, "TCP", "RECEIVE");
            }

            // The data handler takes priority. The event handler receives data only when no data
            // handler is set, and it gets component.i() bytes from offset 0.
            if (dataHandler != null) {
                try {
                    dataHandler.e(aN);
                }
                catch (Exception aQ) {
                    if (logger != null) {
                        logger.Log(0, logPrefix, ExceptionText.r(aQ), "TCP", "RECEIVE");
                    }

                    // Exceptions from either handler are logged at level 0 and kept, a
                    // PgsqlException as it is and any other wrapped in one; OnDataReceived itself
                    // does not throw them.
                    if (aQ is PgsqlException) {
                        lastError = (PgsqlException)(aQ);
                    }
                    else {
                        lastError = new PgsqlException(null, StringChecks.dn(aQ), aQ);
                    }
                }
            }
            else {
                if (eventHandler != null) {
                    try {
                        eventHandler.TryWrite(aN, 0, component.i());
                    }
                    catch (Exception aR) {
                        if (logger != null) {
                            logger.Log(0, logPrefix, ExceptionText.r(aR), "TCP", "RECEIVE");
                        }

                        if (aR is PgsqlException) {
                            lastError = (PgsqlException)(aR);
                        }
                        else {
                            lastError = new PgsqlException(null, StringChecks.dn(aR), aR);
                        }
                    }
                }
            }
        }

        public void LogConnectionStatus(string aN, int aO, string aP) {
            if (logger != null) {
                logger.Log(2, logPrefix, "ConnectionStatus: " + aN + " (" + aO + " - " + aP + ")", "TCP", "");
            }
        }

        public void OnDisconnected(int aN, string aO) {
            try {
                // A failure in the parent's handler is logged and does not stop the disconnect
                // from being logged below.
                if (parent != null) {
                    parent.OnDisconnected(aN, aO);
                }
            }
            catch (Exception aP) {
                if (logger != null) {
                    logger.Log(0, logPrefix, ExceptionText.r(aP), "TCP", "");
                }
            }

            if (logger != null) {
                logger.Log(2, logPrefix, "Disconnected (" + aN + " - " + aO + ")", "TCP", "");
            }
        }

        public void LogSocketError(int aN, string aO) {
            if (logger != null) {
                logger.Log(0, logPrefix, "Socket Error (" + aN + " - " + aO + ")", "TCP", "");
            }
        }

        public void OnReady() {
        }

        public void LogSslStatus(string aN) {
            if (logger != null) {
                logger.Log(3, logPrefix, "SSLStatus: " + aN, "TCP", "");
            }
        }
    }
}
