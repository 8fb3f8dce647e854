/*
 * Holds one PostgreSQL server session for the data layer. The constructor reads every connection
 * property into fields through SetProperty. OpenTransport configures the network wrapper for SSH,
 * firewall and SSL, and Connect runs the startup exchange, passing each parameter the server
 * reports back through the same SetProperty. Statements share one channel guarded by the
 * channelLock semaphore: EnterOperation waits for it and switches command scopes when needed,
 * ReleaseOperation hands it back, and CancelStatement uses cancelFlags to abort statements still
 * waiting, by scope name. Type names and oids are cached in static maps shared by every instance,
 * and some metadata and type lookups run on one lazily opened helper connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using EvdeFen.Sql;

namespace PostgresDriver
{
    /// <summary>
    /// The public methods in the IQueryExecutor region are what statements, metadata queries and
    /// the session layer call. The callbacks near the end receive transport events once SetCallback
    /// has registered this instance.
    /// </summary>
    internal class PostgresConnection : ConnectionBase, IQueryExecutor
    {
        #region "Members"

        /// <summary>
        /// Created once per instance by OpenTransport. Shutdown does not clear it, so ResetState
        /// reuses the same wrapper. Its IsLogging result is what this class checks before using the
        /// channel, and a false result there is treated as a failed or lost connection.
        /// </summary>
        private ProtocolTraceWrapper transport;

        /// <summary>
        /// Created lazily by EnsurePacketStream when a statement first takes the channel, and
        /// discarded by ReleasePacketStream on shutdown. EnterOperation hands this same instance to
        /// every statement.
        /// </summary>
        private PacketStream packetStream;

        /// <summary>
        /// Taken from the "_userconnection" property and suffixed with the index for helper
        /// connections, so "main" with index 4 becomes "main.4". It prefixes every log line and is
        /// given to the transport as its name.
        /// </summary>
        private string connectionLabel;

        /// <summary>
        /// 0 for the primary session. Helper and cancel connections receive one of the Kind values.
        /// Any nonzero value skips session settings, type-name loading and the transport callback.
        /// </summary>
        private int connectionIndex = 0;

        private string user = null;

        private string database;
        private string cluster;

        private string encoding = "UTF-8";

        private string password = "";

        private string timeZone = null;

        /// <summary>
        /// In seconds. SetProperty falls back to 10 when the value cannot be parsed, LoadProperties
        /// rejects negative values, and it turns 0 into int.MaxValue, which means no practical
        /// limit.
        /// </summary>
        private int timeout = 10;
        private string server = "localhost";
        private int port = 5432;
        /// <summary>
        /// Derived from server_version in SetProperty: 1 when the version text splits on dots, then
        /// back to 0 for major version 8 when the second part fails the JY test or does not start
        /// with "0".
        /// </summary>
        private int versionFlag = 0;
        private IsolationLevel isolation = IsolationLevel.ReadCommitted;
        private string serverVersion;

        private string serverTimeZone;

        private bool convertDateTimeToGmt = false;

        private int majorVersion;

        private int backendProcessId;

        private int backendSecretKey;

        private bool autoCommit = true;

        /// <summary>
        /// Advanced only by NextRequestId, so the first id handed out is 1.
        /// </summary>
        private int requestCounter = 0;

        private string firewallType;

        private string firewallServer;

        private int firewallPort = 0;

        private string firewallUser = null;

        private string firewallPassword = null;

        /// <summary>
        /// SSL starts on or off according to DataAccessFactory.isRegistered until a UseSSL property
        /// sets it explicitly.
        /// </summary>
        private bool useSsl = DataAccessFactory.isRegistered;

        private int sslClientCertType = 0;

        private string sslClientCert = null;

        private string sslClientCertPassword = null;

        private string sslClientCertSubject = null;

        private string sslServerCert = null;

        private bool useSsh = false;

        private string sshAuthMode;

        private int sshClientCertType = 0;

        private string sshClientCert = null;

        private string sshClientCertPassword = null;

        private string sshClientCertSubject = null;

        private string sshServer = null;

        private int sshPort = 0;

        private string sshUser = null;

        private string sshPassword = null;

        private string sshServerFingerprint = null;

        private string[] browsableSchemas = null;

        /// <summary>
        /// Holds at most one holder, the statement currently using the channel. EnterOperation
        /// waits on it and ReleaseOperation releases it. CancelStatement instead takes a plain
        /// monitor lock on the same object, which is independent of the semaphore count.
        /// </summary>
        private System.Threading.Semaphore channelLock = new System.Threading.Semaphore(1, 1);

        /// <summary>
        /// Scope name mapped to a cancelled flag. Every access is done inside lock(cancelFlags).
        /// EnterOperation adds waiting scopes with false, CancelStatement and MarkAllCancelled set
        /// flags to true, and a waiter that finds true throws a retryable exception.
        /// </summary>
        private KeyValueMap<string, bool> cancelFlags = new KeyValueMap<string, bool>();

        private ConverterSet primaryConverter = null;

        private ConverterSet secondaryConverter = null;

        private AuthenticationEngine authenticationEngine = null;

        /// <summary>
        /// The last statement EnterOperation gave the channel to. CloneForStatement and
        /// CancelStatement compare against it, and its parent command decides whether a newly
        /// entering statement must switch scope first.
        /// </summary>
        private Statement activeStatement = null;

        /// <summary>
        /// True only while EnterOperation resets and runs a different parent command. During that
        /// window nested EnterOperation and ReleaseOperation calls return at once, so the scope's
        /// own statements reuse the current stream without waiting on channelLock again.
        /// </summary>
        private bool switchingScope = false;

        /// <summary>
        /// Shared by all instances and guarded by TypeLock. It maps type oid text to type name and
        /// is filled by LoadTypeNames. GetCachedTypeName also stores base-type results and empty
        /// misses here.
        /// </summary>
        private static KeyValueMap<string, string> typeNames = null;

        /// <summary>
        /// Type name mapped to its integer oid, filled alongside typeNames. GetTypeOid reads it and
        /// returns 0 for names that are not present.
        /// </summary>
        private static KeyValueMap<string, int> typeOids = null;

        private static object TypeLock = new object();

        private int verbosity = 0;

        private string logFile = null;

        /// <summary>
        /// True while this instance runs its own pg_type queries. Meanwhile GetTypeName returns ""
        /// and ShouldSkipMetadata returns true, so reading those result sets does not start further
        /// type lookups.
        /// </summary>
        private bool suppressTypeLookup = false;

        private string[] catalogs = null;

        private AuthSchemeBase authScheme = null;

        /// <summary>
        /// The three option sets differ only in their format strings and last flag: Quoted uses
        /// "\"{0}\"" with "@{0}", Dollar uses "\"{0}\"" with "${0}", and Plain uses "{0}" with
        /// "${0}".
        /// </summary>
        public static EvdeFen.Sql.RebuildOptions QuotedRebuildOptions = new EvdeFen.Sql.RebuildOptions("\"{0}\"", "@{0}", true, false, true, false, false);

        public static EvdeFen.Sql.RebuildOptions DollarRebuildOptions = new EvdeFen.Sql.RebuildOptions("\"{0}\"", "${0}", true, false, true, false, false);

        public static EvdeFen.Sql.RebuildOptions PlainRebuildOptions = new EvdeFen.Sql.RebuildOptions("{0}", "${0}", true, false, true, false, true);

        private EvdeFen.Sql.ILogger logger = null;
        private PostgresConnection helperConnection;
        /// <summary>
        /// null while the session is open, "OK" after a normal Disconnect, and any other text after
        /// OnDisconnected. CheckError throws whatever is stored here unless iR matches it to "OK".
        /// </summary>
        private string closeReason = null;
        private bool sessionFlag;
        private bool pending;
        private bool nestedSchemas;
        /// <summary>
        /// Filled by the static constructor with five privilege names. ParsePrivileges rejects any
        /// upper-cased name that is not a key here.
        /// </summary>
        private static KeyValueMap<string, string> SupportedPrivileges = new KeyValueMap<string, string>();
        private SocketFactory socketFactory;
        private EvdeFen.Sql.IDataConnection dataConnection;
        private int maxConnectionBuffers;
        private string s3Bucket = null;
        private BulkStrategy bulkStrategy = null;

        /// <summary>
        /// Kept at 0 or above by SetProperty. UsesFetchSize only reports it as active when the
        /// isolation level is None.
        /// </summary>
        private int fetchSize = 0;

        /// <summary>
        /// The chunk size FormatValue uses for streamed binary values, and the base for the three
        /// bufferPool sizes.
        /// </summary>
        private static int BufferSize = 512;

        /// <summary>
        /// Upper-case digit table that WriteHex indexes with each 4-bit half of a byte.
        /// </summary>
        private static readonly char[] HexDigits = new char[16]
        {
            '0',
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            'A',
            'B',
            'C',
            'D',
            'E',
            'F'
        };

        /// <summary>
        /// The Kind values are passed as the connection index when helper or cancel connections are
        /// created. Only index 0 (KindPrimary) gets session settings, type loading and the
        /// transport callback.
        /// </summary>
        public static int KindPrimary = 0;
        public static int KindTypeLookup = 1;
        public static int KindSecondary = 2;
        public static int KindRelated = 3;
        public static int KindMetadata = 4;
        public static int KindColumns = 5;
        public static int KindExtended = 6;

        private string[] privileges = null;

        private string[] ignoredSchemas = null;

        /// <summary>
        /// Result-set metadata is fetched by default only when DataAccessFactory.isRegistered is
        /// false. The FetchResultSetMetadata property overrides this.
        /// </summary>
        private bool fetchMetadata = !DataAccessFactory.isRegistered;

        private bool bypassSessionInit = false;

        private bool readOnly = false;

        private bool stripNulls = false;

        private bool cancelPending = false;

        private bool flushBuffers = false;

        private string s3BucketFolder = "";

        private bool browsePartitions = false;

        private string crdbVersion = null;

        private bool includeTableTypes = false;

        private bool supportUnboundedColumns = false;

        /// <summary>
        /// Built with 512, 4096 and 32768, the BufferSize multiples. RentBuffer draws from it, and
        /// FormatValue rents a BufferSize buffer for each stream it encodes.
        /// </summary>
        private BufferPool bufferPool = new BufferPool(BufferSize, 8 * BufferSize, 64 * BufferSize);
        #endregion "Members"

        /// <summary>
        /// These keys are the full set of privilege names the Visibility property may list.
        /// </summary>
        static PostgresConnection()
        {
            PostgresConnection.SupportedPrivileges.Ak("SELECT", "SELECT");
            PostgresConnection.SupportedPrivileges.Ak("INSERT", "INSERT");
            PostgresConnection.SupportedPrivileges.Ak("UPDATE", "UPDATE");
            PostgresConnection.SupportedPrivileges.Ak("DELETE", "DELETE");
            PostgresConnection.SupportedPrivileges.Ak("REFERENCES", "REFERENCES");
        }

        /// <summary>
        /// The order of steps matters. Logging is configured first so that TestClientEncoding and
        /// later steps can log, the converters exist before properties are applied, and
        /// LoadProperties runs every property through SetProperty before the encoding is tested.
        /// The logger field is assigned only after all of this.
        /// </summary>
        public PostgresConnection(EvdeFen.Sql.ILogger logger, EvdeFen.Sql.IDataConnection connection, int index)
        {
            dataConnection = connection;
            connectionIndex = index;

            socketFactory = ((ConnectionHandle)connection).dd();

            connectionLabel = connection.GetConnectionProperty("_userconnection");
            // Helper and cancel connections pass a nonzero index, which gives them their own
            // suffixed label in the logs.
            if (connectionIndex > 0)
            {
                connectionLabel = string.Format("{0}.{1}", connectionLabel, index);
            }

            ConfigureLogging(connection);

            readOnly = GetBoolProperty(connection, "readonly");

            InitializeConverters(connection);

            LoadProperties(connection);

            TestClientEncoding();
            this.logger = logger;

            // Both flags are true only when the cached value compares equal to
            // ValueCache.SyncRoot. Otherwise they stay false, and GetSchemaPath returns null
            // whenever nestedSchemas is false.
            sessionFlag = (ValueCache.Instance.GetValue(ValueCache.CacheKey.SessionFlag) == ValueCache.SyncRoot);
            pending = false;
            nestedSchemas = (ValueCache.Instance.GetValue(ValueCache.CacheKey.NestedSchemas) == ValueCache.SyncRoot);
        }

        /// <summary>
        /// secondaryConverter is produced from primaryConverter through j after the primary has
        /// received its T, Z and y calls. Both converters then receive the convertdatetimetogmt
        /// flag, which is read directly from the connection here rather than from the field
        /// SetProperty fills.
        /// </summary>
        private void InitializeConverters(EvdeFen.Sql.IDataConnection c)
        {
            primaryConverter = ((ConnectionHandle)c).tt().j();
            primaryConverter.T(false);
            primaryConverter.Z("");
            primaryConverter.y(true);
            secondaryConverter = primaryConverter.j();
            secondaryConverter.Z("");

            bool aj = GetBoolProperty(c, "convertdatetimetogmt");
            secondaryConverter.c(aj);

            primaryConverter.c(aj);
            secondaryConverter.T(aj);
        }

        /// <summary>
        /// Encoding.GetEncoding throws ArgumentException for an unknown encoding name. Only that
        /// exception is turned into an "Unsupported client encoding" error. Any other exception is
        /// swallowed and construction goes on.
        /// </summary>
        private void TestClientEncoding()
        {
            try
            {
                Encoding.GetEncoding(encoding);

                LogMessage("Test client encoding ok: " + encoding, 4);
            }
            catch (Exception ex)
            {
                if (ex is ArgumentException)
                {
                    throw new Exception("Unsupported client encoding: " + encoding);
                }
            }
        }

        /// <summary>
        /// With verbosity "3" and a log file set, messages up to level 3 are written. A missing or
        /// non-numeric verbosity becomes 0, which leaves logFile null, so IsLogEnabled is false at
        /// every level. An empty logfile value is also treated as null.
        /// </summary>
        private void ConfigureLogging(EvdeFen.Sql.IDataConnection c)
        {
            verbosity = ParseInt(c.GetConnectionProperty("verbosity"), 0);
            string o1 = c.GetConnectionProperty("logfile");
            o1 = (string.IsNullOrEmpty(o1) ? null : o1);
            logFile = ((verbosity >= 1) ? o1 : null);
        }

        /// <summary>
        /// The authenticator is created before any property is applied, so GetUser and GetPassword
        /// can consult it. Validation of timeout and bulk settings runs only after every property
        /// has been read.
        /// </summary>
        private void LoadProperties(EvdeFen.Sql.IDataConnection c)
        {
            EnsureAuthScheme();

            // These two defaults are written back into the connection. SetProperty has no branch
            // for these names, so the loop below passes them through without effect.
            if (StringChecks.JY(c.GetConnectionProperty("IntConfigMaxLineLength")))
            {
                c.SetConnectionProperty("IntConfigMaxLineLength", "65536");
            }

            if (StringChecks.JY(c.GetConnectionProperty("IntConfigInBufferSize")))
            {
                c.SetConnectionProperty("IntConfigInBufferSize", "0x400000");
            }

            // Properties are applied in the order ListConnectionPropertyNames returns them, and a
            // later value for the same field overwrites an earlier one. The exception is
            // "username", which only fills user while user is still unset.
            foreach (string o6 in c.ListConnectionPropertyNames())
            {
                SetProperty(o6, c.GetConnectionProperty(o6));
            }

            // Negative values throw here, and 0 becomes int.MaxValue. Because SetProperty already
            // fell back to 10 for unparsable text, only explicit numbers reach these checks.
            if (timeout < 0)
            {
                throw new Exception("Timeout value should be zero or positive integer number");
            }
            if (timeout == 0)
            {
                timeout = int.MaxValue;
            }

            // S3 staging is enabled only by InsertMode=S3Staging. It then needs a bucket name plus
            // AWSAccessKey and AWSSecretKey, and the two keys are read from the connection itself
            // rather than stored in fields.
            if (bulkStrategy != null)
            {
                if (StringChecks.JY(s3Bucket))
                {
                    throw new Exception("Unknown AWS S3 bucket name to use for bulk staging.");
                }
                if (StringChecks.JY(dataConnection.GetConnectionProperty("AWSAccessKey")))
                {
                    throw new Exception("Unknown access key to connect to AWS S3.");
                }
                if (StringChecks.JY(dataConnection.GetConnectionProperty("AWSSecretKey")))
                {
                    throw new Exception("Unknown secret key to connect to AWS S3.");
                }
            }
        }

        /// <summary>
        /// Returns u when the JY test holds for the text, or when int.Parse throws. For example
        /// "5433" gives 5433, while "abc" or a value too large for an int gives the fallback.
        /// </summary>
        private static int ParseInt(string c, int u)
        {
            try
            {
                return (StringChecks.JY(c) ? u : int.Parse(c));
            }
            catch (Exception)
            {
                return u;
            }
        }

        /// <summary>
        /// Writes two hex digits for each of the first l bytes. For byte 175 (0xAF), (175 &amp;
        /// 240) &gt;&gt; 4 = 10 selects 'A' and 175 &amp; 15 = 15 selects 'F'. The count l lets
        /// stream chunks pass a buffer that is only partly filled.
        /// </summary>
        public static void WriteHex(SqlBuilder2 o, byte[] e, int l)
        {
            for (int j = 0; j < l; j++)
            {
                o.CM(HexDigits[(e[j] & 240) >> 4]);
                o.CM(HexDigits[e[j] & 15]);
            }
        }

        /// <summary>
        /// Only PgsqlException is turned into false. Any other exception raised while reading or
        /// converting the property propagates to the caller.
        /// </summary>
        public static bool GetBoolProperty(EvdeFen.Sql.IDataConnection c, string o2)
        {
            try
            {
                bool r = StringChecks.ih(c.GetConnectionProperty(o2), false);
                return r;
            }
            catch (PgsqlException)
            {
                return false;
            }
        }
        /// <summary>
        /// True for exactly five runtime types: string, char, DateFormatter, Guid and byte. Every
        /// other type, null included, gives false.
        /// </summary>
        public static bool IsPlainScalar(object o)
        {
            bool r = o is string || o is char || o is DateFormatter || o is Guid || o is byte;
            return r;
        }

        #region "IQueryExecutor"

        /// <summary>
		/// Creates new network connection to PostgreSQL server.
		/// If no exception thrown then connection is established and session was initialized.
		/// </summary>
		private void Connect()
        {
            OpenTransport();
            // The startup exchange must succeed before anything else; ThrowIfError rethrows its
            // failure. Each reported pair of name and value then goes through SetProperty, so
            // server_version and similar parameters update majorVersion, versionFlag and the other
            // fields exactly as configured properties do.
            SaslExchange o7 = new SaslExchange(this, useSsl);
            TraceLog.Create(o7).ThrowIfError();
            foreach (string[] array2 in o7.GetMessageHistory())
            {
                SetProperty(array2[0], array2[1]);
            }
            // The process id and secret key are kept so that CloneForStatement can later send a
            // cancel request for this session from a separate connection.
            backendProcessId = o7.GetStepNumber();
            backendSecretKey = o7.GetLengthLimit();
            LogConnected();
            // Only the primary connection loads the shared type tables. Helper connections rely on
            // the static maps the primary fills.
            if (connectionIndex == 0)
            {
                LoadTypeNames();
            }
        }

        public string GetConnectionLabel()
        {
            string q = connectionLabel;
            return q;
        }

        /// <summary>
        /// Pre-increments and returns the new value: 1 on the first call, 2 on the next.
        /// </summary>
        public int NextRequestId()
        {
            int q = requestCounter = requestCounter + 1;
            return q;
        }

        /// <summary>
        /// Acts only when u is the statement now holding the channel. A second instance with index
        /// KindSecondary is built from the same data connection, and it sends the cancel request
        /// carrying this session's process id and secret key over its own transport.
        /// </summary>
        public void CloneForStatement(Statement u)
        {
            if (u == activeStatement)
            {
                PostgresConnection o = new PostgresConnection(logger, dataConnection, KindSecondary);
                o.SendCancelRequest(backendProcessId, backendSecretKey, useSsl);
            }
        }

        /// <summary>
        /// Skips the close round trip when the statement name fails the JY check, which happens for
        /// statements that were never named.
        /// </summary>
        public void CloseStatementIfNamed(string o, ResultSetBase i)
        {
            if (!StringChecks.JY(o))
            {
                CloseQueryStatement(o, i);
            }
        }

        /// <summary>
        /// Runs on the throwaway instance built by CloneForStatement: it opens a fresh transport,
        /// sends the cancel packet, and then calls Shutdown(false) so that no termination message
        /// follows.
        /// </summary>
        private void SendCancelRequest(int o, int u, bool e)
        {
            OpenTransport();
            TraceLog.WriteLine(2, this, "Request to cancel query.");
            PagedSaslExchange o7 = new PagedSaslExchange(this, o, u, e);
            TraceLog.Create(o7).ThrowIfError();
            Shutdown(false);
        }

        /// <summary>
        /// Sends the close for the named statement o3 through a ProbeMessage tied to result set u.
        /// ThrowIfError turns any failure into an exception.
        /// </summary>
        internal void CloseQueryStatement(string o3, ResultSetBase u)
        {
            TraceLog.WriteLine(2, this, "Request to close query statement.");
            ProbeMessage o7 = new ProbeMessage(o3, this, u);
            TraceLog.Create(o7).ThrowIfError();
        }

        private string Join(string o, string c)
        {
            string s = string.Format("{0}{1}", o, c);
            return s;
        }

        /// <summary>
        /// Returns null rather than an empty list for helper connections or when
        /// BypassSessionInitialization is set, so callers must handle null. Otherwise the list
        /// always contains extra_float_digits, and may also hold timezone and search_path pairs.
        /// </summary>
        private ItemList<string[]> BuildSessionSettings()
        {
            if (connectionIndex > 0 || IsSessionInitBypassed())
            {
                LogMessage("Session customization bypassed", 2);
                return null;
            }
            ItemList<string[]> o2 = new ItemList<string[]>();

            // When no TimeZone property was given, the local UTC offset is used: for example
            // -05:00 gives Hours -5 and Minutes 0, so num2 becomes 5, text becomes "-", and the
            // result is "-05:00". Both parts are padded to two digits.
            if (DataAccessFactory.isEnabled && StringChecks.JY(timeZone))
            {
                TimeZone currentTimeZone = System.TimeZone.CurrentTimeZone;
                TimeSpan utcOffset = currentTimeZone.GetUtcOffset(DateTime.Now);
                string text = "+";
                int num = utcOffset.Minutes;
                int num2 = utcOffset.Hours;
                if (num < 0)
                {
                    num = -num;
                }
                if (num2 < 0)
                {
                    num2 = -num2;
                    text = "-";
                }
                string offsetText = string.Format("{0}{1}:{2}", text, num2.ToString("D2"), num.ToString("D2"));
                timeZone = offsetText;
            }
            // num3 is true when there is still no time zone, in which case the timezone pair is
            // left out of the list.
            bool num3 = StringChecks.JY(timeZone);
            if (IsLogEnabled(1))
            {
                if (!num3)
                {
                    LogMessage(Join("Client time zone (including DST): ", timeZone), 1);
                }
                else
                {
                    LogMessage("Sending client time zone suppressed", 1);
                }
            }
            if (!num3)
            {
                o2.Add(new string[]
                {
                    "timezone",
                    timeZone
                });
            }
            // Added unconditionally for every primary session that is not bypassed.
            o2.Add(new string[]
            {
                "extra_float_digits",
                "2"
            });

            // Each schema is wrapped in double quotes, and the flag puts the comma piece before
            // every schema except the first. For public and sales this builds "public","sales" as
            // the search_path value.
            if (browsableSchemas != null)
            {
                SqlBuilder2 o9 = new SqlBuilder2();
                bool flag = false;
                string[] array = browsableSchemas;
                for (int i = 0; i < array.Length; i++)
                {
                    string value = array[i];
                    if (flag)
                    {
                        o9.CM(",");
                    }
                    o9.CM("\"").CM(value).CM("\"");
                    flag = true;
                }
                o2.Add(new string[]
                {
                    "search_path",
                    o9.ToString()
                });
            }
            return o2;
        }

        private void LogConnected()
        {
            if (!IsLogEnabled(1))
            {
                return;
            }
            // Produces text such as: Successfully connected to server [server version '12.3';
            // server timezone 'UTC'].
            string text = Join("server version '", serverVersion + "'");
            string text2 = Join("; server timezone '", serverTimeZone + "'");
            string o = Join("Successfully connected to server [", text + text2 + "]");

            LogMessage(o, 1);
        }

        /// <summary>
        /// The list is split on commas, and entries failing the JY test are skipped. Each remaining
        /// name is upper-cased and must be a SupportedPrivileges key, or construction fails. A
        /// repeated name keeps the spelling it had on first appearance, so "select,SELECT" yields
        /// one entry.
        /// </summary>
        private void ParsePrivileges(string c)
        {
            string[] array = StringChecks.YX(c, ",");
            if (array == null)
            {
                return;
            }
            KeyValueMap<string, string> o3 = new KeyValueMap<string, string>();
            string[] array2 = array;
            for (int i = 0; i < array2.Length; i++)
            {
                string str = array2[i];
                if (StringChecks.JY(str))
                {
                    continue;
                }
                string text = str.ToUpper();
                if (!SupportedPrivileges.ContainsKey(text))
                {
                    throw new Exception("Not supported privilege restriction: " + text);
                }
                if (!o3.ContainsKey(text))
                {
                    o3.Ak(text, str);
                }
            }
            // The array is rebuilt from the map on every call, so a later Visibility value
            // replaces the earlier list completely.
            privileges = new string[o3.r()];
            int num = 0;
            using (IEnumerator<string> enumerator2 = o3.U().GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    string str2 = enumerator2.Current;
                    privileges[num++] = str2;
                }
            }
        }

        /// <summary>
        /// Returns null both for empty input and when splitting yields no items. BrowsAbleSchemas
        /// and IgnoredSchemas therefore never hold an empty array.
        /// </summary>
        private string[] SplitList(string c)
        {
            if (StringChecks.JY(c))
            {
                return null;
            }
            string[] result = StringChecks.X(c, true, ",", false);
            return (result != null && result.Length != 0) ? result : null;
        }

        /// <summary>
        /// A chain of name tests in which the first match wins and returns. Names that match
        /// nothing are ignored. The same method handles configured properties and parameters
        /// reported by the server during Connect.
        /// </summary>
        private void SetProperty(string c, string u)
        {
            if (StringHelper.o(c, "user"))
            {
                user = u;
                return;
            }
            if (StringHelper.o(c, "username"))
            {
                // "user" always sets the field, while "username" only fills it when it is still
                // unset. "user" therefore takes effect in either order.
                if (StringChecks.JY(user))
                {
                    user = u;
                }
                return;
            }
            if (StringHelper.o(c, "password"))
            {
                password = u;
                return;
            }
            if (StringHelper.o(c, "database"))
            {
                database = u;
                return;
            }
            if (StringHelper.o(c, "cluster"))
            {
                cluster = u;
                return;
            }
            if (StringHelper.o(c, "server") || StringHelper.o(c, "host"))
            {
                // A null or empty host falls back to "localhost".
                server = ((u == null || u.Length == 0) ? "localhost" : u);
                return;
            }
            if (StringHelper.o(c, "port"))
            {
                // An unparsable port falls back to 5432.
                port = ParseInt(u, 5432);
                return;
            }
            if (StringHelper.o(c, "UseSSL"))
            {
                useSsl = StringChecks.ih(u, false);
                return;
            }
            if (StringHelper.o(c, "SSLClientCertType"))
            {
                sslClientCertType = StringChecks.dz(u);
                return;
            }
            if (StringHelper.o(c, "SSLClientCert"))
            {
                sslClientCert = u;
                return;
            }
            if (StringHelper.o(c, "SSLClientCertPassword"))
            {
                sslClientCertPassword = u;
                return;
            }
            if (StringHelper.o(c, "SSLClientCertSubject"))
            {
                sslClientCertSubject = u;
                return;
            }
            if (StringHelper.o(c, "SSLServerCert"))
            {
                sslServerCert = u;
                return;
            }
            if (StringHelper.o(c, "FirewallServer"))
            {
                firewallServer = u;
                return;
            }
            if (StringHelper.o(c, "FirewallUser"))
            {
                firewallUser = u;
                return;
            }
            if (StringHelper.o(c, "FirewallPassword"))
            {
                firewallPassword = u;
                return;
            }
            if (StringHelper.o(c, "FirewallPort"))
            {
                firewallPort = ParseInt(u, 0);
                return;
            }
            if (StringHelper.o(c, "FirewallType"))
            {
                firewallType = u;
                return;
            }
            if (StringHelper.o(c, "Timeout"))
            {
                timeout = ParseInt(u, 10);
                return;
            }
            if (StringHelper.o(c, "UseSSH"))
            {
                useSsh = StringChecks.ih(u, false);
                return;
            }
            if (StringHelper.o(c, "SSHAuthMode"))
            {
                sshAuthMode = u;
                return;
            }
            if (StringHelper.o(c, "SSHClientCertType"))
            {
                sshClientCertType = StringChecks.dz(u);
                return;
            }
            if (StringHelper.o(c, "SSHClientCert"))
            {
                sshClientCert = u;
                return;
            }
            if (StringHelper.o(c, "SSHClientCertPassword"))
            {
                sshClientCertPassword = u;
                return;
            }
            if (StringHelper.o(c, "SSHClientCertSubject"))
            {
                sshClientCertSubject = u;
                return;
            }
            if (StringHelper.o(c, "SSHServer"))
            {
                sshServer = u;
                return;
            }
            if (StringHelper.o(c, "SSHPort"))
            {
                sshPort = ParseInt(u, 0);
                return;
            }
            if (StringHelper.o(c, "SSHUser"))
            {
                sshUser = u;
                return;
            }
            if (StringHelper.o(c, "SSHPassword"))
            {
                sshPassword = u;
                return;
            }
            if (StringHelper.o(c, "SSHServerFingerPrint"))
            {
                sshServerFingerprint = u;
                return;
            }
            if (StringHelper.o(c, "server_version"))
            {
                serverVersion = u;
                // "8.0.3" gives majorVersion 8 and keeps versionFlag 1, because the second part
                // "0" starts with "0". "8.4" resets versionFlag to 0. "12.3" gives 12 with flag 1.
                // A non-numeric first part makes majorVersion 7.
                string[] array = StringChecks.YX(u, ".");
                if (array != null)
                {
                    if (array.Length > 0)
                    {
                        majorVersion = ParseInt(array[0], 7);
                    }
                    versionFlag = 1;
                    if (majorVersion == 8 && array.Length > 1)
                    {
                        string text = array[1];
                        if (StringChecks.JY(text) || !text.StartsWith("0"))
                        {
                            versionFlag = 0;
                        }
                    }
                }
                return;
            }
            if (StringHelper.o(c, "BrowsAbleSchemas"))
            {
                // Once set, browsableSchemas takes precedence: GetIgnoredSchemas returns null and
                // BuildSessionSettings sends these schemas as search_path.
                browsableSchemas = SplitList(u);
                return;
            }
            if (StringHelper.o(c, "TimeZone"))
            {
                timeZone = u;
                return;
            }
            if (StringHelper.o(c, "servertimezone"))
            {
                serverTimeZone = u;
                return;
            }
            if (StringHelper.o(c, "convertdatetimetogmt"))
            {
                convertDateTimeToGmt = StringChecks.ih(u, false);
                return;
            }
            if (StringHelper.o(c, "Visibility"))
            {
                ParsePrivileges(u);
                return;
            }
            if (StringHelper.o(c, "IgnoredSchemas"))
            {
                ignoredSchemas = SplitList(u);
                return;
            }
            if (StringHelper.o(c, "FetchResultSetMetadata"))
            {
                // When the value is unusable, the fallback passed is
                // DataAccessFactory.isRegistered, which is the opposite of the field's initial
                // value.
                fetchMetadata = StringChecks.ih(u, DataAccessFactory.isRegistered);
                return;
            }
            if (StringHelper.o(c, "StripOutNulls"))
            {
                stripNulls = StringChecks.ih(u, false);
                return;
            }
            if (StringHelper.o(c, "BypassSessionInitialization"))
            {
                bypassSessionInit = StringChecks.ih(u, false);
                return;
            }
            if (StringHelper.o(c, "CancelPendingStatement"))
            {
                cancelPending = StringChecks.ih(u, false);
                return;
            }
            if (StringHelper.o(c, "FlushSessionBuffersPool"))
            {
                flushBuffers = StringChecks.ih(u, false);
                return;
            }
            if (StringHelper.o(c, "MaxConnectionBuffers"))
            {
                // Negative results are clamped to 0.
                maxConnectionBuffers = StringChecks.rS(u);
                if (maxConnectionBuffers < 0)
                {
                    maxConnectionBuffers = 0;
                }
                return;
            }
            if (StringHelper.o(c, "S3Bucket"))
            {
                s3Bucket = StripS3Prefix(u);
                if (!StringChecks.iR(s3Bucket, u))
                {
                    dataConnection.SetConnectionProperty("S3Bucket", s3Bucket);
                }
                return;
            }
            if (StringHelper.o(c, "S3BucketFolder"))
            {
                s3BucketFolder = u;
                return;
            }
            if (StringHelper.o(c, "InsertMode"))
            {
                // Only the value "S3Staging" has an effect. It takes the bulk strategy from
                // ValueCache, which LoadProperties then requires bucket and AWS keys for.
                if (StringChecks.iR(u, "S3Staging"))
                {
                    bulkStrategy = (BulkStrategy)ValueCache.Instance.GetValue(ValueCache.CacheKey.BulkStrategy);
                }
                return;
            }
            if (StringHelper.o(c, "BrowsePartitions"))
            {
                browsePartitions = (StringChecks.ih(u, true));
                return;
            }
            if (StringHelper.o(c, "crdb_version"))
            {
                crdbVersion = u;
                return;
            }
            if (StringHelper.o(c, "IncludeTableTypes"))
            {
                includeTableTypes = (StringChecks.ih(u, true));
                return;
            }
            if (StringHelper.o(c, "SupportUnboundedColumns"))
            {
                supportUnboundedColumns = (StringChecks.ih(u, false));
                return;
            }
            // This branch does not return, but nothing follows the if/else. FetchSize is tested
            // only in the else branch, and any name that also fails that test is ignored.
            if (StringHelper.o(c, "SupportNativeDataType"))
            {
                bool nativeTypes = StringChecks.ih(u, false);
                if (dataConnection is ServerSession)
                {
                    // The upper-case type-name setting is applied only when the connection is a
                    // ServerSession whose IDataTypeExtension is a PostgresTypeMapper. In every
                    // other case the value is parsed and discarded.
                    EvdeFen.Sql.IDataTypeExtension dataTypeExtension = (EvdeFen.Sql.IDataTypeExtension)((ServerSession)(dataConnection)).tp(typeof(EvdeFen.Sql.IDataTypeExtension));
                    if (dataTypeExtension is PostgresTypeMapper)
                    {
                        ((PostgresTypeMapper)(dataTypeExtension)).SetUpperCaseTypeNames(nativeTypes);
                    }
                }
            }
            else
            {
                if (StringHelper.o(c, "FetchSize"))
                {
                    // Negative results are clamped to 0, so GetFetchSize and UsesFetchSize never
                    // see a negative value.
                    fetchSize = StringChecks.ij(u, 0);
                    if (fetchSize < 0)
                    {
                        fetchSize = 0;
                    }
                }
            }
        }

        private string StripS3Prefix(string u)
        {
            if (!StringChecks.JY(u) && u.Length > "s3://".Length && StringChecks.iR(StringHelper.o(u, 0, "s3://".Length), "s3://"))
            {
                return StringHelper.g(u, "s3://".Length);
            }
            return u;
        }

        /// <summary>
        /// Passes a null format, so non-binary values always take the converter's Le path.
        /// </summary>
        public string FormatLiteral(object c, SqlBuilder2 o)
        {
            string s = FormatValue(c, o, null);
            return s;
        }

        
        /// <summary>
        /// Byte arrays and streams become a hex bytea literal; for example {0x01, 0xFF} gives
        /// '\x01FF'::bytea. When the caller supplies o, the literal is written into it and null is
        /// returned. Only a builder created here is turned into the returned string. The converter
        /// branch does not use o at all.
        /// </summary>
        public string FormatValue(object c, SqlBuilder2 o, string u)
        {
            bool ownsBuilder = o == null;
            string result;
            if (c is byte[])
            {
                o = ((o == null) ? new SqlBuilder2() : o);
                o.CM('\'').CM("\\x");
                byte[] array = (byte[])c;
                WriteHex(o, array, array.Length);
                o.CM('\'').CM("::bytea");
                result = (ownsBuilder ? o.ToString() : null);
            }
            else if (c is IReadableStream)
            {
                IReadableStream o2 = (IReadableStream)c;
                o = ((o == null) ? new SqlBuilder2() : o);
                o.CM('\'').CM("\\x");
                // The pooled buffer is always returned in the finally block, even if reading the
                // stream or writing to the builder throws.
                PacketBuffer o3 = RentBuffer(BufferSize);
                try
                {
                    byte[] array = o3.E();
                    int num = 0;
                    // Reads at most min(S(), 512) bytes per pass and hex-encodes only the count
                    // actually read. A pass that yields a negative count ends the loop.
                    while (o2.S() > 0 && num >= 0)
                    {
                        num = o2.U(array, 0, System.Math.Min(o2.S(), BufferSize));
                        WriteHex(o, array, num);
                    }
                }
                finally
                {
                    o3.P();
                }
                o.CM('\'').CM("::bytea");
                result = (ownsBuilder ? o.ToString() : null);
            }
            else
            {
                // Le is used when no format is given, or when the value is a DateFormatter whose
                // je() returns 2. Otherwise w receives the format. A null conversion result
                // becomes the SQL literal null.
                string formatted = (u == null || (c is DateFormatter && ((DateFormatter)c).je() == 2)) ? GetPrimaryConverter().Le(c) : GetPrimaryConverter().w(c, u);
                result = ((formatted == null) ? "null" : formatted);
            }
            return result;
        }

        /// <summary>
        /// Needs a log file and a level no higher than verbosity. With verbosity 2, levels 1 and 2
        /// are written and level 4 is not.
        /// </summary>
        public bool IsLogEnabled(int u)
        {
            bool c = logFile != null && u <= (verbosity);
            return c;
        }

        /// <summary>
        /// Logging function
        /// </summary>
        /// <param name="c">Message</param>
        /// <param name="u">Level</param>
        /// <param name="aa">variable</param>
        public void LogMessage(string c, int u, params object[] aa)
        {
            if (!IsLogEnabled(u))
            {
                return;
            }
            // c is a composite format string filled from aa before the connection label is
            // prefixed.
            c = string.Format(c, aa);
            string o = string.Format("[Connection: {0}] {1}", connectionLabel, c);
            LogRegistry.Q(logFile).a(u, o);
        }

        public ConverterSet GetPrimaryConverter()
        {
            ConverterSet q = primaryConverter;
            return q;
        }

        public ConverterSet GetSecondaryConverter()
        {
            ConverterSet q = secondaryConverter;
            return q;
        }

        /// <summary>
        /// Gives statement c the shared packet stream. It waits for channelLock, refuses to go on
        /// when the transport is down, and first resets and runs c's parent command when a
        /// different scope held the channel. A statement for which hp() is true skips the waiting
        /// entirely.
        /// </summary>
        public PacketStream EnterOperation(Statement c)
        {
            PacketStream result;
            // Re-entrant calls made while a parent command is being switched in get the current
            // stream without touching the lock or activeStatement.
            if (switchingScope)
            {
                result = packetStream;
                return result;
            }
            if (!c.hp())
            {
                int busyCount = 0;
                int cachingCount = 0;
                int idleCount = 0;
                // Each failed TryWait pass inspects the statement currently holding the channel,
                // then sleeps 10 ms, plus another 200 ms when no statement is active.
                while (!TraceLog.TryWait(channelLock))
                {
                    Statement current = activeStatement;
                    string scopeName = (current != null) ? current.hf().GetScopeName() : null;
                    // A waiter whose active scope is flagged true drops that flag and throws
                    // RetryableException(false). Unknown scopes are added in lower case with
                    // false, so that CancelStatement can later flag them.
                    if (!StringChecks.JY(scopeName))
                    {
                        lock (cancelFlags)
                        {
                            if (cancelFlags.ContainsKey(scopeName))
                            {
                                if (cancelFlags.a(scopeName))
                                {
                                    cancelFlags.L(scopeName);
                                    throw new RetryableException(false);
                                }
                            }
                            else
                            {
                                cancelFlags.Ak(scopeName.ToLower(), false);
                            }
                        }
                    }
                    // When the holder reports hp(), the counter modulo 1 is zero on every pass, so
                    // DN(true) is called on the holder each time the wait repeats. Busy holders
                    // are only reported on the console, on every 20th pass in verbose mode.
                    if (current != null)
                    {
                        idleCount = 0;
                        if (current.hp())
                        {
                            busyCount = 0;
                            if (++cachingCount % 1 == 0)
                            {
                                if (TraceLog.isVerbose)
                                {
                                    Console.Out.WriteLine("Forced caching for the query: " + ((CursorRequestBase)current.hf()).IsCompleted());
                                }
                                current.DN(true);
                            }
                        }
                        else
                        {
                            cachingCount = 0;
                            if (TraceLog.isVerbose && ++busyCount % 20 == 0)
                            {
                                string text = (c.hf() is CursorRequestBase) ? ("Query: " + ((CursorRequestBase)c.hf()).IsCompleted()) : "";
                                text = text + "\n .. is waiting for the busy query: " + ((CursorRequestBase)current.hf()).IsCompleted();
                                Console.Out.WriteLine(text);
                            }
                        }
                    }
                    else
                    {
                        // With no active statement, the loop gives up after 20 idle passes,
                        // roughly 20 × 210 ms = 4.2 s, and continues without having taken the
                        // semaphore.
                        busyCount = 0;
                        cachingCount = 0;
                        if (++idleCount % 20 == 0)
                        {
                            TraceLog.WriteLine(6, this, "Communication channel acquired forcibly");
                            if (TraceLog.isVerbose)
                            {
                                Console.Out.WriteLine("Communication channel acquired forcibly");
                            }
                            break;
                        }
                        Thread.Sleep(200);
                    }
                    Thread.Sleep(10);
                }

                // Checked after the wait, so a connection that dropped while this statement was
                // queued raises RetryableException(true) instead of writing to a dead channel.
                if (!transport.IsLogging())
                {
                    throw new RetryableException(true);
                }
                EnsurePacketStream();
                // The scope holding the channel is the active statement's parent command, or the
                // statement itself when it has no parent. When c's parent differs, that parent is
                // reset and executed first, with switchingScope set so its own statements pass
                // straight through EnterOperation.
                IWorkItem scope = c.hf().GetParentCommand();
                if (scope != null)
                {
                    IWorkItem activeScope = null;
                    if (activeStatement != null)
                    {
                        activeScope = ((activeStatement.hf().GetParentCommand() != null) ? activeStatement.hf().GetParentCommand() : activeStatement.hf());
                    }
                    if ((object)activeScope != scope)
                    {
                        switchingScope = true;
                        try
                        {
                            scope.ResetState();
                            TraceLog.Create(scope).ThrowIfError();
                        }
                        finally
                        {
                            switchingScope = false;
                        }
                    }
                }
            }
            // Set on every path that reaches here, including statements that skipped the lock.
            activeStatement = c;
            result = packetStream;
            return result;
        }

        /// <summary>
        /// Releases the channel unless a scope switch is running, or u is false and c reports hp();
        /// in those cases the semaphore is left as it is. The statement's scope name is passed to
        /// cancelFlags.L under the map lock before the release.
        /// </summary>
        public void ReleaseOperation(Statement c, bool u)
        {
            if (switchingScope)
            {
                return;
            }
            if (!u && c.hp())
            {
                return;
            }
            string scopeName = c.hf().GetScopeName();
            if (!StringChecks.JY(scopeName))
            {
                lock (cancelFlags)
                {
                    cancelFlags.L(scopeName);
                }
            }
            TraceLog.ReleaseSemaphore(channelLock);
        }

        /// <summary>
        /// Calls Ak with true for every name that y yields, so every scope that is still waiting
        /// aborts on its next pass.
        /// </summary>
        private void MarkAllCancelled()
        {
            lock (cancelFlags)
            {
                foreach (string o in cancelFlags.y())
                {
                    cancelFlags.Ak(o, true);
                }
            }
        }

        /// <summary>
        /// Uses a monitor lock on channelLock, not the semaphore, so it can run while a statement
        /// holds the channel. A null name flags all waiting scopes and calls Dz on the active
        /// statement. A name that iR matches to the active scope calls Dz on that statement; any
        /// other name is flagged only if it is already registered.
        /// </summary>
        private void CancelStatement(string c)
        {
            lock (channelLock)
            {
                if (!GetNetClient().IsLogging())
                {
                    return;
                }
                Statement o8 = activeStatement;
                if (c == null)
                {
                    MarkAllCancelled();
                    if (o8 != null)
                    {
                        o8.Dz();
                    }
                }
                else
                {
                    bool flag = false;
                    if (o8 != null)
                    {
                        string scopeName = o8.hf().GetScopeName();
                        flag = StringChecks.iR(c, scopeName);
                    }
                    if (flag)
                    {
                        o8.Dz();
                    }
                    else
                    {
                        lock (cancelFlags)
                        {
                            if (cancelFlags.ContainsKey(c.ToLower()))
                            {
                                cancelFlags.Ak(c.ToLower(), true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Connects first and clears closeReason only if that succeeds, so a failed reconnect
        /// leaves the previous reason for CheckError.
        /// </summary>
        public void ResetState()
        {
            Connect();
            closeReason = null;
        }

        /// <summary>
        /// Records "OK" unless OnDisconnected already stored a reason. c = true cancels the running
        /// statement and lets Shutdown send the termination message. c = false only flags waiting
        /// scopes before shutting down.
        /// </summary>
        public void Disconnect(bool c)
        {
            if (closeReason == null)
            {
                closeReason = "OK";
            }
            if (c)
            {
                CancelCurrentStatement(null);
            }
            else
            {
                MarkAllCancelled();
            }
            Shutdown(c);
        }

        public void CancelCurrentStatement(string c)
        {
            CancelStatement(c);
        }

        /// <summary>
        /// Returns DataAccessFactory.tokenCache whenever it is set. Otherwise the static maps are
        /// built once under TypeLock: the first caller runs the pg_type query and later callers get
        /// the same map. suppressTypeLookup is set so the query's own result set does not call back
        /// into type lookups.
        /// </summary>
        public KeyValueMap<string, string> LoadTypeNames()
        {
            if (DataAccessFactory.tokenCache != null)
            {
                return DataAccessFactory.tokenCache;
            }
            lock (TypeLock)
            {
                if (PostgresConnection.typeNames != null)
                {
                    return PostgresConnection.typeNames;
                }
                PostgresConnection.typeNames = new KeyValueMap<string, string>();
                PostgresConnection.typeOids = new KeyValueMap<string, int>();
                suppressTypeLookup = true;
                try
                {
                    // The IN list starts with 'void' and 'record', then adds the first element of
                    // each entry in ColumnQuery.e.
                    SqlBuilder2 o3 = new SqlBuilder2("SELECT oid, typname from pg_type WHERE typname IN ('void','record'");
                    object[] array = ColumnQuery.e;
                    for (int i = 0; i < array.Length; i++)
                    {
                        object entry = array[i];
                        o3.CM(",'").CM(((object[])entry)[0]).CM("'");
                    }
                    o3.CM(")");
                    IResultSet resultSet = ExecuteQuery(o3.ToString());
                    while (resultSet.Next())
                    {
                        object value = ((ResultSetBase)resultSet).GetRawValue(0);
                        object value2 = ((ResultSetBase)resultSet).GetRawValue(1);
                        // Reads column 0 again as type code 11, the same code GetTypeOid maps to
                        // int4, so typeOids stores the oid as an int while typeNames keys on its
                        // text form.
                        int value3 = (int)resultSet.GetValue(0, 11);
                        PostgresConnection.typeNames.Ak(value.ToString(), value2.ToString());
                        PostgresConnection.typeOids.Ak(value2.ToString(), value3);
                    }
                    resultSet.Close();
                }
                finally
                {
                    suppressTypeLookup = false;
                }
            }
            return PostgresConnection.typeNames;
        }

        /// <summary>
        /// Returns "" when tokenCache is set, when c is not an unsigned number, or when no row
        /// comes back. Only the parsed uint is placed in the SQL. A domain type's oid yields the
        /// name of its base type, for example int4 for a domain over int4.
        /// </summary>
        private string LookupBaseTypeName(string c)
        {
            if (DataAccessFactory.tokenCache != null)
            {
                return "";
            }
            uint oid;
            if (!uint.TryParse(c, out oid))
            {
                return "";
            }
            lock (TypeLock)
            {
                string text = "";
                suppressTypeLookup = true;
                try
                {
                    SqlBuilder2 o2 = new SqlBuilder2("SELECT tt.typname from pg_type t ");
                    o2.CM("join pg_type tt ON t.typbasetype = tt.oid WHERE t.oid=");
                    o2.CM(oid.ToString());
                    IResultSet resultSet = ExecuteQuery(o2.ToString());
                    while (resultSet.Next())
                    {
                        object value = ((ResultSetBase)resultSet).GetRawValue(0);
                        text = value.ToString();
                        break;
                    }
                    resultSet.Close();
                }
                finally
                {
                    suppressTypeLookup = false;
                }
                return text;
            }
        }

        /// <summary>
        /// Cache first. With u true, a miss queries the base type and stores the result, or "" when
        /// there is none. The stored "" means the next call for that oid returns at once without
        /// another query.
        /// </summary>
        private string GetCachedTypeName(string c, bool u)
        {
            KeyValueMap<string, string> amap = LoadTypeNames();
            if (amap != null && amap.ContainsKey(c))
            {
                return amap.a(c);
            }
            if (u)
            {
                string baseName = LookupBaseTypeName(c);
                if (!StringChecks.JY(baseName))
                {
                    amap.Ak(c, baseName);
                    return baseName;
                }
                amap.Ak(c, "");
            }
            return "";
        }


        /// <summary>
        /// A fixed limit of 16,000,000 bytes.
        /// </summary>
        protected internal int GetMaxBufferSize()
        {
            int o = 16000000;
            return o;
        }

        /// <summary>
        /// Runs once. After the first call authScheme stays as CreateAuthenticator returned it, and
        /// GetUser and GetPassword use it instead of the plain fields whenever it is non-null.
        /// </summary>
        private void EnsureAuthScheme()
        {
            if (authScheme != null)
            {
                return;
            }
            authScheme = DataAccessFactory.CreateAuthenticator(dataConnection);
        }

        public string GetUser()
        {
            string o = (authScheme == null) ? user : authScheme.GetCachedUserName();
            return o;
        }


        public string GetPassword()
        {
            string o = (authScheme == null) ? password : authScheme.GetCachedSecret();
            return o;
        }

        public string GetDatabase()
        {
            string s = database;
            return s;
        }

        public string GetCluster()
        {
            string s = cluster;
            return s;
        }

        public string GetEncoding()
        {
            string s = encoding;
            return s;
        }


        /// <summary>
        /// Builds a fresh list on each call and returns null for helper connections or bypassed
        /// initialization.
        /// </summary>
        public ItemList<string[]> GetSessionSettings()
        {
            ItemList<string[]> s = BuildSessionSettings();
            return s;
        }

        public ProtocolTraceWrapper GetNetClient()
        {
            ProtocolTraceWrapper w = transport;
            return w;
        }

        public int GetTimeoutSeconds()
        {
            int o = timeout;
            return o;
        }

        /// <summary>
        /// Configures the wrapper only on first use. Later calls, including reconnects through
        /// ResetState, return early and keep the earlier configuration. It ends by failing with
        /// ConnectionFailedException when the wrapper does not report an open state.
        /// </summary>
        private void OpenTransport()
        {
            if (transport != null)
            {
                return;
            }
            transport = new ProtocolTraceWrapper(server, port);
            if (dataConnection != null)
            {
                transport.ApplySettings(dataConnection);
            }
            // Settings are applied from dataConnection and then from GetDataConnection(), which
            // returns that same field.
            transport.ApplySettings(GetDataConnection());
            if (useSsh)
            {
                transport.EnableFileLogging(true);
                transport.SetPath(sshServer);
                transport.SetMaxSize(sshPort);
                transport.SetPrefix(sshUser);
                // The SSH password is passed only when the auth mode is unset or iR matches
                // "Password". The client certificate is added only when iR matches "PUBLIC_KEY".
                if (StringChecks.JY(sshAuthMode) || StringChecks.iR("Password", sshAuthMode))
                {
                    transport.SetFormat(sshPassword);
                }
                transport.SetLevel(sshServerFingerprint);
                if (verbosity >= 5)
                {
                    transport.EnableSshPackets();
                }
                if (!StringChecks.JY(sshClientCert) && StringChecks.iR("PUBLIC_KEY", sshAuthMode))
                {
                    transport.ConfigureProxy(sshClientCertType, sshClientCert, sshClientCertPassword, sshClientCertSubject);
                }
                if (!StringChecks.JY(sshAuthMode))
                {
                    transport.SetTag(sshAuthMode);
                }
            }
            else
            {
                transport.SendCommand("ReduceMemoryAllocation=true");
            }
            // Only the primary instance receives transport events, so OnDisconnected never fires
            // for helper or cancel connections.
            if (connectionIndex == 0)
            {
                transport.SetCallback(this);
            }
            if (!StringChecks.JY(firewallServer))
            {
                transport.SetUser(firewallServer);
                transport.SetTimeout(firewallPort);
                if (!StringChecks.JY(firewallUser))
                {
                    transport.SetAddress(firewallUser);
                    transport.SetCipher(firewallPassword);
                }
                // Firewall type names map to codes passed to SetBufferSize: none → 0, tunnel → 1,
                // socks4 → 2, socks5 → 3. Any other name leaves it unset.
                string text = firewallType;
                if (StringHelper.o(text, "none"))
                {
                    transport.SetBufferSize(0);
                }
                else
                {
                    if (StringHelper.o(text, "tunnel"))
                    {
                        transport.SetBufferSize(1);
                    }
                    else
                    {
                        if (StringHelper.o(text, "socks4"))
                        {
                            transport.SetBufferSize(2);
                        }
                        else
                        {
                            if (StringHelper.o(text, "socks5"))
                            {
                                transport.SetBufferSize(3);
                            }
                        }
                    }
                }
            }
            // With SSL, the client certificate is added only when one is configured, and the mode
            // is "EXPLICIT"; without SSL the mode is "NONE".
            if (useSsl)
            {
                if (!StringChecks.JY(sslClientCert))
                {
                    transport.SetProxy(sslClientCertType, sslClientCert, sslClientCertPassword, sslClientCertSubject);
                }
                transport.SetServerCert(sslServerCert);
                transport.SetSshKey("EXPLICIT");
            }
            else
            {
                transport.SetSshKey("NONE");
            }
            if (useSsh && !StringChecks.JY(sshClientCert))
            {
                transport.ConfigureProxy(sshClientCertType, sshClientCert, sshClientCertPassword, sshClientCertSubject);
            }

            transport.SetConnectionName(connectionLabel);
            transport.SetLogger(logger);

            // The timeout, already turned from 0 into int.MaxValue by LoadProperties, is what the
            // wrapper receives.
            transport.SetBuffer(timeout);
            transport.SetVerbose(true);
            if (!transport.IsLogging())
            {
                throw new ConnectionFailedException("The connection fails.");
            }
            if (useSsh)
            {
                transport.CloseSession();
            }
        }

        /// <summary>
        /// The termination message is sent only on a requested close of a live transport, and any
        /// error from it is ignored, so the local cleanup below always runs.
        /// </summary>
        private void Shutdown(bool c)
        {
            if (c && transport.IsLogging())
            {
                try
                {
                    SimpleExecution o = new SimpleExecution(this);
                    TraceLog.Create(o).ThrowIfError();
                }
                catch (Exception)
                {
                }
            }
            ReleasePacketStream();
            if (useSsh)
            {
                transport.ClearLog();
            }
            transport.SetVerbose(false);
        }

        /// <summary>
        /// Runs SQL on this same connection with an empty cloned context, no parameters and false
        /// for the execution flag. Type lookups and ChangeDatabase rely on it.
        /// </summary>
        public IResultSet ExecuteQuery(string c)
        {
            IResultSet mo = CreateStatement(this, DataStatementContext.Empty.Clone(), c, null, 0, false);
            return mo;
        }

        /// <summary>
        /// The query object comes from s.CreateQuery and is executed immediately with e, so the
        /// returned result set is already running.
        /// </summary>
        public IResultSet CreateStatement(IQueryExecutor s, ISessionContext h, string o, QueryParameterCollection i, int u, bool e)
        {
            CommandResultSet resultSet = s.CreateQuery(o, i, u, this, h);
            resultSet.ExecuteCommand(e);
            IResultSet mo = resultSet;
            return mo;
        }
        
        /// <summary>
        /// The file check fails when either B or cs on CopyFromFile returns false, and the error
        /// names the path. IC is called on the command source in the finally block, whether
        /// execution succeeds or throws.
        /// </summary>
        public IResultSet ExecuteCopyFrom(ISessionContext s)
        {
            SqlParser sqlParser = s.GetParser();
            SqlCopyFromStatement sqlCopyFromStatement = (SqlCopyFromStatement)sqlParser.GetStatement();
            CopyFromFile o3 = new CopyFromFile(sqlCopyFromStatement.GetPath());
            if (!o3.B() || !o3.cs())
            {
                throw new Exception("File not found, path: " + sqlCopyFromStatement.GetPath());
            }
            CommandSource o4 = new CommandSource(o3);
            StoredProcResultSet dataHelper = new ResultSetCommand(sqlCopyFromStatement.ToString(), o4, this, s);

            try
            {
                dataHelper.ExecuteCommand(false);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (o4 != null)
                {
                    o4.IC();
                }
            }
            return dataHelper;
        }

        /// <summary>
        /// Only in manual-commit mode and at ReadCommitted isolation is BEGIN sent before a
        /// statement. Text starting with ROLLBACK, BEGIN or COMMIT in any letter case is excluded,
        /// so "update t set x=1" triggers BEGIN while "commit" does not.
        /// </summary>
        public void EnsureTransaction(string u)
        {
            if (autoCommit)
            {
                return;
            }
            if (u != null)
            {
                string text = u.ToUpper();
                if (text.StartsWith("ROLLBACK") || text.StartsWith("BEGIN") || text.StartsWith("COMMIT"))
                {
                    return;
                }
            }
            if (GetIsolation() == IsolationLevel.ReadCommitted)
            {
                ExecuteQuery("BEGIN");
            }
        }

        public void BeginTransaction()
        {
            ExecuteQuery("BEGIN");
        }

        public void CommitTransaction()
        {
            ExecuteQuery("COMMIT");
        }

        public void RollbackTransaction()
        {
            ExecuteQuery("ROLLBACK");
        }

        public void SetAutoCommit(bool c)
        {
            autoCommit = c;
        }

        public bool GetAutoCommit()
        {
            bool o = autoCommit;
            return o;
        }

        internal void SetIsolation(IsolationLevel c)
        {
            isolation = c;
        }

        internal IsolationLevel GetIsolation()
        {
            IsolationLevel current = isolation;
            return current;
        }

        
        /// <summary>
        /// Computed once from the schemas and then served from the catalogs field, so catalogs
        /// created later are not seen by this instance.
        /// </summary>
        public CatalogInfo[] GetCatalogs()
        {
            if (catalogs != null)
            {
                return CatalogInfo.Build(catalogs);
            }
            SchemaInfo[] array = GetSchemas();
            KeyValueMap<string, string> catalogMap = new KeyValueMap<string, string>();
            SchemaInfo[] array2 = array;
            for (int i = 0; i < array2.Length; i++)
            {
                SchemaInfo schemaInfo = array2[i];
                string catalogName = schemaInfo.GetCatalogName();
                catalogMap.Ak(catalogName, catalogName);
            }
            string[] array3 = new string[catalogMap.r()];
            int num = 0;
            foreach (string value in catalogMap.Values)
            {
                array3[num++] = value;
            }
            catalogs = array3;
            return CatalogInfo.Build(array3);
        }

        public SchemaInfo[] GetSchemas()
        {
            PgSchemaQuery schemaQuery = new PgSchemaQuery(this);

            SchemaInfo[] result = schemaQuery.ReadSchemas();

            return result;
        }

        public TableInfo[] GetTables(string c, string u, ItemList<string> u2)
        {
            PgTableQuery tableQuery = new PgTableQuery(c, u, this, u2);
            TableInfo[] result = tableQuery.ReadTables(includeTableTypes);

            return result;
        }

        /// <summary>
        /// Runs on this connection with u as the second ColumnQuery argument. GetColumnsByTable
        /// instead passes its name as the third argument and runs on the helper connection.
        /// </summary>
        public ColumnInfo[] GetColumns(string c, string u)
        {
            ColumnQuery columnQuery = new ColumnQuery(c, u, null, this);

            ColumnInfo[] result = columnQuery.hD();

            return result;
        }

        /// <summary>
        /// Runs on the helper connection, which GetHelperConnection opens on first use.
        /// </summary>
        public bool HasMetaInfo(string c, string u, KeyValueMap<string, MetaInfo> metaInfo)
        {
            bool result = new PgColumnQuery(c, GetHelperConnection(KindMetadata)).ContainsColumn(u, metaInfo);
            return result;
        }

        /// <summary>
        /// Returns "" during this instance's own pg_type queries and for empty input. Cached names
        /// are returned directly. A miss with u true queries the base type on the helper
        /// connection, and the result lands in the shared static map.
        /// </summary>
        public string GetTypeName(string c, bool u)
        {
            string result;
            if (suppressTypeLookup)
            {
                result = "";
            }
            else
            {
                if (StringChecks.JY(c))
                {
                    result = "";
                }
                else
                {
                    string text = GetCachedTypeName(c, false);
                    if (!StringChecks.JY(text))
                    {
                        result = text;
                    }
                    else
                    {
                        if (!u)
                        {
                            result = "";
                        }
                        else
                        {
                            PostgresConnection helper = GetHelperConnection(KindTypeLookup);
                            result = helper.GetCachedTypeName(c, true);
                        }
                    }
                }
            }
            return result;
        }

        public int GetTypeOid(int c)
        {
            // Numeric type codes map to PostgreSQL type names, with "text" for any unlisted code.
            // For example code 12 looks up "int8" in typeOids. 0 is returned when the name was
            // never loaded.
            string text = "text";
            switch (c)
            {
                case 12:
                    text = "int8";
                    break;
                case 11:
                    text = "int4";
                    break;
                case 10:
                    text = "int2";
                    break;
                case 2:
                    text = "byte";
                    break;
                case 7:
                case 21:
                    text = "numeric";
                    break;
                case 15:
                    text = "float4";
                    break;
                case 8:
                    text = "float8";
                    break;
                case 6:
                    text = "timestamp";
                    break;
                case 17:
                    text = "time";
                    break;
                case 5:
                    text = "date";
                    break;
                case 1:
                    text = "bytea";
                    break;
            }
            int result;
            if (PostgresConnection.typeOids.ContainsKey(text))
            {
                result = PostgresConnection.typeOids.a(text);
            }
            else
            {
                result = 0;
            }
            return result;
        }

        public PrimaryKeyInfo[] GetPrimaryKeys(string c, string u)
        {
            PrimaryKeyQuery primaryKeyQuery = new PrimaryKeyQuery(c, u, this);

            PrimaryKeyInfo[] result = primaryKeyQuery.d();

            return result;
        }
        
        public ForeignKeyInfo[] GetForeignKeys(string c, string u, bool u2)
        {
            PgForeignKeyQuery foreignKeyQuery = new PgForeignKeyQuery(c, u, u2, this);

            ForeignKeyInfo[] result = foreignKeyQuery.ReadForeignKeys();

            return result;
        }

        public ColumnInfo[] GetColumnsByTable(string c, string u)
        {
            ColumnQuery columnQuery = new ColumnQuery(c, null, u, GetHelperConnection(KindColumns));

            ColumnInfo[] result = columnQuery.hD();

            return result;
        }

        public SpInfo[] GetProcedures(string c, string u, KeyValueMap<SpInfo, SpParameterInfo[]> procedureMap)
        {
            PgProcedureQuery procedureQuery = new PgProcedureQuery(c, u, this);

            SpInfo[] result = procedureQuery.ReadProcedures(procedureMap);

            return result;
        }

        /// <summary>
        /// Every parameter of every procedure that matches c and u is concatenated into one array,
        /// in the order K() enumerates the procedures.
        /// </summary>
        public SpParameterInfo[] GetProcedureParameters(string c, string u)
        {
            KeyValueMap<SpInfo, SpParameterInfo[]> procedures = new KeyValueMap<SpInfo, SpParameterInfo[]>();
            GetProcedures(c, u, procedures);
            ItemList<SpParameterInfo> o = new ItemList<SpParameterInfo>();
            using (IEnumerator<SpParameterInfo[]> enumerator = procedures.K().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SpParameterInfo[] current = enumerator.Current;
                    SpParameterInfo[] array = current;
                    for (int i = 0; i < array.Length; i++)
                    {
                        SpParameterInfo value = array[i];
                        o.Add(value);
                    }
                }
            }
            SpParameterInfo[] result = o.B();
            return result;
        }

        public IndexInfo[] GetIndexes(string c, string u)
        {
            IndexQuery indexQuery = new IndexQuery(c, u, this);

            IndexInfo[] result = indexQuery.U();

            return result;
        }

        /// <summary>
        /// Only information_schema and pg_catalog count as system schemas, and an empty name never
        /// does.
        /// </summary>
        public static bool IsSystemSchema(string c)
        {
            bool result = !StringChecks.JY(c) && (StringHelper.o(c, "information_schema") || StringHelper.o(c, "pg_catalog"));
            return result;
        }

        #endregion "IQueryExecutor"

        /// <summary>
        /// The new stream is registered as the transport handler, so incoming data is routed to it
        /// from then on.
        /// </summary>
        private void EnsurePacketStream()
        {
            if (packetStream != null)
            {
                return;
            }
            packetStream = new PacketStream(this);
            transport.SetHandler(packetStream);
        }

        /// <summary>
        /// The handler is detached before the stream is reset, so the old stream receives no data
        /// after Reset. The next EnterOperation builds a new one.
        /// </summary>
        private void ReleasePacketStream()
        {
            transport.SetHandler(null);
            if (packetStream != null)
            {
                packetStream.Reset();
            }
            packetStream = null;
        }

        /// <summary>
        /// One helper is cached per instance regardless of o. The first kind requested is baked
        /// into its index and label, and later calls with another kind reuse that same connection.
        /// The helper connects during creation through ResetState.
        /// </summary>
        private PostgresConnection GetHelperConnection(int o)
        {
            PostgresConnection d;
            if (helperConnection != null)
            {
                d = helperConnection;
            }
            else
            {
                d = new PostgresConnection(logger, dataConnection, o);
                d.ResetState();
                helperConnection = d;
            }
            return d;
        }

        /// <summary>
        /// Disconnects with the termination message and clears the field, so the next lookup opens
        /// a new helper.
        /// </summary>
        public void CloseHelperConnection()
        {
            if (helperConnection == null)
            {
                return;
            }
            helperConnection.Disconnect(true);
            helperConnection = null;
        }

        /// <summary>
        /// Returns c unchanged while the session is open or closed normally. After a forced close,
        /// the stored reason is thrown instead.
        /// </summary>
        public bool CheckError(bool c)
        {
            bool result;
            if (closeReason != null && !StringChecks.iR(closeReason, "OK"))
            {
                throw new Exception(closeReason);
            }
            result = c;
            return result;
        }

        /// <summary>
        /// Only acts when FlushSessionBuffersPool is set and a stream exists.
        /// </summary>
        public void FlushCancel()
        {
            if (!flushBuffers || packetStream == null)
            {
                return;
            }
            packetStream.ReleaseBuffers();
        }

        public void OnConnected(int o, string c)
        {
        }

        public void OnConnectionStatus(string o, int u, string e)
        {
        }

        public void OnDataIn(byte[] o, bool u)
        {
        }

        /// <summary>
        /// Stores a reason only when none exists, so a normal Disconnect's "OK" is not overwritten,
        /// then notifies connections implementing IForcedCloseListener. The log line is written
        /// only when that notification throws.
        /// </summary>
        public void OnDisconnected(int o, string s)
        {
            try
            {
                if (closeReason == null)
                {
                    closeReason = "Connection was forcibly closed";
                }
                if (dataConnection is IForcedCloseListener)
                {
                    ((IForcedCloseListener)dataConnection).tz();
                }
            }
            catch (Exception)
            {
                LogMessage("Connection Disconnected : " + closeReason, 2);
            }
        }

        public void OnError(int o, string c)
        {
        }

        public void OnReadyToSend()
        {
        }

        public void OnServerAuthentication(byte[] o, string s, string t, string q, bool[] a)
        {
        }

        public void OnStatus(string o)
        {
        }

        public int GetMajorVersion()
        {
            int c = majorVersion;
            return c;
        }

        public int GetVersionFlag()
        {
            int c = versionFlag;
            return c;
        }

        /// <summary>
        /// Resolved once: the engine cached in ValueCache, or a DefaultCacheValue when none is
        /// stored. The same object is returned afterwards.
        /// </summary>
        public AuthenticationEngine GetStatementFactory()
        {
            if (authenticationEngine == null)
            {
                authenticationEngine = (AuthenticationEngine)ValueCache.Instance.GetValue(ValueCache.CacheKey.AuthenticationEngine);
                if (authenticationEngine == null)
                {
                    authenticationEngine = new DefaultCacheValue();
                }
            }
            return authenticationEngine;
        }

        public string[] GetPrivilegeList()
        {
            string[] c = privileges;
            return c;
        }

        /// <summary>
        /// When browsable schemas are configured they define the visible set, so the ignored list
        /// is suppressed.
        /// </summary>
        public string[] GetIgnoredSchemas()
        {
            string[] c = ((browsableSchemas != null) ? null : ignoredSchemas);
            return c;
        }

        public string[] GetBrowsableSchemas()
        {
            string[] c = browsableSchemas;
            return c;
        }

        public bool IsPending()
        {
            bool c = pending;
            return c;
        }

        public bool SupportsBatch()
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Check if the SQL statement is supported in Readonly mode
        /// </summary>
        public void ValidateReadOnly(SqlParser s)
        {
            // Does nothing unless the connection is read-only. Statements that fail to parse are
            // split with ParseAll and each part that parses is checked recursively; parts that
            // still do not parse are let through. INSERT, DELETE, UPDATE, CALL and SP statements
            // throw.
            if (!readOnly)
            {
                return;
            }
            StatementType statementType = s.GetStatementType();
            if (statementType == StatementType.UNPARSED)
            {
                SqlParser[] array = SqlParser.ParseAll(s.GetOriginal());
                SqlParser[] array2 = array;
                for (int i = 0; i < array2.Length; i++)
                {
                    SqlParser part = array2[i];
                    if (part.GetStatementType() != StatementType.UNPARSED)
                    {
                        ValidateReadOnly(part);
                    }
                }
            }
            else
            {
                if (statementType.Equals(StatementType.INSERT) || statementType.Equals(StatementType.DELETE) || statementType.Equals(StatementType.UPDATE) || statementType.Equals(StatementType.CALL) || statementType.Equals(StatementType.SP))
                {
                    throw new Exception("INSERT, UPDATE, DELETE, and stored procedure queries not allowed in Readonly mode.");
                }
            }
        }

        /// <summary>
        /// The query is always bound to this instance; ab is not used.
        /// </summary>
        public CommandResultSet CreateQuery(string c, EvdeFen.Sql.QueryParameterCollection u, int aa, PostgresConnection ab, ISessionContext ad)
        {
            CommandResultSet result = new CommandResultSet(c, u, aa, this, ad);
            return result;
        }

        /// <summary>
        /// True during this instance's own type queries, or when metadata fetching is turned off.
        /// </summary>
        public bool ShouldSkipMetadata()
        {
            bool result = suppressTypeLookup || !fetchMetadata;
            return result;
        }

        public bool IsSessionInitBypassed()
        {
            bool result = bypassSessionInit;
            return result;
        }

        /// <summary>
        /// Needs nested schemas and an oid that parses as an unsigned number, otherwise returns
        /// null. The recursive query walks nspparent upward and orders by level descending, so for
        /// c inside b inside a it returns a, b, c, outermost first. No rows also gives null.
        /// </summary>
        public string[] GetSchemaPath(string c)
        {
            if (!nestedSchemas)
            {
                return null;
            }
            if (StringChecks.JY(c))
            {
                return null;
            }
            uint oid;
            if (!uint.TryParse(c, out oid))
            {
                return null;
            }
            string query = string.Format("WITH RECURSIVE parent AS ( SELECT oid, nspparent, nspname, 1 AS level from pg_catalog.pg_namespace WHERE oid={0} UNION ALL  SELECT t.oid, t.nspparent, t.nspname, level+1 FROM parent INNER JOIN pg_catalog.pg_namespace t ON t.oid=parent.nspparent) SELECT nspname FROM parent ORDER BY level DESC", oid);
            ItemList<string> o = new ItemList<string>();
            IResultSet resultSet = ExecuteQuery(query);
            while (resultSet.Next())
            {
                o.Add((string)resultSet.GetValue(0, 16));
            }
            if (o.Ge() == 0)
            {
                return null;
            }
            return o.B();
        }

        public bool StripsNulls()
        {
            bool result = stripNulls;
            return result;
        }

        public bool ShouldCancelPending()
        {
            // Pending statements are cancelled when CancelPendingStatement is set or the isolation
            // level is None.
            bool result = cancelPending || GetIsolation() == IsolationLevel.None;
            return result;
        }

        public PacketBuffer RentBuffer(int u)
        {
            PacketBuffer w = bufferPool.m(u);
            return w;
        }

        public CopyHelper CreateCopyHelper()
        {
            CopyHelper result = new CopyHelper(dataConnection);
            return result;
        }

        public IDataConnection GetDataConnection()
        {
            var result = dataConnection;
            return result;
        }

        public bool BrowsePartitionsEnabled()
        {
            bool result = browsePartitions || crdbVersion != null;
            return result;
        }

        public bool IncludesTableTypes()
        {
            bool result = includeTableTypes;
            return result;
        }

        public bool SupportsUnboundedColumns()
        {
            bool result = supportUnboundedColumns;
            return result;
        }

        public bool UsesFetchSize()
        {
            // A positive fetch size is used only at isolation None; GetFetchSize still reports the
            // size at other levels.
            bool result = fetchSize > 0 && GetIsolation() == IsolationLevel.None;
            return result;
        }

        public int GetFetchSize()
        {
            int result = fetchSize > 0 ? fetchSize : 0;
            return result;
        }
        /// <summary>
        /// S3 staging batches are built only when InsertMode=S3Staging set bulkStrategy; otherwise
        /// inserts use ValuesInsertBatch.
        /// </summary>
        public StatementBatchBase CreateBulkCommand(ISessionContext s)
        {
            StatementBatchBase result;
            if (bulkStrategy != null)
            {
                result = bulkStrategy.V(s);
            }
            else
            {
                result = new ValuesInsertBatch(s);
            }
            return result;
        }
        public bool IsQueryPassthrough()
        {
            // Read from the connection on each call, so a changed property takes effect without
            // rebuilding this instance.
            bool result = GetBoolProperty(dataConnection, "QueryPassthrough");
            return result;
        }

        public int GetMaxConnectionBuffers()
        {
            int result = maxConnectionBuffers;
            return result;
        }

        /// <summary>
        /// null or the current database is a no-op. When database is already known and differs, the
        /// request is refused. When it is unknown, current_database() is queried and adopted only
        /// if it equals c. A failing query is logged and the shorter message thrown.
        /// </summary>
        public void ChangeDatabase(string c)
        {
            if (c == null)
            {
                return;
            }
            if (c.Equals(database))
            {
                return;
            }
            string text = "Catalog cannot be changed.";
            if (StringChecks.JY(database))
            {
                IResultSet resultSet = ExecuteQuery("select current_database()");
                try
                {
                    if (resultSet.Next())
                    {
                        string a = (string)resultSet.GetValue(0, 16);
                        if (c.Equals(a))
                        {
                            database = a;
                            return;
                        }
                    }
                    // Also reached when the query returns no row, so both mismatch cases tell the
                    // caller a new connection is needed.
                    text += " New connection required to connect to a different database.";
                }
                catch (Exception)
                {
                    LogMessage("Cannot get current database.", 2);
                }
                finally
                {
                    resultSet.Close();
                }
            }
            throw new Exception(text);
        }

        public string GetVersionQuery()
        {
            // A version query stored in ValueCache overrides the default SELECT * FROM VERSION().
            string configured = (string)ValueCache.Instance.GetValue(ValueCache.CacheKey.VersionQuery);
            string o = (configured == null) ? "SELECT * FROM VERSION()" : configured;
            return o;
        }

    }
}
