/*
 * Holds the settings of a data connection as typed properties and keeps them in step with the
 * key/value store that DbConnectionStringBuilder provides. Each typed setter writes its backing
 * field and then copies the value as text into the base store under a spaced display name such as
 * "Cache Tolerance". The indexer and the base connection-string parser reach those setters through
 * TrySetValue, and reads go through TryGetValue; both first strip whitespace from the key and
 * lowercase it. A fixed list of extra lowercase keys that have no typed property is kept in a
 * separate dictionary and never written to the base store. Reading ConnectionString rebuilds the
 * text from the properties that were set, in Keys order, followed by the stored extra keys. Clear
 * and Remove return fields to the defaults named in the DefaultValue attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Data.CData.Magento;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace System.Data.CData.Magento {
#region MagentoConnectionStringBuilder
	/// <summary>
	/// The sorter converter and DefaultProperty attribute are for designers such as a property
	/// grid. The class keeps its state in two places that must agree: backing fields, which the
	/// getters read, and the base store, which only SetValue fills. The ConnectionString getter
	/// relies on the base store to decide which properties to emit.
	/// </summary>
	[TypeConverter(typeof(MagentoConnectionStringBuilderPropertySorter))]
	[DefaultProperty("AuthScheme")]
	public class MagentoConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// One backing field per typed property. The getters read only these fields, so a property
		/// shows its default even when the base store has no entry for it. Clear and Remove reset
		/// the fields to the same defaults as the DefaultValue attributes.
		/// </summary>
		private string _AccessToken;
		private string _AuthScheme;
		private bool _AutoCache;
		private string _BrowsableSchemas;
		private string _CacheConnection;
		private string _CacheLocation;
		private bool _CacheMetadata;
		private string _CacheProvider;
		private int _CacheTolerance;
		private int _ConnectionLifeTime;
		private string _FirewallPassword;
		private int _FirewallPort;
		private string _FirewallServer;
		private string _FirewallType;
		private string _FirewallUser;
		private string _GenerateSchemaFiles;
		private bool _IncludeCustomAttributes;
		private string _Location;
		private string _Logfile;
		private string _LogModules;
		private int _MaxLogFileCount;
		private string _MaxLogFileSize;
		private int _MaxRows;
		private bool _Offline;
		private string _Other;
		private string _Pagesize;
		private string _Password;
		private int _PoolIdleTimeout;
		private int _PoolMaxSize;
		private int _PoolMinSize;
		private int _PoolWaitTime;
		private string _ProxyAuthScheme;
		private bool _ProxyAutoDetect;
		private string _ProxyExceptions;
		private string _ProxyPassword;
		private int _ProxyPort;
		private string _ProxyServer;
		private string _ProxySSLType;
		private string _ProxyUser;
		private string _PseudoColumns;
		private bool _Readonly;
		private string _RowScanDepth;
		private string _RTK;
		private string _SSLServerCert;
		private string _StoreCode;
		private string _Tables;
		private int _Timeout;
		private string _TypeDetectionScheme;
		private string _URL;
		private bool _UseConnectionPooling;
		private string _User;
		private bool _UseSimpleNames;
		private string _Verbosity;
		private string _Views;
		/// <summary>
		/// Values for keys from the extra list, keyed by the lowercase, whitespace-free name. The
		/// field is null until UndocumentedProperties first creates the dictionary, and Clear sets
		/// it back to null.
		/// </summary>
		private Dictionary<string, string> _undocumentedProperties;

		/// <summary>
		/// A Class to define MagentoConnectionStringBuilder. Extends DbConnectionStringBuilder
		/// </summary>
		public MagentoConnectionStringBuilder()
			: this("")
		{
		}

		/// <summary>
		/// Cache for Keys. It is built on first read and kept for the life of the object; Clear
		/// leaves it alone because the set of names never changes.
		/// </summary>
		private ReadOnlyCollection<string> _validKeyWords = null;
		/// <summary>
		/// Shared by every keyword test in Remove, ContainsKey, TryGetValue and TrySetValue, so
		/// "ACCESS TOKEN" and "access token" take the same branch. Ordinal comparison keeps the
		/// match independent of the current culture.
		/// </summary>
		private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

		/// <summary>
		/// The parameterless constructor passes an empty string here, which resets the fields and
		/// leaves the base store empty.
		/// </summary>
		public MagentoConnectionStringBuilder(string connString) {
			// Clear must run before the assignment so every field holds its default. Keys the
			// input does not mention keep those defaults; for example "Timeout=30" leaves
			// PoolMaxSize at 100.
			Clear();
			// This resolves to this class's ConnectionString setter, not the base one, so the text
			// is re-parsed and rewritten before the base sees it.
			ConnectionString = connString;
		}

		/// <summary>
		///  The connection string that contains the name of a connection string, with login credentials and other connection string values that exist as properties in the connection string builder, are used to initialize field values and the underlying ConnectionString property.
		/// </summary>
		public string ConnectionString {
			// The text is rebuilt on each read instead of returning the base value. This property
			// hides the base ConnectionString rather than overriding it, so code that holds the
			// object as DbConnectionStringBuilder reads the base text and skips this rebuild.
			get {
				ConnectionStringWriter builder = new ConnectionStringWriter();

				// The loop walks the fixed display names from Keys, so output order follows that
				// list, not the order in which properties were set.
				foreach (string key in this.Keys) {
					// Lowercasing keeps the spaces, so "Cache Tolerance" is emitted as "cache
					// tolerance".
					string lowerKey = key.ToLowerInvariant();
					object value;

					// ShouldSerialize asks whether the base store holds the key, and that store
					// matches keys without regard to case. Only SetValue adds entries, so a
					// property left at its Clear default is skipped even though its getter returns
					// a value. TryGetValue then strips the space, turning "cache tolerance" into
					// "cachetolerance", and finds the typed getter.
					if (ShouldSerialize(lowerKey) && TryGetValue(lowerKey, out value)) {
						// The value is fetched again through the indexer and converted with the
						// invariant culture. A bool comes out as "True" or "False", and an int
						// such as 600 as "600"; a null value is passed to the writer as null.
						builder.Append(lowerKey, this[lowerKey] == null ? null : Convert.ToString(this[lowerKey],
							System.Globalization.CultureInfo.InvariantCulture));
					}
				}

				// Extra keys are written after the documented ones. They follow the order of the
				// fixed list, not the order they were stored in. They bypass ShouldSerialize
				// because they are never in the base store.
				foreach (string prop in ProviderUndocumentedPropertyList) {
					string lowerKey = prop.ToLowerInvariant();

					// A listed name with no stored value is left out of the output entirely.
					if (UndocumentedProperties.ContainsKey(lowerKey))
					{
						builder.Append(lowerKey, UndocumentedProperties[lowerKey]);
					}
				}

				// Build turns the collected pairs into the returned text; the base store's own
				// connection text is not used.
				string retValue = builder.Build();
				return retValue;
			}
			set {
				// Null or empty input skips parsing and goes straight to the base setter, which
				// leaves the base store empty.
				if (string.IsNullOrEmpty(value)) {
					base.ConnectionString = value;
					return;
				} 
					
				// This NameValueCollection takes the raw text and yields one KeyValue per Next
				// call until Next returns null.
				NameValueCollection connVals = new NameValueCollection(value);
				ConnectionStringWriter builder = new ConnectionStringWriter();
				KeyValue connProp;

				// Each pair is copied to the writer unchanged and in input order. The base
				// therefore receives the input re-serialized by ConnectionStringWriter, not the
				// caller's exact text.
				while((connProp = connVals.Next()) != null)
				{
					builder.Append(connProp.Key, connProp.Value);
				}

				// The base setter clears the store and then applies each pair through this class's
				// indexer, which leads to TrySetValue and the typed setters. An unknown key makes
				// the indexer throw ArgumentException. For example, "Timeout=30" reaches
				// TrySetValue as "timeout", Timeout becomes 30, and SetValue stores "30" under
				// "Timeout".
				base.ConnectionString = builder.Build();
			}
		}

		/// <summary>
		/// The Magento Access Token.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The Magento Access Token.")]
		[MyBrowsable]
		[DisplayName("Access Token")]
		[Category("Authentication")]
		public string AccessToken
		{
			get
			{ 
				var value = _AccessToken ;
				return value;
			}
			// Each typed setter updates its field first and then calls SetValue with its spaced
			// display name. That name must match the entry in Keys and the branch in Remove;
			// otherwise the value is never emitted or cannot be removed.
			set
			{
				this._AccessToken = value;
                SetValue("Access Token", value);
			}
		}

		/// <summary>
		/// The type of authentication to use when connecting to Magento 2.x.
		/// </summary>
		[DefaultValue("Auto")]
		[RefreshProperties(RefreshProperties.All)]
		[CandidateValue("Auto,Basic,Token")]
		[Description("The type of authentication to use when connecting to Magento 2.x.")]
		[DisplayName("Auth Scheme")]
		[TypeConverter(typeof(MagentoConnectionStringBuilderConverter))]
		[Category("Authentication")]
		public string AuthScheme
		{
			get
			{ 
				var value = _AuthScheme ;
				return value;
			}
			set
			{
				this._AuthScheme = value;
                // The CandidateValue list is not checked here, so any text, such as "token" or an
                // empty string, is stored exactly as given.
                SetValue("Auth Scheme", value);
			}
		}

		/// <summary>
		/// Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .
		/// </summary>
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
		[Category("Caching")]
		[DisplayName("Auto Cache")]
		public bool AutoCache
		{
			get
			{ 
				var value = _AutoCache ;
				return value;
			}
			set
			{
				this._AutoCache = value;
                // The base store holds the text "True" or "False", but reading AutoCache still
                // returns the bool field.
                SetValue("Auto Cache", value);
			}
		}

		/// <summary>
		///This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
		[Category("Schema")]
		[DisplayName("Browsable Schemas")]
		public string BrowsableSchemas
		{
			get
			{ 
				var value = _BrowsableSchemas ;
				return value;
			}
			set
			{
				this._BrowsableSchemas = value;
                // Stored verbatim; the comma-separated list shown in the description is neither
                // split nor validated here.
                SetValue("Browsable Schemas", value);
			}
		}

		/// <summary>
		/// The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
		[Category("Caching")]
		[DisplayName("Cache Connection")]
		public string CacheConnection
		{
			get
			{ 
				var value = _CacheConnection ;
				return value;
			}
			set
			{
				this._CacheConnection = value;
                // This class does not cross-check CacheConnection, CacheProvider and
                // CacheLocation; each is stored on its own.
                SetValue("Cache Connection", value);
			}
		}

		/// <summary>
		/// Specifies the path to the cache when caching to a file.
		/// </summary>
		[DefaultValue("%APPDATA%\\CData\\Magento Data Provider")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(FolderSelector), typeof(UITypeEditor))]
		[Description("Specifies the path to the cache when caching to a file.")]
		[Category("Caching")]
		[DisplayName("Cache Location")]
		public string CacheLocation
		{
			get
			{ 
				var value = _CacheLocation ;
				return value;
			}
			set
			{
				this._CacheLocation = value;
                // The default keeps %APPDATA% as literal text; nothing here expands environment
                // variables.
                SetValue("Cache Location", value);
			}
		}

		/// <summary>
		/// This property determines whether or not to cache the table metadata to a file store.
		/// </summary>
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property determines whether or not to cache the table metadata to a file store.")]
		[Category("Caching")]
		[DisplayName("Cache Metadata")]
		public bool CacheMetadata
		{
			get
			{ 
				var value = _CacheMetadata ;
				return value;
			}
			set
			{
				this._CacheMetadata = value;
                SetValue("Cache Metadata", value);
			}
		}

		/// <summary>
		/// The name of the provider to be used to cache data.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The name of the provider to be used to cache data.")]
		[Category("Caching")]
		[DisplayName("Cache Provider")]
		public string CacheProvider
		{
			get
			{ 
				var value = _CacheProvider ;
				return value;
			}
			set
			{
				this._CacheProvider = value;
                SetValue("Cache Provider", value);
			}
		}

		/// <summary>
		///The tolerance for stale data in the cache specified in seconds when using AutoCache .
		/// </summary>
		[DefaultValue(600)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
		[Category("Caching")]
		[DisplayName("Cache Tolerance")]
		public int CacheTolerance
		{
			get
			{ 
				var value = _CacheTolerance ;
				return value;
			}
			set
			{
				this._CacheTolerance = value;
                // There is no range check: 0 or a negative number is stored and emitted as is,
                // while Clear and Remove restore 600.
                SetValue("Cache Tolerance", value);
			}
		}

		/// <summary>
		/// The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.
		/// </summary>
		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
		[Category("")]
		[DisplayName("Connection Life Time")]
		public int ConnectionLifeTime
		{
			get
			{ 
				var value = _ConnectionLifeTime ;
				return value;
			}
			set
			{
				this._ConnectionLifeTime = value;
                // Setting 0 explicitly is not the same as leaving the default. After this setter
                // runs, "Connection Life Time" is in the base store and is emitted, even though
                // the value equals the default.
                SetValue("Connection Life Time", value);
			}
		}

		/// <summary>
		/// A password used to authenticate to a proxy-based firewall.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[Description("A password used to authenticate to a proxy-based firewall.")]
		[Category("Firewall")]
		[DisplayName("Firewall Password")]
		public string FirewallPassword
		{
			get
			{ 
				var value = _FirewallPassword ;
				return value;
			}
			set
			{
				this._FirewallPassword = value;
                // PasswordPropertyText only masks the value in a designer. This setter still
                // stores the text in the base store, and the ConnectionString getter writes it out
                // like any other key.
                SetValue("Firewall Password", value);
			}
		}

		/// <summary>
		/// The TCP port for a proxy-based firewall.
		/// </summary>
		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The TCP port for a proxy-based firewall.")]
		[Category("Firewall")]
		[DisplayName("Firewall Port")]
		public int FirewallPort
		{
			get
			{ 
				var value = _FirewallPort ;
				return value;
			}
			set
			{
				this._FirewallPort = value;
                // Any int is accepted, for example 70000 or -1; there is no port range check here.
                SetValue("Firewall Port", value);
			}
		}

		/// <summary>
		/// The name or IP address of a proxy-based firewall.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The name or IP address of a proxy-based firewall.")]
		[Category("Firewall")]
		[DisplayName("Firewall Server")]
		public string FirewallServer
		{
			get
			{ 
				var value = _FirewallServer ;
				return value;
			}
			set
			{
				this._FirewallServer = value;
                SetValue("Firewall Server", value);
			}
		}

		/// <summary>
		///The protocol used by a proxy-based firewall.
		/// </summary>
		[DefaultValue("NONE")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The protocol used by a proxy-based firewall.")]
		[CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
		[DisplayName("Firewall Type")]
		[TypeConverter(typeof(MagentoConnectionStringBuilderConverter))]
		[Category("Firewall")]
		public string FirewallType
		{
			get
			{ 
				var value = _FirewallType ;
				return value;
			}
			set
			{
				this._FirewallType = value;
                // Text is stored as given, so "socks5" is not converted to the upper-case form
                // shown in the candidate list.
                SetValue("Firewall Type", value);
			}
		}

		/// <summary>
		/// The user name to use to authenticate with a proxy-based firewall.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The user name to use to authenticate with a proxy-based firewall.")]
		[Category("Firewall")]
		[DisplayName("Firewall User")]
		public string FirewallUser
		{
			get
			{ 
				var value = _FirewallUser ;
				return value;
			}
			set
			{
				this._FirewallUser = value;
                SetValue("Firewall User", value);
			}
		}

		/// <summary>
		/// Indicates the user preference as to when schemas should be generated and saved.
		/// </summary>
		[DefaultValue("Never")]
		[RefreshProperties(RefreshProperties.All)]
		[CandidateValue("Never,OnUse,OnStart,OnCreate")]
		[Description("Indicates the user preference as to when schemas should be generated and saved.")]
		[TypeConverter(typeof(MagentoConnectionStringBuilderConverter))]
		[DisplayName("Generate Schema Files")]
		[Category("")]
		public string GenerateSchemaFiles
		{
			get
			{ 
				var value = _GenerateSchemaFiles ;
				return value;
			}
			set
			{
				this._GenerateSchemaFiles = value;
                SetValue("Generate Schema Files", value);
			}
		}

		/// <summary>
		/// A boolean indicating if you would like to include custom attributes in the column listing.
		/// </summary>
		[DefaultValue(true)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("A boolean indicating if you would like to include custom attributes in the column listing.")]
		[Category("")]
		[DisplayName("Include Custom Attributes")]
		public bool IncludeCustomAttributes
		{
			get
			{ 
				var value = _IncludeCustomAttributes ;
				return value;
			}
			set
			{
				this._IncludeCustomAttributes = value;
                // The default is true: Clear and Remove set this field to true. The other bool
                // properties default to false, apart from ProxyAutoDetect.
                SetValue("Include Custom Attributes", value);
			}
		}

		/// <summary>
		/// A path to the directory that contains the schema files defining tables, views, and stored procedures.
		/// </summary>
		[DefaultValue("%APPDATA%\\CData\\Magento Data Provider\\Schema")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(FolderSelector), typeof(UITypeEditor))]
		[Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
		[Category("Schema")]
		[DisplayName("Location")]
		public string Location
		{
			get
			{ 
				var value = _Location ;
				return value;
			}
			set
			{
				this._Location = value;
                // The one-word key "Location" is the same in compact and spaced form, so
                // ContainsKey, Remove and TryGetValue all use that single spelling.
                SetValue("Location", value);
			}
		}

		/// <summary>
		/// A filepath which designates the name and location of the log file.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(FileSelector), typeof(UITypeEditor))]
		[Description("A filepath which designates the name and location of the log file.")]
		[Category("Logging")]
		[DisplayName("Logfile")]
		public string Logfile
		{
			get
			{ 
				var value = _Logfile ;
				return value;
			}
			set
			{
				this._Logfile = value;
                SetValue("Logfile", value);
			}
		}

		/// <summary>
		/// Core modules to be included in the log file.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Core modules to be included in the log file.")]
		[Category("Logging")]
		[DisplayName("Log Modules")]
		public string LogModules
		{
			get
			{ 
				var value = _LogModules ;
				return value;
			}
			set
			{
				this._LogModules = value;
                SetValue("Log Modules", value);
			}
		}

		/// <summary>
		/// A string specifying the maximum file count of log files.
		/// </summary>
		[DefaultValue(-1)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("A string specifying the maximum file count of log files.")]
		[Category("Logging")]
		[DisplayName("Max Log File Count")]
		public int MaxLogFileCount
		{
			get
			{ 
				var value = _MaxLogFileCount ;
				return value;
			}
			set
			{
				this._MaxLogFileCount = value;
                // The default of -1 is written by Clear and Remove; no check rejects other
                // negative numbers.
                SetValue("Max Log File Count", value);
			}
		}

		/// <summary>
		/// A string specifying the maximum size in bytes for a log file (for example, 10 MB).
		/// </summary>
		[DefaultValue("100MB")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
		[Category("Logging")]
		[DisplayName("Max Log File Size")]
		public string MaxLogFileSize
		{
			get
			{ 
				var value = _MaxLogFileSize ;
				return value;
			}
			set
			{
				this._MaxLogFileSize = value;
                // Size text such as "100MB" is stored unparsed; neither the number nor the unit is
                // checked.
                SetValue("Max Log File Size", value);
			}
		}

		/// <summary>
		///Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.
		/// </summary>
		[DefaultValue(-1)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
		[Category("")]
		[DisplayName("Max Rows")]
		public int MaxRows
		{
			get
			{ 
				var value = _MaxRows ;
				return value;
			}
			set
			{
				this._MaxRows = value;
                // Like MaxLogFileCount, this defaults to -1. Text input goes through
                // Convert.ToInt32 in TrySetValue, so "-1" is accepted.
                SetValue("Max Rows", value);
			}
		}

		/// <summary>
		///Use offline mode to get the data from the cache instead of the live source.
		/// </summary>
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Use offline mode to get the data from the cache instead of the live source.")]
		[Category("Caching")]
		[DisplayName("Offline")]
		public bool Offline
		{
			get
			{ 
				var value = _Offline ;
				return value;
			}
			set
			{
				this._Offline = value;
                SetValue("Offline", value);
			}
		}

		/// <summary>
		/// These hidden properties are used only in specific use cases.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("These hidden properties are used only in specific use cases.")]
		[Category("")]
		[DisplayName("Other")]
		public string Other
		{
			get
			{ 
				var value = _Other ;
				return value;
			}
			set
			{
				this._Other = value;
                // Stored as a single string in the base store. This class does not split it into
                // the extra keys held by UndocumentedProperties.
                SetValue("Other", value);
			}
		}

		/// <summary>
		/// The maximum number of results to return per page from Magento2.
		/// </summary>
		[DefaultValue("100")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The maximum number of results to return per page from Magento2.")]
		[Category("")]
		[DisplayName("Pagesize")]
		public string Pagesize
		{
			get
			{ 
				var value = _Pagesize ;
				return value;
			}
			set
			{
				this._Pagesize = value;
                // Kept as text even though the default looks numeric; Remove restores the text
                // "100".
                SetValue("Pagesize", value);
			}
		}

		/// <summary>
		/// Password of the currently authenticated User . Used to connect to Magento 2.x servers.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[Description("Password of the currently authenticated User . Used to connect to Magento 2.x servers.")]
		[MyBrowsable]
		[DisplayName("Password")]
		[Category("Authentication")]
		public string Password
		{
			get
			{ 
				var value = _Password ;
				return value;
			}
			set
			{
				this._Password = value;
                // The key "pwd" is not an alias for this property. "pwd" is on the extra list and
                // is stored separately in UndocumentedProperties.
                SetValue("Password", value);
			}
		}

		/// <summary>
		/// The allowed idle time for a connection before it is closed.
		/// </summary>
		[DefaultValue(60)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The allowed idle time for a connection before it is closed.")]
		[Category("")]
		[DisplayName("Pool Idle Timeout")]
		public int PoolIdleTimeout
		{
			get
			{ 
				var value = _PoolIdleTimeout ;
				return value;
			}
			set
			{
				this._PoolIdleTimeout = value;
                SetValue("Pool Idle Timeout", value);
			}
		}

		/// <summary>
		/// The maximum connections in the pool.
		/// </summary>
		[DefaultValue(100)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The maximum connections in the pool.")]
		[Category("")]
		[DisplayName("Pool Max Size")]
		public int PoolMaxSize
		{
			get
			{ 
				var value = _PoolMaxSize ;
				return value;
			}
			set
			{
				this._PoolMaxSize = value;
                SetValue("Pool Max Size", value);
			}
		}

		/// <summary>
		/// The minimum number of connections in the pool.
		/// </summary>
		[DefaultValue(1)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The minimum number of connections in the pool.")]
		[Category("")]
		[DisplayName("Pool Min Size")]
		public int PoolMinSize
		{
			get
			{ 
				var value = _PoolMinSize ;
				return value;
			}
			set
			{
				this._PoolMinSize = value;
                // PoolMinSize and PoolMaxSize are never compared, so a minimum of 200 with a
                // maximum of 100 is stored without complaint.
                SetValue("Pool Min Size", value);
			}
		}

		/// <summary>
		/// The max seconds to wait for an available connection.
		/// </summary>
		[DefaultValue(60)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The max seconds to wait for an available connection.")]
		[Category("")]
		[DisplayName("Pool Wait Time")]
		public int PoolWaitTime
		{
			get
			{ 
				var value = _PoolWaitTime ;
				return value;
			}
			set
			{
				this._PoolWaitTime = value;
                SetValue("Pool Wait Time", value);
			}
		}

		/// <summary>
		/// The authentication type to use to authenticate to the ProxyServer proxy.
		/// </summary>
		[DefaultValue("BASIC")]
		[RefreshProperties(RefreshProperties.All)]
		[CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
		[Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
		[TypeConverter(typeof(MagentoConnectionStringBuilderConverter))]
		[DisplayName("Proxy Auth Scheme")]
		[Category("Proxy")]
		public string ProxyAuthScheme
		{
			get
			{ 
				var value = _ProxyAuthScheme ;
				return value;
			}
			set
			{
				this._ProxyAuthScheme = value;
                SetValue("Proxy Auth Scheme", value);
			}
		}

		/// <summary>
		///This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.
		///This property and all proxy-related properties can be applied in the connection string.
		/// </summary>
		[DefaultValue(true)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
		[Category("Proxy")]
		[DisplayName("Proxy Auto Detect")]
		public bool ProxyAutoDetect
		{
			get
			{ 
				var value = _ProxyAutoDetect ;
				return value;
			}
			set
			{
				this._ProxyAutoDetect = value;
                // The default is true, so right after Clear this property reports true while the
                // base store has no Proxy Auto Detect entry.
                SetValue("Proxy Auto Detect", value);
			}
		}

		/// <summary>
		/// A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
		[Category("Proxy")]
		[DisplayName("Proxy Exceptions")]
		public string ProxyExceptions
		{
			get
			{ 
				var value = _ProxyExceptions ;
				return value;
			}
			set
			{
				this._ProxyExceptions = value;
                SetValue("Proxy Exceptions", value);
			}
		}

		/// <summary>
		/// A password to be used to authenticate to the ProxyServer proxy.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[Description("A password to be used to authenticate to the ProxyServer proxy.")]
		[Category("Proxy")]
		[DisplayName("Proxy Password")]
		public string ProxyPassword
		{
			get
			{ 
				var value = _ProxyPassword ;
				return value;
			}
			set
			{
				this._ProxyPassword = value;
                SetValue("Proxy Password", value);
			}
		}

		/// <summary>
		/// The TCP port the ProxyServer proxy is running on.
		/// </summary>
		[DefaultValue(80)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The TCP port the ProxyServer proxy is running on.")]
		[Category("Proxy")]
		[DisplayName("Proxy Port")]
		public int ProxyPort
		{
			get
			{ 
				var value = _ProxyPort ;
				return value;
			}
			set
			{
				this._ProxyPort = value;
                // Clear and Remove restore 80 here, unlike FirewallPort, whose default is 0.
                SetValue("Proxy Port", value);
			}
		}

		/// <summary>
		/// The hostname or IP address of a proxy to route HTTP traffic through.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
		[Category("Proxy")]
		[DisplayName("Proxy Server")]
		public string ProxyServer
		{
			get
			{ 
				var value = _ProxyServer ;
				return value;
			}
			set
			{
				this._ProxyServer = value;
                SetValue("Proxy Server", value);
			}
		}

		/// <summary>
		///The SSL type to use when connecting to the ProxyServer proxy.
		/// </summary>
		[DefaultValue("AUTO")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The SSL type to use when connecting to the ProxyServer proxy.")]
		[CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
		[TypeConverter(typeof(MagentoConnectionStringBuilderConverter))]
		[Category("Proxy")]
		[DisplayName("Proxy SSL Type")]
		public string ProxySSLType
		{
			get
			{ 
				var value = _ProxySSLType ;
				return value;
			}
			set
			{
				this._ProxySSLType = value;
                SetValue("Proxy SSL Type", value);
			}
		}

		/// <summary>
		/// A user name to be used to authenticate to the ProxyServer proxy.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("A user name to be used to authenticate to the ProxyServer proxy.")]
		[Category("Proxy")]
		[DisplayName("Proxy User")]
		public string ProxyUser
		{
			get
			{ 
				var value = _ProxyUser ;
				return value;
			}
			set
			{
				this._ProxyUser = value;
                SetValue("Proxy User", value);
			}
		}

		/// <summary>
		/// This property indicates whether or not to include pseudo columns as columns to the table.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
		[Category("")]
		[DisplayName("Pseudo Columns")]
		public string PseudoColumns
		{
			get
			{ 
				var value = _PseudoColumns ;
				return value;
			}
			set
			{
				this._PseudoColumns = value;
                SetValue("Pseudo Columns", value);
			}
		}

		/// <summary>
		/// You can use this property to enforce read-only access to Magento from the provider.
		/// </summary>
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("You can use this property to enforce read-only access to Magento from the provider.")]
		[Category("")]
		[DisplayName("Readonly")]
		public bool Readonly
		{
			get
			{ 
				var value = _Readonly ;
				return value;
			}
			set
			{
				this._Readonly = value;
                SetValue("Readonly", value);
			}
		}

		/// <summary>
		/// Scan Magento Product entities to determine unique columns.
		/// </summary>
		[DefaultValue("100")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Scan Magento Product entities to determine unique columns.")]
		[Category("")]
		[DisplayName("Row Scan Depth")]
		public string RowScanDepth
		{
			get
			{ 
				var value = _RowScanDepth ;
				return value;
			}
			set
			{
				this._RowScanDepth = value;
                // The numeric-looking default "100" is kept as text; no count check is made.
                SetValue("Row Scan Depth", value);
			}
		}

		/// <summary>
		/// The runtime key used for licensing.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The runtime key used for licensing.")]
		[Category("")]
		[DisplayName("RTK")]
		public string RTK
		{
			get
			{ 
				var value = _RTK ;
				return value;
			}
			set
			{
				this._RTK = value;
                SetValue("RTK", value);
			}
		}

		/// <summary>
		/// The certificate to be accepted from the server when connecting using TLS/SSL.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		[Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
		[Category("SSL")]
		[DisplayName("SSL Server Cert")]
		public string SSLServerCert
		{
			get
			{ 
				var value = _SSLServerCert ;
				return value;
			}
			set
			{
				this._SSLServerCert = value;
                // Multiline text is stored whole as one value, line breaks included.
                SetValue("SSL Server Cert", value);
			}
		}

		/// <summary>
		/// Specifies the code of the store against which the API requests are executed.
		/// </summary>
		[DefaultValue("default")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Specifies the code of the store against which the API requests are executed.")]
		[MyBrowsable]
		[DisplayName("Store Code")]
		[Category("Authentication")]
		public string StoreCode
		{
			get
			{ 
				var value = _StoreCode ;
				return value;
			}
			set
			{
				this._StoreCode = value;
                // The default is the literal text "default", which Remove also restores.
                SetValue("Store Code", value);
			}
		}

		/// <summary>
		///This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
		[Category("Schema")]
		[DisplayName("Tables")]
		public string Tables
		{
			get
			{ 
				var value = _Tables ;
				return value;
			}
			set
			{
				this._Tables = value;
                SetValue("Tables", value);
			}
		}

		/// <summary>
		/// The value in seconds until the timeout error is thrown, canceling the operation.
		/// </summary>
		[DefaultValue(60)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
		[Category("")]
		[DisplayName("Timeout")]
		public int Timeout
		{
			get
			{ 
				var value = _Timeout ;
				return value;
			}
			set
			{
				this._Timeout = value;
                // The description gives the unit as seconds. Any int is accepted here, including 0
                // and negative numbers.
                SetValue("Timeout", value);
			}
		}

		/// <summary>
		/// Enables scanning Magento Product entities to determine unique columns.
		/// </summary>
		[DefaultValue("RowScan")]
		[RefreshProperties(RefreshProperties.All)]
		[CandidateValue("None,RowScan")]
		[Description("Enables scanning Magento Product entities to determine unique columns.")]
		[TypeConverter(typeof(MagentoConnectionStringBuilderConverter))]
		[DisplayName("Type Detection Scheme")]
		[Category("")]
		public string TypeDetectionScheme
		{
			get
			{ 
				var value = _TypeDetectionScheme ;
				return value;
			}
			set
			{
				this._TypeDetectionScheme = value;
                SetValue("Type Detection Scheme", value);
			}
		}

		/// <summary>
		/// The URL to access.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Set the URL to the HTTP or HTTPS endpoint of your Magento system. For example, https://magentohost/.")]
		[MyBrowsable]
		[DisplayName("URL")]
		[Category("Authentication")]
		public string URL
		{
			get
			{ 
				var value = _URL ;
				return value;
			}
			set
			{
				this._URL = value;
                // There is no check that the text is a well-formed address; it is stored as given.
                SetValue("URL", value);
			}
		}

		/// <summary>
		/// This property enables connection pooling.
		/// </summary>
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property enables connection pooling.")]
		[Category("")]
		[DisplayName("Use Connection Pooling")]
		public bool UseConnectionPooling
		{
			get
			{ 
				var value = _UseConnectionPooling ;
				return value;
			}
			set
			{
				this._UseConnectionPooling = value;
                SetValue("Use Connection Pooling", value);
			}
		}

		/// <summary>
		/// Username of the currently authenticated user. Used to connect to Magento 2.x servers only.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Username of the currently authenticated user. Used to connect to Magento 2.x servers only.")]
		[MyBrowsable]
		[DisplayName("User")]
		[Category("Authentication")]
		public string User
		{
			get
			{ 
				var value = _User ;
				return value;
			}
			set
			{
				this._User = value;
                // Only the exact key "user" reaches this setter. "uid" and "username" are separate
                // entries in the extra list and do not change this property.
                SetValue("User", value);
			}
		}

		/// <summary>
		/// Boolean determining if simple names should be used for tables and columns.
		/// </summary>
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Boolean determining if simple names should be used for tables and columns.")]
		[Category("")]
		[DisplayName("Use Simple Names")]
		public bool UseSimpleNames
		{
			get
			{ 
				var value = _UseSimpleNames ;
				return value;
			}
			set
			{
				this._UseSimpleNames = value;
                SetValue("Use Simple Names", value);
			}
		}

		/// <summary>
		/// The verbosity level that determines the amount of detail included in the log file.
		/// </summary>
		[DefaultValue("1")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The verbosity level that determines the amount of detail included in the log file.")]
		[Category("Logging")]
		[DisplayName("Verbosity")]
		public string Verbosity
		{
			get
			{ 
				var value = _Verbosity ;
				return value;
			}
			set
			{
				this._Verbosity = value;
                // Verbosity is text, so "1" and "01" are stored as different values.
                SetValue("Verbosity", value);
			}
		}

		/// <summary>
		///Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
		[Category("Schema")]
		[DisplayName("Views")]
		public string Views
		{
			get
			{ 
				var value = _Views ;
				return value;
			}
			set
			{
				this._Views = value;
                SetValue("Views", value);
			}
		}

		/// <summary>
		/// Accepts any case or spacing of a known name, for example "autocache", "Auto Cache" or
		/// "AUTO  CACHE", because TryGetValue and TrySetValue normalize the key first.
		/// </summary>
		public override object this[string key] {
			get {
				object value = null;

				// Keys from the extra list that have no stored value, and any key starting with
				// _persist_, still succeed here and return null.
				if (TryGetValue(key, out value)) {
					return value;
				}
				else {
					// An unknown name throws ArgumentException with the text "Keyword not
					// supported: '...'" instead of returning null.
					throw InvalidKeyword(key);
				}
			}
			set {
				// The typed conversion can throw before anything is stored. For example,
				// Convert.ToInt32 on "abc" for Timeout raises FormatException.
				if (!TrySetValue(key, value)) {
					throw InvalidKeyword(key);
				}
			}
		}

		/// <summary>
		/// Clear
		/// </summary>
		public override void Clear()
		{
			// base.Clear empties the base store first. The field resets below write nothing back,
			// so after Clear the ConnectionString getter emits no documented properties.
			base.Clear();
			// Each default here equals the property's DefaultValue attribute and the value its
			// Remove branch restores; the three must be changed together.
			_AccessToken = "";
			_AuthScheme = "Auto";
			_AutoCache = false;
			_BrowsableSchemas = "";
			_CacheConnection = "";
			_CacheLocation = "%APPDATA%\\CData\\Magento Data Provider";
			_CacheMetadata = false;
			_CacheProvider = "";
			_CacheTolerance = 600;
			_ConnectionLifeTime = 0;
			_FirewallPassword = "";
			_FirewallPort = 0;
			_FirewallServer = "";
			_FirewallType = "NONE";
			_FirewallUser = "";
			_GenerateSchemaFiles = "Never";
			_IncludeCustomAttributes = true;
			_Location = "%APPDATA%\\CData\\Magento Data Provider\\Schema";
			_Logfile = "";
			_LogModules = "";
			_MaxLogFileCount = -1;
			_MaxLogFileSize = "100MB";
			_MaxRows = -1;
			_Offline = false;
			_Other = "";
			_Pagesize = "100";
			_Password = "";
			_PoolIdleTimeout = 60;
			_PoolMaxSize = 100;
			_PoolMinSize = 1;
			_PoolWaitTime = 60;
			_ProxyAuthScheme = "BASIC";
			_ProxyAutoDetect = true;
			_ProxyExceptions = "";
			_ProxyPassword = "";
			_ProxyPort = 80;
			_ProxyServer = "";
			_ProxySSLType = "AUTO";
			_ProxyUser = "";
			_PseudoColumns = "";
			_Readonly = false;
			_RowScanDepth = "100";
			_RTK = "";
			_SSLServerCert = "";
			_StoreCode = "default";
			_Tables = "";
			_Timeout = 60;
			_TypeDetectionScheme = "RowScan";
			_URL = "";
			_UseConnectionPooling = false;
			_User = "";
			_UseSimpleNames = false;
			_Verbosity = "1";
			_Views = "";
			// Dropping the dictionary discards every extra key; UndocumentedProperties creates an
			// empty one on next use. The cached Keys list and the extra-name list are kept.
			_undocumentedProperties = null;
		}

		public override ICollection Keys {
			get {
				// Built once per instance; later reads return the same read-only collection.
				if (_validKeyWords == null) {
					// These 54 names are the spaced display names that the typed setters pass to
					// SetValue. The ConnectionString getter walks this list, so a property missing
					// from it is never emitted even when set. Extra-list keys are not included.
					List<string> keyWords = new List<string>();
					keyWords.Add("Access Token");
					keyWords.Add("Auth Scheme");
					keyWords.Add("Auto Cache");
					keyWords.Add("Browsable Schemas");
					keyWords.Add("Cache Connection");
					keyWords.Add("Cache Location");
					keyWords.Add("Cache Metadata");
					keyWords.Add("Cache Provider");
					keyWords.Add("Cache Tolerance");
					keyWords.Add("Connection Life Time");
					keyWords.Add("Firewall Password");
					keyWords.Add("Firewall Port");
					keyWords.Add("Firewall Server");
					keyWords.Add("Firewall Type");
					keyWords.Add("Firewall User");
					keyWords.Add("Generate Schema Files");
					keyWords.Add("Include Custom Attributes");
					keyWords.Add("Location");
					keyWords.Add("Logfile");
					keyWords.Add("Log Modules");
					keyWords.Add("Max Log File Count");
					keyWords.Add("Max Log File Size");
					keyWords.Add("Max Rows");
					keyWords.Add("Offline");
					keyWords.Add("Other");
					keyWords.Add("Pagesize");
					keyWords.Add("Password");
					keyWords.Add("Pool Idle Timeout");
					keyWords.Add("Pool Max Size");
					keyWords.Add("Pool Min Size");
					keyWords.Add("Pool Wait Time");
					keyWords.Add("Proxy Auth Scheme");
					keyWords.Add("Proxy Auto Detect");
					keyWords.Add("Proxy Exceptions");
					keyWords.Add("Proxy Password");
					keyWords.Add("Proxy Port");
					keyWords.Add("Proxy Server");
					keyWords.Add("Proxy SSL Type");
					keyWords.Add("Proxy User");
					keyWords.Add("Pseudo Columns");
					keyWords.Add("Readonly");
					keyWords.Add("Row Scan Depth");
					keyWords.Add("RTK");
					keyWords.Add("SSL Server Cert");
					keyWords.Add("Store Code");
					keyWords.Add("Tables");
					keyWords.Add("Timeout");
					keyWords.Add("Type Detection Scheme");
					keyWords.Add("URL");
					keyWords.Add("Use Connection Pooling");
					keyWords.Add("User");
					keyWords.Add("Use Simple Names");
					keyWords.Add("Verbosity");
					keyWords.Add("Views");
					_validKeyWords = new ReadOnlyCollection<string>(keyWords.ToArray());
				}
				return _validKeyWords;
			}
		}

		/// <summary>
		/// Only the spaced display name matches here. The comparison ignores case but does not
		/// strip whitespace, so "Auth Scheme" removes while "AuthScheme" returns false. Extra-list
		/// keys are not handled and also return false.
		/// </summary>
		public override bool Remove(string key) {
			// base.Remove must also succeed, so a property never set through SetValue returns
			// false and its field, already at its default, is left alone. On success the field
			// returns to its Clear default; for example, Access Token becomes empty.
			if (0 == _comparer.Compare(key, "Access Token") && base.Remove(key)) {
					_AccessToken = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Auth Scheme") && base.Remove(key)) {
					_AuthScheme = "Auto";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Auto Cache") && base.Remove(key)) {
					_AutoCache = false;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Browsable Schemas") && base.Remove(key)) {
					_BrowsableSchemas = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Cache Connection") && base.Remove(key)) {
					_CacheConnection = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Cache Location") && base.Remove(key)) {
					_CacheLocation = "%APPDATA%\\CData\\Magento Data Provider";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Cache Metadata") && base.Remove(key)) {
					_CacheMetadata = false;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Cache Provider") && base.Remove(key)) {
					_CacheProvider = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Cache Tolerance") && base.Remove(key)) {
					_CacheTolerance = 600;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Connection Life Time") && base.Remove(key)) {
					_ConnectionLifeTime = 0;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Firewall Password") && base.Remove(key)) {
					_FirewallPassword = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Firewall Port") && base.Remove(key)) {
					_FirewallPort = 0;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Firewall Server") && base.Remove(key)) {
					_FirewallServer = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Firewall Type") && base.Remove(key)) {
					_FirewallType = "NONE";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Firewall User") && base.Remove(key)) {
					_FirewallUser = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Generate Schema Files") && base.Remove(key)) {
					_GenerateSchemaFiles = "Never";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Include Custom Attributes") && base.Remove(key)) {
					// Resets to true, not false, matching the Clear default for this property.
					_IncludeCustomAttributes = true;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Location") && base.Remove(key)) {
					_Location = "%APPDATA%\\CData\\Magento Data Provider\\Schema";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Logfile") && base.Remove(key)) {
					_Logfile = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Log Modules") && base.Remove(key)) {
					_LogModules = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Max Log File Count") && base.Remove(key)) {
					// Restores -1, the same value Clear writes.
					_MaxLogFileCount = -1;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Max Log File Size") && base.Remove(key)) {
					_MaxLogFileSize = "100MB";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Max Rows") && base.Remove(key)) {
					_MaxRows = -1;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Offline") && base.Remove(key)) {
					_Offline = false;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Other") && base.Remove(key)) {
					_Other = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Pagesize") && base.Remove(key)) {
					_Pagesize = "100";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Password") && base.Remove(key)) {
					_Password = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Pool Idle Timeout") && base.Remove(key)) {
					_PoolIdleTimeout = 60;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Pool Max Size") && base.Remove(key)) {
					_PoolMaxSize = 100;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Pool Min Size") && base.Remove(key)) {
					_PoolMinSize = 1;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Pool Wait Time") && base.Remove(key)) {
					_PoolWaitTime = 60;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Proxy Auth Scheme") && base.Remove(key)) {
					_ProxyAuthScheme = "BASIC";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Proxy Auto Detect") && base.Remove(key)) {
					_ProxyAutoDetect = true;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Proxy Exceptions") && base.Remove(key)) {
					_ProxyExceptions = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Proxy Password") && base.Remove(key)) {
					_ProxyPassword = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Proxy Port") && base.Remove(key)) {
					_ProxyPort = 80;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Proxy Server") && base.Remove(key)) {
					_ProxyServer = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Proxy SSL Type") && base.Remove(key)) {
					_ProxySSLType = "AUTO";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Proxy User") && base.Remove(key)) {
					_ProxyUser = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Pseudo Columns") && base.Remove(key)) {
					_PseudoColumns = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Readonly") && base.Remove(key)) {
					_Readonly = false;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Row Scan Depth") && base.Remove(key)) {
					_RowScanDepth = "100";
				return true;
			}
			else if (0 == _comparer.Compare(key, "RTK") && base.Remove(key)) {
					_RTK = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "SSL Server Cert") && base.Remove(key)) {
					_SSLServerCert = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Store Code") && base.Remove(key)) {
					_StoreCode = "default";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Tables") && base.Remove(key)) {
					_Tables = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Timeout") && base.Remove(key)) {
					_Timeout = 60;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Type Detection Scheme") && base.Remove(key)) {
					_TypeDetectionScheme = "RowScan";
				return true;
			}
			else if (0 == _comparer.Compare(key, "URL") && base.Remove(key)) {
					_URL = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Use Connection Pooling") && base.Remove(key)) {
					_UseConnectionPooling = false;
				return true;
			}
			else if (0 == _comparer.Compare(key, "User") && base.Remove(key)) {
					_User = "";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Use Simple Names") && base.Remove(key)) {
					_UseSimpleNames = false;
				return true;
			}
			else if (0 == _comparer.Compare(key, "Verbosity") && base.Remove(key)) {
					_Verbosity = "1";
				return true;
			}
			else if (0 == _comparer.Compare(key, "Views") && base.Remove(key)) {
					_Views = "";
				return true;
			}

			// Reached when no name matched, or when the matching key was not in the base store.
			return false;
		}

		/// <summary>
		/// Returns true for each of the 54 supported names whether or not it has been set. It
		/// accepts the compact form ("ProxySSLType") or the single-spaced display form ("Proxy SSL
		/// Type") in any case; other spacings, such as two spaces, fall through to the base check.
		/// </summary>
		public override bool ContainsKey(string keyword) {
			if (0 == _comparer.Compare(keyword, "AccessToken") || 0 == _comparer.Compare(keyword, "Access Token")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "AuthScheme") || 0 == _comparer.Compare(keyword, "Auth Scheme")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "AutoCache") || 0 == _comparer.Compare(keyword, "Auto Cache")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "BrowsableSchemas") || 0 == _comparer.Compare(keyword, "Browsable Schemas")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "CacheConnection") || 0 == _comparer.Compare(keyword, "Cache Connection")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "CacheLocation") || 0 == _comparer.Compare(keyword, "Cache Location")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "CacheMetadata") || 0 == _comparer.Compare(keyword, "Cache Metadata")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "CacheProvider") || 0 == _comparer.Compare(keyword, "Cache Provider")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "CacheTolerance") || 0 == _comparer.Compare(keyword, "Cache Tolerance")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ConnectionLifeTime") || 0 == _comparer.Compare(keyword, "Connection Life Time")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "FirewallPassword") || 0 == _comparer.Compare(keyword, "Firewall Password")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "FirewallPort") || 0 == _comparer.Compare(keyword, "Firewall Port")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "FirewallServer") || 0 == _comparer.Compare(keyword, "Firewall Server")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "FirewallType") || 0 == _comparer.Compare(keyword, "Firewall Type")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "FirewallUser") || 0 == _comparer.Compare(keyword, "Firewall User")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "GenerateSchemaFiles") || 0 == _comparer.Compare(keyword, "Generate Schema Files")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "IncludeCustomAttributes") || 0 == _comparer.Compare(keyword, "Include Custom Attributes")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Location") || 0 == _comparer.Compare(keyword, "Location")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Logfile") || 0 == _comparer.Compare(keyword, "Logfile")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "LogModules") || 0 == _comparer.Compare(keyword, "Log Modules")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "MaxLogFileCount") || 0 == _comparer.Compare(keyword, "Max Log File Count")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "MaxLogFileSize") || 0 == _comparer.Compare(keyword, "Max Log File Size")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "MaxRows") || 0 == _comparer.Compare(keyword, "Max Rows")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Offline") || 0 == _comparer.Compare(keyword, "Offline")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Other") || 0 == _comparer.Compare(keyword, "Other")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Pagesize") || 0 == _comparer.Compare(keyword, "Pagesize")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Password") || 0 == _comparer.Compare(keyword, "Password")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "PoolIdleTimeout") || 0 == _comparer.Compare(keyword, "Pool Idle Timeout")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "PoolMaxSize") || 0 == _comparer.Compare(keyword, "Pool Max Size")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "PoolMinSize") || 0 == _comparer.Compare(keyword, "Pool Min Size")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "PoolWaitTime") || 0 == _comparer.Compare(keyword, "Pool Wait Time")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ProxyAuthScheme") || 0 == _comparer.Compare(keyword, "Proxy Auth Scheme")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ProxyAutoDetect") || 0 == _comparer.Compare(keyword, "Proxy Auto Detect")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ProxyExceptions") || 0 == _comparer.Compare(keyword, "Proxy Exceptions")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ProxyPassword") || 0 == _comparer.Compare(keyword, "Proxy Password")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ProxyPort") || 0 == _comparer.Compare(keyword, "Proxy Port")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ProxyServer") || 0 == _comparer.Compare(keyword, "Proxy Server")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ProxySSLType") || 0 == _comparer.Compare(keyword, "Proxy SSL Type")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "ProxyUser") || 0 == _comparer.Compare(keyword, "Proxy User")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "PseudoColumns") || 0 == _comparer.Compare(keyword, "Pseudo Columns")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Readonly") || 0 == _comparer.Compare(keyword, "Readonly")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "RowScanDepth") || 0 == _comparer.Compare(keyword, "Row Scan Depth")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "RTK") || 0 == _comparer.Compare(keyword, "RTK")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "SSLServerCert") || 0 == _comparer.Compare(keyword, "SSL Server Cert")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "StoreCode") || 0 == _comparer.Compare(keyword, "Store Code")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Tables") || 0 == _comparer.Compare(keyword, "Tables")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Timeout") || 0 == _comparer.Compare(keyword, "Timeout")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "TypeDetectionScheme") || 0 == _comparer.Compare(keyword, "Type Detection Scheme")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "URL") || 0 == _comparer.Compare(keyword, "URL")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "UseConnectionPooling") || 0 == _comparer.Compare(keyword, "Use Connection Pooling")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "User") || 0 == _comparer.Compare(keyword, "User")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "UseSimpleNames") || 0 == _comparer.Compare(keyword, "Use Simple Names")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Verbosity") || 0 == _comparer.Compare(keyword, "Verbosity")) {
				return true;
			}	
			else if (0 == _comparer.Compare(keyword, "Views") || 0 == _comparer.Compare(keyword, "Views")) {
				return true;
			}	
			// The base store holds only the display names that SetValue writes. Extra-list keys
			// therefore reach this call and return false, even though TryGetValue accepts them.
			return base.ContainsKey(keyword);
		}

		/// <summary>
		/// Returns the exception instead of throwing it, so callers write throw InvalidKeyword(key)
		/// and the throw happens in the caller.
		/// </summary>
		private Exception InvalidKeyword(string keyword) {
			return new ArgumentException(string.Format("Keyword not supported: '{0}'", keyword));
		}

		/// <summary>
		/// This is the only place that writes documented values to the base store. Each typed
		/// setter calls it after updating its field, which keeps the field and the base entry in
		/// step.
		/// </summary>
		void SetValue(string key, object value) {
			// Convert.ToString without a culture uses the current one: a bool becomes "True" or
			// "False", and an int such as 60 becomes "60". The base indexer is called directly,
			// bypassing this class's override, so there is no key normalization and no loop back
			// into TrySetValue.
			base[key] = value == null ? null : Convert.ToString(value);
		}

		/// <summary>
		/// Maps a key to a typed getter after normalizing it. The value returned is the field
		/// itself, typed as string, bool or int, not the text in the base store.
		/// </summary>
		public override bool TryGetValue(string key, out object value) {
			// Removes every whitespace run and lowercases, so "Pool Max  Size" becomes
			// "poolmaxsize". The case-insensitive comparer would not need the lowercasing, but the
			// extra-list and dictionary lookups below compare case-sensitively.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// Set before matching so that an unmatched key returns false with value null.
			value = null;

			if (0 == _comparer.Compare(key, "accesstoken")) {
				value = AccessToken;
				return true;
			}
			else if (0 == _comparer.Compare(key, "authscheme")) {
				value = AuthScheme;
				return true;
			}
			else if (0 == _comparer.Compare(key, "autocache")) {
				value = AutoCache;
				return true;
			}
			else if (0 == _comparer.Compare(key, "browsableschemas")) {
				value = BrowsableSchemas;
				return true;
			}
			else if (0 == _comparer.Compare(key, "cacheconnection")) {
				value = CacheConnection;
				return true;
			}
			else if (0 == _comparer.Compare(key, "cachelocation")) {
				value = CacheLocation;
				return true;
			}
			else if (0 == _comparer.Compare(key, "cachemetadata")) {
				value = CacheMetadata;
				return true;
			}
			else if (0 == _comparer.Compare(key, "cacheprovider")) {
				value = CacheProvider;
				return true;
			}
			else if (0 == _comparer.Compare(key, "cachetolerance")) {
				value = CacheTolerance;
				return true;
			}
			else if (0 == _comparer.Compare(key, "connectionlifetime")) {
				value = ConnectionLifeTime;
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewallpassword")) {
				value = FirewallPassword;
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewallport")) {
				value = FirewallPort;
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewallserver")) {
				value = FirewallServer;
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewalltype")) {
				value = FirewallType;
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewalluser")) {
				value = FirewallUser;
				return true;
			}
			else if (0 == _comparer.Compare(key, "generateschemafiles")) {
				value = GenerateSchemaFiles;
				return true;
			}
			else if (0 == _comparer.Compare(key, "includecustomattributes")) {
				value = IncludeCustomAttributes;
				return true;
			}
			else if (0 == _comparer.Compare(key, "location")) {
				value = Location;
				return true;
			}
			else if (0 == _comparer.Compare(key, "logfile")) {
				value = Logfile;
				return true;
			}
			else if (0 == _comparer.Compare(key, "logmodules")) {
				value = LogModules;
				return true;
			}
			else if (0 == _comparer.Compare(key, "maxlogfilecount")) {
				value = MaxLogFileCount;
				return true;
			}
			else if (0 == _comparer.Compare(key, "maxlogfilesize")) {
				value = MaxLogFileSize;
				return true;
			}
			else if (0 == _comparer.Compare(key, "maxrows")) {
				value = MaxRows;
				return true;
			}
			else if (0 == _comparer.Compare(key, "offline")) {
				value = Offline;
				return true;
			}
			else if (0 == _comparer.Compare(key, "other")) {
				value = Other;
				return true;
			}
			else if (0 == _comparer.Compare(key, "pagesize")) {
				value = Pagesize;
				return true;
			}
			else if (0 == _comparer.Compare(key, "password")) {
				value = Password;
				return true;
			}
			else if (0 == _comparer.Compare(key, "poolidletimeout")) {
				value = PoolIdleTimeout;
				return true;
			}
			else if (0 == _comparer.Compare(key, "poolmaxsize")) {
				value = PoolMaxSize;
				return true;
			}
			else if (0 == _comparer.Compare(key, "poolminsize")) {
				value = PoolMinSize;
				return true;
			}
			else if (0 == _comparer.Compare(key, "poolwaittime")) {
				value = PoolWaitTime;
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyauthscheme")) {
				value = ProxyAuthScheme;
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyautodetect")) {
				value = ProxyAutoDetect;
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyexceptions")) {
				value = ProxyExceptions;
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxypassword")) {
				value = ProxyPassword;
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyport")) {
				value = ProxyPort;
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyserver")) {
				value = ProxyServer;
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyssltype")) {
				value = ProxySSLType;
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyuser")) {
				value = ProxyUser;
				return true;
			}
			else if (0 == _comparer.Compare(key, "pseudocolumns")) {
				value = PseudoColumns;
				return true;
			}
			else if (0 == _comparer.Compare(key, "readonly")) {
				value = Readonly;
				return true;
			}
			else if (0 == _comparer.Compare(key, "rowscandepth")) {
				value = RowScanDepth;
				return true;
			}
			else if (0 == _comparer.Compare(key, "rtk")) {
				value = RTK;
				return true;
			}
			else if (0 == _comparer.Compare(key, "sslservercert")) {
				value = SSLServerCert;
				return true;
			}
			else if (0 == _comparer.Compare(key, "storecode")) {
				value = StoreCode;
				return true;
			}
			else if (0 == _comparer.Compare(key, "tables")) {
				value = Tables;
				return true;
			}
			else if (0 == _comparer.Compare(key, "timeout")) {
				value = Timeout;
				return true;
			}
			else if (0 == _comparer.Compare(key, "typedetectionscheme")) {
				value = TypeDetectionScheme;
				return true;
			}
			else if (0 == _comparer.Compare(key, "url")) {
				value = URL;
				return true;
			}
			else if (0 == _comparer.Compare(key, "useconnectionpooling")) {
				value = UseConnectionPooling;
				return true;
			}
			else if (0 == _comparer.Compare(key, "user")) {
				// Only the exact key "user" matches. A key such as "username" falls past this
				// branch and is looked up in the extra list.
				value = User;
				return true;
			}
			else if (0 == _comparer.Compare(key, "usesimplenames")) {
				value = UseSimpleNames;
				return true;
			}
			else if (0 == _comparer.Compare(key, "verbosity")) {
				value = Verbosity;
				return true;
			}
			else if (0 == _comparer.Compare(key, "views")) {
				value = Views;
				return true;
			}
			else if (ProviderUndocumentedPropertyList.Contains(key))
			{
				// A known extra key with nothing stored still counts as found; the caller gets
				// true and null.
				if (UndocumentedProperties.ContainsKey(key))
				{
					value = UndocumentedProperties[key];
				}
				else
				{
					value = null;
				}

				return true;
			}
			else if (key.StartsWith("_persist_")) {
				// Keys with the _persist_ prefix are accepted; a stored value is returned, else null.
				if (UndocumentedProperties.ContainsKey(key))
					value = UndocumentedProperties[key];
				return true;
			}

			// False makes the indexer getter throw InvalidKeyword.
			return false;
		}

		/// <summary>
		/// Creates the store for extra keys on first use; it is internal, so other code in the
		/// assembly can read or fill it. Its default comparer is case-sensitive, which is why every
		/// writer here lowercases the key first.
		/// </summary>
		internal Dictionary<string, string> UndocumentedProperties
		{
			get
			{
				// The field is null at first and after Clear; creating the dictionary here means
				// callers never receive null.
				if (_undocumentedProperties == null)
				{
					_undocumentedProperties = new Dictionary<string, string>();
				}

				return _undocumentedProperties;
			}
		}

		/// <summary>
		/// Per-instance cache of the extra names; Clear does not reset it.
		/// </summary>
		List<string> _providerUndocumentedPropertyList = null;

		/// <summary>
		/// Returns the same list for the life of the object. TryGetValue, TrySetValue and the
		/// ConnectionString getter all read it.
		/// </summary>
		List<string> ProviderUndocumentedPropertyList
		{
			get
			{
				if (_providerUndocumentedPropertyList == null)
				{
					_providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
				}

				return _providerUndocumentedPropertyList;
			}
		}

		/// <summary>
		/// Builds a fresh list on each call. Every entry is lowercase with no whitespace so it can
		/// equal a key normalized by the shared regex; a name added with spaces or capitals could
		/// never match. List.Contains compares case-sensitively and scans the list in order.
		/// </summary>
		static List<string> GetDefaultUndocumentedPropertyList()
		{
			// The order here sets the order in which stored extra keys appear in the
			// ConnectionString getter output.
			return new List<string>(new string [] {	"allowloadlocalinfile",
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
													"ignoretypeerrors",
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
													"usecacheinaccesslinkedmode",
													"useinternalsecurityapi",
													"useragent",
													"userdefinedviews",
													"username",
													"userviewsschemaname",
													"validatestoredprocedureparameters",
													});
		}

		/// <summary>
		/// The write-side counterpart of TryGetValue. After normalizing the key, it converts the
		/// value to the property's type and calls the typed setter, which updates the field and the
		/// base store. It returns false for unknown keys and has no _persist_ branch, so the
		/// indexer setter rejects keys with that prefix.
		/// </summary>
		bool TrySetValue(string key, object value) {
			// Uses the same normalization as TryGetValue, so any spelling that can be read there
			// can be written here.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();

			if (0 == _comparer.Compare(key, "accesstoken")) {
				// Convert.ToString on a null object returns an empty string, so assigning null
				// through the indexer stores "" rather than null.
				AccessToken = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "authscheme")) {
				AuthScheme = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "autocache")) {
				// Convert.ToBoolean accepts "true" or "false" text in any case, with surrounding
				// spaces. Text such as "1" or "yes" throws FormatException, and null gives false.
				AutoCache = Convert.ToBoolean(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "browsableschemas")) {
				BrowsableSchemas = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "cacheconnection")) {
				CacheConnection = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "cachelocation")) {
				CacheLocation = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "cachemetadata")) {
				CacheMetadata = Convert.ToBoolean(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "cacheprovider")) {
				CacheProvider = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "cachetolerance")) {
				// Convert.ToInt32 parses text with the current culture. "600" gives 600, "abc"
				// throws FormatException, a number outside the int range throws OverflowException,
				// and null gives 0.
				CacheTolerance = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "connectionlifetime")) {
				ConnectionLifeTime = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewallpassword")) {
				FirewallPassword = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewallport")) {
				FirewallPort = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewallserver")) {
				FirewallServer = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewalltype")) {
				FirewallType = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "firewalluser")) {
				FirewallUser = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "generateschemafiles")) {
				GenerateSchemaFiles = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "includecustomattributes")) {
				IncludeCustomAttributes = Convert.ToBoolean(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "location")) {
				Location = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "logfile")) {
				Logfile = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "logmodules")) {
				LogModules = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "maxlogfilecount")) {
				MaxLogFileCount = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "maxlogfilesize")) {
				MaxLogFileSize = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "maxrows")) {
				MaxRows = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "offline")) {
				Offline = Convert.ToBoolean(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "other")) {
				Other = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "pagesize")) {
				// Pagesize is a string property, so any text is accepted here, even "abc", with no
				// numeric check.
				Pagesize = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "password")) {
				Password = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "poolidletimeout")) {
				PoolIdleTimeout = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "poolmaxsize")) {
				PoolMaxSize = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "poolminsize")) {
				PoolMinSize = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "poolwaittime")) {
				PoolWaitTime = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyauthscheme")) {
				ProxyAuthScheme = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyautodetect")) {
				ProxyAutoDetect = Convert.ToBoolean(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyexceptions")) {
				ProxyExceptions = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxypassword")) {
				ProxyPassword = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyport")) {
				ProxyPort = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyserver")) {
				ProxyServer = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyssltype")) {
				ProxySSLType = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "proxyuser")) {
				ProxyUser = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "pseudocolumns")) {
				PseudoColumns = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "readonly")) {
				Readonly = Convert.ToBoolean(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "rowscandepth")) {
				RowScanDepth = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "rtk")) {
				RTK = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "sslservercert")) {
				SSLServerCert = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "storecode")) {
				StoreCode = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "tables")) {
				Tables = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "timeout")) {
				Timeout = Convert.ToInt32(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "typedetectionscheme")) {
				TypeDetectionScheme = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "url")) {
				URL = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "useconnectionpooling")) {
				UseConnectionPooling = Convert.ToBoolean(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "user")) {
				User = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "usesimplenames")) {
				UseSimpleNames = Convert.ToBoolean(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "verbosity")) {
				Verbosity = Convert.ToString(value);
				return true;
			}
			else if (0 == _comparer.Compare(key, "views")) {
				Views = Convert.ToString(value);
				return true;
			}
			else if (ProviderUndocumentedPropertyList.Contains(key))
			{
				// Extra keys are stored only in UndocumentedProperties, never in the base store.
				// ContainsKey and Remove therefore do not see them, while the ConnectionString
				// getter emits them from the extra list.
				if (UndocumentedProperties.ContainsKey(key))
				{
					// A repeated key overwrites the earlier value; the last assignment wins.
					UndocumentedProperties[key] = Convert.ToString(value);
				}
				else
				{
					UndocumentedProperties.Add(key, Convert.ToString(value));
				}

				return true;
			}

			// Unknown key: nothing is changed, and the indexer setter throws.
			return false;
		}
		/// <summary>
		/// Static and shared by all instances. \s+ matches runs of spaces, tabs and line breaks,
		/// and all of them are removed from a key before matching.
		/// </summary>
		static Regex regex = new Regex(@"\s+");

    }
#endregion
}
