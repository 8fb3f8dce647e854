using System;
using System.Collections.Generic;
using System.Threading;

namespace dwo220E {
	// The TCP/SSL layer the embedded FTP client (FtpClient) stands on. Settings are kept; nothing here opens a
	// network connection: connecting, listening, sending and reading refuse with Pru 151.

	/// <summary>The error of the TCP/SSL layer: F gives its code, o the message of any exception.</summary>
	internal sealed class Pru : Exception {
		private readonly int code;

		public Pru(int code, string message) : base(message) { this.code = code; }
		public Pru(Exception inner) : this(inner, inner is Pru ? ((Pru)inner).code : 0, inner.Message) { }
		public Pru(Exception inner, int code, string message) : base(message, inner) { this.code = code; }

		public int F() { return code; }
		public static string o(Exception ex) { return ex.Message; }
	}

	/// <summary>The refusal of every network reach.</summary>
	internal static class FtpRefusal {
		public const string Message = "FTP connections are not available here.";

		public static Pru Error() { return new Pru(151, Message); }
	}

	/// <summary>A component's base: its lock (dmy), local address (j) and keep-alive flag (m).</summary>
	internal abstract class POO {
		protected internal readonly object dmy = new object();
		protected internal string j = "";
		protected bool keepAlive;

		public bool m() { return keepAlive; }
	}

	/// <summary>Adds the log file (a) and the timeout in seconds (m).</summary>
	internal abstract class PKz : POO {
		protected string logFile = "";
		protected int timeout = 60;

		public string a() { return logFile; }
		public new int m() { return timeout; }
	}

	/// <summary>
	/// A TCP/SSL endpoint: its remote host and port, its settings (h "Name[=Value]" through pe), its pending error
	/// (pq stores, v reads, P throws) and its SSL settings.
	/// </summary>
	internal abstract class PKy : PKz {
		public static readonly byte[] o = new byte[0];
		/// <summary>The end of a line.</summary>
		public static readonly string dmf = "\r\n";

		private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		protected string remoteHost = "";
		protected int remotePort;
		protected string localHost = "";
		protected int sslStartMode = 3;
		protected Pru pending;

		public string h(string config) {
			int eq = config.IndexOf('=');
			return pe(eq < 0 ? new PdT(config.Trim(), null) : new PdT(config.Substring(0, eq).Trim(), config.Substring(eq + 1)));
		}

		/// <summary>Reads (when the setting has no value) or keeps a setting.</summary>
		protected internal virtual string pe(PdT setting) {
			string value;
			if(setting.T()) return settings.TryGetValue(setting.Name(), out value) ? value : "";
			settings[setting.Name()] = setting.J();
			return "";
		}

		public virtual void dM(string host) { remoteHost = host ?? ""; }
		public string dM() { return localHost; }
		public virtual void XU(int port) { remotePort = port; }
		public virtual void dI(string address) { localHost = address ?? ""; }
		public virtual void pd(int seconds) { timeout = seconds; }
		public virtual void df(int size) { settings["InBufferSize"] = "" + size; }
		public virtual void dx(int size) { settings["OutBufferSize"] = "" + size; }
		internal virtual void pt(int milliseconds) { Thread.Sleep(milliseconds); }
		public bool TK() { return false; }
		public void sP() { Thread.Sleep(0); }
		public void pq() { pending = null; }
		public void pq(Pru error) { pending = error; }
		public Pru v() { return pending; }

		public void P() {
			Pru error = pending;
			pending = null;
			if(error != null) throw error;
		}

		public int CO() { return sslStartMode; }
		public void JS(int mode) { sslStartMode = mode; }

		// The SSL settings a data channel takes over from its control channel.
		public string CY() { return Setting("SSLAcceptServerCertAcceptAny"); }
		public string pH() { return Setting("SSLCertStore"); }
		public string pt() { return Setting("SSLCertStoreType"); }
		public string Cx() { return Setting("SSLCertStorePassword"); }
		public string CS() { return Setting("SSLCertSubject"); }
		public string pO() { return Setting("SSLProvider"); }
		public string Q() { return Setting("SSLEnabledProtocols"); }
		public string R() { return Setting("SSLCipherStrength"); }
		public string KL() { return Setting("SSLServerCert"); }
		public string Ki() { return Setting("SSLCertEncoded"); }
		public string KS() { return Setting("SSLAcceptServerCert"); }
		public string L() { return Setting("SSLEnabled"); }
		public void JV(string value) { settings["SSLAcceptServerCertAcceptAny"] = value; }
		public void pr(string value) { settings["SSLCertStore"] = value; }
		public void pu(string value) { settings["SSLCertStoreType"] = value; }
		public void JT(string value) { settings["SSLCertStorePassword"] = value; }
		public void Ji(string value) { settings["SSLCertSubject"] = value; }
		public void pz(string value) { settings["SSLProvider"] = value; }
		public void S(string value) { settings["SSLEnabledProtocols"] = value; }
		public void W(string value) { settings["SSLCipherStrength"] = value; }
		public void i(string value) { settings["SSLServerCert"] = value; }
		public void Z(string value) { settings["SSLCertEncoded"] = value; }
		public void JQ(string value) { settings["SSLAcceptServerCert"] = value; }
		public void X(string value) { settings["SSLEnabled"] = value; }

		/// <summary>Takes the SSL session of the given control channel (reached only once connected).</summary>
		public void JM(PKy control) { throw FtpRefusal.Error(); }

		private string Setting(string name) {
			string value;
			return settings.TryGetValue(name, out value) ? value : "";
		}
	}

	/// <summary>
	/// A client of a line protocol: its reply line (dqs), local file (dqu), upload (j) and download (R) streams,
	/// owner thread (dnf), progress (drb) and events; connecting (dY) and talking refuse.
	/// </summary>
	internal abstract class POE : PKy {
		protected internal string dqs = "";
		protected internal string dqu = "";
		protected internal new PPT j;
		protected internal PPT R;
		protected internal PVO B;
		protected internal int V;
		protected internal int Y = 1000;
		protected internal Thread dnf;
		protected internal bool dom;
		protected internal int dpq;
		protected internal int dpo;
		protected internal readonly TransferProgress[] drb = { new TransferProgress(), new TransferProgress() };
		protected internal TextCodec dms = new TextCodec();
		private string eol = "\r\n";
		private bool autoConnect;
		private bool inline;
		private bool immediate;
		private bool ipv6;

		protected POE(object owner, object events) {
		}

		public virtual void dw(object owner) { }
		public virtual void pg(bool dispose) { }
		public virtual void pz() { }
		public virtual void pe() { }
		public virtual void dg(string localFile) { dqu = localFile ?? ""; }
		internal virtual void dA() { }
		internal virtual void pj() { }
		protected internal virtual string cM(byte[] data, int offset, int count) { return dms.E(data, offset, count); }

		public virtual void dc(bool connect) {
			if(connect) dY(true);
		}

		public void dY(bool connect) {
			if(connect) throw FtpRefusal.Error();
		}

		public void Xo(string value) { eol = value; }
		public void JB(bool value) { autoConnect = value; }
		public void XY(bool value) { inline = value; }
		public void Xe(bool value) { immediate = value; }
		public void i(PPT upload) { j = upload; }
		public void P(PPT download) { R = download; }
		public int CE() { return remotePort; }
		public string CQ() { return remoteHost; }
		public string CR() { return remoteHost; }
		public bool Ka() { return ipv6; }
		public void JX(bool value) { ipv6 = value; }
		/// <summary>Implicit SSL (ftps://) or none.</summary>
		public void Jp(bool implicitSsl) { sslStartMode = implicitSsl ? 1 : 3; }
		public void pV() { }

		// Talking over the connection.
		public void D() { throw FtpRefusal.Error(); }
		public void G() { throw FtpRefusal.Error(); }
		public void CH() { throw FtpRefusal.Error(); }
		public void CV() { throw FtpRefusal.Error(); }
		public void m(string text) { throw FtpRefusal.Error(); }
		public void XS(byte[] data) { throw FtpRefusal.Error(); }

		// Events.
		public virtual void Aq(string certSubject, int status, string certIssuer, string certEncoded) { }
		public virtual void ql(int direction) { }
		public virtual void cc(int direction, long bytes, byte[] text) { }
		public virtual void qu(int direction) { }
		public virtual void xq(int code, string description) { }
		public virtual void Ke(int direction, string message) { }
	}

	/// <summary>The size of a transfer (E) and the share of it done (y).</summary>
	internal sealed class TransferProgress {
		public long E;

		public long y(long done) { return E > 0 ? done * 100 / E : 0L; }
	}

	/// <summary>The text of received bytes (E).</summary>
	internal sealed class TextCodec {
		public string E(byte[] data, int offset, int count) { return System.Text.Encoding.UTF8.GetString(data, offset, count); }
	}

	/// <summary>The firewall settings a data channel copies from its control channel.</summary>
	internal sealed class PVO : PPc {
		public override object Clone() { return MemberwiseClone(); }
	}

	/// <summary>A setting given to pe: its name (L tells), whether it is read (T) and its value as text, bool, int or long.</summary>
	internal sealed class PdT {
		private readonly string name;
		private readonly string value;

		public PdT(string name, string value) {
			this.name = name;
			this.value = value;
		}

		public string Name() { return name; }
		public bool L(string other) { return string.Equals(name, other, StringComparison.OrdinalIgnoreCase); }
		public bool T() { return value == null; }
		public string J() { return value; }
		public string P() { return value; }
		public bool W() { return string.Equals(value.Trim(), "true", StringComparison.OrdinalIgnoreCase); }
		public int y() { return int.Parse(value.Trim()); }
		public long Q() { return long.Parse(value.Trim()); }
	}
}
