/*
 * Holds one client socket for a host and port, starting with a SecureSocket, and forwards
 * settings, sends and reads to it through IClientSocket. EnableFileLogging(true) swaps in an
 * SshTunnelSocket. After that swap, the setters guarded by an SshTunnelSocket type test take
 * effect, and SetCallback, which needs a SecureSocket, does nothing. Settings applied before the
 * swap stay on the discarded socket, so EnableFileLogging has to be called before ApplySettings
 * and the other setters.
 */
using EvdeFen.Sql;

namespace PostgresDriver {
    /// <summary>
    /// Facade over a IClientSocket socket. Several member names here do not match the calls they forward to,
    /// so read each body before using one.
    /// </summary>
    internal class ProtocolTraceWrapper {
        private IClientSocket socket;

        /// <summary>
        /// host and port are kept only so a replacement socket can be given the same values.
        /// </summary>
        private string host;

        private int port;

        public ProtocolTraceWrapper(string aM, int aO) {
            host = aM;
            port = aO;
            this.socket = new SecureSocket(aM, aO);
        }

        public void ApplySettings(IDataConnection aM) {
            // Only ServerSession connections supply settings here; any other connection leaves the
            // socket unchanged.
            if (aM is ServerSession == false) {
                return;
            }

            var aN = HashHelper.DO((ServerSession)aM);
            // Each enumerated item goes to GetProperty. On SecureSocket that forwards to the same
            // component call its constructor uses for Name=value settings. The using block
            // disposes the enumerator.
            using (var aO = aN.m()) {
                while (aO.MoveNext()) {
                    this.socket.GetProperty(aO.Current);
                }
            }
        }

        public void EnableSshPackets() {
            // Applied to whichever socket is current at the time of the call.
            this.socket.GetProperty("LogSSHPackets=true");
        }

        public void EnableFileLogging(bool aP) {
            // Replaces the SecureSocket with a SshTunnelSocket and copies host and port onto it; the old
            // socket is dropped without being closed.
            if (aP) {
                this.socket = new SshTunnelSocket();
                this.socket.SetHostName(host);
                // The port is passed through SetTimeoutMillis, which on SecureSocket forwards to
                // the same component call the constructor uses for the port.
                this.socket.SetTimeoutMillis(port);
            }
        }

        public void SetPath(string aP) {
            // The SshTunnelSocket-only setters silently do nothing while the socket is a SecureSocket.
            if (this.socket is SshTunnelSocket) {
                ((SshTunnelSocket)this.socket).i(aP);
            }
        }

        public void SetMaxSize(int aP) {
            if (this.socket is SshTunnelSocket) {
                ((SshTunnelSocket)this.socket).S(aP);
            }
        }

        public void SetPrefix(string aP) {
            if (this.socket is SshTunnelSocket) {
                ((SshTunnelSocket)this.socket).n(aP);
            }
        }

        public void SetFormat(string aP) {
            if (this.socket is SshTunnelSocket) {
                ((SshTunnelSocket)this.socket).y(aP);
            }
        }

        public void SetLevel(string aP) {
            if (this.socket is SshTunnelSocket) {
                ((SshTunnelSocket)this.socket).o(aP);
            }
        }

        public string SendCommand(string aP) {
            var aO = this.socket.GetProperty(aP);
            return aO;
        }

        public void SetBuffer(int aP) {
            // On a SecureSocket a value of 0 is ignored by SetKeepAlive.
            this.socket.SetKeepAlive(aP);
        }

        public void SetProxy(int aP, string aQ, string aR, string aS) {
            this.socket.SetTunnel(aP, aQ, aR, aS);
        }

        public void ConfigureProxy(int aP, string aQ, string aR, string aS) {
            if (this.socket is SshTunnelSocket) {
                ((SshTunnelSocket)this.socket).i(aP, aQ, aR, aS);
            }
        }

        public void SetTag(string aP) {
            if (this.socket is SshTunnelSocket) {
                ((SshTunnelSocket)this.socket).B(aP);
            }
        }

        public void SetServerCert(string aP) {
            this.socket.SetServerCertificate(aP);
        }

        public void SetLogger(ILogger aP) {
            this.socket.SetLogger(aP);
        }

        public void SetConnectionName(string aP) {
            this.socket.SetConnectionId(aP);
        }

        public void SetHandler(PacketStreamBase aP) {
            this.socket.SetEventHandler(aP);
        }

        public void SetSshKey(string aP) {
            this.socket.SetLocalAddress(aP);
        }

        public void SetUser(string aP) {
            this.socket.SetRemoteAddress(aP);
        }

        public void SetTimeout(int aP) {
            this.socket.SetLocalPort(aP);
        }

        public void SetAddress(string aP) {
            this.socket.SetProxyHost(aP);
        }

        public void SetCipher(string aP) {
            this.socket.SetProxyType(aP);
        }

        public void SetBufferSize(int aP) {
            this.socket.SetRemotePort(aP);
        }

        public bool IsLogging() {
            var aP = this.socket.IsConnected();
            return aP;
        }

        public void SetVerbose(bool aP) {
            this.socket.SetNoDelay(aP);
        }

        public void ClearLog() {
            this.socket.Shutdown();
        }

        public void FlushLog() {
            this.socket.Bind();
        }

        public void CloseSession() {
            this.socket.ClearBuffers();
        }

        public string ReadLog() {
            var aP = this.socket.ReadLine();
            return aP;
        }

        public void SetCallback(ConnectionBase aP) {
            // Parent callbacks are wired only for a SecureSocket, whose OnDisconnected forwards to
            // that parent.
            if (this.socket is SecureSocket) {
                ((SecureSocket)this.socket).SetParent(aP);
            }
        }

        public void SendBytes(byte[] aP, int aQ, int aR) {
            // On a SecureSocket a null array or a zero length returns without sending.
            this.socket.Send(aP, aQ, aR);
        }
    }
}
