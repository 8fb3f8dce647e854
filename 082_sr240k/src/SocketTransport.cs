/*
 * Adapts a TcpClientSocket to the IByteTransport interface: SocketTransport turns setters into
 * socket calls or setting strings, sends bytes, and handles connection, certificate, data and
 * disconnect notifications through its OM members, mostly by logging. Incoming data goes to either
 * an IChunkListener or an IDataReceiver, and exceptions they throw are kept in lastError for pg
 * instead of propagating. LoggingDataReceiver and TrafficLogger log traffic in and out through an
 * ILogger, and VtY forwards ByteInput calls to a Vtt client.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography.X509Certificates;
namespace sr240k
{
	using Hashtable = System.Collections.Hashtable;
	internal sealed class LoggingDataReceiver : IDataReceiver
	{
		private IDataReceiver inner;
		private ITrafficLogger logger;
		public LoggingDataReceiver(IDataReceiver receiver, ITrafficLogger log)
		{
			inner = receiver;
			logger = log;
		}
		/// <summary>
		/// Logs the bytes first, then returns the inner receiver's result unchanged.
		/// </summary>
		public bool jg(byte[] data, int offset, int length)
		{
			logger.jh(data, offset, length);
			bool v = inner.jg(data, offset, length);
			return v;
		}
	}
	internal class VtY : ByteInput
	{
		private Vtt client;
		public override void sT()
		{
			client.C();
		}
		public override void sV()
		{
			client.i();
		}
		public override void II(int count)
		{
			client.g(count);
		}
		public override int sD()
		{
			int v = client.T();
			return v;
		}
		/// <summary>
		/// True when client.T(), the value sD also returns, is positive.
		/// </summary>
		public override bool Ih()
		{
			bool v = client.T() > 0;
			return v;
		}
		/// <summary>
		/// The array is local, so whatever client.C leaves in it is dropped.
		/// </summary>
		public override void Is(int count)
		{
			byte[] bts = new byte[count];
			client.C(bts, count);
		}
		public override int jF(byte[] buffer, int offset, int count)
		{
			int n = client.C(buffer, offset, count);
			return n;
		}
	}
	// logs the data that is sent and received
	internal sealed class TrafficLogger : ITrafficLogger
	{
		/// <summary>
		/// Nothing is logged until sW supplies an ILogger; the length goes out at level 3 and the
		/// bytes at level 5, under the module built from the id set by sc.
		/// </summary>
		public void jh(byte[] data, int offset, int length)
		{
			if (logger != null)
			{
				logger.Log(3, SocketLogModules.Fr.w(LOGMODULE), "DataIn, Length: " + length);
				logger.Log(5, SocketLogModules.Fr.w(LOGMODULE), data, 0, length);
			}
		}
		public void jk(byte[] data, int offset, int length)
		{
			if (logger != null)
			{
				logger.Log(3, SocketLogModules.Fb.w(LOGMODULE), "Send Begin - Length: " + length);
				logger.Log(5, SocketLogModules.Fb.w(LOGMODULE), data, offset, length);
			}
		}
		public void sW(EvdeFen.Sql.ILogger value)
		{
			logger = value;
		}
		public void sc(string value)
		{
			LOGMODULE = value;
		}
		private EvdeFen.Sql.ILogger logger = null;
		private string LOGMODULE = null;
	}
	internal sealed class SocketTransport : OM, IByteTransport
	{
		private string sslServerCert;
		private string serverName;
		private int bufferSize;
		private int mode;
		private IChunkListener dataListener;
		private IDataReceiver dataReceiver;
		private string logPrefix;
		private string connectionId;
		private OM disconnectHandler;
		/// <summary>
		/// Created in the constructor with this instance passed as its OM argument.
		/// </summary>
		private readonly TcpClientSocket socket;
		private YS lastError;
		private EvdeFen.Sql.ILogger logger = null;
		/// <summary>
		/// Default validator; sB replaces it, and F always ends by handing the accept flag to it.
		/// </summary>
		private qZ certValidator = sr240k.VD.acg;
		public SocketTransport(string host, int port)
		{
			socket = new TcpClientSocket(this);

			socket.f("MaxLineLength=65536");
			socket.f("InBufferSize=0x40000");
			// A colon in the host selects IPv6: ::1 gives UseIPv6=true, while db.local or a null
			// host gives false.
			if (host != null && host.IndexOf(":") > -1)
			{
				socket.f("UseIPv6=true");
			}
			else
			{
				socket.f("UseIPv6=false");
			}

			socket.f("SSLIncludeCertChain=1");
			socket.w(false);
			socket.R(host);
			socket.y(port);
			socket.v("NONE");
			bufferSize = 40960;
			mode = 0;
			logPrefix = "ClientPort";
		}
		public void C(OM handler)
		{
			disconnectHandler = handler;
		}
		public string sT(string setting)
		{
			string v = socket.f(setting);
			return v;
		}
		public void sV(bool value)
		{
			socket.w(value);
		}
		public void sD(int value)
		{
			// Zero leaves the socket's current value unchanged.
			if (value == 0)
			{
				return;
			}
			socket.S(value);
		}
		public void DX(int storeType, string store, string password, string subject)
		{
			socket.W(storeType, store, password, subject);
		}
		/// <summary>
		/// Applies a certificate in up to three ways: as a file when Wr.GG accepts the value, as
		/// encoded text otherwise, and as the SSLServerCACerts setting whenever the text from Wr.OF
		/// is non-empty. Failures in the first two are logged and rethrown as a plain Exception; a
		/// failure in the last is only logged.
		/// </summary>
		public void sm(string certificate)
		{
			sslServerCert = certificate;
			bool certIsFile = false;
			string cert = null;
			if (Wr.GG(certificate))
			{
				try
				{
					socket.g(certificate);
					certIsFile = true;
				}
				catch (Exception e)
				{
					if (logger != null)
					{
						logger.Log(4, SocketLogModules.FV.w(connectionId).x("SSLServerCert File"), Wr.dr(e));
					}
					throw new Exception("Set SSL server certificate failed: " + e);
				}
			}
			try
			{
				cert = Wr.OF(certificate, false);
			}
			catch (Exception e)
			{
				throw;
			}
			// Text with a -----BEGIN marker must have a -----END marker somewhere after it, or the
			// certificate is rejected before the encoded or CA setting is applied.
			if (!(Wr.ri(cert)))
			{
				int begin = cert.IndexOf("-----BEGIN");
				if (begin != -1)
				{
					int end = cert.IndexOf("-----END", begin + 5);
					if (end == -1)
					{
						throw new Exception("Invalid certificate, could not find trailer after -----BEGIN");
					}
				}
			}
			
			if (!(certIsFile) && cert != null && cert.Length > 0)
			{
				try
				{
					socket.i(9, cert, "", "*");
				}
				catch (Exception e)
				{
					if (logger != null)
					{
						logger.Log(4, SocketLogModules.FV.w(connectionId).x("SSLServerCert Encoded"), Wr.dr(e));
					}
					throw new Exception("Set SSL server certificate failed: " + e);
				}
			}
			try
			{
				if (cert != null && cert.Length > 0)
				{
					socket.f("SSLServerCACerts=" + cert);
				}
			}
			catch (Exception e)
			{
				if (logger != null)
				{
					logger.Log(4, SocketLogModules.FV.w(connectionId).x("SSLServerCACert"), Wr.dr(e));
				}
			}
		}
		public void sj(EvdeFen.Sql.ILogger value)
		{
			this.logger = value;
		}
		public void sB(qZ value)
		{
			certValidator = value;
		}
		public void sF(string value)
		{
			serverName = value;
		}
		public void sE(string value)
		{
			if (value != null)
			{
				connectionId = value;
				logPrefix = "[Connection: " + value + "]";
			}
		}
		public void sA(IChunkListener listener)
		{
			dataListener = listener;
		}
		public void sA(IDataReceiver receiver)
		{
			dataReceiver = receiver;
		}
		public void sg(byte[] data)
		{
			jo(data, 0, data.Length);
		}
		public void sN(string value)
		{
			socket.v(value);
		}
		public void so(int value)
		{
			socket.o(value);
		}
		public void sh(string value)
		{
			socket.U(value);
		}
		public void sk(int value)
		{
			socket.x(value);
		}
		public void sX(string value)
		{
			socket.q(value);
		}
		public void sI(string value)
		{
			socket.M(value);
		}
		public void ss(int value)
		{
			socket.A(value);
		}
		public bool sZ()
		{
			bool v = socket.r();
			return v;
		}
		public void sp(bool value)
		{
			socket.E(value);
		}
		public void pT()
		{
			socket.c();
		}
		public int pV()
		{
			int v = socket.q();
			return v;
		}
		public void pD()
		{
			socket.U();
		}
		public void pm()
		{
			// Monitor.PulseAll throws SynchronizationLockException unless the calling thread holds
			// the lock on socket.
			System.Threading.Monitor.PulseAll(socket);
		}
		public void sl(string host)
		{
			socket.R(host);
		}
		public void sy(int port)
		{
			socket.y(port);
		}
		public void pj()
		{
			socket.p();
		}
		public void pF()
		{
		}
		public int pB()
		{
			int v = socket.g();
			return v;
		}
		public void pE()
		{
			socket.Dispose();
		}
		public string pA()
		{
			string v = socket.w();
			return v;
		}
		public YS pg()
		{
			// Returns the last error kept by Vm; reading it does not clear it, and it stays null
			// until a handler fails.
			YS v = lastError;
			return v;
		}
		public void jo(byte[] data, int offset, int length)
		{
			// Null or empty input sends nothing and logs nothing.
			if (data == null || length == 0)
			{
				return;
			}
			socket.w(data, offset, length);
			if (logger != null)
			{
				logger.Log(3, SocketLogModules.Fb.w(connectionId), "Send End.");
			}
		}
		public void VD(int code, string description)
		{
			if (logger != null)
			{
				logger.Log(2, SocketLogModules.Fr.w(connectionId), "Connected (" + code + " - " + description + ")");
			}
		}
		/// <summary>
		/// accept is a one-element in-out flag. When the validator's g() is false and the
		/// certificate is not yet accepted, ServerCertificateCheck decides using serverName; if it
		/// throws, the error is logged and accept keeps its value. The details are then logged, and
		/// the validator's F always gets the final say.
		/// </summary>
		public void F(byte[] certEncoded, string subject, string issuer, string status, bool[] accept)
		{
			if (!certValidator.g() && !accept[0])
			{
				try
				{
					accept[0] = ServerCertificateCheck.r(serverName, Wr.GB(socket), logger, certEncoded, accept[0]);
				}
				catch (Exception e1)
				{
					if (logger != null)
					{
						logger.Log(0, SocketLogModules.FV.w(connectionId), qnL.O(e1));
					}
				}
			}
			if (logger != null)
			{
				logger.Log(2, SocketLogModules.FV.w(connectionId), "SSLServerAuthentication");
				logger.Log(3, SocketLogModules.FV.w(connectionId), "CertEncoded: ");
				logger.Log(3, SocketLogModules.FV.w(connectionId), certEncoded, 0, certEncoded.Length);
				logger.Log(3, SocketLogModules.FV.w(connectionId), "Subject: " + subject);
				logger.Log(3, SocketLogModules.FV.w(connectionId), "Issuer: " + issuer);
				logger.Log(3, SocketLogModules.FV.w(connectionId), "Status: " + status);
				logger.Log(3, SocketLogModules.FV.w(connectionId), "Accept: " + (accept[0] ? "true" : "false"));
			}
			certValidator.F(logger, certEncoded, socket, accept);
		}
		/// <summary>
		/// A non-null dataListener takes precedence: the receiver is called only when no listener
		/// is set, and it gets the length from socket.l() rather than data.Length. Either handler's
		/// exception is logged at level 0 and stored in lastError, a YS as is and anything else
		/// wrapped in a new YS; nothing is rethrown.
		/// </summary>
		public void Vm(byte[] data, bool complete)
		{
			if (data == null)
			{
				return;
			}
			int len = data.Length;
			if (dataReceiver != null)
			{
				len = socket.l();
			}
			if (dataListener != null)
			{
				try
				{
					dataListener.C(data);
				}
				catch (Exception e)
				{
					if (logger != null)
					{
						logger.Log(0, SocketLogModules.Fr.w(connectionId), VSc.i(e));
					}
					if (e is YS)
					{
						lastError = (YS) e;
					}
					else
					{
						lastError = new YS(null, Wr.dr(e), e);
					}
				}
			}
			else if (dataReceiver != null)
			{
				try
				{
					dataReceiver.jg(data, 0, socket.l());
				}
				catch (Exception e)
				{
					if (logger != null)
					{
						logger.Log(0, SocketLogModules.Fr.w(connectionId), VSc.i(e));
					}
					if (e is YS)
					{
						lastError = (YS) e;
					}
					else
					{
						lastError = new YS(null, Wr.dr(e), e);
					}
				}
			}
		}
		public void U(string status, int code, string description)
		{
			if (logger != null)
			{
				logger.Log(2, SocketLogModules.FV.w(connectionId), "ConnectionStatus: " + status + " (" + code + " - " + description + ")");
			}
		}
		/// <summary>
		/// The disconnect handler runs first and its exceptions are only logged, so the
		/// Disconnected entry is written either way.
		/// </summary>
		public void Vj(int code, string description)
		{
			try
			{
				if (disconnectHandler != null)
				{
					disconnectHandler.Vj(code, description);
				}
			}
			catch (Exception e)
			{
				if (logger != null)
				{
					logger.Log(0, SocketLogModules.FV.w(connectionId), VSc.i(e));
				}
			}
			if (logger != null)
			{
				logger.Log(2, SocketLogModules.FV.w(connectionId), "Disconnected (" + code + " - " + description + ")");
			}
		}
		public void VF(int code, string description)
		{
			if (logger != null)
			{
				logger.Log(0, SocketLogModules.FV.w(connectionId), "Socket Error (" + code + " - " + description + ")");
			}
		}
		public void F()
		{
		}
		public void c(string message)
		{
			if (logger != null)
			{
				logger.Log(3, SocketLogModules.FV.w(connectionId), "SSLStatus: " + message);
			}
		}
	}
}
