/*
 * Moves bytes over a forwarded SSH channel, optionally wrapped in TLS. Outgoing data enters
 * through jo and goes to the nested SslTunnel when one exists, otherwise straight to the SSH
 * channel. Incoming channel data reaches gX, is routed the same way, and then goes to a registered
 * receiver. Most setters forward to the SSH client at once, but TLS options sit in fields that
 * SslTunnel reads, most of them when pj first creates it. So sl and the TLS options must be set
 * before pj, and sl and sy before pF.
 */
using System;

namespace sr240k 
{ 
  internal sealed class SshTunnel : ISshClientEvents, IByteTransport 
  { 
    private readonly SshClient client; 
    /// <summary>
    /// For plain channel data, gX prefers channelReceiver over dataReceiver; over TLS, only
    /// dataReceiver is used.
    /// </summary>
    private IChunkListener channelReceiver; 
    private IDataReceiver dataReceiver; 
    private EvdeFen.Sql.ILogger logger; 
    /// <summary>
    /// Stays null until pF opens a channel; pT and the send paths use it as is.
    /// </summary>
    private string channelId; 
    private string logModuleName; 
    private string remoteHost; 
    private int remotePort; 
    private string hostKeyFingerprint; 
    private YS lastError; 
    /// <summary>
    /// These firewall values, set by DX, are used only by the TLS engine in SslTunnel; the SSH
    /// client gets its own firewall settings through e.
    /// </summary>
    private int firewallType; 
    private string firewallHost; 
    private string firewallUser; 
    private string firewallPassword; 
    private string sslServerCert; 
    /// <summary>
    /// Set by sT and read only in the SslTunnel constructor, so it has no effect on a tunnel that
    /// already exists.
    /// </summary>
    private bool logSslPackets; 
    private SshTunnel.SslTunnel sslTunnel; 
    private qZ certValidator = VD.acg; 
    /// <summary>
    /// Protocol mask handed to the TLS engine; sT can replace it, but only before pj builds the
    /// tunnel.
    /// </summary>
    private int sslEnabledProtocols = 4032; 
    public SshTunnel() 
    { 
      // The client receives this instance, which implements ISshClientEvents, so its event
      // callbacks below run on this object.
      this.client = new SshClient(this); 
    } 

    public void S(string value) 
    { 
      this.client.J(value); 
    } 

    public void O(int value) 
    { 
      this.client.z(value); 
    } 

    public void f(string value) 
    { 
      this.client.Dw(value); 
    } 

    public void R(string value) 
    { 
      this.client.i(value); 
    } 

    public void C(string fingerprint) 
    { 
      this.hostKeyFingerprint = fingerprint; 
    } 

    /// <summary>
    /// Sends the whole array through jo, so it follows the same logging and TLS routing; a null
    /// array throws.
    /// </summary>
    public void sg(byte[] data) 
    { 
      this.jo(data, 0, data.Length); 
    } 

    public void sN(string value) 
    { 
    } 

    public void so(int value) 
    { 
    } 

    public void sh(string value) 
    { 
      this.client.R(value); 
    } 

    public void sk(int value) 
    { 
      this.client.L(value); 
    } 

    public void sX(string value) 
    { 
      this.client.f(value); 
    } 

    public void sI(string value) 
    { 
      this.client.S(value); 
    } 

    public void ss(int value) 
    { 
      this.client.n(value); 
    } 

    public bool sZ() 
    { 
      bool result = this.client.x(); 
      return result; 
    } 

    public void sp(bool value) 
    { 
      this.client.w(value); 
    } 

    public void sA(IChunkListener receiver) 
    { 
      this.channelReceiver = receiver; 
    } 

    public void sA(IDataReceiver receiver) 
    { 
      this.dataReceiver = receiver; 
    } 

    /// <summary>
    /// Passes the channel id to client.DR only when pF has opened one, then calls client.P in
    /// either case.
    /// </summary>
    public void pT() 
    { 
      bool noChannel = this.channelId == null; 
      if (!noChannel) 
      { 
        this.client.DR(this.channelId); 
      } 
      this.client.P(); 
    } 

    public int pV() 
    { 
      int result = this.client.J(); 
      return result; 
    } 

    public void pD() 
    { 
      this.client.e(); 
    } 

    /// <summary>
    /// PulseAll wakes every thread waiting on the client object's monitor; the caller must already
    /// hold that lock or Monitor throws SynchronizationLockException.
    /// </summary>
    public void pm() 
    { 
      System.Threading.Monitor.PulseAll((object) this.client); 
    } 

    public void sl(string host) 
    { 
      this.remoteHost = host; 
    } 

    public void sy(int port) 
    { 
      this.remotePort = port; 
    } 

    /// <summary>
    /// The first call builds the tunnel from the current settings; later calls reuse it and only
    /// call Y again. Once it exists, jo and gX route every byte through TLS.
    /// </summary>
    public void pj() 
    { 
      bool hasTunnel = !(this.sslTunnel == null); 
      if (!hasTunnel) 
      { 
        this.sslTunnel = new SshTunnel.SslTunnel(this); 
      } 
      this.sslTunnel.Y(); 
    } 

    /// <summary>
    /// The channel is opened once, to remoteHost and remotePort with a loopback origin and port 0.
    /// The returned id is kept for all later sends.
    /// </summary>
    public void pF() 
    { 
      bool hasChannel = !(null == this.channelId); 
      if (!hasChannel) 
      { 
        this.channelId = this.client.e(this.remoteHost, this.remotePort, "127.0.0.1", 0); 
      } 
    } 

    public int pB() 
    { 
      int result = 0; 
      return result; 
    } 

    public void pE() 
    { 
      this.client.Dispose(); 
    } 

    public string pA() 
    { 
      string result = null; 
      return result; 
    } 

    public YS pg() 
    { 
      YS result = this.lastError; 
      return result; 
    } 

    /// <summary>
    /// Level 5 logs the raw bytes before any TLS encryption. If neither pj nor pF has run, the
    /// client receives a null channelId here.
    /// </summary>
    public void jo(byte[] data, int offset, int length) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.Fb.w(this.logModuleName), "Send Begin.", new object[0]); 
        this.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.Fb.w(this.logModuleName), "Send Data Length: " + length, new object[0]); 
        this.logger.Log(5, (EvdeFen.Sql.ILogModule) SocketLogModules.Fb.w(this.logModuleName), data, offset, length); 
      } 
      skip = this.sslTunnel == null; 
      if (!skip) 
      { 
        this.sslTunnel.S(data, offset, length); 
      } 
      else 
        this.client.x((object) this.channelId, data, offset, length); 
    } 

    /// <summary>
    /// Either key is found anywhere in the string. A setting with LogSSLPackets sets the flag but
    /// still goes to client.DS, whose string is returned. A setting with SSLEnabledProtocols=
    /// passes qIL.R's output and the current mask to Wr.OP, and a YS leaves the mask unchanged.
    /// That setting returns "" without reaching the client. A null setting goes to client.DS.
    /// </summary>
    public string sT(string setting) 
    { 
      string result; 
      bool skip = setting == null || setting.IndexOf("LogSSLPackets") == -1; 
      if (!skip) 
      { 
        this.logSslPackets = true; 
      } 
      skip = setting == null || setting.IndexOf("SSLEnabledProtocols=") == -1; 
      if (!skip) 
      { 
        try 
        { 
          this.sslEnabledProtocols = Wr.OP(qIL.R(setting, "SSLEnabledProtocols=".Length), this.sslEnabledProtocols); 
        } 
        catch (YS) 
        { 
        } 
        result = ""; 
      } 
      else 
        result = this.client.DS(setting); 
      return result; 
    } 

    public void sV(bool value) 
    { 
    } 

    /// <summary>
    /// Zero leaves the client's current value untouched; any other value, including a negative one,
    /// is passed on.
    /// </summary>
    public void sD(int value) 
    { 
      bool hasValue = value != 0; 
      if (hasValue) 
      { 
        this.client.Dn(value); 
      } 
    } 

    public void DX(int type, string host, string user, string password) 
    { 
      this.firewallType = type; 
      this.firewallHost = host; 
      this.firewallUser = user; 
      this.firewallPassword = password; 
    } 

    public void sm(string certificate) 
    { 
      this.sslServerCert = certificate; 
    } 

    /// <summary>
    /// Unlike DX, which only stores values for the TLS layer, this sets the SSH client's firewall
    /// immediately.
    /// </summary>
    public void e(int type, string host, string user, string password) 
    { 
      this.client.J(type, host, user, password); 
    } 

    public void H(string value) 
    { 
      this.client.v(value); 
    } 

    public void sj(EvdeFen.Sql.ILogger value) 
    { 
      this.logger = value; 
    } 

    public void sF(string value) 
    { 
    } 

    public void sB(qZ validator) 
    { 
      this.certValidator = validator; 
    } 

    /// <summary>
    /// A null name is ignored, so the previous module name stays in use.
    /// </summary>
    public void sE(string moduleName) 
    { 
      bool isNull = moduleName == null; 
      if (!isNull) 
      { 
        this.logModuleName = moduleName; 
      } 
    } 

    /// <summary>
    /// This and the other client status callbacks only write a log line under the FV module at a
    /// fixed level, and only when a logger is set.
    /// </summary>
    public void go(int code, string description) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(2, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), "Connected (" + code + " - " + description + ")", new object[0]); 
      } 
    } 

    public void jX(string status, int code, string description) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(2, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), "ConnectionStatus: " + status + " (" + code + " - " + description + ")", new object[0]); 
      } 
    } 

    public void gh(int code, string description) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(2, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), "Disconnected (" + code + " - " + description + ")", new object[0]); 
      } 
    } 

    public void gk(int code, string description) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(0, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), "Socket Error (" + code + " - " + description + ")", new object[0]); 
      } 
    } 

    /// <summary>
    /// Only the message text is logged, always at level 4.
    /// </summary>
    public void jI(int level, string source, string message) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(4, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), message, new object[0]); 
      } 
    } 

    public void sr(string channel) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), "SSHChannelClosed: " + channel, new object[0]); 
      } 
    } 

    /// <summary>
    /// Raw data is logged only when TLS is off, since with TLS the bytes are still encrypted and
    /// SslTunnel.jp logs the decrypted form. Receiver exceptions are caught and logged, so they
    /// never propagate out of this callback.
    /// </summary>
    public void gX(string channel, byte[] data) 
    { 
      bool skip = this.logger == null || this.sslTunnel != null; 
      if (!skip) 
      { 
        this.logger.Log(4, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.logModuleName), "SSHChannelData:[" + channel + "]", new object[0]); 
        this.logger.Log(4, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.logModuleName), "Length: " + (data == null ? 0 : data.Length), new object[0]); 
        this.logger.Log(5, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.logModuleName), data, 0, data.Length); 
      } 
      skip = this.sslTunnel == null; 
      if (!skip) 
      { 
        this.sslTunnel.f(data, 0, data.Length); 
      } 
      else 
      { 
        // When both receivers are set, channelReceiver wins; with neither set, the data is dropped
        // after logging.
        skip = this.channelReceiver == null; 
        if (!skip) 
        { 
          try 
          { 
            this.channelReceiver.C(data); 
          } 
          catch (Exception error) 
          { 
            if (this.logger != null) 
            { 
              this.logger.Log(4, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.logModuleName), "SSHChannelData," + Wr.dr(error), new object[0]); 
            } 
          } 
        } 
        else 
        { 
          skip = this.dataReceiver == null; 
          if (!skip) 
          { 
            try 
            { 
              this.dataReceiver.jg(data, 0, data.Length); 
            } 
            catch (Exception error) 
            { 
              if (this.logger != null) 
              { 
                this.logger.Log(4, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.logModuleName), "SSHChannelData," + Wr.dr(error), new object[0]); 
              } 
            } 
          } 
        } 
      } 
    } 

    public void sU(string channel) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), "SSHChannelEOF:" + channel, new object[0]); 
      } 
    } 

    public void sq(string channel) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), "SSHChannelOpened:" + channel, new object[0]); 
      } 
    } 

    public void DI(string text, string name, byte[] data, bool[] flags) 
    { 
    } 

    public void sZ(string value) 
    { 
    } 

    public void Ds(string text, string name, byte[] data, bool[] flags) 
    { 
    } 

    public void js(string text, string name, byte[] data) 
    { 
    } 

    public void pT(string[] values) 
    { 
    } 

    public void q(string name, string instructions, string language, string[] prompts, bool echo) 
    { 
    } 

    /// <summary>
    /// A null, empty or "*" configured fingerprint accepts any host key; otherwise Wr.Ol compares
    /// the configured value with the server's. On a mismatch, a qAH with code SSHFingerprintCert is
    /// stored and accept[0] is set to false.
    /// </summary>
    public void F(byte[] hostKey, string fingerprint, string keyAlgorithm, string certSubject, string certIssuer, string status, bool[] accept) 
    { 
      bool noFingerprint = this.hostKeyFingerprint == null || !(this.hostKeyFingerprint.Length > 0); 
      if (!noFingerprint && !Wr.Ol("*", this.hostKeyFingerprint) && !Wr.Ol(this.hostKeyFingerprint, fingerprint)) 
      { 
        // lastError is assigned only here, so pg returns null unless a host key was rejected.
        this.lastError = new qAH("SSHFingerprintCert", Wr.UE("The sever’s host key does not match the RSA2 key fingerprint configured in the connection. The fingerprint of the key from the server is: <{0}>. Please set the fingerprint connection property appropriately to connect.", fingerprint)); 
        accept[0] = false; 
      } 
      else 
      { 
        accept[0] = true; 
      } 
    } 

    public void pV(string status) 
    { 
      bool skip = this.logger == null; 
      if (!skip) 
      { 
        this.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.logModuleName), "SSHStatus: " + status, new object[0]); 
      } 
    } 

    /// <summary>
    /// Sits between the SSH channel and the caller: plaintext from jo enters through S and
    /// ciphertext from the channel through f. Engine output returns to the channel via jl, and
    /// decrypted data reaches the receiver via jp.
    /// </summary>
    private sealed class SslTunnel : ITlsEngineEvents 
    { 
      private readonly ChannelTlsEngine tls; 
      private SshTunnel owner; 
      public SslTunnel(SshTunnel owner) 
      { 
        this.owner = owner; 
        this.tls = new ChannelTlsEngine(this, this); 
        this.tls.G(true); 
        this.tls.i(owner.sslEnabledProtocols); 
        this.tls.Q("*"); 
        // remoteHost is read now, so sl must run before pj for the engine to get the intended host
        // name.
        this.tls.x("HostName=" + owner.remoteHost); 
        this.tls.x("SSLIncludeCertChain=True"); 
        this.tls.x("ReuseSSLSession=False"); 
        bool skip = !owner.logSslPackets; 
        if (!skip) 
        { 
          this.tls.x("LogSSLPackets=True"); 
        } 
        // The firewall is applied to the engine only when Wr.ri is false for the stored host.
        skip = Wr.ri(owner.firewallHost); 
        if (!skip) 
        { 
          this.tls.J(owner.firewallType, owner.firewallHost, owner.firewallUser, owner.firewallPassword); 
        } 
        ServerCertificateCheck.l(owner.sslServerCert, this.tls, owner.logger, owner.logModuleName); 
      } 

      public void Y() 
      { 
        this.tls.S(); 
      } 

      public void S(byte[] data, int offset, int length) 
      { 
        this.tls.e(data, offset, length, 1); 
      } 

      public void f(byte[] data, int offset, int length) 
      { 
        this.tls.O(data, offset, length); 
      } 

      public void jp(byte[] data, int offset, int length) 
      { 
        bool skip = this.owner.logger == null; 
        if (!skip) 
        { 
          this.owner.logger.Log(4, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "Length: " + length, new object[0]); 
          this.owner.logger.Log(4, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "SSHChannelData:[" + this.owner.channelId + "]", new object[0]); 
          this.owner.logger.Log(5, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), data, offset, length); 
        } 
        // The receiver is not checked for null, so without sA(IDataReceiver) each chunk raises an exception
        // that is only logged.
        try 
        { 
          this.owner.dataReceiver.jg(data, offset, length); 
        } 
        catch (Exception error) 
        { 
          skip = this.owner.logger == null; 
          if (!skip) 
          { 
            this.owner.logger.Log(4, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "SSHChannelData," + Wr.dr(error), new object[0]); 
          } 
        } 
      } 

      public void gI(int code, string description) 
      { 
        bool skip = this.owner.logger == null; 
        if (!skip) 
        { 
          this.owner.logger.Log(0, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "SSL|Tls error with code " + code + ", " + description, new object[0]); 
        } 
      } 

      public void Z(byte[] certEncoded, string subject, string issuer, string status, bool[] accept) 
      { 
      } 

      public void pN() 
      { 
      } 

      /// <summary>
      /// client.O takes a whole array with no offset or length, so a new array of exactly length
      /// bytes is filled and sent.
      /// </summary>
      public void jl(byte[] data, int offset, int length) 
      { 
        byte[] chunk = new byte[length]; 
        qFZ.u(data, offset, chunk, 0, length); 
        this.owner.client.O(this.owner.channelId, chunk); 
      } 

      public void po() 
      { 
      } 

      /// <summary>
      /// ServerCertificateCheck.X runs only when certValidator.g() is false and the engine has not
      /// already accepted; a YS from it is logged and leaves accept unchanged. certValidator.F then
      /// runs in every case with the same array, and the logged Accept line shows the value after
      /// it. sslServerCert and certValidator are read here, so changes made after pj still apply.
      /// </summary>
      public void VT(byte[] certEncoded, string subject, string issuer, string status, bool[] accept) 
      { 
        bool skip; 
        try 
        { 
          skip = this.owner.certValidator.g() || accept[0]; 
          if (!skip) 
          { 
            accept[0] = ServerCertificateCheck.X(Wr.GB(this.owner.sslServerCert), this.owner.logger, certEncoded, accept[0]); 
          } 
        } 
        catch (YS error) 
        { 
          skip = this.owner.logger == null; 
          if (!skip) 
          { 
            this.owner.logger.Log(0, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), qnL.O(error), new object[0]); 
          } 
        } 
        this.owner.certValidator.F(this.owner.logger, certEncoded, this.tls, accept); 
        skip = this.owner.logger == null; 
        if (!skip) 
        { 
          this.owner.logger.Log(2, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "SSLServerAuthentication", new object[0]); 
          skip = Wr.ri(this.owner.sslServerCert); 
          if (!skip) 
          { 
            this.owner.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "User Authorized SSL Cert: [" + this.owner.sslServerCert + "]", new object[0]); 
          } 
          this.owner.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "Server Cert: [" + Wr.dG(certEncoded) + "]", new object[0]); 
          this.owner.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "Subject: " + subject, new object[0]); 
          this.owner.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "Issuer: " + issuer, new object[0]); 
          this.owner.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "Status: " + status, new object[0]); 
          this.owner.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.Fr.w(this.owner.logModuleName), "Accept: " + (accept[0] ? "true" : "false"), new object[0]); 
        } 
      } 

      public void pD(string status) 
      { 
        bool skip = this.owner.logger == null; 
        if (!skip) 
        { 
          this.owner.logger.Log(3, (EvdeFen.Sql.ILogModule) SocketLogModules.FV.w(this.owner.logModuleName), "fireSSLStatus:" + status, new object[0]); 
        } 
      } 
    } 
  } 
} 
