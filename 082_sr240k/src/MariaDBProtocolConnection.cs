/*
 * Runs one client session over the MySQL wire protocol, from collecting options through login to
 * the small queries that follow it. The constructors pick value converters and a transport option
 * from the supplied data connection. C then resets every option and builds the transport and
 * session, and b overrides options by name. Y connects by configuring and opening the transport,
 * running Handshake with its authentication plugins, sending session options, loading server
 * variables, deriving the packet size and time zone, and selecting the database. J sends a quit
 * packet and drops the session, while Q caches stored-routine parameter lists parsed from SHOW
 * CREATE output.
 */
using System;
using EvdeFen.Sql;

namespace sr240k
{
	/// <summary>
	/// Options stay in plain fields until Y runs, so every b call made between construction and Y
	/// takes effect. The session object created in C carries flags and server variables from one
	/// connect step to the next.
	/// </summary>
	internal class MariaDBProtocolConnection : VUc
	{
		private EvdeFen.Sql.IDataConnection connection;
		private SessionState session;
		private qZV server = new qZV();
		private qZV database = new qZV();
		private qZV user = new qZV();
		private qZV password = new qZV();
		private MariaDBTransport transport;
		private int port;
		private qZV charset = new qZV();
		private bool useSsl;
		private bool useSsh;
		private qZV firewallServer = new qZV();
		private qZV firewallUser = new qZV();
		private qZV firewallPassword = new qZV();
		/// <summary>
		/// Byte limit handed to the packet buffer at the end of Y; b derives it from a megabyte
		/// count and stores -1 for a negative count.
		/// </summary>
		private int maxBytesInFlight = MariaDBPacketBuffer.DefaultMaxBufferedBytes;
		private bool zeroDatesToNull;
		private bool replaceInvalidDatesWithNull;
		private bool convertDateTimeToGmt;
		private int maxPacketSize;
		private string sslClientCert;
		private string sslClientCertPassword;
		private string sslClientCertSubject;
		private int sslClientCertType;
		private string sslServerCert;
		private string sshClientCert;
		private string sshClientCertPassword;
		private string sshClientCertSubject;
		private string sshAuthMode;
		private int sshClientCertType;
		private int firewallPort;
		private int firewallType;
		private int timeout;
		/// <summary>
		/// The -1 default keeps net_write_timeout out of the batch that SetSessionOptions sends,
		/// since only positive values are written; waitTimeout below works the same way.
		/// </summary>
		private int netWriteTimeout = -1;
		private int waitTimeout = -1;
		private ConnectionLog logger;
		private int serverCharsetId;
		/// <summary>
		/// Per-connection cache used by Q and searched linearly; an entry is added only for a
		/// routine that no existing entry matches.
		/// </summary>
		private qIV<VUG> routineParameterCache;
		private bool userFlag = false;
		private qZV integratedUser = new qZV();
		private qZV domain = new qZV();
		private bool extraOption = false;
		/// <summary>
		/// Set in the constructor from the data connection; secondaryInfo stays null unless an rr
		/// instance is found there.
		/// </summary>
		private ValueConverter primaryInfo;
		private ValueConverter secondaryInfo;
		/// <summary>
		/// Null until ParseServerVersion runs; once it is set, the three version numbers below are
		/// not parsed again.
		/// </summary>
		private string serverVersionText = null;
		private int ntlmVersion;
		private int majorVersion;
		private int minorVersion;
		private int patchVersion;
		/// <summary>
		/// Taken from the server greeting during Handshake and returned by hQ; it stays zero before
		/// connecting.
		/// </summary>
		private int serverThreadId;

		/// <summary>
		///		A connection class using mysql database.
		/// </summary>
		public MariaDBProtocolConnection(EvdeFen.Sql.IDataConnection connection, string host, int port, string databaseName, string userName, string userPassword, bool useSshTunnel, string sshHost, int sshPort, string sshUser, string sshPassword, string sshOption)
        {
			// Default transport option, kept when neither the connection nor its wrapped inner
			// connection is an rr.
			string transportOption = "0";
			this.connection = connection;
			if (this.connection is rr)
			{
				this.primaryInfo = ((rr)this.connection).mk();
				this.secondaryInfo = ((rr)this.connection).mh();
				transportOption = ((rr)this.connection).OK();
			}
			else if (this.connection is IW)
			{
				// For an IW wrapper the inner connection is examined instead; if that is not rr
				// either, both converters stay null and the option stays "0".
				EvdeFen.Sql.IDataConnection innerConnection = ((IW)this.connection).t();
				if (innerConnection is rr)
				{
					this.primaryInfo = ((rr)innerConnection).mk();
					this.secondaryInfo = ((rr)innerConnection).mh();
					transportOption = ((rr)innerConnection).OK();
				}
			}
			else
			{
				// Any other connection gets a fresh primary converter fed from the connection, and
				// no secondary converter.
				this.primaryInfo = ValueConverter.F.x();
				this.primaryInfo.qU(this.connection.z().R());
			}
			// C runs last so that the transport it builds receives the transport option chosen
			// above.
			this.C(host, port, databaseName, userName, userPassword, useSshTunnel, sshHost, sshPort, sshUser, sshPassword, sshOption, transportOption);
		}

		public MariaDBProtocolConnection(EvdeFen.Sql.IDataConnection connection, string host, int port, string databaseName, string userName, string userPassword, bool useSshTunnel, string sshHost, int sshPort, string sshUser, string sshPassword, string sshOption, bool extraOption) : this(connection, host, port, databaseName, userName, userPassword, useSshTunnel, sshHost, sshPort, sshUser, sshPassword, sshOption)
        {
			// Assigned after the chained constructor, including its call to C, has finished; only
			// Fb reads it.
			this.extraOption = extraOption;
		}

		/// <summary>
		/// Resets every option to its default and builds a fresh session and transport, so options
		/// applied through b before a call to C are lost. The transport gets host and port here,
		/// and Y passes them again at connect time.
		/// </summary>
		public void C(string host, int port, string databaseName, string userName, string userPassword, bool useSshTunnel, string sshHost, int sshPort, string sshUser, string sshPassword, string sshOption, string transportOption)
        {
			this.server.d(host);
			this.port = port;
			this.database.d(databaseName);
			this.user.d(userName);
			this.password.d(userPassword);
			this.charset.R();
			this.convertDateTimeToGmt = false;
			this.zeroDatesToNull = false;
			this.replaceInvalidDatesWithNull = false;
			// Starts at the ServerPackets.C cap; hM later lowers it to the server's
			// max_allowed_packet when that is smaller.
			this.maxPacketSize = (int)ServerPackets.C;
			this.sslClientCert = null;
			this.sslClientCertPassword = null;
			this.sslClientCertSubject = "*";
			// ParseCertStoreType maps a -1 result to 0, so the default store type is never
			// negative.
			this.sslClientCertType = ParseCertStoreType(null);
			this.sslServerCert = "*";
			this.useSsl = false;
			this.useSsh = false;
			this.sshClientCert = null;
			this.sshAuthMode = null;
			this.sshClientCertPassword = null;
			this.sshClientCertSubject = "*";
			this.sshClientCertType = ParseCertStoreType(null);
			this.firewallServer.R();
			this.firewallUser.R();
			this.firewallPassword.R();
			this.firewallPort = 0;
			this.firewallType = 0;
			this.timeout = 30;
			this.session = new SessionState();
			// Initial client flag value; Y adds more bits to it before Handshake sends it as the
			// client capabilities.
			this.session.P(763527);
			this.session.R(0);
			this.serverCharsetId = 0;
			// Wraps the data connection's logger; b may later change its log file, verbosity and
			// size limit.
			this.logger = new ConnectionLog(this.connection.GetLogger());
			this.transport = new MariaDBTransport(this.server.C(), this.port);
			this.transport.tM(transportOption);
			// Only a connection that is also OM is handed to the transport this way.
			if (this.connection is OM)
			{
				this.transport.J((OM)this.connection);
			}
			// Tunnel settings come from the constructor arguments, not from the useSSH option that
			// b sets.
			if (useSshTunnel)
			{
				this.transport.x(true);
				this.transport.v(sshHost);
				this.transport.G(sshPort);
				this.transport.u(sshUser);
				// sshAuthMode was reset a few lines above, so on every C call this check sees that
				// reset value and not one supplied through b.
				if (Wr.ri(this.sshAuthMode) || Wr.Ol("Password", this.sshAuthMode))
                {
					this.transport.H(sshPassword);
                }
				this.transport.P(sshOption);
				// A Verbosity of 5 or higher also turns on SSH packet logging; a missing or
				// non-numeric Verbosity counts as 1 through ParseInt.
				if (this.ParseInt(this.connection.GetConnectionProperty("Verbosity"), 1) >= 5)
				{
					this.transport.n("LogSSHPackets=true");
				}
			}
			this.transport.M(this.connection);
			// Each C call creates a new cache, so routine parameters cached earlier are discarded.
			this.routineParameterCache = new qIV<VUG>();
		}

		internal SessionState i()
        {
			return this.session;
		}

		public ValueConverter K()
        {
			return this.primaryInfo;
		}

		public ValueConverter b()
        {
			return this.secondaryInfo;
		}

		public string M()
        {
			return this.database.C();
		}

		/// <summary>
		/// Applies one named option. The key is compared with the names below in order and the
		/// first match wins; unknown keys are ignored without error. Most settings take effect only
		/// at the next Y, because that is where they are passed to the transport and session.
		/// </summary>
		public void b(string name, string value)
		{
			qZV key = new qZV();
			key.d(name);
			if (key.M("characterset"))
			{
				this.charset.d(value);
			}
			else if (key.M("ZeroDatesToNull"))
			{
				this.zeroDatesToNull = Wr.Og(value, false);
			}
			else if (key.M("ReplaceInvalidDatesWithNull"))
			{
				this.replaceInvalidDatesWithNull = Wr.Og(value, false);
			}
			else if (key.M("SSLClientCert"))
			{
				this.sslClientCert = value;
			}
			else if (key.M("SSLClientCertPassword"))
			{
				this.sslClientCertPassword = value;
			}
			else if (key.M("SSLClientCertSubject"))
			{
				this.sslClientCertSubject = value;
			}
			else if (key.M("SSLClientCertType"))
			{
				this.sslClientCertType = ParseCertStoreType(value);
			}
			else if (key.M("SSLServerCert"))
			{
				this.sslServerCert = value;
			}
			else if (key.M("SSHAuthMode"))
			{
				this.sshAuthMode = value;
			}
			else if (key.M("SSHClientCert"))
			{
				this.sshClientCert = value;
			}
			else if (key.M("SSHClientCertPassword"))
			{
				this.sshClientCertPassword = value;
			}
			else if (key.M("SSHClientCertSubject"))
			{
				this.sshClientCertSubject = value;
			}
			else if (key.M("SSHClientCertType"))
			{
				this.sshClientCertType = ParseCertStoreType(value);
			}
			else if (key.M("firewallserver"))
			{
				this.firewallServer.d(value);
			}
			else if (key.M("firewalluser"))
			{
				this.firewallUser.d(value);
			}
			else if (key.M("firewallpassword"))
			{
				this.firewallPassword.d(value);
			}
			else if (key.M("firewallport"))
			{
				this.firewallPort = this.ParseInt(value, 0);
			}
			else if (key.M("firewalltype"))
			{
				// Maps the firewall type name to a number: none is 0, tunnel 1, socks4 2 and
				// socks5 3. Any other name falls back to 0, the same as none.
				qZV typeName = new qZV();
				typeName.d(value);
				if (typeName.M("none"))
				{
					this.firewallType = 0;
				}
				else if (typeName.M("tunnel"))
				{
					this.firewallType = 1;
				}
				else if (typeName.M("socks4"))
				{
					this.firewallType = 2;
				}
				else if (typeName.M("socks5"))
				{
					this.firewallType = 3;
				}
				else
				{
					this.firewallType = 0;
				}
			}
			else if (key.M("timeout"))
			{
				// A non-numeric timeout falls back to 30 seconds, the same value that C sets as
				// the default.
				this.timeout = this.ParseInt(value, 30);
			}
			else if (key.M("max_bytes_in_flight"))
			{
				// The value is in megabytes: "16" gives 16*1024*1024 = 16777216 bytes, a
				// non-numeric value gives 64 MB = 67108864, and any negative count gives -1.
				int megabytes = this.ParseInt(value, 64);
				this.maxBytesInFlight = ((megabytes < 0) ? -1 : (megabytes * 1024 * 1024));
			}
			else if (key.M("net_write_timeout"))
			{
				// Non-numeric text gives 60 here and 28800 for wait_timeout. These differ from the
				// -1 field defaults, which leave the setting out entirely.
				this.netWriteTimeout = this.ParseInt(value, 60);
			}
			else if (key.M("wait_timeout"))
			{
				this.waitTimeout = this.ParseInt(value, 28800);
			}
			else if (key.M("logfile"))
			{
				this.logger.R(value);
			}
			else if (key.M("verbosity"))
			{
				this.logger.S(this.ParseInt(value, 0));
			}
			else if (key.M("maxlogfilesize"))
			{
				this.logger.x(value);
			}
			else if (key.M("user"))
			{
				this.user.d(value);
			}
			else if (key.M("password"))
			{
				this.password.d(value);
			}
			else if (key.M("database"))
			{
				this.database.d(value);
			}
			else if (key.M("port"))
			{
				// A non-numeric port falls back to 3306; the transport sees the new port only when
				// Y passes it at connect time.
				this.port = this.ParseInt(value, 3306);
			}
			else if (key.M("useSSL"))
			{
				this.useSsl = Wr.Og(value, false);
			}
			else if (key.M("useSSH"))
			{
				this.useSsh = Wr.Og(value, false);
			}
			else if (key.M("server"))
			{
				this.server.d(value);
			}
			else if (key.M("IntegratedSecurity"))
			{
				// A true IntegratedSecurity value is rejected with an error; false or unparsable
				// text is accepted and changes nothing.
				if (Wr.Og(value, false))
				{
					throw VPM.x("", "The option '{0}' is not supported.", new object[] { "IntegratedSecurity" });
				}
			}
			else if (key.M("IntegratedUser"))
			{
				this.integratedUser.d(value);
			}
			else if (key.M("Domain"))
			{
				this.domain.d(value);
			}
			else if (key.M("NTLMVersion"))
			{
				// Read only when the server asks for the authentication_windows_client plugin
				// during Handshake.
				this.ntlmVersion = Wr.OP(value, 1);
			}
			else if (key.M("convertdatetimetogmt"))
			{
				this.convertDateTimeToGmt = Wr.Og(value, false);
			}
		}

		/// <summary>
		/// Connects in a fixed order. Handshake needs the transport configured and open, and
		/// LoadVariables needs a logged-in session. hM and ResolveServerTimeZone read the variables
		/// that LoadVariables stored, and UseDatabase runs last on the ready session.
		/// </summary>
		public void Y()
		{
			// These connection properties are read at connect time rather than in C.
			// RewriteBatchedStatements defaults to true and AllowUserVariables to false.
			this.session.G(Wr.Og(this.connection.GetConnectionProperty("AllowUserVariables"), false));
			this.session.b(Wr.Og(this.connection.GetConnectionProperty("RewriteBatchedStatements"), true));
			bool ssl = this.useSsl;
			// The transport is attached to the session only when the session does not already hold
			// one.
			if (this.session.J() == null)
			{
				this.session.x(this.transport);
			}
			string host = this.server.C();
			// A colon in the host, as in "::1", is taken as an IPv6 literal.
			if (host != null && host.IndexOf(":") > -1)
			{
				this.transport.n("UseIPv6=true");
			}
			// Passes the current server and port, which b may have changed after C built the
			// transport.
			this.transport.tt(this.server.C());
			this.transport.tx(this.port);
			// The logger is passed on only under the same enabled check that Fu and
			// GetActiveLogger use; otherwise null is passed.
			if (this.logger.P())
			{
				this.transport.C(this.connection.GetLogger());
			}
			else
			{
				this.transport.C(null);
			}
			this.transport.tJ(this.timeout);
			if (ssl)
			{
				this.transport.tv("EXPLICIT");
				if (!Wr.ri(this.sslClientCert))
				{
					this.transport.K(this.sslClientCertType, this.sslClientCert, this.sslClientCertPassword, this.sslClientCertSubject);
				}
				this.transport.O(this.sslServerCert);
				// SSLEnabledProtocols is applied only when it parses to a positive number; zero or
				// non-numeric text leaves the transport's default.
				int protocols = Wr.OP(this.connection.GetConnectionProperty("SSLEnabledProtocols"), 0);
				if (protocols > 0)
				{
					this.transport.d(protocols);
				}
			}
			else
			{
				this.transport.tv("NONE");
			}
			// Firewall settings are used only when a firewall server is set, and the firewall
			// credentials only when a firewall user is also set.
			if (this.firewallServer.v() > 0)
			{
				this.transport.tG(this.firewallServer.C());
				this.transport.tA(this.firewallPort);
				this.transport.tP(this.firewallType);
				if (this.firewallUser.v() > 0)
				{
					this.transport.tu(this.firewallUser.C());
					this.transport.tH(this.firewallPassword.C());
				}
			}
			// Adds bit 2048 to the session flags when SSL is on and bit 8 when a database is
			// named; Handshake reads these flags back as the client capabilities it sends.
			if (ssl)
			{
				int flags = this.session.P();
				this.session.P(flags | 2048);
			}
			if (this.database.v() > 0)
			{
				int flags2 = this.session.P();
				this.session.P(flags2 | 8);
			}
			// The SSH client certificate is passed only when one is set and the auth mode is
			// PUBLIC_KEY; any auth mode that is set is also passed on.
			if (this.useSsh)
			{
				if (!Wr.ri(this.sshClientCert) && Wr.Ol("PUBLIC_KEY", this.sshAuthMode))
				{
					this.transport.S(this.sshClientCertType, this.sshClientCert, this.sshClientCertPassword, this.sshClientCertSubject);
				}
				if (!Wr.ri(this.sshAuthMode))
				{
					this.transport.S(this.sshAuthMode);
				}
			}
			this.OpenTransport();
			this.Handshake(ssl);
			this.SetSessionOptions();
			this.LoadVariables();
			this.hM();
			if (this.database.v() > 0)
			{
				// Only a non-empty database name leads to a USE statement.
				this.UseDatabase(this.database.C());
			}
			// Applied after every connect query has run, using the limit that b computed.
			this.transport.w().SetMaxBufferedBytes(this.maxBytesInFlight);
		}

		/// <summary>
		/// Closes the session. When the transport is active, it sends a quit packet with sequence
		/// 0, logs any error instead of throwing it, and then tells the transport to stop. Because
		/// session is set to null, a second call returns at the check below.
		/// </summary>
		public void J()
        {
			this.logger.H(2, "MySqlClientConnection", "Close");
			if (this.session == null)
			{
				return;
			}
			MariaDBTransport activeTransport = this.session.J();
			if (activeTransport != null && activeTransport.S())
			{
				try
				{
					PacketWriter quitPacket = new PacketWriter();
					ClientPackets.C(quitPacket);
					MariaDBProtocolConnection.SendPacket(activeTransport, quitPacket, 0, false);
				}
				catch (System.Exception ex)
				{
					this.logger.H(0, "Error", VPK.C(ex));
				}
				activeTransport.tS(false);
			}
			this.session.qq();
			this.session = null;
			this.logger.t();
		}

		/// <summary>
		/// Serializes the packet with the given sequence number and writes it to the transport.
		/// flush is false only for the quit packet and for the SSL request, which the SSL switch
		/// follows at once.
		/// </summary>
		private static void SendPacket(MariaDBTransport target, PacketWriter packet, byte sequence, bool flush)
        {
			byte[] data = packet.H(sequence);
			target.Y(data, flush);
		}

		/// <summary>
		/// Runs SHOW CREATE followed by the kind and the table's full name quoted with backticks,
		/// then hands column 2 of the first row, the definition text, to S. Both no row and an
		/// empty definition raise the unknown procedure error.
		/// </summary>
		private void LoadRoutineParameters(EvdeFen.Sql.SqlTable table, string kind, qIV<RoutineParameter> parameters)
        {
			qZV sql = new qZV();
			sql.d("SHOW CREATE ");
			sql.t(kind);
			sql.t(" ");
			sql.t(table.GetFullName('`'));
			// The list is cleared first, so the entries it holds come only from this definition.
			parameters.Clear();
			QueryCommand command = new QueryCommand();
			command.S(this.session, sql.C(), this.GetActiveLogger());
			MariaDBResultSet reader = new MariaDBResultSet(null, this);
			try
            {
				// The date handling options are set on the reader before the query runs.
				reader.e(this.zeroDatesToNull);
				reader.b(this.replaceInvalidDatesWithNull);
				command.O(reader);
				if (reader.Next())
				{
					string definition = (string)reader.GetValue(2, 16);
					if (Wr.ri(definition))
					{
						throw VPM.x("CallSP", "Unknown store procedure '{0}'.", new object[]
						{
							table.GetFullName()
						});
					}
					this.S(definition, parameters);
				}
				else
				{
					throw VPM.x("CallSP", "Unknown store procedure '{0}'.", new object[]
					{
						table.GetFullName()
					});
				}
			}
			finally
            {
				// The reader is closed on every path, including the unknown procedure errors.
				reader.Close();
			}
		}

		/// <summary>
		/// Returns the cached list when an entry matches the table; otherwise it loads the list
		/// through LoadRoutineParameters and caches it. If loading throws, nothing is added, so the
		/// next call tries again. The kind plays no part in the match.
		/// </summary>
		public qIV<RoutineParameter> Q(EvdeFen.Sql.SqlTable table, string kind)
        {
			int index = 0;
			while (index < this.routineParameterCache.w())
            {
				VUG entry = this.routineParameterCache.R(index);
				if (entry.x(table))
					return entry.x();
				index++;
			}
			qIV<RoutineParameter> parameters = new qIV<RoutineParameter>();
			VUG newEntry = new VUG();
			this.LoadRoutineParameters(table, kind, parameters);
			newEntry.x(table, parameters);
			this.routineParameterCache.Add(newEntry);
			// The last entry is the one just added, so its parameter list is returned.
			return this.routineParameterCache.R(this.routineParameterCache.w() - 1).x();
		}

		public bool u()
        {
			return this.zeroDatesToNull;
		}

		public bool Q()
        {
			return this.replaceInvalidDatesWithNull;
		}

		public bool Fi()
        {
			return this.convertDateTimeToGmt;
		}

		public void d(bool value)
        {
			this.userFlag = value;
		}

		public bool FK()
        {
			return this.userFlag;
		}

		public bool Fb()
        {
			return this.extraOption;
		}

		public string FM()
        {
			return this.session.e();
		}

		/// <summary>
		/// True only when the server version is strictly greater than major.minor.patch. For server
		/// 8.0.20, M(8,0,19) is true and M(8,0,20) is false. A version part that fails to parse
		/// becomes -1 and compares lower than any real part.
		/// </summary>
		public bool M(int major, int minor, int patch)
		{
			this.ParseServerVersion();
			return this.majorVersion > major || (this.majorVersion == major && (this.minorVersion > minor || (this.minorVersion == minor && this.patchVersion > patch)));
		}

		public YS FY()
		{
			return this.transport.f();
		}

		internal EvdeFen.Sql.IDataConnection FJ()
        {
			return this.connection;
		}

		/// <summary>
		/// Returns the logger only when it is enabled, and null otherwise.
		/// </summary>
		internal ConnectionLog Fu()
        {
			if (this.logger.P())
			{
				return this.logger;
			}
			return null;
		}

		/// <summary>
		/// Wraps any tokenizer failure in YS with context CallSP, so every token read in S fails
		/// the same way.
		/// </summary>
		protected internal EvdeFen.Sql.SqlToken t(EvdeFen.Sql.SqlTokenizer tokenizer)
        {
			EvdeFen.Sql.SqlToken result;
			try
			{
				result = tokenizer.NextToken();
			}
			catch (System.Exception ex)
			{
				throw new YS("CallSP", VPK.C(ex));
			}
			return result;
		}

		/// <summary>
		/// Parses a routine definition into parameters. It skips tokens up to PROCEDURE or
		/// FUNCTION, failing if neither appears, and then up to the first "(", returning with no
		/// parameters if none appears. For "CREATE PROCEDURE p(IN a INT, OUT b DECIMAL(10,2)
		/// UNSIGNED)" it adds a as IN INT, and b as OUT DECIMAL with length and precision 10, scale
		/// 2, unsigned.
		/// </summary>
		protected internal void S(string definition, qIV<RoutineParameter> parameters)
        {
			EvdeFen.Sql.SqlTokenizer tokenizer = new EvdeFen.Sql.SqlTokenizer(definition);
			bool found = false;
			while (!tokenizer.EOF())
            {
				EvdeFen.Sql.SqlToken keyword = this.t(tokenizer);
				if (keyword.Equals("PROCEDURE") || keyword.Equals("FUNCTION"))
                {
					found = true;
					break;
				}
			}
			if (!found)
				throw VPM.x("CallSP", "No 'PROCEDURE' or 'FUNCTION' defines.", new object[0]);
			found = false;
			while (!tokenizer.EOF())
            {
				EvdeFen.Sql.SqlToken opening = this.t(tokenizer);
				if (opening.Equals("("))
                {
					found = true;
					break;
				}
			}
			if (!found)
				return;
			while (!tokenizer.EOF())
            {
				qZV direction = new qZV();
				qZV name = new qZV();
				qZV typeName = new qZV();
				EvdeFen.Sql.SqlToken token = this.t(tokenizer);
				// A parameter without IN, OUT or INOUT defaults to IN, and its first token is the
				// name. A ")" in this position ends the list, as in an empty list such as p().
				if (token.Equals("IN") || token.Equals("OUT") || token.Equals("INOUT"))
                {
					direction.d(token.Value);
					token = this.t(tokenizer);
				}
				else
				{
					if (token.Equals(")"))
						break;
					direction.d("IN");
				}
				name.d(token.Value);
				token = this.t(tokenizer);
				typeName.d(token.Value);
				token = this.t(tokenizer);
				string length = null;
				string precision = null;
				string scale = null;
				// Inside the type's parentheses, position 0 holds the first number and position 1
				// the token after it, skipping a comma. VARCHAR(255) sets length and precision to
				// 255, DECIMAL(10,2) also sets scale to 2, and every other type leaves all three
				// null.
				if (token.Equals("("))
                {
					int position = -1;
					while (!tokenizer.EOF())
                    {
						position++;
						token = this.t(tokenizer);
						if (position == 0)
                        {
							if (typeName.M("VARCHAR") || typeName.M("DECIMAL"))
                            {
								length = token.Value;
								precision = length;
							}
						}
						else if (position == 1)
                        {
							if (token.Equals(","))
                            {
								token = this.t(tokenizer);
							}
							if (typeName.M("DECIMAL"))
                            {
								scale = token.Value;
							}
						}
						if (token.Equals(")"))
                        {
							break;
						}
					}
					// After the closing parenthesis the next token is read, so the sign check
					// below sees what follows the type.
					token = this.t(tokenizer);
				}
				bool isUnsigned = false;
				if (token.Equals("UNSIGNED"))
                {
					isUnsigned = true;
					token = this.t(tokenizer);
				}
				else if (token.Equals("SIGNED"))
                {
					isUnsigned = false;
					token = this.t(tokenizer);
				}
				RoutineParameter item = new RoutineParameter(name.C(), RoutineParameter.x(direction.C()), typeName.C(), isUnsigned, length, precision, scale);
				parameters.Add(item);
				// A ")" after the parameter ends the list; a comma or any other token starts the
				// next pass of the loop.
				if (token.Equals(")"))
                {
					break;
				}
			}
		}

		/// <summary>
		/// Parses the version once. The first three parts become major, minor and patch, with -1
		/// for a part that does not parse, and a part that is missing leaves its field at zero. The
		/// text is cached before parsing, so a YS failure, which is swallowed, is not retried
		/// either.
		/// </summary>
		private void ParseServerVersion()
        {
			if (this.serverVersionText != null)
            {
				return;
			}
			string version = this.session.e();
			this.serverVersionText = version;
			try
			{
				string[] parts = Wr.Kg(version, ".");
				if (parts.Length >= 1)
				{
					this.majorVersion = Wr.OP(parts[0], -1);
				}
				if (parts.Length >= 2)
				{
					this.minorVersion = Wr.OP(parts[1], -1);
				}
				if (parts.Length >= 3)
				{
					this.patchVersion = Wr.OP(parts[2], -1);
				}
			}
			catch (YS)
			{
			}
		}

		/// <summary>
		/// Must run before Handshake, which reads the greeting from this transport.
		/// </summary>
		private void OpenTransport()
        {
			this.transport.tS(true);
			this.transport.n();
		}

		/// <summary>
		/// Logs in: reads the greeting, switches to SSL if asked, sends the handshake response, and
		/// then follows any plugin switch or extra-data request until an OK or error reply. The
		/// sequence starts at 1, and after each server reply it becomes that reply's number plus
		/// one. Without SSL the response goes out as 1; with SSL the SSL request takes 1 and the
		/// response 2.
		/// </summary>
		private void Handshake(bool ssl)
        {
			this.logger.H(2, "Connection", "Handshake");
			this.logger.H(3, "Handshake", "Start");
			try
			{
				byte sequence = 1;
				MariaDBPacketReader reader = this.transport.R();
				byte[] packet = reader.Y(false);
				int packetLength = packet.Length;
				this.logger.H(3, "Handshake", "Initial handshake packet is received.");
				// A greeting whose byte after the four-byte header is 255 is parsed as an error
				// packet. Code 1053 becomes ServerShutdownException and any other code a general
				// error.
				if (packet.Length > 5 && packet[4] == 255)
				{
					VPc error = ServerPackets.O(new VSP(packet), this.session.R(), ServerCharacterSets.dir);
					if (error.t() == 1053)
					{
						throw new ServerShutdownException("Handshake", error.d());
					}
					this.logger.H(3, "Handshake", error.d());
					throw VPM.x("Handshake", error.d());
				}
				else
				{
					ServerGreeting greeting = new ServerGreeting();
					ClientPackets.i(packet, packetLength, greeting);
					this.serverThreadId = greeting.d();
					// The value stored here is read back below as serverCapabilities, and the
					// version stored next is what FM, M and AuthenticateCachingSha2 read.
					this.session.R(greeting.Y());
					this.session.e(greeting.f());
					this.logger.H(3, "Handshake", "Server version is " + greeting.f() + ".");
					this.serverCharsetId = greeting.x();
					// The SSL request is sent first, and the handshake response only after the
					// transport has switched modes.
					if (ssl)
					{
						PacketWriter sslRequest = new PacketWriter();
						ClientPackets.t(this.session.P(), this.maxPacketSize, sslRequest);
						this.logger.H(3, "Handshake", "SSL request packet is sending.");
						MariaDBProtocolConnection.SendPacket(this.transport, sslRequest, sequence++, false);
						this.logger.H(3, "Handshake", "Switching SSL mode.");
						this.transport.L();
						this.logger.H(3, "Handshake", "SSL Mode ready.");
					}
					string pluginName = greeting.i();
					byte[] scramble = greeting.u();
					int serverCapabilities = this.session.R();
					int clientCapabilities = this.session.P();
					PacketWriter response = new PacketWriter();
					string authScheme = this.connection.GetConnectionProperty("authscheme");
					// For the Azure schemes, the access token replaces the password and the user
					// gets "@" plus the server name up to ".mysql" appended. For example, server
					// myhost.mysql.database.azure.com and user admin give admin@myhost. A name
					// where ".mysql" is missing or found at index 0 or 1 is rejected.
					if (Wr.Ol(authScheme, "AzureAD") || Wr.Ol(authScheme, "AzurePassword") || Wr.Ol(authScheme, "AzureMSI"))
					{
						this.password.d(this.connection.GetConnectionProperty("oauthaccesstoken"));
						string serverName = this.server.ToString();
						int suffixIndex = serverName.IndexOf(".mysql");
						if (suffixIndex <= 1)
						{
							throw VPM.x("Error", "The Azure MySQL server name invalid.");
						}
						string serverPrefix = qIL.P(serverName, 0, suffixIndex);
						string userName = this.user.ToString();
						this.user.d(userName + "@" + serverPrefix);
					}
					else if (VUO.l != null)
					{
						VUX credential = VUO.l.Iy(this.connection);
						if (credential != null)
						{
							credential.so();
							this.password.d(credential.sh());
						}
					}
					string attributes = this.connection.GetConnectionProperty("ConnectionAttributes");
					string appName = this.connection.GetConnectionProperty("EvdeFenApp");
					// For the DataSync app, an application-name pair and a comma are put in front
					// of any user-supplied attributes.
					if (Wr.rU(appName, "DataSync", true))
					{
						attributes = "ApplicationName:EvdeFen_EvdeFenSync," + (attributes == null ? "" : attributes);
					}
					OtW<string> attributeList = this.ParseConnectionAttributes(attributes);
					// The response uses the greeting's plugin name and scramble, the capability
					// flags kept on the session, and maxPacketSize still at its C default, because
					// hM has not run yet.
					ClientPackets.C(pluginName, scramble, scramble.Length, serverCapabilities, clientCapabilities, this.maxPacketSize, this.user.C(), this.password.C(), this.database.C(), 255, this.session.v(255), attributeList, response);
					this.logger.H(3, "Handshake", "Handshake response packet is sending.");
					MariaDBProtocolConnection.SendPacket(this.transport, response, sequence, true);
					byte[] reply = this.transport.R().Y(true);
					sequence = (byte)(ServerPackets.Y(reply) + 1);
					int replyType = ServerPackets.S(reply);
					// Reply 254 asks to switch plugins. When the two capability sets do not share
					// bit 524288, the legacy path answers with the greeting scramble instead of
					// reading a plugin name.
					if (replyType == 254)
					{
						bool noPluginAuth = (serverCapabilities & clientCapabilities & 524288) == 0;
						if (noPluginAuth)
						{
							reply = this.AuthenticateLegacy(this.password.C(), scramble, sequence);
						}
						else
						{
							// The plugin name is read after a 5-byte skip. Plugins other than
							// mysql_clear_password and dialog also take a new scramble from this
							// request, while those two keep the greeting scramble.
							VSP switchRequest = new VSP(reply);
							switchRequest.Is(5);
							pluginName = ServerPackets.L(switchRequest, ServerCharacterSets.dir, 1);
							if (!Wr.Ol("mysql_clear_password", pluginName) && !Wr.Ol("dialog", pluginName))
							{
								scramble = switchRequest.IX(switchRequest.sD() - 1);
							}
							if (Wr.Ol("mysql_old_password", pluginName))
							{
								reply = this.AuthenticateOldPassword(this.password.C(), scramble, sequence);
							}
							else if (Wr.Ol("mysql_native_password", pluginName))
							{
								reply = this.AuthenticateNative(this.password.C(), scramble, sequence);
							}
							else if (Wr.Ol("caching_sha2_password", pluginName))
							{
								reply = this.AuthenticateCachingSha2(this.password.C(), scramble, sequence, 101, ssl);
							}
							else if (Wr.Ol("sha256_password", pluginName))
							{
								reply = this.AuthenticateSha256(this.password.C(), scramble, sequence, ssl);
							}
							else if (Wr.Ol("mysql_clear_password", pluginName))
							{
								reply = this.AuthenticateClearText(this.password.C(), sequence);
							}
							else if (Wr.Ol("authentication_windows_client", pluginName))
							{
								// The Windows account is domain\name, using IntegratedUser when it
								// is set and the login user otherwise; domain CORP and user svc
								// give CORP\svc.
								string integratedName = this.integratedUser.C();
								string accountName = (!Wr.ri(integratedName)) ? integratedName : this.user.C();
								reply = this.AuthenticateWindows(this.ntlmVersion, this.domain.C() + "\\" + accountName, this.password.C(), sequence);
							}
							else
							{
								// dialog is answered with the clear-text password, the same as
								// mysql_clear_password; any other plugin is logged and rejected.
								if (!Wr.Ol("dialog", pluginName))
								{
									this.logger.t(0, "Error", "The authentication plugin '{0}' is not supported.", new string[]
									{
										pluginName
									});
									throw VPM.x("Handshake", "The authentication plugin '{0}' is not supported.", new object[]
									{
										pluginName
									});
								}
								reply = this.AuthenticateClearText(this.password.C(), sequence);
							}
						}
					}
					else if (replyType == 1)
					{
						// Reply type 1 carries extra data and is accepted only for
						// caching_sha2_password. The value read from it after a 5-byte skip
						// becomes the starting state of AuthenticateCachingSha2.
						if (Wr.Ol("caching_sha2_password", pluginName))
						{
							VSP moreData = new VSP(reply);
							moreData.Is(5);
							int authPluginDataLen = moreData.Ik();
							reply = this.AuthenticateCachingSha2(this.password.C(), scramble, sequence, authPluginDataLen, ssl);
						}
						else
						{
							this.logger.t(0, "Error", "The authentication plugin '{0}' is not supported.", new string[]
							{
								pluginName
							});
							throw VPM.x("Handshake", "The authentication plugin '{0}' is not supported.", new object[]
							{
								pluginName
							});
						}
					}
					// Whatever path ran, its final reply decides the outcome: 0 means success, 255
					// an error (1053 again means server shutdown), and anything else an invalid
					// response.
					replyType = ServerPackets.S(reply);
					if (replyType == 0)
					{
						this.logger.H(3, "Handshake", "Handshake OK.");
					}
					else
					{
						if (replyType != 255)
						{
							string unexpected = "Response: Unexpected packet from server.";
							this.logger.H(0, "Error", unexpected);
							throw VPM.x("Handshake", "Invalid response packet from server.");
						}
						VPc failure = ServerPackets.O(new VSP(reply), this.session.R(), ServerCharacterSets.dir);
						string message = failure.d();
						this.logger.H(0, "Error", message);
						if (failure.t() == 1053)
						{
							throw new ServerShutdownException("Handshake", message);
						}
						throw new YS("Handshake", "[" + failure.O() + "] " + message);
					}
				}
			}
			catch (System.Exception ex2)
			{
				// Any exception raised above leaves this method as YS with the Handshake context.
				throw new YS("Handshake", VPK.C(ex2));
			}
		}

		/// <summary>
		/// Runs an NTLM exchange. It sends the negotiate message; if the server answers with type
		/// 1, it reads the challenge, sends the authenticate message, and rejects a nonzero status
		/// before reading the final reply. A reply that is not type 1 at either step is returned
		/// unchanged for Handshake to judge.
		/// </summary>
		private byte[] AuthenticateWindows(int version, string account, string secret, byte sequence)
        {
			NtlmEngine ntlm = new NtlmEngine();
			ntlm.e(account);
			ntlm.O(secret);
			ntlm.x(version);
			ntlm.i();
			byte[] negotiate = Wr.pn(ntlm.d());
			byte[] negotiatePacket = new Vbc(new byte[][]
			{
				VbJ.q
			}, negotiate).sU();
			PacketWriter packet = new PacketWriter();
			packet.C(negotiatePacket);
			MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence, true);
			byte[] reply = this.transport.R().Y(true);
			if (ServerPackets.S(reply) == 1)
			{
				PacketFieldReader reader = new PacketFieldReader(reply);
				reader.S();
				// The next sequence number is the server packet's number plus one.
				sequence = (byte)(reader.K() + 1);
				reader.K();
				byte[] challengeData = reader.v();
				VbM message = new VbM();
				message.Iq(challengeData);
				byte[] challenge = message.O();
				ntlm.Q(Wr.pF(challenge));
				ntlm.Q();
				byte[] authenticate = Wr.pn(ntlm.G());
				byte[] authenticatePacket = new VbM(1, authenticate).sU();
				packet = new PacketWriter();
				packet.C(authenticatePacket);
				MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence, true);
				byte[] result = this.transport.R().Y(true);
				if (ServerPackets.S(result) != 1)
				{
					return result;
				}
				reader = new PacketFieldReader(result);
				reader.S();
				sequence = (byte)(reader.K() + 1);
				reader.K();
				byte[] statusData = reader.v();
				message = new VbM();
				message.Iq(statusData);
				if (message.w() != 0)
				{
					throw VPM.x("authentication_windows_client", "Invalid response packet from server.");
				}
				return this.transport.R().Y(true);
			}
			return reply;
		}

		private byte[] AuthenticateNative(string secret, byte[] scramble, byte sequence)
        {
			// Needs exactly 20 scramble bytes; any other length is logged and rejected before
			// anything is sent.
			if (scramble.Length != 20)
			{
				this.logger.O(0, "Error", "The authPluginData length should be 20, but found: ", scramble.Length);
				throw VPM.x("native_password_authentication", "Invalid authentication switch request packet");
			}
			PacketWriter packet = new PacketWriter();
			packet.C(ClientPackets.x(scramble, secret));
			MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence++, true);
			return this.transport.R().Y(true);
		}

		private byte[] AuthenticateOldPassword(string secret, byte[] scramble, byte sequence)
        {
			// Accepts an 8- or 20-byte scramble; a 20-byte one is cut to its first 8 bytes before
			// the reply is built with the password.
			if (scramble.Length != 8 && scramble.Length != 20)
			{
				this.logger.O(0, "Error", "The authPluginData length should be 8 or 20, but found: ", scramble.Length);
				throw VPM.x("old_password_authentication", "Invalid authentication switch request packet");
			}
			if (scramble.Length == 20)
			{
				byte[] shortScramble = new byte[8];
				qFZ.u(scramble, 0, shortScramble, 0, 8);
				scramble = shortScramble;
			}
			PacketWriter packet = new PacketWriter();
			packet.C(ClientPackets.M(scramble, secret));
			MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence++, true);
			return this.transport.R().Y(true);
		}

		/// <summary>
		/// Same as AuthenticateOldPassword except for one more packet.b(0) call after the scrambled
		/// password. Handshake uses it when the two sides do not share the plugin-authentication
		/// bit.
		/// </summary>
		private byte[] AuthenticateLegacy(string secret, byte[] scramble, byte sequence)
        {
			if (scramble.Length != 8 && scramble.Length != 20)
			{
				this.logger.O(0, "Error", "The authPluginData length should be 8 or 20, but found: ", scramble.Length);
				throw VPM.x("old_password_authentication", "Invalid authentication switch request packet");
			}
			if (scramble.Length == 20)
			{
				byte[] shortScramble = new byte[8];
				qFZ.u(scramble, 0, shortScramble, 0, 8);
				scramble = shortScramble;
			}
			PacketWriter packet = new PacketWriter();
			packet.C(ClientPackets.M(scramble, secret));
			packet.b(0);
			MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence++, true);
			return this.transport.R().Y(true);
		}

		/// <summary>
		/// Handles three cases. An empty password sends a payload of a single packet.b(0). An SSL
		/// connection sends the ASCII password followed by b(0). Otherwise it first requests the
		/// server key with b(1), keeps the key reply minus its 4-byte header as the key, and sends
		/// the password encrypted with the scramble and that key at the key reply's sequence plus
		/// one.
		/// </summary>
		private byte[] AuthenticateSha256(string secret, byte[] scramble, byte sequence, bool secure)
		{
			byte[] publicKey = null;
			PacketWriter packet = new PacketWriter();
			byte[] reply;
			if (Wr.ri(secret))
			{
				packet.b(0);
				MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence, true);
				reply = this.transport.R().Y(true);
			}
			else if (secure)
			{
				packet.C(Wr.Uq(secret, "ASCII"));
				packet.b(0);
				MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence, true);
				reply = this.transport.R().Y(true);
			}
			else
			{
				PacketWriter keyRequest = new PacketWriter();
				keyRequest.b(1);
				MariaDBProtocolConnection.SendPacket(this.transport, keyRequest, sequence, true);
				byte[] keyReply = this.transport.R().Y(true);
				publicKey = new byte[keyReply.Length - 4];
				qFZ.u(keyReply, 4, publicKey, 0, publicKey.Length);
				sequence = (byte)(ServerPackets.Y(keyReply) + 1);
				byte[] encrypted = ClientPackets.w(Wr.Uq(secret, "ASCII"), scramble, publicKey);
				packet.C(encrypted);
				MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence, true);
				reply = this.transport.R().Y(true);
			}
			return reply;
		}

		/// <summary>
		/// State machine. State 101 sends the scramble response and reads the next state from the
		/// reply. State 4 sends the password, in clear over SSL or else encrypted with the server
		/// key, first going through 103 to fetch the key when none is held. States 102 and 3 read
		/// the final reply; any other state is an error. remaining allows at most 101 passes.
		/// </summary>
		private byte[] AuthenticateCachingSha2(string secret, byte[] scramble, byte sequence, int state, bool secure)
        {
			byte[] publicKey = null;
			byte[] reply = null;
			bool done = false;
			int remaining = 100;
			while (!done)
			{
				if (remaining-- < 0)
				{
					this.logger.H(0, "Error", "Too many authentication plugin negotiations.");
					throw VPM.x("caching_sha2_password_authentication", "Too many authentication plugin negotiations.");
				}
				if (state == 101)
				{
					if (scramble.Length != 20)
					{
						this.logger.O(0, "Error", "The authPluginData length should be 20, but found: ", scramble.Length);
						throw VPM.x("caching_sha2_password_authentication", "Invalid authentication switch request packet");
					}
					PacketWriter packet = new PacketWriter();
					packet.C(ClientPackets.t(scramble, secret));
					MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence, true);
					reply = this.transport.R().Y(true);
					sequence = (byte)(ServerPackets.Y(reply) + 1);
					int replyType = ServerPackets.S(reply);
					if (replyType == 255)
					{
						VPc error = ServerPackets.O(new VSP(reply), this.session.R(), this.session.ql());
						if (error.t() == 1053)
						{
							throw new ServerShutdownException("Error", error.d());
						}
						throw new YS("Error", error.n());
					}
					else
					{
						// Where the next state byte sits depends on the server version: 5.5.16 and
						// later use byte 5, older servers byte 4. For "5.5.16-log", firstDot is 1,
						// secondDot is 3, and patchEnd stops at 6 before the dash, giving 5, 5 and
						// 16; a part that fails to parse counts as 0.
						string version = this.session.e();
						int firstDot = version.IndexOf('.');
						int secondDot = version.IndexOf('.', firstDot + 1);
						int patchEnd = secondDot + 1;
						int i;
						for (i = patchEnd; i < version.Length; i++)
						{
							char digit = version[i];
							if ('0' > digit || '9' < digit)
							{
								break;
							}
							patchEnd++;
						}
						int major = Wr.OP(qIL.P(version, 0, firstDot), 0);
						int minor = Wr.OP(qIL.P(version, firstDot + 1, secondDot), 0);
						int patch = Wr.OP(qIL.P(version, secondDot + 1, patchEnd), 0);
						if (major > 5 || (major == 5 && minor > 5) || (major == 5 && minor == 5 && patch >= 16))
						{
							state = (int)reply[5];
						}
						else
						{
							state = (int)reply[4];
						}
					}
				}
				else
				{
					if (state == 4)
					{
						byte[] bytes = Wr.Uq(secret, "ASCII");
						PacketWriter packet = new PacketWriter();
						if (secure)
						{
							packet.C(bytes);
							packet.b(0);
						}
						else
						{
							if (publicKey == null)
							{
								// Without SSL the password can only be sent once the key is known,
								// so state 103 fetches the key and then returns to state 4.
								state = 103;
								continue;
							}
							byte[] encrypted = ClientPackets.w(bytes, scramble, publicKey);
							packet.C(encrypted);
						}
						// After sending, state 102 only reads the server's final reply.
						MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence++, true);
						state = 102;
						continue;
					}
					if (state == 103)
					{
						PacketWriter packet = new PacketWriter();
						// Requests the key; the reply minus its 4-byte header is kept as
						// publicKey, and the reply's sequence plus one is used for the encrypted
						// password.
						packet.b(2);
						MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence, true);
						reply = this.transport.R().Y(true);
						VSP keyReader = new VSP(reply);
						keyReader.Is(4);
						publicKey = new byte[reply.Length - 4];
						keyReader.jF(publicKey, 0, publicKey.Length);
						sequence = (byte)(ServerPackets.Y(reply) + 1);
						state = 4;
						continue;
					}
					if (state == 3 || state == 102)
					{
						reply = this.transport.R().Y(true);
						done = true;
					}
					else
					{
						this.logger.H(0, "Error", "Invalid response packet from server.");
						throw VPM.x("caching_sha2_password_authentication", "Invalid response packet from server.");
					}
				}
			}
			return reply;
		}

		/// <summary>
		/// Sends the ASCII password, or nothing when it is empty, followed by one packet.b(0) call;
		/// used for mysql_clear_password and dialog.
		/// </summary>
		private byte[] AuthenticateClearText(string secret, byte sequence)
        {
			PacketWriter packet = new PacketWriter();
			if (!Wr.ri(secret))
			{
				packet.C(Wr.Uq(secret, "ASCII"));
			}
			packet.b(0);
			MariaDBProtocolConnection.SendPacket(this.transport, packet, sequence, true);
			return this.transport.R().Y(true);
		}

		/// <summary>
		/// Sends one batch of statements after login. With net_write_timeout 60 and wait_timeout
		/// 28800 set through b, the batch is "SET character_set_results=NULL;set
		/// net_write_timeout=60;set wait_timeout=28800;". Failures are swallowed, so connecting
		/// goes on without these settings.
		/// </summary>
		private void SetSessionOptions()
        {
			qZV charsetName = new qZV();
			charsetName.d(this.charset.C());
			// Without a characterset option, the name derived from the server's greeting charset
			// id is used.
			if (charsetName.v() == 0)
			{
				charsetName.d(this.session.d(this.serverCharsetId));
			}
			SqlTextBuilder statement = new SqlTextBuilder();
			statement.Xc("SET character_set_results=NULL;");
			if (this.netWriteTimeout > 0)
			{
				statement.Xc("set net_write_timeout=").Xc(this.netWriteTimeout).Xc(";");
			}
			if (this.waitTimeout > 0)
			{
				statement.Xc("set wait_timeout=").Xc(this.waitTimeout).Xc(";");
			}
			try
			{
				QueryCommand command = new QueryCommand();
				command.S(this.session, statement.ToString(), this.logger);
				command.gN(null, false);
			}
			catch (System.Exception)
			{
			}
            // The charset is stored on the session whether or not the batch succeeded.
            this.session.ql(charsetName.C());
		}

		/// <summary>
		/// Selects five server variables under aliases equal to their names and passes each
		/// non-null column value to the session under its column name. hM and ResolveServerTimeZone
		/// later query the session by these same names, so renaming an alias affects them.
		/// </summary>
		private void LoadVariables()
        {
			this.logger.H(2, "Connection", "Loading variables.");
			string sql = "SELECT @@character_set_system AS character_set_system, @@max_allowed_packet AS max_allowed_packet, @@sql_mode AS sql_mode, @@system_time_zone AS system_time_zone, @@time_zone AS time_zone;";
			MariaDBResultSet reader = new MariaDBResultSet(null, this);
			try
            {
                QueryCommand command = new QueryCommand();
                command.S(this.session, sql, this.logger);
                command.O(reader);
                EvdeFen.Sql.ColumnInfo[] metadata = reader.GetMetadata();
				while (reader.Next())
				{
					for (int i = 0; i < metadata.Length; i++)
					{
						string columnName = metadata[i].GetColumnName();
						string value = (string)reader.GetValue(i, 16);
						if (columnName != null && value != null)
						{
							this.session.x(columnName, value);
						}
					}
				}
			}
			finally
            {
				reader.Close();
			}
			// character_set_system is fetched back from the session after the reader has been
			// closed.
			this.session.t(this.session.qq("character_set_system"));
		}

		/// <summary>
		/// Turns "Attr1:Value1,Attr2:Value2" into the flat list Attr1, Value1, Attr2, Value2, with
		/// keys and values alternating. Null or empty input yields null. An entry that is not
		/// exactly one non-empty key and one non-empty value stops the whole parse with an error.
		/// </summary>
		private OtW<string> ParseConnectionAttributes(string attributes)
        {
			string[] pairs = Wr.ri(attributes, true, ",");
			OtW<string> result;
			if (pairs == null || pairs.Length == 0)
			{
				result = null;
			}
			else
			{
				result = new OtW<string>();
				for (int i = 0; i < pairs.Length; i++)
				{
					string[] pair = Wr.ri(pairs[i], true, ":");
					if (pair != null && pair.Length == 2 && !Wr.ri(pair[0]) && !Wr.ri(pair[1]))
					{
						result.Add(pair[0]);
						result.Add(pair[1]);
					}
					else
					{
						throw VPM.x("Error", "The property 'ConnectionAttributes' must be formatted as a comma-separated list of key-value pairs, for example: Attr1:Value1,Attr2:Value2");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets maxPacketSize to the smaller of the server's max_allowed_packet and
		/// ServerPackets.C; a missing or non-numeric value falls back to ServerPackets.C. It then
		/// stores the resolved server time zone on the session.
		/// </summary>
		protected internal void hM()
        {
			this.logger.H(2, "Connection", "Initializing context.");
			this.maxPacketSize = this.ParseInt(this.session.qq("max_allowed_packet"), (int)ServerPackets.C);
			this.maxPacketSize = System.Math.Min((int)ServerPackets.C, this.maxPacketSize);
			this.session.qA(this.ResolveServerTimeZone());
		}

		/// <summary>
		/// Chooses the zone name in order. A ServerTimeZone of LOCAL uses the local zone, and any
		/// other non-blank ServerTimeZone is used as given. Otherwise the server's time_zone
		/// decides, where SYSTEM means system_time_zone if that is non-empty. If none of these
		/// applies, the local zone id stays.
		/// </summary>
		private System.TimeZoneInfo ResolveServerTimeZone()
        {
			string configured = this.connection.GetConnectionProperty("ServerTimeZone");
			string localId = System.TimeZoneInfo.Local.Id;
			string serverZone = localId;
			if (Wr.Ol(configured, "LOCAL"))
			{
				serverZone = localId;
			}
			else if (!Wr.ri(configured) && Wr.Kz(configured, " ").Length > 0)
			{
				serverZone = configured;
			}
			else
			{
				string timeZone = this.session.qq("time_zone");
				if (Wr.Ol("SYSTEM", timeZone))
				{
					string systemZone = this.session.qq("system_time_zone");
					this.logger.H(2, "Connection", "The system_time_zone is " + systemZone);
					if (systemZone != null && systemZone.Length > 0)
					{
						serverZone = systemZone;
					}
				}
				else if (!Wr.ri(timeZone))
				{
					serverZone = timeZone;
				}
			}
			this.logger.H(2, "Connection", "The local timezone is " + localId + ", the server timezone is " + serverZone);
			return SessionState.e(serverZone, this);
		}

		/// <summary>
		/// Passes the name to ClientPackets.t, sends USE with it, and then records the name on the
		/// session; an empty name does nothing.
		/// </summary>
		private void UseDatabase(string databaseName)
        {
			QueryCommand command = new QueryCommand();
			qZV sql = new qZV();
			qZV name = new qZV();
			name.d(databaseName);
			if (name.v() > 0)
			{
				ClientPackets.t(name);
				sql.d("USE ");
				sql.t(name.C());
                command.S(this.session, sql.C(), this.logger);
                command.gN(null, false);
                this.session.J(name.C());
			}
		}

		/// <summary>
		/// Returns defaultValue whenever int.Parse throws, which covers null, empty, non-numeric
		/// and out-of-range text: ParseInt("abc", 30) is 30 and ParseInt("99999999999", 0) is 0.
		/// </summary>
		private int ParseInt(string text, int defaultValue)
        {
			int result;
			try
			{
				result = int.Parse(text);
			}
			catch (System.Exception)
			{
				result = defaultValue;
			}
			return result;
		}

		private ConnectionLog GetActiveLogger()
        {
			if (this.logger.P())
			{
				return this.logger;
			}
			return null;
		}

		private static int ParseCertStoreType(string text)
        {
			int storeType = Wr.dU(text);
			if (storeType == -1)
			{
				storeType = 0;
			}
			return storeType;
		}

		public bool ss()
        {
			return this.transport != null && this.transport.S();
		}

		public int hu()
        {
			return this.maxPacketSize;
		}

		public int hQ()
        {
			return this.serverThreadId;
		}

		/// <summary>
		/// Only a positive value changes the transport timeout; zero or a negative value keeps the
		/// current one, and cT restores the configured timeout.
		/// </summary>
		public void C(int timeoutSeconds)
        {
			if (timeoutSeconds > 0)
			{
				this.transport.tJ(timeoutSeconds);
			}
		}

		public void cT()
        {
			this.transport.tJ(this.timeout);
		}

		public MariaDBPacketBuffer cF()
        {
			return this.transport.w();
		}
	}
}
