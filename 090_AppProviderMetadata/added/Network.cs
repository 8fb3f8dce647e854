using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	/// <summary>Receives a connection's incoming bytes (the reply parser).</summary>
	internal interface IStreamFilter
	{
		bool Feed(byte[] data, int offset, int end);
	}

	internal static class StreamFilterCalls
	{
		public static bool ik(this IStreamFilter filter, byte[] data, int offset, int end) { return filter.Feed(data, offset, end); }
	}

	internal interface IDataReceiver
	{
		void a(byte[] data);
	}

	/// <summary>The callbacks of a socket: told when the link drops.</summary>
	internal interface IRedisDataSource
	{
		void OnDisconnected(int code, string description);
	}

	/// <summary>The base of a session that listens to its sockets: a dropped link is an error reply.</summary>
	internal abstract class RedisDataSourceBase
	{
		public void OnDisconnected(int code, string description) {
			((RedisClusterSession)this).OnErrorReply(code, description);
		}
	}

	/// <summary>The socket drivers a connection wrapper holds (the plain/TLS socket and the SSH tunnel).</summary>
	internal interface ISocketDriver
	{
		string GetSetting(string setting);
		void SetProxy(int proxyType, string proxyHost, string proxyUser, string proxyPassword);
		void SetServerCertificate(string certificate);
		void SetLogger(ILogger logger);
		void SetStreamFilter(IStreamFilter filter);
		void SendBytes(byte[] data);
		void SetStringOption(string option);
		void ClearOption(string option);
		void SetMaxLineLength(int length);
		void SetCipherList(string ciphers);
		void SetProtocolVersion(string version);
		void SetTimeoutMs(int timeout);
		bool IsReady();
		void SetBlocking(bool blocking);
		void Shutdown();
		void Release();
		void Connect();
		void SetHost(string host);
		void SetPort(int port);
	}

	/// <summary>
	/// The TCP client under SslSocket: settings as "name=value" (e), host (u), port (P), TLS start mode (j: NONE,
	/// EXPLICIT, IMPLICIT, AUTOMATIC), connect (b(true)), send (o), and the received bytes handed to its owner's
	/// OnDataReceived from a reader thread. A firewall (proxy) is not gone through: connecting with one is refused.
	/// </summary>
	internal sealed class ConnectionSettings : IDisposable
	{
		private readonly SslSocket owner;
		private readonly System.Collections.Generic.Dictionary<string, string> settings = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private string host;
		private int port;
		private string startMode = "NONE";
		private string firewallHost;
		private int timeoutSeconds = 60;
		private TcpClient client;
		private Stream stream;
		private int lastLength;

		public ConnectionSettings() { }

		public ConnectionSettings(SslSocket owner) { this.owner = owner; }

		public void Load(string setting) { e(setting); }

		/// <summary>Sets "name=value" and gives back the value; a plain name reads the setting.</summary>
		public string e(string setting) {
			int equals = setting.IndexOf('=');
			if (equals < 0) {
				string value;
				return settings.TryGetValue(setting, out value) ? value : "";
			}
			settings[setting.Substring(0, equals)] = setting.Substring(equals + 1);
			return setting.Substring(equals + 1);
		}

		public void c(bool enabled) { }
		public void u(string host) { this.host = host; }
		public void P(int port) { this.port = port; }
		public void j(string mode) { startMode = mode; }
		public bool j() { return client != null && client.Connected; }
		public void h(int timeout) { timeoutSeconds = timeout; }
		public void W(string server) { firewallHost = server; }
		public void d(int port) { }
		public void K(string user) { }
		public void t(string password) { }
		public void a(int firewallType) { }
		public void x(string certificate) { }
		public void p(int storeType, string certificate, string password, string subject) { }
		public void j(int storeType, string certificate, string password, string subject) { }
		public int o() { return 0; }
		public int w() { return lastLength; }
		public int i() { return client == null ? -1 : (int)client.Client.Handle; }
		public string B() { return null; }
		public void N() { }

		/// <summary>Connects (true) or disconnects (false).</summary>
		public void b(bool connect) {
			if (!connect) { h(); return; }
			if (!string.IsNullOrEmpty(firewallHost)) {
				throw new RedisCommandException("Connection", "Connecting through a firewall or proxy is not supported.");
			}
			client = new TcpClient();
			client.ReceiveTimeout = 0;
			client.Connect(host, port);
			stream = client.GetStream();
			if (ConnectionStringParser.Yr(startMode, "IMPLICIT") || ConnectionStringParser.Yr(startMode, "AUTOMATIC")) {
				m();
			}
			StartReading();
		}

		/// <summary>Starts TLS on the open link.</summary>
		public void m() {
			if (client == null) return;
			SslStream tls = new SslStream(stream, false, (s, cert, chain, errors) => {
				bool[] accept = { errors == SslPolicyErrors.None };
				owner.OnServerAuthentication(cert == null ? null : cert.GetRawCertData(), cert == null ? null : cert.Subject, cert == null ? null : cert.Issuer, errors.ToString(), accept);
				return accept[0];
			});
			tls.AuthenticateAsClient(host);
			stream = tls;
		}

		private void StartReading() {
			Stream reading = stream;
			Thread reader = new Thread(() => {
				byte[] buffer = new byte[65536];
				try {
					int count;
					while ((count = reading.Read(buffer, 0, buffer.Length)) > 0) {
						byte[] data = new byte[count];
						Array.Copy(buffer, data, count);
						lastLength = count;
						owner.OnDataReceived(data, false);
					}
				} catch (Exception) {
				}
				if (client != null) {
					owner.OnDisconnected(0, "Connection closed");
				}
			});
			reader.IsBackground = true;
			reader.Start();
		}

		public void o(byte[] data, int offset, int count) {
			if (stream == null) throw new RedisCommandException("Connection", "The connection is not opened.");
			stream.Write(data, offset, count);
			stream.Flush();
		}

		/// <summary>Closes the link.</summary>
		public void h() {
			TcpClient open = client;
			client = null;
			if (open != null) open.Close();
			stream = null;
		}

		public void Dispose() { h(); }
	}

	/// <summary>The SSH tunnel driver: no SSH client is here, so it refuses to connect.</summary>
	internal sealed class TcpSocket : ISocketDriver
	{
		public void G(string sshServer) { }
		public void A(int sshPort) { }
		public void c(string sshUser) { }
		public void m(string sshPassword) { }
		public void Q(string fingerprint) { }
		public void l(int certType, string cert, string password, string subject) { }
		public void v(string authMode) { }
		public string GetSetting(string setting) { return ""; }
		public void SetProxy(int proxyType, string proxyHost, string proxyUser, string proxyPassword) { }
		public void SetServerCertificate(string certificate) { }
		public void SetLogger(ILogger logger) { }
		public void SetStreamFilter(IStreamFilter filter) { }
		public void SendBytes(byte[] data) { throw new RedisCommandException("Connection", "The connection is not opened."); }
		public void SetStringOption(string option) { }
		public void ClearOption(string option) { }
		public void SetMaxLineLength(int length) { }
		public void SetCipherList(string ciphers) { }
		public void SetProtocolVersion(string version) { }
		public void SetTimeoutMs(int timeout) { }
		public bool IsReady() { return false; }
		public void SetBlocking(bool blocking) { }
		public void Shutdown() { }
		public void Release() { }
		public void Connect() { throw new RedisCommandException("Connection", "SSH tunnels are not supported: no SSH client is available."); }
		public void SetHost(string host) { }
		public void SetPort(int port) { }
	}
}
