/*
 * Fronts one connection endpoint, forwarding configuration, sends and receives to an
 * IByteTransport and keeping an ITrafficLogger in step with it. It starts with a SocketTransport
 * for the given host and port; n(true) swaps in an SshTunnel, after which the SshTunnel-only
 * setters take effect. Outgoing data is logged in YY before sending, and incoming data is logged
 * by the receiver wrapper installed in Ym. Yf adds the endpoint to connection errors.
 */
using System;
namespace sr240k
{
	using System.Security.Cryptography.X509Certificates;
	using Hashtable = System.Collections.Hashtable;
	using Trace = System.Diagnostics.Trace;
	using KC = EvdeFen.Sql.KC;
	using IDataConnection = EvdeFen.Sql.IDataConnection;
	using ILogger = EvdeFen.Sql.ILogger;
	using ILogModule = EvdeFen.Sql.ILogModule;
	internal class ServerSocket
	{
		/// <summary>
		/// Replaced by n(true); any settings, receiver or logger applied earlier stay on the
		/// discarded object, so n must run before other configuration.
		/// </summary>
		private IByteTransport transport;
		private string host;
		private int port;
		/// <summary>
		/// Starts as a TrafficLogger and is replaced when Ym gets a receiver that is itself an
		/// ITrafficLogger.
		/// </summary>
		private ITrafficLogger logger;
		public ServerSocket(string host, int port)
		{
			this.host = host;
			this.port = port;
			transport = new SocketTransport(host, port);
			logger = new TrafficLogger();
		}
		/// <summary>
		/// Does nothing unless the connection is a KC; each string returned by cw() is applied as a
		/// transport setting, followed by the certificate-chain setting and the validator built
		/// from the connection.
		/// </summary>
		public void Y(IDataConnection connection)
		{
			if (!(connection is KC))
			{
				return;
			}
			foreach (string certificate in ((KC) connection).cw())
			{
				transport.sT(certificate);
			}
			transport.sT("SSLIncludeCertChain=true");
			transport.sB(CaCertificateValidator.J(connection));
		}
		public void n(bool useSsl)
		{
			if (useSsl)
			{
				// replace tcp with ssl client
				transport = new SshTunnel();
				transport.sl(host);
				transport.sy(port);
			}
		}
		/// <summary>
		/// This and the following SshTunnel-only setters do nothing unless n(true) has replaced the
		/// transport.
		/// </summary>
		public void f(string value)
		{
			if (transport is SshTunnel)
			{
				((SshTunnel) transport).S(value);
			}
		}
		public void S(int value)
		{
			if (transport is SshTunnel)
			{
				((SshTunnel) transport).O(value);
			}
		}
		public void H(string value)
		{
			if (transport is SshTunnel)
			{
				((SshTunnel) transport).f(value);
			}
		}
		public void t(string value)
		{
			if (transport is SshTunnel)
			{
				((SshTunnel) transport).R(value);
			}
		}
		public void C(string value)
		{
			if (transport is SshTunnel)
			{
				((SshTunnel) transport).C(value);
			}
		}
		public string e(string setting)
		{
			string v = transport.sT(setting);
			return v;
		}
		public void d(int value)
		{
			transport.sD(value);
		}
		public void S(int storeType, string store, string password, string subject)
		{
			transport.DX(storeType, store, password, subject);
		}
		public void x(int storeType, string store, string password, string subject)
		{
			if (transport is SshTunnel)
			{
				((SshTunnel) transport).e(storeType, store, password, subject);
			}
		}
		public void i(string value)
		{
			if (transport is SshTunnel)
			{
				((SshTunnel) transport).H(value);
			}
		}
		public void b(string certificate)
		{
			transport.sm(certificate);
		}
		public void O(int protocols)
		{
			transport.sT("SSLEnabledProtocols=" + protocols);
		}
		/// <summary>
		/// The same ILogger goes to the transport and to the traffic logger, so both write through
		/// it.
		/// </summary>
		public void w(EvdeFen.Sql.ILogger value)
		{
			transport.sj(value);
			if (logger != null)
			{
				logger.sW(value);
			}
		}
		/// <summary>
		/// The connection id is given to both the transport and the traffic logger, which use it to
		/// name their log module.
		/// </summary>
		public void z(string connectionId)
		{
			transport.sE(connectionId);
			if (logger != null)
			{
				logger.sc(connectionId);
			}
		}
		/// <summary>
		/// A receiver that is itself a ITrafficLogger becomes the logger and gets data directly. Any other
		/// receiver is wrapped so that incoming data is logged before it is delivered.
		/// </summary>
		public void Ym(IDataReceiver receiver)
		{
			if (receiver is ITrafficLogger)
			{
				logger = (ITrafficLogger) receiver;
				transport.sA(receiver);
				return;
			}
			// The wrapper captures the current logger reference, so replacing the logger later
			// does not change a wrapper already installed.
			transport.sA(new LoggingDataReceiver(receiver, logger));
		}
		public void YY(byte[] data)
		{
			// A null array is not logged but is still passed to the transport.
			if (logger != null && data != null)
			{
				logger.jk(data, 0, data.Length);
			}
			transport.sg(data);
		}
		public void Yq(string value)
		{
			transport.sN(value);
		}
		public void Yj(string value)
		{
			transport.sh(value);
		}
		public void YV(int value)
		{
			transport.sk(value);
		}
		public void Yn(string value)
		{
			transport.sX(value);
		}
		public void Yg(string value)
		{
			transport.sI(value);
		}
		public void Yl(int value)
		{
			transport.ss(value);
		}
		public bool M()
		{
			bool v = transport.sZ();
			return v;
		}
		public void Yf(bool value)
		{
			try
			{
				transport.sp(value);
			}
			catch (XZA e)
			{
				string msg = Wr.dr(e);
				// Example: with host db and port 3306, a message lacking db:3306 is rethrown as
				// Unable to connect to db:3306: followed by the original text, with the caught
				// exception as inner.
				if (msg.Contains(host + ":" + port))
				{
					// the message already names the endpoint, rethrow error
					throw;
				}
				else
				{
					msg = "Unable to connect to " + host + ":" + port + ": " + msg;
					throw new XZA(msg, e);
				}
			}
		}
		public void R()
		{
			transport.pT();
		}
		public int d()
		{
			int v = transport.pV();
			return v;
		}
		public void Yp(string value)
		{
			transport.sl(value);
		}
		public void YS(int value)
		{
			transport.sy(value);
		}
		public void a()
		{
			transport.pj();
		}
		public void L()
		{
			transport.pF();
		}
		/// <summary>
		/// Disconnect handlers can be attached only to the plain SocketTransport transport.
		/// </summary>
		public void Yr(OM handler)
		{
			if (transport is SocketTransport)
			{
				((SocketTransport) transport).C(handler);
			}
		}
		public YS P()
		{
			YS v = transport.pg();
			return v;
		}
	}
}
