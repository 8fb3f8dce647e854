/*
 * Owns one connection to a Redis node. It configures the connection wrapper from the settings
 * (SSH, firewall, SSL), opens it, sends authentication and database selection, and then sends
 * query groups over it. Initialize must run before Execute, because Execute needs the open
 * connection and the ResponseParser that CreateConnection attaches as stream filter. Execute
 * queues a ReadBuffer with that parser, writes the group in rounds until the group reports nothing
 * more, and returns the buffer for reading replies. LoadClusterSlots turns a CLUSTER SLOTS reply
 * into slot ranges with primary and replica addresses.
 */
using System;
using System.Threading;

using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	internal sealed class RedisConnection
	{
		private int port;

		private string host;

		private int retryCount;

		private string clientName;

		private ILogger logger;

		private ConnectionWrapper connection;

		private RedisClusterSession session;

		private ResponseParser responseParser;

		private ConnectionSettings2 settings;

		private IDataConnection dataConnection;

		/// <summary>
		/// Shared by all instances and incremented atomically by each constructor; nothing here
		/// decreases it.
		/// </summary>
		private static int instanceCount;

		public RedisConnection(string host, int port, ConnectionSettings2 settings, ILogger logger, RedisClusterSession session)
			: this(host, port, null, settings, logger, session)
		{
		}

		/// <summary>
		/// clientName may be null. It is passed to session.DescribeNode in verbose logging, and
		/// SetClientName can replace it later.
		/// </summary>
		public RedisConnection(string host, int port, string clientName, ConnectionSettings2 settings, ILogger logger, RedisClusterSession session)
		{
			this.host = host;
			this.port = port;
			this.session = session;
			this.settings = settings;
			this.logger = logger;
			this.clientName = clientName;
			Interlocked.Increment(ref instanceCount);
		}

		/// <summary>
		/// Order matters: CreateConnection sets connection and responseParser, and only then does
		/// Authenticate build a runner on this instance.
		/// </summary>
		public void Initialize()
		{
			CreateConnection();
			Authenticate();
		}

		/// <summary>
		/// Leaves connection null, so a later Execute fails until Initialize runs again.
		/// </summary>
		public void Disconnect()
		{
			connection.Shutdown();
			connection = null;
		}

		public int GetRetryCount()
		{
			return retryCount;
		}

		public string GetClientName()
		{
			return clientName;
		}

		public ConnectionSettings2 GetSettings()
		{
			return settings;
		}

		/// <summary>
		/// Sends CLUSTER SLOTS through the session's main node rather than through this instance,
		/// then reads each reply entry by position. Element 0 goes to SlotStart, 1 to SlotEnd, 2 to
		/// the primary host, port and node id, and every later element to the replica lists. An
		/// address with fewer than three parts is skipped, but its node is still added.
		/// </summary>
		public ItemList<ClusterNodeInfo> LoadClusterSlots()
		{
			QueryRunner runner = new QueryRunner(new ProtocolCommand(-1L, "CLUSTER SLOTS", settings), session.GetMainNode());
			ReadBuffer buffer = runner.CreateQueryContext();
			ItemList<object> slots = runner.ParseCommands(buffer);
			ItemList<ClusterNodeInfo> nodes = new ItemList<ClusterNodeInfo>();
			for (int i = 0; i < slots.kC(); i++)
			{
				ClusterNodeInfo node = new ClusterNodeInfo();
				ItemList<object> entry = (ItemList<object>)slots.jj(i);
				for (int p = 0; p < entry.kC(); p++)
				{
					ItemList<object> address;
					if (p == 0)
					{
						node.SlotStart = ConnectionStringParser.x(entry.jj(p).ToString(), (short)0);
					}
					else if (p == 1)
					{
						node.SlotEnd = ConnectionStringParser.x(entry.jj(p).ToString(), (short)0);
					}
					else if (p == 2)
					{
						address = (ItemList<object>)entry.jj(p);
						if (address.kC() >= 3)
						{
							node.Host = (string)address.jj(0);
							node.Port = ConnectionStringParser.G((string)address.jj(1), 6379);
							node.NodeId = (string)address.jj(2);
						}
					}
					else
					{
						// The replica lists are created only when a replica element exists, so a
						// node without replicas keeps them null.
						if (node.ReplicaHosts == null)
						{
							node.ReplicaHosts = new ItemList<string>();
						}
						if (node.ReplicaIds == null)
						{
							node.ReplicaIds = new ItemList<string>();
						}
						if (node.ReplicaPorts == null)
						{
							node.ReplicaPorts = new ItemList<int>();
						}
						address = (ItemList<object>)entry.jj(p);
						if (address.kC() >= 3)
						{
							node.ReplicaHosts.Add((string)address.jj(0));
							node.ReplicaPorts.Add(ConnectionStringParser.G((string)address.jj(1), 6379));
							node.ReplicaIds.Add((string)address.jj(2));
						}
					}
				}
				nodes.Add(node);
			}
			return nodes;
		}

		/// <summary>
		/// The buffer is queued with responseParser before any byte is sent, so it is already in
		/// the parser's queue when replies can arrive. The method returns without reading any
		/// reply.
		/// </summary>
		public ReadBuffer Execute(QueryGroup group)
		{
			QueryLogger sent = new QueryLogger();
			ReadBuffer buffer = new ReadBuffer(group);
			responseParser.Enqueue(buffer);
			try
			{
				bool more;
				do
				{
					// Checked on every round, so a connection that drops between rounds stops the
					// loop.
					if (connection == null || !connection.IsReady())
					{
						throw new ConnectionNotReadyException("Connection", "The connection is not opened.");
					}
					PacketWriter writer = new RespBuffer();
					// Each round gets a fresh writer, and WriteTo returns true while the group
					// still has bytes to send.
					more = group.WriteTo(writer);
					byte[] bytes = writer.XU();
					connection.SendBytes(bytes);
					sent.Oj(ConnectionStringParser.RD(bytes));
				}
				while (more);
			}
			catch (Exception ex)
			{
				// Every failure, including the not-ready check above, is logged at level 4 and
				// rethrown as RedisCommandException with the original as inner exception.
				WriteLog(ConnectionStringParser.Rb(ex), " RedisConnection", 4);
				throw new RedisCommandException("CoreException", ConnectionStringParser.Rb(ex), ex);
			}
			// Runs only after a successful send. At verbosity 3 or more it logs the commands in
			// chunks: WriteTo(log, position) returns where to resume, and log.G(0) is called
			// between chunks.
			if (settings.Verbosity >= 3)
			{
				object position = null;
				QueryLogger log = new QueryLogger();
				do
				{
					position = group.WriteTo(log, position);
					WriteLog(log.ToString(), "Redis Command[" + session.DescribeNode(clientName) + "]: Commands: ", 4);
					log.G(0);
				}
				while (position != null);
			}
			return buffer;
		}

		public void SetClientName(string name)
		{
			clientName = name;
		}

		/// <summary>
		/// Queues AUTH with user and password when the scheme is ACL, or with the password alone
		/// when it is PASSWORD. Outside cluster mode, when EnableSelect is set, it also queues
		/// SELECT. Both are sent together and their replies are read in the order they were added,
		/// so the AUTH status is read before the SELECT status. A status that does not match ok
		/// throws RedisCommandException.
		/// </summary>
		private void Authenticate()
		{
			bool authenticate = false;
			bool selectDatabase = false;
			QueryRunner runner = new QueryRunner(-1L, this);
			if (ConnectionStringParser.Yr("PASSWORD", settings.AuthScheme) || ConnectionStringParser.Yr("ACL", settings.AuthScheme))
			{
				if (ConnectionStringParser.Yr("ACL", settings.AuthScheme))
				{
					runner.AddCommand(RedisCommand.CommandKind.Auth, new string[] { settings.User, settings.Password });
				}
				else
				{
					runner.AddCommand(RedisCommand.CommandKind.Auth, new string[] { settings.Password });
				}
				authenticate = true;
			}
			if (!settings.EnableCluster && settings.EnableSelect)
			{
				selectDatabase = true;
				// SELECT is never sent in cluster mode, so LogicalDatabase has no effect there.
				runner.AddCommand(RedisCommand.CommandKind.Select, new string[] { string.Concat(settings.LogicalDatabase) });
			}
			if (authenticate || selectDatabase)
			{
				ReadBuffer reply = runner.CreateQueryContext();
				string status;
				if (authenticate)
				{
					status = ReplyParser.ParseSimpleString(reply.ReadLine());
					if (!ConnectionStringParser.Yr("ok", status))
					{
						throw new RedisCommandException("CoreException", "Login to Redis failed. " + status);
					}
				}
				if (selectDatabase)
				{
					status = ReplyParser.ParseSimpleString(reply.ReadLine());
					if (!ConnectionStringParser.Yr("ok", status))
					{
						throw new RedisCommandException("CoreException", "Change Database failed. " + status);
					}
				}
			}
		}

		/// <summary>
		/// Nothing is logged when no logger was supplied.
		/// </summary>
		private void WriteLog(string message, string category, int level)
		{
			if (logger != null)
			{
				logger.Log(level, category, message);
			}
		}

		public void SetDataConnection(IDataConnection value)
		{
			dataConnection = value;
		}

		/// <summary>
		/// Configures the wrapper in a fixed order (SSH, data connection, firewall, SSL mode) and
		/// opens it only if it is not already ready. SetDataConnection therefore has to be called
		/// before Initialize to be applied.
		/// </summary>
		private void CreateConnection()
		{
			connection = new ConnectionWrapper(host, port);
			connection.SetEventListener(session);
			if (settings.UseSsh)
			{
				connection.UseTcpSocket(true);
				connection.SetLogFile(settings.SshServer);
				connection.SetIntOption(settings.SshPort);
				connection.SetStringOption(settings.SshUser);
				if (ConnectionStringParser.yt(settings.SshAuthMode) || ConnectionStringParser.Yr("Password", settings.SshAuthMode))
				{
					connection.SetLogPrefix(settings.SshPassword);
				}
				connection.SetDescription(settings.SshServerFingerPrint);
				if (settings.Verbosity >= 5)
				{
					connection.EnableSshPacketLogging();
				}
				if (!ConnectionStringParser.yt(settings.SshClientCert) && ConnectionStringParser.Yr("Public_Key", settings.SshAuthMode))
				{
					connection.SetTcpProxy(settings.SshClientCertType, settings.SshClientCert, settings.SshClientCertPassword, settings.SshClientCertSubject);
				}
				if (!ConnectionStringParser.yt(settings.SshAuthMode))
				{
					connection.SetFilter(settings.SshAuthMode);
				}
			}
			if (dataConnection != null)
			{
				connection.ApplyConnectionSettings(dataConnection);
			}
			if (!ConnectionStringParser.yt(settings.FirewallServer))
			{
				connection.ClearOption(settings.FirewallServer);
				connection.SetMaxLineLength(settings.FirewallPort);
				if (!ConnectionStringParser.yt(settings.FirewallUser))
				{
					connection.SetCipherList(settings.FirewallUser);
					connection.SetProtocolVersion(settings.FirewallPassword);
				}
				string firewallType = settings.FirewallType;
				// Maps the firewall types none, tunnel, socks4 and socks5 to 0 through 3, in that
				// order. Any other type leaves the value unset.
				if (StringHelper.c(firewallType, "none"))
				{
					connection.SetTimeoutMs(0);
				}
				else if (StringHelper.c(firewallType, "tunnel"))
				{
					connection.SetTimeoutMs(1);
				}
				else if (StringHelper.c(firewallType, "socks4"))
				{
					connection.SetTimeoutMs(2);
				}
				else if (StringHelper.c(firewallType, "socks5"))
				{
					connection.SetTimeoutMs(3);
				}
			}
			if (!settings.UseSsh)
			{
				connection.GetSetting("ReduceMemoryAllocation=true");
			}
			// With SSL the wrapper gets EXPLICIT plus the optional client and server certificates;
			// without SSL it gets NONE.
			if (settings.UseSsl)
			{
				if (!ConnectionStringParser.yt(settings.SslClientCert))
				{
					connection.SetProxy(settings.SslClientCertType, settings.SslClientCert, settings.SslClientCertPassword, settings.SslClientCertSubject);
				}
				connection.SetServerCertificate(settings.SslServerCert);
				connection.SetOption("EXPLICIT");
				if (settings.Verbosity >= 5)
				{
					connection.EnableSslPacketLogging();
				}
			}
			else
			{
				connection.SetOption("NONE");
			}
			// An SSH connection is opened with Connect and an SSL one with Reset; with neither, no
			// call is made here. If the wrapper is still not ready afterwards,
			// RedisCommandException is thrown before any parser is attached.
			if (!connection.IsReady())
			{
				connection.SetLogger(logger);
				connection.SetBlocking(true);
				if (settings.UseSsh)
				{
					connection.Connect();
				}
				if (settings.UseSsl)
				{
					connection.Reset();
				}
				if (!connection.IsReady())
				{
					throw new RedisCommandException("Connection", "The connection is not opened.");
				}
				// Each opened connection gets its own parser built from the settings, which
				// Execute needs in order to queue read buffers.
				responseParser = new ResponseParser(settings);
				connection.SetStreamFilter(responseParser);
			}
		}
	}
}
