using System;

namespace dwo220E {
	/// <summary>A data connection's port range: b/E the range, F/L its last port.</summary>
	internal abstract class PVP : PKy {
		private string portRange;
		private int lastPort;

		protected PVP(object owner, object events) {
		}

		public void b(string range) { portRange = range; }
		public string E() { return portRange; }
		public void F(int port) { lastPort = port; }
		public new int L() { return lastPort; }
	}

	/// <summary>
	/// The FTP data connection: its transfer kind (F), streams (y download, J upload), start offset (N), linger,
	/// line length, real-time upload and rate settings. It never connects (J, dr refuse), so it is always idle
	/// (W is 0, Td false) and ready (Cz).
	/// </summary>
	internal sealed class PVS : PVP, IDisposable {
		private int transferKind;
		private PPT download;
		private PPT upload;
		private long startOffset;
		private string bindAddress = "";
		private string logFile = "";
		private bool linger = true;
		private int lingerTime;
		private int maxLineLength = 2048;
		private bool realTimeUpload;
		private int realTimeUploadAgeLimit;
		private long maxTransferRate;
		private bool keepAliveData;
		private bool reuseAddress;
		private bool ipv6;
		private bool modeZ;
		private int modeZLevel;
		private int localPort;
		private PVO firewall;

		public PVS(object owner, object events) : base(owner, events) {
		}

		public new void F(int kind) { transferKind = kind; }
		public int F() { return realTimeUploadAgeLimit; }
		public void G(int seconds) { realTimeUploadAgeLimit = seconds; }
		public new bool P() { return realTimeUpload; }
		public void R(bool value) { realTimeUpload = value; }
		public bool TL() { return linger; }
		public void Xa(bool value) { linger = value; }
		public int TV() { return lingerTime; }
		public void Xh(int value) { lingerTime = value; }
		public int Tp() { return maxLineLength; }
		public void XW(int value) { maxLineLength = value; }
		public long Tm() { return maxTransferRate; }
		public void Xn(long value) { maxTransferRate = value; }
		public void v(string path) { logFile = path; }
		public void Xk(string address) { bindAddress = address; }
		public void JW(bool value) { reuseAddress = value; }
		public void U(bool value) { keepAliveData = value; }
		public void JX(bool value) { ipv6 = value; }
		public void U(bool useModeZ, int level) { modeZ = useModeZ; modeZLevel = level; }
		public void dA(int port) { localPort = port; }
		public void XX(PVO settings) { firewall = settings; }
		public void N(long offset) { startOffset = offset; }
		public void y(PPT stream) { download = stream; }
		public void J(PPT stream) { upload = stream; }
		public bool Cp() { return sslStartMode != 3; }

		// The connection's state: never connected, so idle and ready.
		public int W() { return 0; }
		public bool Td() { return false; }
		public bool Cz() { return true; }
		public new void v() { }
		public void G(bool graceful, bool wait) { }
		public void Yk() { }

		// Reaching the server.
		public void J() { throw FtpRefusal.Error(); }
		public void dr(bool listen) { if(listen) throw FtpRefusal.Error(); }
		public int dc() { throw FtpRefusal.Error(); }

		public void pg(bool dispose) { }
		public void Dispose() { }
	}
}
