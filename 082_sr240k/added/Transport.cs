using EvdeFen.Sql;

namespace sr240k {
  /// <summary>Takes the bytes that arrive on a connection; true when they were taken.</summary>
  internal interface IDataReceiver {
    bool jg(byte[] data, int offset, int length);
  }

  /// <summary>Logs the bytes that go out (jk) and come in (jh) under the connection's name.</summary>
  internal interface ITrafficLogger {
    void jh(byte[] data, int offset, int length);
    void jk(byte[] data, int offset, int length);
    void sW(ILogger logger);
    void sc(string connectionId);
  }

  /// <summary>Takes each chunk a connection receives, before any receiver.</summary>
  internal interface IChunkListener {
    void C(byte[] data);
  }

  /// <summary>
  /// The events of a socket (TcpClientSocket): connected, certificate offered, data in, status, disconnected,
  /// error, ready to send, TLS status.
  /// </summary>
  internal interface OM {
    void VD(int code, string description);
    void F(byte[] certEncoded, string subject, string issuer, string status, bool[] accept);
    void Vm(byte[] data, bool complete);
    void U(string status, int code, string description);
    void Vj(int code, string description);
    void VF(int code, string description);
    void F();
    void c(string message);
  }

  /// <summary>
  /// A byte transport to the server: settings (sT), endpoint (sl, sy), timeout (sD, pV), TLS
  /// client and server certificates, connect (sp) and close (pT), start TLS (pj), open the
  /// forwarding channel (pF), send (sg), and the receiver of what arrives (sA).
  /// </summary>
  internal interface IByteTransport {
    string sT(string setting);
    void sB(qZ validator);
    void sl(string host);
    void sy(int port);
    void sD(int timeout);
    void DX(int type, string host, string user, string password);
    void sm(string certificate);
    void sj(ILogger logger);
    void sE(string connectionId);
    void sA(IDataReceiver receiver);
    void sg(byte[] data);
    void sN(string startMode);
    void sh(string store);
    void sk(int storeType);
    void sX(string storePassword);
    void sI(string subject);
    void ss(int value);
    bool sZ();
    void sp(bool connect);
    void pT();
    int pV();
    void pj();
    void pF();
    YS pg();
  }

  /// <summary>
  /// Has the last word on a server certificate: g true means it checks the certificate itself
  /// (the local comparison is skipped); F may set accept[0].
  /// </summary>
  internal interface qZ {
    bool g();
    void F(ILogger logger, byte[] certEncoded, object source, bool[] accept);
  }

  internal static class VD {
    /// <summary>The default validator: leaves the local check in force and changes nothing.</summary>
    public static readonly qZ acg = new DefaultValidator();

    private sealed class DefaultValidator : qZ {
      public bool g() {
        return false;
      }

      public void F(ILogger logger, byte[] certEncoded, object source, bool[] accept) {
      }
    }
  }

  /// <summary>Watches the packets a buffer receives (ok, error, end) and reports its state.</summary>
  internal interface VbV {
    void sc();
    void sr();
    void sW();
    VbP sp();
  }

  /// <summary>The state a buffer's watcher reports: NONE, or TIMEOUT once the query was killed for taking too long.</summary>
  internal enum VbP {
    NONE,
    TIMEOUT
  }
}
