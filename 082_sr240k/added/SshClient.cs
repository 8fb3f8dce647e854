// Stand-in for the SSH client and TLS-over-channel engine that the provider's SSH tunnel (SshTunnel) drives; the SSH library is not part of this build.
using System;
using System.Collections.Generic;

namespace sr240k {
  /// <summary>What the SSH client reports to (the tunnel, SshTunnel).</summary>
  internal interface ISshClientEvents {
  }

  /// <summary>What the TLS engine over a channel reports to (the tunnel's TLS part).</summary>
  internal interface ITlsEngineEvents {
  }

  /// <summary>An SSH error (the server's host key does not match, ...).</summary>
  internal class qAH : YS {
    public qAH(string code, string message) : base(code, message) {
    }
  }

  /// <summary>
  /// Stands in for the SSH client: it takes the settings it is given (server, port, user,
  /// password, client key, firewall, timeout, "Name=Value" settings) and refuses to connect,
  /// since no SSH implementation comes with this build; nothing is sent anywhere.
  /// </summary>
  internal sealed class SshClient : IDisposable {
    private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private string host;
    private int port = 22;
    private int timeout = 60;

    public SshClient(ISshClientEvents events) {
    }

    public void J(string value) { host = value; }
    public void z(int value) { port = value; }
    public void Dw(string value) { }
    public void i(string value) { }
    public void v(string value) { }
    public void J(int type, string store, string storePassword, string subject) { }
    public void R(string value) { }
    public void L(int value) { }
    public void f(string value) { }
    public void S(string value) { }
    public void n(int value) { }
    public void Dn(int value) { timeout = value; }
    public int J() { return timeout; }

    public string DS(string setting) {
      return TcpClientSocket.Setting(settings, setting);
    }

    /// <summary>Connecting is refused: there is no SSH implementation in this build.</summary>
    public void w(bool connect) {
      if (connect) throw new XZA("Unable to connect to the SSH server " + host + ":" + port + ": SSH tunnelling is not available in this build.");
    }

    public bool x() { return false; }
    public void e() { }
    public void P() { }

    public string e(string remoteHost, int remotePort, string localHost, int localPort) {
      throw new XZA("SSH tunnelling is not available in this build.");
    }

    public void x(object channel, byte[] data, int offset, int length) {
      throw new XZA("SSH tunnelling is not available in this build.");
    }

    public void O(string channel, byte[] data) {
      throw new XZA("SSH tunnelling is not available in this build.");
    }

    public void DR(string channel) { }
    public void Dispose() { }
  }

  /// <summary>
  /// Stands in for the TLS engine run over an SSH channel: it takes its settings and refuses to
  /// start, as the channel it would run over cannot be opened in this build.
  /// </summary>
  internal sealed class ChannelTlsEngine {
    public ChannelTlsEngine(ITlsEngineEvents events, object owner) {
    }

    public void G(bool asClient) { }
    public void i(int enabledProtocols) { }
    public void Q(string cert) { }
    public void J(int type, string host, string user, string password) { }
    public void x(string setting) { }

    /// <summary>The server certificate to trust.</summary>
    internal void ServerCert(string cert) { }

    public void S() {
      throw new XZA("TLS over SSH is not available in this build.");
    }

    public void e(byte[] data, int offset, int length, int kind) {
      throw new XZA("TLS over SSH is not available in this build.");
    }

    public void O(byte[] data, int offset, int length) {
      throw new XZA("TLS over SSH is not available in this build.");
    }
  }
}
