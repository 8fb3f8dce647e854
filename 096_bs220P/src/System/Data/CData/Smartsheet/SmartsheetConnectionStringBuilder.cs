/*
 * Maps a Smartsheet provider connection string onto 63 typed properties and back again, building
 * on DbConnectionStringBuilder. Each property keeps its value in a private field and also writes a
 * string copy into the base dictionary under its spaced display name. The base dictionary
 * therefore records which keywords were set, while the fields hold the typed values and the
 * defaults. Lookups remove whitespace and lower-case the key, so "Proxy SSL Type", "ProxySSLType"
 * and "proxyssltype" all reach one property. A fixed list of extra lower-case keywords is kept in
 * a separate dictionary. Parsing runs from the ConnectionString setter through the base class into
 * the indexer and TrySetValue, and the getter rebuilds text from the keywords that were set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace System.Data.CData.Smartsheet {
  /// <summary>
  /// The class-level attributes are component-model metadata for designers such as a property grid.
  /// The parsing, lookup and serialization below never read them, so they change only how the
  /// builder is shown, not what it accepts.
  /// </summary>
  [TypeConverter(typeof(SmartsheetConnectionStringBuilderPropertySorter))]
  [DefaultProperty("AuthScheme")]
  public class SmartsheetConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Backing fields for the 63 documented keywords. Clear and Remove both restore each one to the
    /// value that its property's DefaultValue attribute shows. A changed default therefore has to
    /// be changed in the attribute, in Clear and in Remove together.
    /// </summary>
    private String _AuthScheme;
    private bool _AutoCache;
    private String _BrowsableSchemas;
    private String _CacheConnection;
    private String _CacheLocation;
    private bool _CacheMetadata;
    private String _CacheProvider;
    private int _CacheTolerance;
    private String _CallbackURL;
    private int _ConnectionLifeTime;
    private String _FirewallPassword;
    private int _FirewallPort;
    private String _FirewallServer;
    private String _FirewallType;
    private String _FirewallUser;
    private bool _Header;
    private bool _HideFormattingCharacters;
    private bool _IgnoreRowsNotFound;
    private String _InitiateOAuth;
    private String _Location;
    private String _Logfile;
    private String _LogModules;
    private int _MaxLogFileCount;
    private String _MaxLogFileSize;
    private int _MaxRows;
    private String _OAuthAccessToken;
    private String _OAuthClientId;
    private String _OAuthClientSecret;
    private String _OAuthExpiresIn;
    private String _OAuthRefreshToken;
    private String _OAuthSettingsLocation;
    private String _OAuthTokenTimestamp;
    private String _OAuthVerifier;
    private bool _Offline;
    private String _Other;
    private int _Pagesize;
    private String _PersonalAccessToken;
    private int _PoolIdleTimeout;
    private int _PoolMaxSize;
    private int _PoolMinSize;
    private int _PoolWaitTime;
    private String _ProxyAuthScheme;
    private bool _ProxyAutoDetect;
    private String _ProxyExceptions;
    private String _ProxyPassword;
    private int _ProxyPort;
    private String _ProxyServer;
    private String _ProxySSLType;
    private String _ProxyUser;
    private String _PseudoColumns;
    private bool _Readonly;
    private String _ReportCompatibilityLevel;
    private int _RowScanDepth;
    private String _RTK;
    private String _SSLServerCert;
    private String _Tables;
    private int _Timeout;
    private String _TypeDetectionScheme;
    private bool _UseConnectionPooling;
    private bool _UseFullFilePathsAsTableNames;
    private bool _UseSimpleNames;
    private String _Verbosity;
    private String _Views;

    /// <summary>
    /// Values for the extra keywords, created on first use and set back to null by Clear. Its keys
    /// are the lower-case, whitespace-free form that TrySetValue produces, and it uses the default
    /// case-sensitive comparer.
    /// </summary>
    private Dictionary<String, String> _undocumentedProperties;
    /// <summary>
    /// Cached list of the extra keyword names that TrySetValue and TryGetValue accept.
    /// ProviderUndocumentedPropertyList fills it lazily, and unlike the values dictionary, Clear
    /// leaves it in place.
    /// </summary>
    private List<String> _providerUndocumentedPropertyList;

    /// <summary>
    /// Initializes a new instance of SmartsheetConnectionStringBuilder object.
    /// </summary>
    public SmartsheetConnectionStringBuilder() 
      : this("") {
    }

    /// <summary>
    /// Built by the Keys getter the first time it is read and reused after that for the whole life
    /// of the instance. Clear does not reset it.
    /// </summary>
    private System.Collections.ObjectModel.ReadOnlyCollection<string> _validKeyWords = null;

    /// <summary>
    /// Ordinal, case-insensitive comparer shared by Remove, ContainsKey, TryGetValue and
    /// TrySetValue. The last two lower-case the key before comparing, so ignoring case matters
    /// mainly for Remove and ContainsKey.
    /// </summary>
    StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

    /// <summary>
    /// Initializes a new instance of SmartsheetConnectionStringBuilder object.
    /// </summary>
    /// <param name="connString">connection string</param>
		public SmartsheetConnectionStringBuilder(string connString)
          {
      // Puts every field at its default and drops any extra keyword values before the string is
      // applied. Keywords that connString leaves out then report those defaults.
      Clear();
      // Assigns through this class's ConnectionString setter, which first normalizes the text with
      // the provider parser. The default constructor's empty string takes the shortcut in that
      // setter and leaves every property at its default.
      ConnectionString = connString;
    }

    /// <summary>
    /// Get/set connection string.
    /// </summary>
    public string ConnectionString {
      // Rebuilds the text rather than returning the base string. Documented keywords come first,
      // in Keys order, each written with its lower-cased spaced name and the typed value read back
      // through the indexer. Extra keywords that hold a value follow, in the order of the default
      // extra-keyword list.
      get {
        var sb = new CData.Components.ConnectionStringBuilder();
        string keyword, lowerKeyword;
        object value;
        // Keys yields spaced display names such as "Auth Scheme". Lower-casing them still finds
        // the base entries, because DbConnectionStringBuilder compares its keys without regard to
        // case.
        foreach (string str in Keys) {
          lowerKeyword = str.ToLowerInvariant();
          // The base ShouldSerialize is true only when the keyword has an entry in the base
          // dictionary, and each property setter creates that entry through SetValue. A keyword is
          // therefore emitted once it has been set, even to its default. Example: after AuthScheme
          // = "PersonalAccessToken" the output contains auth scheme, while a fresh builder emits
          // nothing for it.
          if (ShouldSerialize(lowerKeyword) && TryGetValue(lowerKeyword, out value)) {
            // The value comes from the typed field, not from the stored base text, and is
            // formatted with the invariant culture. A bool is written as "True" or "False", and an
            // int such as 600 as "600". Setting a string property to null removes its base entry,
            // so that keyword is skipped rather than written with a null value.
            sb.Add(lowerKeyword, this[lowerKeyword] == null ? null : Convert.ToString(this[lowerKeyword], System.Globalization.CultureInfo.InvariantCulture));
          }
        }
        // An extra keyword appears only if UndocumentedProperties holds it. TrySetValue adds names
        // from this list only, and they are already lower-case with no spaces.
        foreach (string str in ProviderUndocumentedPropertyList) {
          lowerKeyword = str.ToLowerInvariant();
          if (UndocumentedProperties.ContainsKey(lowerKeyword)) {
            sb.Add(lowerKeyword, UndocumentedProperties[lowerKeyword]);
          }
        }
        // Quoting, escaping and separators are left to the provider builder.
        return sb.Build();
			}
      // Parses with the provider's own parser and re-emits through its builder, so the base class
      // receives text in that builder's format. The base setter then clears this object through
      // the Clear override and assigns each pair through this class's indexer, which ends in
      // TrySetValue.
      set {
        // Null and empty text skip the provider parser. The base class treats both as an empty
        // string and only clears, so every field is left at its default.
        if (String.IsNullOrEmpty(value)) {
          base.ConnectionString = value;
          return; //shortcut to defaults
        }
        var cdac = new CData.Components.ConnectionStringParser(value);
        var sb = new CData.Components.ConnectionStringBuilder();
        CData.Components.ConnectionStringProperty prop;
        // Next returns null once the input is used up. Each attribute and value pair is passed on
        // in input order, and how repeated keywords are merged depends on the provider builder.
        while ((prop = cdac.Next()) != null)
        {
          sb.Add(prop.Attribute, prop.Value);
        }
        // An unsupported keyword makes the indexer throw the ArgumentException from
        // InvalidKeyword. A conversion failure in TrySetValue, such as non-numeric text for an int
        // keyword, also surfaces here.
        base.ConnectionString = sb.Build();
      }
    }

    /// <summary>
    /// Whether to use Personal Access Token Authentication or OAuth Authentication when connecting to Smartsheet.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(SmartsheetConnectionStringBuilderConverter))]
    [CandidateValue(@"PersonalAccessToken,OAuth")]
    [DisplayName(@"Auth Scheme")]
    [Category(@"Authentication")]
    [Description(@"Whether to use Personal Access Token Authentication or OAuth Authentication when connecting to Smartsheet.")]
    [DefaultValue(@"PersonalAccessToken")]
    public string AuthScheme
    {
      get
      {
        return _AuthScheme;
      }
      // Accepts any text, because the CandidateValue list is not checked here, so "oauth" or
      // "OAuth2" is stored as given. The base entry written next is what makes the
      // ConnectionString getter emit auth scheme. Clear and Remove restore "PersonalAccessToken".
      set
      {
        _AuthScheme = value;
        SetValue(@"Auth Scheme", value);
      }
    }

    /// <summary>
    /// Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Auto Cache")]
    [Description(@"Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
    [DefaultValue(false)]
    [Category(@"Caching")]
    public bool AutoCache
    {
      get
      {
        return _AutoCache;
      }
      // Reached from TrySetValue via Convert.ToBoolean, so "true" and "FALSE" parse while "1" or
      // "yes" throw FormatException. SetValue then stores the bool's own text, "True" or "False",
      // in the base dictionary.
      set
      {
        _AutoCache = value;
        SetValue(@"Auto Cache", value);
      }
    }

    /// <summary>
    /// This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Browsable Schemas")]
    [Description(@"This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
    [DefaultValue(@"")]
    [Category(@"Schema")]
    public string BrowsableSchemas
    {
      get
      {
        return _BrowsableSchemas;
      }
      // The comma list is kept as one string, and nothing here splits or trims it, so "SchemaA,
      // SchemaB" keeps its space. Clear and Remove restore the empty string.
      set
      {
        _BrowsableSchemas = value;
        SetValue(@"Browsable Schemas", value);
      }
    }

    /// <summary>
    /// The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Cache Connection")]
    [Description(@"The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
    [DefaultValue(@"")]
    [Category(@"Caching")]
    public string CacheConnection
    {
      get
      {
        return _CacheConnection;
      }
      // Stored verbatim, without parsing it as a nested connection string. Its relation to
      // CacheProvider and CacheLocation is not checked in this class.
      set
      {
        _CacheConnection = value;
        SetValue(@"Cache Connection", value);
      }
    }

    /// <summary>
    /// Specifies the path to the cache when caching to a file.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [DisplayName(@"Cache Location")]
    [Description(@"Specifies the path to the cache when caching to a file.")]
    [DefaultValue(@"%APPDATA%\CData\Smartsheet Data Provider")]
    [Category(@"Caching")]
    public string CacheLocation
    {
      get
      {
        return _CacheLocation;
      }
      // The default keeps the literal %APPDATA% token. Nothing in this class expands environment
      // variables, so both the stored text and the rebuilt connection string contain the token
      // unchanged.
      set
      {
        _CacheLocation = value;
        SetValue(@"Cache Location", value);
      }
    }

    /// <summary>
    /// This property determines whether or not to cache the table metadata to a file store.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Cache Metadata")]
    [Description(@"This property determines whether or not to cache the table metadata to a file store.")]
    [DefaultValue(false)]
    [Category(@"Caching")]
    public bool CacheMetadata
    {
      get
      {
        return _CacheMetadata;
      }
      // A bool keyword like AutoCache. Remove resets it to false and deletes its base entry, so it
      // then disappears from the rebuilt connection string.
      set
      {
        _CacheMetadata = value;
        SetValue(@"Cache Metadata", value);
      }
    }

    /// <summary>
    /// The name of the provider to be used to cache data.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Cache Provider")]
    [Description(@"The name of the provider to be used to cache data.")]
    [DefaultValue(@"")]
    [Category(@"Caching")]
    public string CacheProvider
    {
      get
      {
        return _CacheProvider;
      }
      // Stored without validation of the provider name. Clear and Remove restore the empty string.
      set
      {
        _CacheProvider = value;
        SetValue(@"Cache Provider", value);
      }
    }

    /// <summary>
    /// The tolerance for stale data in the cache specified in seconds when using AutoCache .
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Cache Tolerance")]
    [Description(@"The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
    [DefaultValue(600)]
    [Category(@"Caching")]
    public int CacheTolerance
    {
      get
      {
        int value = _CacheTolerance;
        return value;
      }
      // Reached from text through Convert.ToInt32, so "900" works, "15.5" throws FormatException
      // and "3000000000" throws OverflowException. Negative values are stored unchanged. Clear and
      // Remove restore 600.
      set
      {
        _CacheTolerance = value;
        SetValue(@"Cache Tolerance", value);
      }
    }

    /// <summary>
    /// The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Callback URL")]
    [Description(@"The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
    [DefaultValue(@"")]
    [Category(@"OAuth")]
    public string CallbackURL
    {
      get
      {
        return _CallbackURL;
      }
      // No URL format check is made; the text is stored and later emitted exactly as given.
      set
      {
        _CallbackURL = value;
        SetValue(@"Callback URL", value);
      }
    }

    /// <summary>
    /// The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Connection Life Time")]
    [Description(@"The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
    [DefaultValue(0)]
    [Category(@"")]
    public int ConnectionLifeTime
    {
      get
      {
        int value = _ConnectionLifeTime;
        return value;
      }
      // Clear and Remove restore 0. SetValue writes the int with Convert.ToString in the current
      // culture, while the ConnectionString getter formats the field with the invariant culture.
      set
      {
        _ConnectionLifeTime = value;
        SetValue(@"Connection Life Time", value);
      }
    }

    /// <summary>
    /// A password used to authenticate to a proxy-based firewall.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [DisplayName(@"Firewall Password")]
    [Description(@"A password used to authenticate to a proxy-based firewall.")]
    [DefaultValue(@"")]
    [Category(@"Firewall")]
    public string FirewallPassword
    {
      get
      {
        return _FirewallPassword;
      }
      // PasswordPropertyText only affects how a designer grid shows the value. The string is held
      // as plain text and appears in the rebuilt connection string once it has been set.
      set
      {
        _FirewallPassword = value;
        SetValue(@"Firewall Password", value);
      }
    }

    /// <summary>
    /// The TCP port for a proxy-based firewall.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Firewall Port")]
    [Description(@"The TCP port for a proxy-based firewall.")]
    [DefaultValue(0)]
    [Category(@"Firewall")]
    public int FirewallPort
    {
      get
      {
        int value = _FirewallPort;
        return value;
      }
      // Any int is stored, including 0, which is the default, and values outside the TCP port
      // range; no range check is made here.
      set
      {
        _FirewallPort = value;
        SetValue(@"Firewall Port", value);
      }
    }

    /// <summary>
    /// The name or IP address of a proxy-based firewall.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Firewall Server")]
    [Description(@"The name or IP address of a proxy-based firewall.")]
    [DefaultValue(@"")]
    [Category(@"Firewall")]
    public string FirewallServer
    {
      get
      {
        return _FirewallServer;
      }
      // Stored verbatim. Clear and Remove restore the empty string.
      set
      {
        _FirewallServer = value;
        SetValue(@"Firewall Server", value);
      }
    }

    /// <summary>
    /// The protocol used by a proxy-based firewall.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(SmartsheetConnectionStringBuilderConverter))]
    [CandidateValue(@"NONE,TUNNEL,SOCKS4,SOCKS5")]
    [DisplayName(@"Firewall Type")]
    [Description(@"The protocol used by a proxy-based firewall.")]
    [DefaultValue(@"NONE")]
    [Category(@"Firewall")]
    public string FirewallType
    {
      get
      {
        return _FirewallType;
      }
      // Its candidates are NONE, TUNNEL, SOCKS4 and SOCKS5, but case and spelling are not checked.
      // Remove restores "NONE".
      set
      {
        _FirewallType = value;
        SetValue(@"Firewall Type", value);
      }
    }

    /// <summary>
    /// The user name to use to authenticate with a proxy-based firewall.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Firewall User")]
    [Description(@"The user name to use to authenticate with a proxy-based firewall.")]
    [DefaultValue(@"")]
    [Category(@"Firewall")]
    public string FirewallUser
    {
      get
      {
        return _FirewallUser;
      }
      // Stored verbatim. Clear and Remove restore the empty string.
      set
      {
        _FirewallUser = value;
        SetValue(@"Firewall User", value);
      }
    }
    /// <summary>
    /// Indicates whether or not the provider should detect column names from the first row.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Header")]
    [Description(@"Indicates whether or not the provider should detect column names from the first row.")]
    [DefaultValue(false)]
    [Category(@"")]
    public bool Header
    {
      get
      {
        return _Header;
      }
      // A null written through the indexer becomes false via Convert.ToBoolean instead of removing
      // the keyword, so Header is then emitted as False. The keyword has a single spelling in
      // every lookup.
      set
      {
        _Header = value;
        SetValue(@"Header", value);
      }
    }

    /// <summary>
    /// Set to True if you want to hide currency symbols and percentage signs in numeric values. This will also convert these columns from varchar to double. Only works if TypeDetectionScheme is set to RowScan and at least the first RowScanDepth values for that column are convertable to double.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Hide Formatting Characters")]
    [Description(@"Set to True if you want to hide currency symbols and percentage signs in numeric values. This will also convert these columns from varchar to double. Only works if TypeDetectionScheme is set to RowScan and at least the first RowScanDepth values for that column are convertable to double.")]
    [DefaultValue(false)]
    [Category(@"")]
    public bool HideFormattingCharacters
    {
      get
      {
        return _HideFormattingCharacters;
      }
      // Only stores the flag. The dependence on TypeDetectionScheme and RowScanDepth described for
      // it is not checked when either of them is set.
      set
      {
        _HideFormattingCharacters = value;
        SetValue(@"Hide Formatting Characters", value);
      }
    }

    /// <summary>
    /// If set to false and any of the specified Row IDs are not found, no rows will be deleted, and a 'not found' error will be returned.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Ignore Rows Not Found")]
    [Description(@"If set to false and any of the specified Row IDs are not found, no rows will be deleted, and a 'not found' error will be returned.")]
    [DefaultValue(false)]
    [Category(@"")]
    public bool IgnoreRowsNotFound
    {
      get
      {
        return _IgnoreRowsNotFound;
      }
      // A bool with default false, following the same conversion rules as the other flags.
      set
      {
        _IgnoreRowsNotFound = value;
        SetValue(@"Ignore Rows Not Found", value);
      }
    }

    /// <summary>
    /// Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(SmartsheetConnectionStringBuilderConverter))]
    [CandidateValue(@"OFF,GETANDREFRESH,REFRESH")]
    [DisplayName(@"Initiate OAuth")]
    [Description(@"Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
    [DefaultValue(@"OFF")]
    [Category(@"OAuth")]
    public string InitiateOAuth
    {
      get
      {
        return _InitiateOAuth;
      }
      // The candidate values OFF, GETANDREFRESH and REFRESH are not enforced, so "refresh" in
      // lower case is stored as written. Remove restores "OFF".
      set
      {
        _InitiateOAuth = value;
        SetValue(@"Initiate OAuth", value);
      }
    }

    /// <summary>
    /// A path to the directory that contains the schema files defining tables, views, and stored procedures.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [DisplayName(@"Location")]
    [Description(@"A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
    [DefaultValue(@"%APPDATA%\CData\Smartsheet Data Provider\Schema")]
    [Category(@"Schema")]
    public string Location
    {
      get
      {
        return _Location;
      }
      // As with CacheLocation, the default holds the literal %APPDATA% token. The directory is
      // neither created nor checked here.
      set
      {
        _Location = value;
        SetValue(@"Location", value);
      }
    }

    /// <summary>
    /// A filepath which designates the name and location of the log file.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [DisplayName(@"Logfile")]
    [Description(@"A filepath which designates the name and location of the log file.")]
    [DefaultValue(@"")]
    [Category(@"Logging")]
    public string Logfile
    {
      get
      {
        return _Logfile;
      }
      // Clear sets it to the empty string. The path is not validated or opened by this class.
      set
      {
        _Logfile = value;
        SetValue(@"Logfile", value);
      }
    }

    /// <summary>
    /// Core modules to be included in the log file.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Log Modules")]
    [Description(@"Core modules to be included in the log file.")]
    [DefaultValue(@"")]
    [Category(@"Logging")]
    public string LogModules
    {
      get
      {
        return _LogModules;
      }
      // Stored verbatim as one string. Clear and Remove restore the empty string.
      set
      {
        _LogModules = value;
        SetValue(@"Log Modules", value);
      }
    }

    /// <summary>
    /// A string specifying the maximum file count of log files.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Max Log File Count")]
    [Description(@"A string specifying the maximum file count of log files.")]
    [DefaultValue(-1)]
    [Category(@"Logging")]
    public int MaxLogFileCount
    {
      get
      {
        int value = _MaxLogFileCount;
        return value;
      }
      // Clear and Remove restore -1. As an int keyword, text such as "5" goes through
      // Convert.ToInt32 and is written back to the base dictionary as "5".
      set
      {
        _MaxLogFileCount = value;
        SetValue(@"Max Log File Count", value);
      }
    }

    /// <summary>
    /// A string specifying the maximum size in bytes for a log file (for example, 10 MB).
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Max Log File Size")]
    [Description(@"A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
    [DefaultValue(@"100MB")]
    [Category(@"Logging")]
    public string MaxLogFileSize
    {
      get
      {
        return _MaxLogFileSize;
      }
      // Kept as text such as "100MB". No size parsing happens in this class, so any string,
      // including "10 MB" with a space, is accepted.
      set
      {
        _MaxLogFileSize = value;
        SetValue(@"Max Log File Size", value);
      }
    }

    /// <summary>
    /// Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Max Rows")]
    [Description(@"Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
    [DefaultValue(-1)]
    [Category(@"")]
    public int MaxRows
    {
      get
      {
        int value = _MaxRows;
        return value;
      }
      // Clear and Remove restore -1. Zero and negative values pass through unchanged, since no
      // range is enforced here.
      set
      {
        _MaxRows = value;
        SetValue(@"Max Rows", value);
      }
    }

    /// <summary>
    /// The access token for connecting using OAuth.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [MyBrowsable]
    [DisplayName(@"OAuth Access Token")]
    [Description(@"The access token for connecting using OAuth.")]
    [DefaultValue(@"")]
    [Category(@"OAuth")]
    public string OAuthAccessToken
    {
      get
      {
        return _OAuthAccessToken;
      }
      // The setter behaves like the other string properties: the token is stored as plain text
      // and, once set, appears in the rebuilt connection string.
      set
      {
        _OAuthAccessToken = value;
        SetValue(@"OAuth Access Token", value);
      }
    }

    /// <summary>
    /// The client Id assigned when you register your application with an OAuth authorization server.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"OAuth Client Id")]
    [Description(@"The client Id assigned when you register your application with an OAuth authorization server.")]
    [DefaultValue(@"")]
    [Category(@"OAuth")]
    public string OAuthClientId
    {
      get
      {
        return _OAuthClientId;
      }
      // Stored verbatim. Clear and Remove restore the empty string.
      set
      {
        _OAuthClientId = value;
        SetValue(@"OAuth Client Id", value);
      }
    }

    /// <summary>
    /// The client secret assigned when you register your application with an OAuth authorization server.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"OAuth Client Secret")]
    [Description(@"The client secret assigned when you register your application with an OAuth authorization server.")]
    [DefaultValue(@"")]
    [Category(@"OAuth")]
    public string OAuthClientSecret
    {
      get
      {
        return _OAuthClientSecret;
      }
      // Stored as plain text and emitted in the rebuilt connection string once set. Clear and
      // Remove restore the empty string.
      set
      {
        _OAuthClientSecret = value;
        SetValue(@"OAuth Client Secret", value);
      }
    }

    /// <summary>
    /// The lifetime in seconds of the OAuth AccessToken.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"OAuth Expires In")]
    [Description(@"The lifetime in seconds of the OAuth AccessToken.")]
    [DefaultValue(@"")]
    [Category(@"OAuth")]
    public string OAuthExpiresIn
    {
      get
      {
        return _OAuthExpiresIn;
      }
      // Held as a string, not an int, so TrySetValue uses Convert.ToString. An int such as 3600
      // written through the indexer is stored as "3600" without any range check.
      set
      {
        _OAuthExpiresIn = value;
        SetValue(@"OAuth Expires In", value);
      }
    }

    /// <summary>
    /// The OAuth refresh token for the corresponding OAuth access token.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"OAuth Refresh Token")]
    [Description(@"The OAuth refresh token for the corresponding OAuth access token.")]
    [DefaultValue(@"")]
    [Category(@"OAuth")]
    public string OAuthRefreshToken
    {
      get
      {
        return _OAuthRefreshToken;
      }
      // Stored verbatim. Clear and Remove restore the empty string.
      set
      {
        _OAuthRefreshToken = value;
        SetValue(@"OAuth Refresh Token", value);
      }
    }

    /// <summary>
    /// The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [DisplayName(@"OAuth Settings Location")]
    [Description(@"The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
    [DefaultValue(@"%APPDATA%\CData\Smartsheet Data Provider\OAuthSettings.txt")]
    [Category(@"OAuth")]
    public string OAuthSettingsLocation
    {
      get
      {
        return _OAuthSettingsLocation;
      }
      set
      {
        _OAuthSettingsLocation = value;
        SetValue(@"OAuth Settings Location", value);
      }
    }

    /// <summary>
    /// The Unix epoch timestamp in milliseconds when the current Access Token was created.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"OAuth Token Timestamp")]
    [Description(@"The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
    [DefaultValue(@"")]
    [Category(@"OAuth")]
    public string OAuthTokenTimestamp
    {
      get
      {
        return _OAuthTokenTimestamp;
      }
      // Kept as a string. A long millisecond count passed to the indexer is turned into its
      // decimal text by Convert.ToString, and the text is not parsed back.
      set
      {
        _OAuthTokenTimestamp = value;
        SetValue(@"OAuth Token Timestamp", value);
      }
    }

    /// <summary>
    /// The verifier code returned from the OAuth authorization URL.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"OAuth Verifier")]
    [Description(@"The verifier code returned from the OAuth authorization URL.")]
    [DefaultValue(@"")]
    [Category(@"OAuth")]
    public string OAuthVerifier
    {
      get
      {
        return _OAuthVerifier;
      }
      // Stored verbatim. Clear and Remove restore the empty string.
      set
      {
        _OAuthVerifier = value;
        SetValue(@"OAuth Verifier", value);
      }
    }

    /// <summary>
    /// Use offline mode to get the data from the cache instead of the live source.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Offline")]
    [Description(@"Use offline mode to get the data from the cache instead of the live source.")]
    [DefaultValue(false)]
    [Category(@"Caching")]
    public bool Offline
    {
      get
      {
        return _Offline;
      }
      // A bool with default false. The cache settings it relies on are not checked when it is
      // turned on.
      set
      {
        _Offline = value;
        SetValue(@"Offline", value);
      }
    }

    /// <summary>
    /// These hidden properties are used only in specific use cases.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Other")]
    [Description(@"These hidden properties are used only in specific use cases.")]
    [DefaultValue(@"")]
    [Category(@"")]
    public string Other
    {
      get
      {
        return _Other;
      }
      // Kept as one opaque string. Its contents are not split into keywords or checked against the
      // extra-keyword list.
      set
      {
        _Other = value;
        SetValue(@"Other", value);
      }
    }

    /// <summary>
    /// The maximum number of results to return per page from Smartsheet.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Pagesize")]
    [Description(@"The maximum number of results to return per page from Smartsheet.")]
    [DefaultValue(500)]
    [Category(@"")]
    public int Pagesize
    {
      get
      {
        int value = _Pagesize;
        return value;
      }
      // Clear and Remove restore 500. Convert.ToInt32 accepts "250" but throws FormatException on
      // an empty string, so an empty value for this keyword makes the whole ConnectionString
      // assignment fail.
      set
      {
        _Pagesize = value;
        SetValue(@"Pagesize", value);
      }
    }

    /// <summary>
    /// The Personal Access Token that can be generated from the Smartsheet UI.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Personal Access Token")]
    [Description(@"The Personal Access Token that can be generated from the Smartsheet UI.")]
    [DefaultValue(@"")]
    [Category(@"Authentication")]
    public string PersonalAccessToken
    {
      get
      {
        return _PersonalAccessToken;
      }
      // Stored as plain text and emitted once set. Clear and Remove restore the empty string.
      set
      {
        _PersonalAccessToken = value;
        SetValue(@"Personal Access Token", value);
      }
    }

    /// <summary>
    /// The allowed idle time for a connection before it is closed.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Pool Idle Timeout")]
    [Description(@"The allowed idle time for a connection before it is closed.")]
    [DefaultValue(60)]
    [Category(@"")]
    public int PoolIdleTimeout
    {
      get
      {
        int value = _PoolIdleTimeout;
        return value;
      }
      // Clear and Remove restore 60. It is an int keyword converted with Convert.ToInt32.
      set
      {
        _PoolIdleTimeout = value;
        SetValue(@"Pool Idle Timeout", value);
      }
    }

    /// <summary>
    /// The maximum connections in the pool.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Pool Max Size")]
    [Description(@"The maximum connections in the pool.")]
    [DefaultValue(100)]
    [Category(@"")]
    public int PoolMaxSize
    {
      get
      {
        int value = _PoolMaxSize;
        return value;
      }
      // Clear and Remove restore 100. No check here relates it to PoolMinSize.
      set
      {
        _PoolMaxSize = value;
        SetValue(@"Pool Max Size", value);
      }
    }

    /// <summary>
    /// The minimum number of connections in the pool.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Pool Min Size")]
    [Description(@"The minimum number of connections in the pool.")]
    [DefaultValue(1)]
    [Category(@"")]
    public int PoolMinSize
    {
      get
      {
        int value = _PoolMinSize;
        return value;
      }
      // Clear and Remove restore 1. It is an int keyword with no range check.
      set
      {
        _PoolMinSize = value;
        SetValue(@"Pool Min Size", value);
      }
    }

    /// <summary>
    /// The max seconds to wait for an available connection.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Pool Wait Time")]
    [Description(@"The max seconds to wait for an available connection.")]
    [DefaultValue(60)]
    [Category(@"")]
    public int PoolWaitTime
    {
      get
      {
        int value = _PoolWaitTime;
        return value;
      }
      // Clear and Remove restore 60. It is an int keyword converted with Convert.ToInt32.
      set
      {
        _PoolWaitTime = value;
        SetValue(@"Pool Wait Time", value);
      }
    }

    /// <summary>
    /// The authentication type to use to authenticate to the ProxyServer proxy.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(SmartsheetConnectionStringBuilderConverter))]
    [CandidateValue(@"BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
    [DisplayName(@"Proxy Auth Scheme")]
    [Description(@"The authentication type to use to authenticate to the ProxyServer proxy.")]
    [DefaultValue(@"BASIC")]
    [Category(@"Proxy")]
    public string ProxyAuthScheme
    {
      get
      {
        return _ProxyAuthScheme;
      }
      // Its candidates are BASIC, DIGEST, NONE, NEGOTIATE, NTLM and PROPRIETARY, but none of them
      // is enforced. Clear and Remove restore "BASIC".
      set
      {
        _ProxyAuthScheme = value;
        SetValue(@"Proxy Auth Scheme", value);
      }
    }

    /// <summary>
    /// This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you&#39;ll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Proxy Auto Detect")]
    [Description(@"This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
    [DefaultValue(true)]
    [Category(@"Proxy")]
    public bool ProxyAutoDetect
    {
      get
      {
        return _ProxyAutoDetect;
      }
      // This is the only bool whose default is true. Clear and Remove both restore true, so
      // removing the keyword turns auto-detection back on rather than clearing a flag.
      set
      {
        _ProxyAutoDetect = value;
        SetValue(@"Proxy Auto Detect", value);
      }
    }

    /// <summary>
    /// A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Proxy Exceptions")]
    [Description(@"A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
    [DefaultValue(@"")]
    [Category(@"Proxy")]
    public string ProxyExceptions
    {
      get
      {
        return _ProxyExceptions;
      }
      // The semicolon list is not split here; it is stored and emitted as one string.
      set
      {
        _ProxyExceptions = value;
        SetValue(@"Proxy Exceptions", value);
      }
    }

    /// <summary>
    /// A password to be used to authenticate to the ProxyServer proxy.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [DisplayName(@"Proxy Password")]
    [Description(@"A password to be used to authenticate to the ProxyServer proxy.")]
    [DefaultValue(@"")]
    [Category(@"Proxy")]
    public string ProxyPassword
    {
      get
      {
        return _ProxyPassword;
      }
      // PasswordPropertyText affects only how a designer shows the value. The string itself is
      // held as plain text and emitted once set.
      set
      {
        _ProxyPassword = value;
        SetValue(@"Proxy Password", value);
      }
    }

    /// <summary>
    /// The TCP port the ProxyServer proxy is running on.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Proxy Port")]
    [Description(@"The TCP port the ProxyServer proxy is running on.")]
    [DefaultValue(80)]
    [Category(@"Proxy")]
    public int ProxyPort
    {
      get
      {
        int value = _ProxyPort;
        return value;
      }
      // Clear and Remove restore 80. It is an int keyword with no port range check.
      set
      {
        _ProxyPort = value;
        SetValue(@"Proxy Port", value);
      }
    }

    /// <summary>
    /// The hostname or IP address of a proxy to route HTTP traffic through.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Proxy Server")]
    [Description(@"The hostname or IP address of a proxy to route HTTP traffic through.")]
    [DefaultValue(@"")]
    [Category(@"Proxy")]
    public string ProxyServer
    {
      get
      {
        return _ProxyServer;
      }
      // Stored verbatim. Clear and Remove restore the empty string.
      set
      {
        _ProxyServer = value;
        SetValue(@"Proxy Server", value);
      }
    }

    /// <summary>
    /// The SSL type to use when connecting to the ProxyServer proxy.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(SmartsheetConnectionStringBuilderConverter))]
    [CandidateValue(@"AUTO,ALWAYS,NEVER,TUNNEL")]
    [DisplayName(@"Proxy SSL Type")]
    [Description(@"The SSL type to use when connecting to the ProxyServer proxy.")]
    [DefaultValue(@"AUTO")]
    [Category(@"Proxy")]
    public string ProxySSLType
    {
      get
      {
        return _ProxySSLType;
      }
      // Its candidates are AUTO, ALWAYS, NEVER and TUNNEL, but they are not enforced. Clear and
      // Remove restore "AUTO".
      set
      {
        _ProxySSLType = value;
        SetValue(@"Proxy SSL Type", value);
      }
    }

    /// <summary>
    /// A user name to be used to authenticate to the ProxyServer proxy.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Proxy User")]
    [Description(@"A user name to be used to authenticate to the ProxyServer proxy.")]
    [DefaultValue(@"")]
    [Category(@"Proxy")]
    public string ProxyUser
    {
      get
      {
        return _ProxyUser;
      }
      // Stored verbatim. Clear and Remove restore the empty string.
      set
      {
        _ProxyUser = value;
        SetValue(@"Proxy User", value);
      }
    }

    /// <summary>
    /// This property indicates whether or not to include pseudo columns as columns to the table.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Pseudo Columns")]
    [Description(@"This property indicates whether or not to include pseudo columns as columns to the table.")]
    [DefaultValue(@"")]
    [Category(@"")]
    public string PseudoColumns
    {
      get
      {
        return _PseudoColumns;
      }
      // Stored verbatim as a string. Clear and Remove restore the empty string.
      set
      {
        _PseudoColumns = value;
        SetValue(@"Pseudo Columns", value);
      }
    }

    /// <summary>
    /// You can use this property to enforce read-only access to Smartsheet from the provider.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Readonly")]
    [Description(@"You can use this property to enforce read-only access to Smartsheet from the provider.")]
    [DefaultValue(false)]
    [Category(@"")]
    public bool Readonly
    {
      get
      {
        return _Readonly;
      }
      // Its keyword has no inner space in either form, so ContainsKey, Remove and TryGetValue all
      // match on "Readonly" alone. The default is false.
      set
      {
        _Readonly = value;
        SetValue(@"Readonly", value);
      }
    }

    /// <summary>
    /// Controls whether new functionality, such as multi-contact data is returned as: Backwards-compatible, text format (level 0, default) Multi-contact data (level 1) Multi-contact data (report-compatible, level 2) Multi-picklist data (level 3) .
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(SmartsheetConnectionStringBuilderConverter))]
    [CandidateValue(@"0,1,2,3")]
    [DisplayName(@"Report Compatibility Level")]
    [Description(@"Controls whether new functionality, such as multi-contact data is returned as: Backwards-compatible, text format (level 0, default) Multi-contact data (level 1) Multi-contact data (report-compatible, level 2) Multi-picklist data (level 3) .")]
    [DefaultValue(@"2")]
    [Category(@"")]
    public string ReportCompatibilityLevel
    {
      get
      {
        return _ReportCompatibilityLevel;
      }
      // Kept as a string with candidates "0" to "3". Writing the int 3 through the indexer stores
      // "3", and Clear and Remove restore "2".
      set
      {
        _ReportCompatibilityLevel = value;
        SetValue(@"Report Compatibility Level", value);
      }
    }

    /// <summary>
    /// The maximum number of rows to scan to look for the columns available in a table.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Row Scan Depth")]
    [Description(@"The maximum number of rows to scan to look for the columns available in a table.")]
    [DefaultValue(100)]
    [Category(@"")]
    public int RowScanDepth
    {
      get
      {
        int value = _RowScanDepth;
        return value;
      }
      // Clear and Remove restore 100. It is an int keyword converted with Convert.ToInt32.
      set
      {
        _RowScanDepth = value;
        SetValue(@"Row Scan Depth", value);
      }
    }

    /// <summary>
    /// The runtime key used for licensing.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"RTK")]
    [Description(@"The runtime key used for licensing.")]
    [DefaultValue(@"")]
    [Category(@"")]
    public string RTK
    {
      get
      {
        return _RTK;
      }
      // Stored and emitted like any other string keyword once set. Clear and Remove restore the
      // empty string.
      set
      {
        _RTK = value;
        SetValue(@"RTK", value);
      }
    }

    /// <summary>
    /// The certificate to be accepted from the server when connecting using TLS/SSL.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [DisplayName(@"SSL Server Cert")]
    [Description(@"The certificate to be accepted from the server when connecting using TLS/SSL.")]
    [DefaultValue(@"")]
    [Category(@"SSL")]
    public string SSLServerCert
    {
      get
      {
        return _SSLServerCert;
      }
      // The multiline editor lets a designer enter several lines. The text, line breaks included,
      // is stored unchanged.
      set
      {
        _SSLServerCert = value;
        SetValue(@"SSL Server Cert", value);
      }
    }

    /// <summary>
    /// This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Tables")]
    [Description(@"This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
    [DefaultValue(@"")]
    [Category(@"Schema")]
    public string Tables
    {
      get
      {
        return _Tables;
      }
      // The comma list is kept as one string and not split here. Clear and Remove restore the
      // empty string.
      set
      {
        _Tables = value;
        SetValue(@"Tables", value);
      }
    }

    /// <summary>
    /// The value in seconds until the timeout error is thrown, canceling the operation.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Timeout")]
    [Description(@"The value in seconds until the timeout error is thrown, canceling the operation.")]
    [DefaultValue(60)]
    [Category(@"")]
    public int Timeout
    {
      get
      {
        int value = _Timeout;
        return value;
      }
      // Clear and Remove restore 60. It is an int keyword with no range check.
      set
      {
        _Timeout = value;
        SetValue(@"Timeout", value);
      }
    }

    /// <summary>
    /// Determines how to determine the data types of columns.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(SmartsheetConnectionStringBuilderConverter))]
    [CandidateValue(@"None,RowScan")]
    [DisplayName(@"Type Detection Scheme")]
    [Description(@"Determines how to determine the data types of columns.")]
    [DefaultValue(@"RowScan")]
    [Category(@"")]
    public string TypeDetectionScheme
    {
      get
      {
        return _TypeDetectionScheme;
      }
      // Its candidates are None and RowScan, but they are not enforced. Clear and Remove restore
      // "RowScan".
      set
      {
        _TypeDetectionScheme = value;
        SetValue(@"Type Detection Scheme", value);
      }
    }

    /// <summary>
    /// This property enables connection pooling.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Use Connection Pooling")]
    [Description(@"This property enables connection pooling.")]
    [DefaultValue(false)]
    [Category(@"")]
    public bool UseConnectionPooling
    {
      get
      {
        return _UseConnectionPooling;
      }
      // A bool with default false. The pool size and timeout properties are stored whether or not
      // this flag is on.
      set
      {
        _UseConnectionPooling = value;
        SetValue(@"Use Connection Pooling", value);
      }
    }

    /// <summary>
    /// Whether or not to include the full file path in the name of an exposed table or view, corresponding to a sheet or report.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Use Full File Paths As Table Names")]
    [Description(@"Whether or not to include the full file path in the name of an exposed table or view, corresponding to a sheet or report.")]
    [DefaultValue(false)]
    [Category(@"")]
    public bool UseFullFilePathsAsTableNames
    {
      get
      {
        return _UseFullFilePathsAsTableNames;
      }
      // The longest keyword. It normalizes to "usefullfilepathsastablenames" in TryGetValue and
      // TrySetValue.
      set
      {
        _UseFullFilePathsAsTableNames = value;
        SetValue(@"Use Full File Paths As Table Names", value);
      }
    }

    /// <summary>
    /// Boolean determining if simple names should be used for tables and columns.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Use Simple Names")]
    [Description(@"Boolean determining if simple names should be used for tables and columns.")]
    [DefaultValue(false)]
    [Category(@"")]
    public bool UseSimpleNames
    {
      get
      {
        return _UseSimpleNames;
      }
      // A bool with default false, following the same conversion rules as the other flags.
      set
      {
        _UseSimpleNames = value;
        SetValue(@"Use Simple Names", value);
      }
    }

    /// <summary>
    /// The verbosity level that determines the amount of detail included in the log file.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Verbosity")]
    [Description(@"The verbosity level that determines the amount of detail included in the log file.")]
    [DefaultValue(@"1")]
    [Category(@"Logging")]
    public string Verbosity
    {
      get
      {
        return _Verbosity;
      }
      // A string, not an int, so "3" is stored as text and no level range is checked. Clear and
      // Remove restore "1".
      set
      {
        _Verbosity = value;
        SetValue(@"Verbosity", value);
      }
    }

    /// <summary>
    /// Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.
    /// </summary>
		[RefreshProperties(RefreshProperties.All)]
    [DisplayName(@"Views")]
    [Description(@"Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
    [DefaultValue(@"")]
    [Category(@"Schema")]
    public string Views
    {
      get
      {
        return _Views;
      }
      // The comma list is kept as one string and not split here. Clear and Remove restore the
      // empty string.
      set
      {
        _Views = value;
        SetValue(@"Views", value);
      }
    }

    /// <summary>
    /// Routes by name to the typed properties rather than reading the base dictionary. Both reads
    /// and writes normalize the key, and a key that neither TryGetValue nor TrySetValue recognizes
    /// raises ArgumentException.
    /// </summary>
    public override object this[string key] {
      get {
        object value = null;
        // TryGetValue returns true for every documented keyword, every listed extra keyword and
        // every key with the _persist_ prefix, even when nothing was set. For those, the getter
        // returns a default or null instead of throwing.
        if (TryGetValue(key, out value)) {
          return value;
        }
        throw InvalidKeyword(key);
      }
      set {
        // This is also the path the base ConnectionString setter uses for each parsed pair.
        // Conversion exceptions from TrySetValue, such as FormatException, pass through unchanged.
        if (!TrySetValue(key, value)) {
          throw InvalidKeyword(key);
        }
      }
    }

    /// <summary>
    /// Runs base.Clear first, so the base dictionary, and with it every ShouldSerialize result, is
    /// emptied before the fields go back to their defaults. The base ConnectionString setter calls
    /// this override before applying the parsed pairs.
    /// </summary>
    public override void Clear() {
      base.Clear();
      _AuthScheme = @"PersonalAccessToken";
      _AutoCache = false;
      _BrowsableSchemas = @"";
      _CacheConnection = @"";
      _CacheLocation = @"%APPDATA%\CData\Smartsheet Data Provider";
      _CacheMetadata = false;
      _CacheProvider = @"";
      _CacheTolerance = 600;
      _CallbackURL = @"";
      _ConnectionLifeTime = 0;
      _FirewallPassword = @"";
      _FirewallPort = 0;
      _FirewallServer = @"";
      _FirewallType = @"NONE";
      _FirewallUser = @"";
      _Header = false;
      _HideFormattingCharacters = false;
      _IgnoreRowsNotFound = false;
      _InitiateOAuth = @"OFF";
      _Location = @"%APPDATA%\CData\Smartsheet Data Provider\Schema";
      _Logfile = @"";
      _LogModules = @"";
      _MaxLogFileCount = -1;
      _MaxLogFileSize = @"100MB";
      _MaxRows = -1;
      _OAuthAccessToken = @"";
      _OAuthClientId = @"";
      _OAuthClientSecret = @"";
      _OAuthExpiresIn = @"";
      _OAuthRefreshToken = @"";
      _OAuthSettingsLocation = @"%APPDATA%\CData\Smartsheet Data Provider\OAuthSettings.txt";
      _OAuthTokenTimestamp = @"";
      _OAuthVerifier = @"";
      _Offline = false;
      _Other = @"";
      _Pagesize = 500;
      _PersonalAccessToken = @"";
      _PoolIdleTimeout = 60;
      _PoolMaxSize = 100;
      _PoolMinSize = 1;
      _PoolWaitTime = 60;
      _ProxyAuthScheme = @"BASIC";
      _ProxyAutoDetect = true;
      _ProxyExceptions = @"";
      _ProxyPassword = @"";
      _ProxyPort = 80;
      _ProxyServer = @"";
      _ProxySSLType = @"AUTO";
      _ProxyUser = @"";
      _PseudoColumns = @"";
      _Readonly = false;
      _ReportCompatibilityLevel = @"2";
      _RowScanDepth = 100;
      _RTK = @"";
      _SSLServerCert = @"";
      _Tables = @"";
      _Timeout = 60;
      _TypeDetectionScheme = @"RowScan";
      _UseConnectionPooling = false;
      _UseFullFilePathsAsTableNames = false;
      _UseSimpleNames = false;
      _Verbosity = @"1";
      _Views = @"";
      // Dropping the dictionary discards every extra keyword value. The UndocumentedProperties
      // getter creates a new, empty one on its next use.
      _undocumentedProperties = null;
    }

    /// <summary>
    /// Returns an System.Collections.ICollection that contains the keys in the System.Data.Common.DbConnectionStringBuilder.
    /// </summary>
    public override System.Collections.ICollection Keys {
      // Returns only the 63 documented display names, never extra keywords or compact spellings.
      // The ConnectionString getter walks this list, so its order fixes the keyword order of the
      // rebuilt string.
      get {
        if (_validKeyWords == null) {
          var kws = new List<string>();
          kws.Add(@"Auth Scheme");
          kws.Add(@"Auto Cache");
          kws.Add(@"Browsable Schemas");
          kws.Add(@"Cache Connection");
          kws.Add(@"Cache Location");
          kws.Add(@"Cache Metadata");
          kws.Add(@"Cache Provider");
          kws.Add(@"Cache Tolerance");
          kws.Add(@"Callback URL");
          kws.Add(@"Connection Life Time");
          kws.Add(@"Firewall Password");
          kws.Add(@"Firewall Port");
          kws.Add(@"Firewall Server");
          kws.Add(@"Firewall Type");
          kws.Add(@"Firewall User");
          kws.Add(@"Header");
          kws.Add(@"Hide Formatting Characters");
          kws.Add(@"Ignore Rows Not Found");
          kws.Add(@"Initiate OAuth");
          kws.Add(@"Location");
          kws.Add(@"Logfile");
          kws.Add(@"Log Modules");
          kws.Add(@"Max Log File Count");
          kws.Add(@"Max Log File Size");
          kws.Add(@"Max Rows");
          kws.Add(@"OAuth Access Token");
          kws.Add(@"OAuth Client Id");
          kws.Add(@"OAuth Client Secret");
          kws.Add(@"OAuth Expires In");
          kws.Add(@"OAuth Refresh Token");
          kws.Add(@"OAuth Settings Location");
          kws.Add(@"OAuth Token Timestamp");
          kws.Add(@"OAuth Verifier");
          kws.Add(@"Offline");
          kws.Add(@"Other");
          kws.Add(@"Pagesize");
          kws.Add(@"Personal Access Token");
          kws.Add(@"Pool Idle Timeout");
          kws.Add(@"Pool Max Size");
          kws.Add(@"Pool Min Size");
          kws.Add(@"Pool Wait Time");
          kws.Add(@"Proxy Auth Scheme");
          kws.Add(@"Proxy Auto Detect");
          kws.Add(@"Proxy Exceptions");
          kws.Add(@"Proxy Password");
          kws.Add(@"Proxy Port");
          kws.Add(@"Proxy Server");
          kws.Add(@"Proxy SSL Type");
          kws.Add(@"Proxy User");
          kws.Add(@"Pseudo Columns");
          kws.Add(@"Readonly");
          kws.Add(@"Report Compatibility Level");
          kws.Add(@"Row Scan Depth");
          kws.Add(@"RTK");
          kws.Add(@"SSL Server Cert");
          kws.Add(@"Tables");
          kws.Add(@"Timeout");
          kws.Add(@"Type Detection Scheme");
          kws.Add(@"Use Connection Pooling");
          kws.Add(@"Use Full File Paths As Table Names");
          kws.Add(@"Use Simple Names");
          kws.Add(@"Verbosity");
          kws.Add(@"Views");
          // The ReadOnlyCollection wrapper keeps callers from changing the cached list that later
          // calls on this instance return.
          _validKeyWords = new System.Collections.ObjectModel.ReadOnlyCollection<string>(kws.ToArray());
        }
        return _validKeyWords;
      }
    }
    /// <summary>
    /// Removes the entry with the specified key from the System.Data.Common.DbConnectionStringBuilder instance.
    /// </summary>
    public override bool Remove(string key) {
      // Each branch matches only the spaced display name, ignoring case, and resets the field only
      // when the base dictionary actually held the key. Example: after AutoCache = true,
      // Remove("auto cache") deletes the base entry, sets the field back to false and returns
      // true. Remove("AutoCache") matches no branch and returns false, leaving both in place.
      if ((_comparer.Compare(key, @"Auth Scheme") == 0) && base.Remove(key)) {
        _AuthScheme = @"PersonalAccessToken";
        return true;
      }
      if ((_comparer.Compare(key, @"Auto Cache") == 0) && base.Remove(key)) {
        _AutoCache = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Browsable Schemas") == 0) && base.Remove(key)) {
        _BrowsableSchemas = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Cache Connection") == 0) && base.Remove(key)) {
        _CacheConnection = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Cache Location") == 0) && base.Remove(key)) {
        _CacheLocation = @"%APPDATA%\CData\Smartsheet Data Provider";
        return true;
      }
      if ((_comparer.Compare(key, @"Cache Metadata") == 0) && base.Remove(key)) {
        _CacheMetadata = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Cache Provider") == 0) && base.Remove(key)) {
        _CacheProvider = @"";
        return true;
      }
      // Resets to 600 as in Clear, so after a removal the property reads 600 and the keyword is no
      // longer emitted.
      if ((_comparer.Compare(key, @"Cache Tolerance") == 0) && base.Remove(key)) {
        _CacheTolerance = 600;
        return true;
      }
      if ((_comparer.Compare(key, @"Callback URL") == 0) && base.Remove(key)) {
        _CallbackURL = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Connection Life Time") == 0) && base.Remove(key)) {
        _ConnectionLifeTime = 0;
        return true;
      }
      if ((_comparer.Compare(key, @"Firewall Password") == 0) && base.Remove(key)) {
        _FirewallPassword = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Firewall Port") == 0) && base.Remove(key)) {
        _FirewallPort = 0;
        return true;
      }
      if ((_comparer.Compare(key, @"Firewall Server") == 0) && base.Remove(key)) {
        _FirewallServer = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Firewall Type") == 0) && base.Remove(key)) {
        _FirewallType = @"NONE";
        return true;
      }
      if ((_comparer.Compare(key, @"Firewall User") == 0) && base.Remove(key)) {
        _FirewallUser = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Header") == 0) && base.Remove(key)) {
        _Header = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Hide Formatting Characters") == 0) && base.Remove(key)) {
        _HideFormattingCharacters = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Ignore Rows Not Found") == 0) && base.Remove(key)) {
        _IgnoreRowsNotFound = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Initiate OAuth") == 0) && base.Remove(key)) {
        _InitiateOAuth = @"OFF";
        return true;
      }
      if ((_comparer.Compare(key, @"Location") == 0) && base.Remove(key)) {
        _Location = @"%APPDATA%\CData\Smartsheet Data Provider\Schema";
        return true;
      }
      if ((_comparer.Compare(key, @"Logfile") == 0) && base.Remove(key)) {
        _Logfile = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Log Modules") == 0) && base.Remove(key)) {
        _LogModules = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Max Log File Count") == 0) && base.Remove(key)) {
        _MaxLogFileCount = -1;
        return true;
      }
      if ((_comparer.Compare(key, @"Max Log File Size") == 0) && base.Remove(key)) {
        _MaxLogFileSize = @"100MB";
        return true;
      }
      if ((_comparer.Compare(key, @"Max Rows") == 0) && base.Remove(key)) {
        _MaxRows = -1;
        return true;
      }
      if ((_comparer.Compare(key, @"OAuth Access Token") == 0) && base.Remove(key)) {
        _OAuthAccessToken = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"OAuth Client Id") == 0) && base.Remove(key)) {
        _OAuthClientId = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"OAuth Client Secret") == 0) && base.Remove(key)) {
        _OAuthClientSecret = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"OAuth Expires In") == 0) && base.Remove(key)) {
        _OAuthExpiresIn = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"OAuth Refresh Token") == 0) && base.Remove(key)) {
        _OAuthRefreshToken = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"OAuth Settings Location") == 0) && base.Remove(key)) {
        _OAuthSettingsLocation = @"%APPDATA%\CData\Smartsheet Data Provider\OAuthSettings.txt";
        return true;
      }
      if ((_comparer.Compare(key, @"OAuth Token Timestamp") == 0) && base.Remove(key)) {
        _OAuthTokenTimestamp = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"OAuth Verifier") == 0) && base.Remove(key)) {
        _OAuthVerifier = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Offline") == 0) && base.Remove(key)) {
        _Offline = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Other") == 0) && base.Remove(key)) {
        _Other = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Pagesize") == 0) && base.Remove(key)) {
        _Pagesize = 500;
        return true;
      }
      if ((_comparer.Compare(key, @"Personal Access Token") == 0) && base.Remove(key)) {
        _PersonalAccessToken = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Pool Idle Timeout") == 0) && base.Remove(key)) {
        _PoolIdleTimeout = 60;
        return true;
      }
      if ((_comparer.Compare(key, @"Pool Max Size") == 0) && base.Remove(key)) {
        _PoolMaxSize = 100;
        return true;
      }
      if ((_comparer.Compare(key, @"Pool Min Size") == 0) && base.Remove(key)) {
        _PoolMinSize = 1;
        return true;
      }
      if ((_comparer.Compare(key, @"Pool Wait Time") == 0) && base.Remove(key)) {
        _PoolWaitTime = 60;
        return true;
      }
      if ((_comparer.Compare(key, @"Proxy Auth Scheme") == 0) && base.Remove(key)) {
        _ProxyAuthScheme = @"BASIC";
        return true;
      }
      // Resets to true as in Clear, so removal restores auto-detection rather than leaving the
      // flag false.
      if ((_comparer.Compare(key, @"Proxy Auto Detect") == 0) && base.Remove(key)) {
        _ProxyAutoDetect = true;
        return true;
      }
      if ((_comparer.Compare(key, @"Proxy Exceptions") == 0) && base.Remove(key)) {
        _ProxyExceptions = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Proxy Password") == 0) && base.Remove(key)) {
        _ProxyPassword = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Proxy Port") == 0) && base.Remove(key)) {
        _ProxyPort = 80;
        return true;
      }
      if ((_comparer.Compare(key, @"Proxy Server") == 0) && base.Remove(key)) {
        _ProxyServer = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Proxy SSL Type") == 0) && base.Remove(key)) {
        _ProxySSLType = @"AUTO";
        return true;
      }
      if ((_comparer.Compare(key, @"Proxy User") == 0) && base.Remove(key)) {
        _ProxyUser = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Pseudo Columns") == 0) && base.Remove(key)) {
        _PseudoColumns = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Readonly") == 0) && base.Remove(key)) {
        _Readonly = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Report Compatibility Level") == 0) && base.Remove(key)) {
        _ReportCompatibilityLevel = @"2";
        return true;
      }
      if ((_comparer.Compare(key, @"Row Scan Depth") == 0) && base.Remove(key)) {
        _RowScanDepth = 100;
        return true;
      }
      if ((_comparer.Compare(key, @"RTK") == 0) && base.Remove(key)) {
        _RTK = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"SSL Server Cert") == 0) && base.Remove(key)) {
        _SSLServerCert = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Tables") == 0) && base.Remove(key)) {
        _Tables = @"";
        return true;
      }
      if ((_comparer.Compare(key, @"Timeout") == 0) && base.Remove(key)) {
        _Timeout = 60;
        return true;
      }
      if ((_comparer.Compare(key, @"Type Detection Scheme") == 0) && base.Remove(key)) {
        _TypeDetectionScheme = @"RowScan";
        return true;
      }
      if ((_comparer.Compare(key, @"Use Connection Pooling") == 0) && base.Remove(key)) {
        _UseConnectionPooling = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Use Full File Paths As Table Names") == 0) && base.Remove(key)) {
        _UseFullFilePathsAsTableNames = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Use Simple Names") == 0) && base.Remove(key)) {
        _UseSimpleNames = false;
        return true;
      }
      if ((_comparer.Compare(key, @"Verbosity") == 0) && base.Remove(key)) {
        _Verbosity = @"1";
        return true;
      }
      if ((_comparer.Compare(key, @"Views") == 0) && base.Remove(key)) {
        _Views = @"";
        return true;
      }
      // Keys outside the documented list, including extra keywords held in UndocumentedProperties,
      // fall through to false without changing anything.
      return false;
    }
    /// <summary>
    /// Determines whether the System.Data.Common.DbConnectionStringBuilder contains a specific keyword.
    /// </summary>
    public override bool ContainsKey(string keyword) {
      // Each branch accepts the compact and the spaced spelling, ignoring case, and returns true
      // whether or not a value was set, because each documented keyword always has a value in its
      // field. Whitespace is not removed here, so "Auth  Scheme" with two spaces reaches only the
      // base check at the end.
      if ((_comparer.Compare(keyword, @"AuthScheme") == 0) || (_comparer.Compare(keyword, @"Auth Scheme") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"AutoCache") == 0) || (_comparer.Compare(keyword, @"Auto Cache") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"BrowsableSchemas") == 0) || (_comparer.Compare(keyword, @"Browsable Schemas") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"CacheConnection") == 0) || (_comparer.Compare(keyword, @"Cache Connection") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"CacheLocation") == 0) || (_comparer.Compare(keyword, @"Cache Location") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"CacheMetadata") == 0) || (_comparer.Compare(keyword, @"Cache Metadata") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"CacheProvider") == 0) || (_comparer.Compare(keyword, @"Cache Provider") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"CacheTolerance") == 0) || (_comparer.Compare(keyword, @"Cache Tolerance") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"CallbackURL") == 0) || (_comparer.Compare(keyword, @"Callback URL") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ConnectionLifeTime") == 0) || (_comparer.Compare(keyword, @"Connection Life Time") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"FirewallPassword") == 0) || (_comparer.Compare(keyword, @"Firewall Password") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"FirewallPort") == 0) || (_comparer.Compare(keyword, @"Firewall Port") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"FirewallServer") == 0) || (_comparer.Compare(keyword, @"Firewall Server") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"FirewallType") == 0) || (_comparer.Compare(keyword, @"Firewall Type") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"FirewallUser") == 0) || (_comparer.Compare(keyword, @"Firewall User") == 0)) {
        return true;
      }
      // For single-word keywords both comparisons use the same literal, which gives the same
      // result as one comparison.
      if ((_comparer.Compare(keyword, @"Header") == 0) || (_comparer.Compare(keyword, @"Header") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"HideFormattingCharacters") == 0) || (_comparer.Compare(keyword, @"Hide Formatting Characters") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"IgnoreRowsNotFound") == 0) || (_comparer.Compare(keyword, @"Ignore Rows Not Found") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"InitiateOAuth") == 0) || (_comparer.Compare(keyword, @"Initiate OAuth") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Location") == 0) || (_comparer.Compare(keyword, @"Location") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Logfile") == 0) || (_comparer.Compare(keyword, @"Logfile") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"LogModules") == 0) || (_comparer.Compare(keyword, @"Log Modules") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"MaxLogFileCount") == 0) || (_comparer.Compare(keyword, @"Max Log File Count") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"MaxLogFileSize") == 0) || (_comparer.Compare(keyword, @"Max Log File Size") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"MaxRows") == 0) || (_comparer.Compare(keyword, @"Max Rows") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"OAuthAccessToken") == 0) || (_comparer.Compare(keyword, @"OAuth Access Token") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"OAuthClientId") == 0) || (_comparer.Compare(keyword, @"OAuth Client Id") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"OAuthClientSecret") == 0) || (_comparer.Compare(keyword, @"OAuth Client Secret") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"OAuthExpiresIn") == 0) || (_comparer.Compare(keyword, @"OAuth Expires In") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"OAuthRefreshToken") == 0) || (_comparer.Compare(keyword, @"OAuth Refresh Token") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"OAuthSettingsLocation") == 0) || (_comparer.Compare(keyword, @"OAuth Settings Location") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"OAuthTokenTimestamp") == 0) || (_comparer.Compare(keyword, @"OAuth Token Timestamp") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"OAuthVerifier") == 0) || (_comparer.Compare(keyword, @"OAuth Verifier") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Offline") == 0) || (_comparer.Compare(keyword, @"Offline") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Other") == 0) || (_comparer.Compare(keyword, @"Other") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Pagesize") == 0) || (_comparer.Compare(keyword, @"Pagesize") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"PersonalAccessToken") == 0) || (_comparer.Compare(keyword, @"Personal Access Token") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"PoolIdleTimeout") == 0) || (_comparer.Compare(keyword, @"Pool Idle Timeout") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"PoolMaxSize") == 0) || (_comparer.Compare(keyword, @"Pool Max Size") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"PoolMinSize") == 0) || (_comparer.Compare(keyword, @"Pool Min Size") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"PoolWaitTime") == 0) || (_comparer.Compare(keyword, @"Pool Wait Time") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ProxyAuthScheme") == 0) || (_comparer.Compare(keyword, @"Proxy Auth Scheme") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ProxyAutoDetect") == 0) || (_comparer.Compare(keyword, @"Proxy Auto Detect") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ProxyExceptions") == 0) || (_comparer.Compare(keyword, @"Proxy Exceptions") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ProxyPassword") == 0) || (_comparer.Compare(keyword, @"Proxy Password") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ProxyPort") == 0) || (_comparer.Compare(keyword, @"Proxy Port") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ProxyServer") == 0) || (_comparer.Compare(keyword, @"Proxy Server") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ProxySSLType") == 0) || (_comparer.Compare(keyword, @"Proxy SSL Type") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ProxyUser") == 0) || (_comparer.Compare(keyword, @"Proxy User") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"PseudoColumns") == 0) || (_comparer.Compare(keyword, @"Pseudo Columns") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Readonly") == 0) || (_comparer.Compare(keyword, @"Readonly") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"ReportCompatibilityLevel") == 0) || (_comparer.Compare(keyword, @"Report Compatibility Level") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"RowScanDepth") == 0) || (_comparer.Compare(keyword, @"Row Scan Depth") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"RTK") == 0) || (_comparer.Compare(keyword, @"RTK") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"SSLServerCert") == 0) || (_comparer.Compare(keyword, @"SSL Server Cert") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Tables") == 0) || (_comparer.Compare(keyword, @"Tables") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Timeout") == 0) || (_comparer.Compare(keyword, @"Timeout") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"TypeDetectionScheme") == 0) || (_comparer.Compare(keyword, @"Type Detection Scheme") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"UseConnectionPooling") == 0) || (_comparer.Compare(keyword, @"Use Connection Pooling") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"UseFullFilePathsAsTableNames") == 0) || (_comparer.Compare(keyword, @"Use Full File Paths As Table Names") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"UseSimpleNames") == 0) || (_comparer.Compare(keyword, @"Use Simple Names") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Verbosity") == 0) || (_comparer.Compare(keyword, @"Verbosity") == 0)) {
        return true;
      }
      if ((_comparer.Compare(keyword, @"Views") == 0) || (_comparer.Compare(keyword, @"Views") == 0)) {
        return true;
      }
      // Anything else is looked up in the base dictionary. SetValue fills it only under the
      // display names already matched above, and extra keyword values are not kept there.
      return base.ContainsKey(keyword);
    }
    /// <summary>
    /// Builds the exception but does not throw it. The indexer throws it, with a message that
    /// quotes the keyword as given, for example Keyword not supported: 'Foo'.
    /// </summary>
    Exception InvalidKeyword(string keyword) {
            return new ArgumentException(string.Format("Keyword not supported: '{0}'", keyword)); 
    }
    /// <summary>
    /// Writes through base[key], which goes straight to the base dictionary without re-entering
    /// this class's indexer. A null value removes the key, so that keyword stops being serialized.
    /// Other values are stored as the current-culture text from Convert.ToString.
    /// </summary>
    private void SetValue(string key, object value) {
      base[key] = value == null ? null : Convert.ToString(value);
    }

    /// <summary>
    /// Matches runs of any whitespace, including tabs. It is shared by all instances and turns
    /// "Proxy SSL Type" into "ProxySSLType" before lower-casing.
    /// </summary>
    private static Regex regex = new Regex(@"\s+");

    /// <summary>
    /// Normalizes the key, then tests it against each documented name in turn. A null key makes
    /// regex.Replace throw ArgumentNullException before any test runs.
    /// </summary>
    public override bool TryGetValue(string key, out object value) {
      // Example: "Use Simple Names", "UseSimpleNames" and "use  simple names" all become
      // "usesimplenames", so any of these spellings works for reads and writes.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      value = null;

      if(_comparer.Compare(key, @"authscheme") == 0) {
        value = AuthScheme;
        return true;
      }
      if(_comparer.Compare(key, @"autocache") == 0) {
        value = AutoCache;
        return true;
      }
      if(_comparer.Compare(key, @"browsableschemas") == 0) {
        value = BrowsableSchemas;
        return true;
      }
      if(_comparer.Compare(key, @"cacheconnection") == 0) {
        value = CacheConnection;
        return true;
      }
      if(_comparer.Compare(key, @"cachelocation") == 0) {
        value = CacheLocation;
        return true;
      }
      if(_comparer.Compare(key, @"cachemetadata") == 0) {
        value = CacheMetadata;
        return true;
      }
      if(_comparer.Compare(key, @"cacheprovider") == 0) {
        value = CacheProvider;
        return true;
      }
      if(_comparer.Compare(key, @"cachetolerance") == 0) {
        // The value is typed, not text. Strings come back as strings and bools and ints are boxed,
        // so a fresh builder returns the boxed int 600 here rather than "600".
        value = CacheTolerance;
        return true;
      }
      if(_comparer.Compare(key, @"callbackurl") == 0) {
        value = CallbackURL;
        return true;
      }
      if(_comparer.Compare(key, @"connectionlifetime") == 0) {
        value = ConnectionLifeTime;
        return true;
      }
      if(_comparer.Compare(key, @"firewallpassword") == 0) {
        value = FirewallPassword;
        return true;
      }
      if(_comparer.Compare(key, @"firewallport") == 0) {
        value = FirewallPort;
        return true;
      }
      if(_comparer.Compare(key, @"firewallserver") == 0) {
        value = FirewallServer;
        return true;
      }
      if(_comparer.Compare(key, @"firewalltype") == 0) {
        value = FirewallType;
        return true;
      }
      if(_comparer.Compare(key, @"firewalluser") == 0) {
        value = FirewallUser;
        return true;
      }
      if(_comparer.Compare(key, @"header") == 0) {
        value = Header;
        return true;
      }
      if(_comparer.Compare(key, @"hideformattingcharacters") == 0) {
        value = HideFormattingCharacters;
        return true;
      }
      if(_comparer.Compare(key, @"ignorerowsnotfound") == 0) {
        value = IgnoreRowsNotFound;
        return true;
      }
      if(_comparer.Compare(key, @"initiateoauth") == 0) {
        value = InitiateOAuth;
        return true;
      }
      if(_comparer.Compare(key, @"location") == 0) {
        value = Location;
        return true;
      }
      if(_comparer.Compare(key, @"logfile") == 0) {
        value = Logfile;
        return true;
      }
      if(_comparer.Compare(key, @"logmodules") == 0) {
        value = LogModules;
        return true;
      }
      if(_comparer.Compare(key, @"maxlogfilecount") == 0) {
        value = MaxLogFileCount;
        return true;
      }
      if(_comparer.Compare(key, @"maxlogfilesize") == 0) {
        value = MaxLogFileSize;
        return true;
      }
      if(_comparer.Compare(key, @"maxrows") == 0) {
        value = MaxRows;
        return true;
      }
      if(_comparer.Compare(key, @"oauthaccesstoken") == 0) {
        value = OAuthAccessToken;
        return true;
      }
      if(_comparer.Compare(key, @"oauthclientid") == 0) {
        value = OAuthClientId;
        return true;
      }
      if(_comparer.Compare(key, @"oauthclientsecret") == 0) {
        value = OAuthClientSecret;
        return true;
      }
      if(_comparer.Compare(key, @"oauthexpiresin") == 0) {
        value = OAuthExpiresIn;
        return true;
      }
      if(_comparer.Compare(key, @"oauthrefreshtoken") == 0) {
        value = OAuthRefreshToken;
        return true;
      }
      if(_comparer.Compare(key, @"oauthsettingslocation") == 0) {
        value = OAuthSettingsLocation;
        return true;
      }
      if(_comparer.Compare(key, @"oauthtokentimestamp") == 0) {
        value = OAuthTokenTimestamp;
        return true;
      }
      if(_comparer.Compare(key, @"oauthverifier") == 0) {
        value = OAuthVerifier;
        return true;
      }
      if(_comparer.Compare(key, @"offline") == 0) {
        value = Offline;
        return true;
      }
      if(_comparer.Compare(key, @"other") == 0) {
        value = Other;
        return true;
      }
      // Returns the field even when the keyword was never set, so a fresh builder reports 500 here
      // while its connection string omits pagesize.
      if(_comparer.Compare(key, @"pagesize") == 0) {
        value = Pagesize;
        return true;
      }
      if(_comparer.Compare(key, @"personalaccesstoken") == 0) {
        value = PersonalAccessToken;
        return true;
      }
      if(_comparer.Compare(key, @"poolidletimeout") == 0) {
        value = PoolIdleTimeout;
        return true;
      }
      if(_comparer.Compare(key, @"poolmaxsize") == 0) {
        value = PoolMaxSize;
        return true;
      }
      if(_comparer.Compare(key, @"poolminsize") == 0) {
        value = PoolMinSize;
        return true;
      }
      if(_comparer.Compare(key, @"poolwaittime") == 0) {
        value = PoolWaitTime;
        return true;
      }
      if(_comparer.Compare(key, @"proxyauthscheme") == 0) {
        value = ProxyAuthScheme;
        return true;
      }
      if(_comparer.Compare(key, @"proxyautodetect") == 0) {
        value = ProxyAutoDetect;
        return true;
      }
      if(_comparer.Compare(key, @"proxyexceptions") == 0) {
        value = ProxyExceptions;
        return true;
      }
      if(_comparer.Compare(key, @"proxypassword") == 0) {
        value = ProxyPassword;
        return true;
      }
      if(_comparer.Compare(key, @"proxyport") == 0) {
        value = ProxyPort;
        return true;
      }
      if(_comparer.Compare(key, @"proxyserver") == 0) {
        value = ProxyServer;
        return true;
      }
      if(_comparer.Compare(key, @"proxyssltype") == 0) {
        value = ProxySSLType;
        return true;
      }
      if(_comparer.Compare(key, @"proxyuser") == 0) {
        value = ProxyUser;
        return true;
      }
      if(_comparer.Compare(key, @"pseudocolumns") == 0) {
        value = PseudoColumns;
        return true;
      }
      if(_comparer.Compare(key, @"readonly") == 0) {
        value = Readonly;
        return true;
      }
      if(_comparer.Compare(key, @"reportcompatibilitylevel") == 0) {
        value = ReportCompatibilityLevel;
        return true;
      }
      if(_comparer.Compare(key, @"rowscandepth") == 0) {
        value = RowScanDepth;
        return true;
      }
      if(_comparer.Compare(key, @"rtk") == 0) {
        value = RTK;
        return true;
      }
      if(_comparer.Compare(key, @"sslservercert") == 0) {
        value = SSLServerCert;
        return true;
      }
      if(_comparer.Compare(key, @"tables") == 0) {
        value = Tables;
        return true;
      }
      if(_comparer.Compare(key, @"timeout") == 0) {
        value = Timeout;
        return true;
      }
      if(_comparer.Compare(key, @"typedetectionscheme") == 0) {
        value = TypeDetectionScheme;
        return true;
      }
      if(_comparer.Compare(key, @"useconnectionpooling") == 0) {
        value = UseConnectionPooling;
        return true;
      }
      if(_comparer.Compare(key, @"usefullfilepathsastablenames") == 0) {
        value = UseFullFilePathsAsTableNames;
        return true;
      }
      if(_comparer.Compare(key, @"usesimplenames") == 0) {
        value = UseSimpleNames;
        return true;
      }
      if(_comparer.Compare(key, @"verbosity") == 0) {
        value = Verbosity;
        return true;
      }
      if(_comparer.Compare(key, @"views") == 0) {
        value = Views;
        return true;
      }
      // Names from the extra list count as found even when unset, with a null value, so the
      // indexer returns null instead of throwing for them.
      if(ProviderUndocumentedPropertyList.Contains(key)) {
        if(UndocumentedProperties.ContainsKey(key)) {
          value = UndocumentedProperties[key];
        } else {
          value = null;
        }
        return true;
      }
      // A key with the _persist_ prefix is reported as found, with its stored value or null.
      if(key.StartsWith(@"_persist_")) {
        // The lookup uses the normalized key. TrySetValue does not add _persist_ keys, so such a
        // value is found only if it was put directly into the internal UndocumentedProperties
        // under its lower-case, whitespace-free form.
        if (UndocumentedProperties.ContainsKey(key))
          value = UndocumentedProperties[key];
        return true;
      }
      // Unknown keys leave value null and return false, which the indexer turns into an
      // ArgumentException.
      return false;
    }

    internal Dictionary<String, String> UndocumentedProperties {
      get {
        // Created on first access, so reads from TryGetValue and the ConnectionString getter never
        // meet a null dictionary, even right after Clear.
        if(_undocumentedProperties == null) {
          _undocumentedProperties = new Dictionary<String, string>();
        }
        return _undocumentedProperties;
      }
    }

    private List<String> ProviderUndocumentedPropertyList {
      get {
        // Each instance builds its own copy on first use. List.Contains compares with exact case,
        // which works because keys are lower-cased before every test.
        if(_providerUndocumentedPropertyList == null) {
          _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
        }
        return _providerUndocumentedPropertyList;
      }
    }

    private static List<String> GetDefaultUndocumentedPropertyList() {
      // Entries are lower-case with no spaces so they equal normalized keys, and their order is
      // the order extra keywords take in the rebuilt connection string. A new list is returned on
      // each call.
      return new List<string>(
        new string[] {
          @"allowloadlocalinfile",
          @"allowlocalinfile",
          @"allownormalizebitasbool",
          @"allowreadonlycolumnsinupdate",
          @"batchsize",
          @"booleanasbit",
          @"booleancolumnsize",
          @"cachecommandtimeout",
          @"cachedriver",
          @"cacheoptions",
          @"cacheschema",
          @"cachestatusconnection",
          @"cachestatusprovider",
          @"cachetransactionsize",
          @"charset",
          @"checkpromptmode",
          @"class",
          @"clientculture",
          @"connectonopen",
          @"connecttimeout",
          @"contentbidiformatstr",
          @"convertdatetimetogmt",
          @"culture",
          @"customizedlog",
          @"database",
          @"datestringformat",
          @"datetimestringformat",
          @"dbtable",
          @"defaultcolumnsize",
          @"defaultdecimalprecision",
          @"defaultdecimalscale",
          @"defaultdomain",
          @"defaultlongvarcharcolumnsize",
          @"defaulttimestampscale",
          @"directquerylimit",
          @"disabletelemetry",
          @"driver",
          @"emptydatevalue",
          @"enabledscripttypes",
          @"enableforeignkeydetection",
          @"enableloosecriteriaevaluation",
          @"enablemultipesyncs",
          @"enablepowerbicriteriamodifier",
          @"encalgo",
          @"enciv",
          @"enckey",
          @"enckeylen",
          @"excludeembeddedschemas",
          @"executestoredprocforschema",
          @"fetchsize",
          @"hideconnectionstringinlog",
          @"hidecustomerdatainexceptions",
          @"hideproperties",
          @"identifierquotestring",
          @"ignoretypeerrors",
          @"ignoretypes",
          @"includedualtable",
          @"includesynonyms",
          @"invariantdecimalstring",
          @"jar",
          @"jdbcdriverclassname",
          @"jdbcurl",
          @"limitkeysize",
          @"logprefix",
          @"mapbiginttovarchar",
          @"maptoint",
          @"maptolongvarchar",
          @"maptowvarchar",
          @"maximumcolumnsize",
          @"maxkeycolumnsize",
          @"maxprecision",
          @"maxthreads",
          @"metadatabidiformatstr",
          @"minimumdatetime",
          @"oauthencryptkey",
          @"odadriverclass",
          @"odajndiname",
          @"odapassword",
          @"odapropertyconfigid",
          @"odaurl",
          @"odauser",
          @"oemkey",
          @"password",
          @"pli",
          @"preferreddateformats",
          @"preloaddatalocation",
          @"prompt",
          @"providerpermissions",
          @"pwd",
          @"query",
          @"querycache",
          @"remarksreporting",
          @"replaceinvaliddateswithnull",
          @"replaceinvalidtypeswithnull",
          @"replicateignoredeletederrors",
          @"replicateinterval",
          @"replicatestartdate",
          @"reportmetadataexceptions",
          @"returncatalog",
          @"returnschema",
          @"returnviewsastables",
          @"schemacacheduration",
          @"scope",
          @"selectmethod",
          @"setbigstringtryclob",
          @"sslcert",
          @"supportaccesslinkedmode",
          @"supportenhancedsql",
          @"supportnativedatatype",
          @"supportscatalogsintabledefinitions",
          @"supportsschemasintabledefinitions",
          @"testpooledconnection",
          @"throwskeynotfound",
          @"timestringformat",
          @"transactionasbatch",
          @"uid",
          @"uppercaseidentifiers",
          @"url",
          @"usecacheinaccesslinkedmode",
          @"useinternalsecurityapi",
          @"user",
          @"useragent",
          @"userdefinedviews",
          @"username",
          @"userviewsschemaname",
          @"usesimplecolumnnames",
          @"validatestoredprocedureparameters"
        });    
    }

    /// <summary>
    /// Normalizes like TryGetValue, converts the value to the property's type and assigns through
    /// the property, so the field and the base dictionary are updated together. Example: "Row Scan
    /// Depth" with "50" becomes the key "rowscandepth", Convert.ToInt32 gives 50, and the setter
    /// stores 50 and writes "50" under "Row Scan Depth".
    /// </summary>
    private bool TrySetValue(string key, object value) {
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      if(_comparer.Compare(key, @"authscheme") == 0) {
        // Convert.ToString turns null into an empty string, so writing null through the indexer
        // stores "" and keeps the base entry, unlike setting the property to null directly.
        AuthScheme = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"autocache") == 0) {
        // Convert.ToBoolean accepts text only as true or false in any case, with surrounding
        // whitespace allowed. "1", "yes" and "" throw FormatException, null gives false, and a
        // number from code gives true when nonzero.
        AutoCache = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"browsableschemas") == 0) {
        BrowsableSchemas = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"cacheconnection") == 0) {
        CacheConnection = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"cachelocation") == 0) {
        CacheLocation = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"cachemetadata") == 0) {
        CacheMetadata = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"cacheprovider") == 0) {
        CacheProvider = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"cachetolerance") == 0) {
        // Convert.ToInt32 parses text with the current culture and turns null into 0. An indexer
        // write of null therefore sets CacheTolerance to 0 rather than restoring 600.
        CacheTolerance = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"callbackurl") == 0) {
        CallbackURL = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"connectionlifetime") == 0) {
        ConnectionLifeTime = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"firewallpassword") == 0) {
        FirewallPassword = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"firewallport") == 0) {
        FirewallPort = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"firewallserver") == 0) {
        FirewallServer = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"firewalltype") == 0) {
        FirewallType = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"firewalluser") == 0) {
        FirewallUser = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"header") == 0) {
        Header = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"hideformattingcharacters") == 0) {
        HideFormattingCharacters = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"ignorerowsnotfound") == 0) {
        IgnoreRowsNotFound = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"initiateoauth") == 0) {
        InitiateOAuth = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"location") == 0) {
        Location = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"logfile") == 0) {
        Logfile = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"logmodules") == 0) {
        LogModules = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"maxlogfilecount") == 0) {
        MaxLogFileCount = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"maxlogfilesize") == 0) {
        MaxLogFileSize = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"maxrows") == 0) {
        MaxRows = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"oauthaccesstoken") == 0) {
        OAuthAccessToken = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"oauthclientid") == 0) {
        OAuthClientId = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"oauthclientsecret") == 0) {
        OAuthClientSecret = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"oauthexpiresin") == 0) {
        OAuthExpiresIn = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"oauthrefreshtoken") == 0) {
        OAuthRefreshToken = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"oauthsettingslocation") == 0) {
        OAuthSettingsLocation = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"oauthtokentimestamp") == 0) {
        OAuthTokenTimestamp = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"oauthverifier") == 0) {
        OAuthVerifier = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"offline") == 0) {
        Offline = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"other") == 0) {
        Other = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"pagesize") == 0) {
        // An empty string throws FormatException here, and a double such as 2.5 from code rounds
        // to the nearest even integer, giving 2.
        Pagesize = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"personalaccesstoken") == 0) {
        PersonalAccessToken = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"poolidletimeout") == 0) {
        PoolIdleTimeout = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"poolmaxsize") == 0) {
        PoolMaxSize = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"poolminsize") == 0) {
        PoolMinSize = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"poolwaittime") == 0) {
        PoolWaitTime = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"proxyauthscheme") == 0) {
        ProxyAuthScheme = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"proxyautodetect") == 0) {
        ProxyAutoDetect = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"proxyexceptions") == 0) {
        ProxyExceptions = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"proxypassword") == 0) {
        ProxyPassword = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"proxyport") == 0) {
        ProxyPort = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"proxyserver") == 0) {
        ProxyServer = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"proxyssltype") == 0) {
        ProxySSLType = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"proxyuser") == 0) {
        ProxyUser = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"pseudocolumns") == 0) {
        PseudoColumns = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"readonly") == 0) {
        Readonly = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"reportcompatibilitylevel") == 0) {
        // Held as a string, so Convert.ToString keeps any value, and an int 1 becomes "1" with no
        // check against the candidates.
        ReportCompatibilityLevel = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"rowscandepth") == 0) {
        RowScanDepth = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"rtk") == 0) {
        RTK = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"sslservercert") == 0) {
        SSLServerCert = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"tables") == 0) {
        Tables = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"timeout") == 0) {
        Timeout = Convert.ToInt32(value);
        return true;
      }
      if(_comparer.Compare(key, @"typedetectionscheme") == 0) {
        TypeDetectionScheme = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"useconnectionpooling") == 0) {
        UseConnectionPooling = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"usefullfilepathsastablenames") == 0) {
        UseFullFilePathsAsTableNames = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"usesimplenames") == 0) {
        UseSimpleNames = Convert.ToBoolean(value);
        return true;
      }
      if(_comparer.Compare(key, @"verbosity") == 0) {
        Verbosity = Convert.ToString(value);
        return true;
      }
      if(_comparer.Compare(key, @"views") == 0) {
        Views = Convert.ToString(value);
        return true;
      }
      // Extra keywords are stored only in UndocumentedProperties, never in the base dictionary,
      // and always as strings. A null value becomes the empty string, which still counts as
      // present, so the getter emits it with an empty value.
      if(ProviderUndocumentedPropertyList.Contains(key)) {
        if(UndocumentedProperties.ContainsKey(key)) {
          UndocumentedProperties[key] = Convert.ToString(value);
        } else {
          UndocumentedProperties.Add(key, Convert.ToString(value));
        }
        return true;
      }
      // Unrecognized names report false, and the indexer setter turns this into the InvalidKeyword
      // exception.
      return false;
    }
  }
}
