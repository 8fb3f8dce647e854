// Stand-in for the nsoftware TCP client component (as the Couchbase provider names it: ConnectionSettings, with the
// base of the objects that take its data, ConnectionBase); connecting refuses.
using System;

namespace Couchbase.Provider {
	/// <summary>The base of an object a TCP client hands its incoming data to.</summary>
	public abstract class ConnectionBase {
	}

	/// <summary>
	/// A TCP client: the host and port it connects to, the object taking its data (t), its time-out (s), name (w),
	/// logger (o), TLS start mode (p), accepted server certificate (e), settings (h), firewall (i host, g port, U user,
	/// N password, Y type), connecting (c), TLS (B), sending (m(data)), reading what arrived (m()), whether it is
	/// connected (U()), disconnecting (q) and release (J). Connecting refuses: no connection leaves this machine.
	/// </summary>
	public sealed class ConnectionSettings {
		private readonly string host;
		private readonly int port;
		private ConnectionBase target;
		private int timeout;
		private string name;
		private object logger;
		private string tlsStartMode;
		private string serverCertificate;
		private string firewallHost;
		private int firewallPort;
		private string firewallUser;
		private string firewallPassword;
		private int firewallType;

		public ConnectionSettings(string host, int port) {
			this.host = host;
			this.port = port;
		}

		public void t(ConnectionBase target) { this.target = target; }
		public void s(int seconds) { timeout = seconds; }
		public void w(string name) { this.name = name; }
		public void o(object logger) { this.logger = logger; }
		public void p(string mode) { tlsStartMode = mode; }
		public void e(string certificate) { serverCertificate = certificate; }
		public void h(string setting) { }
		public void i(string host) { firewallHost = host; }
		public void g(int port) { firewallPort = port; }
		public void U(string user) { firewallUser = user; }
		public void N(string password) { firewallPassword = password; }
		public void Y(int type) { firewallType = type; }

		public void c(bool connect) {
			if (connect) {
				throw new NotSupportedException("TCP connections are not available here (stand-in for the nsoftware TCP client): cannot connect to " + host + ":" + port + ".");
			}
		}

		public void B() {
			throw new InvalidOperationException("Not connected.");
		}

		public void m(byte[] data) {
			throw new InvalidOperationException("Not connected.");
		}

		public void m() {
		}

		public bool U() {
			return false;
		}

		public void q() {
		}

		public void J() {
		}
	}
}
