using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using EvdeFen.Sql;

namespace PostgresDriver {
  /// <summary>
  /// The socket events' receiver of a connection.
  /// </summary>
  internal interface ConnectionBase {
    void OnDisconnected(int code, string description);
  }

  /// <summary>
  /// Takes in the bytes the socket receives (PacketStream).
  /// </summary>
  internal interface PacketStreamBase {
    bool TryWrite(byte[] data, int offset, int count);
  }

  /// <summary>
  /// Takes in the bytes the socket receives, whole.
  /// </summary>
  internal interface ISocketDataReceiver {
    void e(byte[] data);
  }

  /// <summary>
  /// A client socket as the connection's transport (ProtocolTraceWrapper) drives it.
  /// </summary>
  internal interface IClientSocket {
    string GetProperty(string setting);
    void SetHostName(string host);
    void SetTimeoutMillis(int port);
    void SetKeepAlive(int seconds);
    void SetTunnel(int certType, string cert, string password, string subject);
    void SetServerCertificate(string cert);
    void SetLogger(ILogger logger);
    void SetConnectionId(string id);
    void SetEventHandler(PacketStreamBase handler);
    void SetLocalAddress(string sslStartMode);
    void SetRemoteAddress(string firewallHost);
    void SetLocalPort(int firewallPort);
    void SetProxyHost(string firewallUser);
    void SetProxyType(string firewallPassword);
    void SetRemotePort(int firewallType);
    bool IsConnected();
    void SetNoDelay(bool connected);
    void Shutdown();
    void Bind();
    void ClearBuffers();
    string ReadLine();
    void Send(byte[] data, int offset, int count);
  }

  /// <summary>
  /// A received packet's bytes (type byte, length, body), rented from a BufferPool. A headerless
  /// packet is the single-byte answer to an SSL request.
  /// </summary>
  internal sealed class PacketBuffer {
    private readonly BufferPool pool;
    private byte[] data;
    private int length;
    private bool headerless;

    internal PacketBuffer(BufferPool pool, int capacity) {
      this.pool = pool;
      data = new byte[capacity];
    }

    internal void Reset() {
      length = 0;
      headerless = false;
    }

    internal int Capacity() {
      return data.Length;
    }

    /// <summary>The bytes.</summary>
    public byte[] E() {
      return data;
    }

    /// <summary>The number of bytes held.</summary>
    public int c() {
      return length;
    }

    /// <summary>Appends count bytes of a from offset.</summary>
    public void P(byte[] a, int offset, int count) {
      if (length + count > data.Length) {
        byte[] n = new byte[Math.Max(data.Length * 2, length + count)];
        Array.Copy(data, n, length);
        data = n;
      }
      Array.Copy(a, offset, data, length, count);
      length += count;
    }

    /// <summary>Gives the buffer back to its pool.</summary>
    public void P() {
      pool.Return(this);
    }

    /// <summary>Marks the buffer as a headerless packet of its first n bytes.</summary>
    public PacketBuffer d(int n) {
      headerless = true;
      length = n;
      return this;
    }

    public bool IsHeaderless() {
      return headerless;
    }
  }

  /// <summary>
  /// Reuses packet buffers: buffers up to the largest size are kept when given back (at most
  /// the given count per pool) and handed out again for packets that fit.
  /// </summary>
  internal sealed class BufferPool {
    private readonly int smallSize;
    private readonly int largeSize;
    private readonly int maxPooled;
    private readonly Stack<PacketBuffer> free = new Stack<PacketBuffer>();

    public BufferPool(int smallSize, int mediumSize, int largeSize) {
      this.smallSize = smallSize;
      this.largeSize = largeSize;
      maxPooled = Math.Max(1, mediumSize / Math.Max(1, smallSize));
    }

    /// <summary>A buffer for a packet of size bytes.</summary>
    public PacketBuffer m(int size) {
      lock (free) {
        if (size <= smallSize && free.Count > 0) {
          PacketBuffer b = free.Pop();
          b.Reset();
          return b;
        }
      }
      return new PacketBuffer(this, Math.Max(size, smallSize));
    }

    internal void Return(PacketBuffer b) {
      lock (free) {
        if (b.Capacity() <= largeSize && b.Capacity() <= smallSize && free.Count < maxPooled) {
          free.Push(b);
        }
      }
    }

    /// <summary>Drops the kept buffers.</summary>
    public void L() {
      lock (free) {
        free.Clear();
      }
    }

    /// <summary>The number of kept buffers.</summary>
    public long Q() {
      lock (free) {
        return free.Count;
      }
    }
  }

  /// <summary>
  /// The TCP client of a SecureSocket: connects to host and port, sends, and hands each received
  /// chunk to the socket from a reader thread; TLS is started on request. Settings come as
  /// "Name=value" text (H).
  /// </summary>
  internal sealed class B : IDisposable {
    private readonly SecureSocket owner;
    private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private string host;
    private int port;
    private int keepAlive;
    private TcpClient client;
    private System.IO.Stream stream;
    private Thread reader;
    private volatile bool connected;
    private int lastLength;
    private long bytesRead;
    private readonly object readLock = new object();
    private bool tlsPending;

    public B(SecureSocket owner) {
      this.owner = owner;
    }

    /// <summary>
    /// Sets "Name=value" and gives back the value; "Name" alone reads the value.
    /// </summary>
    public string H(string a) {
      int i = a.IndexOf('=');
      if (i < 0) {
        string v;
        return settings.TryGetValue(a, out v) ? v : "";
      }
      settings[a.Substring(0, i)] = a.Substring(i + 1);
      return a.Substring(i + 1);
    }

    /// <summary>Debug switch (kept as a setting).</summary>
    public void k(bool a) {
      settings["Debug"] = a ? "true" : "false";
    }

    /// <summary>Remote host.</summary>
    public void o(string a) {
      host = a;
    }

    /// <summary>Remote port.</summary>
    public void G(int a) {
      port = a;
    }

    /// <summary>SSL start mode (NONE, EXPLICIT).</summary>
    public void I(string a) {
      settings["SSLStartMode"] = a;
    }

    /// <summary>Keep-alive interval in seconds.</summary>
    public void a(int a) {
      keepAlive = a;
    }

    /// <summary>Client certificate (type, store or file, password, subject).</summary>
    public void D(int type, string cert, string password, string subject) {
      settings["SSLCert"] = cert;
    }

    /// <summary>Server certificate file.</summary>
    public void Q(string a) {
      settings["SSLServerCertFile"] = a;
    }

    /// <summary>Server certificate text.</summary>
    public void N(int type, string cert, string password, string subject) {
      settings["SSLServerCert"] = cert;
    }

    /// <summary>Firewall host, port, user, password and type.</summary>
    public void j(string a) {
      settings["FirewallHost"] = a;
    }

    public void U(int a) {
      settings["FirewallPort"] = a.ToString();
    }

    public void E(string a) {
      settings["FirewallUser"] = a;
    }

    public void W(string a) {
      settings["FirewallPassword"] = a;
    }

    public void M(int a) {
      settings["FirewallType"] = a.ToString();
    }

    /// <summary>Connected.</summary>
    public bool u() {
      return connected;
    }

    /// <summary>Connects (true) or disconnects (false).</summary>
    public void P(bool a) {
      if (a) {
        Connect();
      } else {
        q();
      }
    }

    private void Connect() {
      if (connected) {
        return;
      }
      string fw;
      if (settings.TryGetValue("FirewallType", out fw) && fw != "0") {
        throw new NotSupportedException("Connecting through a firewall or proxy is not supported.");
      }
      client = new TcpClient();
      client.NoDelay = true;
      client.Connect(host, port);
      if (keepAlive > 0) {
        client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
      }
      stream = client.GetStream();
      // In explicit SSL mode the first byte the server sends answers the SSL request; the reader
      // waits after it until TLS has started (l).
      string mode;
      tlsPending = settings.TryGetValue("SSLStartMode", out mode) && string.Equals(mode, "EXPLICIT", StringComparison.OrdinalIgnoreCase);
      connected = true;
      owner.LogConnected(0, "OK");
      StartReader();
    }

    private void StartReader() {
      reader = new Thread(ReadLoop);
      reader.IsBackground = true;
      reader.Start();
    }

    private void ReadLoop() {
      byte[] buffer = new byte[65536];
      string reason = "Connection closed by the server";
      int code = 0;
      try {
        while (connected) {
          System.IO.Stream s = stream;
          int n = s.Read(buffer, 0, tlsPending ? 1 : buffer.Length);
          if (n <= 0) {
            break;
          }
          byte[] chunk = new byte[n];
          Array.Copy(buffer, chunk, n);
          lock (readLock) {
            lastLength = n;
            bytesRead += n;
            owner.OnDataReceived(chunk, false);
          }
          if (tlsPending) {
            // The one-byte answer to the SSL request; TLS starts on the caller's thread.
            lock (readLock) {
              while (tlsPending && connected) {
                Monitor.Wait(readLock, 100);
              }
            }
          }
        }
      } catch (Exception ex) {
        code = 1;
        reason = ex.Message;
      }
      if (connected) {
        connected = false;
        owner.OnDisconnected(code, reason);
      }
    }

    /// <summary>Ends the connection.</summary>
    public void q() {
      bool was = connected;
      connected = false;
      try {
        if (client != null) {
          client.Close();
        }
      } catch (Exception) {
      }
      client = null;
      if (was) {
        owner.OnDisconnected(0, "Disconnected");
      }
    }

    /// <summary>Bytes waiting to be read.</summary>
    public int S() {
      return client == null ? 0 : client.Available;
    }

    /// <summary>Closes the socket.</summary>
    public void C() {
      q();
    }

    /// <summary>
    /// Starts TLS on the connection (after the server accepted the SSL request).
    /// </summary>
    public void l() {
      SslStream ssl = new SslStream(client.GetStream(), false, ValidateServer);
      ssl.AuthenticateAsClient(host);
      lock (readLock) {
        stream = ssl;
        tlsPending = false;
        Monitor.PulseAll(readLock);
      }
    }

    private bool ValidateServer(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) {
      bool[] accept = new bool[] { errors == SslPolicyErrors.None };
      owner.ValidateServerCert(certificate == null ? new byte[0] : certificate.GetRawCertData(), certificate == null ? "" : certificate.Subject, certificate == null ? "" : certificate.Issuer, errors.ToString(), accept);
      return accept[0];
    }

    /// <summary>Total bytes received.</summary>
    public int h() {
      return (int)bytesRead;
    }

    /// <summary>Length of the chunk being handed over.</summary>
    public int i() {
      return lastLength;
    }

    /// <summary>Reads one line (up to LF) from the connection, without its line end.</summary>
    public string e() {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      int c;
      while ((c = stream.ReadByte()) >= 0 && c != '\n') {
        if (c != '\r') {
          sb.Append((char)c);
        }
      }
      return sb.ToString();
    }

    /// <summary>Sends count bytes of a from offset.</summary>
    public void a(byte[] a, int offset, int count) {
      if (!connected) {
        throw new InvalidOperationException("Not connected.");
      }
      stream.Write(a, offset, count);
      stream.Flush();
    }

    public void Dispose() {
      q();
    }
  }

  /// <summary>
  /// The client socket that reaches the server through an SSH tunnel. No SSH client is available
  /// here: its settings are kept, and connecting fails.
  /// </summary>
  internal sealed class SshTunnelSocket : IClientSocket {
    private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    private string Put(string name, string value) {
      settings[name] = value;
      return value;
    }

    public void i(string sshServer) { Put("SSHServer", sshServer); }
    public void S(int sshPort) { Put("SSHPort", sshPort.ToString()); }
    public void n(string sshUser) { Put("SSHUser", sshUser); }
    public void y(string sshPassword) { Put("SSHPassword", sshPassword); }
    public void o(string fingerprint) { Put("SSHServerFingerprint", fingerprint); }
    public void i(int certType, string cert, string password, string subject) { Put("SSHCert", cert); }
    public void B(string authMode) { Put("SSHAuthMode", authMode); }

    public string GetProperty(string setting) {
      int i = setting.IndexOf('=');
      return i < 0 ? (settings.ContainsKey(setting) ? settings[setting] : "") : Put(setting.Substring(0, i), setting.Substring(i + 1));
    }
    public void SetHostName(string host) { Put("RemoteHost", host); }
    public void SetTimeoutMillis(int port) { Put("RemotePort", port.ToString()); }
    public void SetKeepAlive(int seconds) { }
    public void SetTunnel(int certType, string cert, string password, string subject) { }
    public void SetServerCertificate(string cert) { }
    public void SetLogger(ILogger logger) { }
    public void SetConnectionId(string id) { }
    public void SetEventHandler(PacketStreamBase handler) { }
    public void SetLocalAddress(string sslStartMode) { }
    public void SetRemoteAddress(string firewallHost) { }
    public void SetLocalPort(int firewallPort) { }
    public void SetProxyHost(string firewallUser) { }
    public void SetProxyType(string firewallPassword) { }
    public void SetRemotePort(int firewallType) { }
    public bool IsConnected() { return false; }
    public void SetNoDelay(bool connected) {
      if (connected) {
        throw new NotSupportedException("SSH tunnels are not supported.");
      }
    }
    public void Shutdown() { }
    public void Bind() { }
    public void ClearBuffers() { }
    public string ReadLine() { return null; }
    public void Send(byte[] data, int offset, int count) {
      throw new NotSupportedException("SSH tunnels are not supported.");
    }
  }

  /// <summary>
  /// The log calls of the socket, as lines of the engine's logger.
  /// </summary>
  internal static class LoggerLines {
    public static void Log(this ILogger a, int level, string prefix, string message, string module, string direction) {
      a.Log(level, (ILogModule)null, prefix + " " + message);
    }

    public static void Log(this ILogger a, int level, string prefix, byte[] data, string module, string direction) {
      a.Log(level, (ILogModule)null, prefix + " " + BitConverter.ToString(data ?? new byte[0]));
    }

    public static void Log(this ILogger a, int level, string prefix, byte[] data, int offset, int count, string module, string direction) {
      a.Log(level, (ILogModule)null, prefix + " " + BitConverter.ToString(data, offset, count));
    }
  }
}
