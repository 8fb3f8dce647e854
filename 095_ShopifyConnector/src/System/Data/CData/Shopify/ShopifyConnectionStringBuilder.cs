/*
 * Holds the Shopify provider's connection settings as typed properties on top of
 * DbConnectionStringBuilder. Each documented keyword has a private field and a property whose
 * setter writes both the field and the base dictionary under a spaced display name such as "Shop
 * URL". The indexer, TryGetValue and TrySetValue strip whitespace from the key and lowercase it,
 * so "Shop URL", "shopurl" and "SHOP url" all reach the same property. Keys found in a fixed
 * lowercase list go into a side dictionary instead. The ConnectionString getter rebuilds text from
 * the keywords the base holds plus that dictionary, and Clear and Remove restore defaults that
 * mirror each DefaultValue attribute.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing.Design;
using System.Globalization;
using System.Security;
using System.Text.RegularExpressions;

namespace System.Data.CData.Shopify {
	/// <summary>
	/// DefaultProperty makes ShopURL the property a property grid selects first. Every keyword
	/// below follows one pattern: a field, a decorated property, an entry in Keys, a default in
	/// Clear and another in Remove, and branches in ContainsKey, TryGetValue and TrySetValue.
	/// Adding or renaming a keyword therefore means editing all of those places together, or
	/// lookups, serialization and resets will disagree.
	/// </summary>
	[DefaultProperty("ShopURL"), TypeConverter(typeof(ShopifyConnectionStringBuilderPropertySorter))]
	public class ShopifyConnectionStringBuilder : DbConnectionStringBuilder {

		/// <summary>
		/// The backing fields hold the typed values that TryGetValue hands out. They start at the
		/// C# defaults (null, 0, false) until Clear runs, which is why the constructor calls Clear
		/// before anything reads them. For example, without Clear _BulkPageSize would read 0
		/// instead of 1000, and _ProxyAutoDetect would read false instead of true.
		/// </summary>
		private string _AccessToken;
		private string _AuthScheme;
		private bool _AutoCache;
		private string _BrowsableSchemas;
		private int _BulkPageSize;
		private string _CacheConnection;
		private string _CacheLocation;
		private bool _CacheMetadata;
		private string _CacheProvider;
		private int _CacheTolerance;
		private string _CallbackURL;
		private int _ConnectionLifeTime;
		private string _FirewallPassword;
		private int _FirewallPort;
		private string _FirewallServer;
		private string _FirewallType;
		private string _FirewallUser;
		private bool _IncludeCustomFields;
		private string _InitiateOAuth;
		private string _Location;
		private string _Logfile;
		private string _LogModules;
		private int _MaxLogFileCount;
		/// <summary>
		/// Kept as text with the default "100MB"; nothing in this class parses a size from it, so
		/// "10 MB" and "10MB" are both stored exactly as written.
		/// </summary>
		private string _MaxLogFileSize;
		/// <summary>
		/// A string even though its default "50" looks numeric; TrySetValue assigns it through
		/// Convert.ToString, so any text is accepted and no number check happens here.
		/// </summary>
		private string _MaxPointsPerCall;
		private int _MaxRows;
		private string _OAuthAccessToken;
		private string _OAuthClientId;
		private string _OAuthClientSecret;
		/// <summary>
		/// Lifetime and timestamp are kept as strings, so this class never rejects non-numeric text
		/// for them; an empty string is their default.
		/// </summary>
		private string _OAuthExpiresIn;
		private string _OAuthSettingsLocation;
		private string _OAuthTokenTimestamp;
		private string _OAuthVerifier;
		private bool _Offline;
		private string _Other;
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
		private string _RTK;
		private string _Schema;
		private string _ShopURL;
		private string _SSLServerCert;
		private string _Tables;
		private int _Timeout;
		private bool _UseBulkAPI;
		private bool _UseConnectionPooling;
		/// <summary>
		/// Verbosity is a string whose default is "1"; it is stored verbatim rather than converted
		/// to an int like the numeric keywords.
		/// </summary>
		private string _Verbosity;
		private string _Views;

		/// <summary>
		/// Chains with an empty string, which takes the empty branch of the ConnectionString
		/// setter, so a new builder holds only the defaults that Clear assigns and serializes to
		/// nothing but what the writer produces for zero pairs.
		/// </summary>
		public ShopifyConnectionStringBuilder() : this("")
		{
		}

	/// <summary>
	/// Cache for Keys. It stays null until the first read, then the same read-only collection is
	/// reused because the keyword list never changes. Clear leaves it alone for that reason.
	/// </summary>
	ReadOnlyCollection<string> _validKeyWords = null;

		/// <summary>
		/// Ordinal, case-insensitive comparison. In TryGetValue and TrySetValue the key is already
		/// lowercased, so it matters mostly in Remove and ContainsKey, where the caller's casing
		/// reaches the comparison unchanged, e.g. "SHOP URL" still matches "Shop URL".
		/// </summary>
		StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
		/// <summary>
		/// Matches every run of whitespace. TryGetValue and TrySetValue replace matches with
		/// nothing, so "Use  Connection\tPooling" becomes "useconnectionpooling" after lowercasing.
		/// The instance is static and shared by all builders.
		/// </summary>
		static Regex regex = new Regex(@"\s+");

	/// <summary>
	/// The initializers for _comparer and regex have already run when this body starts. The typed
	/// fields, however, still hold null, 0 or false.
	/// </summary>
	public ShopifyConnectionStringBuilder(string connString)
	{
		// Clear must come first so every field has its documented default. The connection string
		// then overwrites only the keywords it names, and all others keep those defaults.
		Clear();

		// This goes through this class's own ConnectionString setter, not the base one, so the
		// text is reworked by the ShopifyConnector reader and writer before the base parser sees
		// it.
		ConnectionString = connString;
	}

	/// <summary>
	/// Declared without override, this property hides the base ConnectionString. Code that holds
	/// the object as a DbConnectionStringBuilder calls the base getter and setter instead of these,
	/// so it skips both the rebuild below and the undocumented keywords.
	/// </summary>
	public string ConnectionString
	{
		// Rebuilds the string on every read: first the documented keywords in Keys order, then
		// undocumented ones in list order. A documented keyword is written only when the base
		// dictionary holds it, that is, when it was assigned through a property setter since the
		// last Clear. Untouched defaults therefore never appear in the output.
		get
		{
			// A fresh writer is used per read, so nothing from an earlier read leaks into this
			// one.
			var builder = new ShopifyConnector.ConnectionStringWriter();
			// Keys is the fixed list of spaced display names, not the set of stored entries, so
			// the ShouldSerialize test below is what filters out keywords that were never
			// assigned.
			foreach (string builderKeyWord in this.Keys)
			{
				object builderKeyValue;
				// Lowercasing turns "Shop URL" into "shop url". The base dictionary still matches
				// it because DbConnectionStringBuilder compares keys ignoring case, and
				// TryGetValue collapses it to "shopurl" before looking it up.
				string builderKeyWordLower = builderKeyWord.ToLowerInvariant();
				// ShouldSerialize is the inherited check for whether the base dictionary holds the
				// keyword. TryGetValue here only confirms that the keyword resolves; the value
				// actually written comes from the indexer on the next line, which repeats the same
				// lookup.
				if (ShouldSerialize(builderKeyWordLower) && TryGetValue(builderKeyWordLower, out builderKeyValue))
				{
					// Values are formatted with the invariant culture, so a bool comes out as
					// "True" or "False" and BulkPageSize as "1000", whatever the thread culture
					// is. The writer receives the lowercased spaced key, e.g. "bulk page size",
					// and a null value is passed on as null.
					builder.Add(builderKeyWordLower, this[builderKeyWordLower] == null ? null : Convert.ToString(this[builderKeyWordLower], System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			// Undocumented keywords are never part of Keys, so they are appended in this second
			// pass, in the order of ProviderUndocumentedPropertyList.
			foreach (string keyword in ProviderUndocumentedPropertyList)
			{
				// List entries are already lowercase, so this call changes nothing for them. The
				// dictionary keys were normalized the same way by TrySetValue, so the lookup below
				// matches.
				string keywordLower = keyword.ToLowerInvariant();
// Only keywords that were actually assigned are emitted; a listed keyword that was never set adds
// nothing, even though TryGetValue reports it as known.
if (UndocumentedProperties.ContainsKey(keywordLower))
{
	// Undocumented values are already strings, so they go to the writer without any culture
	// conversion, keyed by compact names such as "batchsize".
	builder.Add(keywordLower, UndocumentedProperties[keywordLower]);
}
			}
			// The writer's result is returned directly. Nothing is cached, so every read repeats
			// both loops over the current state.
			return builder.Build();
		}
		set
		{
			// Null or empty text skips the ShopifyConnector parser. The base setter clears the
			// builder through the overridden Clear, so a builder emptied this way is back at its
			// defaults.
			if (string.IsNullOrEmpty(value))
			{
				// DbConnectionStringBuilder's setter calls Clear and then assigns each parsed pair
				// through this[...]. Both are overridden here, so every pair ends up in
				// TrySetValue.
				base.ConnectionString = value;
			}
			else
			{
				// The reader yields parsed pairs one at a time and returns null when the text is
				// exhausted, which ends the loop below.
				var parser = new ShopifyConnector.ConnectionStringReader(value);
				// Each pair is re-added to a writer, so the base parser receives the writer's
				// rebuilt text rather than the caller's raw string.
				var builder = new ShopifyConnector.ConnectionStringWriter();
				ShopifyConnector.ConnectionStringPair item;
				while((item = parser.Next()) != null)
				{
					// Keys and values are passed through unchanged. Duplicate or unknown keywords
					// are not filtered here; that is left to the writer and to TrySetValue.
					builder.Add(item.Key, item.Value);
				}
				// Parsed keys reach TrySetValue from this line. An unknown keyword raises the
				// ArgumentException from InvalidKeyword, and "Auto Cache=yes" throws from
				// Convert.ToBoolean, which accepts only "True" or "False" text.
				base.ConnectionString = builder.Build();
			}
		}
	}

		/// <summary>
		/// Shows the setter pattern every property shares: the field gets the typed value, and
		/// SetValue copies it as text into the base dictionary under the spaced name, so a later
		/// ConnectionString read includes "access token". Both stores must be updated together or
		/// they drift apart.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Admin API Access Token for a custom app.")]
		[DisplayName(@"Access Token")]
		[Category("Authentication")]
		[MyBrowsable]
				[DefaultValue(@"")]
			public string AccessToken
			{
				// Getters return the field, not the base dictionary entry, so reads give typed
				// values, and a property reads its default even when the base holds nothing for
				// it.
				get
				{
					string value = _AccessToken;
					return value;
				}
				set
				{
					_AccessToken = value;
					SetValue("Access Token", value);
				}
			}

		/// <summary>
		/// CandidateValue lists the expected choices for the designer, but the setter stores any
		/// string unchecked. For example, "Basic" is kept exactly as given, and so is "oauth" with
		/// its casing.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The type of authentication to use when connecting to Shopify.")]
		[DisplayName(@"Auth Scheme")]
		[TypeConverter(typeof(ShopifyConnectionStringBuilderConverter))]
		[CandidateValue("OAuth,AccessToken")]
		[Category("Authentication")]
						[DefaultValue(@"OAuth")]
			public string AuthScheme
			{
				get
				{
					string value = _AuthScheme;
					return value;
				}
				set
				{
					_AuthScheme = value;
					SetValue("Auth Scheme", value);
				}
			}

		/// <summary>
		/// TrySetValue fills this bool through Convert.ToBoolean, and SetValue stores
		/// Convert.ToString(true), i.e. "True", under "Auto Cache" in the base dictionary.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
		[DisplayName(@"Auto Cache")]
		[Category("Caching")]
				[DefaultValue(false)]
			public bool AutoCache
			{
				get
				{
					bool value = _AutoCache;
					return value;
				}
				set
				{
					_AutoCache = value;
					SetValue("Auto Cache", value);
				}
			}

		/// <summary>
		/// The comma-separated list is stored as one string; this class never splits it, so
		/// "SchemaA, SchemaB" keeps its space after the comma.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
		[DisplayName(@"Browsable Schemas")]
		[Category("Schema")]
				[DefaultValue(@"")]
			public string BrowsableSchemas
			{
				get
				{
					string value = _BrowsableSchemas;
					return value;
				}
				set
				{
					_BrowsableSchemas = value;
					SetValue("Browsable Schemas", value);
				}
			}

		/// <summary>
		/// TrySetValue converts text such as "2000" to 2000. Input like "1,000" or "3000000000"
		/// throws FormatException or OverflowException from Convert.ToInt32 before this setter
		/// runs, so the old value and its base entry are kept.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The number of records to retrieve before returning results to the user when UseBulkAPI=true.")]
		[DisplayName(@"Bulk Page Size")]
		[Category("")]
				[DefaultValue(1000)]
			public int BulkPageSize
			{
				get
				{
					int value = _BulkPageSize;
					return value;
				}
				set
				{
					_BulkPageSize = value;
					SetValue("Bulk Page Size", value);
				}
			}

		/// <summary>
		/// Stored independently of CacheProvider and CacheLocation; nothing in this class checks
		/// that the caching keywords are set together.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
		[DisplayName(@"Cache Connection")]
		[Category("Caching")]
				[DefaultValue(@"")]
			public string CacheConnection
			{
				get
				{
					string value = _CacheConnection;
					return value;
				}
				set
				{
					_CacheConnection = value;
					SetValue("Cache Connection", value);
				}
			}

		/// <summary>
		/// The default keeps the literal %APPDATA% token. This class stores and returns that text
		/// as is and never expands environment variables.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Specifies the path to the cache when caching to a file.")]
		[DisplayName(@"Cache Location")]
		[Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Caching")]
						[DefaultValue(@"%APPDATA%\CData\Shopify Data Provider")]
			public string CacheLocation
			{
				get
				{
					string value = _CacheLocation;
					return value;
				}
				set
				{
					_CacheLocation = value;
					SetValue("Cache Location", value);
				}
			}

		/// <summary>
		/// Like the other bools, a fresh builder reports false here without writing "cache
		/// metadata" to ConnectionString, because only assigned keywords are stored in the base.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property determines whether or not to cache the table metadata to a file store.")]
		[DisplayName(@"Cache Metadata")]
		[Category("Caching")]
				[DefaultValue(false)]
			public bool CacheMetadata
			{
				get
				{
					bool value = _CacheMetadata;
					return value;
				}
				set
				{
					_CacheMetadata = value;
					SetValue("Cache Metadata", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The name of the provider to be used to cache data.")]
		[DisplayName(@"Cache Provider")]
		[Category("Caching")]
				[DefaultValue(@"")]
			public string CacheProvider
			{
				get
				{
					string value = _CacheProvider;
					return value;
				}
				set
				{
					_CacheProvider = value;
					SetValue("Cache Provider", value);
				}
			}

		/// <summary>
		/// Assigning null through the indexer gives 0 here, because Convert.ToInt32(null) returns
		/// 0, not the default 600. Only Clear, or Remove with the spaced name, restores 600.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
		[DisplayName(@"Cache Tolerance")]
		[Category("Caching")]
				[DefaultValue(600)]
			public int CacheTolerance
			{
				get
				{
					int value = _CacheTolerance;
					return value;
				}
				set
				{
					_CacheTolerance = value;
					SetValue("Cache Tolerance", value);
				}
			}

		/// <summary>
		/// Stored verbatim; the URL is not parsed or compared with anything in this class.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
		[DisplayName(@"Callback URL")]
		[Category("OAuth")]
				[DefaultValue(@"")]
			public string CallbackURL
			{
				get
				{
					string value = _CallbackURL;
					return value;
				}
				set
				{
					_CallbackURL = value;
					SetValue("Callback URL", value);
				}
			}

		/// <summary>
		/// Its default 0 is set in three places that must agree: this attribute, Clear and Remove.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
		[DisplayName(@"Connection Life Time")]
		[Category("")]
				[DefaultValue(0)]
			public int ConnectionLifeTime
			{
				get
				{
					int value = _ConnectionLifeTime;
					return value;
				}
				set
				{
					_ConnectionLifeTime = value;
					SetValue("Connection Life Time", value);
				}
			}

		/// <summary>
		/// PasswordPropertyText affects only how a property grid displays the value; storage,
		/// TryGetValue and the ConnectionString getter treat it like any other string.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("A password used to authenticate to a proxy-based firewall.")]
		[PasswordPropertyText(true)]
		[DisplayName(@"Firewall Password")]
		[Category("Firewall")]
				[DefaultValue(@"")]
			public string FirewallPassword
			{
				get
				{
					string value = _FirewallPassword;
					return value;
				}
				set
				{
					_FirewallPassword = value;
					SetValue("Firewall Password", value);
				}
			}

		/// <summary>
		/// An int property: text reaching TrySetValue must parse as a whole number, e.g. "1080"
		/// becomes 1080, while "80a" throws FormatException.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The TCP port for a proxy-based firewall.")]
		[DisplayName(@"Firewall Port")]
		[Category("Firewall")]
				[DefaultValue(0)]
			public int FirewallPort
			{
				get
				{
					int value = _FirewallPort;
					return value;
				}
				set
				{
					_FirewallPort = value;
					SetValue("Firewall Port", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The name or IP address of a proxy-based firewall.")]
		[DisplayName(@"Firewall Server")]
		[Category("Firewall")]
				[DefaultValue(@"")]
			public string FirewallServer
			{
				get
				{
					string value = _FirewallServer;
					return value;
				}
				set
				{
					_FirewallServer = value;
					SetValue("Firewall Server", value);
				}
			}

		/// <summary>
		/// The default "NONE" must match the Clear and Remove assignments. As with the other
		/// candidate lists, the setter accepts values outside "NONE,TUNNEL,SOCKS4,SOCKS5".
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The protocol used by a proxy-based firewall.")]
		[DisplayName(@"Firewall Type")]
		[TypeConverter(typeof(ShopifyConnectionStringBuilderConverter))]
		[CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
		[Category("Firewall")]
						[DefaultValue(@"NONE")]
			public string FirewallType
			{
				get
				{
					string value = _FirewallType;
					return value;
				}
				set
				{
					_FirewallType = value;
					SetValue("Firewall Type", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The user name to use to authenticate with a proxy-based firewall.")]
		[DisplayName(@"Firewall User")]
		[Category("Firewall")]
				[DefaultValue(@"")]
			public string FirewallUser
			{
				get
				{
					string value = _FirewallUser;
					return value;
				}
				set
				{
					_FirewallUser = value;
					SetValue("Firewall User", value);
				}
			}

		/// <summary>
		/// A bool property: Convert.ToBoolean accepts "true" or "FALSE" text in any casing but
		/// throws on "1" or "on".
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Set whether to include custom fields in the query to the Products table. When off, performance will increase, but you can not get and change Products custom fields.")]
		[DisplayName(@"Include Custom Fields")]
		[Category("")]
				[DefaultValue(false)]
			public bool IncludeCustomFields
			{
				get
				{
					bool value = _IncludeCustomFields;
					return value;
				}
				set
				{
					_IncludeCustomFields = value;
					SetValue("Include Custom Fields", value);
				}
			}

		/// <summary>
		/// The candidate list is not enforced here either; "off" and "OFF" are both stored as
		/// written, and any comparison against them happens in whatever code reads the property.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
		[DisplayName(@"Initiate OAuth")]
		[TypeConverter(typeof(ShopifyConnectionStringBuilderConverter))]
		[CandidateValue("OFF,GETANDREFRESH,REFRESH")]
		[Category("OAuth")]
						[DefaultValue(@"OFF")]
			public string InitiateOAuth
			{
				get
				{
					string value = _InitiateOAuth;
					return value;
				}
				set
				{
					_InitiateOAuth = value;
					SetValue("Initiate OAuth", value);
				}
			}

		/// <summary>
		/// "Location" is one word in both spellings, so ContainsKey compares the same text twice.
		/// The default path again keeps the literal %APPDATA% token.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
		[DisplayName(@"Location")]
		[Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Schema")]
						[DefaultValue(@"%APPDATA%\CData\Shopify Data Provider\Schema")]
			public string Location
			{
				get
				{
					string value = _Location;
					return value;
				}
				set
				{
					_Location = value;
					SetValue("Location", value);
				}
			}

		/// <summary>
		/// Logfile is one word, so "Log File" with a space collapses to "logfile" and works with
		/// the indexer. ContainsKey and Remove, however, compare without removing spaces and do not
		/// recognize "Log File".
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("A filepath which designates the name and location of the log file.")]
		[DisplayName(@"Logfile")]
		[Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Logging")]
				[DefaultValue(@"")]
			public string Logfile
			{
				get
				{
					string value = _Logfile;
					return value;
				}
				set
				{
					_Logfile = value;
					SetValue("Logfile", value);
				}
			}

		/// <summary>
		/// A plain string; whatever module list it holds is stored as one unparsed value.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Core modules to be included in the log file.")]
		[DisplayName(@"Log Modules")]
		[Category("Logging")]
				[DefaultValue(@"")]
			public string LogModules
			{
				get
				{
					string value = _LogModules;
					return value;
				}
				set
				{
					_LogModules = value;
					SetValue("Log Modules", value);
				}
			}

		/// <summary>
		/// An int that defaults to -1; a value such as "5" converts to 5 through Convert.ToInt32 in
		/// TrySetValue.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("A string specifying the maximum file count of log files.")]
		[DisplayName(@"Max Log File Count")]
		[Category("Logging")]
				[DefaultValue(-1)]
			public int MaxLogFileCount
			{
				get
				{
					int value = _MaxLogFileCount;
					return value;
				}
				set
				{
					_MaxLogFileCount = value;
					SetValue("Max Log File Count", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
		[DisplayName(@"Max Log File Size")]
		[Category("Logging")]
				[DefaultValue(@"100MB")]
			public string MaxLogFileSize
			{
				get
				{
					string value = _MaxLogFileSize;
					return value;
				}
				set
				{
					_MaxLogFileSize = value;
					SetValue("Max Log File Size", value);
				}
			}

		/// <summary>
		/// Unlike BulkPageSize, this keyword is typed as a string, so "50" stays text and a
		/// non-numeric value is not rejected by this class.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Specifies how many points a call will cost.")]
		[DisplayName(@"Max Points Per Call")]
		[Category("")]
				[DefaultValue(@"50")]
			public string MaxPointsPerCall
			{
				get
				{
					string value = _MaxPointsPerCall;
					return value;
				}
				set
				{
					_MaxPointsPerCall = value;
					SetValue("Max Points Per Call", value);
				}
			}

		/// <summary>
		/// An int defaulting to -1; a double such as 2.5 passed through the indexer is rounded by
		/// Convert.ToInt32 to the even neighbor, giving 2.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
		[DisplayName(@"Max Rows")]
		[Category("")]
				[DefaultValue(-1)]
			public int MaxRows
			{
				get
				{
					int value = _MaxRows;
					return value;
				}
				set
				{
					_MaxRows = value;
					SetValue("Max Rows", value);
				}
			}

		/// <summary>
		/// Stored under "OAuth Access Token" and resolved as "oauthaccesstoken", so it never
		/// collides with AccessToken ("accesstoken") even after whitespace is removed.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The access token for connecting using OAuth.")]
		[DisplayName(@"OAuth Access Token")]
		[Category("OAuth")]
		[MyBrowsable]
				[DefaultValue(@"")]
			public string OAuthAccessToken
			{
				get
				{
					string value = _OAuthAccessToken;
					return value;
				}
				set
				{
					_OAuthAccessToken = value;
					SetValue("OAuth Access Token", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The client Id assigned when you register your application with an OAuth authorization server.")]
		[DisplayName(@"OAuth Client Id")]
		[Category("OAuth")]
				[DefaultValue(@"")]
			public string OAuthClientId
			{
				get
				{
					string value = _OAuthClientId;
					return value;
				}
				set
				{
					_OAuthClientId = value;
					SetValue("OAuth Client Id", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The client secret assigned when you register your application with an OAuth authorization server.")]
		[DisplayName(@"OAuth Client Secret")]
		[Category("OAuth")]
				[DefaultValue(@"")]
			public string OAuthClientSecret
			{
				get
				{
					string value = _OAuthClientSecret;
					return value;
				}
				set
				{
					_OAuthClientSecret = value;
					SetValue("OAuth Client Secret", value);
				}
			}

		/// <summary>
		/// Text only; "3600" and "one hour" are both accepted because TrySetValue uses
		/// Convert.ToString for this keyword.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The lifetime in seconds of the OAuth AccessToken.")]
		[DisplayName(@"OAuth Expires In")]
		[Category("OAuth")]
				[DefaultValue(@"")]
			public string OAuthExpiresIn
			{
				get
				{
					string value = _OAuthExpiresIn;
					return value;
				}
				set
				{
					_OAuthExpiresIn = value;
					SetValue("OAuth Expires In", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
		[DisplayName(@"OAuth Settings Location")]
		[Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("OAuth")]
						[DefaultValue(@"%APPDATA%\CData\Shopify Data Provider\OAuthSettings.txt")]
			public string OAuthSettingsLocation
			{
				get
				{
					string value = _OAuthSettingsLocation;
					return value;
				}
				set
				{
					_OAuthSettingsLocation = value;
					SetValue("OAuth Settings Location", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
		[DisplayName(@"OAuth Token Timestamp")]
		[Category("OAuth")]
				[DefaultValue(@"")]
			public string OAuthTokenTimestamp
			{
				get
				{
					string value = _OAuthTokenTimestamp;
					return value;
				}
				set
				{
					_OAuthTokenTimestamp = value;
					SetValue("OAuth Token Timestamp", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The verifier code returned from the OAuth authorization URL.")]
		[DisplayName(@"OAuth Verifier")]
		[Category("OAuth")]
				[DefaultValue(@"")]
			public string OAuthVerifier
			{
				get
				{
					string value = _OAuthVerifier;
					return value;
				}
				set
				{
					_OAuthVerifier = value;
					SetValue("OAuth Verifier", value);
				}
			}

		/// <summary>
		/// A bool defaulting to false; setting it through the indexer with null gives false,
		/// because Convert.ToBoolean(null) returns false.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Use offline mode to get the data from the cache instead of the live source.")]
		[DisplayName(@"Offline")]
		[Category("Caching")]
				[DefaultValue(false)]
			public bool Offline
			{
				get
				{
					bool value = _Offline;
					return value;
				}
				set
				{
					_Offline = value;
					SetValue("Offline", value);
				}
			}

		/// <summary>
		/// Everything assigned here is kept as one string; this class does not split it into
		/// keywords or check its contents.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("These hidden properties are used only in specific use cases.")]
		[DisplayName(@"Other")]
		[Category("")]
				[DefaultValue(@"")]
			public string Other
			{
				get
				{
					string value = _Other;
					return value;
				}
				set
				{
					_Other = value;
					SetValue("Other", value);
				}
			}

		/// <summary>
		/// Each pool setting is stored on its own; this class does not relate PoolMinSize to
		/// PoolMaxSize or check any value against another.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The allowed idle time for a connection before it is closed.")]
		[DisplayName(@"Pool Idle Timeout")]
		[Category("")]
				[DefaultValue(60)]
			public int PoolIdleTimeout
			{
				get
				{
					int value = _PoolIdleTimeout;
					return value;
				}
				set
				{
					_PoolIdleTimeout = value;
					SetValue("Pool Idle Timeout", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The maximum connections in the pool.")]
		[DisplayName(@"Pool Max Size")]
		[Category("")]
				[DefaultValue(100)]
			public int PoolMaxSize
			{
				get
				{
					int value = _PoolMaxSize;
					return value;
				}
				set
				{
					_PoolMaxSize = value;
					SetValue("Pool Max Size", value);
				}
			}

		/// <summary>
		/// Defaults to 1, the only pool setting whose default is not 60 or 100; Clear and Remove
		/// repeat that 1.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The minimum number of connections in the pool.")]
		[DisplayName(@"Pool Min Size")]
		[Category("")]
				[DefaultValue(1)]
			public int PoolMinSize
			{
				get
				{
					int value = _PoolMinSize;
					return value;
				}
				set
				{
					_PoolMinSize = value;
					SetValue("Pool Min Size", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The max seconds to wait for an available connection.")]
		[DisplayName(@"Pool Wait Time")]
		[Category("")]
				[DefaultValue(60)]
			public int PoolWaitTime
			{
				get
				{
					int value = _PoolWaitTime;
					return value;
				}
				set
				{
					_PoolWaitTime = value;
					SetValue("Pool Wait Time", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
		[DisplayName(@"Proxy Auth Scheme")]
		[TypeConverter(typeof(ShopifyConnectionStringBuilderConverter))]
		[CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
		[Category("Proxy")]
						[DefaultValue(@"BASIC")]
			public string ProxyAuthScheme
			{
				get
				{
					string value = _ProxyAuthScheme;
					return value;
				}
				set
				{
					_ProxyAuthScheme = value;
					SetValue("Proxy Auth Scheme", value);
				}
			}

		/// <summary>
		/// The only bool whose default is true, so Clear and Remove set it to true. A fresh builder
		/// reports True here even though "proxy auto detect" is absent from ConnectionString.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
		[DisplayName(@"Proxy Auto Detect")]
		[Category("Proxy")]
				[DefaultValue(true)]
			public bool ProxyAutoDetect
			{
				get
				{
					bool value = _ProxyAutoDetect;
					return value;
				}
				set
				{
					_ProxyAutoDetect = value;
					SetValue("Proxy Auto Detect", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
		[DisplayName(@"Proxy Exceptions")]
		[Category("Proxy")]
				[DefaultValue(@"")]
			public string ProxyExceptions
			{
				get
				{
					string value = _ProxyExceptions;
					return value;
				}
				set
				{
					_ProxyExceptions = value;
					SetValue("Proxy Exceptions", value);
				}
			}

		/// <summary>
		/// Masked only in a property grid; the value is stored and serialized like the other
		/// strings.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("A password to be used to authenticate to the ProxyServer proxy.")]
		[PasswordPropertyText(true)]
		[DisplayName(@"Proxy Password")]
		[Category("Proxy")]
				[DefaultValue(@"")]
			public string ProxyPassword
			{
				get
				{
					string value = _ProxyPassword;
					return value;
				}
				set
				{
					_ProxyPassword = value;
					SetValue("Proxy Password", value);
				}
			}

		/// <summary>
		/// Defaults to 80 in the attribute, Clear and Remove; all three must change together.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The TCP port the ProxyServer proxy is running on.")]
		[DisplayName(@"Proxy Port")]
		[Category("Proxy")]
				[DefaultValue(80)]
			public int ProxyPort
			{
				get
				{
					int value = _ProxyPort;
					return value;
				}
				set
				{
					_ProxyPort = value;
					SetValue("Proxy Port", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
		[DisplayName(@"Proxy Server")]
		[Category("Proxy")]
				[DefaultValue(@"")]
			public string ProxyServer
			{
				get
				{
					string value = _ProxyServer;
					return value;
				}
				set
				{
					_ProxyServer = value;
					SetValue("Proxy Server", value);
				}
			}

		/// <summary>
		/// Candidate values are not enforced by the setter; "auto" in lowercase is stored as given.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The SSL type to use when connecting to the ProxyServer proxy.")]
		[DisplayName(@"Proxy SSL Type")]
		[TypeConverter(typeof(ShopifyConnectionStringBuilderConverter))]
		[CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
		[Category("Proxy")]
						[DefaultValue(@"AUTO")]
			public string ProxySSLType
			{
				get
				{
					string value = _ProxySSLType;
					return value;
				}
				set
				{
					_ProxySSLType = value;
					SetValue("Proxy SSL Type", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("A user name to be used to authenticate to the ProxyServer proxy.")]
		[DisplayName(@"Proxy User")]
		[Category("Proxy")]
				[DefaultValue(@"")]
			public string ProxyUser
			{
				get
				{
					string value = _ProxyUser;
					return value;
				}
				set
				{
					_ProxyUser = value;
					SetValue("Proxy User", value);
				}
			}

		/// <summary>
		/// Kept as a single string with an empty default; its format is not checked here.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
		[DisplayName(@"Pseudo Columns")]
		[Category("")]
				[DefaultValue(@"")]
			public string PseudoColumns
			{
				get
				{
					string value = _PseudoColumns;
					return value;
				}
				set
				{
					_PseudoColumns = value;
					SetValue("Pseudo Columns", value);
				}
			}

		/// <summary>
		/// A bool that defaults to false; "True" text from a parsed connection string turns it on
		/// through Convert.ToBoolean.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("You can use this property to enforce read-only access to Shopify from the provider.")]
		[DisplayName(@"Readonly")]
		[Category("")]
				[DefaultValue(false)]
			public bool Readonly
			{
				get
				{
					bool value = _Readonly;
					return value;
				}
				set
				{
					_Readonly = value;
					SetValue("Readonly", value);
				}
			}

		/// <summary>
		/// A plain string with an empty default, stored under "RTK" and resolved as "rtk".
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The runtime key used for licensing.")]
		[DisplayName(@"RTK")]
		[Category("")]
				[DefaultValue(@"")]
			public string RTK
			{
				get
				{
					string value = _RTK;
					return value;
				}
				set
				{
					_RTK = value;
					SetValue("RTK", value);
				}
			}

		/// <summary>
		/// Defaults to "REST"; the setter accepts any text, so "graphql" in lowercase is kept
		/// exactly as written.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Specify the Shopify server version to connect with.")]
		[DisplayName(@"Schema")]
		[TypeConverter(typeof(ShopifyConnectionStringBuilderConverter))]
		[CandidateValue("REST,GRAPHQL")]
		[Category("Schema")]
		[MyBrowsable]
				[DefaultValue(@"REST")]
			public string Schema
			{
				get
				{
					string value = _Schema;
					return value;
				}
				set
				{
					_Schema = value;
					SetValue("Schema", value);
				}
			}

		/// <summary>
		/// ShopURL is the class's DefaultProperty. "Shop URL", "ShopURL" and "shop url" all reach
		/// this property through the indexer.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The full URL of your Shopify shop.")]
		[DisplayName(@"Shop URL")]
		[Category("Authentication")]
		[MyBrowsable]
				[DefaultValue(@"")]
			public string ShopURL
			{
				get
				{
					string value = _ShopURL;
					return value;
				}
				set
				{
					_ShopURL = value;
					SetValue("Shop URL", value);
				}
			}

		/// <summary>
		/// The multiline editor only changes how the value is entered in a grid; line breaks are
		/// stored verbatim in the string.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
		[DisplayName(@"SSL Server Cert")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("SSL")]
				[DefaultValue(@"")]
			public string SSLServerCert
			{
				get
				{
					string value = _SSLServerCert;
					return value;
				}
				set
				{
					_SSLServerCert = value;
					SetValue("SSL Server Cert", value);
				}
			}

		/// <summary>
		/// The comma-separated list is stored as one string and not split here.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
		[DisplayName(@"Tables")]
		[Category("Schema")]
				[DefaultValue(@"")]
			public string Tables
			{
				get
				{
					string value = _Tables;
					return value;
				}
				set
				{
					_Tables = value;
					SetValue("Tables", value);
				}
			}

		/// <summary>
		/// An int defaulting to 60; assigning null through the indexer sets 0, not 60.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
		[DisplayName(@"Timeout")]
		[Category("")]
				[DefaultValue(60)]
			public int Timeout
			{
				get
				{
					int value = _Timeout;
					return value;
				}
				set
				{
					_Timeout = value;
					SetValue("Timeout", value);
				}
			}

		/// <summary>
		/// Stored independently of Schema and BulkPageSize; no combination of them is checked here.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Specifies whether to use Shopify Bulk Operations for GraphQL schema.")]
		[DisplayName(@"Use Bulk API")]
		[Category("")]
				[DefaultValue(false)]
			public bool UseBulkAPI
			{
				get
				{
					bool value = _UseBulkAPI;
					return value;
				}
				set
				{
					_UseBulkAPI = value;
					SetValue("Use Bulk API", value);
				}
			}

		/// <summary>
		/// Defaults to false like the pool settings' switch; the pool numbers above are kept
		/// whether or not this is on.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property enables connection pooling.")]
		[DisplayName(@"Use Connection Pooling")]
		[Category("")]
				[DefaultValue(false)]
			public bool UseConnectionPooling
			{
				get
				{
					bool value = _UseConnectionPooling;
					return value;
				}
				set
				{
					_UseConnectionPooling = value;
					SetValue("Use Connection Pooling", value);
				}
			}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The verbosity level that determines the amount of detail included in the log file.")]
		[DisplayName(@"Verbosity")]
		[Category("Logging")]
				[DefaultValue(@"1")]
			public string Verbosity
			{
				get
				{
					string value = _Verbosity;
					return value;
				}
				set
				{
					_Verbosity = value;
					SetValue("Verbosity", value);
				}
			}

		/// <summary>
		/// The comma-separated list is stored as one string with an empty default.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
		[DisplayName(@"Views")]
		[Category("Schema")]
				[DefaultValue(@"")]
			public string Views
			{
				get
				{
					string value = _Views;
					return value;
				}
				set
				{
					_Views = value;
					SetValue("Views", value);
				}
			}

		/// <summary>
		/// Overrides the base indexer so every key goes through TryGetValue or TrySetValue. Reads
		/// return typed boxed values: builder["bulkpagesize"] yields the int 1000, not the string
		/// "1000".
		/// </summary>
		public override object this[string key]
		{
			get
			{
				object value = null;
				if (TryGetValue(key, out value))
				{
					return value;
				}
				// Unknown keywords throw instead of returning null, unlike a plain dictionary
				// lookup.
				throw InvalidKeyword(key);
			}
			set
			{
				// Conversion errors such as FormatException come straight from TrySetValue; only a
				// false result, meaning an unrecognized key, becomes an ArgumentException.
				if (!TrySetValue(key, value))
				{
					throw InvalidKeyword(key);
				}
			}
		}

	/// <summary>
	/// Resets the builder to a fresh state. It also runs from the constructor and, through the base
	/// ConnectionString setter, before each new string is applied.
	/// </summary>
	public override void Clear()
	{
		     // Emptying the base dictionary first means ShouldSerialize reports nothing, so
		     // ConnectionString output is empty apart from undocumented values until a property is
		     // set again.
		     base.Clear();
		     // Each default here must match the property's DefaultValue attribute and the matching
		     // branch in Remove.
		     _AccessToken=@"";
		     _AuthScheme=@"OAuth";
		     _AutoCache=false;
		     _BrowsableSchemas=@"";
		     _BulkPageSize=1000;
		     _CacheConnection=@"";
		     _CacheLocation=@"%APPDATA%\CData\Shopify Data Provider";
		     _CacheMetadata=false;
		     _CacheProvider=@"";
		     _CacheTolerance=600;
		     _CallbackURL=@"";
		     _ConnectionLifeTime=0;
		     _FirewallPassword=@"";
		     _FirewallPort=0;
		     _FirewallServer=@"";
		     _FirewallType=@"NONE";
		     _FirewallUser=@"";
		     _IncludeCustomFields=false;
		     _InitiateOAuth=@"OFF";
		     _Location=@"%APPDATA%\CData\Shopify Data Provider\Schema";
		     _Logfile=@"";
		     _LogModules=@"";
		     _MaxLogFileCount=-1;
		     _MaxLogFileSize=@"100MB";
		     _MaxPointsPerCall=@"50";
		     _MaxRows=-1;
		     _OAuthAccessToken=@"";
		     _OAuthClientId=@"";
		     _OAuthClientSecret=@"";
		     _OAuthExpiresIn=@"";
		     _OAuthSettingsLocation=@"%APPDATA%\CData\Shopify Data Provider\OAuthSettings.txt";
		     _OAuthTokenTimestamp=@"";
		     _OAuthVerifier=@"";
		     _Offline=false;
		     _Other=@"";
		     _PoolIdleTimeout=60;
		     _PoolMaxSize=100;
		     _PoolMinSize=1;
		     _PoolWaitTime=60;
		     _ProxyAuthScheme=@"BASIC";
		     _ProxyAutoDetect=true;
		     _ProxyExceptions=@"";
		     _ProxyPassword=@"";
		     _ProxyPort=80;
		     _ProxyServer=@"";
		     _ProxySSLType=@"AUTO";
		     _ProxyUser=@"";
		     _PseudoColumns=@"";
		     _Readonly=false;
		     _RTK=@"";
		     _Schema=@"REST";
		     _ShopURL=@"";
		     _SSLServerCert=@"";
		     _Tables=@"";
		     _Timeout=60;
		     _UseBulkAPI=false;
		     _UseConnectionPooling=false;
		     _Verbosity=@"1";
		     _Views=@"";
	// Dropping the dictionary instead of clearing it is enough, because UndocumentedProperties
	// creates a new empty one on its next access.
	_undocumentedProperties = null;
	}

		/// <summary>
		/// Unlike the base Keys, which lists stored entries, this returns every documented keyword
		/// whether set or not. Its order is the order the ConnectionString getter writes keywords
		/// in, and undocumented keywords never appear here.
		/// </summary>
		public override ICollection Keys
		{
			get
			{
				// Built on first use only; the list is identical for every instance and never
				// changes afterward.
				if (_validKeyWords == null)
				{
					var keywords = new List<string>();
					// These spaced names are the same strings the property setters pass to
					// SetValue, which is what lets ShouldSerialize find the stored entries.
					keywords.Add(@"Access Token");
					keywords.Add(@"Auth Scheme");
					keywords.Add(@"Auto Cache");
					keywords.Add(@"Browsable Schemas");
					keywords.Add(@"Bulk Page Size");
					keywords.Add(@"Cache Connection");
					keywords.Add(@"Cache Location");
					keywords.Add(@"Cache Metadata");
					keywords.Add(@"Cache Provider");
					keywords.Add(@"Cache Tolerance");
					keywords.Add(@"Callback URL");
					keywords.Add(@"Connection Life Time");
					keywords.Add(@"Firewall Password");
					keywords.Add(@"Firewall Port");
					keywords.Add(@"Firewall Server");
					keywords.Add(@"Firewall Type");
					keywords.Add(@"Firewall User");
					keywords.Add(@"Include Custom Fields");
					keywords.Add(@"Initiate OAuth");
					keywords.Add(@"Location");
					keywords.Add(@"Logfile");
					keywords.Add(@"Log Modules");
					keywords.Add(@"Max Log File Count");
					keywords.Add(@"Max Log File Size");
					keywords.Add(@"Max Points Per Call");
					keywords.Add(@"Max Rows");
					keywords.Add(@"OAuth Access Token");
					keywords.Add(@"OAuth Client Id");
					keywords.Add(@"OAuth Client Secret");
					keywords.Add(@"OAuth Expires In");
					keywords.Add(@"OAuth Settings Location");
					keywords.Add(@"OAuth Token Timestamp");
					keywords.Add(@"OAuth Verifier");
					keywords.Add(@"Offline");
					keywords.Add(@"Other");
					keywords.Add(@"Pool Idle Timeout");
					keywords.Add(@"Pool Max Size");
					keywords.Add(@"Pool Min Size");
					keywords.Add(@"Pool Wait Time");
					keywords.Add(@"Proxy Auth Scheme");
					keywords.Add(@"Proxy Auto Detect");
					keywords.Add(@"Proxy Exceptions");
					keywords.Add(@"Proxy Password");
					keywords.Add(@"Proxy Port");
					keywords.Add(@"Proxy Server");
					keywords.Add(@"Proxy SSL Type");
					keywords.Add(@"Proxy User");
					keywords.Add(@"Pseudo Columns");
					keywords.Add(@"Readonly");
					keywords.Add(@"RTK");
					keywords.Add(@"Schema");
					keywords.Add(@"Shop URL");
					keywords.Add(@"SSL Server Cert");
					keywords.Add(@"Tables");
					keywords.Add(@"Timeout");
					keywords.Add(@"Use Bulk API");
					keywords.Add(@"Use Connection Pooling");
					keywords.Add(@"Verbosity");
					keywords.Add(@"Views");
					// The read-only wrapper over an array copy stops callers from changing the
					// cached list.
					_validKeyWords = new ReadOnlyCollection<string>(keywords.ToArray());
				}
				return _validKeyWords;
			}
		}

		/// <summary>
		/// Only spaced display names match, compared ignoring case: Remove("shop url") resets
		/// ShopURL to "", while Remove("ShopURL") returns false. The field is reset only when the
		/// base actually held the keyword.
		/// </summary>
		public override bool Remove(string key)
		{
			// The && short-circuits, so base.Remove runs only for the matching name. If the base
			// held nothing, the chain continues, no later name matches, and the method returns
			// false.
			if (_comparer.Compare(key, @"Access Token") == 0 && base.Remove(key))
			{
				_AccessToken = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Auth Scheme") == 0 && base.Remove(key))
			{
				_AuthScheme = @"OAuth";
				return true;
			}
			else if (_comparer.Compare(key, @"Auto Cache") == 0 && base.Remove(key))
			{
				_AutoCache = false;
				return true;
			}
			else if (_comparer.Compare(key, @"Browsable Schemas") == 0 && base.Remove(key))
			{
				_BrowsableSchemas = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Bulk Page Size") == 0 && base.Remove(key))
			{
				_BulkPageSize = 1000;
				return true;
			}
			else if (_comparer.Compare(key, @"Cache Connection") == 0 && base.Remove(key))
			{
				_CacheConnection = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Cache Location") == 0 && base.Remove(key))
			{
				_CacheLocation = @"%APPDATA%\CData\Shopify Data Provider";
				return true;
			}
			else if (_comparer.Compare(key, @"Cache Metadata") == 0 && base.Remove(key))
			{
				_CacheMetadata = false;
				return true;
			}
			else if (_comparer.Compare(key, @"Cache Provider") == 0 && base.Remove(key))
			{
				_CacheProvider = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Cache Tolerance") == 0 && base.Remove(key))
			{
				_CacheTolerance = 600;
				return true;
			}
			else if (_comparer.Compare(key, @"Callback URL") == 0 && base.Remove(key))
			{
				_CallbackURL = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Connection Life Time") == 0 && base.Remove(key))
			{
				_ConnectionLifeTime = 0;
				return true;
			}
			else if (_comparer.Compare(key, @"Firewall Password") == 0 && base.Remove(key))
			{
				_FirewallPassword = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Firewall Port") == 0 && base.Remove(key))
			{
				_FirewallPort = 0;
				return true;
			}
			else if (_comparer.Compare(key, @"Firewall Server") == 0 && base.Remove(key))
			{
				_FirewallServer = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Firewall Type") == 0 && base.Remove(key))
			{
				_FirewallType = @"NONE";
				return true;
			}
			else if (_comparer.Compare(key, @"Firewall User") == 0 && base.Remove(key))
			{
				_FirewallUser = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Include Custom Fields") == 0 && base.Remove(key))
			{
				_IncludeCustomFields = false;
				return true;
			}
			else if (_comparer.Compare(key, @"Initiate OAuth") == 0 && base.Remove(key))
			{
				_InitiateOAuth = @"OFF";
				return true;
			}
			else if (_comparer.Compare(key, @"Location") == 0 && base.Remove(key))
			{
				_Location = @"%APPDATA%\CData\Shopify Data Provider\Schema";
				return true;
			}
			else if (_comparer.Compare(key, @"Logfile") == 0 && base.Remove(key))
			{
				_Logfile = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Log Modules") == 0 && base.Remove(key))
			{
				_LogModules = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Max Log File Count") == 0 && base.Remove(key))
			{
				_MaxLogFileCount = -1;
				return true;
			}
			else if (_comparer.Compare(key, @"Max Log File Size") == 0 && base.Remove(key))
			{
				_MaxLogFileSize = @"100MB";
				return true;
			}
			else if (_comparer.Compare(key, @"Max Points Per Call") == 0 && base.Remove(key))
			{
				_MaxPointsPerCall = @"50";
				return true;
			}
			else if (_comparer.Compare(key, @"Max Rows") == 0 && base.Remove(key))
			{
				_MaxRows = -1;
				return true;
			}
			else if (_comparer.Compare(key, @"OAuth Access Token") == 0 && base.Remove(key))
			{
				_OAuthAccessToken = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"OAuth Client Id") == 0 && base.Remove(key))
			{
				_OAuthClientId = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"OAuth Client Secret") == 0 && base.Remove(key))
			{
				_OAuthClientSecret = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"OAuth Expires In") == 0 && base.Remove(key))
			{
				_OAuthExpiresIn = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"OAuth Settings Location") == 0 && base.Remove(key))
			{
				_OAuthSettingsLocation = @"%APPDATA%\CData\Shopify Data Provider\OAuthSettings.txt";
				return true;
			}
			else if (_comparer.Compare(key, @"OAuth Token Timestamp") == 0 && base.Remove(key))
			{
				_OAuthTokenTimestamp = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"OAuth Verifier") == 0 && base.Remove(key))
			{
				_OAuthVerifier = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Offline") == 0 && base.Remove(key))
			{
				_Offline = false;
				return true;
			}
			else if (_comparer.Compare(key, @"Other") == 0 && base.Remove(key))
			{
				_Other = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Pool Idle Timeout") == 0 && base.Remove(key))
			{
				_PoolIdleTimeout = 60;
				return true;
			}
			else if (_comparer.Compare(key, @"Pool Max Size") == 0 && base.Remove(key))
			{
				_PoolMaxSize = 100;
				return true;
			}
			else if (_comparer.Compare(key, @"Pool Min Size") == 0 && base.Remove(key))
			{
				_PoolMinSize = 1;
				return true;
			}
			else if (_comparer.Compare(key, @"Pool Wait Time") == 0 && base.Remove(key))
			{
				_PoolWaitTime = 60;
				return true;
			}
			else if (_comparer.Compare(key, @"Proxy Auth Scheme") == 0 && base.Remove(key))
			{
				_ProxyAuthScheme = @"BASIC";
				return true;
			}
			else if (_comparer.Compare(key, @"Proxy Auto Detect") == 0 && base.Remove(key))
			{
				// Restores true, matching Clear; this is the one boolean reset that does not go
				// back to false.
				_ProxyAutoDetect = true;
				return true;
			}
			else if (_comparer.Compare(key, @"Proxy Exceptions") == 0 && base.Remove(key))
			{
				_ProxyExceptions = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Proxy Password") == 0 && base.Remove(key))
			{
				_ProxyPassword = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Proxy Port") == 0 && base.Remove(key))
			{
				_ProxyPort = 80;
				return true;
			}
			else if (_comparer.Compare(key, @"Proxy Server") == 0 && base.Remove(key))
			{
				_ProxyServer = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Proxy SSL Type") == 0 && base.Remove(key))
			{
				_ProxySSLType = @"AUTO";
				return true;
			}
			else if (_comparer.Compare(key, @"Proxy User") == 0 && base.Remove(key))
			{
				_ProxyUser = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Pseudo Columns") == 0 && base.Remove(key))
			{
				_PseudoColumns = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Readonly") == 0 && base.Remove(key))
			{
				_Readonly = false;
				return true;
			}
			else if (_comparer.Compare(key, @"RTK") == 0 && base.Remove(key))
			{
				_RTK = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Schema") == 0 && base.Remove(key))
			{
				_Schema = @"REST";
				return true;
			}
			else if (_comparer.Compare(key, @"Shop URL") == 0 && base.Remove(key))
			{
				_ShopURL = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"SSL Server Cert") == 0 && base.Remove(key))
			{
				_SSLServerCert = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Tables") == 0 && base.Remove(key))
			{
				_Tables = @"";
				return true;
			}
			else if (_comparer.Compare(key, @"Timeout") == 0 && base.Remove(key))
			{
				_Timeout = 60;
				return true;
			}
			else if (_comparer.Compare(key, @"Use Bulk API") == 0 && base.Remove(key))
			{
				_UseBulkAPI = false;
				return true;
			}
			else if (_comparer.Compare(key, @"Use Connection Pooling") == 0 && base.Remove(key))
			{
				_UseConnectionPooling = false;
				return true;
			}
			else if (_comparer.Compare(key, @"Verbosity") == 0 && base.Remove(key))
			{
				_Verbosity = @"1";
				return true;
			}
			else if (_comparer.Compare(key, @"Views") == 0 && base.Remove(key))
			{
				_Views = @"";
				return true;
			}
			else {
				// Reached for unknown names, compact spellings, and keywords that were never
				// stored. Undocumented values in UndocumentedProperties are not removed by this
				// method.
				return false;
			}
		}

		/// <summary>
		/// Answers whether a keyword is known, not whether it is set. Every documented keyword
		/// returns true in its compact or spaced form, even on a fresh builder. Other spellings,
		/// such as "Shop  URL" with two spaces, fall through to the base check.
		/// </summary>
		public override bool ContainsKey(string keyword)
		{
			if (_comparer.Compare(keyword, @"AccessToken") == 0 || _comparer.Compare(keyword, @"Access Token") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"AuthScheme") == 0 || _comparer.Compare(keyword, @"Auth Scheme") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"AutoCache") == 0 || _comparer.Compare(keyword, @"Auto Cache") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"BrowsableSchemas") == 0 || _comparer.Compare(keyword, @"Browsable Schemas") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"BulkPageSize") == 0 || _comparer.Compare(keyword, @"Bulk Page Size") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"CacheConnection") == 0 || _comparer.Compare(keyword, @"Cache Connection") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"CacheLocation") == 0 || _comparer.Compare(keyword, @"Cache Location") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"CacheMetadata") == 0 || _comparer.Compare(keyword, @"Cache Metadata") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"CacheProvider") == 0 || _comparer.Compare(keyword, @"Cache Provider") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"CacheTolerance") == 0 || _comparer.Compare(keyword, @"Cache Tolerance") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"CallbackURL") == 0 || _comparer.Compare(keyword, @"Callback URL") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ConnectionLifeTime") == 0 || _comparer.Compare(keyword, @"Connection Life Time") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"FirewallPassword") == 0 || _comparer.Compare(keyword, @"Firewall Password") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"FirewallPort") == 0 || _comparer.Compare(keyword, @"Firewall Port") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"FirewallServer") == 0 || _comparer.Compare(keyword, @"Firewall Server") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"FirewallType") == 0 || _comparer.Compare(keyword, @"Firewall Type") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"FirewallUser") == 0 || _comparer.Compare(keyword, @"Firewall User") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"IncludeCustomFields") == 0 || _comparer.Compare(keyword, @"Include Custom Fields") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"InitiateOAuth") == 0 || _comparer.Compare(keyword, @"Initiate OAuth") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Location") == 0 || _comparer.Compare(keyword, @"Location") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Logfile") == 0 || _comparer.Compare(keyword, @"Logfile") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"LogModules") == 0 || _comparer.Compare(keyword, @"Log Modules") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"MaxLogFileCount") == 0 || _comparer.Compare(keyword, @"Max Log File Count") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"MaxLogFileSize") == 0 || _comparer.Compare(keyword, @"Max Log File Size") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"MaxPointsPerCall") == 0 || _comparer.Compare(keyword, @"Max Points Per Call") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"MaxRows") == 0 || _comparer.Compare(keyword, @"Max Rows") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"OAuthAccessToken") == 0 || _comparer.Compare(keyword, @"OAuth Access Token") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"OAuthClientId") == 0 || _comparer.Compare(keyword, @"OAuth Client Id") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"OAuthClientSecret") == 0 || _comparer.Compare(keyword, @"OAuth Client Secret") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"OAuthExpiresIn") == 0 || _comparer.Compare(keyword, @"OAuth Expires In") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"OAuthSettingsLocation") == 0 || _comparer.Compare(keyword, @"OAuth Settings Location") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"OAuthTokenTimestamp") == 0 || _comparer.Compare(keyword, @"OAuth Token Timestamp") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"OAuthVerifier") == 0 || _comparer.Compare(keyword, @"OAuth Verifier") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Offline") == 0 || _comparer.Compare(keyword, @"Offline") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Other") == 0 || _comparer.Compare(keyword, @"Other") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"PoolIdleTimeout") == 0 || _comparer.Compare(keyword, @"Pool Idle Timeout") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"PoolMaxSize") == 0 || _comparer.Compare(keyword, @"Pool Max Size") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"PoolMinSize") == 0 || _comparer.Compare(keyword, @"Pool Min Size") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"PoolWaitTime") == 0 || _comparer.Compare(keyword, @"Pool Wait Time") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ProxyAuthScheme") == 0 || _comparer.Compare(keyword, @"Proxy Auth Scheme") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ProxyAutoDetect") == 0 || _comparer.Compare(keyword, @"Proxy Auto Detect") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ProxyExceptions") == 0 || _comparer.Compare(keyword, @"Proxy Exceptions") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ProxyPassword") == 0 || _comparer.Compare(keyword, @"Proxy Password") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ProxyPort") == 0 || _comparer.Compare(keyword, @"Proxy Port") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ProxyServer") == 0 || _comparer.Compare(keyword, @"Proxy Server") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ProxySSLType") == 0 || _comparer.Compare(keyword, @"Proxy SSL Type") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ProxyUser") == 0 || _comparer.Compare(keyword, @"Proxy User") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"PseudoColumns") == 0 || _comparer.Compare(keyword, @"Pseudo Columns") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Readonly") == 0 || _comparer.Compare(keyword, @"Readonly") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"RTK") == 0 || _comparer.Compare(keyword, @"RTK") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Schema") == 0 || _comparer.Compare(keyword, @"Schema") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"ShopURL") == 0 || _comparer.Compare(keyword, @"Shop URL") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"SSLServerCert") == 0 || _comparer.Compare(keyword, @"SSL Server Cert") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Tables") == 0 || _comparer.Compare(keyword, @"Tables") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Timeout") == 0 || _comparer.Compare(keyword, @"Timeout") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"UseBulkAPI") == 0 || _comparer.Compare(keyword, @"Use Bulk API") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"UseConnectionPooling") == 0 || _comparer.Compare(keyword, @"Use Connection Pooling") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Verbosity") == 0 || _comparer.Compare(keyword, @"Verbosity") == 0)
			{
				return true;
			}
			else if (_comparer.Compare(keyword, @"Views") == 0 || _comparer.Compare(keyword, @"Views") == 0)
			{
				return true;
			}
			else {
				// Anything else, including undocumented keywords, is checked only against the base
				// dictionary.
				return base.ContainsKey(keyword);
			}
		}

		/// <summary>
		/// Returns the exception instead of throwing it, so the indexer's throw statements keep the
		/// stack trace at the call site.
		/// </summary>
		private Exception InvalidKeyword(string keyword)
		{
			return new ArgumentException(ShopifyConnector.MessageFormatter.Format("Keyword not supported: '{0}'", new object[] { keyword }));
		}

		/// <summary>
		/// Every property setter funnels through here: Convert.ToString turns true into "True" and
		/// 1000 into "1000". The spaced key is what the base dictionary, and therefore
		/// ShouldSerialize, sees.
		/// </summary>
		private void SetValue(string key, object value) {
			base[key] = (value == null ? null : Convert.ToString(value));
		}

		/// <summary>
		/// Resolves a key to a property value after normalizing it, returning the typed boxed
		/// field. It also serves the ConnectionString getter. A null key throws
		/// ArgumentNullException from Regex.Replace.
		/// </summary>
		public override bool TryGetValue(string key, out object value) {
			// Example: "Cache Tolerance" becomes "cachetolerance", and on a fresh builder the
			// branch below returns the boxed int 600.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// Cleared first so callers get null when the method returns false.
			value = null;
			if (_comparer.Compare(key, "accesstoken") == 0)
			{
				value = AccessToken;
				return true;
			}
			else if (_comparer.Compare(key, "authscheme") == 0)
			{
				value = AuthScheme;
				return true;
			}
			else if (_comparer.Compare(key, "autocache") == 0)
			{
				value = AutoCache;
				return true;
			}
			else if (_comparer.Compare(key, "browsableschemas") == 0)
			{
				value = BrowsableSchemas;
				return true;
			}
			else if (_comparer.Compare(key, "bulkpagesize") == 0)
			{
				value = BulkPageSize;
				return true;
			}
			else if (_comparer.Compare(key, "cacheconnection") == 0)
			{
				value = CacheConnection;
				return true;
			}
			else if (_comparer.Compare(key, "cachelocation") == 0)
			{
				value = CacheLocation;
				return true;
			}
			else if (_comparer.Compare(key, "cachemetadata") == 0)
			{
				value = CacheMetadata;
				return true;
			}
			else if (_comparer.Compare(key, "cacheprovider") == 0)
			{
				value = CacheProvider;
				return true;
			}
			else if (_comparer.Compare(key, "cachetolerance") == 0)
			{
				value = CacheTolerance;
				return true;
			}
			else if (_comparer.Compare(key, "callbackurl") == 0)
			{
				value = CallbackURL;
				return true;
			}
			else if (_comparer.Compare(key, "connectionlifetime") == 0)
			{
				value = ConnectionLifeTime;
				return true;
			}
			else if (_comparer.Compare(key, "firewallpassword") == 0)
			{
				value = FirewallPassword;
				return true;
			}
			else if (_comparer.Compare(key, "firewallport") == 0)
			{
				value = FirewallPort;
				return true;
			}
			else if (_comparer.Compare(key, "firewallserver") == 0)
			{
				value = FirewallServer;
				return true;
			}
			else if (_comparer.Compare(key, "firewalltype") == 0)
			{
				value = FirewallType;
				return true;
			}
			else if (_comparer.Compare(key, "firewalluser") == 0)
			{
				value = FirewallUser;
				return true;
			}
			else if (_comparer.Compare(key, "includecustomfields") == 0)
			{
				value = IncludeCustomFields;
				return true;
			}
			else if (_comparer.Compare(key, "initiateoauth") == 0)
			{
				value = InitiateOAuth;
				return true;
			}
			else if (_comparer.Compare(key, "location") == 0)
			{
				value = Location;
				return true;
			}
			else if (_comparer.Compare(key, "logfile") == 0)
			{
				value = Logfile;
				return true;
			}
			else if (_comparer.Compare(key, "logmodules") == 0)
			{
				value = LogModules;
				return true;
			}
			else if (_comparer.Compare(key, "maxlogfilecount") == 0)
			{
				value = MaxLogFileCount;
				return true;
			}
			else if (_comparer.Compare(key, "maxlogfilesize") == 0)
			{
				value = MaxLogFileSize;
				return true;
			}
			else if (_comparer.Compare(key, "maxpointspercall") == 0)
			{
				value = MaxPointsPerCall;
				return true;
			}
			else if (_comparer.Compare(key, "maxrows") == 0)
			{
				value = MaxRows;
				return true;
			}
			else if (_comparer.Compare(key, "oauthaccesstoken") == 0)
			{
				value = OAuthAccessToken;
				return true;
			}
			else if (_comparer.Compare(key, "oauthclientid") == 0)
			{
				value = OAuthClientId;
				return true;
			}
			else if (_comparer.Compare(key, "oauthclientsecret") == 0)
			{
				value = OAuthClientSecret;
				return true;
			}
			else if (_comparer.Compare(key, "oauthexpiresin") == 0)
			{
				value = OAuthExpiresIn;
				return true;
			}
			else if (_comparer.Compare(key, "oauthsettingslocation") == 0)
			{
				value = OAuthSettingsLocation;
				return true;
			}
			else if (_comparer.Compare(key, "oauthtokentimestamp") == 0)
			{
				value = OAuthTokenTimestamp;
				return true;
			}
			else if (_comparer.Compare(key, "oauthverifier") == 0)
			{
				value = OAuthVerifier;
				return true;
			}
			else if (_comparer.Compare(key, "offline") == 0)
			{
				value = Offline;
				return true;
			}
			else if (_comparer.Compare(key, "other") == 0)
			{
				value = Other;
				return true;
			}
			else if (_comparer.Compare(key, "poolidletimeout") == 0)
			{
				value = PoolIdleTimeout;
				return true;
			}
			else if (_comparer.Compare(key, "poolmaxsize") == 0)
			{
				value = PoolMaxSize;
				return true;
			}
			else if (_comparer.Compare(key, "poolminsize") == 0)
			{
				value = PoolMinSize;
				return true;
			}
			else if (_comparer.Compare(key, "poolwaittime") == 0)
			{
				value = PoolWaitTime;
				return true;
			}
			else if (_comparer.Compare(key, "proxyauthscheme") == 0)
			{
				value = ProxyAuthScheme;
				return true;
			}
			else if (_comparer.Compare(key, "proxyautodetect") == 0)
			{
				value = ProxyAutoDetect;
				return true;
			}
			else if (_comparer.Compare(key, "proxyexceptions") == 0)
			{
				value = ProxyExceptions;
				return true;
			}
			else if (_comparer.Compare(key, "proxypassword") == 0)
			{
				value = ProxyPassword;
				return true;
			}
			else if (_comparer.Compare(key, "proxyport") == 0)
			{
				value = ProxyPort;
				return true;
			}
			else if (_comparer.Compare(key, "proxyserver") == 0)
			{
				value = ProxyServer;
				return true;
			}
			else if (_comparer.Compare(key, "proxyssltype") == 0)
			{
				value = ProxySSLType;
				return true;
			}
			else if (_comparer.Compare(key, "proxyuser") == 0)
			{
				value = ProxyUser;
				return true;
			}
			else if (_comparer.Compare(key, "pseudocolumns") == 0)
			{
				value = PseudoColumns;
				return true;
			}
			else if (_comparer.Compare(key, "readonly") == 0)
			{
				value = Readonly;
				return true;
			}
			else if (_comparer.Compare(key, "rtk") == 0)
			{
				value = RTK;
				return true;
			}
			else if (_comparer.Compare(key, "schema") == 0)
			{
				value = Schema;
				return true;
			}
			else if (_comparer.Compare(key, "shopurl") == 0)
			{
				value = ShopURL;
				return true;
			}
			else if (_comparer.Compare(key, "sslservercert") == 0)
			{
				value = SSLServerCert;
				return true;
			}
			else if (_comparer.Compare(key, "tables") == 0)
			{
				value = Tables;
				return true;
			}
			else if (_comparer.Compare(key, "timeout") == 0)
			{
				value = Timeout;
				return true;
			}
			else if (_comparer.Compare(key, "usebulkapi") == 0)
			{
				value = UseBulkAPI;
				return true;
			}
			else if (_comparer.Compare(key, "useconnectionpooling") == 0)
			{
				value = UseConnectionPooling;
				return true;
			}
			else if (_comparer.Compare(key, "verbosity") == 0)
			{
				value = Verbosity;
				return true;
			}
			else if (_comparer.Compare(key, "views") == 0)
			{
				value = Views;
				return true;
			}
			else if (ProviderUndocumentedPropertyList.Contains(key))
			{
				// Listed undocumented keywords count as known even when never set: "Batch Size"
				// normalizes to "batchsize" and returns true with a null value.
				value = UndocumentedProperties.ContainsKey(key) ? UndocumentedProperties[key] : null;
				return true;
			}
			else if (key.StartsWith("_persist_"))
			{
				// Any key starting with "_persist_" after normalization also reports true, with a
				// value only if the dictionary holds one. TrySetValue has no matching branch, so
				// the indexer setter rejects such keys.
				if (UndocumentedProperties.ContainsKey(key))
					value = UndocumentedProperties[key];
				return true;
			}
			// Unrecognized keys end here; the indexer turns this false into an ArgumentException.
			return false;
		}

		/// <summary>
		/// Values for undocumented keywords, keyed by compact lowercase names. The default ordinal,
		/// case-sensitive comparer works because every key is normalized before it is stored or
		/// looked up.
		/// </summary>
		Dictionary<string, string> _undocumentedProperties;
		internal Dictionary<string, string> UndocumentedProperties
		{
			// Created on first access, so callers never see null, and setting the field to null in
			// Clear costs nothing until the next use.
			get{ return _undocumentedProperties ?? (_undocumentedProperties = new Dictionary<string, string>()); }
		}

			List<string> _providerUndocumentedPropertyList;
			/// <summary>
			/// Per-instance cache of the fixed list. List.Contains compares ordinally and
			/// case-sensitively, so entries must stay lowercase and free of spaces to match
			/// normalized keys.
			/// </summary>
			List<string> ProviderUndocumentedPropertyList
			{
				get
				{
					return _providerUndocumentedPropertyList ?? (_providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList());
				}
			}

			/// <summary>
			/// Returns a new list on every call. Any keyword listed here is accepted by the
			/// indexer, stored as text, and emitted by the ConnectionString getter once set.
			/// </summary>
			private static List<string> GetDefaultUndocumentedPropertyList() {
				return new List<string>(new[]{@"allowloadlocalinfile",@"allowlocalinfile",@"allownormalizebitasbool",@"allowreadonlycolumnsinupdate","batchsize",@"booleanasbit",@"booleancolumnsize",@"cachecommandtimeout",@"cachedriver",@"cacheoptions",@"cacheschema",@"cachestatusconnection",@"cachestatusprovider",@"cachetransactionsize",@"charset",@"checkpromptmode",@"class",@"clientculture",@"connectonopen","connecttimeout",@"contentbidiformatstr",@"convertdatetimetogmt",@"culture",@"customizedlog",@"database",@"datestringformat",@"datetimestringformat","dbtable",@"defaultcolumnsize",@"defaultdecimalprecision",@"defaultdecimalscale",@"defaultdomain",@"defaultlongvarcharcolumnsize",@"defaulttimestampscale",@"directquerylimit",@"disabletelemetry",@"driver",@"emptydatevalue",@"enabledscripttypes",@"enableforeignkeydetection",@"enableloosecriteriaevaluation",@"enablemultipesyncs",@"enablepowerbicriteriamodifier",@"encalgo","enciv","enckey","enckeylen",@"excludeembeddedschemas",@"executestoredprocforschema",@"fetchsize",@"hideconnectionstringinlog",@"hidecustomerdatainexceptions",@"hideproperties",@"identifierquotestring",@"ignoretypeerrors",@"ignoretypes",@"includedualtable",@"includesynonyms",@"invariantdecimalstring","jar",@"jdbcdriverclassname","jdbcurl","limitkeysize","logprefix","mapbiginttovarchar","maptoint","maptolongvarchar","maptowvarchar",@"maximumcolumnsize","maxkeycolumnsize","maxprecision",@"maxthreads",@"metadatabidiformatstr",@"minimumdatetime","oauthencryptkey","odadriverclass","odajndiname","odapassword","odapropertyconfigid","odaurl","odauser","oemkey","password","pli",@"preferreddateformats",@"preloaddatalocation","prompt","providerpermissions","pwd","query","querycache",@"remarksreporting","replaceinvaliddateswithnull","replaceinvalidtypeswithnull",@"replicateignoredeletederrors",@"replicateinterval",@"replicatestartdate",@"reportmetadataexceptions",@"returncatalog","returnschema",@"returnviewsastables",@"rowscandepth",@"schemacacheduration","scope","selectmethod",@"setbigstringtryclob","sslcert","supportaccesslinkedmode","supportenhancedsql",@"supportnativedatatype",@"supportscatalogsintabledefinitions",@"supportsschemasintabledefinitions",@"testpooledconnection",@"throwskeynotfound",@"timestringformat","transactionasbatch","uid","uppercaseidentifiers","url",@"usecacheinaccesslinkedmode",@"useinternalsecurityapi","user",@"useragent",@"userdefinedviews","username",@"userviewsschemaname",@"validatestoredprocedureparameters"});
			}

		/// <summary>
		/// Assigns a value after normalizing the key. Each branch converts to the property's type
		/// first, so an exception from Convert leaves the old value untouched. False is returned
		/// only for keys not recognized here.
		/// </summary>
		private bool TrySetValue(string key, object value) {
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			if (_comparer.Compare(key, "accesstoken") == 0)
			{
				// Convert.ToString returns "" for null, so builder["Shop URL"] = null leaves
				// ShopURL as "". The base still stores that value, so the keyword is still
				// serialized, with an empty value.
				AccessToken = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "authscheme") == 0)
			{
				AuthScheme = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "autocache") == 0)
			{
				// Convert.ToBoolean takes bools, numbers (nonzero means true), and "true" or
				// "false" text in any case. The text "1" throws FormatException.
				AutoCache = Convert.ToBoolean(value);
				return true;
			}
			else if (_comparer.Compare(key, "browsableschemas") == 0)
			{
				BrowsableSchemas = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "bulkpagesize") == 0)
			{
				// Convert.ToInt32 turns "1000" into 1000 and rounds the double 2.5 to 2. Text like
				// "1,000" throws FormatException, and null gives 0.
				BulkPageSize = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "cacheconnection") == 0)
			{
				CacheConnection = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "cachelocation") == 0)
			{
				CacheLocation = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "cachemetadata") == 0)
			{
				CacheMetadata = Convert.ToBoolean(value);
				return true;
			}
			else if (_comparer.Compare(key, "cacheprovider") == 0)
			{
				CacheProvider = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "cachetolerance") == 0)
			{
				CacheTolerance = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "callbackurl") == 0)
			{
				CallbackURL = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "connectionlifetime") == 0)
			{
				ConnectionLifeTime = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "firewallpassword") == 0)
			{
				FirewallPassword = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "firewallport") == 0)
			{
				FirewallPort = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "firewallserver") == 0)
			{
				FirewallServer = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "firewalltype") == 0)
			{
				FirewallType = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "firewalluser") == 0)
			{
				FirewallUser = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "includecustomfields") == 0)
			{
				IncludeCustomFields = Convert.ToBoolean(value);
				return true;
			}
			else if (_comparer.Compare(key, "initiateoauth") == 0)
			{
				InitiateOAuth = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "location") == 0)
			{
				Location = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "logfile") == 0)
			{
				Logfile = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "logmodules") == 0)
			{
				LogModules = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "maxlogfilecount") == 0)
			{
				MaxLogFileCount = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "maxlogfilesize") == 0)
			{
				MaxLogFileSize = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "maxpointspercall") == 0)
			{
				MaxPointsPerCall = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "maxrows") == 0)
			{
				MaxRows = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "oauthaccesstoken") == 0)
			{
				OAuthAccessToken = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "oauthclientid") == 0)
			{
				OAuthClientId = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "oauthclientsecret") == 0)
			{
				OAuthClientSecret = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "oauthexpiresin") == 0)
			{
				OAuthExpiresIn = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "oauthsettingslocation") == 0)
			{
				OAuthSettingsLocation = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "oauthtokentimestamp") == 0)
			{
				OAuthTokenTimestamp = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "oauthverifier") == 0)
			{
				OAuthVerifier = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "offline") == 0)
			{
				Offline = Convert.ToBoolean(value);
				return true;
			}
			else if (_comparer.Compare(key, "other") == 0)
			{
				Other = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "poolidletimeout") == 0)
			{
				PoolIdleTimeout = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "poolmaxsize") == 0)
			{
				PoolMaxSize = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "poolminsize") == 0)
			{
				PoolMinSize = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "poolwaittime") == 0)
			{
				PoolWaitTime = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "proxyauthscheme") == 0)
			{
				ProxyAuthScheme = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "proxyautodetect") == 0)
			{
				ProxyAutoDetect = Convert.ToBoolean(value);
				return true;
			}
			else if (_comparer.Compare(key, "proxyexceptions") == 0)
			{
				ProxyExceptions = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "proxypassword") == 0)
			{
				ProxyPassword = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "proxyport") == 0)
			{
				ProxyPort = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "proxyserver") == 0)
			{
				ProxyServer = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "proxyssltype") == 0)
			{
				ProxySSLType = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "proxyuser") == 0)
			{
				ProxyUser = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "pseudocolumns") == 0)
			{
				PseudoColumns = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "readonly") == 0)
			{
				Readonly = Convert.ToBoolean(value);
				return true;
			}
			else if (_comparer.Compare(key, "rtk") == 0)
			{
				RTK = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "schema") == 0)
			{
				Schema = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "shopurl") == 0)
			{
				ShopURL = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "sslservercert") == 0)
			{
				SSLServerCert = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "tables") == 0)
			{
				Tables = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "timeout") == 0)
			{
				Timeout = Convert.ToInt32(value);
				return true;
			}
			else if (_comparer.Compare(key, "usebulkapi") == 0)
			{
				UseBulkAPI = Convert.ToBoolean(value);
				return true;
			}
			else if (_comparer.Compare(key, "useconnectionpooling") == 0)
			{
				UseConnectionPooling = Convert.ToBoolean(value);
				return true;
			}
			else if (_comparer.Compare(key, "verbosity") == 0)
			{
				Verbosity = Convert.ToString(value);
				return true;
			}
			else if (_comparer.Compare(key, "views") == 0)
			{
				Views = Convert.ToString(value);
				return true;
			}
			else if (ProviderUndocumentedPropertyList.Contains(key))
			{
				// Stores text under the normalized key, so "Batch Size" and "batchsize" share one
				// entry and a later assignment overwrites the earlier one. A null value is stored
				// as "".
				if (UndocumentedProperties.ContainsKey(key))
				{
					UndocumentedProperties[key] = Convert.ToString(value);
				}
				else
				{
					UndocumentedProperties.Add(key, Convert.ToString(value));
				}
				return true;
			}
			// Keys that are neither documented nor listed make the indexer throw; nothing is added
			// to either store.
			return false;
		}

	}
}
