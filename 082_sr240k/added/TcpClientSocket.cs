using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace sr240k {
  /// <summary>
  /// A TCP client socket that reports its events to its owner (OM): data is read on a
  /// background thread and handed to OM.Vm as it arrives; p starts TLS on the open connection,
  /// and the server certificate goes to OM.F, whose accept flag decides. Settings are
  /// "Name=Value" texts (f).
  /// </summary>
  internal sealed class TcpClientSocket : IDisposable {
    private readonly OM owner;
    private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly object sync = new object();
    private string remoteHost;
    private int remotePort;
    private int localPort;
    private int timeout = 60;
    private bool sslEnabled;
    private string sslStartMode = "NONE";
    private int firewallType;
    private string firewallHost;
    private int firewallPort;
    private string firewallUser;
    private string firewallPassword;
    private int clientCertStoreType;
    private string clientCertStore;
    private string clientCertPassword;
    private string clientCertSubject;
    private string serverCert;
    private TcpClient client;
    private Stream stream;
    private bool secure;
    private bool switching;
    private Thread reader;
    private int lastLength;

    public TcpClientSocket(OM owner) {
      this.owner = owner;
    }

    /// <summary>"Name=Value" stores a setting and gives ""; a bare name gives its value.</summary>
    public string f(string setting) {
      return Setting(settings, setting);
    }

    /// <summary>"Name=Value" stores a setting in settings and gives ""; a bare name gives its value.</summary>
    internal static string Setting(Dictionary<string, string> settings, string setting) {
      if (setting == null) return null;
      int eq = setting.IndexOf('=');
      if (eq < 0) {
        string v;
        return settings.TryGetValue(setting.Trim(), out v) ? v : null;
      }
      settings[setting.Substring(0, eq).Trim()] = setting.Substring(eq + 1);
      return "";
    }

    public void w(bool value) {
      sslEnabled = value;
    }

    public void R(string host) {
      remoteHost = host;
    }

    public void y(int port) {
      remotePort = port;
    }

    public void o(int port) {
      localPort = port;
    }

    /// <summary>NONE, EXPLICIT (TLS started later through p) or IMPLICIT (TLS on connect).</summary>
    public void v(string mode) {
      sslStartMode = mode;
    }

    public void S(int seconds) {
      timeout = seconds;
    }

    public int q() {
      return timeout;
    }

    /// <summary>The client certificate: store type, store (a file, or the text), password, subject.</summary>
    public void W(int storeType, string store, string password, string subject) {
      clientCertStoreType = storeType;
      clientCertStore = store;
      clientCertPassword = password;
      clientCertSubject = subject;
    }

    /// <summary>The server certificate to trust, from a file.</summary>
    public void g(string file) {
      serverCert = File.ReadAllText(file);
    }

    /// <summary>The server certificate to trust, as text.</summary>
    public void i(int storeType, string cert, string password, string subject) {
      serverCert = cert;
    }

    /// <summary>The server certificate set by g or i.</summary>
    internal string ServerCert {
      get { return serverCert; }
    }

    public void A(int type) {
      firewallType = type;
    }

    public void U(string host) {
      firewallHost = host;
    }

    public void x(int port) {
      firewallPort = port;
    }

    public void q(string user) {
      firewallUser = user;
    }

    public void M(string password) {
      firewallPassword = password;
    }

    public bool r() {
      lock (sync) {
        return client != null && client.Connected;
      }
    }

    public void E(bool connect) {
      if (connect) Connect();
      else c();
    }

    /// <summary>Events are raised on the reading thread, so there is nothing to pump here.</summary>
    public void U() {
    }

    public int g() {
      lock (sync) {
        return client == null ? localPort : ((IPEndPoint)client.Client.LocalEndPoint).Port;
      }
    }

    public string w() {
      lock (sync) {
        return client == null ? null : ((IPEndPoint)client.Client.LocalEndPoint).Address.ToString();
      }
    }

    /// <summary>The length of the chunk being delivered to OM.Vm.</summary>
    public int l() {
      return lastLength;
    }

    private void Connect() {
      if (firewallType != 0) throw new XZA("Firewall type " + firewallType + " is not supported.");
      TcpClient tcp;
      string v6;
      bool useV6 = settings.TryGetValue("UseIPv6", out v6) && Wr.Og(v6, false);
      tcp = new TcpClient(useV6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork);
      try {
        if (localPort != 0) tcp.Client.Bind(new IPEndPoint(useV6 ? IPAddress.IPv6Any : IPAddress.Any, localPort));
        IAsyncResult pending = tcp.BeginConnect(remoteHost, remotePort, null, null);
        if (!pending.AsyncWaitHandle.WaitOne(timeout > 0 ? timeout * 1000 : Timeout.Infinite)) {
          tcp.Close();
          throw new XZA("Timeout connecting to " + remoteHost + ":" + remotePort + ".");
        }
        tcp.EndConnect(pending);
      } catch (SocketException e) {
        tcp.Close();
        throw new XZA(e.Message, e);
      }
      lock (sync) {
        client = tcp;
        stream = tcp.GetStream();
        secure = false;
      }
      owner.VD(0, "OK");
      if (sslEnabled || Wr.Ol(sslStartMode, "IMPLICIT")) p();
      reader = new Thread(Read);
      reader.IsBackground = true;
      reader.Start();
    }

    /// <summary>Starts TLS on the open connection; the reading thread waits meanwhile.</summary>
    public void p() {
      Stream plain;
      lock (sync) {
        if (client == null) throw new XZA("Not connected.");
        switching = true;
        plain = stream;
      }
      try {
        SslStream tls = new SslStream(plain, true, Validate, SelectClientCert);
        X509CertificateCollection clientCerts = new X509CertificateCollection();
        X509Certificate2 clientCert = LoadClientCert();
        if (clientCert != null) clientCerts.Add(clientCert);
        string name;
        if (!settings.TryGetValue("HostName", out name)) name = remoteHost;
        tls.AuthenticateAsClient(name, clientCerts, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
        lock (sync) {
          stream = tls;
          secure = true;
        }
        owner.c("TLS " + tls.SslProtocol + " established.");
      } catch (AuthenticationException e) {
        throw new XZA("TLS handshake failed: " + e.Message, e);
      } finally {
        lock (sync) {
          switching = false;
          Monitor.PulseAll(sync);
        }
      }
    }

    private X509Certificate2 LoadClientCert() {
      if (Wr.ri(clientCertStore)) return null;
      if (Wr.GG(clientCertStore)) return new X509Certificate2(clientCertStore, clientCertPassword);
      return new X509Certificate2(Convert.FromBase64String(clientCertStore), clientCertPassword);
    }

    private X509Certificate SelectClientCert(object sender, string targetHost, X509CertificateCollection local, X509Certificate remote, string[] issuers) {
      return local != null && local.Count > 0 ? local[0] : null;
    }

    private bool Validate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) {
      if (certificate == null) return false;
      bool[] accept = new bool[] { errors == SslPolicyErrors.None };
      owner.F(certificate.GetRawCertData(), certificate.Subject, certificate.Issuer, errors.ToString(), accept);
      return accept[0];
    }

    /// <summary>Sends the bytes on the connection (through TLS once started).</summary>
    public void w(byte[] data, int offset, int length) {
      Stream s;
      lock (sync) {
        if (stream == null) throw new XZA("Not connected.");
        s = stream;
      }
      try {
        s.Write(data, offset, length);
        s.Flush();
      } catch (IOException e) {
        owner.VF(10054, e.Message);
        throw new XZA(e.Message, e);
      }
    }

    public void c() {
      TcpClient tcp;
      lock (sync) {
        tcp = client;
        client = null;
        if (stream != null) stream.Dispose();
        stream = null;
        secure = false;
      }
      if (tcp != null) {
        tcp.Close();
        owner.Vj(0, "Disconnected.");
      }
    }

    private void Read() {
      byte[] buffer = new byte[Math.Max(4096, InBufferSize())];
      while (true) {
        Stream s;
        TcpClient tcp;
        bool tlsOn;
        lock (sync) {
          while (switching) Monitor.Wait(sync);
          s = stream;
          tcp = client;
          tlsOn = secure;
        }
        if (s == null || tcp == null) return;
        int n;
        try {
          if (!tlsOn) {
            // Plain reads wait for data outside the lock and read under it, so that p can take
            // the connection over for the TLS handshake between two reads.
            if (!tcp.Client.Poll(100000, SelectMode.SelectRead)) continue;
            lock (sync) {
              if (switching || secure || stream != s) continue;
              n = s.Read(buffer, 0, buffer.Length);
            }
          } else {
            n = s.Read(buffer, 0, buffer.Length);
          }
        } catch (Exception e) {
          bool open;
          lock (sync) open = client == tcp;
          if (open) {
            owner.VF(10054, e.Message);
            c();
          }
          return;
        }
        if (n <= 0) {
          bool open;
          lock (sync) open = client == tcp;
          if (open) c();
          return;
        }
        byte[] chunk = new byte[n];
        Array.Copy(buffer, chunk, n);
        lastLength = n;
        owner.Vm(chunk, true);
      }
    }

    private int InBufferSize() {
      string v;
      if (!settings.TryGetValue("InBufferSize", out v) || v == null) return 0;
      v = v.Trim();
      try {
        return v.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(v.Substring(2), 16) : int.Parse(v);
      } catch (FormatException) {
        return 0;
      }
    }

    public void Dispose() {
      c();
    }
  }
}
