/*
 * Holds the settings of a Redis data provider connection as typed fields, each mirrored as text in
 * the base DbConnectionStringBuilder dictionary under its spaced display name. Incoming keywords
 * are normalized by stripping whitespace and lower-casing. TryGetValue and TrySetValue then route
 * each one to its typed property, or, for a fixed list of extra lowercase keywords, to a side
 * dictionary. The ConnectionString getter rebuilds the text from the known keywords that have a
 * stored value, in Keys order, followed by any extra keywords that were set. Clear puts every
 * field back to the default named in its DefaultValue attribute, and Remove does the same for a
 * single keyword.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Cryptography.X509Certificates;
using App.ProviderMetadata;
namespace System.Data.CData.Redis {
	/// <summary>The RedisConnectionStringBuilder simplifies managing provider-specific connection strings.</summary>
	/// <exclude />
	[TypeConverterAttribute(typeof(RedisConnectionStringBuilderPropertySorter))]
	[System.ComponentModel.DefaultProperty("AuthScheme")]
	public class RedisConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// Typed backing values for the 66 documented properties, one per keyword listed in Keys.
		/// Only Clear, Remove and the property setters assign them. Reads through TryGetValue
		/// return these fields and not the text in the base dictionary, so a field can hold its
		/// default while the base dictionary has no entry for that keyword.
		/// </summary>
		private string _AuthScheme;
		private bool _AutoCache;
		private string _BrowsableSchemas;
		private string _CacheConnection;
		private string _CacheLocation;
		private bool _CacheMetadata;
		private string _CacheProvider;
		private int _CacheTolerance;
		private int _ConnectionLifeTime;
		private string _DefineTables;
		private bool _EnableCluster;
		private string _FirewallPassword;
		private int _FirewallPort;
		private string _FirewallServer;
		private string _FirewallType;
		private string _FirewallUser;
		private string _IgnoreTypeErrors;
		private string _Location;
		private string _Logfile;
		private string _LogicalDatabase;
		private string _LogModules;
		private int _MaxLogFileCount;
		private string _MaxLogFileSize;
		private int _MaxRows;
		private bool _Offline;
		private string _Other;
		private bool _ParallelMode;
		private string _Password;
		private string _PatternSeparator;
		private int _PoolIdleTimeout;
		private int _PoolMaxSize;
		private int _PoolMinSize;
		private int _PoolWaitTime;
		private string _Port;
		private string _PseudoColumns;
		private string _QueryTimeout;
		private bool _Readonly;
		private int _RowScanDepth;
		private string _RTK;
		private string _Server;
		private string _SSHAuthMode;
		private string _SSHClientCert;
		private string _SSHClientCertPassword;
		private string _SSHClientCertSubject;
		private string _SSHClientCertType;
		private string _SSHPassword;
		private string _SSHPort;
		private string _SSHServer;
		private string _SSHServerFingerprint;
		private string _SSHUser;
		private string _SSLClientCert;
		private string _SSLClientCertPassword;
		private string _SSLClientCertSubject;
		private string _SSLClientCertType;
		private string _SSLServerCert;
		private string _SSLStartMode;
		private string _TablePattern;
		private string _Tables;
		private string _TableScanDepth;
		private int _Timeout;
		private bool _UseConnectionPooling;
		private string _User;
		private bool _UseSSH;
		private bool _UseSSL;
		private string _Verbosity;
		private string _Views;
		/// <summary>
		/// Lazily created store for the extra keywords accepted from
		/// ProviderUndocumentedPropertyList, keyed by their normalized lowercase form without
		/// spaces. These values never enter the base dictionary, so the ConnectionString getter
		/// appends them separately. Clear drops the whole dictionary by setting this field to null.
		/// </summary>
		private Dictionary<string, string> _undocumentedProperties;
		/// <summary>
		/// Per-instance cache of the accepted extra keyword names, filled on first use from
		/// GetDefaultUndocumentedPropertyList. Clear leaves it in place because it holds names
		/// only, not values.
		/// </summary>
		private List<string> _providerUndocumentedPropertyList;

		/// <summary>Initializes a new instance of the <see cref="RedisConnectionStringBuilder" /> class.</summary>
		public RedisConnectionStringBuilder() : this("") {
		}

		/// <summary>
		/// Cache for the Keys collection, built on first access and reused afterwards. Clear does
		/// not reset it, since the keyword names never change.
		/// </summary>
		private ReadOnlyCollection<string> _validKeyWords = null;
		/// <summary>
		/// Case-insensitive ordinal comparison used by every keyword match in this class. It
		/// ignores case but not spaces. Remove lists only spaced names, so it rejects
		/// "cachelocation". ContainsKey lists both forms, and TryGetValue and TrySetValue strip
		/// whitespace before comparing.
		/// </summary>
		private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

		/// <summary>Constructs a new <see cref="RedisConnectionStringBuilder" /> object using an existing connection string.</summary>
		/// <param name="connString">A provider-specific connection string.</param>
		public RedisConnectionStringBuilder(string connString) {
			// Runs before the string is applied so that every typed field starts at its documented
			// default rather than the CLR default. Without it, Port would read as null instead of
			// "6379" and PoolMaxSize as 0 instead of 100 until they were explicitly set.
			Clear();
			// The parameterless constructor arrives here with an empty string, which the setter
			// hands straight to the base class without parsing.
			ConnectionString = connString;
		}

		/// <summary>Gets or sets the connection string associated with the <see cref="RedisConnectionStringBuilder" />.</summary>
		public string ConnectionString {
			// Rebuilds the text on every read instead of returning stored text, so the result
			// always reflects the current typed fields and extra keyword values.
			get {
				ConnectionStringWriter writer = new ConnectionStringWriter();
				// Walks the 66 documented keywords in the fixed order of Keys. The output order
				// therefore follows that list, not the order in which values were set or parsed.
				foreach (object rawKey in Keys) {
					string key = (string)rawKey;
					// The display name is lowered but keeps its spaces, e.g. "Cache Location"
					// becomes "cache location". The lookups below strip the spaces again, while
					// the keyword written to the output keeps this lowered, spaced form.
					string lowerKey = key.ToLowerInvariant();
					object value;
					// Only keywords that the base ShouldSerialize reports as holding a stored
					// value are written. A property left at its default after Clear is omitted
					// even though its getter returns that default. A property explicitly set to
					// its default value is still written.
					if (ShouldSerialize(lowerKey) && TryGetValue(lowerKey, out value)) {
						// The value comes from the indexer, which returns the boxed typed
						// property, and is formatted with the invariant culture. Booleans
						// therefore appear as True or False and integers in invariant form such as
						// -1, whatever text SetValue stored. A null value is passed on as null.
						writer.Append(lowerKey, this[lowerKey] == null ? null : Convert.ToString(this[lowerKey], CultureInfo.InvariantCulture));
					}
				}
				// Extra keywords follow the documented ones, in the order of the provider list
				// rather than insertion order. Only those with an entry in UndocumentedProperties
				// are written, so an extra keyword that was never set is skipped.
				foreach (string key in ProviderUndocumentedPropertyList) {
					string lowerKey = key.ToLowerInvariant();
					if (UndocumentedProperties.ContainsKey(lowerKey)) {
						writer.Append(lowerKey, UndocumentedProperties[lowerKey]);
					}
				}
				string result = writer.Build();
				return result;
			}
			// This property hides the base ConnectionString instead of overriding it. Code that
			// holds the builder as a DbConnectionStringBuilder therefore reaches the base getter
			// and setter, not these.
			set {
				// Null or empty input skips the reader and writer and goes unchanged to the base
				// setter. This is how the parameterless constructor leaves the builder with
				// nothing set.
				if (string.IsNullOrEmpty(value)) {
					base.ConnectionString = value;
					return;
				}
				// The input is split into pairs by ConnectionStringReader and written back through
				// ConnectionStringWriter. The base class receives the writer's formatting of the
				// same pairs, not the caller's raw text.
				ConnectionStringReader p = new ConnectionStringReader(value);
				ConnectionStringWriter writer = new ConnectionStringWriter();
				ConnectionStringPair pair;
				// Pairs are copied in input order, and the loop ends when GetNextPair returns
				// null.
				while ((pair = p.GetNextPair()) != null) {
					writer.Append(pair.Key, pair.Value);
				}
				// This assigns the base property directly, not this one, and leaves parsing of the
				// rebuilt text to the base setter. That setter stores each pair through the
				// overridden indexer. Each documented or extra keyword therefore lands in
				// TrySetValue, and an unknown one raises the ArgumentException from
				// InvalidKeyword.
				base.ConnectionString = writer.Build();
			}
		}

		/// <summary>The authentication mechanism that the provider will use to authenticate with Redis.</summary>
		[Description("The authentication mechanism that the provider will use to authenticate with Redis.")]
		[CandidateValue("ACL,Password,None")]
		[DefaultValue("Password")]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Auth Scheme")]
		[TypeConverterAttribute(typeof(RedisConnectionStringBuilderConverter))]
		[Category("Authentication")]
		public string AuthScheme {
			// Every property below follows the same pattern: the getter returns the typed field,
			// and the setter writes the field and then mirrors the value into the base dictionary
			// under the spaced name. That name must match the entry in Keys and the string in
			// Remove. The DefaultValue attribute must match the value in Clear and Remove.
			// Otherwise serialization, removal and reset fall out of step.
			get {
				var value = _AuthScheme;
				return value;
			}
			set {
				_AuthScheme = value;
				// Setting a property marks its keyword as stored in the base dictionary, so the
				// ConnectionString getter emits it from then on, even when the value equals the
				// default "Password".
				SetValue("Auth Scheme", value);
			}
		}
		/// <summary>Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider.</summary>
		[Description(@"Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Auto Cache")]
		[Category("Caching")]
		public bool AutoCache {
			get {
				var value = _AutoCache;
				return value;
			}
			set {
				_AutoCache = value;
				// Stored as text via Convert.ToString, so true becomes "True". TrySetValue parses
				// it back with Convert.ToBoolean, which accepts "true" or "FALSE" in any case but
				// throws FormatException for text such as "yes" or "1".
				SetValue("Auto Cache", value);
			}
		}
		/// <summary>This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.</summary>
		[Description(@"This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Category("Schema")]
		[DisplayName("Browsable Schemas")]
		public string BrowsableSchemas {
			get {
				var value = _BrowsableSchemas;
				return value;
			}
			set {
				_BrowsableSchemas = value;
				SetValue("Browsable Schemas", value);
			}
		}
		/// <summary>The connection string for the cache database. This property is always used in conjunction with CacheProvider. Setting both properties will override the value set for CacheLocation for caching data.</summary>
		[Description(@"The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Category("Caching")]
		[DisplayName("Cache Connection")]
		public string CacheConnection {
			get {
				var value = _CacheConnection;
				return value;
			}
			set {
				_CacheConnection = value;
				SetValue("Cache Connection", value);
			}
		}
		/// <summary>Specifies the path to the cache when caching to a file.</summary>
		[Description("Specifies the path to the cache when caching to a file.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("%APPDATA%\\CData\\Redis Data Provider")]
		[Editor(typeof(CData.Redis.FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Caching")]
		[DisplayName("Cache Location")]
		public string CacheLocation {
			get {
				var value = _CacheLocation;
				return value;
			}
			set {
				_CacheLocation = value;
				// The default keeps the %APPDATA% token as literal text. Nothing in this builder
				// expands it, and Clear and Remove restore the same literal.
				SetValue("Cache Location", value);
			}
		}
		/// <summary>This property determines whether or not to cache the table metadata to a file store.</summary>
		[Description("This property determines whether or not to cache the table metadata to a file store.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Cache Metadata")]
		[Category("Caching")]
		public bool CacheMetadata {
			get {
				var value = _CacheMetadata;
				return value;
			}
			set {
				_CacheMetadata = value;
				SetValue("Cache Metadata", value);
			}
		}
		/// <summary>The name of the provider to be used to cache data.</summary>
		[Description("The name of the provider to be used to cache data.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Cache Provider")]
		[Category("Caching")]
		public string CacheProvider {
			get {
				var value = _CacheProvider;
				return value;
			}
			set {
				_CacheProvider = value;
				SetValue("Cache Provider", value);
			}
		}
		/// <summary>The tolerance for stale data in the cache specified in seconds when using AutoCache.</summary>
		[Description(@"The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(600)]
		[DisplayName("Cache Tolerance")]
		[Category("Caching")]
		public int CacheTolerance {
			get {
				var value = _CacheTolerance;
				return value;
			}
			set {
				_CacheTolerance = value;
				// Integer properties go through Convert.ToInt32 in TrySetValue. "Cache
				// Tolerance=abc" raises FormatException, and a number beyond Int32 range raises
				// OverflowException, both from the indexer setter rather than the
				// ArgumentException used for unknown keywords.
				SetValue("Cache Tolerance", value);
			}
		}
		/// <summary>The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.</summary>
		[Description(@"The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0)]
		[DisplayName("Connection Life Time")]
		[Category("")]
		public int ConnectionLifeTime {
			get {
				var value = _ConnectionLifeTime;
				return value;
			}
			set {
				_ConnectionLifeTime = value;
				SetValue("Connection Life Time", value);
			}
		}
		/// <summary>Define the tables exposed by the provider using table names and Redis key patterns.</summary>
		[Description(@"Define the tables exposed by the provider using table names and Redis key patterns.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Define Tables")]
		[Category("Connection")]
		public string DefineTables {
			get {
				var value = _DefineTables;
				return value;
			}
			set {
				_DefineTables = value;
				SetValue("Define Tables", value);
			}
		}
		/// <summary>This field sets whether the Redis Cluster Mode is enabled.</summary>
		[Description("This field sets whether the Redis Cluster Mode is enabled.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Enable Cluster")]
		[Category("Authentication")]
		public bool EnableCluster {
			get {
				var value = _EnableCluster;
				return value;
			}
			set {
				_EnableCluster = value;
				SetValue("Enable Cluster", value);
			}
		}
		/// <summary>A password used to authenticate to a proxy-based firewall.</summary>
		[Description(@"A password used to authenticate to a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[DefaultValue("")]
		[DisplayName("Firewall Password")]
		[Category("Firewall")]
		public string FirewallPassword {
			get {
				var value = _FirewallPassword;
				return value;
			}
			set {
				_FirewallPassword = value;
				SetValue("Firewall Password", value);
			}
		}
		/// <summary>The TCP port for a proxy-based firewall.</summary>
		[Description(@"The TCP port for a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(0)]
		[DisplayName("Firewall Port")]
		[Category("Firewall")]
		public int FirewallPort {
			get {
				var value = _FirewallPort;
				return value;
			}
			set {
				_FirewallPort = value;
				// FirewallPort is an int, while Port and SSHPort are strings. "Firewall Port=abc"
				// therefore fails in Convert.ToInt32, whereas "Port=abc" is accepted and stored
				// without any check in this builder.
				SetValue("Firewall Port", value);
			}
		}
		/// <summary>The name or IP address of a proxy-based firewall.</summary>
		[Description(@"The name or IP address of a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Firewall Server")]
		[Category("Firewall")]
		public string FirewallServer {
			get {
				var value = _FirewallServer;
				return value;
			}
			set {
				_FirewallServer = value;
				SetValue("Firewall Server", value);
			}
		}
		/// <summary>The protocol used by a proxy-based firewall.</summary>
		[Description(@"The protocol used by a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverterAttribute(typeof(RedisConnectionStringBuilderConverter))]
		[DefaultValue("NONE")]
		[CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
		[DisplayName("Firewall Type")]
		[Category("Firewall")]
		public string FirewallType {
			get {
				var value = _FirewallType;
				return value;
			}
			set {
				_FirewallType = value;
				SetValue("Firewall Type", value);
			}
		}
		/// <summary>The user name to use to authenticate with a proxy-based firewall.</summary>
		[Description(@"The user name to use to authenticate with a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Firewall User")]
		[Category("Firewall")]
		public string FirewallUser {
			get {
				var value = _FirewallUser;
				return value;
			}
			set {
				_FirewallUser = value;
				SetValue("Firewall User", value);
			}
		}
		/// <summary>Removes support for the specified data types and ignores casting exceptions for those types.</summary>
		[Description(@"Removes support for the specified data types and ignores casting exceptions for those types.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Ignore Type Errors")]
		[Category("")]
		public string IgnoreTypeErrors {
			get {
				var value = _IgnoreTypeErrors;
				return value;
			}
			set {
				_IgnoreTypeErrors = value;
				SetValue("Ignore Type Errors", value);
			}
		}
		/// <summary>A path to the directory that contains the schema files defining tables, views, and stored procedures.</summary>
		[Description(@"A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("%APPDATA%\\CData\\Redis Data Provider\\Schema")]
		[Editor(typeof(CData.Redis.FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[DisplayName("Location")]
		[Category("Schema")]
		public string Location {
			get {
				var value = _Location;
				return value;
			}
			set {
				_Location = value;
				SetValue("Location", value);
			}
		}
		/// <summary>A filepath which designates the name and location of the log file.</summary>
		[Description(@"A filepath which designates the name and location of the log file.")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		[DisplayName("Logfile")]
		[Category("Logging")]
		public string Logfile {
			get {
				var value = _Logfile;
				return value;
			}
			set {
				_Logfile = value;
				SetValue("Logfile", value);
			}
		}
		/// <summary>The index of the Redis Logical Database.</summary>
		[Description(@"The index of the Redis Logical Database.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("0")]
		[DisplayName("Logical Database")]
		[MyBrowsable]
		[Category("Authentication")]
		public string LogicalDatabase {
			get {
				var value = _LogicalDatabase;
				return value;
			}
			set {
				_LogicalDatabase = value;
				// The logical database index is kept as a string, so any text is accepted, and
				// this builder performs no numeric check on it.
				SetValue("Logical Database", value);
			}
		}
		/// <summary>Core modules to be included in the log file.</summary>
		[Description(@"Core modules to be included in the log file.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Log Modules")]
		[Category("Logging")]
		public string LogModules {
			get {
				var value = _LogModules;
				return value;
			}
			set {
				_LogModules = value;
				SetValue("Log Modules", value);
			}
		}
		/// <summary>A string specifying the maximum file count of log files.</summary>
		[Description(@"A string specifying the maximum file count of log files.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(-1)]
		[DisplayName("Max Log File Count")]
		[Category("Logging")]
		public int MaxLogFileCount {
			get {
				var value = _MaxLogFileCount;
				return value;
			}
			set {
				_MaxLogFileCount = value;
				SetValue("Max Log File Count", value);
			}
		}
		/// <summary>A string specifying the maximum size in bytes for a log file (for example, 10 MB).</summary>
		[Description(@"A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("100MB")]
		[DisplayName("Max Log File Size")]
		[Category("Logging")]
		public string MaxLogFileSize {
			get {
				var value = _MaxLogFileSize;
				return value;
			}
			set {
				_MaxLogFileSize = value;
				// The size is kept as text together with its unit, e.g. "100MB". This builder does
				// not parse the number or the unit.
				SetValue("Max Log File Size", value);
			}
		}
		/// <summary>Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.</summary>
		[Description(@"Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(-1)]
		[DisplayName("Max Rows")]
		[Category("")]
		public int MaxRows {
			get {
				var value = _MaxRows;
				return value;
			}
			set {
				_MaxRows = value;
				SetValue("Max Rows", value);
			}
		}
		/// <summary>Use offline mode to get the data from the cache instead of the live source.</summary>
		[Description(@"Use offline mode to get the data from the cache instead of the live source.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Offline")]
		[Category("Caching")]
		public bool Offline {
			get {
				var value = _Offline;
				return value;
			}
			set {
				_Offline = value;
				SetValue("Offline", value);
			}
		}
		/// <summary>These hidden properties are used only in specific use cases.</summary>
		[Description(@"These hidden properties are used only in specific use cases.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Other")]
		[Category("")]
		public string Other {
			get {
				var value = _Other;
				return value;
			}
			set {
				_Other = value;
				// Other is an ordinary string keyword here: whatever it contains is stored and
				// emitted as one value, without any splitting in this builder.
				SetValue("Other", value);
			}
		}
		/// <summary>This option sets whether the provider should use multiple connections when connecting to Redis.</summary>
		[Description(@"This option sets whether the provider should use multiple connections when connecting to Redis.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Parallel Mode")]
		[Category("")]
		public bool ParallelMode {
			get {
				var value = _ParallelMode;
				return value;
			}
			set {
				_ParallelMode = value;
				SetValue("Parallel Mode", value);
			}
		}
		/// <summary>The password used to authenticate with Redis.</summary>
		[Description(@"The password used to authenticate with Redis.")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[DefaultValue("")]
		[DisplayName("Password")]
		[MyBrowsable]
		[Category("Authentication")]
		public string Password {
			get {
				var value = _Password;
				return value;
			}
			// PasswordPropertyText only masks the value in property grids. The ConnectionString
			// getter still writes the password in plain text, because it emits every stored
			// keyword through the indexer.
			set {
				_Password = value;
				SetValue("Password", value);
			}
		}
		/// <summary>Define the table pattern's separator.</summary>
		[Description(@"Define the table pattern's separator.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(":")]
		[DisplayName("Pattern Separator")]
		[Category("Connection")]
		public string PatternSeparator {
			get {
				var value = _PatternSeparator;
				return value;
			}
			set {
				_PatternSeparator = value;
				SetValue("Pattern Separator", value);
			}
		}
		/// <summary>The allowed idle time for a connection before it is closed.</summary>
		[Description(@"The allowed idle time for a connection before it is closed.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(60)]
		[DisplayName("Pool Idle Timeout")]
		[Category("")]
		public int PoolIdleTimeout {
			get {
				var value = _PoolIdleTimeout;
				return value;
			}
			set {
				_PoolIdleTimeout = value;
				SetValue("Pool Idle Timeout", value);
			}
		}
		/// <summary>The maximum connections in the pool.</summary>
		[Description(@"The maximum connections in the pool.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(100)]
		[DisplayName("Pool Max Size")]
		[Category("")]
		public int PoolMaxSize {
			get {
				var value = _PoolMaxSize;
				return value;
			}
			set {
				_PoolMaxSize = value;
				SetValue("Pool Max Size", value);
			}
		}
		/// <summary>The minimum number of connections in the pool.</summary>
		[Description(@"The minimum number of connections in the pool.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(1)]
		[DisplayName("Pool Min Size")]
		[Category("")]
		public int PoolMinSize {
			get {
				var value = _PoolMinSize;
				return value;
			}
			set {
				_PoolMinSize = value;
				SetValue("Pool Min Size", value);
			}
		}
		/// <summary>The max seconds to wait for an available connection.</summary>
		[Description(@"The max seconds to wait for an available connection.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(60)]
		[DisplayName("Pool Wait Time")]
		[Category("")]
		public int PoolWaitTime {
			get {
				var value = _PoolWaitTime;
				return value;
			}
			set {
				_PoolWaitTime = value;
				SetValue("Pool Wait Time", value);
			}
		}
		/// <summary>The port for the Redis database.</summary>
		[Description(@"The port for the Redis database.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("6379")]
		[DisplayName("Port")]
		[MyBrowsable]
		[Category("Authentication")]
		public string Port {
			get {
				var value = _Port;
				return value;
			}
			set {
				_Port = value;
				// Port defaults to the string "6379". Being a string, it is emitted exactly as
				// stored, unlike integer properties, which pass through invariant formatting.
				SetValue("Port", value);
			}
		}
		/// <summary>This property indicates whether or not to include pseudo columns as columns to the table.</summary>
		[Description(@"This property indicates whether or not to include pseudo columns as columns to the table.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Pseudo Columns")]
		[Category("")]
		public string PseudoColumns {
			get {
				var value = _PseudoColumns;
				return value;
			}
			set {
				_PseudoColumns = value;
				SetValue("Pseudo Columns", value);
			}
		}
		/// <summary>The timeout in seconds for which the provider will wait for the query response. The default value is -1, which indicates the provider should never time out.</summary>
		[Description(@"The timeout in seconds for which the provider will wait for the query response. The default value is -1, which indicates the provider should never time out.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("-1")]
		[DisplayName("Query Timeout")]
		[Category("")]
		public string QueryTimeout {
			get {
				var value = _QueryTimeout;
				return value;
			}
			set {
				_QueryTimeout = value;
				// QueryTimeout is a string with default "-1", whereas Timeout is an int with
				// default 60. TrySetValue converts them differently, and only Timeout rejects
				// non-numeric text.
				SetValue("Query Timeout", value);
			}
		}
		/// <summary>You can use this property to enforce read-only access to Redis from the provider.</summary>
		[Description(@"You can use this property to enforce read-only access to Redis from the provider.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Readonly")]
		[Category("")]
		public bool Readonly {
			get {
				var value = _Readonly;
				return value;
			}
			set {
				_Readonly = value;
				SetValue("Readonly", value);
			}
		}
		/// <summary>The maximum number of rows to scan to look for the columns available in a table.</summary>
		[Description(@"The maximum number of rows to scan to look for the columns available in a table.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(50)]
		[DisplayName("Row Scan Depth")]
		[Category("")]
		public int RowScanDepth {
			get {
				var value = _RowScanDepth;
				return value;
			}
			set {
				_RowScanDepth = value;
				SetValue("Row Scan Depth", value);
			}
		}
		/// <summary>The runtime key used for licensing.</summary>
		[Description(@"The runtime key used for licensing.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("RTK")]
		[Category("")]
		public string RTK {
			get {
				var value = _RTK;
				return value;
			}
			set {
				_RTK = value;
				// Stored and emitted like any other string. It carries no PasswordPropertyText
				// attribute, so property grids show it unmasked.
				SetValue("RTK", value);
			}
		}
		/// <summary>The host name or IP address of the server hosting the Redis instance.</summary>
		[Description(@"The host name or IP address of the server hosting the Redis instance.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Server")]
		[MyBrowsable]
		[Category("Authentication")]
		public string Server {
			get {
				var value = _Server;
				return value;
			}
			set {
				_Server = value;
				SetValue("Server", value);
			}
		}
		/// <summary>The authentication method to be used to log on to an SFTP server.</summary>
		[Description(@"The authentication method to be used to log on to an SFTP server.")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverterAttribute(typeof(RedisConnectionStringBuilderConverter))]
		[CandidateValue("None,Password,Public_Key")]
		[DefaultValue("Password")]
		[DisplayName("SSH Auth Mode")]
		[Category("SSH")]
		public string SSHAuthMode {
			get {
				var value = _SSHAuthMode;
				return value;
			}
			set {
				_SSHAuthMode = value;
				SetValue("SSH Auth Mode", value);
			}
		}
		/// <summary>A certificate to be used for authenticating the user.</summary>
		[Description(@"A certificate to be used for authenticating the user.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("SSH Client Cert")]
		[Category("SSH")]
		public string SSHClientCert {
			get {
				var value = _SSHClientCert;
				return value;
			}
			set {
				_SSHClientCert = value;
				SetValue("SSH Client Cert", value);
			}
		}
		/// <summary>The password of the SSHClientCert certificate if it has one.</summary>
		[Description(@"The password of the SSHClientCert certificate if it has one.")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[DefaultValue("")]
		[DisplayName("SSH Client Cert Password")]
		[Category("SSH")]
		public string SSHClientCertPassword {
			get {
				var value = _SSHClientCertPassword;
				return value;
			}
			set {
				_SSHClientCertPassword = value;
				SetValue("SSH Client Cert Password", value);
			}
		}
		/// <summary>The subject of the SSH client certificate.</summary>
		[Description(@"The subject of the SSH client certificate.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("*")]
		[DisplayName("SSH Client Cert Subject")]
		[Category("SSH")]
		public string SSHClientCertSubject {
			get {
				var value = _SSHClientCertSubject;
				return value;
			}
			set {
				_SSHClientCertSubject = value;
				SetValue("SSH Client Cert Subject", value);
			}
		}
		/// <summary>The type of SSHClientCert certificate.</summary>
		[Description(@"The type of SSHClientCert certificate.")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverterAttribute(typeof(RedisConnectionStringBuilderConverter))]
		[CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_BLOB,P7BFILE,P7BBLOB,SSHPUBLIC_KEY_FILE,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB")]
		[DefaultValue("PUBLIC_KEY_FILE")]
		[DisplayName("SSH Client Cert Type")]
		[Category("SSH")]
		public string SSHClientCertType {
			get {
				var value = _SSHClientCertType;
				return value;
			}
			set {
				_SSHClientCertType = value;
				SetValue("SSH Client Cert Type", value);
			}
		}
		/// <summary>The SSH password.</summary>
		[Description(@"The SSH password.")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[DefaultValue("")]
		[DisplayName("SSH Password")]
		[Category("SSH")]
		public string SSHPassword {
			get {
				var value = _SSHPassword;
				return value;
			}
			set {
				_SSHPassword = value;
				SetValue("SSH Password", value);
			}
		}
		/// <summary>The SSH port.</summary>
		[Description(@"The SSH port.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("22")]
		[DisplayName("SSH Port")]
		[Category("SSH")]
		public string SSHPort {
			get {
				var value = _SSHPort;
				return value;
			}
			set {
				_SSHPort = value;
				SetValue("SSH Port", value);
			}
		}
		/// <summary>The SSH server.</summary>
		[Description(@"The SSH server.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("SSH Server")]
		[Category("SSH")]
		public string SSHServer {
			get {
				var value = _SSHServer;
				return value;
			}
			set {
				_SSHServer = value;
				SetValue("SSH Server", value);
			}
		}
		/// <summary>The SSH server fingerprint.</summary>
		[Description(@"The SSH server fingerprint.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("SSH Server Fingerprint")]
		[Category("SSH")]
		public string SSHServerFingerprint {
			get {
				var value = _SSHServerFingerprint;
				return value;
			}
			set {
				_SSHServerFingerprint = value;
				SetValue("SSH Server Fingerprint", value);
			}
		}
		/// <summary>The SSH user.</summary>
		[Description(@"The SSH user.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("SSH User")]
		[Category("SSH")]
		public string SSHUser {
			get {
				var value = _SSHUser;
				return value;
			}
			set {
				_SSHUser = value;
				SetValue("SSH User", value);
			}
		}
		/// <summary>The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).</summary>
		[Description(@"The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		[DisplayName("SSL Client Cert")]
		[Category("SSL")]
		public string SSLClientCert {
			get {
				var value = _SSLClientCert;
				return value;
			}
			set {
				_SSLClientCert = value;
				SetValue("SSL Client Cert", value);
			}
		}
		/// <summary>The password for the TLS/SSL client certificate.</summary>
		[Description(@"The password for the TLS/SSL client certificate.")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[DefaultValue("")]
		[DisplayName("SSL Client Cert Password")]
		[Category("SSL")]
		public string SSLClientCertPassword {
			get {
				var value = _SSLClientCertPassword;
				return value;
			}
			set {
				_SSLClientCertPassword = value;
				SetValue("SSL Client Cert Password", value);
			}
		}
		/// <summary>The subject of the TLS/SSL client certificate.</summary>
		[Description(@"The subject of the TLS/SSL client certificate.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("*")]
		[DisplayName("SSL Client Cert Subject")]
		[Category("SSL")]
		public string SSLClientCertSubject {
			get {
				var value = _SSLClientCertSubject;
				return value;
			}
			set {
				_SSLClientCertSubject = value;
				SetValue("SSL Client Cert Subject", value);
			}
		}
		/// <summary>The type of key store containing the TLS/SSL client certificate.</summary>
		[Description(@"The type of key store containing the TLS/SSL client certificate.")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverterAttribute(typeof(RedisConnectionStringBuilderConverter))]
		[CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
		[DefaultValue("USER")]
		[DisplayName("SSL Client Cert Type")]
		[Category("SSL")]
		public string SSLClientCertType {
			get {
				var value = _SSLClientCertType;
				return value;
			}
			set {
				_SSLClientCertType = value;
				SetValue("SSL Client Cert Type", value);
			}
		}
		/// <summary>The certificate to be accepted from the server when connecting using TLS/SSL.</summary>
		[Description(@"The certificate to be accepted from the server when connecting using TLS/SSL.")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		[DisplayName("SSL Server Cert")]
		[Category("SSL")]
		public string SSLServerCert {
			get {
				var value = _SSLServerCert;
				return value;
			}
			set {
				_SSLServerCert = value;
				SetValue("SSL Server Cert", value);
			}
		}
		/// <summary>This property determines how the provider starts the SSL negotiation.</summary>
		[Description(@"This property determines how the provider starts the SSL negotiation.")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverterAttribute(typeof(RedisConnectionStringBuilderConverter))]
		[CandidateValue("Automatic,Implicit,Explicit,None")]
		[DefaultValue("None")]
		[DisplayName("SSL Start Mode")]
		[Category("SSL")]
		public string SSLStartMode {
			get {
				var value = _SSLStartMode;
				return value;
			}
			set {
				_SSLStartMode = value;
				SetValue("SSL Start Mode", value);
			}
		}
		/// <summary>Define the tables exposed by the provider using Redis key patterns.</summary>
		[Description(@"Define the tables exposed by the provider using Redis key patterns.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("*:*")]
		[DisplayName("Table Pattern")]
		[Category("Connection")]
		public string TablePattern {
			get {
				var value = _TablePattern;
				return value;
			}
			set {
				_TablePattern = value;
				SetValue("Table Pattern", value);
			}
		}
		/// <summary>This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.</summary>
		[Description(@"This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Tables")]
		[Category("Schema")]
		public string Tables {
			get {
				var value = _Tables;
				return value;
			}
			set {
				_Tables = value;
				SetValue("Tables", value);
			}
		}
		/// <summary>The maximum number of keys to scan when looking for tables available in your Redis database.</summary>
		[Description(@"The maximum number of keys to scan when looking for tables available in your Redis database.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("-1")]
		[DisplayName("Table Scan Depth")]
		[Category("")]
		public string TableScanDepth {
			get {
				var value = _TableScanDepth;
				return value;
			}
			set {
				_TableScanDepth = value;
				// TableScanDepth holds its default "-1" as text, while RowScanDepth is an int with
				// default 50. The same input, such as "ten", is accepted for this one and rejected
				// for RowScanDepth.
				SetValue("Table Scan Depth", value);
			}
		}
		/// <summary>The value in seconds until the timeout error is thrown, canceling the operation.</summary>
		[Description(@"The value in seconds until the timeout error is thrown, canceling the operation.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(60)]
		[DisplayName("Timeout")]
		[Category("")]
		public int Timeout {
			get {
				var value = _Timeout;
				return value;
			}
			set {
				_Timeout = value;
				SetValue("Timeout", value);
			}
		}
		/// <summary>This property enables connection pooling.</summary>
		[Description(@"This property enables connection pooling.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Use Connection Pooling")]
		[Category("")]
		public bool UseConnectionPooling {
			get {
				var value = _UseConnectionPooling;
				return value;
			}
			set {
				_UseConnectionPooling = value;
				SetValue("Use Connection Pooling", value);
			}
		}
		/// <summary>The username provided for authentication with Redis ACL.</summary>
		[Description(@"The username provided for authentication with Redis ACL.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("User")]
		[MyBrowsable]
		[Category("Authentication")]
		public string User {
			get {
				var value = _User;
				return value;
			}
			set {
				_User = value;
				SetValue("User", value);
			}
		}
		/// <summary>Whether to tunnel the Redis connection over SSH. Use SSH.</summary>
		[Description(@"Whether to tunnel the Redis connection over SSH. Use SSH.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Use SSH")]
		[Category("SSH")]
		public bool UseSSH {
			get {
				var value = _UseSSH;
				return value;
			}
			set {
				_UseSSH = value;
				SetValue("Use SSH", value);
			}
		}
		/// <summary>This field sets whether SSL is enabled.</summary>
		[Description(@"This field sets whether SSL is enabled.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Use SSL")]
		[Category("Authentication")]
		public bool UseSSL {
			get {
				var value = _UseSSL;
				return value;
			}
			set {
				_UseSSL = value;
				SetValue("Use SSL", value);
			}
		}
		/// <summary>The verbosity level that determines the amount of detail included in the log file.</summary>
		[Description(@"The verbosity level that determines the amount of detail included in the log file.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("1")]
		[DisplayName("Verbosity")]
		[Category("Logging")]
		public string Verbosity {
			get {
				var value = _Verbosity;
				return value;
			}
			set {
				_Verbosity = value;
				// Verbosity is a string, so a value such as "3" is stored as given, with no range
				// check in this builder.
				SetValue("Verbosity", value);
			}
		}
		/// <summary>Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.</summary>
		[Description(@"Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Views")]
		[Category("Schema")]
		public string Views {
			get {
				var value = _Views;
				return value;
			}
			set {
				_Views = value;
				SetValue("Views", value);
			}
		}

		/// <summary>
		/// String-keyed access goes through this indexer. Lookups accept any whitespace and case
		/// variant of a keyword, so this["SSL START MODE"] and this["sslstartmode"] reach the same
		/// property.
		/// </summary>
		public override object this[string key] {
			get {
				object value = null;
				// A documented keyword returns its typed value boxed: AutoCache comes back as a
				// bool and CacheTolerance as an int, not as the text in the base dictionary. An
				// extra keyword that was never set comes back as null.
				if (TryGetValue(key, out value)) {
					return value;
				} else {
					// Unknown keywords throw the ArgumentException built by InvalidKeyword instead
					// of returning null. The message carries the key as the caller wrote it.
					throw InvalidKeyword(key);
				}
			}
			set {
				// The value is converted to the property type inside TrySetValue, so a bad value
				// throws from Convert before this check. Only a keyword that matches nothing,
				// including any "_persist_" key, reaches the throw below.
				bool keyFound = TrySetValue(key, value);
				if (keyFound == false) {
					throw InvalidKeyword(key);
				}
			}
		}

		/// <summary>Clears the contents .</summary>
		public override void Clear() {
			// base.Clear empties the stored text first. After this call the typed fields hold
			// their defaults, but no keyword counts as stored, so the ConnectionString getter
			// emits nothing for the documented keywords.
			base.Clear();
			// Each default here mirrors the DefaultValue attribute of its property and the value
			// restored in Remove. Changing one of them requires changing all three.
			_AuthScheme = "Password";
			_AutoCache = false;
			_BrowsableSchemas = "";
			_CacheConnection = "";
			_CacheLocation = "%APPDATA%\\CData\\Redis Data Provider";
			_CacheMetadata = false;
			_CacheProvider = "";
			_CacheTolerance = 600;
			_ConnectionLifeTime = 0;
			_DefineTables = "";
			_EnableCluster = false;
			_FirewallPassword = "";
			_FirewallPort = 0;
			_FirewallServer = "";
			_FirewallType = "NONE";
			_FirewallUser = "";
			_IgnoreTypeErrors = "";
			_Location = "%APPDATA%\\CData\\Redis Data Provider\\Schema";
			_Logfile = "";
			_LogicalDatabase = "0";
			_LogModules = "";
			_MaxLogFileCount = -1;
			_MaxLogFileSize = "100MB";
			_MaxRows = -1;
			_Offline = false;
			_Other = "";
			_ParallelMode = false;
			_Password = "";
			_PatternSeparator = ":";
			_PoolIdleTimeout = 60;
			_PoolMaxSize = 100;
			_PoolMinSize = 1;
			_PoolWaitTime = 60;
			_Port = "6379";
			_PseudoColumns = "";
			_QueryTimeout = "-1";
			_Readonly = false;
			_RowScanDepth = 50;
			_RTK = "";
			_Server = "";
			_SSHAuthMode = "Password";
			_SSHClientCert = "";
			_SSHClientCertPassword = "";
			_SSHClientCertSubject = "*";
			_SSHClientCertType = "PUBLIC_KEY_FILE";
			_SSHPassword = "";
			_SSHPort = "22";
			_SSHServer = "";
			_SSHServerFingerprint = "";
			_SSHUser = "";
			_SSLClientCert = "";
			_SSLClientCertPassword = "";
			_SSLClientCertSubject = "*";
			_SSLClientCertType = "USER";
			_SSLServerCert = "";
			_SSLStartMode = "None";
			_TablePattern = "*:*";
			_Tables = "";
			_TableScanDepth = "-1";
			_Timeout = 60;
			_UseConnectionPooling = false;
			_User = "";
			_UseSSH = false;
			_UseSSL = false;
			_Verbosity = "1";
			_Views = "";
			// Dropping the dictionary discards every extra keyword value. The next access through
			// UndocumentedProperties creates a new, empty one.
			_undocumentedProperties = null;
		}

		/// <summary>Gets an <see cref="T:System.Collections.ICollection" /> that contains the keys in the <see cref="RedisConnectionStringBuilder" />.</summary>
		public override System.Collections.ICollection Keys {
			// Returns only the 66 documented display names, in the order that drives the
			// ConnectionString getter. Extra keywords held in UndocumentedProperties are never
			// listed here.
			get {
				if (_validKeyWords == null) {
					List<string> keys = new List<string>();
					keys.Add("Auth Scheme");
					keys.Add("Auto Cache");
					keys.Add("Browsable Schemas");
					keys.Add("Cache Connection");
					keys.Add("Cache Location");
					keys.Add("Cache Metadata");
					keys.Add("Cache Provider");
					keys.Add("Cache Tolerance");
					keys.Add("Connection Life Time");
					keys.Add("Define Tables");
					keys.Add("Enable Cluster");
					keys.Add("Firewall Password");
					keys.Add("Firewall Port");
					keys.Add("Firewall Server");
					keys.Add("Firewall Type");
					keys.Add("Firewall User");
					keys.Add("Ignore Type Errors");
					keys.Add("Location");
					keys.Add("Logfile");
					keys.Add("Logical Database");
					keys.Add("Log Modules");
					keys.Add("Max Log File Count");
					keys.Add("Max Log File Size");
					keys.Add("Max Rows");
					keys.Add("Offline");
					keys.Add("Other");
					keys.Add("Parallel Mode");
					keys.Add("Password");
					keys.Add("Pattern Separator");
					keys.Add("Pool Idle Timeout");
					keys.Add("Pool Max Size");
					keys.Add("Pool Min Size");
					keys.Add("Pool Wait Time");
					keys.Add("Port");
					keys.Add("Pseudo Columns");
					keys.Add("Query Timeout");
					keys.Add("Readonly");
					keys.Add("Row Scan Depth");
					keys.Add("RTK");
					keys.Add("Server");
					keys.Add("SSH Auth Mode");
					keys.Add("SSH Client Cert");
					keys.Add("SSH Client Cert Password");
					keys.Add("SSH Client Cert Subject");
					keys.Add("SSH Client Cert Type");
					keys.Add("SSH Password");
					keys.Add("SSH Port");
					keys.Add("SSH Server");
					keys.Add("SSH Server Fingerprint");
					keys.Add("SSH User");
					keys.Add("SSL Client Cert");
					keys.Add("SSL Client Cert Password");
					keys.Add("SSL Client Cert Subject");
					keys.Add("SSL Client Cert Type");
					keys.Add("SSL Server Cert");
					keys.Add("SSL Start Mode");
					keys.Add("Table Pattern");
					keys.Add("Tables");
					keys.Add("Table Scan Depth");
					keys.Add("Timeout");
					keys.Add("Use Connection Pooling");
					keys.Add("User");
					keys.Add("Use SSH");
					keys.Add("Use SSL");
					keys.Add("Verbosity");
					keys.Add("Views");
					// The copied array is wrapped in a ReadOnlyCollection, so callers cannot add
					// to or reorder the cached list.
					_validKeyWords = new ReadOnlyCollection<string>(keys.ToArray());
				}
				return _validKeyWords;
			}
		}

		/// <summary>Removes the key with the specified name.</summary>
		/// <param name="key">The key.</param>
		public override bool Remove(string key) {
			// Matches the spaced display name only, case-insensitively: "cache location" removes
			// the entry, but "CacheLocation" matches no branch and returns false. A branch
			// succeeds only when base.Remove also finds a stored value. The typed field is then
			// reset to the same default that Clear uses, so a later read returns the default.
			if (_comparer.Compare(key, "Auth Scheme") == 0 && base.Remove(key)) {
				// Reached only when the key names Auth Scheme and a value was stored. If nothing
				// was stored, base.Remove returns false and no later branch matches. The method
				// then ends at the final else, returning false with the field untouched.
				_AuthScheme = "Password";
				return true;
			}
			else if (_comparer.Compare(key, "Auto Cache") == 0 && base.Remove(key)) {
				_AutoCache = false;
				return true;
			}
			else if (_comparer.Compare(key, "Browsable Schemas") == 0 && base.Remove(key)) {
				_BrowsableSchemas = "";
				return true;
			}
			else if (_comparer.Compare(key, "Cache Connection") == 0 && base.Remove(key)) {
				_CacheConnection = "";
				return true;
			}
			else if (_comparer.Compare(key, "Cache Location") == 0 && base.Remove(key)) {
				_CacheLocation = "%APPDATA%\\CData\\Redis Data Provider";
				return true;
			}
			else if (_comparer.Compare(key, "Cache Metadata") == 0 && base.Remove(key)) {
				_CacheMetadata = false;
				return true;
			}
			else if (_comparer.Compare(key, "Cache Provider") == 0 && base.Remove(key)) {
				_CacheProvider = "";
				return true;
			}
			else if (_comparer.Compare(key, "Cache Tolerance") == 0 && base.Remove(key)) {
				_CacheTolerance = 600;
				return true;
			}
			else if (_comparer.Compare(key, "Connection Life Time") == 0 && base.Remove(key)) {
				_ConnectionLifeTime = 0;
				return true;
			}
			else if (_comparer.Compare(key, "Define Tables") == 0 && base.Remove(key)) {
				_DefineTables = "";
				return true;
			}
			else if (_comparer.Compare(key, "Enable Cluster") == 0 && base.Remove(key)) {
				_EnableCluster = false;
				return true;
			}
			else if (_comparer.Compare(key, "Firewall Password") == 0 && base.Remove(key)) {
				_FirewallPassword = "";
				return true;
			}
			else if (_comparer.Compare(key, "Firewall Port") == 0 && base.Remove(key)) {
				_FirewallPort = 0;
				return true;
			}
			else if (_comparer.Compare(key, "Firewall Server") == 0 && base.Remove(key)) {
				_FirewallServer = "";
				return true;
			}
			else if (_comparer.Compare(key, "Firewall Type") == 0 && base.Remove(key)) {
				_FirewallType = "NONE";
				return true;
			}
			else if (_comparer.Compare(key, "Firewall User") == 0 && base.Remove(key)) {
				_FirewallUser = "";
				return true;
			}
			else if (_comparer.Compare(key, "Ignore Type Errors") == 0 && base.Remove(key)) {
				_IgnoreTypeErrors = "";
				return true;
			}
			else if (_comparer.Compare(key, "Location") == 0 && base.Remove(key)) {
				_Location = "%APPDATA%\\CData\\Redis Data Provider\\Schema";
				return true;
			}
			else if (_comparer.Compare(key, "Logfile") == 0 && base.Remove(key)) {
				_Logfile = "";
				return true;
			}
			else if (_comparer.Compare(key, "Logical Database") == 0 && base.Remove(key)) {
				_LogicalDatabase = "0";
				return true;
			}
			else if (_comparer.Compare(key, "Log Modules") == 0 && base.Remove(key)) {
				_LogModules = "";
				return true;
			}
			else if (_comparer.Compare(key, "Max Log File Count") == 0 && base.Remove(key)) {
				_MaxLogFileCount = -1;
				return true;
			}
			else if (_comparer.Compare(key, "Max Log File Size") == 0 && base.Remove(key)) {
				_MaxLogFileSize = "100MB";
				return true;
			}
			else if (_comparer.Compare(key, "Max Rows") == 0 && base.Remove(key)) {
				_MaxRows = -1;
				return true;
			}
			else if (_comparer.Compare(key, "Offline") == 0 && base.Remove(key)) {
				_Offline = false;
				return true;
			}
			else if (_comparer.Compare(key, "Other") == 0 && base.Remove(key)) {
				_Other = "";
				return true;
			}
			else if (_comparer.Compare(key, "Parallel Mode") == 0 && base.Remove(key)) {
				_ParallelMode = false;
				return true;
			}
			else if (_comparer.Compare(key, "Password") == 0 && base.Remove(key)) {
				_Password = "";
				return true;
			}
			else if (_comparer.Compare(key, "Pattern Separator") == 0 && base.Remove(key)) {
				_PatternSeparator = ":";
				return true;
			}
			else if (_comparer.Compare(key, "Pool Idle Timeout") == 0 && base.Remove(key)) {
				_PoolIdleTimeout = 60;
				return true;
			}
			else if (_comparer.Compare(key, "Pool Max Size") == 0 && base.Remove(key)) {
				_PoolMaxSize = 100;
				return true;
			}
			else if (_comparer.Compare(key, "Pool Min Size") == 0 && base.Remove(key)) {
				_PoolMinSize = 1;
				return true;
			}
			else if (_comparer.Compare(key, "Pool Wait Time") == 0 && base.Remove(key)) {
				_PoolWaitTime = 60;
				return true;
			}
			else if (_comparer.Compare(key, "Port") == 0 && base.Remove(key)) {
				_Port = "6379";
				return true;
			}
			else if (_comparer.Compare(key, "Pseudo Columns") == 0 && base.Remove(key)) {
				_PseudoColumns = "";
				return true;
			}
			else if (_comparer.Compare(key, "Query Timeout") == 0 && base.Remove(key)) {
				_QueryTimeout = "-1";
				return true;
			}
			else if (_comparer.Compare(key, "Readonly") == 0 && base.Remove(key)) {
				_Readonly = false;
				return true;
			}
			else if (_comparer.Compare(key, "Row Scan Depth") == 0 && base.Remove(key)) {
				_RowScanDepth = 50;
				return true;
			}
			else if (_comparer.Compare(key, "RTK") == 0 && base.Remove(key)) {
				_RTK = "";
				return true;
			}
			else if (_comparer.Compare(key, "Server") == 0 && base.Remove(key)) {
				_Server = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Auth Mode") == 0 && base.Remove(key)) {
				_SSHAuthMode = "Password";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Client Cert") == 0 && base.Remove(key)) {
				_SSHClientCert = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Client Cert Password") == 0 && base.Remove(key)) {
				_SSHClientCertPassword = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Client Cert Subject") == 0 && base.Remove(key)) {
				_SSHClientCertSubject = "*";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Client Cert Type") == 0 && base.Remove(key)) {
				_SSHClientCertType = "PUBLIC_KEY_FILE";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Password") == 0 && base.Remove(key)) {
				_SSHPassword = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Port") == 0 && base.Remove(key)) {
				_SSHPort = "22";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Server") == 0 && base.Remove(key)) {
				_SSHServer = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSH Server Fingerprint") == 0 && base.Remove(key)) {
				_SSHServerFingerprint = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSH User") == 0 && base.Remove(key)) {
				_SSHUser = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSL Client Cert") == 0 && base.Remove(key)) {
				_SSLClientCert = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSL Client Cert Password") == 0 && base.Remove(key)) {
				_SSLClientCertPassword = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSL Client Cert Subject") == 0 && base.Remove(key)) {
				_SSLClientCertSubject = "*";
				return true;
			}
			else if (_comparer.Compare(key, "SSL Client Cert Type") == 0 && base.Remove(key)) {
				_SSLClientCertType = "USER";
				return true;
			}
			else if (_comparer.Compare(key, "SSL Server Cert") == 0 && base.Remove(key)) {
				_SSLServerCert = "";
				return true;
			}
			else if (_comparer.Compare(key, "SSL Start Mode") == 0 && base.Remove(key)) {
				_SSLStartMode = "None";
				return true;
			}
			else if (_comparer.Compare(key, "Table Pattern") == 0 && base.Remove(key)) {
				_TablePattern = "*:*";
				return true;
			}
			else if (_comparer.Compare(key, "Tables") == 0 && base.Remove(key)) {
				_Tables = "";
				return true;
			}
			else if (_comparer.Compare(key, "Table Scan Depth") == 0 && base.Remove(key)) {
				_TableScanDepth = "-1";
				return true;
			}
			else if (_comparer.Compare(key, "Timeout") == 0 && base.Remove(key)) {
				_Timeout = 60;
				return true;
			}
			else if (_comparer.Compare(key, "Use Connection Pooling") == 0 && base.Remove(key)) {
				_UseConnectionPooling = false;
				return true;
			}
			else if (_comparer.Compare(key, "User") == 0 && base.Remove(key)) {
				_User = "";
				return true;
			}
			else if (_comparer.Compare(key, "Use SSH") == 0 && base.Remove(key)) {
				_UseSSH = false;
				return true;
			}
			else if (_comparer.Compare(key, "Use SSL") == 0 && base.Remove(key)) {
				_UseSSL = false;
				return true;
			}
			else if (_comparer.Compare(key, "Verbosity") == 0 && base.Remove(key)) {
				_Verbosity = "1";
				return true;
			}
			else if (_comparer.Compare(key, "Views") == 0 && base.Remove(key)) {
				_Views = "";
				return true;
			}
			else {
				// Extra keywords never match any branch above. Remove returns false for them and
				// leaves their values in UndocumentedProperties, which only Clear empties.
				return false;
			}
		}

		/// <summary>Determines whether the <see cref="RedisConnectionStringBuilder" /> contains a specific key.</summary>
		/// <param name="keyword">The key to locate in the <see cref="RedisConnectionStringBuilder" />.</param>
		public override bool ContainsKey(string keyword) {
			// Accepts both the compact and the spaced form of each documented keyword, in any
			// case, and returns true whether or not a value has been set. It answers whether the
			// keyword is supported, not whether it is stored. A variant such as "Cache  Location"
			// with two spaces does not match.
			if (_comparer.Compare(keyword, "AuthScheme") == 0 || _comparer.Compare(keyword, "Auth Scheme") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "AutoCache") == 0 || _comparer.Compare(keyword, "Auto Cache") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "BrowsableSchemas") == 0 || _comparer.Compare(keyword, "Browsable Schemas") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "CacheConnection") == 0 || _comparer.Compare(keyword, "Cache Connection") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "CacheLocation") == 0 || _comparer.Compare(keyword, "Cache Location") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "CacheMetadata") == 0 || _comparer.Compare(keyword, "Cache Metadata") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "CacheProvider") == 0 || _comparer.Compare(keyword, "Cache Provider") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "CacheTolerance") == 0 || _comparer.Compare(keyword, "Cache Tolerance") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "ConnectionLifeTime") == 0 || _comparer.Compare(keyword, "Connection Life Time") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "DefineTables") == 0 || _comparer.Compare(keyword, "Define Tables") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "EnableCluster") == 0 || _comparer.Compare(keyword, "Enable Cluster") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "FirewallPassword") == 0 || _comparer.Compare(keyword, "Firewall Password") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "FirewallPort") == 0 || _comparer.Compare(keyword, "Firewall Port") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "FirewallServer") == 0 || _comparer.Compare(keyword, "Firewall Server") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "FirewallType") == 0 || _comparer.Compare(keyword, "Firewall Type") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "FirewallUser") == 0 || _comparer.Compare(keyword, "Firewall User") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "IgnoreTypeErrors") == 0 || _comparer.Compare(keyword, "Ignore Type Errors") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Location") == 0 || _comparer.Compare(keyword, "Location") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Logfile") == 0 || _comparer.Compare(keyword, "Logfile") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "LogicalDatabase") == 0 || _comparer.Compare(keyword, "Logical Database") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "LogModules") == 0 || _comparer.Compare(keyword, "Log Modules") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "MaxLogFileCount") == 0 || _comparer.Compare(keyword, "Max Log File Count") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "MaxLogFileSize") == 0 || _comparer.Compare(keyword, "Max Log File Size") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "MaxRows") == 0 || _comparer.Compare(keyword, "Max Rows") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Offline") == 0 || _comparer.Compare(keyword, "Offline") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Other") == 0 || _comparer.Compare(keyword, "Other") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "ParallelMode") == 0 || _comparer.Compare(keyword, "Parallel Mode") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Password") == 0 || _comparer.Compare(keyword, "Password") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "PatternSeparator") == 0 || _comparer.Compare(keyword, "Pattern Separator") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "PoolIdleTimeout") == 0 || _comparer.Compare(keyword, "Pool Idle Timeout") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "PoolMaxSize") == 0 || _comparer.Compare(keyword, "Pool Max Size") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "PoolMinSize") == 0 || _comparer.Compare(keyword, "Pool Min Size") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "PoolWaitTime") == 0 || _comparer.Compare(keyword, "Pool Wait Time") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Port") == 0 || _comparer.Compare(keyword, "Port") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "PseudoColumns") == 0 || _comparer.Compare(keyword, "Pseudo Columns") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "QueryTimeout") == 0 || _comparer.Compare(keyword, "Query Timeout") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Readonly") == 0 || _comparer.Compare(keyword, "Readonly") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "RowScanDepth") == 0 || _comparer.Compare(keyword, "Row Scan Depth") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "RTK") == 0 || _comparer.Compare(keyword, "RTK") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Server") == 0 || _comparer.Compare(keyword, "Server") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHAuthMode") == 0 || _comparer.Compare(keyword, "SSH Auth Mode") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHClientCert") == 0 || _comparer.Compare(keyword, "SSH Client Cert") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHClientCertPassword") == 0 || _comparer.Compare(keyword, "SSH Client Cert Password") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHClientCertSubject") == 0 || _comparer.Compare(keyword, "SSH Client Cert Subject") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHClientCertType") == 0 || _comparer.Compare(keyword, "SSH Client Cert Type") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHPassword") == 0 || _comparer.Compare(keyword, "SSH Password") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHPort") == 0 || _comparer.Compare(keyword, "SSH Port") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHServer") == 0 || _comparer.Compare(keyword, "SSH Server") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHServerFingerprint") == 0 || _comparer.Compare(keyword, "SSH Server Fingerprint") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSHUser") == 0 || _comparer.Compare(keyword, "SSH User") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSLClientCert") == 0 || _comparer.Compare(keyword, "SSL Client Cert") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSLClientCertPassword") == 0 || _comparer.Compare(keyword, "SSL Client Cert Password") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSLClientCertSubject") == 0 || _comparer.Compare(keyword, "SSL Client Cert Subject") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSLClientCertType") == 0 || _comparer.Compare(keyword, "SSL Client Cert Type") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSLServerCert") == 0 || _comparer.Compare(keyword, "SSL Server Cert") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "SSLStartMode") == 0 || _comparer.Compare(keyword, "SSL Start Mode") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "TablePattern") == 0 || _comparer.Compare(keyword, "Table Pattern") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Tables") == 0 || _comparer.Compare(keyword, "Tables") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "TableScanDepth") == 0 || _comparer.Compare(keyword, "Table Scan Depth") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Timeout") == 0 || _comparer.Compare(keyword, "Timeout") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "UseConnectionPooling") == 0 || _comparer.Compare(keyword, "Use Connection Pooling") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "User") == 0 || _comparer.Compare(keyword, "User") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "UseSSH") == 0 || _comparer.Compare(keyword, "Use SSH") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "UseSSL") == 0 || _comparer.Compare(keyword, "Use SSL") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Verbosity") == 0 || _comparer.Compare(keyword, "Verbosity") == 0) {
				return true;
			}
			else if (_comparer.Compare(keyword, "Views") == 0 || _comparer.Compare(keyword, "Views") == 0) {
				return true;
			}
			else {
				// Anything else is decided by the base class, which does not look into
				// UndocumentedProperties. An extra keyword that TryGetValue accepts can therefore
				// still report false here.
				return base.ContainsKey(keyword);
			}
		}

		/// <summary>
		/// Returns the exception rather than throwing it, so callers write throw
		/// InvalidKeyword(key) and the throw stays at the call site.
		/// </summary>
		private Exception InvalidKeyword(string keyword) {
			return new ArgumentException(MessageFormatter.Format("Keyword not supported: '{0}'", new object[] { keyword }));
		}

		/// <summary>
		/// Writes the text form of a property value into the base dictionary under its display
		/// name. The text uses Convert.ToString with the current culture. The ConnectionString
		/// getter only checks that this entry exists and re-reads the typed property for the value,
		/// so the stored text matters only to code that reads the base dictionary directly.
		/// </summary>
		private void SetValue(string key, object value) {
			// Null passes through as null. Any other value is stringified, so a bool property
			// always stores "True" or "False".
			base[key] = (value == null) ? null : Convert.ToString(value);
		}

		/// <summary>Retrieves a value corresponding to the supplied key from this <see cref="RedisConnectionStringBuilder"/>.</summary>
		/// <param name="key">The key of the item to retrieve.</param>
		/// <param name="value">The value corresponding to the key.</param>
		/// <returns>true if keyword was found within the connection string, false otherwise.</returns>
		public override bool TryGetValue(string key, out object value) {
			// Removes every run of whitespace and lower-cases the key, e.g. " Pool Max  Size "
			// becomes "poolmaxsize". A null key throws ArgumentNullException from Regex.Replace.
			// This normalized form is what the extra-keyword checks below compare, since both the
			// provider list and UndocumentedProperties hold lowercase names without spaces.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// value is cleared first so that the false result for an unknown keyword carries null
			// out.
			value = null;
			if (_comparer.Compare(key, "authscheme") == 0) {
				// Documented keywords always return true with the typed property value, whether
				// set or not. After Clear this is the default, e.g. Port gives "6379".
				value = AuthScheme;
					return true;
			}
			else if (_comparer.Compare(key, "autocache") == 0) {
				value = AutoCache;
					return true;
			}
			else if (_comparer.Compare(key, "browsableschemas") == 0) {
				value = BrowsableSchemas;
					return true;
			}
			else if (_comparer.Compare(key, "cacheconnection") == 0) {
				value = CacheConnection;
					return true;
			}
			else if (_comparer.Compare(key, "cachelocation") == 0) {
				value = CacheLocation;
					return true;
			}
			else if (_comparer.Compare(key, "cachemetadata") == 0) {
				value = CacheMetadata;
					return true;
			}
			else if (_comparer.Compare(key, "cacheprovider") == 0) {
				value = CacheProvider;
					return true;
			}
			else if (_comparer.Compare(key, "cachetolerance") == 0) {
				value = CacheTolerance;
					return true;
			}
			else if (_comparer.Compare(key, "connectionlifetime") == 0) {
				value = ConnectionLifeTime;
					return true;
			}
			else if (_comparer.Compare(key, "definetables") == 0) {
				value = DefineTables;
					return true;
			}
			else if (_comparer.Compare(key, "enablecluster") == 0) {
				value = EnableCluster;
					return true;
			}
			else if (_comparer.Compare(key, "firewallpassword") == 0) {
				value = FirewallPassword;
					return true;
			}
			else if (_comparer.Compare(key, "firewallport") == 0) {
				value = FirewallPort;
					return true;
			}
			else if (_comparer.Compare(key, "firewallserver") == 0) {
				value = FirewallServer;
					return true;
			}
			else if (_comparer.Compare(key, "firewalltype") == 0) {
				value = FirewallType;
					return true;
			}
			else if (_comparer.Compare(key, "firewalluser") == 0) {
				value = FirewallUser;
					return true;
			}
			else if (_comparer.Compare(key, "ignoretypeerrors") == 0) {
				value = IgnoreTypeErrors;
					return true;
			}
			else if (_comparer.Compare(key, "location") == 0) {
				value = Location;
					return true;
			}
			else if (_comparer.Compare(key, "logfile") == 0) {
				value = Logfile;
					return true;
			}
			else if (_comparer.Compare(key, "logicaldatabase") == 0) {
				value = LogicalDatabase;
					return true;
			}
			else if (_comparer.Compare(key, "logmodules") == 0) {
				value = LogModules;
					return true;
			}
			else if (_comparer.Compare(key, "maxlogfilecount") == 0) {
				value = MaxLogFileCount;
					return true;
			}
			else if (_comparer.Compare(key, "maxlogfilesize") == 0) {
				value = MaxLogFileSize;
					return true;
			}
			else if (_comparer.Compare(key, "maxrows") == 0) {
				value = MaxRows;
					return true;
			}
			else if (_comparer.Compare(key, "offline") == 0) {
				value = Offline;
					return true;
			}
			else if (_comparer.Compare(key, "other") == 0) {
				value = Other;
					return true;
			}
			else if (_comparer.Compare(key, "parallelmode") == 0) {
				value = ParallelMode;
					return true;
			}
			else if (_comparer.Compare(key, "password") == 0) {
				value = Password;
					return true;
			}
			else if (_comparer.Compare(key, "patternseparator") == 0) {
				value = PatternSeparator;
					return true;
			}
			else if (_comparer.Compare(key, "poolidletimeout") == 0) {
				value = PoolIdleTimeout;
					return true;
			}
			else if (_comparer.Compare(key, "poolmaxsize") == 0) {
				value = PoolMaxSize;
					return true;
			}
			else if (_comparer.Compare(key, "poolminsize") == 0) {
				value = PoolMinSize;
					return true;
			}
			else if (_comparer.Compare(key, "poolwaittime") == 0) {
				value = PoolWaitTime;
					return true;
			}
			else if (_comparer.Compare(key, "port") == 0) {
				value = Port;
					return true;
			}
			else if (_comparer.Compare(key, "pseudocolumns") == 0) {
				value = PseudoColumns;
					return true;
			}
			else if (_comparer.Compare(key, "querytimeout") == 0) {
				value = QueryTimeout;
					return true;
			}
			else if (_comparer.Compare(key, "readonly") == 0) {
				value = Readonly;
					return true;
			}
			else if (_comparer.Compare(key, "rowscandepth") == 0) {
				value = RowScanDepth;
					return true;
			}
			else if (_comparer.Compare(key, "rtk") == 0) {
				value = RTK;
					return true;
			}
			else if (_comparer.Compare(key, "server") == 0) {
				value = Server;
					return true;
			}
			else if (_comparer.Compare(key, "sshauthmode") == 0) {
				value = SSHAuthMode;
					return true;
			}
			else if (_comparer.Compare(key, "sshclientcert") == 0) {
				value = SSHClientCert;
					return true;
			}
			else if (_comparer.Compare(key, "sshclientcertpassword") == 0) {
				value = SSHClientCertPassword;
					return true;
			}
			else if (_comparer.Compare(key, "sshclientcertsubject") == 0) {
				value = SSHClientCertSubject;
					return true;
			}
			else if (_comparer.Compare(key, "sshclientcerttype") == 0) {
				value = SSHClientCertType;
					return true;
			}
			else if (_comparer.Compare(key, "sshpassword") == 0) {
				value = SSHPassword;
					return true;
			}
			else if (_comparer.Compare(key, "sshport") == 0) {
				value = SSHPort;
					return true;
			}
			else if (_comparer.Compare(key, "sshserver") == 0) {
				value = SSHServer;
					return true;
			}
			else if (_comparer.Compare(key, "sshserverfingerprint") == 0) {
				value = SSHServerFingerprint;
					return true;
			}
			else if (_comparer.Compare(key, "sshuser") == 0) {
				value = SSHUser;
					return true;
			}
			else if (_comparer.Compare(key, "sslclientcert") == 0) {
				value = SSLClientCert;
					return true;
			}
			else if (_comparer.Compare(key, "sslclientcertpassword") == 0) {
				value = SSLClientCertPassword;
					return true;
			}
			else if (_comparer.Compare(key, "sslclientcertsubject") == 0) {
				value = SSLClientCertSubject;
					return true;
			}
			else if (_comparer.Compare(key, "sslclientcerttype") == 0) {
				value = SSLClientCertType;
					return true;
			}
			else if (_comparer.Compare(key, "sslservercert") == 0) {
				value = SSLServerCert;
					return true;
			}
			else if (_comparer.Compare(key, "sslstartmode") == 0) {
				value = SSLStartMode;
					return true;
			}
			else if (_comparer.Compare(key, "tablepattern") == 0) {
				value = TablePattern;
					return true;
			}
			else if (_comparer.Compare(key, "tables") == 0) {
				value = Tables;
					return true;
			}
			else if (_comparer.Compare(key, "tablescandepth") == 0) {
				value = TableScanDepth;
					return true;
			}
			else if (_comparer.Compare(key, "timeout") == 0) {
				value = Timeout;
					return true;
			}
			else if (_comparer.Compare(key, "useconnectionpooling") == 0) {
				value = UseConnectionPooling;
					return true;
			}
			else if (_comparer.Compare(key, "user") == 0) {
				value = User;
					return true;
			}
			else if (_comparer.Compare(key, "usessh") == 0) {
				value = UseSSH;
					return true;
			}
			else if (_comparer.Compare(key, "usessl") == 0) {
				value = UseSSL;
					return true;
			}
			else if (_comparer.Compare(key, "verbosity") == 0) {
				value = Verbosity;
					return true;
			}
			else if (_comparer.Compare(key, "views") == 0) {
				value = Views;
					return true;
			}
			else {
				// The extra-keyword list is checked only after every documented name fails. Such a
				// keyword counts as found even when it was never set, in which case value is null,
				// so this["charset"] returns null instead of throwing.
				if (ProviderUndocumentedPropertyList.Contains(key)) {
					if (UndocumentedProperties.ContainsKey(key)) {
						value = (string) UndocumentedProperties[key];
					} else {
						value = null;
					}
					return true;
				} else if (key.StartsWith("_persist_")) {
					if (UndocumentedProperties.ContainsKey(key)) {
						value = (string) UndocumentedProperties[key];
					}
					return true;
				} else {
					// Returning false here makes the indexer getter throw the InvalidKeyword
					// exception.
					return false;
				}
			}
		}
		/// <summary>
		/// Created on first access because Clear sets the backing field to null. Being internal, it
		/// is reachable from elsewhere in the assembly. Keys are normalized lowercase names,
		/// compared with the default case-sensitive comparer, so only keys written through the
		/// normalized paths in this class will match a lookup here.
		/// </summary>
		internal Dictionary<string, string> UndocumentedProperties {
			get {
				if (_undocumentedProperties == null) {
					_undocumentedProperties = new Dictionary<string, string>();
				}
				return _undocumentedProperties;
			}
		}
		/// <summary>
		/// Built from GetDefaultUndocumentedPropertyList on first use and kept for the builder's
		/// lifetime. List.Contains uses ordinal, case-sensitive equality, which works only because
		/// callers pass keys already normalized to lowercase without spaces.
		/// </summary>
		private List<string>ProviderUndocumentedPropertyList {
			get {
				if (_providerUndocumentedPropertyList == null) {
					_providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
				}
				return _providerUndocumentedPropertyList;
			}
		}
		/// <summary>
		/// Creates a fresh list on each call, and each instance calls it once, so builders never
		/// share one mutable list. Every entry is lowercase with no spaces, matching the key form
		/// produced by the regex and ToLowerInvariant. An entry written with spaces or capitals
		/// would never match. Lookups scan this list linearly.
		/// </summary>
		private static List<string> GetDefaultUndocumentedPropertyList() {
			return new List<string>(new string[] {
				"allowloadlocalinfile",
				"allowlocalinfile",
				"allownormalizebitasbool",
				"allowreadonlycolumnsinupdate",
				"batchsize",
				"booleanasbit",
				"booleancolumnsize",
				"cachecommandtimeout",
				"cachedriver",
				"cacheoptions",
				"cacheschema",
				"cachestatusconnection",
				"cachestatusprovider",
				"cachetransactionsize",
				"charset",
				"checkpromptmode",
				"class",
				"clientculture",
				"connectonopen",
				"connecttimeout",
				"contentbidiformatstr",
				"convertdatetimetogmt",
				"culture",
				"customizedlog",
				"database",
				"datestringformat",
				"datetimestringformat",
				"dbtable",
				"defaultcolumnsize",
				"defaultdecimalprecision",
				"defaultdecimalscale",
				"defaultdomain",
				"defaultlongvarcharcolumnsize",
				"defaulttimestampscale",
				"directquerylimit",
				"disabletelemetry",
				"driver",
				"emptydatevalue",
				"enabledscripttypes",
				"enableforeignkeydetection",
				"enableloosecriteriaevaluation",
				"enablemultipesyncs",
				"enablepowerbicriteriamodifier",
				"enableselect",
				"encalgo",
				"enciv",
				"enckey",
				"enckeylen",
				"excludeembeddedschemas",
				"executestoredprocforschema",
				"fetchsize",
				"hideconnectionstringinlog",
				"hidecustomerdatainexceptions",
				"hideproperties",
				"identifierquotestring",
				"ignoretypes",
				"includedualtable",
				"includesynonyms",
				"invariantdecimalstring",
				"jar",
				"jdbcdriverclassname",
				"jdbcurl",
				"limitkeysize",
				"logprefix",
				"mapbiginttovarchar",
				"maptoint",
				"maptolongvarchar",
				"maptowvarchar",
				"maximumcolumnsize",
				"maxkeycolumnsize",
				"maxpages",
				"maxprecision",
				"maxthreads",
				"metadatabidiformatstr",
				"minimumdatetime",
				"oauthencryptkey",
				"odadriverclass",
				"odajndiname",
				"odapassword",
				"odapropertyconfigid",
				"odaurl",
				"odauser",
				"oemkey",
				"pli",
				"preferreddateformats",
				"preloaddatalocation",
				"prompt",
				"providerpermissions",
				"pwd",
				"query",
				"querycache",
				"remarksreporting",
				"replaceinvaliddateswithnull",
				"replaceinvalidtypeswithnull",
				"replicateignoredeletederrors",
				"replicateinterval",
				"replicatestartdate",
				"reportmetadataexceptions",
				"returncatalog",
				"returnschema",
				"returnviewsastables",
				"schemacacheduration",
				"selectmethod",
				"setbigstringtryclob",
				"sslcert",
				"supportaccesslinkedmode",
				"supportenhancedsql",
				"supportnativedatatype",
				"supportscatalogsintabledefinitions",
				"supportsschemasintabledefinitions",
				"testpooledconnection",
				"throwskeynotfound",
				"timestringformat",
				"transactionasbatch",
				"uid",
				"uppercaseidentifiers",
				"url",
				"usecacheinaccesslinkedmode",
				"useinternalsecurityapi",
				"userdefinedviews",
				"username",
				"userviewsschemaname",
				"validatestoredprocedureparameters",
			});
		}

		/// <summary>
		/// Mirrors TryGetValue: the key is normalized the same way, then each documented keyword
		/// converts the value to its property type and assigns through the property setter, which
		/// also updates the base dictionary. Conversion failures surface as FormatException,
		/// InvalidCastException or OverflowException from Convert, not as a false result.
		/// </summary>
		private bool TrySetValue(string key, object value) {
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			if (_comparer.Compare(key, "authscheme") == 0) {
				// Convert.ToString turns a null value into an empty string. this["Auth Scheme"] =
				// null therefore stores "" rather than the default "Password"; Remove is what
				// restores defaults.
				AuthScheme = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "autocache") == 0) {
				// Convert.ToBoolean maps null to false and parses strings by Boolean.Parse rules,
				// so "TRUE" and " false " work while "1" and "yes" throw. A boxed bool or a number
				// is also accepted, with any non-zero number giving true.
				AutoCache = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "browsableschemas") == 0) {
				BrowsableSchemas = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "cacheconnection") == 0) {
				CacheConnection = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "cachelocation") == 0) {
				CacheLocation = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "cachemetadata") == 0) {
				CacheMetadata = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "cacheprovider") == 0) {
				CacheProvider = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "cachetolerance") == 0) {
				// Convert.ToInt32 maps null to 0 and parses strings such as "600". It rounds
				// floating-point inputs to the nearest even integer, e.g. 2.5 gives 2. Text such
				// as "10s" throws FormatException.
				CacheTolerance = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "connectionlifetime") == 0) {
				ConnectionLifeTime = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "definetables") == 0) {
				DefineTables = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "enablecluster") == 0) {
				EnableCluster = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "firewallpassword") == 0) {
				FirewallPassword = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "firewallport") == 0) {
				FirewallPort = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "firewallserver") == 0) {
				FirewallServer = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "firewalltype") == 0) {
				FirewallType = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "firewalluser") == 0) {
				FirewallUser = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "ignoretypeerrors") == 0) {
				IgnoreTypeErrors = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "location") == 0) {
				Location = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "logfile") == 0) {
				Logfile = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "logicaldatabase") == 0) {
				LogicalDatabase = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "logmodules") == 0) {
				LogModules = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "maxlogfilecount") == 0) {
				MaxLogFileCount = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "maxlogfilesize") == 0) {
				MaxLogFileSize = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "maxrows") == 0) {
				MaxRows = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "offline") == 0) {
				Offline = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "other") == 0) {
				Other = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "parallelmode") == 0) {
				ParallelMode = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "password") == 0) {
				Password = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "patternseparator") == 0) {
				PatternSeparator = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "poolidletimeout") == 0) {
				PoolIdleTimeout = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "poolmaxsize") == 0) {
				PoolMaxSize = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "poolminsize") == 0) {
				PoolMinSize = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "poolwaittime") == 0) {
				PoolWaitTime = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "port") == 0) {
				Port = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "pseudocolumns") == 0) {
				PseudoColumns = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "querytimeout") == 0) {
				QueryTimeout = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "readonly") == 0) {
				Readonly = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "rowscandepth") == 0) {
				RowScanDepth = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "rtk") == 0) {
				RTK = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "server") == 0) {
				Server = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshauthmode") == 0) {
				SSHAuthMode = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshclientcert") == 0) {
				SSHClientCert = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshclientcertpassword") == 0) {
				SSHClientCertPassword = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshclientcertsubject") == 0) {
				SSHClientCertSubject = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshclientcerttype") == 0) {
				SSHClientCertType = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshpassword") == 0) {
				SSHPassword = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshport") == 0) {
				SSHPort = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshserver") == 0) {
				SSHServer = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshserverfingerprint") == 0) {
				SSHServerFingerprint = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sshuser") == 0) {
				SSHUser = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sslclientcert") == 0) {
				SSLClientCert = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sslclientcertpassword") == 0) {
				SSLClientCertPassword = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sslclientcertsubject") == 0) {
				SSLClientCertSubject = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sslclientcerttype") == 0) {
				SSLClientCertType = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sslservercert") == 0) {
				SSLServerCert = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "sslstartmode") == 0) {
				SSLStartMode = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "tablepattern") == 0) {
				TablePattern = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "tables") == 0) {
				Tables = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "tablescandepth") == 0) {
				TableScanDepth = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "timeout") == 0) {
				Timeout = Convert.ToInt32(value);
					return true;
			}
			else if (_comparer.Compare(key, "useconnectionpooling") == 0) {
				UseConnectionPooling = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "user") == 0) {
				User = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "usessh") == 0) {
				UseSSH = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "usessl") == 0) {
				UseSSL = Convert.ToBoolean(value);
					return true;
			}
			else if (_comparer.Compare(key, "verbosity") == 0) {
				Verbosity = Convert.ToString(value);
					return true;
			}
			else if (_comparer.Compare(key, "views") == 0) {
				Views = Convert.ToString(value);
					return true;
			}
			else if (ProviderUndocumentedPropertyList.Contains(key)) {
				if (UndocumentedProperties.ContainsKey(key)) {
					// The existence check chooses between replacing and adding; calling Add alone
					// would throw ArgumentException when the same keyword is set a second time.
					UndocumentedProperties[key] = Convert.ToString(value);
				} else {
					UndocumentedProperties.Add(key, Convert.ToString(value));
				}
				return true;
			} else {
				// Unknown keywords, including "_persist_" keys that TryGetValue accepts for
				// reading, return false here, so the indexer setter throws.
				return false;
			}
		}
		/// <summary>
		/// Shared by all instances. It matches one or more whitespace characters, so replacing
		/// matches with an empty string removes every space, tab or newline in a keyword, e.g.
		/// "Use\tSSL" becomes "UseSSL" before lower-casing.
		/// </summary>
		static Regex regex = new Regex(@"\s+");
	}
}
