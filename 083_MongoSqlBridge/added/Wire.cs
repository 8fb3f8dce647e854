using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>Names and headers of the wire protocol.</summary>
	internal static class MessageFactory {
		/// <summary>The admin database.</summary>
		public static readonly string V = "admin";
		/// <summary>The command collection.</summary>
		public static readonly string u = "$cmd";
		public static readonly string CommandCollection = "$cmd";
		/// <summary>The fields of a count reply.</summary>
		public static readonly string[] dpc = { "ok", "n", "errmsg" };

		/// <summary>Reads the 16-byte message header at the offset.</summary>
		public static ResponseHeader S(byte[] data, int offset) {
			return new ResponseHeader(BitConverter.ToInt32(data, offset), BitConverter.ToInt32(data, offset + 4), BitConverter.ToInt32(data, offset + 8), BitConverter.ToInt32(data, offset + 12));
		}
	}

	/// <summary>The header of a message: its length, request id, the id it answers and its op code.</summary>
	internal sealed class ResponseHeader {
		private readonly int length;
		private readonly int requestId;
		private readonly int responseTo;
		private readonly int opCode;

		public ResponseHeader(int length, int requestId, int responseTo, int opCode) {
			this.length = length;
			this.requestId = requestId;
			this.responseTo = responseTo;
			this.opCode = opCode;
		}

		/// <summary>The request this message answers.</summary>
		public int O() {
			return responseTo;
		}

		public int GetResponseTo() {
			return responseTo;
		}

		/// <summary>The message length.</summary>
		public int v() {
			return length;
		}

		public int GetRequestId() {
			return requestId;
		}

		public int GetOpCode() {
			return opCode;
		}
	}

	/// <summary>The header of a reply read from its stream: the message header and, for a legacy reply, its cursor.</summary>
	internal sealed class ReplyHeader {
		private readonly ResponseHeader header;
		private readonly long cursorId;

		private ReplyHeader(ResponseHeader header, long cursorId) {
			this.header = header;
			this.cursorId = cursorId;
		}

		/// <summary>Reads the header (and for OP_REPLY its flags, cursor, start and count; for OP_MSG its flags and section kind).</summary>
		public static ReplyHeader r(ReplyStream stream) {
			byte[] bytes = new byte[16];
			stream.ReadFully(bytes);
			ResponseHeader header = MessageFactory.S(bytes, 0);
			long cursorId = 0;
			if (header.GetOpCode() == 1) {
				byte[] reply = new byte[20];
				stream.ReadFully(reply);
				cursorId = BitConverter.ToInt64(reply, 4);
			} else if (header.GetOpCode() == 2013) {
				stream.ReadFully(new byte[5]);
			} else {
				throw new NotFoundException("readHeader", "The reply has the op code " + header.GetOpCode() + ", which is not a reply.");
			}
			return new ReplyHeader(header, cursorId);
		}

		public static ReplyHeader Read(ReplyStream stream) {
			return r(stream);
		}

		public ResponseHeader I() {
			return header;
		}

		public ResponseHeader GetMessageHeader() {
			return header;
		}

		/// <summary>The cursor of a legacy reply (0 when none).</summary>
		public long uV() {
			return cursorId;
		}
	}

	/// <summary>
	/// The bytes of one reply as they arrive: the receiver writes them (Write), the reader takes them (Read)
	/// and waits, up to the timeout (A, in milliseconds), while the channel is open. C is the lock, q the
	/// reply's length, x the count written, O the position of the last byte read.
	/// </summary>
	internal abstract class ReplyStream {
		/// <summary>How long a read waits for bytes, in milliseconds (0: no limit).</summary>
		public static int A = 60000;

		protected internal readonly object C = new object();
		protected internal readonly IChannel v;
		protected internal int q;
		protected internal int x;
		protected internal int O = -1;

		protected ReplyStream(IChannel channel) {
			v = channel;
		}

		/// <summary>A stream for a reply: buffered over the channel (1), or in chunks.</summary>
		public static ReplyStream r(int kind, Connection connection) {
			if (kind == 1) {
				return new BufferedResponseStream((IChannel)connection);
			}
			return new ChunkBufferStream();
		}

		/// <summary>Wakes the readers waiting on the lock.</summary>
		public static void r(object lockObject) {
			Monitor.PulseAll(lockObject);
		}

		/// <summary>Waits on the lock for the time given.</summary>
		public static void U(object lockObject, int milliseconds) {
			Monitor.Wait(lockObject, milliseconds);
		}

		public abstract int Write(byte[] buffer, int offset, int length);

		public abstract int Read(byte[] buffer);

		public int uJ(byte[] buffer) {
			return Read(buffer);
		}

		/// <summary>Reads exactly the buffer's length.</summary>
		public virtual void ReadFully(byte[] buffer) {
			int done = 0;
			byte[] chunk = new byte[buffer.Length];
			while (done < buffer.Length) {
				int count = Read(chunk);
				if (count <= 0) {
					throw new NotFoundException("readHeader", "The reply ended early.");
				}
				Array.Copy(chunk, 0, buffer, done, Math.Min(count, buffer.Length - done));
				done += count;
			}
		}

		public virtual void Flush(byte[] buffer) {
		}

		/// <summary>Sets the reply's length.</summary>
		public void l(int length) {
			q = length;
		}

		/// <summary>Whether every byte of the reply was read.</summary>
		public bool IsComplete() {
			return O + 1 >= q;
		}

		public bool G() {
			return IsComplete();
		}

		public int GetPosition() {
			return O;
		}

		public void SetPosition(int position) {
			O = position;
		}
	}

	/// <summary>The receiver of the bytes a transport reads.</summary>
	internal abstract class ResponseDispatcherBase {
	}

	/// <summary>The part's names for the dispatcher's requests.</summary>
	internal static class ResponseDispatcherExtensions {
		public static void c(this ResponseDispatcher dispatcher, int requestId, ReplyStream stream) {
			dispatcher.RegisterRequest(requestId, stream);
		}

		public static void m(this ResponseDispatcher dispatcher, int requestId) {
			dispatcher.UnregisterRequest(requestId);
		}

		public static void Remove(this ResponseDispatcher dispatcher, int requestId) {
			dispatcher.UnregisterRequest(requestId);
		}
	}

	/// <summary>Bytes kept until the rest arrives.</summary>
	internal sealed class ByteBuffer {
		private readonly MemoryStream bytes = new MemoryStream();

		public void n(byte[] data, int offset, int length) {
			bytes.Write(data, offset, length);
		}

		public int W() {
			return (int)bytes.Length;
		}

		public byte[] I() {
			return bytes.ToArray();
		}

		public void t() {
			bytes.SetLength(0);
		}
	}

	/// <summary>The engine's KeyValueMap under the part's names.</summary>
	internal sealed class StreamMap<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void r(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue t(TKey key) {
			return Get(key);
		}

		public void k(TKey key) {
			Remove(key);
		}
	}

	/// <summary>The documents of a legacy reply, one after another, with the reply's cursor.</summary>
	internal sealed class DocumentStream {
		private readonly long cursorId;
		private readonly DocumentListReader reader = new DocumentListReader(null);
		private int position = -1;

		public DocumentStream(long cursorId) {
			this.cursorId = cursorId;
		}

		public void P(byte[] data, int offset, int length) {
			reader.Write(data, offset, length);
		}

		/// <summary>Moves to the next document.</summary>
		public bool q() {
			if (position + 1 < reader.GetDocuments().Size()) {
				position++;
				return true;
			}
			return false;
		}

		/// <summary>Whether the server has no more documents for the cursor.</summary>
		public bool m() {
			return cursorId == 0;
		}

		public ResponseElement h() {
			return reader.GetDocuments().Get(position);
		}

		public long k() {
			return cursorId;
		}
	}

	/// <summary>A channel that can say whether it is open.</summary>
	internal interface IChannel {
		bool uK();
	}

	/// <summary>A connection to the server as the part's readers and commands use it.</summary>
	internal abstract class Connection {
		public abstract CommandContext GetContext();

		public CommandContext y() {
			return GetContext();
		}

		/// <summary>The dispatcher of the replies.</summary>
		public abstract ResponseDispatcher x();

		public ResponseDispatcher GetPendingReplies() {
			return x();
		}

		/// <summary>The next request id.</summary>
		public abstract int n();

		/// <summary>Sends a message.</summary>
		public abstract void F(byte[] message);

		/// <summary>Makes the database ready for use (signs in to it when needed).</summary>
		public abstract void a(string database);

		/// <summary>Logs a message.</summary>
		public abstract void YE(string message, int level);
	}

	/// <summary>The connection of MongoConnection, answered by its own methods.</summary>
	internal abstract class MongoConnectionBase : Connection, IChannel {
		private MongoConnection Self {
			get { return (MongoConnection)this; }
		}

		public override CommandContext GetContext() {
			return Self.GetSettings();
		}

		public override ResponseDispatcher x() {
			return Self.GetStateTracker();
		}

		public override int n() {
			return Self.NextRequestId();
		}

		public override void F(byte[] message) {
			Self.Send(message);
		}

		public override void a(string database) {
			Self.Authenticate(database);
		}

		public override void YE(string message, int level) {
			Self.Log(message, level);
		}

		public bool uK() {
			return Self.IsOpen();
		}
	}

	/// <summary>How a pooled connection is asked for.</summary>
	internal enum ConnectionMode {
		Default,
		Primary
	}

	/// <summary>A registered connection: its data connection, settings and open server connection.</summary>
	internal sealed class PooledConnection {
		internal IDataConnection DataConnection;
		internal MongoConnection Connection;
		/// <summary>The settings read from the data connection.</summary>
		internal CommandContext R;
	}

	/// <summary>
	/// The server connections, shared by every data-access layer of a connection (keyed by its
	/// "_userconnection" property): opened on first use, closed when the key is removed.
	/// </summary>
	internal class ConnectionPool {
		private static readonly Dictionary<string, PooledConnection> entries = new Dictionary<string, PooledConnection>();

		/// <summary>Registers the data connection under the key.</summary>
		public void G(string key, IDataConnection dataConnection) {
			lock (entries) {
				PooledConnection entry;
				if (!entries.TryGetValue(key ?? "", out entry)) {
					entry = new PooledConnection();
					entries[key ?? ""] = entry;
				}
				entry.DataConnection = dataConnection;
			}
		}

		/// <summary>The open server connection of the key.</summary>
		public MongoConnection G(string key) {
			return G(key, ConnectionMode.Default, null);
		}

		public MongoConnection G(string key, ConnectionMode mode, ILogger logger) {
			PooledConnection entry = I(key);
			if (entry == null) {
				throw new NotFoundException("getConnection", "The connection is not registered.");
			}
			lock (entry) {
				if (entry.Connection == null || !entry.Connection.IsOpen()) {
					if (entry.R == null) {
						entry.R = CommandContext.d(entry.DataConnection);
						entry.R.W();
					}
					MongoConnection connection = new MongoConnection(entry.DataConnection, logger ?? entry.DataConnection.GetLogger(), entry.R, key);
					connection.Open();
					entry.Connection = connection;
				}
				return entry.Connection;
			}
		}

		public PooledConnection I(string key) {
			lock (entries) {
				PooledConnection entry;
				return entries.TryGetValue(key ?? "", out entry) ? entry : null;
			}
		}

		/// <summary>Closes the key's server connection and forgets the key.</summary>
		public void c(string key) {
			PooledConnection entry;
			lock (entries) {
				if (!entries.TryGetValue(key ?? "", out entry)) {
					return;
				}
				entries.Remove(key ?? "");
			}
			if (entry.Connection != null) {
				entry.Connection.Close();
			}
		}
	}

	/// <summary>A server version, compared part by part.</summary>
	internal sealed class ServerFeature : IComparable<ServerFeature> {
		/// <summary>Cursors from commands (find, aggregate): 3.2.</summary>
		public static readonly ServerFeature CommandCursors = new ServerFeature("3.2");
		/// <summary>OP_MSG and "$db": 3.6.</summary>
		public static readonly ServerFeature OpMsg = new ServerFeature("3.6");
		public static readonly ServerFeature t = OpMsg;
		/// <summary>Aggregations (sent with "cursor") answer with a cursor: 3.2.</summary>
		public static readonly ServerFeature r = CommandCursors;
		/// <summary>Views: 3.4.</summary>
		public static readonly ServerFeature g = new ServerFeature("3.4");
		/// <summary>listCollections with nameOnly: 4.0.</summary>
		public static readonly ServerFeature m = new ServerFeature("4.0");

		private readonly int[] parts;

		public ServerFeature(string version) {
			string[] texts = (version ?? "0").Split('.', '-');
			List<int> numbers = new List<int>();
			foreach (string text in texts) {
				int number;
				if (!int.TryParse(text, out number)) {
					break;
				}
				numbers.Add(number);
			}
			parts = numbers.ToArray();
		}

		/// <summary>The major version.</summary>
		public int dqg {
			get { return parts.Length > 0 ? parts[0] : 0; }
		}

		public int CompareTo(ServerFeature other) {
			for (int i = 0; i < Math.Max(parts.Length, other.parts.Length); i++) {
				int a = i < parts.Length ? parts[i] : 0;
				int b = i < other.parts.Length ? other.parts[i] : 0;
				if (a != b) {
					return a < b ? -1 : 1;
				}
			}
			return 0;
		}

		public int ug(ServerFeature other) {
			return CompareTo(other);
		}

		public override string ToString() {
			return string.Join(".", Array.ConvertAll(parts, p => p.ToString()));
		}
	}

	/// <summary>The kind of server.</summary>
	internal enum ServerFlavor {
		/// <summary>A MongoDB server.</summary>
		a,
		/// <summary>A server that answers findAndModify for updates.</summary>
		d
	}

	/// <summary>Signs in to a database.</summary>
	internal abstract class Authenticator {
		/// <summary>The authenticator of the mechanism.</summary>
		public static Authenticator d(MongoConnection connection, string mechanism) {
			return new RefusingAuthenticator(mechanism);
		}

		/// <summary>Signs in to the database; false (with the reason in errors) when it fails.</summary>
		public abstract bool YR(string database, ScriptWriter errors);

		/// <summary>
		/// The sign-in mechanisms (SCRAM, MONGODB-CR, X509, GSSAPI, PLAIN) are in no part; a sign-in is
		/// refused with its reason.
		/// </summary>
		private sealed class RefusingAuthenticator : Authenticator {
			private readonly string mechanism;

			public RefusingAuthenticator(string mechanism) {
				this.mechanism = mechanism;
			}

			public override bool YR(string database, ScriptWriter errors) {
				errors.gZ("the authentication mechanism '" + (mechanism ?? "") + "' is not available in this build");
				return false;
			}
		}
	}

	/// <summary>The offset a page read starts at.</summary>
	internal static class PageHelper {
		public static int t(Connection connection, CommandContext context, string collection, string table) {
			return 0;
		}
	}

	/// <summary>
	/// The TCP transport to the server: connects (with TLS when asked), sends messages and hands the bytes it
	/// receives to the dispatcher. SSH tunnels, proxies and client certificates are refused: no SSH client,
	/// proxy client or certificate store is in this build.
	/// </summary>
	internal sealed class ConnectionOptionsBuilder {
		private readonly string host;
		private readonly int port;
		private bool useSsh;
		private bool useSsl;
		private string sslServerCert;
		private string firewallServer;
		private string sshAuthMode;
		private string sslClientCert;
		private string sshClientCert;
		private int timeoutSeconds;
		private ILogger logger;
		private string connectionId;
		private ResponseDispatcher dispatcher;
		private TcpClient client;
		private Stream stream;
		private Thread receiver;

		public ConnectionOptionsBuilder(string host, int port) {
			this.host = host;
			this.port = port;
		}

		/// <summary>Whether to tunnel over SSH.</summary>
		public void k(bool value) {
			useSsh = value;
		}

		public void W(string sshServer) {
		}

		public void d(int sshPort) {
		}

		public void v(string sshUser) {
		}

		public void b(string sshPassword) {
		}

		public void F(string sshServerFingerprint) {
		}

		public void uM() {
		}

		public void Xg(string certType, string cert, string certPassword, string certSubject) {
			sshClientCert = cert;
		}

		public void G(string authMode) {
			sshAuthMode = authMode;
		}

		public void t(IDataConnection connection) {
		}

		/// <summary>A transport setting.</summary>
		public void n(string setting) {
		}

		public void c(bool value) {
		}

		/// <summary>The timeout, in seconds.</summary>
		public void l(int seconds) {
			timeoutSeconds = seconds;
			ReplyStream.A = seconds > 0 ? seconds * 1000 : 0;
		}

		public void Xf(string certType, string cert, string certPassword, string certSubject) {
			sslClientCert = cert;
		}

		/// <summary>The server certificate to accept ("*": any).</summary>
		public void I(string serverCert) {
			sslServerCert = serverCert;
		}

		/// <summary>How TLS starts: "EXPLICIT" (at connect) or "NONE".</summary>
		public void m(string mode) {
			useSsl = StringHelper.lH("EXPLICIT", mode);
		}

		public void uC() {
		}

		public void x(string server) {
			firewallServer = server;
		}

		public void z(int firewallPort) {
		}

		public void kt(string firewallUser) {
		}

		public void kk(string firewallPassword) {
		}

		public void kW(int firewallType) {
		}

		public void S(string id) {
			connectionId = id;
		}

		public void q(ILogger value) {
			logger = value;
		}

		/// <summary>Whether connected.</summary>
		public bool uZ() {
			return client != null && client.Connected;
		}

		/// <summary>Connects (true) or disconnects (false).</summary>
		public void kR(bool connect) {
			if (!connect) {
				VR();
				return;
			}
			if (useSsh) {
				throw new NotSupportedException("SSH tunnels are not available in this build.");
			}
			if (!StringHelper.fg(firewallServer)) {
				throw new NotSupportedException("Connecting through a firewall or proxy is not available in this build.");
			}
			if (useSsl && !StringHelper.fg(sslClientCert)) {
				throw new NotSupportedException("SSL client certificates are not available in this build.");
			}
			TcpClient tcp = new TcpClient();
			if (timeoutSeconds > 0) {
				tcp.ReceiveTimeout = 0;
				tcp.SendTimeout = timeoutSeconds * 1000;
			}
			tcp.Connect(host, port);
			Stream network = tcp.GetStream();
			if (useSsl) {
				SslStream ssl = new SslStream(network, false, ValidateServerCertificate);
				ssl.AuthenticateAsClient(host);
				network = ssl;
			}
			client = tcp;
			stream = network;
			StartReceiver();
		}

		/// <summary>The SSH connection step of a retry.</summary>
		public void VX() {
		}

		/// <summary>The TLS step of a retry.</summary>
		public void Vo() {
		}

		/// <summary>The receiver of the replies.</summary>
		public void h(ResponseDispatcher value) {
			dispatcher = value;
		}

		/// <summary>Disconnects.</summary>
		public void VR() {
			TcpClient tcp = client;
			client = null;
			if (tcp != null) {
				tcp.Close();
			}
		}

		/// <summary>Sends the bytes.</summary>
		public void e(byte[] message) {
			stream.Write(message, 0, message.Length);
			stream.Flush();
		}

		private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) {
			if (errors == SslPolicyErrors.None || sslServerCert == "*") {
				return true;
			}
			return !StringHelper.fg(sslServerCert) && certificate != null && StringHelper.lq(sslServerCert, certificate.Subject);
		}

		private void StartReceiver() {
			Stream input = stream;
			TcpClient tcp = client;
			receiver = new Thread(() => {
				byte[] buffer = new byte[16384];
				try {
					int count;
					while ((count = input.Read(buffer, 0, buffer.Length)) > 0) {
						ResponseDispatcher target = dispatcher;
						if (target != null) {
							target.ReceiveData(buffer, 0, count);
						}
					}
				} catch (Exception ex) {
					if (logger != null && client != null) {
						logger.Log(1, "[Connection: " + connectionId + "]", "Receiving failed: " + ex.Message);
					}
				}
				tcp.Close();
			});
			receiver.IsBackground = true;
			receiver.Start();
		}
	}
}
