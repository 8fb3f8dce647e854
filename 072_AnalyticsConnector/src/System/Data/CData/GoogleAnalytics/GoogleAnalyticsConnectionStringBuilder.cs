/*
 * Keeps the Google Analytics provider's connection settings in two forms that stay in step: a
 * typed backing field per setting, and a string entry in the inherited DbConnectionStringBuilder
 * store keyed by the spaced display name. Every property setter updates both. The ConnectionString
 * setter sends parsed pairs through the overridden indexer, which strips whitespace from the
 * keyword and lowercases it before TrySetValue chooses the property. Reading ConnectionString
 * walks the fixed Keys list and emits only keywords present in the base store, then appends a
 * separate dictionary of keywords taken from a fixed lowercase list. Clear and Remove reset fields
 * to the same defaults the DefaultValue attributes declare, without writing those defaults to the
 * base store.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using AnalyticsConnector;

namespace System.Data.CData.GoogleAnalytics {
  /// <summary>
  /// A class to conveniently provide connection string features for the GoogleAnalytics data provider.
  /// </summary>
  [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderPropertySorter))]
  [DefaultProperty("AuthScheme")]
  public class GoogleAnalyticsConnectionStringBuilder : DbConnectionStringBuilder {
      /// <summary>
      /// Typed backing fields, one per public setting, read directly by the getters. Each setter
      /// writes its field and the matching display-name entry in the base store together. Clear and
      /// Remove reset these fields to their defaults without touching the store entries through
      /// setters.
      /// </summary>
      private string _ApiVersion;
      private string _AuthScheme;
      private bool _AutoCache;
      private string _BrowsableSchemas;
      private string _CacheConnection;
      private string _CacheLocation;
      private bool _CacheMetadata;
      private string _CacheProvider;
      private int _CacheTolerance;
      private int _ConnectionLifeTime;
      private string _DefaultFilter;
      private string _FirewallPassword;
      private int _FirewallPort;
      private string _FirewallServer;
      private string _FirewallType;
      private string _FirewallUser;
      private bool _IgnorePermissionsException;
      private string _IncludeEmptyRows;
      private string _InitiateOAuth;
      private string _Location;
      private string _Logfile;
      private string _LogModules;
      private int _MaxLogFileCount;
      private string _MaxLogFileSize;
      private int _MaxRows;
      private string _OAuthAccessToken;
      private string _OAuthClientId;
      private string _OAuthClientSecret;
      private string _OAuthExpiresIn;
      private string _OAuthJWTCert;
      private string _OAuthJWTCertPassword;
      private string _OAuthJWTCertSubject;
      private string _OAuthJWTCertType;
      private string _OAuthJWTIssuer;
      private string _OAuthJWTSubject;
      private string _OAuthRefreshToken;
      private string _OAuthSettingsLocation;
      private string _OAuthTokenTimestamp;
      private string _OAuthVerifier;
      private bool _Offline;
      private string _Other;
      private int _Pagesize;
      private int _PoolIdleTimeout;
      private int _PoolMaxSize;
      private int _PoolMinSize;
      private int _PoolWaitTime;
      private string _Profile;
      private string _PropertyId;
      private string _ProxyAuthScheme;
      private bool _ProxyAutoDetect;
      private string _ProxyExceptions;
      private string _ProxyPassword;
      private int _ProxyPort;
      private string _ProxyServer;
      private string _ProxySSLType;
      private string _ProxyUser;
      private string _PseudoColumns;
      private string _RTK;
      private string _SamplingLevel;
      private string _Schema;
      private string _SSLServerCert;
      private string _Tables;
      private int _Timeout;
      private bool _UseConnectionPooling;
      private bool _UseResourceQuotas;
      private string _Verbosity;
      private string _Views;
      /// <summary>
      /// Values for keywords found in the fixed undocumented list, keyed by the whitespace-free
      /// lowercase keyword that TrySetValue produces. It is created on first use by
      /// UndocumentedProperties and set back to null by Clear. These values never enter the base
      /// store and are not part of Keys.
      /// </summary>
      private Dictionary<string, string> _undocumentedProperties;
      /// <summary>
      /// Cache for GetDefaultUndocumentedPropertyList, filled lazily by
      /// ProviderUndocumentedPropertyList. Clear does not touch it, so the list survives resets of
      /// the builder.
      /// </summary>
      private List<string> _providerUndocumentedPropertyList;

      /// <summary>
      /// Chains with an empty string, so the ConnectionString setter takes its empty branch. The
      /// builder therefore starts with every field at its default and an empty base store.
      /// </summary>
      public GoogleAnalyticsConnectionStringBuilder() : this(string.Empty) {}

      /// <summary>
      /// Cache for Keys. It is built once on first read and then reused for the life of the
      /// instance, because the set of documented display names is fixed in code.
      /// </summary>
      private ReadOnlyCollection<string> _validKeyWords = null;
      /// <summary>
      /// Ordinal, case-insensitive comparer used by Remove, ContainsKey, TryGetValue and
      /// TrySetValue. In the last two the key has already been lowercased, so only Remove and
      /// ContainsKey depend on its case folding; for example 'AUTH SCHEME' still matches 'Auth
      /// Scheme'.
      /// </summary>
      private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

      /// <summary>
      /// Initializes a new instance of the 'GoogleAnalyticsConnectionStringBuilder' class.
      /// </summary>
      public GoogleAnalyticsConnectionStringBuilder(string connString) {
          // Clear runs before the connection string is applied, so every backing field holds its
          // default. Settings that are absent from connString then read back as those defaults.
          Clear();
          // Assigns through this class's own ConnectionString property rather than the base one.
          // The text is therefore passed through ConnectionStringParser and ConnectionStringWriter
          // before the base store is filled.
          ConnectionString = connString;
      }

      /// <summary>
      /// Gets or sets the connection string built from the current property values.
      /// </summary>
      public string ConnectionString {
          // This property hides the base ConnectionString instead of overriding it. Code that
          // holds the object as a DbConnectionStringBuilder reaches the base getter, which only
          // sees the display-name entries in the base store and none of the undocumented values.
          get {
              // Builds the output from scratch rather than copying the base store text. The
              // emitted keywords are lowercase display names, and the values are the typed
              // property values rendered again with the invariant culture.
              ConnectionStringWriter s = new ConnectionStringWriter();
              // Keys yields all 67 documented display names in a fixed order. That order becomes
              // the order of the emitted pairs, whatever order the settings were assigned in.
              foreach(string k in Keys) {
                  string lowerKey = k.ToLowerInvariant();
                  object o;
                  // ShouldSerialize, inherited from DbConnectionStringBuilder, checks the base
                  // store, which only setters write. A field still holding the default from Clear
                  // is skipped. TryGetValue then removes the space from the lowercased name, so
                  // 'cache tolerance' resolves as 'cachetolerance'.
                  if(ShouldSerialize(lowerKey) && TryGetValue(lowerKey, out o)) {
                      // Example: after CacheTolerance = 300, the pair added has key 'cache
                      // tolerance' and value '300'. A bool such as AutoCache = true yields 'True'.
                      // The indexer is read twice here, and each read repeats the full TryGetValue
                      // lookup.
                      s.Add(lowerKey, this[lowerKey] == null ? null : Convert.ToString(this[lowerKey], System.Globalization.CultureInfo.InvariantCulture));
                  }
              }
              // Undocumented settings are appended after all documented ones, in the order of the
              // fixed list rather than the order they were set. Listed keywords that were never
              // set are skipped.
              foreach(string k in ProviderUndocumentedPropertyList) {
                  string lowerKey = k.ToLowerInvariant();
                  // List entries are already lowercase, so lowerKey equals the dictionary key
                  // written by TrySetValue. The dictionary uses the default case-sensitive
                  // comparer and depends on that match.
                  if (UndocumentedProperties.ContainsKey(lowerKey))
                    s.Add(lowerKey, UndocumentedProperties[lowerKey]);
              }
              // Keys beginning with '_persist_' can be read through TryGetValue but are not
              // written out here. Only the documented keys and the fixed undocumented list are
              // walked.
              return s.ToConnectionString();
          }
          set {
              // Null or empty text skips the custom parser and goes straight to the base setter.
              // The base setter clears the builder through the overridden Clear, which leaves
              // every field at its default.
              if(string.IsNullOrEmpty(value)) {
                  base.ConnectionString = value;
              } else {
                  // Non-empty text is split into pairs by ConnectionStringParser. Next returns
                  // null once no pairs remain, and that ends the loop.
                  ConnectionStringParser parser = new ConnectionStringParser(value);
                  ConnectionStringWriter builder = new ConnectionStringWriter();
                  ConnectionStringPair pair;
                  while((pair = parser.Next()) != null) {
                      // Each pair is copied unchanged into a ConnectionStringWriter. Keywords are
                      // not checked at this stage, so an unknown keyword only fails later inside
                      // the base setter.
                      builder.Add(pair.Key, pair.Value);
                  }
                  // The base setter parses the rewritten text, calls the overridden Clear, and
                  // then assigns each pair through the overridden indexer. TrySetValue routes each
                  // keyword to its property or to the undocumented dictionary. A keyword it does
                  // not recognise makes the indexer throw the ArgumentException built by
                  // InvalidKeyword.
                  base.ConnectionString = builder.ToConnectionString();
              }
          }
      }




      /// <summary>
      /// Specify the API version you want to use with UniversalAnalytics.
      /// </summary>
      [CategoryAttribute("Schema")]
      [DefaultValue("V4")]
      [DisplayName("Api Version")]
      [Description("Specify the API version you want to use with UniversalAnalytics.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("V3,V4")]
      [RefreshProperties(RefreshProperties.All)]
      [MyBrowsable()]
      public string ApiVersion {
        get {
          // Getters return the backing field directly and never parse the text held in the base
          // store.
          string value = _ApiVersion;
          return value;
        }
        set {
          _ApiVersion = value;
          // Stored under 'Api Version', the spelling that Keys, Remove and the ConnectionString
          // getter also use. TrySetValue reaches this setter for any key that collapses to
          // 'apiversion'. The text is not checked against the V3/V4 candidates here. Clear and
          // Remove both restore 'V4'.
          SetValue("Api Version", value);
        }
      }

      /// <summary>
      /// The type of authentication to use when connecting to Google Analytics.
      /// </summary>
      [CategoryAttribute("Authentication")]
      [DefaultValue("Auto")]
      [DisplayName("Auth Scheme")]
      [Description("The type of authentication to use when connecting to Google Analytics.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("Auto,OAuth,OAuthJWT,GCPInstanceAccount")]
      [RefreshProperties(RefreshProperties.All)]
      public string AuthScheme {
        get {
          string value = _AuthScheme;
          return value;
        }
        set {
          _AuthScheme = value;
          // AuthScheme is the class's DefaultProperty, so a property grid selects it first. The
          // setter accepts any text. Clear and Remove restore 'Auto', which matches the
          // DefaultValue attribute; keep all three in agreement if the default changes.
          SetValue("Auth Scheme", value);
        }
      }

      /// <summary>
      /// Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .
      /// </summary>
      [CategoryAttribute("Caching")]
      [DefaultValue(false)]
      [DisplayName("Auto Cache")]
      [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
      [RefreshProperties(RefreshProperties.All)]
      public bool AutoCache {
        get {
          bool value = _AutoCache;
          return value;
        }
        set {
          _AutoCache = value;
          // Convert.ToString turns the bool into 'True' or 'False' for the base store. When the
          // value comes from a connection string, TrySetValue uses Convert.ToBoolean. That accepts
          // 'true' or 'false' in any case and throws FormatException for text such as '1' or
          // 'yes'.
          SetValue("Auto Cache", value);
        }
      }

      /// <summary>
      /// This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.
      /// </summary>
      [CategoryAttribute("Schema")]
      [DefaultValue("")]
      [DisplayName("Browsable Schemas")]
      [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
      [RefreshProperties(RefreshProperties.All)]
      public string BrowsableSchemas {
        get {
          string value = _BrowsableSchemas;
          return value;
        }
        set {
          _BrowsableSchemas = value;
          // Held as one raw comma-separated string, for example 'SchemaA,SchemaB'. Nothing in this
          // class splits or validates the names. Clear and Remove restore the empty string.
          SetValue("Browsable Schemas", value);
        }
      }

      /// <summary>
      /// The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.
      /// </summary>
      [CategoryAttribute("Caching")]
      [DefaultValue("")]
      [DisplayName("Cache Connection")]
      [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
      [RefreshProperties(RefreshProperties.All)]
      public string CacheConnection {
        get {
          string value = _CacheConnection;
          return value;
        }
        set {
          _CacheConnection = value;
          // Plain string. When set by keyword, TrySetValue passes the value through
          // Convert.ToString, which turns a null object into an empty string before this setter
          // runs.
          SetValue("Cache Connection", value);
        }
      }

      /// <summary>
      /// Specifies the path to the cache when caching to a file.
      /// </summary>
      [CategoryAttribute("Caching")]
      [DefaultValue("%APPDATA%\\CData\\GoogleAnalytics Data Provider")]
      [DisplayName("Cache Location")]
      [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
      [Description("Specifies the path to the cache when caching to a file.")]
      [RefreshProperties(RefreshProperties.All)]
      public string CacheLocation {
        get {
          string value = _CacheLocation;
          return value;
        }
        set {
          _CacheLocation = value;
          // The default path used by Clear and Remove contains a literal %APPDATA% token. This
          // class stores the text as given and does no environment-variable expansion.
          SetValue("Cache Location", value);
        }
      }

      /// <summary>
      /// This property determines whether or not to cache the table metadata to a file store.
      /// </summary>
      [CategoryAttribute("Caching")]
      [DefaultValue(false)]
      [DisplayName("Cache Metadata")]
      [Description("This property determines whether or not to cache the table metadata to a file store.")]
      [RefreshProperties(RefreshProperties.All)]
      public bool CacheMetadata {
        get {
          bool value = _CacheMetadata;
          return value;
        }
        set {
          _CacheMetadata = value;
          // Bool setting. A keyword value goes through Convert.ToBoolean, where a null object
          // converts to false. The base store holds 'True' or 'False'.
          SetValue("Cache Metadata", value);
        }
      }

      /// <summary>
      /// The name of the provider to be used to cache data.
      /// </summary>
      [CategoryAttribute("Caching")]
      [DefaultValue("")]
      [DisplayName("Cache Provider")]
      [Description("The name of the provider to be used to cache data.")]
      [RefreshProperties(RefreshProperties.All)]
      public string CacheProvider {
        get {
          string value = _CacheProvider;
          return value;
        }
        set {
          _CacheProvider = value;
          // No link to CacheConnection is enforced here. Each of the two is stored on its own
          // under its own display name, and either can be set without the other.
          SetValue("Cache Provider", value);
        }
      }

      /// <summary>
      /// The tolerance for stale data in the cache specified in seconds when using AutoCache .
      /// </summary>
      [CategoryAttribute("Caching")]
      [DefaultValue(600)]
      [DisplayName("Cache Tolerance")]
      [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
      [RefreshProperties(RefreshProperties.All)]
      public int CacheTolerance {
        get {
          int value = _CacheTolerance;
          return value;
        }
        set {
          _CacheTolerance = value;
          // Int setting converted with Convert.ToInt32 when set by keyword, so '300' becomes 300.
          // Text like '5m' throws FormatException, and values beyond the Int32 range throw
          // OverflowException. No range check is made. Clear and Remove restore 600.
          SetValue("Cache Tolerance", value);
        }
      }

      /// <summary>
      /// The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(0)]
      [DisplayName("Connection Life Time")]
      [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
      [RefreshProperties(RefreshProperties.All)]
      public int ConnectionLifeTime {
        get {
          int value = _ConnectionLifeTime;
          return value;
        }
        set {
          _ConnectionLifeTime = value;
          // Its category is the empty string, like several other settings in this class. The
          // default 0 is restored by Clear and Remove. The value is stored without a range check,
          // so negative numbers pass through.
          SetValue("Connection Life Time", value);
        }
      }

      /// <summary>
      /// A default filter to be applied to all queries.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue("EndDate=\'Today\'")]
      [DisplayName("Default Filter")]
      [Description("A default filter to be applied to all queries.")]
      [RefreshProperties(RefreshProperties.All)]
      public string DefaultFilter {
        get {
          string value = _DefaultFilter;
          return value;
        }
        set {
          _DefaultFilter = value;
          // Values may contain '=' and quote characters, as the default does. This class hands
          // them unchanged to ConnectionStringWriter when the connection string is read.
          SetValue("Default Filter", value);
        }
      }

      /// <summary>
      /// A password used to authenticate to a proxy-based firewall.
      /// </summary>
      [CategoryAttribute("Firewall")]
      [DefaultValue("")]
      [DisplayName("Firewall Password")]
      [Description("A password used to authenticate to a proxy-based firewall.")]
      [PasswordPropertyText(true)]
      [RefreshProperties(RefreshProperties.All)]
      public string FirewallPassword {
        get {
          string value = _FirewallPassword;
          return value;
        }
        set {
          _FirewallPassword = value;
          // PasswordPropertyText only changes how a property grid displays the value. The text
          // itself is stored and emitted like any other string setting.
          SetValue("Firewall Password", value);
        }
      }

      /// <summary>
      /// The TCP port for a proxy-based firewall.
      /// </summary>
      [CategoryAttribute("Firewall")]
      [DefaultValue(0)]
      [DisplayName("Firewall Port")]
      [Description("The TCP port for a proxy-based firewall.")]
      [RefreshProperties(RefreshProperties.All)]
      public int FirewallPort {
        get {
          int value = _FirewallPort;
          return value;
        }
        set {
          _FirewallPort = value;
          // Defaults to 0, not to a port number. Convert.ToInt32 parses the keyword value, and no
          // 0–65535 range check is applied.
          SetValue("Firewall Port", value);
        }
      }

      /// <summary>
      /// The name or IP address of a proxy-based firewall.
      /// </summary>
      [CategoryAttribute("Firewall")]
      [DefaultValue("")]
      [DisplayName("Firewall Server")]
      [Description("The name or IP address of a proxy-based firewall.")]
      [RefreshProperties(RefreshProperties.All)]
      public string FirewallServer {
        get {
          string value = _FirewallServer;
          return value;
        }
        set {
          _FirewallServer = value;
          // Host text is stored verbatim. Setting it changes no other firewall field in this
          // class; FirewallType keeps its own value.
          SetValue("Firewall Server", value);
        }
      }

      /// <summary>
      /// The protocol used by a proxy-based firewall.
      /// </summary>
      [CategoryAttribute("Firewall")]
      [DefaultValue("NONE")]
      [DisplayName("Firewall Type")]
      [Description("The protocol used by a proxy-based firewall.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
      [RefreshProperties(RefreshProperties.All)]
      public string FirewallType {
        get {
          string value = _FirewallType;
          return value;
        }
        set {
          _FirewallType = value;
          // The candidates NONE, TUNNEL, SOCKS4 and SOCKS5 feed the designer type converter. The
          // setter itself accepts any string, including lowercase forms. Clear and Remove restore
          // 'NONE'.
          SetValue("Firewall Type", value);
        }
      }

      /// <summary>
      /// The user name to use to authenticate with a proxy-based firewall.
      /// </summary>
      [CategoryAttribute("Firewall")]
      [DefaultValue("")]
      [DisplayName("Firewall User")]
      [Description("The user name to use to authenticate with a proxy-based firewall.")]
      [RefreshProperties(RefreshProperties.All)]
      public string FirewallUser {
        get {
          string value = _FirewallUser;
          return value;
        }
        set {
          _FirewallUser = value;
          // Empty by default, and reset to empty by Clear and Remove. Both 'FirewallUser' and
          // 'Firewall User' normalise to 'firewalluser' in TrySetValue.
          SetValue("Firewall User", value);
        }
      }

      /// <summary>
      /// Whether to ignore exceptions related to insufficient permissions for a specific profile.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(false)]
      [DisplayName("Ignore Permissions Exception")]
      [Description("Whether to ignore exceptions related to insufficient permissions for a specific profile.")]
      [RefreshProperties(RefreshProperties.All)]
      public bool IgnorePermissionsException {
        get {
          bool value = _IgnorePermissionsException;
          return value;
        }
        set {
          _IgnorePermissionsException = value;
          // Bool setting. Both 'IgnorePermissionsException' and 'Ignore Permissions Exception'
          // collapse to 'ignorepermissionsexception'. Convert.ToBoolean rules apply to keyword
          // values, and the default false is restored by Clear and Remove.
          SetValue("Ignore Permissions Exception", value);
        }
      }

      /// <summary>
      /// This connection property can be set only when using the V4 API. If set to false, the provider does not include rows if all the retrieved metrics are equal to zero. The default is true which will include these rows.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue("TRUE")]
      [DisplayName("Include Empty Rows")]
      [Description("This connection property can be set only when using the V4 API. If set to false, the provider does not include rows if all the retrieved metrics are equal to zero. The default is true which will include these rows.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("TRUE,FALSE")]
      [RefreshProperties(RefreshProperties.All)]
      public string IncludeEmptyRows {
        get {
          string value = _IncludeEmptyRows;
          return value;
        }
        set {
          _IncludeEmptyRows = value;
          // Its values are TRUE and FALSE, but this is a string setting, not a bool. TrySetValue
          // uses Convert.ToString here, so 'yes' is stored as given instead of throwing as it
          // would for the bool settings. The default is 'TRUE'.
          SetValue("Include Empty Rows", value);
        }
      }

      /// <summary>
      /// Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("OFF")]
      [DisplayName("Initiate OAuth")]
      [Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
      [RefreshProperties(RefreshProperties.All)]
      public string InitiateOAuth {
        get {
          string value = _InitiateOAuth;
          return value;
        }
        set {
          _InitiateOAuth = value;
          // String setting with candidates OFF, GETANDREFRESH and REFRESH for the designer.
          // Nothing here checks the text against them. Clear and Remove restore 'OFF'.
          SetValue("Initiate OAuth", value);
        }
      }

      /// <summary>
      /// A path to the directory that contains the schema files defining tables, views, and stored procedures.
      /// </summary>
      [CategoryAttribute("Schema")]
      [DefaultValue("%APPDATA%\\CData\\GoogleAnalytics Data Provider\\Schema")]
      [DisplayName("Location")]
      [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
      [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
      [RefreshProperties(RefreshProperties.All)]
      public string Location {
        get {
          string value = _Location;
          return value;
        }
        set {
          _Location = value;
          // A single-word keyword, so 'Location' is both the display name and the compact form.
          // ContainsKey compares the same text in both of its tests for this setting.
          SetValue("Location", value);
        }
      }

      /// <summary>
      /// A filepath which designates the name and location of the log file.
      /// </summary>
      [CategoryAttribute("Logging")]
      [DefaultValue("")]
      [DisplayName("Logfile")]
      [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
      [Description("A filepath which designates the name and location of the log file.")]
      [RefreshProperties(RefreshProperties.All)]
      public string Logfile {
        get {
          string value = _Logfile;
          return value;
        }
        set {
          _Logfile = value;
          // The Editor attribute attaches a FileSelector for designers. The stored value is a
          // plain path string, empty by default, and no file is checked or created here.
          SetValue("Logfile", value);
        }
      }

      /// <summary>
      /// Core modules to be included in the log file.
      /// </summary>
      [CategoryAttribute("Logging")]
      [DefaultValue("")]
      [DisplayName("Log Modules")]
      [Description("Core modules to be included in the log file.")]
      [RefreshProperties(RefreshProperties.All)]
      public string LogModules {
        get {
          string value = _LogModules;
          return value;
        }
        set {
          _LogModules = value;
          // A free-text string stored verbatim. Clear and Remove reset it to empty, and it appears
          // in the connection string only after it has been assigned.
          SetValue("Log Modules", value);
        }
      }

      /// <summary>
      /// A string specifying the maximum file count of log files.
      /// </summary>
      [CategoryAttribute("Logging")]
      [DefaultValue(-1)]
      [DisplayName("Max Log File Count")]
      [Description("A string specifying the maximum file count of log files.")]
      [RefreshProperties(RefreshProperties.All)]
      public int MaxLogFileCount {
        get {
          int value = _MaxLogFileCount;
          return value;
        }
        set {
          _MaxLogFileCount = value;
          // The default is -1, restored by Clear and Remove. Negative values parse through
          // Convert.ToInt32 and are stored unchanged.
          SetValue("Max Log File Count", value);
        }
      }

      /// <summary>
      /// A string specifying the maximum size in bytes for a log file (for example, 10 MB).
      /// </summary>
      [CategoryAttribute("Logging")]
      [DefaultValue("100MB")]
      [DisplayName("Max Log File Size")]
      [Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
      [RefreshProperties(RefreshProperties.All)]
      public string MaxLogFileSize {
        get {
          string value = _MaxLogFileSize;
          return value;
        }
        set {
          _MaxLogFileSize = value;
          // A string, not a number, so '100MB' or '10 MB' passes through untouched. No unit
          // parsing happens in this class.
          SetValue("Max Log File Size", value);
        }
      }

      /// <summary>
      /// Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(-1)]
      [DisplayName("Max Rows")]
      [Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
      [RefreshProperties(RefreshProperties.All)]
      public int MaxRows {
        get {
          int value = _MaxRows;
          return value;
        }
        set {
          _MaxRows = value;
          // The default is -1. Convert.ToInt32 parses keyword values, so non-numeric text throws
          // FormatException before the field changes.
          SetValue("Max Rows", value);
        }
      }

      /// <summary>
      /// The access token for connecting using OAuth.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth Access Token")]
      [Description("The access token for connecting using OAuth.")]
      [RefreshProperties(RefreshProperties.All)]
      [MyBrowsable()]
      public string OAuthAccessToken {
        get {
          string value = _OAuthAccessToken;
          return value;
        }
        set {
          _OAuthAccessToken = value;
          // Stored and emitted as ordinary text. Clear and Remove reset it to empty, and nothing
          // in this class refreshes or inspects the token.
          SetValue("OAuth Access Token", value);
        }
      }

      /// <summary>
      /// The client Id assigned when you register your application with an OAuth authorization server.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth Client Id")]
      [Description("The client Id assigned when you register your application with an OAuth authorization server.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthClientId {
        get {
          string value = _OAuthClientId;
          return value;
        }
        set {
          _OAuthClientId = value;
          // Plain string, empty by default. The compact keyword 'OAuthClientId' and the display
          // name 'OAuth Client Id' both reach this setter through normalisation.
          SetValue("OAuth Client Id", value);
        }
      }

      /// <summary>
      /// The client secret assigned when you register your application with an OAuth authorization server.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth Client Secret")]
      [Description("The client secret assigned when you register your application with an OAuth authorization server.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthClientSecret {
        get {
          string value = _OAuthClientSecret;
          return value;
        }
        set {
          _OAuthClientSecret = value;
          // Plain string, empty by default. It is emitted in the connection string only after
          // being set, like every documented setting.
          SetValue("OAuth Client Secret", value);
        }
      }

      /// <summary>
      /// The lifetime in seconds of the OAuth AccessToken.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth Expires In")]
      [Description("The lifetime in seconds of the OAuth AccessToken.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthExpiresIn {
        get {
          string value = _OAuthExpiresIn;
          return value;
        }
        set {
          _OAuthExpiresIn = value;
          // Holds a lifetime as a string, so TrySetValue never parses it and keeps non-numeric
          // text as given.
          SetValue("OAuth Expires In", value);
        }
      }

      /// <summary>
      /// The JWT Certificate store.
      /// </summary>
      [CategoryAttribute("JWT OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth JWT Cert")]
      [Description("The JWT Certificate store.")]
      [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthJWTCert {
        get {
          string value = _OAuthJWTCert;
          return value;
        }
        set {
          _OAuthJWTCert = value;
          // The MultilineStringEditor lets designers enter multi-line text. The value is stored as
          // a single string without alteration.
          SetValue("OAuth JWT Cert", value);
        }
      }

      /// <summary>
      /// The password for the OAuth JWT certificate.
      /// </summary>
      [CategoryAttribute("JWT OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth JWT Cert Password")]
      [Description("The password for the OAuth JWT certificate.")]
      [PasswordPropertyText(true)]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthJWTCertPassword {
        get {
          string value = _OAuthJWTCertPassword;
          return value;
        }
        set {
          _OAuthJWTCertPassword = value;
          // PasswordPropertyText changes only how a grid displays the value. Storage and output
          // are the same as for any other string.
          SetValue("OAuth JWT Cert Password", value);
        }
      }

      /// <summary>
      /// The subject of the OAuth JWT certificate.
      /// </summary>
      [CategoryAttribute("JWT OAuth")]
      [DefaultValue("*")]
      [DisplayName("OAuth JWT Cert Subject")]
      [Description("The subject of the OAuth JWT certificate.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthJWTCertSubject {
        get {
          string value = _OAuthJWTCertSubject;
          return value;
        }
        set {
          _OAuthJWTCertSubject = value;
          // The default '*' is restored by Clear and Remove. Because it is not written to the base
          // store by Clear, it is omitted from the connection string until assigned.
          SetValue("OAuth JWT Cert Subject", value);
        }
      }

      /// <summary>
      /// The type of key store containing the JWT Certificate.
      /// </summary>
      [CategoryAttribute("JWT OAuth")]
      [DefaultValue("USER")]
      [DisplayName("OAuth JWT Cert Type")]
      [Description("The type of key store containing the JWT Certificate.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,GOOGLEJSON,GOOGLEJSONBLOB")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthJWTCertType {
        get {
          string value = _OAuthJWTCertType;
          return value;
        }
        set {
          _OAuthJWTCertType = value;
          // String setting with 18 designer candidates, default 'USER'. Its normalised key
          // 'oauthjwtcerttype' is compared exactly, so it never collides with the shorter
          // 'oauthjwtcert' branch.
          SetValue("OAuth JWT Cert Type", value);
        }
      }

      /// <summary>
      /// The issuer of the Java Web Token.
      /// </summary>
      [CategoryAttribute("JWT OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth JWT Issuer")]
      [Description("The issuer of the Java Web Token.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthJWTIssuer {
        get {
          string value = _OAuthJWTIssuer;
          return value;
        }
        set {
          _OAuthJWTIssuer = value;
          // Plain string, empty by default. It is stored under 'OAuth JWT Issuer' and reset by
          // Clear and Remove.
          SetValue("OAuth JWT Issuer", value);
        }
      }

      /// <summary>
      /// The user subject for which the application is requesting delegated access.
      /// </summary>
      [CategoryAttribute("JWT OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth JWT Subject")]
      [Description("The user subject for which the application is requesting delegated access.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthJWTSubject {
        get {
          string value = _OAuthJWTSubject;
          return value;
        }
        set {
          _OAuthJWTSubject = value;
          // Plain string, empty by default. 'OAuthJWTSubject' and 'OAuth JWT Subject' both
          // collapse to 'oauthjwtsubject'.
          SetValue("OAuth JWT Subject", value);
        }
      }

      /// <summary>
      /// The OAuth refresh token for the corresponding OAuth access token.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth Refresh Token")]
      [Description("The OAuth refresh token for the corresponding OAuth access token.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthRefreshToken {
        get {
          string value = _OAuthRefreshToken;
          return value;
        }
        set {
          _OAuthRefreshToken = value;
          // Plain string, empty by default. It is written to the base store and emitted in the
          // connection string like any documented setting.
          SetValue("OAuth Refresh Token", value);
        }
      }

      /// <summary>
      /// The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("%APPDATA%\\CData\\GoogleAnalytics Data Provider\\OAuthSettings.txt")]
      [DisplayName("OAuth Settings Location")]
      [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
      [Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthSettingsLocation {
        get {
          string value = _OAuthSettingsLocation;
          return value;
        }
        set {
          _OAuthSettingsLocation = value;
          SetValue("OAuth Settings Location", value);
        }
      }

      /// <summary>
      /// The Unix epoch timestamp in milliseconds when the current Access Token was created.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth Token Timestamp")]
      [Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthTokenTimestamp {
        get {
          string value = _OAuthTokenTimestamp;
          return value;
        }
        set {
          _OAuthTokenTimestamp = value;
          // Held as a string, so no numeric parsing takes place when it is set by keyword.
          SetValue("OAuth Token Timestamp", value);
        }
      }

      /// <summary>
      /// The verifier code returned from the OAuth authorization URL.
      /// </summary>
      [CategoryAttribute("OAuth")]
      [DefaultValue("")]
      [DisplayName("OAuth Verifier")]
      [Description("The verifier code returned from the OAuth authorization URL.")]
      [RefreshProperties(RefreshProperties.All)]
      public string OAuthVerifier {
        get {
          string value = _OAuthVerifier;
          return value;
        }
        set {
          _OAuthVerifier = value;
          // Plain string, empty by default, and reset to empty by Clear and Remove.
          SetValue("OAuth Verifier", value);
        }
      }

      /// <summary>
      /// Use offline mode to get the data from the cache instead of the live source.
      /// </summary>
      [CategoryAttribute("Caching")]
      [DefaultValue(false)]
      [DisplayName("Offline")]
      [Description("Use offline mode to get the data from the cache instead of the live source.")]
      [RefreshProperties(RefreshProperties.All)]
      public bool Offline {
        get {
          bool value = _Offline;
          return value;
        }
        set {
          _Offline = value;
          // Bool setting. Convert.ToBoolean rules apply when it is set from a connection string,
          // and the default false is restored by Clear and Remove.
          SetValue("Offline", value);
        }
      }

      /// <summary>
      /// These hidden properties are used only in specific use cases.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue("")]
      [DisplayName("Other")]
      [Description("These hidden properties are used only in specific use cases.")]
      [RefreshProperties(RefreshProperties.All)]
      public string Other {
        get {
          string value = _Other;
          return value;
        }
        set {
          _Other = value;
          // Plain string. Its keyword 'other' is matched before the undocumented list is
          // consulted, so it always lands in this property.
          SetValue("Other", value);
        }
      }

      /// <summary>
      /// The maximum number of results to return per page from Google Analytics.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(10000)]
      [DisplayName("Pagesize")]
      [Description("The maximum number of results to return per page from Google Analytics.")]
      [RefreshProperties(RefreshProperties.All)]
      public int Pagesize {
        get {
          int value = _Pagesize;
          return value;
        }
        set {
          _Pagesize = value;
          // A single word, so ContainsKey matches only 'Pagesize'. TryGetValue and TrySetValue
          // strip whitespace, so 'Page Size' also reaches this setter while ContainsKey('Page
          // Size') returns false. The default is 10000.
          SetValue("Pagesize", value);
        }
      }

      /// <summary>
      /// The allowed idle time for a connection before it is closed.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(60)]
      [DisplayName("Pool Idle Timeout")]
      [Description("The allowed idle time for a connection before it is closed.")]
      [RefreshProperties(RefreshProperties.All)]
      public int PoolIdleTimeout {
        get {
          int value = _PoolIdleTimeout;
          return value;
        }
        set {
          _PoolIdleTimeout = value;
          // Int setting, default 60, parsed with Convert.ToInt32 when set by keyword.
          SetValue("Pool Idle Timeout", value);
        }
      }

      /// <summary>
      /// The maximum connections in the pool.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(100)]
      [DisplayName("Pool Max Size")]
      [Description("The maximum connections in the pool.")]
      [RefreshProperties(RefreshProperties.All)]
      public int PoolMaxSize {
        get {
          int value = _PoolMaxSize;
          return value;
        }
        set {
          _PoolMaxSize = value;
          // The default is 100. Nothing here compares it with PoolMinSize, so a maximum below the
          // minimum is stored as given.
          SetValue("Pool Max Size", value);
        }
      }

      /// <summary>
      /// The minimum number of connections in the pool.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(1)]
      [DisplayName("Pool Min Size")]
      [Description("The minimum number of connections in the pool.")]
      [RefreshProperties(RefreshProperties.All)]
      public int PoolMinSize {
        get {
          int value = _PoolMinSize;
          return value;
        }
        set {
          _PoolMinSize = value;
          // The default is 1, restored by Clear and Remove. Keyword values are parsed with
          // Convert.ToInt32.
          SetValue("Pool Min Size", value);
        }
      }

      /// <summary>
      /// The max seconds to wait for an available connection.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(60)]
      [DisplayName("Pool Wait Time")]
      [Description("The max seconds to wait for an available connection.")]
      [RefreshProperties(RefreshProperties.All)]
      public int PoolWaitTime {
        get {
          int value = _PoolWaitTime;
          return value;
        }
        set {
          _PoolWaitTime = value;
          // Int setting, default 60. Values outside the Int32 range throw OverflowException in
          // TrySetValue before this setter runs.
          SetValue("Pool Wait Time", value);
        }
      }

      /// <summary>
      /// The Google Analytics View (Profile).
      /// </summary>
      [CategoryAttribute("Authentication")]
      [DefaultValue("")]
      [DisplayName("Profile")]
      [Description("The Google Analytics View (Profile).")]
      [RefreshProperties(RefreshProperties.All)]
      [MyBrowsable()]
      public string Profile {
        get {
          string value = _Profile;
          return value;
        }
        set {
          _Profile = value;
          // A single-word keyword with default empty string. The MyBrowsable attribute sits on
          // this property alongside the standard designer attributes.
          SetValue("Profile", value);
        }
      }

      /// <summary>
      /// Property ID value to be used when querying reports views in V4 schema.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue("")]
      [DisplayName("Property Id")]
      [Description("Property ID value to be used when querying reports views in V4 schema.")]
      [RefreshProperties(RefreshProperties.All)]
      [MyBrowsable()]
      public string PropertyId {
        get {
          string value = _PropertyId;
          return value;
        }
        set {
          _PropertyId = value;
          // Plain string, empty by default. 'PropertyId' and 'Property Id' both normalise to
          // 'propertyid'.
          SetValue("Property Id", value);
        }
      }

      /// <summary>
      /// The authentication type to use to authenticate to the ProxyServer proxy.
      /// </summary>
      [CategoryAttribute("Proxy")]
      [DefaultValue("BASIC")]
      [DisplayName("Proxy Auth Scheme")]
      [Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
      [RefreshProperties(RefreshProperties.All)]
      public string ProxyAuthScheme {
        get {
          string value = _ProxyAuthScheme;
          return value;
        }
        set {
          _ProxyAuthScheme = value;
          // Candidates BASIC, DIGEST, NONE, NEGOTIATE, NTLM and PROPRIETARY serve the designer
          // only. Clear and Remove restore 'BASIC'.
          SetValue("Proxy Auth Scheme", value);
        }
      }

      /// <summary>
      /// This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.
      /// </summary>
      [CategoryAttribute("Proxy")]
      [DefaultValue(true)]
      [DisplayName("Proxy Auto Detect")]
      [Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
      [RefreshProperties(RefreshProperties.All)]
      public bool ProxyAutoDetect {
        get {
          bool value = _ProxyAutoDetect;
          return value;
        }
        set {
          _ProxyAutoDetect = value;
          // This is the only bool whose default is true, and Remove restores true.
          // Convert.ToBoolean maps a null object to false, so an explicit value is needed for a
          // predictable result.
          SetValue("Proxy Auto Detect", value);
        }
      }

      /// <summary>
      /// A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .
      /// </summary>
      [CategoryAttribute("Proxy")]
      [DefaultValue("")]
      [DisplayName("Proxy Exceptions")]
      [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
      [RefreshProperties(RefreshProperties.All)]
      public string ProxyExceptions {
        get {
          string value = _ProxyExceptions;
          return value;
        }
        set {
          _ProxyExceptions = value;
          // The semicolon-separated list is kept as one string. Nothing here splits it into hosts.
          SetValue("Proxy Exceptions", value);
        }
      }

      /// <summary>
      /// A password to be used to authenticate to the ProxyServer proxy.
      /// </summary>
      [CategoryAttribute("Proxy")]
      [DefaultValue("")]
      [DisplayName("Proxy Password")]
      [Description("A password to be used to authenticate to the ProxyServer proxy.")]
      [PasswordPropertyText(true)]
      [RefreshProperties(RefreshProperties.All)]
      public string ProxyPassword {
        get {
          string value = _ProxyPassword;
          return value;
        }
        set {
          _ProxyPassword = value;
          // PasswordPropertyText changes only how a grid displays the value. The text is stored
          // and emitted like any other setting.
          SetValue("Proxy Password", value);
        }
      }

      /// <summary>
      /// The TCP port the ProxyServer proxy is running on.
      /// </summary>
      [CategoryAttribute("Proxy")]
      [DefaultValue(80)]
      [DisplayName("Proxy Port")]
      [Description("The TCP port the ProxyServer proxy is running on.")]
      [RefreshProperties(RefreshProperties.All)]
      public int ProxyPort {
        get {
          int value = _ProxyPort;
          return value;
        }
        set {
          _ProxyPort = value;
          // The default is 80. Convert.ToInt32 parses keyword values, and no port range check is
          // made.
          SetValue("Proxy Port", value);
        }
      }

      /// <summary>
      /// The hostname or IP address of a proxy to route HTTP traffic through.
      /// </summary>
      [CategoryAttribute("Proxy")]
      [DefaultValue("")]
      [DisplayName("Proxy Server")]
      [Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
      [RefreshProperties(RefreshProperties.All)]
      public string ProxyServer {
        get {
          string value = _ProxyServer;
          return value;
        }
        set {
          _ProxyServer = value;
          // Plain string, empty by default. Setting it does not change ProxyAutoDetect or any
          // other proxy field here.
          SetValue("Proxy Server", value);
        }
      }

      /// <summary>
      /// The SSL type to use when connecting to the ProxyServer proxy.
      /// </summary>
      [CategoryAttribute("Proxy")]
      [DefaultValue("AUTO")]
      [DisplayName("Proxy SSL Type")]
      [Description("The SSL type to use when connecting to the ProxyServer proxy.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
      [RefreshProperties(RefreshProperties.All)]
      public string ProxySSLType {
        get {
          string value = _ProxySSLType;
          return value;
        }
        set {
          _ProxySSLType = value;
          // Candidates AUTO, ALWAYS, NEVER and TUNNEL are not enforced. Clear and Remove restore
          // 'AUTO'.
          SetValue("Proxy SSL Type", value);
        }
      }

      /// <summary>
      /// A user name to be used to authenticate to the ProxyServer proxy.
      /// </summary>
      [CategoryAttribute("Proxy")]
      [DefaultValue("")]
      [DisplayName("Proxy User")]
      [Description("A user name to be used to authenticate to the ProxyServer proxy.")]
      [RefreshProperties(RefreshProperties.All)]
      public string ProxyUser {
        get {
          string value = _ProxyUser;
          return value;
        }
        set {
          _ProxyUser = value;
          // Plain string, empty by default, and reset by Clear and Remove.
          SetValue("Proxy User", value);
        }
      }

      /// <summary>
      /// This property indicates whether or not to include pseudo columns as columns to the table.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue("")]
      [DisplayName("Pseudo Columns")]
      [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
      [RefreshProperties(RefreshProperties.All)]
      public string PseudoColumns {
        get {
          string value = _PseudoColumns;
          return value;
        }
        set {
          _PseudoColumns = value;
          // Stored as one free-text string. Clear and Remove reset it to empty.
          SetValue("Pseudo Columns", value);
        }
      }

      /// <summary>
      /// The runtime key used for licensing.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue("")]
      [DisplayName("RTK")]
      [Description("The runtime key used for licensing.")]
      [RefreshProperties(RefreshProperties.All)]
      public string RTK {
        get {
          string value = _RTK;
          return value;
        }
        set {
          _RTK = value;
          // The compact and display forms are identical, both 'rtk' after normalisation.
          SetValue("RTK", value);
        }
      }

      /// <summary>
      /// The desired sampling level. Can be set to run faster at the cost of accuracy or for higher accuracy but a decrease in query execution speed. Note: This property only applies when Schema is set to either UnivesalAnalytics.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue("DEFAULT")]
      [DisplayName("Sampling Level")]
      [Description("The desired sampling level. Can be set to run faster at the cost of accuracy or for higher accuracy but a decrease in query execution speed. Note: This property only applies when Schema is set to either UnivesalAnalytics.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("DEFAULT,FASTER,HIGHER_PRECISION,SMALL,LARGE")]
      [RefreshProperties(RefreshProperties.All)]
      public string SamplingLevel {
        get {
          string value = _SamplingLevel;
          return value;
        }
        set {
          _SamplingLevel = value;
          // The five candidates are designer hints only. Clear and Remove restore 'DEFAULT'.
          SetValue("Sampling Level", value);
        }
      }

      /// <summary>
      /// The type of schema to use.
      /// </summary>
      [CategoryAttribute("Authentication")]
      [DefaultValue("GoogleAnalytics4")]
      [DisplayName("Schema")]
      [Description("The type of schema to use.")]
      [TypeConverter(typeof(GoogleAnalyticsConnectionStringBuilderConverter))]
      [CandidateValue("UniversalAnalytics,GoogleAnalytics4")]
      [RefreshProperties(RefreshProperties.All)]
      [MyBrowsable()]
      public string Schema {
        get {
          string value = _Schema;
          return value;
        }
        set {
          _Schema = value;
          // A single-word keyword whose default 'GoogleAnalytics4' comes back after Clear or
          // Remove. Switching it changes no other field in this class.
          SetValue("Schema", value);
        }
      }

      /// <summary>
      /// The certificate to be accepted from the server when connecting using TLS/SSL.
      /// </summary>
      [CategoryAttribute("SSL")]
      [DefaultValue("")]
      [DisplayName("SSL Server Cert")]
      [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
      [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
      [RefreshProperties(RefreshProperties.All)]
      public string SSLServerCert {
        get {
          string value = _SSLServerCert;
          return value;
        }
        set {
          _SSLServerCert = value;
          // Multi-line text entered through MultilineStringEditor is kept as one string.
          SetValue("SSL Server Cert", value);
        }
      }

      /// <summary>
      /// This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.
      /// </summary>
      [CategoryAttribute("Schema")]
      [DefaultValue("")]
      [DisplayName("Tables")]
      [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
      [RefreshProperties(RefreshProperties.All)]
      public string Tables {
        get {
          string value = _Tables;
          return value;
        }
        set {
          _Tables = value;
          // Stored as one comma-separated string. Nothing in this class splits or checks the table
          // names.
          SetValue("Tables", value);
        }
      }

      /// <summary>
      /// The value in seconds until the timeout error is thrown, canceling the operation.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(60)]
      [DisplayName("Timeout")]
      [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
      [RefreshProperties(RefreshProperties.All)]
      public int Timeout {
        get {
          int value = _Timeout;
          return value;
        }
        set {
          _Timeout = value;
          // The default is 60. Keyword values are parsed with Convert.ToInt32, and zero or
          // negative numbers are accepted.
          SetValue("Timeout", value);
        }
      }

      /// <summary>
      /// This property enables connection pooling.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(false)]
      [DisplayName("Use Connection Pooling")]
      [Description("This property enables connection pooling.")]
      [RefreshProperties(RefreshProperties.All)]
      public bool UseConnectionPooling {
        get {
          bool value = _UseConnectionPooling;
          return value;
        }
        set {
          _UseConnectionPooling = value;
          // Bool setting, default false. Convert.ToBoolean rules apply to keyword values.
          SetValue("Use Connection Pooling", value);
        }
      }

      /// <summary>
      /// This connection property can be set only when using the V4 API.
      /// </summary>
      [CategoryAttribute("")]
      [DefaultValue(false)]
      [DisplayName("Use Resource Quotas")]
      [Description("This connection property can be set only when using the V4 API.")]
      [RefreshProperties(RefreshProperties.All)]
      public bool UseResourceQuotas {
        get {
          bool value = _UseResourceQuotas;
          return value;
        }
        set {
          _UseResourceQuotas = value;
          // Bool setting, default false. Nothing here checks ApiVersion before accepting it.
          SetValue("Use Resource Quotas", value);
        }
      }

      /// <summary>
      /// The verbosity level that determines the amount of detail included in the log file.
      /// </summary>
      [CategoryAttribute("Logging")]
      [DefaultValue("1")]
      [DisplayName("Verbosity")]
      [Description("The verbosity level that determines the amount of detail included in the log file.")]
      [RefreshProperties(RefreshProperties.All)]
      public string Verbosity {
        get {
          string value = _Verbosity;
          return value;
        }
        set {
          _Verbosity = value;
          // A string, not an int, so non-numeric text is stored unchanged. The default is '1'.
          SetValue("Verbosity", value);
        }
      }

      /// <summary>
      /// Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.
      /// </summary>
      [CategoryAttribute("Schema")]
      [DefaultValue("")]
      [DisplayName("Views")]
      [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
      [RefreshProperties(RefreshProperties.All)]
      public string Views {
        get {
          string value = _Views;
          return value;
        }
        set {
          _Views = value;
          // Stored as one comma-separated string, empty by default.
          SetValue("Views", value);
        }
      }

      /// <summary>
      /// Gets and sets the string value associated with the specified key.
      /// </summary>
      public override object this[string key] {
        get {
          object value = null;
          // TryGetValue handles key normalisation, so 'Auth Scheme', 'authscheme' and 'AUTHSCHEME'
          // all return the AuthScheme field. The result is typed as string, int or bool, not the
          // stored text.
          if (TryGetValue(key, out value)) {
            return value;
          }
          // Unknown keys throw instead of returning null. Keywords on the undocumented list and
          // '_persist_' keys count as known and can come back null.
          throw InvalidKeyword(key);
        }
        set {
          // TrySetValue converts the value to the property's type, and Convert errors such as
          // FormatException propagate. There is no '_persist_' branch in TrySetValue, so assigning
          // such a key throws even though reading one succeeds.
          if (!TrySetValue(key, value)) {
            throw InvalidKeyword(key);
          }
        }
      }

      public override void Clear() {
        // The base store is emptied first. The assignments below write only fields and never call
        // setters, so the defaults are not added back to the store, and ShouldSerialize keeps them
        // out of the connection string.
        base.Clear();
        // Each default here duplicates the property's DefaultValue attribute and the value its
        // Remove branch restores. A change to one needs the same change in the other two.
        _ApiVersion = "V4";
        _AuthScheme = "Auto";
        _AutoCache = false;
        _BrowsableSchemas = "";
        _CacheConnection = "";
        _CacheLocation = "%APPDATA%\\CData\\GoogleAnalytics Data Provider";
        _CacheMetadata = false;
        _CacheProvider = "";
        _CacheTolerance = 600;
        _ConnectionLifeTime = 0;
        _DefaultFilter = "EndDate=\'Today\'";
        _FirewallPassword = "";
        _FirewallPort = 0;
        _FirewallServer = "";
        _FirewallType = "NONE";
        _FirewallUser = "";
        _IgnorePermissionsException = false;
        _IncludeEmptyRows = "TRUE";
        _InitiateOAuth = "OFF";
        _Location = "%APPDATA%\\CData\\GoogleAnalytics Data Provider\\Schema";
        _Logfile = "";
        _LogModules = "";
        _MaxLogFileCount = -1;
        _MaxLogFileSize = "100MB";
        _MaxRows = -1;
        _OAuthAccessToken = "";
        _OAuthClientId = "";
        _OAuthClientSecret = "";
        _OAuthExpiresIn = "";
        _OAuthJWTCert = "";
        _OAuthJWTCertPassword = "";
        _OAuthJWTCertSubject = "*";
        _OAuthJWTCertType = "USER";
        _OAuthJWTIssuer = "";
        _OAuthJWTSubject = "";
        _OAuthRefreshToken = "";
        _OAuthSettingsLocation = "%APPDATA%\\CData\\GoogleAnalytics Data Provider\\OAuthSettings.txt";
        _OAuthTokenTimestamp = "";
        _OAuthVerifier = "";
        _Offline = false;
        _Other = "";
        _Pagesize = 10000;
        _PoolIdleTimeout = 60;
        _PoolMaxSize = 100;
        _PoolMinSize = 1;
        _PoolWaitTime = 60;
        _Profile = "";
        _PropertyId = "";
        _ProxyAuthScheme = "BASIC";
        _ProxyAutoDetect = true;
        _ProxyExceptions = "";
        _ProxyPassword = "";
        _ProxyPort = 80;
        _ProxyServer = "";
        _ProxySSLType = "AUTO";
        _ProxyUser = "";
        _PseudoColumns = "";
        _RTK = "";
        _SamplingLevel = "DEFAULT";
        _Schema = "GoogleAnalytics4";
        _SSLServerCert = "";
        _Tables = "";
        _Timeout = 60;
        _UseConnectionPooling = false;
        _UseResourceQuotas = false;
        _Verbosity = "1";
        _Views = "";
        // Nulling the dictionary discards every undocumented value; it is recreated empty on next
        // access. The provider list cache stays as it is.
        _undocumentedProperties = null;
      }

      public override ICollection Keys {
        get {
          // Built on first read only. The ReadOnlyCollection wraps an array copied with ToArray,
          // so later reads return the same 67 display names in declaration order.
          if (_validKeyWords == null) {
        List<String> temp;
        temp = new List<String>(); temp.Add("Api Version");
        temp.Add("Auth Scheme");
        temp.Add("Auto Cache");
        temp.Add("Browsable Schemas");
        temp.Add("Cache Connection");
        temp.Add("Cache Location");
        temp.Add("Cache Metadata");
        temp.Add("Cache Provider");
        temp.Add("Cache Tolerance");
        temp.Add("Connection Life Time");
        temp.Add("Default Filter");
        temp.Add("Firewall Password");
        temp.Add("Firewall Port");
        temp.Add("Firewall Server");
        temp.Add("Firewall Type");
        temp.Add("Firewall User");
        temp.Add("Ignore Permissions Exception");
        temp.Add("Include Empty Rows");
        temp.Add("Initiate OAuth");
        temp.Add("Location");
        temp.Add("Logfile");
        temp.Add("Log Modules");
        temp.Add("Max Log File Count");
        temp.Add("Max Log File Size");
        temp.Add("Max Rows");
        temp.Add("OAuth Access Token");
        temp.Add("OAuth Client Id");
        temp.Add("OAuth Client Secret");
        temp.Add("OAuth Expires In");
        temp.Add("OAuth JWT Cert");
        temp.Add("OAuth JWT Cert Password");
        temp.Add("OAuth JWT Cert Subject");
        temp.Add("OAuth JWT Cert Type");
        temp.Add("OAuth JWT Issuer");
        temp.Add("OAuth JWT Subject");
        temp.Add("OAuth Refresh Token");
        temp.Add("OAuth Settings Location");
        temp.Add("OAuth Token Timestamp");
        temp.Add("OAuth Verifier");
        temp.Add("Offline");
        temp.Add("Other");
        temp.Add("Pagesize");
        temp.Add("Pool Idle Timeout");
        temp.Add("Pool Max Size");
        temp.Add("Pool Min Size");
        temp.Add("Pool Wait Time");
        temp.Add("Profile");
        temp.Add("Property Id");
        temp.Add("Proxy Auth Scheme");
        temp.Add("Proxy Auto Detect");
        temp.Add("Proxy Exceptions");
        temp.Add("Proxy Password");
        temp.Add("Proxy Port");
        temp.Add("Proxy Server");
        temp.Add("Proxy SSL Type");
        temp.Add("Proxy User");
        temp.Add("Pseudo Columns");
        temp.Add("RTK");
        temp.Add("Sampling Level");
        temp.Add("Schema");
        temp.Add("SSL Server Cert");
        temp.Add("Tables");
        temp.Add("Timeout");
        temp.Add("Use Connection Pooling");
        temp.Add("Use Resource Quotas");
        temp.Add("Verbosity");
        temp.Add("Views");
        _validKeyWords = new ReadOnlyCollection<string>(temp.ToArray());
          }
          // Undocumented keywords are absent from this collection. The ConnectionString getter
          // walks ProviderUndocumentedPropertyList separately to reach them.
          return _validKeyWords;
        }
      }

      public override bool Remove(string key) {
        // Only the spaced display name is tested, so Remove('ApiVersion') matches no branch and
        // returns false. base.Remove runs only after the name matches. If that keyword was never
        // set, it returns false, the remaining branches cannot match, and the field stays
        // unchanged.
        if (_comparer.Compare(key, "Api Version") == 0 && base.Remove(key)) {
          _ApiVersion = "V4";
          // The field is reset only after the base entry is gone, so both reflect the default and
          // the setting drops out of the connection string.
          return true;
        } else if (_comparer.Compare(key, "Auth Scheme") == 0 && base.Remove(key)) {
          _AuthScheme = "Auto";
          return true;
        } else if (_comparer.Compare(key, "Auto Cache") == 0 && base.Remove(key)) {
          _AutoCache = false;
          return true;
        } else if (_comparer.Compare(key, "Browsable Schemas") == 0 && base.Remove(key)) {
          _BrowsableSchemas = "";
          return true;
        } else if (_comparer.Compare(key, "Cache Connection") == 0 && base.Remove(key)) {
          _CacheConnection = "";
          return true;
        } else if (_comparer.Compare(key, "Cache Location") == 0 && base.Remove(key)) {
          _CacheLocation = "%APPDATA%\\CData\\GoogleAnalytics Data Provider";
          return true;
        } else if (_comparer.Compare(key, "Cache Metadata") == 0 && base.Remove(key)) {
          _CacheMetadata = false;
          return true;
        } else if (_comparer.Compare(key, "Cache Provider") == 0 && base.Remove(key)) {
          _CacheProvider = "";
          return true;
        } else if (_comparer.Compare(key, "Cache Tolerance") == 0 && base.Remove(key)) {
          _CacheTolerance = 600;
          return true;
        } else if (_comparer.Compare(key, "Connection Life Time") == 0 && base.Remove(key)) {
          _ConnectionLifeTime = 0;
          return true;
        } else if (_comparer.Compare(key, "Default Filter") == 0 && base.Remove(key)) {
          _DefaultFilter = "EndDate=\'Today\'";
          return true;
        } else if (_comparer.Compare(key, "Firewall Password") == 0 && base.Remove(key)) {
          _FirewallPassword = "";
          return true;
        } else if (_comparer.Compare(key, "Firewall Port") == 0 && base.Remove(key)) {
          _FirewallPort = 0;
          return true;
        } else if (_comparer.Compare(key, "Firewall Server") == 0 && base.Remove(key)) {
          _FirewallServer = "";
          return true;
        } else if (_comparer.Compare(key, "Firewall Type") == 0 && base.Remove(key)) {
          _FirewallType = "NONE";
          return true;
        } else if (_comparer.Compare(key, "Firewall User") == 0 && base.Remove(key)) {
          _FirewallUser = "";
          return true;
        } else if (_comparer.Compare(key, "Ignore Permissions Exception") == 0 && base.Remove(key)) {
          _IgnorePermissionsException = false;
          return true;
        } else if (_comparer.Compare(key, "Include Empty Rows") == 0 && base.Remove(key)) {
          _IncludeEmptyRows = "TRUE";
          return true;
        } else if (_comparer.Compare(key, "Initiate OAuth") == 0 && base.Remove(key)) {
          _InitiateOAuth = "OFF";
          return true;
        } else if (_comparer.Compare(key, "Location") == 0 && base.Remove(key)) {
          _Location = "%APPDATA%\\CData\\GoogleAnalytics Data Provider\\Schema";
          return true;
        } else if (_comparer.Compare(key, "Logfile") == 0 && base.Remove(key)) {
          _Logfile = "";
          return true;
        } else if (_comparer.Compare(key, "Log Modules") == 0 && base.Remove(key)) {
          _LogModules = "";
          return true;
        } else if (_comparer.Compare(key, "Max Log File Count") == 0 && base.Remove(key)) {
          _MaxLogFileCount = -1;
          return true;
        } else if (_comparer.Compare(key, "Max Log File Size") == 0 && base.Remove(key)) {
          _MaxLogFileSize = "100MB";
          return true;
        } else if (_comparer.Compare(key, "Max Rows") == 0 && base.Remove(key)) {
          _MaxRows = -1;
          return true;
        } else if (_comparer.Compare(key, "OAuth Access Token") == 0 && base.Remove(key)) {
          _OAuthAccessToken = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth Client Id") == 0 && base.Remove(key)) {
          _OAuthClientId = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth Client Secret") == 0 && base.Remove(key)) {
          _OAuthClientSecret = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth Expires In") == 0 && base.Remove(key)) {
          _OAuthExpiresIn = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth JWT Cert") == 0 && base.Remove(key)) {
          _OAuthJWTCert = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth JWT Cert Password") == 0 && base.Remove(key)) {
          _OAuthJWTCertPassword = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth JWT Cert Subject") == 0 && base.Remove(key)) {
          _OAuthJWTCertSubject = "*";
          return true;
        } else if (_comparer.Compare(key, "OAuth JWT Cert Type") == 0 && base.Remove(key)) {
          _OAuthJWTCertType = "USER";
          return true;
        } else if (_comparer.Compare(key, "OAuth JWT Issuer") == 0 && base.Remove(key)) {
          _OAuthJWTIssuer = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth JWT Subject") == 0 && base.Remove(key)) {
          _OAuthJWTSubject = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth Refresh Token") == 0 && base.Remove(key)) {
          _OAuthRefreshToken = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth Settings Location") == 0 && base.Remove(key)) {
          _OAuthSettingsLocation = "%APPDATA%\\CData\\GoogleAnalytics Data Provider\\OAuthSettings.txt";
          return true;
        } else if (_comparer.Compare(key, "OAuth Token Timestamp") == 0 && base.Remove(key)) {
          _OAuthTokenTimestamp = "";
          return true;
        } else if (_comparer.Compare(key, "OAuth Verifier") == 0 && base.Remove(key)) {
          _OAuthVerifier = "";
          return true;
        } else if (_comparer.Compare(key, "Offline") == 0 && base.Remove(key)) {
          _Offline = false;
          return true;
        } else if (_comparer.Compare(key, "Other") == 0 && base.Remove(key)) {
          _Other = "";
          return true;
        } else if (_comparer.Compare(key, "Pagesize") == 0 && base.Remove(key)) {
          _Pagesize = 10000;
          return true;
        } else if (_comparer.Compare(key, "Pool Idle Timeout") == 0 && base.Remove(key)) {
          _PoolIdleTimeout = 60;
          return true;
        } else if (_comparer.Compare(key, "Pool Max Size") == 0 && base.Remove(key)) {
          _PoolMaxSize = 100;
          return true;
        } else if (_comparer.Compare(key, "Pool Min Size") == 0 && base.Remove(key)) {
          _PoolMinSize = 1;
          return true;
        } else if (_comparer.Compare(key, "Pool Wait Time") == 0 && base.Remove(key)) {
          _PoolWaitTime = 60;
          return true;
        } else if (_comparer.Compare(key, "Profile") == 0 && base.Remove(key)) {
          _Profile = "";
          return true;
        } else if (_comparer.Compare(key, "Property Id") == 0 && base.Remove(key)) {
          _PropertyId = "";
          return true;
        } else if (_comparer.Compare(key, "Proxy Auth Scheme") == 0 && base.Remove(key)) {
          _ProxyAuthScheme = "BASIC";
          return true;
        } else if (_comparer.Compare(key, "Proxy Auto Detect") == 0 && base.Remove(key)) {
          _ProxyAutoDetect = true;
          return true;
        } else if (_comparer.Compare(key, "Proxy Exceptions") == 0 && base.Remove(key)) {
          _ProxyExceptions = "";
          return true;
        } else if (_comparer.Compare(key, "Proxy Password") == 0 && base.Remove(key)) {
          _ProxyPassword = "";
          return true;
        } else if (_comparer.Compare(key, "Proxy Port") == 0 && base.Remove(key)) {
          _ProxyPort = 80;
          return true;
        } else if (_comparer.Compare(key, "Proxy Server") == 0 && base.Remove(key)) {
          _ProxyServer = "";
          return true;
        } else if (_comparer.Compare(key, "Proxy SSL Type") == 0 && base.Remove(key)) {
          _ProxySSLType = "AUTO";
          return true;
        } else if (_comparer.Compare(key, "Proxy User") == 0 && base.Remove(key)) {
          _ProxyUser = "";
          return true;
        } else if (_comparer.Compare(key, "Pseudo Columns") == 0 && base.Remove(key)) {
          _PseudoColumns = "";
          return true;
        } else if (_comparer.Compare(key, "RTK") == 0 && base.Remove(key)) {
          _RTK = "";
          return true;
        } else if (_comparer.Compare(key, "Sampling Level") == 0 && base.Remove(key)) {
          _SamplingLevel = "DEFAULT";
          return true;
        } else if (_comparer.Compare(key, "Schema") == 0 && base.Remove(key)) {
          _Schema = "GoogleAnalytics4";
          return true;
        } else if (_comparer.Compare(key, "SSL Server Cert") == 0 && base.Remove(key)) {
          _SSLServerCert = "";
          return true;
        } else if (_comparer.Compare(key, "Tables") == 0 && base.Remove(key)) {
          _Tables = "";
          return true;
        } else if (_comparer.Compare(key, "Timeout") == 0 && base.Remove(key)) {
          _Timeout = 60;
          return true;
        } else if (_comparer.Compare(key, "Use Connection Pooling") == 0 && base.Remove(key)) {
          _UseConnectionPooling = false;
          return true;
        } else if (_comparer.Compare(key, "Use Resource Quotas") == 0 && base.Remove(key)) {
          _UseResourceQuotas = false;
          return true;
        } else if (_comparer.Compare(key, "Verbosity") == 0 && base.Remove(key)) {
          _Verbosity = "1";
          return true;
        } else if (_comparer.Compare(key, "Views") == 0 && base.Remove(key)) {
          _Views = "";
          return true;
        } else {
          // Undocumented and '_persist_' keys end up here. Their dictionary entries are not
          // removed by this method.
          return false;
        }
      }

      public override bool ContainsKey(string keyword) {
          // Accepts exactly two spellings per setting, compact and spaced, ignoring case. Unlike
          // TryGetValue it strips no whitespace, so 'Api  Version' with two spaces is not matched
          // here even though TryGetValue resolves it.
          if (_comparer.Compare(keyword, "ApiVersion") == 0 || _comparer.Compare(keyword, "Api Version") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "AuthScheme") == 0 || _comparer.Compare(keyword, "Auth Scheme") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "AutoCache") == 0 || _comparer.Compare(keyword, "Auto Cache") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "BrowsableSchemas") == 0 || _comparer.Compare(keyword, "Browsable Schemas") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "CacheConnection") == 0 || _comparer.Compare(keyword, "Cache Connection") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "CacheLocation") == 0 || _comparer.Compare(keyword, "Cache Location") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "CacheMetadata") == 0 || _comparer.Compare(keyword, "Cache Metadata") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "CacheProvider") == 0 || _comparer.Compare(keyword, "Cache Provider") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "CacheTolerance") == 0 || _comparer.Compare(keyword, "Cache Tolerance") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ConnectionLifeTime") == 0 || _comparer.Compare(keyword, "Connection Life Time") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "DefaultFilter") == 0 || _comparer.Compare(keyword, "Default Filter") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "FirewallPassword") == 0 || _comparer.Compare(keyword, "Firewall Password") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "FirewallPort") == 0 || _comparer.Compare(keyword, "Firewall Port") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "FirewallServer") == 0 || _comparer.Compare(keyword, "Firewall Server") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "FirewallType") == 0 || _comparer.Compare(keyword, "Firewall Type") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "FirewallUser") == 0 || _comparer.Compare(keyword, "Firewall User") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "IgnorePermissionsException") == 0 || _comparer.Compare(keyword, "Ignore Permissions Exception") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "IncludeEmptyRows") == 0 || _comparer.Compare(keyword, "Include Empty Rows") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "InitiateOAuth") == 0 || _comparer.Compare(keyword, "Initiate OAuth") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Location") == 0 || _comparer.Compare(keyword, "Location") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Logfile") == 0 || _comparer.Compare(keyword, "Logfile") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "LogModules") == 0 || _comparer.Compare(keyword, "Log Modules") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "MaxLogFileCount") == 0 || _comparer.Compare(keyword, "Max Log File Count") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "MaxLogFileSize") == 0 || _comparer.Compare(keyword, "Max Log File Size") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "MaxRows") == 0 || _comparer.Compare(keyword, "Max Rows") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthAccessToken") == 0 || _comparer.Compare(keyword, "OAuth Access Token") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthClientId") == 0 || _comparer.Compare(keyword, "OAuth Client Id") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthClientSecret") == 0 || _comparer.Compare(keyword, "OAuth Client Secret") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthExpiresIn") == 0 || _comparer.Compare(keyword, "OAuth Expires In") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthJWTCert") == 0 || _comparer.Compare(keyword, "OAuth JWT Cert") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthJWTCertPassword") == 0 || _comparer.Compare(keyword, "OAuth JWT Cert Password") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthJWTCertSubject") == 0 || _comparer.Compare(keyword, "OAuth JWT Cert Subject") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthJWTCertType") == 0 || _comparer.Compare(keyword, "OAuth JWT Cert Type") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthJWTIssuer") == 0 || _comparer.Compare(keyword, "OAuth JWT Issuer") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthJWTSubject") == 0 || _comparer.Compare(keyword, "OAuth JWT Subject") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthRefreshToken") == 0 || _comparer.Compare(keyword, "OAuth Refresh Token") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthSettingsLocation") == 0 || _comparer.Compare(keyword, "OAuth Settings Location") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthTokenTimestamp") == 0 || _comparer.Compare(keyword, "OAuth Token Timestamp") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "OAuthVerifier") == 0 || _comparer.Compare(keyword, "OAuth Verifier") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Offline") == 0 || _comparer.Compare(keyword, "Offline") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Other") == 0 || _comparer.Compare(keyword, "Other") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Pagesize") == 0 || _comparer.Compare(keyword, "Pagesize") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "PoolIdleTimeout") == 0 || _comparer.Compare(keyword, "Pool Idle Timeout") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "PoolMaxSize") == 0 || _comparer.Compare(keyword, "Pool Max Size") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "PoolMinSize") == 0 || _comparer.Compare(keyword, "Pool Min Size") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "PoolWaitTime") == 0 || _comparer.Compare(keyword, "Pool Wait Time") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Profile") == 0 || _comparer.Compare(keyword, "Profile") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "PropertyId") == 0 || _comparer.Compare(keyword, "Property Id") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ProxyAuthScheme") == 0 || _comparer.Compare(keyword, "Proxy Auth Scheme") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ProxyAutoDetect") == 0 || _comparer.Compare(keyword, "Proxy Auto Detect") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ProxyExceptions") == 0 || _comparer.Compare(keyword, "Proxy Exceptions") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ProxyPassword") == 0 || _comparer.Compare(keyword, "Proxy Password") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ProxyPort") == 0 || _comparer.Compare(keyword, "Proxy Port") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ProxyServer") == 0 || _comparer.Compare(keyword, "Proxy Server") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ProxySSLType") == 0 || _comparer.Compare(keyword, "Proxy SSL Type") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "ProxyUser") == 0 || _comparer.Compare(keyword, "Proxy User") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "PseudoColumns") == 0 || _comparer.Compare(keyword, "Pseudo Columns") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "RTK") == 0 || _comparer.Compare(keyword, "RTK") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "SamplingLevel") == 0 || _comparer.Compare(keyword, "Sampling Level") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Schema") == 0 || _comparer.Compare(keyword, "Schema") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "SSLServerCert") == 0 || _comparer.Compare(keyword, "SSL Server Cert") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Tables") == 0 || _comparer.Compare(keyword, "Tables") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Timeout") == 0 || _comparer.Compare(keyword, "Timeout") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "UseConnectionPooling") == 0 || _comparer.Compare(keyword, "Use Connection Pooling") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "UseResourceQuotas") == 0 || _comparer.Compare(keyword, "Use Resource Quotas") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Verbosity") == 0 || _comparer.Compare(keyword, "Verbosity") == 0) {
            return true;
          } else if (_comparer.Compare(keyword, "Views") == 0 || _comparer.Compare(keyword, "Views") == 0) {
            return true;
          } else {
            // Anything else, including keywords from the undocumented list, is looked up in the
            // base store. Undocumented values live in UndocumentedProperties instead, so they
            // report false here.
            return base.ContainsKey(keyword);
          }
      }

      private Exception InvalidKeyword(string keyword) {
        // Returned rather than thrown, so callers write 'throw InvalidKeyword(key)'. The message
        // comes from MessageFormatter.Format with the keyword as its single argument.
        return new ArgumentException(MessageFormatter.Format("Keyword not supported: '{0}'", new object[] { keyword }));
      }

      /// <summary>
      /// Sets the value of a specified key.
      /// </summary>
      private void SetValue(string key, object value) {
        // Writes through base[key], bypassing the overridden indexer, so no normalisation or
        // TrySetValue call happens. Non-null values are stored as text by Convert.ToString; true
        // becomes 'True' and 600 becomes '600'. The key is always the spaced display name passed
        // by the setter.
        base[key] = value == null ? null : Convert.ToString(value);
      }

      public override bool TryGetValue(string key, out object value) {
        // Normalisation removes every whitespace run and lowercases the rest; 'OAuth JWT Cert
        // Type' becomes 'oauthjwtcerttype'. The comparisons below are exact, not prefix matches. A
        // null key makes Regex.Replace throw ArgumentNullException.
        key = regex.Replace(key, string.Empty).ToLowerInvariant();
        // Starting at null means the '_persist_' branch returns null when nothing is stored under
        // the key.
        value = null;
        if (_comparer.Compare(key, "apiversion") == 0) {
          // Returns the typed value from the getter, not the base store text. For a setting never
          // assigned, this is the default from Clear.
          value = ApiVersion;
          return true;
        } else if (_comparer.Compare(key, "authscheme") == 0) {
          value = AuthScheme;
          return true;
        } else if (_comparer.Compare(key, "autocache") == 0) {
          value = AutoCache;
          return true;
        } else if (_comparer.Compare(key, "browsableschemas") == 0) {
          value = BrowsableSchemas;
          return true;
        } else if (_comparer.Compare(key, "cacheconnection") == 0) {
          value = CacheConnection;
          return true;
        } else if (_comparer.Compare(key, "cachelocation") == 0) {
          value = CacheLocation;
          return true;
        } else if (_comparer.Compare(key, "cachemetadata") == 0) {
          value = CacheMetadata;
          return true;
        } else if (_comparer.Compare(key, "cacheprovider") == 0) {
          value = CacheProvider;
          return true;
        } else if (_comparer.Compare(key, "cachetolerance") == 0) {
          value = CacheTolerance;
          return true;
        } else if (_comparer.Compare(key, "connectionlifetime") == 0) {
          value = ConnectionLifeTime;
          return true;
        } else if (_comparer.Compare(key, "defaultfilter") == 0) {
          value = DefaultFilter;
          return true;
        } else if (_comparer.Compare(key, "firewallpassword") == 0) {
          value = FirewallPassword;
          return true;
        } else if (_comparer.Compare(key, "firewallport") == 0) {
          value = FirewallPort;
          return true;
        } else if (_comparer.Compare(key, "firewallserver") == 0) {
          value = FirewallServer;
          return true;
        } else if (_comparer.Compare(key, "firewalltype") == 0) {
          value = FirewallType;
          return true;
        } else if (_comparer.Compare(key, "firewalluser") == 0) {
          value = FirewallUser;
          return true;
        } else if (_comparer.Compare(key, "ignorepermissionsexception") == 0) {
          value = IgnorePermissionsException;
          return true;
        } else if (_comparer.Compare(key, "includeemptyrows") == 0) {
          value = IncludeEmptyRows;
          return true;
        } else if (_comparer.Compare(key, "initiateoauth") == 0) {
          value = InitiateOAuth;
          return true;
        } else if (_comparer.Compare(key, "location") == 0) {
          value = Location;
          return true;
        } else if (_comparer.Compare(key, "logfile") == 0) {
          value = Logfile;
          return true;
        } else if (_comparer.Compare(key, "logmodules") == 0) {
          value = LogModules;
          return true;
        } else if (_comparer.Compare(key, "maxlogfilecount") == 0) {
          value = MaxLogFileCount;
          return true;
        } else if (_comparer.Compare(key, "maxlogfilesize") == 0) {
          value = MaxLogFileSize;
          return true;
        } else if (_comparer.Compare(key, "maxrows") == 0) {
          value = MaxRows;
          return true;
        } else if (_comparer.Compare(key, "oauthaccesstoken") == 0) {
          value = OAuthAccessToken;
          return true;
        } else if (_comparer.Compare(key, "oauthclientid") == 0) {
          value = OAuthClientId;
          return true;
        } else if (_comparer.Compare(key, "oauthclientsecret") == 0) {
          value = OAuthClientSecret;
          return true;
        } else if (_comparer.Compare(key, "oauthexpiresin") == 0) {
          value = OAuthExpiresIn;
          return true;
        } else if (_comparer.Compare(key, "oauthjwtcert") == 0) {
          value = OAuthJWTCert;
          return true;
        } else if (_comparer.Compare(key, "oauthjwtcertpassword") == 0) {
          value = OAuthJWTCertPassword;
          return true;
        } else if (_comparer.Compare(key, "oauthjwtcertsubject") == 0) {
          value = OAuthJWTCertSubject;
          return true;
        } else if (_comparer.Compare(key, "oauthjwtcerttype") == 0) {
          value = OAuthJWTCertType;
          return true;
        } else if (_comparer.Compare(key, "oauthjwtissuer") == 0) {
          value = OAuthJWTIssuer;
          return true;
        } else if (_comparer.Compare(key, "oauthjwtsubject") == 0) {
          value = OAuthJWTSubject;
          return true;
        } else if (_comparer.Compare(key, "oauthrefreshtoken") == 0) {
          value = OAuthRefreshToken;
          return true;
        } else if (_comparer.Compare(key, "oauthsettingslocation") == 0) {
          value = OAuthSettingsLocation;
          return true;
        } else if (_comparer.Compare(key, "oauthtokentimestamp") == 0) {
          value = OAuthTokenTimestamp;
          return true;
        } else if (_comparer.Compare(key, "oauthverifier") == 0) {
          value = OAuthVerifier;
          return true;
        } else if (_comparer.Compare(key, "offline") == 0) {
          value = Offline;
          return true;
        } else if (_comparer.Compare(key, "other") == 0) {
          value = Other;
          return true;
        } else if (_comparer.Compare(key, "pagesize") == 0) {
          value = Pagesize;
          return true;
        } else if (_comparer.Compare(key, "poolidletimeout") == 0) {
          value = PoolIdleTimeout;
          return true;
        } else if (_comparer.Compare(key, "poolmaxsize") == 0) {
          value = PoolMaxSize;
          return true;
        } else if (_comparer.Compare(key, "poolminsize") == 0) {
          value = PoolMinSize;
          return true;
        } else if (_comparer.Compare(key, "poolwaittime") == 0) {
          value = PoolWaitTime;
          return true;
        } else if (_comparer.Compare(key, "profile") == 0) {
          value = Profile;
          return true;
        } else if (_comparer.Compare(key, "propertyid") == 0) {
          value = PropertyId;
          return true;
        } else if (_comparer.Compare(key, "proxyauthscheme") == 0) {
          value = ProxyAuthScheme;
          return true;
        } else if (_comparer.Compare(key, "proxyautodetect") == 0) {
          value = ProxyAutoDetect;
          return true;
        } else if (_comparer.Compare(key, "proxyexceptions") == 0) {
          value = ProxyExceptions;
          return true;
        } else if (_comparer.Compare(key, "proxypassword") == 0) {
          value = ProxyPassword;
          return true;
        } else if (_comparer.Compare(key, "proxyport") == 0) {
          value = ProxyPort;
          return true;
        } else if (_comparer.Compare(key, "proxyserver") == 0) {
          value = ProxyServer;
          return true;
        } else if (_comparer.Compare(key, "proxyssltype") == 0) {
          value = ProxySSLType;
          return true;
        } else if (_comparer.Compare(key, "proxyuser") == 0) {
          value = ProxyUser;
          return true;
        } else if (_comparer.Compare(key, "pseudocolumns") == 0) {
          value = PseudoColumns;
          return true;
        } else if (_comparer.Compare(key, "rtk") == 0) {
          value = RTK;
          return true;
        } else if (_comparer.Compare(key, "samplinglevel") == 0) {
          value = SamplingLevel;
          return true;
        } else if (_comparer.Compare(key, "schema") == 0) {
          value = Schema;
          return true;
        } else if (_comparer.Compare(key, "sslservercert") == 0) {
          value = SSLServerCert;
          return true;
        } else if (_comparer.Compare(key, "tables") == 0) {
          value = Tables;
          return true;
        } else if (_comparer.Compare(key, "timeout") == 0) {
          value = Timeout;
          return true;
        } else if (_comparer.Compare(key, "useconnectionpooling") == 0) {
          value = UseConnectionPooling;
          return true;
        } else if (_comparer.Compare(key, "useresourcequotas") == 0) {
          value = UseResourceQuotas;
          return true;
        } else if (_comparer.Compare(key, "verbosity") == 0) {
          value = Verbosity;
          return true;
        } else if (_comparer.Compare(key, "views") == 0) {
          value = Views;
          return true;
        } else if (ProviderUndocumentedPropertyList.Contains(key)) {
          if (UndocumentedProperties.ContainsKey(key)) value = UndocumentedProperties[key]; else value = null;
          return true;
        } else if (key.StartsWith("_persist_")) {
          if (UndocumentedProperties.ContainsKey(key)) value = UndocumentedProperties[key];
          return true;
        } else {
          // Returning false here makes the indexer getter throw through InvalidKeyword.
          return false;
        }
      }

      internal Dictionary<string, string> UndocumentedProperties
      {
        get {
          // Created lazily, so Clear can drop all values just by nulling the field. Keys must use
          // the normalised lowercase form because this Dictionary compares case-sensitively.
          if (_undocumentedProperties == null) _undocumentedProperties = new Dictionary<string, string>();
          return _undocumentedProperties;
        }
      }

      private List<string> ProviderUndocumentedPropertyList
      {
        get {
          // Built once per instance from the static factory, which allocates a new List on every
          // call, so instances never share one list.
          if (_providerUndocumentedPropertyList == null) _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
          return _providerUndocumentedPropertyList;
        }
      }

      private static List<string> GetDefaultUndocumentedPropertyList()
      {
        // Each entry is lowercase with no whitespace, to match the normalised keys tested with
        // List.Contains, which compares ordinally and case-sensitively. An entry in mixed case or
        // containing a space would never match.
        return new List<string>(new string[] {
          "allowloadlocalinfile","allowlocalinfile","allownormalizebitasbool","allowreadonlycolumnsinupdate","batchsize","booleanasbit","booleancolumnsize","cachecommandtimeout","cachedriver","cacheoptions","cacheschema","cachestatusconnection","cachestatusprovider","cachetransactionsize",
          "charset","checkpromptmode","class","clientculture","connectonopen","connecttimeout","contentbidiformatstr","convertdatetimetogmt",
          "culture","customizedlog","database","datestringformat","datetimestringformat","dbtable","defaultcolumnsize","defaultdecimalprecision",
          "defaultdecimalscale","defaultdomain","defaultlongvarcharcolumnsize","defaulttimestampscale","directquerylimit","disabletelemetry","driver","emptydatevalue",
          "enabledscripttypes","enableforeignkeydetection","enableloosecriteriaevaluation","enablemultipesyncs","enablepowerbicriteriamodifier","encalgo","enciv","enckey",
          "enckeylen","excludeembeddedschemas","executestoredprocforschema","fetchsize","hideconnectionstringinlog","hidecustomerdatainexceptions","hideproperties","identifierquotestring",
          "ignoretypeerrors","ignoretypes","includedualtable","includesynonyms","invariantdecimalstring","jar","jdbcdriverclassname","jdbcurl",
          "limitkeysize","logprefix","mapbiginttovarchar","maptoint","maptolongvarchar","maptowvarchar","maximumcolumnsize","maxkeycolumnsize",
          "maxprecision","maxthreads","metadatabidiformatstr","minimumdatetime","oauthencryptkey","odadriverclass","odajndiname","odapassword",
          "odapropertyconfigid","odaurl","odauser","oemkey","password","pli","preferreddateformats","preloaddatalocation",
          "prompt","providerpermissions","pwd","query","querycache","remarksreporting","replaceinvaliddateswithnull","replaceinvalidtypeswithnull",
          "replicateignoredeletederrors","replicateinterval","replicatestartdate","reportmetadataexceptions","returncatalog","returnschema","returnviewsastables","schemacacheduration",
          "scope","selectmethod","setbigstringtryclob","sslcert","supportaccesslinkedmode","supportenhancedsql","supportnativedatatype","supportscatalogsintabledefinitions",
          "supportsschemasintabledefinitions","testpooledconnection","throwskeynotfound","timestringformat","transactionasbatch","uid","uppercaseidentifiers","url",
          "usecacheinaccesslinkedmode","usedefaultdimensions","usedefaultmetrics","useinternalsecurityapi","user","useragent","userdefinedviews","username",
          "userviewsschemaname","validatestoredprocedureparameters"});
      }

      /// <summary>
      /// Attempts to set the value associated with the specified key.
      /// </summary>
      private bool TrySetValue(string key, object value) {
        // Uses the same normalisation as TryGetValue, so both agree on keyword spelling. A null
        // key throws ArgumentNullException from Regex.Replace before any branch runs.
        key = regex.Replace(key, string.Empty).ToLowerInvariant();
        if (_comparer.Compare(key, "apiversion") == 0) {
          // String settings use Convert.ToString, which returns an empty string for a null object,
          // so a null value stores '' rather than null.
          ApiVersion = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "authscheme") == 0) {
          AuthScheme = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "autocache") == 0) {
          // Bool settings use Convert.ToBoolean: 'True' and 'false' parse, and null gives false.
          // Other text such as '1' throws FormatException, and the field stays as it was.
          AutoCache = Convert.ToBoolean(value);
          return true;
        } else if (_comparer.Compare(key, "browsableschemas") == 0) {
          BrowsableSchemas = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "cacheconnection") == 0) {
          CacheConnection = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "cachelocation") == 0) {
          CacheLocation = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "cachemetadata") == 0) {
          CacheMetadata = Convert.ToBoolean(value);
          return true;
        } else if (_comparer.Compare(key, "cacheprovider") == 0) {
          CacheProvider = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "cachetolerance") == 0) {
          // Int settings use Convert.ToInt32: '600' becomes 600 and null becomes 0. Non-numeric
          // text throws FormatException and out-of-range text throws OverflowException, either way
          // before the property setter runs.
          CacheTolerance = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "connectionlifetime") == 0) {
          ConnectionLifeTime = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "defaultfilter") == 0) {
          DefaultFilter = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "firewallpassword") == 0) {
          FirewallPassword = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "firewallport") == 0) {
          FirewallPort = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "firewallserver") == 0) {
          FirewallServer = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "firewalltype") == 0) {
          FirewallType = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "firewalluser") == 0) {
          FirewallUser = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "ignorepermissionsexception") == 0) {
          IgnorePermissionsException = Convert.ToBoolean(value);
          return true;
        } else if (_comparer.Compare(key, "includeemptyrows") == 0) {
          IncludeEmptyRows = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "initiateoauth") == 0) {
          InitiateOAuth = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "location") == 0) {
          Location = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "logfile") == 0) {
          Logfile = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "logmodules") == 0) {
          LogModules = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "maxlogfilecount") == 0) {
          MaxLogFileCount = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "maxlogfilesize") == 0) {
          MaxLogFileSize = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "maxrows") == 0) {
          MaxRows = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "oauthaccesstoken") == 0) {
          OAuthAccessToken = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthclientid") == 0) {
          OAuthClientId = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthclientsecret") == 0) {
          OAuthClientSecret = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthexpiresin") == 0) {
          OAuthExpiresIn = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthjwtcert") == 0) {
          OAuthJWTCert = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthjwtcertpassword") == 0) {
          OAuthJWTCertPassword = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthjwtcertsubject") == 0) {
          OAuthJWTCertSubject = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthjwtcerttype") == 0) {
          OAuthJWTCertType = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthjwtissuer") == 0) {
          OAuthJWTIssuer = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthjwtsubject") == 0) {
          OAuthJWTSubject = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthrefreshtoken") == 0) {
          OAuthRefreshToken = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthsettingslocation") == 0) {
          OAuthSettingsLocation = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthtokentimestamp") == 0) {
          OAuthTokenTimestamp = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "oauthverifier") == 0) {
          OAuthVerifier = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "offline") == 0) {
          Offline = Convert.ToBoolean(value);
          return true;
        } else if (_comparer.Compare(key, "other") == 0) {
          Other = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "pagesize") == 0) {
          Pagesize = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "poolidletimeout") == 0) {
          PoolIdleTimeout = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "poolmaxsize") == 0) {
          PoolMaxSize = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "poolminsize") == 0) {
          PoolMinSize = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "poolwaittime") == 0) {
          PoolWaitTime = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "profile") == 0) {
          Profile = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "propertyid") == 0) {
          PropertyId = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "proxyauthscheme") == 0) {
          ProxyAuthScheme = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "proxyautodetect") == 0) {
          ProxyAutoDetect = Convert.ToBoolean(value);
          return true;
        } else if (_comparer.Compare(key, "proxyexceptions") == 0) {
          ProxyExceptions = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "proxypassword") == 0) {
          ProxyPassword = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "proxyport") == 0) {
          ProxyPort = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "proxyserver") == 0) {
          ProxyServer = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "proxyssltype") == 0) {
          ProxySSLType = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "proxyuser") == 0) {
          ProxyUser = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "pseudocolumns") == 0) {
          PseudoColumns = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "rtk") == 0) {
          RTK = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "samplinglevel") == 0) {
          SamplingLevel = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "schema") == 0) {
          Schema = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "sslservercert") == 0) {
          SSLServerCert = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "tables") == 0) {
          Tables = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "timeout") == 0) {
          Timeout = Convert.ToInt32(value);
          return true;
        } else if (_comparer.Compare(key, "useconnectionpooling") == 0) {
          UseConnectionPooling = Convert.ToBoolean(value);
          return true;
        } else if (_comparer.Compare(key, "useresourcequotas") == 0) {
          UseResourceQuotas = Convert.ToBoolean(value);
          return true;
        } else if (_comparer.Compare(key, "verbosity") == 0) {
          Verbosity = Convert.ToString(value);
          return true;
        } else if (_comparer.Compare(key, "views") == 0) {
          Views = Convert.ToString(value);
          return true;
        } else if (ProviderUndocumentedPropertyList.Contains(key)) {
          // Adds or replaces the value under the normalised key; 'Batch Size' is stored as
          // 'batchsize'. The base store is not written, so ContainsKey and ShouldSerialize see
          // nothing, and the ConnectionString getter emits the value from this dictionary.
          if (UndocumentedProperties.ContainsKey(key)) UndocumentedProperties[key] = Convert.ToString(value); else UndocumentedProperties.Add(key, Convert.ToString(value));
          return true;
        } else {
          // Every unmatched key, including any '_persist_' key, returns false here, and the
          // indexer setter then throws.
          return false;
        }
      }

      /// <summary>
      /// Shared static pattern that matches runs of whitespace. Replacing them with nothing
      /// collapses display names into the compact forms the branches compare against.
      /// </summary>
      private static Regex regex = new Regex("\\s+");
  }
}
