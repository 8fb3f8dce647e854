/*
 * Keeps the settings of an ADO.NET connection string in two stores kept in step: a typed backing
 * field for each public property, and the base DbConnectionStringBuilder dictionary, which gets a
 * string copy under the spaced display name whenever a property setter runs. The indexer,
 * TryGetValue and TrySetValue strip whitespace and lowercase the key, so "Act Cloud Name",
 * "ActCloudName" and "actcloudname" all reach the same property. Other names are accepted only
 * from a fixed lowercase list or with a "_persist_" prefix, and those values live in a separate
 * string dictionary. Clear, Remove, Keys, ContainsKey, TryGetValue and TrySetValue each spell out
 * the same names, so a setting is added or dropped by editing all of them together.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Data.CData.ActCRM;

namespace System.Data.CData.ActCRM {
	// Summary:
	// ActCRMConnectionStringBuilder.
	//
	// Remarks:
	// Includes properties required by an ADO.NET data provider.
	[DefaultProperty("ActCloudName")]
	public class ActCRMConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// Backing field for ActCloudName. Every typed property in this class has the same shape: a
		/// private field that TryGetValue reads and the property setter writes, paired with a base
		/// dictionary entry under the spaced name listed in Keys. Clear and Remove reset this field
		/// to the empty string, the same value the DefaultValue attribute names.
		/// </summary>
		private String _ActCloudName;
		/// <summary>
		/// Designers such as the PropertyGrid compare a property against its DefaultValue to decide
		/// whether it counts as changed. Each attribute must therefore equal the literal that Clear
		/// and Remove assign, or a freshly reset field would look modified.
		/// </summary>
		[DefaultValue("")]
		[Category("Authentication")]
		[DisplayName("Act Cloud Name")]
		[Description("The handle assigned to the Act! Premium Cloud account. ActCloudName is assigned to the account when it is created in Act! Premium Cloud. It is found in the browser's address field when opening the online account, in the form https://eup1-iis-04.eu.hosted.act.com/ActCloudName.")]
		[MyBrowsable]
		//ADO.NET DataBinding does not handle properties with Browsable(false) -- DataMember is Browsable(false) but must be bindable
		[RefreshProperties(RefreshProperties.All)]
		public String ActCloudName {
			// Returns the typed field, not the base dictionary string. The two agree as long as
			// changes go through this setter, Clear or Remove.
			get {
				return _ActCloudName;
			}
			// The field is written first, then SetValue copies the value into the base dictionary.
			// ShouldSerialize consults that dictionary when the ConnectionString getter runs, so a
			// setter that skipped SetValue would keep the value readable through TryGetValue but
			// leave it out of the serialized string.
			set {
				_ActCloudName = value;
				SetValue("Act Cloud Name", value);
			}
		}
		/// <summary>
		/// _ActDatabase is read by TryGetValue under "actdatabase" and filled by TrySetValue
		/// through Convert.ToString, so a null assignment arrives here as the empty string. Clear
		/// and Remove reset it to "".
		/// </summary>
		private String _ActDatabase;
		[DefaultValue("")]
		[Category("Authentication")]
		[DisplayName("Act Database")]
		[Description("The Act! Database to connect to.")]
		[MyBrowsable]
		//ADO.NET DataBinding does not handle properties with Browsable(false) -- DataMember is Browsable(false) but must be bindable
		[RefreshProperties(RefreshProperties.All)]
		public String ActDatabase {
			get {
				return _ActDatabase;
			}
			set {
				_ActDatabase = value;
				SetValue("Act Database", value);
			}
		}
		/// <summary>
		/// _AutoCache is filled by TrySetValue through Convert.ToBoolean. That call accepts "true"
		/// or "false" text in any letter case, turns null into false and throws FormatException for
		/// other text such as "yes". Clear and Remove reset it to false.
		/// </summary>
		private Boolean _AutoCache;
		[DefaultValue(false)]
		[Category("Caching")]
		[DisplayName("Auto Cache")]
		[Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
		[RefreshProperties(RefreshProperties.All)]
		public Boolean AutoCache {
			get {
				return _AutoCache;
			}
			set {
				// SetValue turns the boolean into the text "True" or "False" through
				// Convert.ToString before storing it in the base dictionary.
				_AutoCache = value;
				SetValue("Auto Cache", value);
			}
		}
		/// <summary>
		/// _BrowsableSchemas is kept as one raw string; nothing in this class splits the
		/// comma-separated list. Clear and Remove reset it to "".
		/// </summary>
		private String _BrowsableSchemas;
		[DefaultValue("")]
		[Category("Schema")]
		[DisplayName("Browsable Schemas")]
		[Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
		[RefreshProperties(RefreshProperties.All)]
		public String BrowsableSchemas {
			get {
				return _BrowsableSchemas;
			}
			set {
				_BrowsableSchemas = value;
				SetValue("Browsable Schemas", value);
			}
		}
		/// <summary>
		/// _CacheConnection is stored verbatim as one string, even when it contains its own
		/// semicolons or equals signs; this class does no escaping of its own. Clear and Remove
		/// reset it to "".
		/// </summary>
		private String _CacheConnection;
		[DefaultValue("")]
		[Category("Caching")]
		[DisplayName("Cache Connection")]
		[Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
		[RefreshProperties(RefreshProperties.All)]
		public String CacheConnection {
			get {
				return _CacheConnection;
			}
			set {
				_CacheConnection = value;
				SetValue("Cache Connection", value);
			}
		}
		/// <summary>
		/// _CacheLocation defaults to a path that contains the literal %APPDATA% token. This class
		/// never expands the environment variable, so the text is stored exactly as written.
		/// </summary>
		private String _CacheLocation;
		[DefaultValue("%APPDATA%\\CData\\ActCRM Data Provider")]
		[Category("Caching")]
		[DisplayName("Cache Location")]
		[Description("Specifies the path to the cache when caching to a file.")]
		[RefreshProperties(RefreshProperties.All)]
		public String CacheLocation {
			get {
				return _CacheLocation;
			}
			set {
				_CacheLocation = value;
				SetValue("Cache Location", value);
			}
		}
		/// <summary>
		/// _CacheMetadata is a boolean, parsed with Convert.ToBoolean in TrySetValue. Clear and
		/// Remove reset it to false.
		/// </summary>
		private Boolean _CacheMetadata;
		[DefaultValue(false)]
		[Category("Caching")]
		[DisplayName("Cache Metadata")]
		[Description("This property determines whether or not to cache the table metadata to a file store.")]
		[RefreshProperties(RefreshProperties.All)]
		public Boolean CacheMetadata {
			get {
				return _CacheMetadata;
			}
			set {
				_CacheMetadata = value;
				SetValue("Cache Metadata", value);
			}
		}
		/// <summary>
		/// _CacheProvider is a plain string. Clear and Remove reset it to "".
		/// </summary>
		private String _CacheProvider;
		[DefaultValue("")]
		[Category("Caching")]
		[DisplayName("Cache Provider")]
		[Description("The name of the provider to be used to cache data.")]
		[RefreshProperties(RefreshProperties.All)]
		public String CacheProvider {
			get {
				return _CacheProvider;
			}
			set {
				_CacheProvider = value;
				SetValue("Cache Provider", value);
			}
		}
		/// <summary>
		/// _CacheTolerance is filled by TrySetValue through Convert.ToInt32. That call parses "600"
		/// to 600, throws FormatException for "ten", throws OverflowException for "3000000000" and
		/// turns null into 0. Clear and Remove reset it to 600.
		/// </summary>
		private Int32 _CacheTolerance;
		[DefaultValue(600)]
		[Category("Caching")]
		[DisplayName("Cache Tolerance")]
		[Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 CacheTolerance {
			get {
				return _CacheTolerance;
			}
			set {
				_CacheTolerance = value;
				SetValue("Cache Tolerance", value);
			}
		}
		/// <summary>
		/// _ConnectionLifeTime is an integer whose default is 0, and Clear and Remove reset it to
		/// 0. Its Category attribute is the empty string, like several other settings here.
		/// </summary>
		private Int32 _ConnectionLifeTime;
		[DefaultValue(0)]
		[Category("")]
		[DisplayName("Connection Life Time")]
		[Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 ConnectionLifeTime {
			get {
				return _ConnectionLifeTime;
			}
			set {
				_ConnectionLifeTime = value;
				SetValue("Connection Life Time", value);
			}
		}
		/// <summary>
		/// _FirewallPassword: the PasswordPropertyText attribute only masks the value in designers.
		/// The field and the base dictionary still hold plain text, and once set, the
		/// ConnectionString getter emits it like any other key.
		/// </summary>
		private String _FirewallPassword;
		[DefaultValue("")]
		[Category("Firewall")]
		[DisplayName("Firewall Password")]
		[Description("A password used to authenticate to a proxy-based firewall.")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		public String FirewallPassword {
			get {
				return _FirewallPassword;
			}
			set {
				_FirewallPassword = value;
				SetValue("Firewall Password", value);
			}
		}
		/// <summary>
		/// _FirewallPort is an integer whose default is 0, and Clear and Remove reset it to 0.
		/// There is no range check, so any Int32 that the Convert call produces is kept.
		/// </summary>
		private Int32 _FirewallPort;
		[DefaultValue(0)]
		[Category("Firewall")]
		[DisplayName("Firewall Port")]
		[Description("The TCP port for a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 FirewallPort {
			get {
				return _FirewallPort;
			}
			set {
				_FirewallPort = value;
				SetValue("Firewall Port", value);
			}
		}
		/// <summary>
		/// _FirewallServer is a plain string. Clear and Remove reset it to "".
		/// </summary>
		private String _FirewallServer;
		[DefaultValue("")]
		[Category("Firewall")]
		[DisplayName("Firewall Server")]
		[Description("The name or IP address of a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		public String FirewallServer {
			get {
				return _FirewallServer;
			}
			set {
				_FirewallServer = value;
				SetValue("Firewall Server", value);
			}
		}
		/// <summary>
		/// _FirewallType defaults to "NONE". The setter accepts any string, so a value outside the
		/// NONE, TUNNEL, SOCKS4 and SOCKS5 candidates is stored unchanged.
		/// </summary>
		private String _FirewallType;
		[DefaultValue("NONE")]
		[Category("Firewall")]
		[DisplayName("Firewall Type")]
		[CandidateValue(@"NONE,TUNNEL,SOCKS4,SOCKS5")]
		[Description("The protocol used by a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		public String FirewallType {
			get {
				return _FirewallType;
			}
			set {
				_FirewallType = value;
				SetValue("Firewall Type", value);
			}
		}
		/// <summary>
		/// _FirewallUser is a plain string. Clear and Remove reset it to "".
		/// </summary>
		private String _FirewallUser;
		[DefaultValue("")]
		[Category("Firewall")]
		[DisplayName("Firewall User")]
		[Description("The user name to use to authenticate with a proxy-based firewall.")]
		[RefreshProperties(RefreshProperties.All)]
		public String FirewallUser {
			get {
				return _FirewallUser;
			}
			set {
				_FirewallUser = value;
				SetValue("Firewall User", value);
			}
		}
		/// <summary>
		/// _IncludeCustomFields is one of only two booleans here, with ProxyAutoDetect, whose
		/// default is true. Clear and Remove therefore reset it to true, not false.
		/// </summary>
		private Boolean _IncludeCustomFields;
		[DefaultValue(true)]
		[Category("")]
		[DisplayName("Include Custom Fields")]
		[Description("A boolean indicating if you would like to include custom fields in the column listing.")]
		[RefreshProperties(RefreshProperties.All)]
		public Boolean IncludeCustomFields {
			get {
				return _IncludeCustomFields;
			}
			set {
				_IncludeCustomFields = value;
				SetValue("Include Custom Fields", value);
			}
		}
		/// <summary>
		/// _Location: "Location" is a single word, so its spaced and compact forms are the same and
		/// ContainsKey compares the same literal twice. The default path keeps %APPDATA%
		/// unexpanded.
		/// </summary>
		private String _Location;
		[DefaultValue("%APPDATA%\\CData\\ActCRM Data Provider\\Schema")]
		[Category("Schema")]
		[DisplayName("Location")]
		[Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
		[RefreshProperties(RefreshProperties.All)]
		public String Location {
			get {
				return _Location;
			}
			set {
				_Location = value;
				SetValue("Location", value);
			}
		}
		/// <summary>
		/// _Logfile is a plain string. Clear and Remove reset it to "".
		/// </summary>
		private String _Logfile;
		[DefaultValue("")]
		[Category("Logging")]
		[DisplayName("Logfile")]
		[Description("A filepath which designates the name and location of the log file.")]
		[RefreshProperties(RefreshProperties.All)]
		public String Logfile {
			get {
				return _Logfile;
			}
			set {
				_Logfile = value;
				SetValue("Logfile", value);
			}
		}
		/// <summary>
		/// _LogModules is a plain string. Clear and Remove reset it to "".
		/// </summary>
		private String _LogModules;
		[DefaultValue("")]
		[Category("Logging")]
		[DisplayName("Log Modules")]
		[Description("Core modules to be included in the log file.")]
		[RefreshProperties(RefreshProperties.All)]
		public String LogModules {
			get {
				return _LogModules;
			}
			set {
				_LogModules = value;
				SetValue("Log Modules", value);
			}
		}
		/// <summary>
		/// _MaxLogFileCount is an integer whose default is -1 in the attribute, in Clear and in
		/// Remove. TrySetValue does not check negative values, so they pass through unchanged.
		/// </summary>
		private Int32 _MaxLogFileCount;
		[DefaultValue(-1)]
		[Category("Logging")]
		[DisplayName("Max Log File Count")]
		[Description("A string specifying the maximum file count of log files.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 MaxLogFileCount {
			get {
				return _MaxLogFileCount;
			}
			set {
				_MaxLogFileCount = value;
				SetValue("Max Log File Count", value);
			}
		}
		/// <summary>
		/// _MaxLogFileSize is kept as text, so "100MB" or "10 MB" is stored as given. Nothing in
		/// this class parses the size.
		/// </summary>
		private String _MaxLogFileSize;
		[DefaultValue("100MB")]
		[Category("Logging")]
		[DisplayName("Max Log File Size")]
		[Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
		[RefreshProperties(RefreshProperties.All)]
		public String MaxLogFileSize {
			get {
				return _MaxLogFileSize;
			}
			set {
				_MaxLogFileSize = value;
				SetValue("Max Log File Size", value);
			}
		}
		/// <summary>
		/// _MaxRows is an integer whose default is -1 in the attribute, in Clear and in Remove.
		/// </summary>
		private Int32 _MaxRows;
		[DefaultValue(-1)]
		[Category("")]
		[DisplayName("Max Rows")]
		[Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 MaxRows {
			get {
				return _MaxRows;
			}
			set {
				_MaxRows = value;
				SetValue("Max Rows", value);
			}
		}
		/// <summary>
		/// _Offline is a boolean. Clear and Remove reset it to false.
		/// </summary>
		private Boolean _Offline;
		[DefaultValue(false)]
		[Category("Caching")]
		[DisplayName("Offline")]
		[Description("Use offline mode to get the data from the cache instead of the live source.")]
		[RefreshProperties(RefreshProperties.All)]
		public Boolean Offline {
			get {
				return _Offline;
			}
			set {
				_Offline = value;
				SetValue("Offline", value);
			}
		}
		/// <summary>
		/// _Other is held as a single string; this class does not parse any settings nested inside
		/// it.
		/// </summary>
		private String _Other;
		[DefaultValue("")]
		[Category("")]
		[DisplayName("Other")]
		[Description("These hidden properties are used only in specific use cases.")]
		[RefreshProperties(RefreshProperties.All)]
		public String Other {
			get {
				return _Other;
			}
			set {
				_Other = value;
				SetValue("Other", value);
			}
		}
		/// <summary>
		/// _Pagesize defaults to 5000. TryGetValue and TrySetValue map both "Pagesize" and "Page
		/// Size" to "pagesize". ContainsKey, however, compares only against "Pagesize", so it
		/// returns false for "Page Size".
		/// </summary>
		private Int32 _Pagesize;
		[DefaultValue(5000)]
		[Category("")]
		[DisplayName("Pagesize")]
		[Description("The maximum number of results to return per page from Act! CRM.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 Pagesize {
			get {
				return _Pagesize;
			}
			set {
				_Pagesize = value;
				SetValue("Pagesize", value);
			}
		}
		/// <summary>
		/// _Password, like the other masked fields, is held as plain text and is written to the
		/// base dictionary by SetValue.
		/// </summary>
		private String _Password;
		[DefaultValue("")]
		[Category("Authentication")]
		[DisplayName("Password")]
		[Description("The password used to authenticate the user.")]
		[MyBrowsable]
		[PasswordPropertyText(true)]
		//ADO.NET DataBinding does not handle properties with Browsable(false) -- DataMember is Browsable(false) but must be bindable
		[RefreshProperties(RefreshProperties.All)]
		public String Password {
			get {
				return _Password;
			}
			set {
				_Password = value;
				SetValue("Password", value);
			}
		}
		/// <summary>
		/// _PoolIdleTimeout is an integer whose default is 60. Clear and Remove reset it to 60.
		/// </summary>
		private Int32 _PoolIdleTimeout;
		[DefaultValue(60)]
		[Category("")]
		[DisplayName("Pool Idle Timeout")]
		[Description("The allowed idle time for a connection before it is closed.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 PoolIdleTimeout {
			get {
				return _PoolIdleTimeout;
			}
			set {
				_PoolIdleTimeout = value;
				SetValue("Pool Idle Timeout", value);
			}
		}
		/// <summary>
		/// _PoolMaxSize is an integer whose default is 100. Nothing here compares it with
		/// PoolMinSize, so a minimum larger than this maximum is stored as given.
		/// </summary>
		private Int32 _PoolMaxSize;
		[DefaultValue(100)]
		[Category("")]
		[DisplayName("Pool Max Size")]
		[Description("The maximum connections in the pool.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 PoolMaxSize {
			get {
				return _PoolMaxSize;
			}
			set {
				_PoolMaxSize = value;
				SetValue("Pool Max Size", value);
			}
		}
		/// <summary>
		/// _PoolMinSize is an integer whose default is 1. Clear and Remove reset it to 1.
		/// </summary>
		private Int32 _PoolMinSize;
		[DefaultValue(1)]
		[Category("")]
		[DisplayName("Pool Min Size")]
		[Description("The minimum number of connections in the pool.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 PoolMinSize {
			get {
				return _PoolMinSize;
			}
			set {
				_PoolMinSize = value;
				SetValue("Pool Min Size", value);
			}
		}
		/// <summary>
		/// _PoolWaitTime is an integer whose default is 60. Clear and Remove reset it to 60.
		/// </summary>
		private Int32 _PoolWaitTime;
		[DefaultValue(60)]
		[Category("")]
		[DisplayName("Pool Wait Time")]
		[Description("The max seconds to wait for an available connection.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 PoolWaitTime {
			get {
				return _PoolWaitTime;
			}
			set {
				_PoolWaitTime = value;
				SetValue("Pool Wait Time", value);
			}
		}
		/// <summary>
		/// _ProxyAuthScheme defaults to "BASIC". Any string is accepted, whatever the listed
		/// candidates are.
		/// </summary>
		private String _ProxyAuthScheme;
		[DefaultValue("BASIC")]
		[Category("Proxy")]
		[DisplayName("Proxy Auth Scheme")]
		[CandidateValue(@"BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
		[Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
		[RefreshProperties(RefreshProperties.All)]
		public String ProxyAuthScheme {
			get {
				return _ProxyAuthScheme;
			}
			set {
				_ProxyAuthScheme = value;
				SetValue("Proxy Auth Scheme", value);
			}
		}
		/// <summary>
		/// _ProxyAutoDetect is the other boolean whose default is true, so Clear and Remove restore
		/// true.
		/// </summary>
		private Boolean _ProxyAutoDetect;
		[DefaultValue(true)]
		[Category("Proxy")]
		[DisplayName("Proxy Auto Detect")]
		[Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
		[RefreshProperties(RefreshProperties.All)]
		public Boolean ProxyAutoDetect {
			get {
				return _ProxyAutoDetect;
			}
			set {
				_ProxyAutoDetect = value;
				SetValue("Proxy Auto Detect", value);
			}
		}
		/// <summary>
		/// _ProxyExceptions is kept whole as one semicolon-separated string; its entries are not
		/// split or validated here.
		/// </summary>
		private String _ProxyExceptions;
		[DefaultValue("")]
		[Category("Proxy")]
		[DisplayName("Proxy Exceptions")]
		[Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
		[RefreshProperties(RefreshProperties.All)]
		public String ProxyExceptions {
			get {
				return _ProxyExceptions;
			}
			set {
				_ProxyExceptions = value;
				SetValue("Proxy Exceptions", value);
			}
		}
		/// <summary>
		/// _ProxyPassword is masked in designers only; the field and the base dictionary hold plain
		/// text.
		/// </summary>
		private String _ProxyPassword;
		[DefaultValue("")]
		[Category("Proxy")]
		[DisplayName("Proxy Password")]
		[Description("A password to be used to authenticate to the ProxyServer proxy.")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		public String ProxyPassword {
			get {
				return _ProxyPassword;
			}
			set {
				_ProxyPassword = value;
				SetValue("Proxy Password", value);
			}
		}
		/// <summary>
		/// _ProxyPort is an integer whose default is 80. Clear and Remove reset it to 80.
		/// </summary>
		private Int32 _ProxyPort;
		[DefaultValue(80)]
		[Category("Proxy")]
		[DisplayName("Proxy Port")]
		[Description("The TCP port the ProxyServer proxy is running on.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 ProxyPort {
			get {
				return _ProxyPort;
			}
			set {
				_ProxyPort = value;
				SetValue("Proxy Port", value);
			}
		}
		/// <summary>
		/// _ProxyServer is a plain string. Clear and Remove reset it to "".
		/// </summary>
		private String _ProxyServer;
		[DefaultValue("")]
		[Category("Proxy")]
		[DisplayName("Proxy Server")]
		[Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
		[RefreshProperties(RefreshProperties.All)]
		public String ProxyServer {
			get {
				return _ProxyServer;
			}
			set {
				_ProxyServer = value;
				SetValue("Proxy Server", value);
			}
		}
		/// <summary>
		/// _ProxySSLType defaults to "AUTO". TryGetValue reaches it as "proxyssltype" once "Proxy
		/// SSL Type" has lost its spaces and been lowercased.
		/// </summary>
		private String _ProxySSLType;
		[DefaultValue("AUTO")]
		[Category("Proxy")]
		[DisplayName("Proxy SSL Type")]
		[CandidateValue(@"AUTO,ALWAYS,NEVER,TUNNEL")]
		[Description("The SSL type to use when connecting to the ProxyServer proxy.")]
		[RefreshProperties(RefreshProperties.All)]
		public String ProxySSLType {
			get {
				return _ProxySSLType;
			}
			set {
				_ProxySSLType = value;
				SetValue("Proxy SSL Type", value);
			}
		}
		/// <summary>
		/// _ProxyUser is a plain string. Clear and Remove reset it to "".
		/// </summary>
		private String _ProxyUser;
		[DefaultValue("")]
		[Category("Proxy")]
		[DisplayName("Proxy User")]
		[Description("A user name to be used to authenticate to the ProxyServer proxy.")]
		[RefreshProperties(RefreshProperties.All)]
		public String ProxyUser {
			get {
				return _ProxyUser;
			}
			set {
				_ProxyUser = value;
				SetValue("Proxy User", value);
			}
		}
		/// <summary>
		/// _PseudoColumns is stored as a string; TrySetValue converts it with Convert.ToString, not
		/// Convert.ToBoolean.
		/// </summary>
		private String _PseudoColumns;
		[DefaultValue("")]
		[Category("")]
		[DisplayName("Pseudo Columns")]
		[Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
		[RefreshProperties(RefreshProperties.All)]
		public String PseudoColumns {
			get {
				return _PseudoColumns;
			}
			set {
				_PseudoColumns = value;
				SetValue("Pseudo Columns", value);
			}
		}
		/// <summary>
		/// _Readonly is a boolean whose default is false. "Read Only" also reaches it, because
		/// removing the space and lowercasing gives "readonly".
		/// </summary>
		private Boolean _Readonly;
		[DefaultValue(false)]
		[Category("")]
		[DisplayName("Readonly")]
		[Description("You can use this property to enforce read-only access to Act! CRM from the provider.")]
		[RefreshProperties(RefreshProperties.All)]
		public Boolean Readonly {
			get {
				return _Readonly;
			}
			set {
				_Readonly = value;
				SetValue("Readonly", value);
			}
		}
		/// <summary>
		/// _RowScanDepth is an integer whose default is 500. Clear and Remove reset it to 500.
		/// </summary>
		private Int32 _RowScanDepth;
		[DefaultValue(500)]
		[Category("")]
		[DisplayName("Row Scan Depth")]
		[Description("The maximum number of rows to scan to look for the columns available in a table.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 RowScanDepth {
			get {
				return _RowScanDepth;
			}
			set {
				_RowScanDepth = value;
				SetValue("Row Scan Depth", value);
			}
		}
		/// <summary>
		/// _RTK is a plain string. Its key is a single word, so ContainsKey compares the same
		/// literal twice.
		/// </summary>
		private String _RTK;
		[DefaultValue("")]
		[Category("")]
		[DisplayName("RTK")]
		[Description("The runtime key used for licensing.")]
		[RefreshProperties(RefreshProperties.All)]
		public String RTK {
			get {
				return _RTK;
			}
			set {
				_RTK = value;
				SetValue("RTK", value);
			}
		}
		/// <summary>
		/// _SSLServerCert is a plain string. The undocumented list has its own "sslcert" name,
		/// which normalizes differently and is stored in UndocumentedProperties, so it never
		/// reaches this field.
		/// </summary>
		private String _SSLServerCert;
		[DefaultValue("")]
		[Category("SSL")]
		[DisplayName("SSL Server Cert")]
		[Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
		[RefreshProperties(RefreshProperties.All)]
		public String SSLServerCert {
			get {
				return _SSLServerCert;
			}
			set {
				_SSLServerCert = value;
				SetValue("SSL Server Cert", value);
			}
		}
		/// <summary>
		/// _Tables is a comma list kept as one string. Clear and Remove reset it to "".
		/// </summary>
		private String _Tables;
		[DefaultValue("")]
		[Category("Schema")]
		[DisplayName("Tables")]
		[Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
		[RefreshProperties(RefreshProperties.All)]
		public String Tables {
			get {
				return _Tables;
			}
			set {
				_Tables = value;
				SetValue("Tables", value);
			}
		}
		/// <summary>
		/// _Timeout is an integer whose default is 60. The undocumented names "connecttimeout" and
		/// "cachecommandtimeout" are separate keys stored apart from this field.
		/// </summary>
		private Int32 _Timeout;
		[DefaultValue(60)]
		[Category("")]
		[DisplayName("Timeout")]
		[Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
		[RefreshProperties(RefreshProperties.All)]
		public Int32 Timeout {
			get {
				return _Timeout;
			}
			set {
				_Timeout = value;
				SetValue("Timeout", value);
			}
		}
		/// <summary>
		/// _TypeDetectionScheme defaults to "RowScan", with its mixed case kept as written. Values
		/// are not checked against the None and RowScan candidates.
		/// </summary>
		private String _TypeDetectionScheme;
		[DefaultValue("RowScan")]
		[Category("")]
		[DisplayName("Type Detection Scheme")]
		[CandidateValue(@"None,RowScan")]
		[Description("Enables scanning Act! CRM Contact entities to determine unique columns.")]
		[RefreshProperties(RefreshProperties.All)]
		public String TypeDetectionScheme {
			get {
				return _TypeDetectionScheme;
			}
			set {
				_TypeDetectionScheme = value;
				SetValue("Type Detection Scheme", value);
			}
		}
		/// <summary>
		/// _URL is a plain string. Since every comparison ignores case, "URL" and "url" both match
		/// it.
		/// </summary>
		private String _URL;
		[DefaultValue("")]
		[Category("Authentication")]
		[DisplayName("URL")]
		[Description("The URL of the ActCRM account.")]
		[MyBrowsable]
		//ADO.NET DataBinding does not handle properties with Browsable(false) -- DataMember is Browsable(false) but must be bindable
		[RefreshProperties(RefreshProperties.All)]
		public String URL {
			get {
				return _URL;
			}
			set {
				_URL = value;
				SetValue("URL", value);
			}
		}
		/// <summary>
		/// _UseConnectionPooling is a boolean whose default is false. Clear and Remove reset it to
		/// false.
		/// </summary>
		private Boolean _UseConnectionPooling;
		[DefaultValue(false)]
		[Category("")]
		[DisplayName("Use Connection Pooling")]
		[Description("This property enables connection pooling.")]
		[RefreshProperties(RefreshProperties.All)]
		public Boolean UseConnectionPooling {
			get {
				return _UseConnectionPooling;
			}
			set {
				_UseConnectionPooling = value;
				SetValue("Use Connection Pooling", value);
			}
		}
		/// <summary>
		/// _User is a plain string. The undocumented names "uid" and "username" are separate keys
		/// kept in UndocumentedProperties and do not fill this field.
		/// </summary>
		private String _User;
		[DefaultValue("")]
		[Category("Authentication")]
		[DisplayName("User")]
		[Description("The Act! CRM user account used to authenticate.")]
		[MyBrowsable]
		//ADO.NET DataBinding does not handle properties with Browsable(false) -- DataMember is Browsable(false) but must be bindable
		[RefreshProperties(RefreshProperties.All)]
		public String User {
			get {
				return _User;
			}
			set {
				_User = value;
				SetValue("User", value);
			}
		}
		/// <summary>
		/// _Verbosity is held as text, with "1" as its default, not as an integer. TrySetValue
		/// stores whatever text it is given.
		/// </summary>
		private String _Verbosity;
		[DefaultValue("1")]
		[Category("Logging")]
		[DisplayName("Verbosity")]
		[Description("The verbosity level that determines the amount of detail included in the log file.")]
		[RefreshProperties(RefreshProperties.All)]
		public String Verbosity {
			get {
				return _Verbosity;
			}
			set {
				_Verbosity = value;
				SetValue("Verbosity", value);
			}
		}
		/// <summary>
		/// _Views is a comma list kept as one string. Clear and Remove reset it to "".
		/// </summary>
		private String _Views;
		[DefaultValue("")]
		[Category("Schema")]
		[DisplayName("Views")]
		[Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
		[RefreshProperties(RefreshProperties.All)]
		public String Views {
			get {
				return _Views;
			}
			set {
				_Views = value;
				SetValue("Views", value);
			}
		}
		/// <summary>
		/// Built lazily by the Keys getter and never reset, so the list of display names is
		/// computed at most once per instance.
		/// </summary>
		private ReadOnlyCollection<String> _validKeyWords;
		/// <summary>
		/// Holds values for names in ProviderUndocumentedPropertyList or names starting with
		/// "_persist_", keyed by the normalized lowercase name. The UndocumentedProperties getter
		/// creates it on demand, and Clear sets it back to null.
		/// </summary>
		private Dictionary<string,string> _undocumentedProperties;
		/// <summary>
		/// Ordinal, case-insensitive comparer used by every name check. TryGetValue and TrySetValue
		/// lowercase the key first, so ignoring case matters mainly in Remove and ContainsKey,
		/// which receive names as the caller wrote them.
		/// </summary>
		private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
		/// <summary>
		/// Delegates with an empty string, which the ConnectionString setter passes straight to the
		/// base, so every field keeps the default that Clear gave it.
		/// </summary>
		public ActCRMConnectionStringBuilder() : this("") {
		}
		/// <summary>
		/// Field initializers such as _comparer run before this body, so the comparer is ready when
		/// parsing reaches Remove or ContainsKey.
		/// </summary>
		public ActCRMConnectionStringBuilder(String connString) {
			// Clear runs first so that every typed field starts from its default. A key that
			// connString does not mention keeps that default.
			Clear();
			// Because ConnectionString is declared with new, this assignment uses this class's
			// setter, chosen at compile time from the static type.
			ConnectionString = connString;
		}
		/// <summary>
		/// Declared with new rather than override, so code that holds this object through a
		/// DbConnectionStringBuilder reference reaches the base property and bypasses this getter
		/// and setter.
		/// </summary>
		new public String ConnectionString {
			get {
				// The pairs collected in keywords make up the result; typed settings are added
				// first, undocumented ones after.
				ft220W.oNF keywords = new ft220W.oNF();
				// Walks the spaced display names from Keys, not the entries of the base
				// dictionary, so the output follows the order of the Keys list.
				foreach (object key in Keys) {
					string lcasekey = ((string)key).ToLowerInvariant();
					object value;
					// ShouldSerialize asks the base dictionary, which compares keys without regard
					// to case, whether a value was stored under the name. Fields only get there
					// through property setters, so defaults assigned by Clear are left out.
					// TryGetValue then strips the spaces, turning "cache tolerance" into
					// "cachetolerance".
					if (ShouldSerialize(lcasekey) && TryGetValue(lcasekey, out value)) {
						// The indexer is read again here, although value already holds the same
						// TryGetValue result. Conversion uses the invariant culture, so
						// CacheTolerance 600 becomes "600" and AutoCache true becomes "True". The
						// name goes out in lowercase spaced form, such as "cache tolerance".
						keywords.i(lcasekey, (this[lcasekey] == null) ? null : Convert.ToString(this[lcasekey], CultureInfo.InvariantCulture));
					}
				}
				// Undocumented values follow the typed keys, in the fixed order of the list, and
				// only names that hold an entry are written. Names stored through the "_persist_"
				// path are not in the list, so this loop does not emit them.
				foreach(string key in ProviderUndocumentedPropertyList) {
					string lcasekey = key.ToLowerInvariant();
					// Clear may have left the dictionary null; reading UndocumentedProperties
					// recreates it empty, so this lookup always has a dictionary to check.
					if(UndocumentedProperties.ContainsKey(lcasekey)) {
						keywords.i(lcasekey, UndocumentedProperties[lcasekey]);
					}
				}
				// The text that keywords.H returns is the getter's result. It is rebuilt on every
				// read; nothing is cached.
				return keywords.H();
			}
			set {
				// Null or empty text skips the per-setting loop below and is handed to the base
				// setter unchanged.
				if (string.IsNullOrEmpty(value)) {
					base.ConnectionString = value;
					return;
				}
				// The incoming text is read one setting at a time: k is called until it returns
				// null, and each setting's v and X are passed to keywords.i. keywords.H then
				// produces the text given to the base.
				ft220W.oNh settings = new ft220W.oNh(value);
				ft220W.oNT setting;
				ft220W.oNF keywords = new ft220W.oNF();
				while ((setting = settings.k()) != null) {
					keywords.i(setting.v, setting.X);
				}
				// The base setter parses this text, clears the builder through the Clear override
				// and assigns each pair through the overridden indexer. Every key therefore ends
				// up in TrySetValue, and an unsupported key raises ArgumentException.
				base.ConnectionString = keywords.H();
			}
		}
		/// <summary>
		/// Serves callers directly and, through the base ConnectionString setter, every parsed
		/// pair. Spaced, compact and any-case names are all accepted, because TryGetValue and
		/// TrySetValue normalize them.
		/// </summary>
		public override object this[string key]  {
			get {
				object value = null;
				if (TryGetValue(key, out value))
					return value;
				// Reached when TryGetValue returns false: this["Foo"] throws ArgumentException
				// with "Keyword not supported: 'Foo'". A "_persist_" name never throws here,
				// because TryGetValue accepts it and returns null.
				throw InvalidKeyword(key);
			}
			set {
				// A name that TrySetValue rejects throws. TrySetValue has no "_persist_" branch,
				// so assigning such a name throws even though reading it succeeds. Conversion
				// errors, such as FormatException from Convert.ToInt32, pass through unchanged.
				if (!TrySetValue(key, value))
					throw InvalidKeyword(key);
			}
		}
		/// <summary>
		/// Resets both stores. base.Clear empties the dictionary, then each field is assigned
		/// directly rather than through its property. No default is written back into the base
		/// dictionary, so the ConnectionString getter emits none of them.
		/// </summary>
		public override void Clear() {
			base.Clear();
			// Each literal below must equal both the property's DefaultValue attribute and the
			// value assigned in the matching Remove branch; the three are kept in step by hand.
			_ActCloudName = "";
			_ActDatabase = "";
			_AutoCache = false;
			_BrowsableSchemas = "";
			_CacheConnection = "";
			_CacheLocation = "%APPDATA%\\CData\\ActCRM Data Provider";
			_CacheMetadata = false;
			_CacheProvider = "";
			_CacheTolerance = 600;
			_ConnectionLifeTime = 0;
			_FirewallPassword = "";
			_FirewallPort = 0;
			_FirewallServer = "";
			_FirewallType = "NONE";
			_FirewallUser = "";
			_IncludeCustomFields = true;
			_Location = "%APPDATA%\\CData\\ActCRM Data Provider\\Schema";
			_Logfile = "";
			_LogModules = "";
			_MaxLogFileCount = -1;
			_MaxLogFileSize = "100MB";
			_MaxRows = -1;
			_Offline = false;
			_Other = "";
			_Pagesize = 5000;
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
			_RowScanDepth = 500;
			_RTK = "";
			_SSLServerCert = "";
			_Tables = "";
			_Timeout = 60;
			_TypeDetectionScheme = "RowScan";
			_URL = "";
			_UseConnectionPooling = false;
			_User = "";
			_Verbosity = "1";
			_Views = "";
			// Dropping the dictionary discards both listed undocumented values and "_persist_"
			// entries. The UndocumentedProperties getter recreates an empty one on the next
			// access.
			_undocumentedProperties = null;
		}
		//ADO.NET DataBinding doesn't bind to Properties unless they are in this collection
		//this is what determines the order of the Properties in the PropertyGrid
		public override ICollection Keys {
			// Returns the 51 spaced display names, not the keys stored in the base dictionary, so
			// enumerating Keys lists every supported setting whether or not it was set. The
			// ConnectionString getter walks this list too, which makes its order the serialization
			// order. Undocumented names are never included.
			get {
				if (_validKeyWords == null) {
					List<string> validKeys = new List<string>();
					validKeys.Add("Act Cloud Name");
					validKeys.Add("Act Database");
					validKeys.Add("Auto Cache");
					validKeys.Add("Browsable Schemas");
					validKeys.Add("Cache Connection");
					validKeys.Add("Cache Location");
					validKeys.Add("Cache Metadata");
					validKeys.Add("Cache Provider");
					validKeys.Add("Cache Tolerance");
					validKeys.Add("Connection Life Time");
					validKeys.Add("Firewall Password");
					validKeys.Add("Firewall Port");
					validKeys.Add("Firewall Server");
					validKeys.Add("Firewall Type");
					validKeys.Add("Firewall User");
					validKeys.Add("Include Custom Fields");
					validKeys.Add("Location");
					validKeys.Add("Logfile");
					validKeys.Add("Log Modules");
					validKeys.Add("Max Log File Count");
					validKeys.Add("Max Log File Size");
					validKeys.Add("Max Rows");
					validKeys.Add("Offline");
					validKeys.Add("Other");
					validKeys.Add("Pagesize");
					validKeys.Add("Password");
					validKeys.Add("Pool Idle Timeout");
					validKeys.Add("Pool Max Size");
					validKeys.Add("Pool Min Size");
					validKeys.Add("Pool Wait Time");
					validKeys.Add("Proxy Auth Scheme");
					validKeys.Add("Proxy Auto Detect");
					validKeys.Add("Proxy Exceptions");
					validKeys.Add("Proxy Password");
					validKeys.Add("Proxy Port");
					validKeys.Add("Proxy Server");
					validKeys.Add("Proxy SSL Type");
					validKeys.Add("Proxy User");
					validKeys.Add("Pseudo Columns");
					validKeys.Add("Readonly");
					validKeys.Add("Row Scan Depth");
					validKeys.Add("RTK");
					validKeys.Add("SSL Server Cert");
					validKeys.Add("Tables");
					validKeys.Add("Timeout");
					validKeys.Add("Type Detection Scheme");
					validKeys.Add("URL");
					validKeys.Add("Use Connection Pooling");
					validKeys.Add("User");
					validKeys.Add("Verbosity");
					validKeys.Add("Views");
					// Wrapping the array in a read-only collection means callers cannot add to it,
					// and the cached instance is returned on every later read.
					_validKeyWords = new ReadOnlyCollection<string>(validKeys.ToArray());
				}
				return _validKeyWords;
			}
		}
		/// <summary>
		/// Only the spaced display name matches, in any case. Remove("cache tolerance") resets
		/// CacheTolerance to 600 and returns true if the base dictionary held that key.
		/// Remove("CacheTolerance") matches no branch and returns false. If the name matches but
		/// base.Remove finds no entry, &amp;&amp; short-circuits, the field keeps its value and the
		/// method falls through to false.
		/// </summary>
		public override Boolean Remove(String key) {
			if (_comparer.Compare(key, "Act Cloud Name") == 0 && base.Remove(key)) {
				// The field is reset directly, not through its property, because the setter would
				// call SetValue and put the default back into the base dictionary.
				_ActCloudName = "";
				return true;
			}
			if (_comparer.Compare(key, "Act Database") == 0 && base.Remove(key)) {
				_ActDatabase = "";
				return true;
			}
			if (_comparer.Compare(key, "Auto Cache") == 0 && base.Remove(key)) {
				_AutoCache = false;
				return true;
			}
			if (_comparer.Compare(key, "Browsable Schemas") == 0 && base.Remove(key)) {
				_BrowsableSchemas = "";
				return true;
			}
			if (_comparer.Compare(key, "Cache Connection") == 0 && base.Remove(key)) {
				_CacheConnection = "";
				return true;
			}
			if (_comparer.Compare(key, "Cache Location") == 0 && base.Remove(key)) {
				_CacheLocation = "%APPDATA%\\CData\\ActCRM Data Provider";
				return true;
			}
			if (_comparer.Compare(key, "Cache Metadata") == 0 && base.Remove(key)) {
				_CacheMetadata = false;
				return true;
			}
			if (_comparer.Compare(key, "Cache Provider") == 0 && base.Remove(key)) {
				_CacheProvider = "";
				return true;
			}
			if (_comparer.Compare(key, "Cache Tolerance") == 0 && base.Remove(key)) {
				_CacheTolerance = 600;
				return true;
			}
			if (_comparer.Compare(key, "Connection Life Time") == 0 && base.Remove(key)) {
				_ConnectionLifeTime = 0;
				return true;
			}
			if (_comparer.Compare(key, "Firewall Password") == 0 && base.Remove(key)) {
				_FirewallPassword = "";
				return true;
			}
			if (_comparer.Compare(key, "Firewall Port") == 0 && base.Remove(key)) {
				_FirewallPort = 0;
				return true;
			}
			if (_comparer.Compare(key, "Firewall Server") == 0 && base.Remove(key)) {
				_FirewallServer = "";
				return true;
			}
			if (_comparer.Compare(key, "Firewall Type") == 0 && base.Remove(key)) {
				_FirewallType = "NONE";
				return true;
			}
			if (_comparer.Compare(key, "Firewall User") == 0 && base.Remove(key)) {
				_FirewallUser = "";
				return true;
			}
			if (_comparer.Compare(key, "Include Custom Fields") == 0 && base.Remove(key)) {
				_IncludeCustomFields = true;
				return true;
			}
			if (_comparer.Compare(key, "Location") == 0 && base.Remove(key)) {
				_Location = "%APPDATA%\\CData\\ActCRM Data Provider\\Schema";
				return true;
			}
			if (_comparer.Compare(key, "Logfile") == 0 && base.Remove(key)) {
				_Logfile = "";
				return true;
			}
			if (_comparer.Compare(key, "Log Modules") == 0 && base.Remove(key)) {
				_LogModules = "";
				return true;
			}
			if (_comparer.Compare(key, "Max Log File Count") == 0 && base.Remove(key)) {
				_MaxLogFileCount = -1;
				return true;
			}
			if (_comparer.Compare(key, "Max Log File Size") == 0 && base.Remove(key)) {
				_MaxLogFileSize = "100MB";
				return true;
			}
			if (_comparer.Compare(key, "Max Rows") == 0 && base.Remove(key)) {
				_MaxRows = -1;
				return true;
			}
			if (_comparer.Compare(key, "Offline") == 0 && base.Remove(key)) {
				_Offline = false;
				return true;
			}
			if (_comparer.Compare(key, "Other") == 0 && base.Remove(key)) {
				_Other = "";
				return true;
			}
			if (_comparer.Compare(key, "Pagesize") == 0 && base.Remove(key)) {
				_Pagesize = 5000;
				return true;
			}
			if (_comparer.Compare(key, "Password") == 0 && base.Remove(key)) {
				_Password = "";
				return true;
			}
			if (_comparer.Compare(key, "Pool Idle Timeout") == 0 && base.Remove(key)) {
				_PoolIdleTimeout = 60;
				return true;
			}
			if (_comparer.Compare(key, "Pool Max Size") == 0 && base.Remove(key)) {
				_PoolMaxSize = 100;
				return true;
			}
			if (_comparer.Compare(key, "Pool Min Size") == 0 && base.Remove(key)) {
				_PoolMinSize = 1;
				return true;
			}
			if (_comparer.Compare(key, "Pool Wait Time") == 0 && base.Remove(key)) {
				_PoolWaitTime = 60;
				return true;
			}
			if (_comparer.Compare(key, "Proxy Auth Scheme") == 0 && base.Remove(key)) {
				_ProxyAuthScheme = "BASIC";
				return true;
			}
			if (_comparer.Compare(key, "Proxy Auto Detect") == 0 && base.Remove(key)) {
				_ProxyAutoDetect = true;
				return true;
			}
			if (_comparer.Compare(key, "Proxy Exceptions") == 0 && base.Remove(key)) {
				_ProxyExceptions = "";
				return true;
			}
			if (_comparer.Compare(key, "Proxy Password") == 0 && base.Remove(key)) {
				_ProxyPassword = "";
				return true;
			}
			if (_comparer.Compare(key, "Proxy Port") == 0 && base.Remove(key)) {
				_ProxyPort = 80;
				return true;
			}
			if (_comparer.Compare(key, "Proxy Server") == 0 && base.Remove(key)) {
				_ProxyServer = "";
				return true;
			}
			if (_comparer.Compare(key, "Proxy SSL Type") == 0 && base.Remove(key)) {
				_ProxySSLType = "AUTO";
				return true;
			}
			if (_comparer.Compare(key, "Proxy User") == 0 && base.Remove(key)) {
				_ProxyUser = "";
				return true;
			}
			if (_comparer.Compare(key, "Pseudo Columns") == 0 && base.Remove(key)) {
				_PseudoColumns = "";
				return true;
			}
			if (_comparer.Compare(key, "Readonly") == 0 && base.Remove(key)) {
				_Readonly = false;
				return true;
			}
			if (_comparer.Compare(key, "Row Scan Depth") == 0 && base.Remove(key)) {
				_RowScanDepth = 500;
				return true;
			}
			if (_comparer.Compare(key, "RTK") == 0 && base.Remove(key)) {
				_RTK = "";
				return true;
			}
			if (_comparer.Compare(key, "SSL Server Cert") == 0 && base.Remove(key)) {
				_SSLServerCert = "";
				return true;
			}
			if (_comparer.Compare(key, "Tables") == 0 && base.Remove(key)) {
				_Tables = "";
				return true;
			}
			if (_comparer.Compare(key, "Timeout") == 0 && base.Remove(key)) {
				_Timeout = 60;
				return true;
			}
			if (_comparer.Compare(key, "Type Detection Scheme") == 0 && base.Remove(key)) {
				_TypeDetectionScheme = "RowScan";
				return true;
			}
			if (_comparer.Compare(key, "URL") == 0 && base.Remove(key)) {
				_URL = "";
				return true;
			}
			if (_comparer.Compare(key, "Use Connection Pooling") == 0 && base.Remove(key)) {
				_UseConnectionPooling = false;
				return true;
			}
			if (_comparer.Compare(key, "User") == 0 && base.Remove(key)) {
				_User = "";
				return true;
			}
			if (_comparer.Compare(key, "Verbosity") == 0 && base.Remove(key)) {
				_Verbosity = "1";
				return true;
			}
			if (_comparer.Compare(key, "Views") == 0 && base.Remove(key)) {
				_Views = "";
				return true;
			}
			// Every name that matched no branch ends here, as does a matched name whose base entry
			// was missing. Undocumented names, including the listed ones, are never removed by
			// this method.
			return false;
		}
		/// <summary>
		/// Returns true for every typed setting, in spaced or compact form, whether or not it has
		/// been set; "MaxRows" and "max rows" both give true on a fresh builder. Other names,
		/// undocumented ones included, go to base.ContainsKey, which only knows entries in the base
		/// dictionary. Unlike TryGetValue, this method does not remove whitespace, so "Max  Rows"
		/// with two spaces does not match.
		/// </summary>
		public override Boolean ContainsKey(String keyword) {
			if (_comparer.Compare(keyword, "ActCloudName") == 0 || _comparer.Compare(keyword, "Act Cloud Name") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ActDatabase") == 0 || _comparer.Compare(keyword, "Act Database") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "AutoCache") == 0 || _comparer.Compare(keyword, "Auto Cache") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "BrowsableSchemas") == 0 || _comparer.Compare(keyword, "Browsable Schemas") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheConnection") == 0 || _comparer.Compare(keyword, "Cache Connection") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheLocation") == 0 || _comparer.Compare(keyword, "Cache Location") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheMetadata") == 0 || _comparer.Compare(keyword, "Cache Metadata") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheProvider") == 0 || _comparer.Compare(keyword, "Cache Provider") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheTolerance") == 0 || _comparer.Compare(keyword, "Cache Tolerance") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ConnectionLifeTime") == 0 || _comparer.Compare(keyword, "Connection Life Time") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallPassword") == 0 || _comparer.Compare(keyword, "Firewall Password") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallPort") == 0 || _comparer.Compare(keyword, "Firewall Port") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallServer") == 0 || _comparer.Compare(keyword, "Firewall Server") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallType") == 0 || _comparer.Compare(keyword, "Firewall Type") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallUser") == 0 || _comparer.Compare(keyword, "Firewall User") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "IncludeCustomFields") == 0 || _comparer.Compare(keyword, "Include Custom Fields") == 0) {
				return true;
			}
			// For single-word names the two operands are the same literal, so the second
			// comparison never changes the result.
			if (_comparer.Compare(keyword, "Location") == 0 || _comparer.Compare(keyword, "Location") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Logfile") == 0 || _comparer.Compare(keyword, "Logfile") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "LogModules") == 0 || _comparer.Compare(keyword, "Log Modules") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "MaxLogFileCount") == 0 || _comparer.Compare(keyword, "Max Log File Count") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "MaxLogFileSize") == 0 || _comparer.Compare(keyword, "Max Log File Size") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "MaxRows") == 0 || _comparer.Compare(keyword, "Max Rows") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Offline") == 0 || _comparer.Compare(keyword, "Offline") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Other") == 0 || _comparer.Compare(keyword, "Other") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Pagesize") == 0 || _comparer.Compare(keyword, "Pagesize") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Password") == 0 || _comparer.Compare(keyword, "Password") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PoolIdleTimeout") == 0 || _comparer.Compare(keyword, "Pool Idle Timeout") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PoolMaxSize") == 0 || _comparer.Compare(keyword, "Pool Max Size") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PoolMinSize") == 0 || _comparer.Compare(keyword, "Pool Min Size") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PoolWaitTime") == 0 || _comparer.Compare(keyword, "Pool Wait Time") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyAuthScheme") == 0 || _comparer.Compare(keyword, "Proxy Auth Scheme") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyAutoDetect") == 0 || _comparer.Compare(keyword, "Proxy Auto Detect") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyExceptions") == 0 || _comparer.Compare(keyword, "Proxy Exceptions") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyPassword") == 0 || _comparer.Compare(keyword, "Proxy Password") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyPort") == 0 || _comparer.Compare(keyword, "Proxy Port") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyServer") == 0 || _comparer.Compare(keyword, "Proxy Server") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxySSLType") == 0 || _comparer.Compare(keyword, "Proxy SSL Type") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyUser") == 0 || _comparer.Compare(keyword, "Proxy User") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PseudoColumns") == 0 || _comparer.Compare(keyword, "Pseudo Columns") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Readonly") == 0 || _comparer.Compare(keyword, "Readonly") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "RowScanDepth") == 0 || _comparer.Compare(keyword, "Row Scan Depth") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "RTK") == 0 || _comparer.Compare(keyword, "RTK") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "SSLServerCert") == 0 || _comparer.Compare(keyword, "SSL Server Cert") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Tables") == 0 || _comparer.Compare(keyword, "Tables") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Timeout") == 0 || _comparer.Compare(keyword, "Timeout") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "TypeDetectionScheme") == 0 || _comparer.Compare(keyword, "Type Detection Scheme") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "URL") == 0 || _comparer.Compare(keyword, "URL") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "UseConnectionPooling") == 0 || _comparer.Compare(keyword, "Use Connection Pooling") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "User") == 0 || _comparer.Compare(keyword, "User") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Verbosity") == 0 || _comparer.Compare(keyword, "Verbosity") == 0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Views") == 0 || _comparer.Compare(keyword, "Views") == 0) {
				return true;
			}
			// Falls back to the base dictionary, which only holds keys written by SetValue, so a
			// name unknown to the branches above returns false.
			return base.ContainsKey(keyword);
		}
		/// <summary>
		/// Builds the exception but does not throw it; the indexer throws it, so the stack trace
		/// points at the indexer.
		/// </summary>
		private Exception InvalidKeyword(string keyword) {
			return new ArgumentException(string.Format("Keyword not supported: '{0}'", keyword));
		}
		/// <summary>
		/// Writes a string copy to the base dictionary under the given spaced name.
		/// Convert.ToString here uses the current culture, not the invariant culture the
		/// ConnectionString getter uses. A null value reaches the base indexer as null.
		/// </summary>
		private void SetValue(string key, object value) {
			base[key] = (value == null) ? null : Convert.ToString(value);
		}
		/// <summary>
		/// Removes every run of whitespace and lowercases the key, so "Proxy SSL Type",
		/// "ProxySSLType" and "proxy ssl type" all become "proxyssltype". Typed names are checked
		/// first, then the undocumented list, then the "_persist_" prefix; any other name gives
		/// false with value null. A null key makes Regex.Replace throw ArgumentNullException.
		/// </summary>
		public override bool TryGetValue(string key, out Object value) {
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// value is cleared before any check, so every false return and the "_persist_" path
			// leave it null.
			value = null;
			// The key is already lowercase, so each literal is the spaced name lowercased with its
			// spaces removed.
			if (_comparer.Compare(key, "actcloudname") == 0) {
				value = ActCloudName;
				return true;
			}
			if (_comparer.Compare(key, "actdatabase") == 0) {
				value = ActDatabase;
				return true;
			}
			if (_comparer.Compare(key, "autocache") == 0) {
				// Boolean and Int32 properties come back boxed, not as the base dictionary's text:
				// on a fresh builder AutoCache gives a boxed false, not the string "False".
				value = AutoCache;
				return true;
			}
			if (_comparer.Compare(key, "browsableschemas") == 0) {
				value = BrowsableSchemas;
				return true;
			}
			if (_comparer.Compare(key, "cacheconnection") == 0) {
				value = CacheConnection;
				return true;
			}
			if (_comparer.Compare(key, "cachelocation") == 0) {
				value = CacheLocation;
				return true;
			}
			if (_comparer.Compare(key, "cachemetadata") == 0) {
				value = CacheMetadata;
				return true;
			}
			if (_comparer.Compare(key, "cacheprovider") == 0) {
				value = CacheProvider;
				return true;
			}
			if (_comparer.Compare(key, "cachetolerance") == 0) {
				value = CacheTolerance;
				return true;
			}
			if (_comparer.Compare(key, "connectionlifetime") == 0) {
				value = ConnectionLifeTime;
				return true;
			}
			if (_comparer.Compare(key, "firewallpassword") == 0) {
				value = FirewallPassword;
				return true;
			}
			if (_comparer.Compare(key, "firewallport") == 0) {
				value = FirewallPort;
				return true;
			}
			if (_comparer.Compare(key, "firewallserver") == 0) {
				value = FirewallServer;
				return true;
			}
			if (_comparer.Compare(key, "firewalltype") == 0) {
				value = FirewallType;
				return true;
			}
			if (_comparer.Compare(key, "firewalluser") == 0) {
				value = FirewallUser;
				return true;
			}
			if (_comparer.Compare(key, "includecustomfields") == 0) {
				value = IncludeCustomFields;
				return true;
			}
			if (_comparer.Compare(key, "location") == 0) {
				value = Location;
				return true;
			}
			if (_comparer.Compare(key, "logfile") == 0) {
				value = Logfile;
				return true;
			}
			if (_comparer.Compare(key, "logmodules") == 0) {
				value = LogModules;
				return true;
			}
			if (_comparer.Compare(key, "maxlogfilecount") == 0) {
				value = MaxLogFileCount;
				return true;
			}
			if (_comparer.Compare(key, "maxlogfilesize") == 0) {
				value = MaxLogFileSize;
				return true;
			}
			if (_comparer.Compare(key, "maxrows") == 0) {
				value = MaxRows;
				return true;
			}
			if (_comparer.Compare(key, "offline") == 0) {
				value = Offline;
				return true;
			}
			if (_comparer.Compare(key, "other") == 0) {
				value = Other;
				return true;
			}
			if (_comparer.Compare(key, "pagesize") == 0) {
				value = Pagesize;
				return true;
			}
			if (_comparer.Compare(key, "password") == 0) {
				value = Password;
				return true;
			}
			if (_comparer.Compare(key, "poolidletimeout") == 0) {
				value = PoolIdleTimeout;
				return true;
			}
			if (_comparer.Compare(key, "poolmaxsize") == 0) {
				value = PoolMaxSize;
				return true;
			}
			if (_comparer.Compare(key, "poolminsize") == 0) {
				value = PoolMinSize;
				return true;
			}
			if (_comparer.Compare(key, "poolwaittime") == 0) {
				value = PoolWaitTime;
				return true;
			}
			if (_comparer.Compare(key, "proxyauthscheme") == 0) {
				value = ProxyAuthScheme;
				return true;
			}
			if (_comparer.Compare(key, "proxyautodetect") == 0) {
				value = ProxyAutoDetect;
				return true;
			}
			if (_comparer.Compare(key, "proxyexceptions") == 0) {
				value = ProxyExceptions;
				return true;
			}
			if (_comparer.Compare(key, "proxypassword") == 0) {
				value = ProxyPassword;
				return true;
			}
			if (_comparer.Compare(key, "proxyport") == 0) {
				value = ProxyPort;
				return true;
			}
			if (_comparer.Compare(key, "proxyserver") == 0) {
				value = ProxyServer;
				return true;
			}
			if (_comparer.Compare(key, "proxyssltype") == 0) {
				value = ProxySSLType;
				return true;
			}
			if (_comparer.Compare(key, "proxyuser") == 0) {
				value = ProxyUser;
				return true;
			}
			if (_comparer.Compare(key, "pseudocolumns") == 0) {
				value = PseudoColumns;
				return true;
			}
			if (_comparer.Compare(key, "readonly") == 0) {
				value = Readonly;
				return true;
			}
			if (_comparer.Compare(key, "rowscandepth") == 0) {
				value = RowScanDepth;
				return true;
			}
			if (_comparer.Compare(key, "rtk") == 0) {
				value = RTK;
				return true;
			}
			if (_comparer.Compare(key, "sslservercert") == 0) {
				value = SSLServerCert;
				return true;
			}
			if (_comparer.Compare(key, "tables") == 0) {
				value = Tables;
				return true;
			}
			if (_comparer.Compare(key, "timeout") == 0) {
				value = Timeout;
				return true;
			}
			if (_comparer.Compare(key, "typedetectionscheme") == 0) {
				value = TypeDetectionScheme;
				return true;
			}
			if (_comparer.Compare(key, "url") == 0) {
				value = URL;
				return true;
			}
			if (_comparer.Compare(key, "useconnectionpooling") == 0) {
				value = UseConnectionPooling;
				return true;
			}
			if (_comparer.Compare(key, "user") == 0) {
				value = User;
				return true;
			}
			if (_comparer.Compare(key, "verbosity") == 0) {
				value = Verbosity;
				return true;
			}
			if (_comparer.Compare(key, "views") == 0) {
				value = Views;
				return true;
			}
			// The list holds lowercase names without spaces, the same form as the normalized key.
			// A listed name that was never set still returns true with value null, so the indexer
			// returns null instead of throwing.
			if(ProviderUndocumentedPropertyList.Contains(key)) {
				//if value is stored, retrieve it
				if(UndocumentedProperties.ContainsKey(key)) {
					value = UndocumentedProperties[key];
				} else {
					value = null;
				}
				return true;
			}
			//interpret all connection string properties starting with "_persist_"
			if(key.StartsWith("_persist_")) {
				// The prefix test runs on the normalized key, so " _persist_Foo" matches once its
				// whitespace is removed, and it is stored as "_persist_foo". The first read
				// registers the name: value is still null, Convert.ToString turns null into the
				// empty string, and UndocumentedProperties gains an empty entry. Later reads leave
				// that entry alone and still return null, because this path never takes value from
				// the dictionary.
				if(!UndocumentedProperties.ContainsKey(key)) {
					UndocumentedProperties.Add(key, Convert.ToString(value));
				}
				//return true
				return true;
			}
			// A false return makes the indexer throw, which also makes a connection string
			// containing that key fail to apply.
			return false;
		}
		/// <summary>
		/// Created on first access, so an instance that never sees undocumented names allocates
		/// nothing. The dictionary uses case-sensitive keys; every writer in this class lowercases
		/// the key first, so other code in the assembly must do the same to reach existing entries.
		/// </summary>
		internal Dictionary<string,string> UndocumentedProperties {
			get {
				if(_undocumentedProperties == null) {
					_undocumentedProperties = new Dictionary<string, string>();
				}
				return _undocumentedProperties;
			} 
		}
		/// <summary>
		/// Filled on the first use of ProviderUndocumentedPropertyList and cached per instance;
		/// nothing resets it, not even Clear.
		/// </summary>
		List<string> _providerUndocumentedPropertyList = null;
		/// <summary>
		/// Membership is tested with List.Contains, which is case-sensitive and scans linearly;
		/// callers pass the key already lowercased and without whitespace.
		/// </summary>
		List<string> ProviderUndocumentedPropertyList {
			get {
				if(_providerUndocumentedPropertyList == null) {
					_providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
				}
				return _providerUndocumentedPropertyList;
			}
		}
		/// <summary>
		/// Builds a new list on each call. Every entry is lowercase with no spaces, the form
		/// TryGetValue and TrySetValue produce, so any name added here must follow that form to be
		/// found.
		/// </summary>
		static List<string> GetDefaultUndocumentedPropertyList() {
			return new List<string>(new string[]{"allowloadlocalinfile","allowlocalinfile","allownormalizebitasbool","allowreadonlycolumnsinupdate","batchsize","booleanasbit","booleancolumnsize","cachecommandtimeout","cachedriver","cacheoptions","cacheschema","cachestatusconnection","cachestatusprovider","cachetransactionsize","charset","checkpromptmode","class","clientculture","connectonopen","connecttimeout","contentbidiformatstr","convertdatetimetogmt","culture","customizedlog","database","datestringformat","datetimestringformat","dbtable","defaultcolumnsize","defaultdecimalprecision","defaultdecimalscale","defaultdomain","defaultlongvarcharcolumnsize","defaulttimestampscale","directquerylimit","disabletelemetry","driver","emptydatevalue","enabledscripttypes","enableforeignkeydetection","enableloosecriteriaevaluation","enablemultipesyncs","enablepowerbicriteriamodifier","encalgo","enciv","enckey","enckeylen","excludeembeddedschemas","executestoredprocforschema","fetchsize","hideconnectionstringinlog","hidecustomerdatainexceptions","hideproperties","identifierquotestring","ignoretypeerrors","ignoretypes","includedualtable","includesynonyms","invariantdecimalstring","jar","jdbcdriverclassname","jdbcurl","limitkeysize","logprefix","mapbiginttovarchar","maptoint","maptolongvarchar","maptowvarchar","maximumcolumnsize","maxkeycolumnsize","maxprecision","maxthreads","metadatabidiformatstr","minimumdatetime","oauthencryptkey","odadriverclass","odajndiname","odapassword","odapropertyconfigid","odaurl","odauser","oemkey","pli","preferreddateformats","preloaddatalocation","prompt","providerpermissions","pwd","query","querycache","remarksreporting","replaceinvaliddateswithnull","replaceinvalidtypeswithnull","replicateignoredeletederrors","replicateinterval","replicatestartdate","reportmetadataexceptions","returncatalog","returnschema","returnviewsastables","schemacacheduration","selectmethod","setbigstringtryclob","sslcert","supportaccesslinkedmode","supportenhancedsql","supportnativedatatype","supportscatalogsintabledefinitions","supportsschemasintabledefinitions","testpooledconnection","throwskeynotfound","timestringformat","transactionasbatch","uid","uppercaseidentifiers","usecacheinaccesslinkedmode","useinternalsecurityapi","useragent","userdefinedviews","username","userviewsschemaname","validatestoredprocedureparameters"});
		}
		/// <summary>
		/// Write-side counterpart of TryGetValue, with the same key normalization. Each branch
		/// picks a Convert call for the property's type and assigns through the property, so
		/// SetValue also updates the base dictionary. Listed undocumented names are stored as
		/// strings in UndocumentedProperties only, never in the base dictionary. Any other name,
		/// including a "_persist_" name, returns false.
		/// </summary>
		private bool TrySetValue(string key, object value) {
			// Normalizing here lets the base ConnectionString setter pass a parsed name such as
			// "Cache Tolerance" and still land on "cachetolerance".
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			if (_comparer.Compare(key, "actcloudname") == 0) {
				ActCloudName = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "actdatabase") == 0) {
				ActDatabase = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "autocache") == 0) {
				// Convert.ToBoolean accepts a Boolean or "True"/"False" text in any case and turns
				// null into false. Other text throws FormatException, which leaves the indexer as
				// an exception instead of a false return.
				AutoCache = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key, "browsableschemas") == 0) {
				BrowsableSchemas = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "cacheconnection") == 0) {
				CacheConnection = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "cachelocation") == 0) {
				CacheLocation = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "cachemetadata") == 0) {
				CacheMetadata = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key, "cacheprovider") == 0) {
				CacheProvider = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "cachetolerance") == 0) {
				// Convert.ToInt32 accepts numbers or numeric text in the current culture. "abc"
				// throws FormatException, "3000000000" throws OverflowException, and null yields
				// 0.
				CacheTolerance = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "connectionlifetime") == 0) {
				ConnectionLifeTime = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "firewallpassword") == 0) {
				FirewallPassword = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "firewallport") == 0) {
				FirewallPort = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "firewallserver") == 0) {
				FirewallServer = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "firewalltype") == 0) {
				FirewallType = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "firewalluser") == 0) {
				FirewallUser = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "includecustomfields") == 0) {
				IncludeCustomFields = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key, "location") == 0) {
				Location = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "logfile") == 0) {
				Logfile = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "logmodules") == 0) {
				LogModules = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "maxlogfilecount") == 0) {
				MaxLogFileCount = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "maxlogfilesize") == 0) {
				MaxLogFileSize = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "maxrows") == 0) {
				MaxRows = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "offline") == 0) {
				Offline = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key, "other") == 0) {
				Other = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "pagesize") == 0) {
				Pagesize = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "password") == 0) {
				Password = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "poolidletimeout") == 0) {
				PoolIdleTimeout = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "poolmaxsize") == 0) {
				PoolMaxSize = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "poolminsize") == 0) {
				PoolMinSize = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "poolwaittime") == 0) {
				PoolWaitTime = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "proxyauthscheme") == 0) {
				ProxyAuthScheme = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "proxyautodetect") == 0) {
				ProxyAutoDetect = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key, "proxyexceptions") == 0) {
				ProxyExceptions = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "proxypassword") == 0) {
				ProxyPassword = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "proxyport") == 0) {
				ProxyPort = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "proxyserver") == 0) {
				ProxyServer = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "proxyssltype") == 0) {
				ProxySSLType = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "proxyuser") == 0) {
				ProxyUser = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "pseudocolumns") == 0) {
				PseudoColumns = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "readonly") == 0) {
				Readonly = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key, "rowscandepth") == 0) {
				RowScanDepth = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "rtk") == 0) {
				RTK = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "sslservercert") == 0) {
				SSLServerCert = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "tables") == 0) {
				Tables = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "timeout") == 0) {
				Timeout = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key, "typedetectionscheme") == 0) {
				TypeDetectionScheme = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "url") == 0) {
				URL = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "useconnectionpooling") == 0) {
				UseConnectionPooling = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key, "user") == 0) {
				User = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "verbosity") == 0) {
				Verbosity = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			if (_comparer.Compare(key, "views") == 0) {
				Views = Convert.ToString(value); //if set, then it's a valid key
				return true;
			}
			// This check comes after every typed name, so a name that appeared both there and in
			// the list would always go to the typed field.
			if (ProviderUndocumentedPropertyList.Contains(key)) {
				if (UndocumentedProperties.ContainsKey(key)) {
					// An existing entry is overwritten and a new one is added; Convert.ToString
					// turns null into the empty string.
					UndocumentedProperties[key] = Convert.ToString(value);
				} else {
					UndocumentedProperties.Add(key, Convert.ToString(value));
				}
				return true;
			}
			// Callers treat false as an unsupported keyword; the indexer turns it into an
			// ArgumentException.
			return false;
		}
		/// <summary>
		/// Matches runs of any whitespace, tabs and newlines included, so they are removed anywhere
		/// in a key, not only between words. The static instance is shared by every builder.
		/// </summary>
		private static Regex regex = new Regex(@"\s+");
	}
}
