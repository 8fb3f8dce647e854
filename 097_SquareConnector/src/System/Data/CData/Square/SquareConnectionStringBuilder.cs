/*
 * Builds and parses connection strings for the Square provider on top of
 * DbConnectionStringBuilder. Typed properties keep their live values in a manager object, which is
 * created lazily from a platform name read out of the first connection string's "CDataApp" entry.
 * Each typed setter also copies the value as text into the base dictionary under its spaced
 * display name. Indexer access strips whitespace from the keyword and lowercases it, then tries
 * the manager, then a fixed list of undocumented names kept in a separate dictionary, then names
 * starting with "_persist_". Reading ConnectionString composes pairs from the manager's keyword
 * list followed by the stored undocumented values, and assigning it passes the text through the
 * provider's parser before the base class applies it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Data.Common;
using System.Drawing;

namespace System.Data.CData.Square
{
  /// <summary>
  /// Keyword access normalises names, so "Location Id", "locationid" and "LOCATION ID" all reach
  /// the same entry, while the typed properties write the base dictionary under their spaced
  /// display names. DefaultProperty makes LocationId the property a designer selects first.
  /// </summary>
  [TypeConverter(typeof(SquareConnectionStringBuilderPropertySorter))]
  [DefaultProperty("LocationId")]
  public class SquareConnectionStringBuilder : DbConnectionStringBuilder
  {
    /// <summary>
    /// Application name taken from a "CDataApp" entry in the constructor's string, or "ado" when
    /// there is none. It is set only in the constructor and read only when the manager is first
    /// created.
    /// </summary>
    private string _platform;
    /// <summary>
    /// Created on first use from _platform. It holds the value every typed getter returns and
    /// answers keyword lookups. Clear resets it through Open rather than replacing it.
    /// </summary>
    private SquareConnector.HubBase _platPropertyManager;
    /// <summary>
    /// Values for names in the undocumented list, keyed by the lowercased, whitespace-free name. It
    /// is also read for "_persist_" names. It is null until first use and set back to null by
    /// Clear.
    /// </summary>
    private Dictionary<string, string> _undocumentedProperties;
    /// <summary>
    /// Filled lazily from the fixed undocumented list. Being in this list makes an otherwise
    /// unknown keyword legal for both get and set.
    /// </summary>
    private List<string> _providerUndocumentedPropertyList;
    /// <summary>
    /// Equivalent to passing an empty string. The platform falls back to "ado", and the empty
    /// assignment goes straight to the base setter without parsing.
    /// </summary>
    public SquareConnectionStringBuilder()
      : this("")
    {
    }
    #region ProviderPropertyNames

    /// <summary>
    /// Keyword list from the manager, built on the first read of Keys and then reused.
    /// </summary>
    private ReadOnlyCollection<String> _validKeyWords = null;
    private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

    #endregion
    /// <summary>
    /// Order matters here. The platform must be known before Clear, because Clear touches
    /// PropertyManagerInternal, which creates the manager from _platform. Only after that is the
    /// string applied, so its values land in the freshly opened manager.
    /// </summary>
    public SquareConnectionStringBuilder(string connString)
    {
      this._platform = GetPlatform(connString);
      Clear();
      ConnectionString = connString;
    }
    ///<summary>
    ///Internal use only.
    ///</summary>
    [Browsable(false)]
    internal SquareConnector.HubBase PropertyManagerInternal
    {
      get
      {
        // The manager is created once, so _platform has to be final before the first access; the
        // constructor guarantees this.
        if (_platPropertyManager == null)
        {
          _platPropertyManager = SquareConnector.HubBase.Create(this._platform);
        }
        return _platPropertyManager;
      }
    }
    /// <summary>
    /// This is declared without override, so it hides the base ConnectionString. Code that holds
    /// this object as a DbConnectionStringBuilder gets the base class's getter and setter instead
    /// of these.
    /// </summary>
    public string ConnectionString
    {
      get
      {
        // Output is built from the manager's keyword list rather than from the base dictionary, so
        // only names the manager reports can appear, followed by the undocumented ones.
        SquareConnector.ConnectionStringComposer connStrBuilder = new SquareConnector.ConnectionStringComposer();
        foreach (string openConnProp in Keys)
        {
          // Keywords are handed to the composer in lowercase; a keyword "Location Id" is checked
          // and written as "location id".
          string propName = openConnProp.ToLowerInvariant();
          Object propValue;
          // ShouldSerialize is the base class's check against its own dictionary, so a keyword
          // whose typed setter or indexer never ran is left out. TryGetValue must also resolve the
          // name through the manager or the undocumented list.
          if (ShouldSerialize(propName) && TryGetValue(propName, out propValue))
          {
            // The value is read again through the indexer and converted with the invariant
            // culture, so numbers are written without culture-specific formatting. A null value is
            // passed on as null.
            connStrBuilder.U(propName, (this[propName] == null ? null : Convert.ToString(this[propName], System.Globalization.CultureInfo.InvariantCulture)));
          }
        }
        // Set any custom undocumented connection properties
        foreach (string undocumentedProp in ProviderUndocumentedPropertyList)
        {
          // Undocumented names come out after all documented ones, in the fixed list's order, and
          // only when a value was stored. "_persist_" entries are never written by this loop.
          string propName = undocumentedProp.ToLowerInvariant();
          if (UndocumentedProperties.ContainsKey(propName))
          {
            connStrBuilder.U(propName, UndocumentedProperties[propName]);
          }
        }
        // T turns the pairs added above into the final text.
        string finalStr = connStrBuilder.T();
        return finalStr;
      }
      set
      {
        // Do not clear current informations if user passes empty string.
        if (String.IsNullOrEmpty(value))
        {
          // Null or empty input goes to the base setter directly and skips the parser and composer
          // pass below.
          base.ConnectionString = value;
          return;
        }

        // Non-empty input is parsed by the provider's parser and recomposed, so the base class
        // only sees text in the composer's form. The loop ends when U returns null.
        SquareConnector.ConnectionStringParser propBag = new SquareConnector.ConnectionStringParser(value);
        SquareConnector.ConnectionStringPair prop;
        SquareConnector.ConnectionStringComposer processedProp = new SquareConnector.ConnectionStringComposer();
        while ((prop = propBag.U()) != null)
        {
          // Each pair's key S and value f are passed on unchanged, in input order.
          processedProp.U(prop.S, prop.f);
        }

        // The base setter then parses the composed text into its key/value pairs.
        base.ConnectionString = processedProp.T();
      }
    }

    /// <summary>
    /// Every typed property has the same shape. The getter reads one member of the manager. The
    /// setter writes that member and then copies the value as text into the base dictionary under
    /// the display name, here "Auto Cache". The manager member names do not match the property
    /// names, so each pairing must be kept exactly as written.
    /// </summary>
    [DefaultValue(false)]
    [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [DisplayName("Auto Cache")]
    public bool AutoCache
    {
      get
      {
        // DefaultValue only informs designers. Before any assignment, the getter returns whatever
        // the manager holds after Open.
        bool AutoCacheValue = PropertyManagerInternal.IsReadable;
        return AutoCacheValue;
      }
      set
      {
        PropertyManagerInternal.IsReadable = value;
        // The getter above never reads the base entry written here; only the base class's own
        // lookups see it.
        SetValue("Auto Cache", value);
      }
    }

    [DisplayName("Batch Size")]
    [Description("The maximum size of each batch operation to submit.")]
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(0)]
    public int BatchSize
    {
      get
      {
        int BatchSizeValue = PropertyManagerInternal.KeyCount;
        return BatchSizeValue;
      }
      set
      {
        // No range check is made; zero and negative values go to the manager and the base
        // dictionary as given.
        PropertyManagerInternal.KeyCount = value;
        SetValue("Batch Size", value);
      }
    }

    [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Browsable Schemas")]
    [Category("Schema")]
    public string BrowsableSchemas
    {
      get
      {
        string BrowsableSchemasValue = PropertyManagerInternal.LocalPath;
        return BrowsableSchemasValue;
      }
      set
      {
        // The comma-separated list is kept as one string; this class does not split or validate
        // it.
        PropertyManagerInternal.LocalPath = value;
        SetValue("Browsable Schemas", value);
      }
    }

    [DefaultValue("")]
    [Category("Caching")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Cache Connection")]
    [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
    public string CacheConnection
    {
      get
      {
        string CacheConnectionValue = PropertyManagerInternal.NodeName;
        return CacheConnectionValue;
      }
      set
      {
        // This setter does not look at CacheProvider or CacheLocation; the value is stored as
        // given.
        PropertyManagerInternal.NodeName = value;
        SetValue("Cache Connection", value);
      }
    }

    /// <summary>
    /// The Editor attribute supplies a folder picker in a property grid. This class does not expand
    /// environment variables such as %APPDATA%, so strings pass through unchanged.
    /// </summary>
    [DisplayName("Cache Location")]
    [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [DefaultValue("%APPDATA%\\CData\\Square Data Provider")]
    [Description("Specifies the path to the cache when caching to a file.")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    public string CacheLocation
    {
      get
      {
        string CacheLocationValue = PropertyManagerInternal.ProxyHost;
        return CacheLocationValue;
      }
      set
      {
        PropertyManagerInternal.ProxyHost = value;
        SetValue("Cache Location", value);
      }
    }

    [DisplayName("Cache Metadata")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    [Description("This property determines whether or not to cache the table metadata to a file store.")]
    [Category("Caching")]
    public bool CacheMetadata
    {
      get
      {
        bool CacheMetadataValue = PropertyManagerInternal.IsForced;
        return CacheMetadataValue;
      }
      set
      {
        // SetValue stores a bool as "True" or "False" through Convert.ToString.
        PropertyManagerInternal.IsForced = value;
        SetValue("Cache Metadata", value);
      }
    }

    [DisplayName("Cache Provider")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("The name of the provider to be used to cache data.")]
    [Category("Caching")]
    public string CacheProvider
    {
      get
      {
        string CacheProviderValue = PropertyManagerInternal.Username;
        return CacheProviderValue;
      }
      set
      {
        // An empty string is stored as an empty base entry. Null is different: SetValue hands it
        // to the base indexer, which removes the entry.
        PropertyManagerInternal.Username = value;
        SetValue("Cache Provider", value);
      }
    }

    [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Cache Tolerance")]
    [Category("Caching")]
    [DefaultValue(600)]
    public int CacheTolerance
    {
      get
      {
        int CacheToleranceValue = PropertyManagerInternal.Port;
        return CacheToleranceValue;
      }
      set
      {
        // The value is in seconds, so the declared 600 is ten minutes. It is stored as the text
        // "600" in the base dictionary.
        PropertyManagerInternal.Port = value;
        SetValue("Cache Tolerance", value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("http://localhost:33333")]
    [Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
    [Category("OAuth")]
    [DisplayName("Callback URL")]
    public string CallbackURL
    {
      get
      {
        string CallbackURLValue = PropertyManagerInternal.CertificatePath;
        return CallbackURLValue;
      }
      set
      {
        // No URL parsing happens here; any text is kept as given.
        PropertyManagerInternal.CertificatePath = value;
        SetValue("Callback URL", value);
      }
    }

    [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Connection Life Time")]
    [DefaultValue(0)]
    public int ConnectionLifeTime
    {
      get
      {
        int ConnectionLifeTimeValue = PropertyManagerInternal.Timeout;
        return ConnectionLifeTimeValue;
      }
      set
      {
        // The value is in seconds, with 0 as the declared default; any int is accepted.
        PropertyManagerInternal.Timeout = value;
        SetValue("Connection Life Time", value);
      }
    }

    /// <summary>
    /// PasswordPropertyText only changes how a property grid displays the value. Storage here is
    /// the same as for any other string property.
    /// </summary>
    [Category("Firewall")]
    [DisplayName("Firewall Password")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [PasswordPropertyText(true)]
    [Description("A password used to authenticate to a proxy-based firewall.")]
    public string FirewallPassword
    {
      get
      {
        string FirewallPasswordValue = PropertyManagerInternal.Password;
        return FirewallPasswordValue;
      }
      set
      {
        PropertyManagerInternal.Password = value;
        SetValue("Firewall Password", value);
      }
    }

    [DisplayName("Firewall Port")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Firewall")]
    [Description("The TCP port for a proxy-based firewall.")]
    [DefaultValue(0)]
    public int FirewallPort
    {
      get
      {
        int FirewallPortValue = PropertyManagerInternal.RetryCount;
        return FirewallPortValue;
      }
      set
      {
        // The port is not range-checked; 0, the default, is stored like any other value.
        PropertyManagerInternal.RetryCount = value;
        SetValue("Firewall Port", value);
      }
    }

    [DisplayName("Firewall Server")]
    [DefaultValue("")]
    [Description("The name or IP address of a proxy-based firewall.")]
    [Category("Firewall")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallServer
    {
      get
      {
        string FirewallServerValue = PropertyManagerInternal.DatabaseName;
        return FirewallServerValue;
      }
      set
      {
        // A host name or address is kept as text, with no lookup or validation here.
        PropertyManagerInternal.DatabaseName = value;
        SetValue("Firewall Server", value);
      }
    }

    /// <summary>
    /// The setter does not compare against the CandidateValue list, so any string, in any case, is
    /// written unchanged.
    /// </summary>
    [TypeConverter(typeof(SquareConnectionStringBuilderConverter))]
    [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
    [DefaultValue("NONE")]
    [Category("Firewall")]
    [Description("The protocol used by a proxy-based firewall.")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Firewall Type")]
    public string FirewallType
    {
      get
      {
        string FirewallTypeValue = PropertyManagerInternal.RemoteUrl;
        return FirewallTypeValue;
      }
      set
      {
        PropertyManagerInternal.RemoteUrl = value;
        SetValue("Firewall Type", value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Description("The user name to use to authenticate with a proxy-based firewall.")]
    [DisplayName("Firewall User")]
    [DefaultValue("")]
    [Category("Firewall")]
    public string FirewallUser
    {
      get
      {
        string FirewallUserValue = PropertyManagerInternal.UserAgent;
        return FirewallUserValue;
      }
      set
      {
        // The user name is stored as text and has no link here to FirewallPassword.
        PropertyManagerInternal.UserAgent = value;
        SetValue("Firewall User", value);
      }
    }

    [DefaultValue("OFF")]
    [DisplayName("Initiate OAuth")]
    [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
    [TypeConverter(typeof(SquareConnectionStringBuilderConverter))]
    [Category("OAuth")]
    [Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
    [RefreshProperties(RefreshProperties.All)]
    public string InitiateOAuth
    {
      get
      {
        string InitiateOAuthValue = PropertyManagerInternal.SessionToken;
        return InitiateOAuthValue;
      }
      set
      {
        // The three listed values are not enforced by this setter; other text is stored as given.
        PropertyManagerInternal.SessionToken = value;
        SetValue("Initiate OAuth", value);
      }
    }

    [DisplayName("Location")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [Category("Schema")]
    [DefaultValue("%APPDATA%\\CData\\Square Data Provider\\Schema")]
    [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
    public string Location
    {
      get
      {
        string LocationValue = PropertyManagerInternal.SchemaName;
        return LocationValue;
      }
      set
      {
        // Uses the same folder-picker editor and %APPDATA%-style default as CacheLocation, and
        // "Location" is also its base dictionary key.
        PropertyManagerInternal.SchemaName = value;
        SetValue("Location", value);
      }
    }

    /// <summary>
    /// The base dictionary key is "Location Id", while indexer lookup normalises the name to
    /// "locationid" before asking the manager.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Category("Authentication")]
    [Description("The Id of a business location that will be set as default.")]
    [DisplayName("Location Id")]
    public string LocationId
    {
      get
      {
        string LocationIdValue = PropertyManagerInternal.FilterExpression;
        return LocationIdValue;
      }
      set
      {
        PropertyManagerInternal.FilterExpression = value;
        SetValue("Location Id", value);
      }
    }

    [Category("Logging")]
    [DisplayName("Logfile")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("A filepath which designates the name and location of the log file.")]
    public string Logfile
    {
      get
      {
        string LogfileValue = PropertyManagerInternal.OrderBy;
        return LogfileValue;
      }
      set
      {
        // The file picker exists only in a property grid; the path is neither checked nor created
        // here.
        PropertyManagerInternal.OrderBy = value;
        SetValue("Logfile", value);
      }
    }

    [DisplayName("Log Modules")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Core modules to be included in the log file.")]
    [DefaultValue("")]
    [Category("Logging")]
    public string LogModules
    {
      get
      {
        string LogModulesValue = PropertyManagerInternal.TableName;
        return LogModulesValue;
      }
      set
      {
        // The module list is a single string that this class does not parse.
        PropertyManagerInternal.TableName = value;
        SetValue("Log Modules", value);
      }
    }

    /// <summary>
    /// -1 is the declared default, and negative values pass through the setter unchanged.
    /// </summary>
    [DisplayName("Max Log File Count")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(-1)]
    [Description("A string specifying the maximum file count of log files.")]
    [Category("Logging")]
    public int MaxLogFileCount
    {
      get
      {
        int MaxLogFileCountValue = PropertyManagerInternal.PageSize;
        return MaxLogFileCountValue;
      }
      set
      {
        PropertyManagerInternal.PageSize = value;
        SetValue("Max Log File Count", value);
      }
    }

    /// <summary>
    /// Held as text such as "100MB". This class does no unit parsing, so the string is stored
    /// exactly as given.
    /// </summary>
    [Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
    [Category("Logging")]
    [DisplayName("Max Log File Size")]
    [DefaultValue("100MB")]
    [RefreshProperties(RefreshProperties.All)]
    public string MaxLogFileSize
    {
      get
      {
        string MaxLogFileSizeValue = PropertyManagerInternal.Endpoint;
        return MaxLogFileSizeValue;
      }
      set
      {
        PropertyManagerInternal.Endpoint = value;
        SetValue("Max Log File Size", value);
      }
    }

    [Category("")]
    [DisplayName("Max Rows")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(-1)]
    [Description("Limits the number of rows returned when no aggregation or GROUP BY is used in the query. This takes precedence over LIMIT clauses.")]
    public int MaxRows
    {
      get
      {
        int MaxRowsValue = PropertyManagerInternal.MaxBatchSize;
        return MaxRowsValue;
      }
      set
      {
        // -1 is the declared default; this class gives negative values no special handling.
        PropertyManagerInternal.MaxBatchSize = value;
        SetValue("Max Rows", value);
      }
    }

    [Description("The access token for connecting using OAuth.")]
    [Category("OAuth")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("OAuth Access Token")]
    [MyBrowsable]
    [DefaultValue("")]
    public string OAuthAccessToken
    {
      get
      {
        string OAuthAccessTokenValue = PropertyManagerInternal.ContentType;
        return OAuthAccessTokenValue;
      }
      set
      {
        // The token text is stored unchanged. The getter returns the manager's copy, so a value
        // placed only in the base dictionary is not returned by this property.
        PropertyManagerInternal.ContentType = value;
        SetValue("OAuth Access Token", value);
      }
    }

    [Description("The client Id assigned when you register your application with an OAuth authorization server.")]
    [Category("OAuth")]
    [DisplayName("OAuth Client Id")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    public string OAuthClientId
    {
      get
      {
        string OAuthClientIdValue = PropertyManagerInternal.Host;
        return OAuthClientIdValue;
      }
      set
      {
        // The client id is stored as text, with no check against OAuthClientSecret.
        PropertyManagerInternal.Host = value;
        SetValue("OAuth Client Id", value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Description("The client secret assigned when you register your application with an OAuth authorization server.")]
    [DefaultValue("")]
    [DisplayName("OAuth Client Secret")]
    [Category("OAuth")]
    public string OAuthClientSecret
    {
      get
      {
        string OAuthClientSecretValue = PropertyManagerInternal.Location;
        return OAuthClientSecretValue;
      }
      set
      {
        // The secret is written to the manager and then to the base dictionary like any other
        // string.
        PropertyManagerInternal.Location = value;
        SetValue("OAuth Client Secret", value);
      }
    }

    /// <summary>
    /// Typed as a string even though it counts seconds, so no numeric parsing or range check
    /// happens; "3600" and "abc" are both stored.
    /// </summary>
    [Category("OAuth")]
    [DisplayName("OAuth Expires In")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The lifetime in seconds of the OAuth AccessToken.")]
    public string OAuthExpiresIn
    {
      get
      {
        string OAuthExpiresInValue = PropertyManagerInternal.Origin;
        return OAuthExpiresInValue;
      }
      set
      {
        PropertyManagerInternal.Origin = value;
        SetValue("OAuth Expires In", value);
      }
    }

    [Category("OAuth")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("OAuth Refresh Token")]
    [Description("The OAuth refresh token for the corresponding OAuth access token.")]
    public string OAuthRefreshToken
    {
      get
      {
        string OAuthRefreshTokenValue = PropertyManagerInternal.Realm;
        return OAuthRefreshTokenValue;
      }
      set
      {
        // The refresh token is stored as given, independently of OAuthAccessToken.
        PropertyManagerInternal.Realm = value;
        SetValue("OAuth Refresh Token", value);
      }
    }

    [DefaultValue("%APPDATA%\\CData\\Square Data Provider\\OAuthSettings.txt")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [Category("OAuth")]
    [DisplayName("OAuth Settings Location")]
    [Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH . Alternatively, you can hold this location in memory by specifying a value starting with 'memory://'.")]
    public string OAuthSettingsLocation
    {
      get
      {
        string OAuthSettingsLocationValue = PropertyManagerInternal.Identifier;
        return OAuthSettingsLocationValue;
      }
      set
      {
        PropertyManagerInternal.Identifier = value;
        SetValue("OAuth Settings Location", value);
      }
    }

    /// <summary>
    /// Kept as a string of epoch milliseconds; nothing here converts it to a date.
    /// </summary>
    [Category("OAuth")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("OAuth Token Timestamp")]
    [Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
    public string OAuthTokenTimestamp
    {
      get
      {
        string OAuthTokenTimestampValue = PropertyManagerInternal.Title;
        return OAuthTokenTimestampValue;
      }
      set
      {
        PropertyManagerInternal.Title = value;
        SetValue("OAuth Token Timestamp", value);
      }
    }

    [DefaultValue("")]
    [Description("The verifier code returned from the OAuth authorization URL.")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("OAuth")]
    [DisplayName("OAuth Verifier")]
    public string OAuthVerifier
    {
      get
      {
        string OAuthVerifierValue = PropertyManagerInternal.BasePath;
        return OAuthVerifierValue;
      }
      set
      {
        // The verifier is stored as given; nothing here consumes or clears it.
        PropertyManagerInternal.BasePath = value;
        SetValue("OAuth Verifier", value);
      }
    }

    [DisplayName("Offline")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [Description("Use offline mode to get the data from the cache instead of the live source.")]
    [DefaultValue(false)]
    public bool Offline
    {
      get
      {
        bool OfflineValue = PropertyManagerInternal.IsCompressed;
        return OfflineValue;
      }
      set
      {
        // Stored as "True" or "False" in the base dictionary.
        PropertyManagerInternal.IsCompressed = value;
        SetValue("Offline", value);
      }
    }

    /// <summary>
    /// Holds a single string, and this class does not parse any name=value structure inside it.
    /// </summary>
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Other")]
    [DefaultValue("")]
    [Description("These hidden properties are used only in specific use cases.")]
    public string Other
    {
      get
      {
        string OtherValue = PropertyManagerInternal.QueryText;
        return OtherValue;
      }
      set
      {
        PropertyManagerInternal.QueryText = value;
        SetValue("Other", value);
      }
    }

    [DisplayName("Pool Idle Timeout")]
    [DefaultValue(60)]
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The allowed idle time for a connection before it is closed.")]
    public int PoolIdleTimeout
    {
      get
      {
        int PoolIdleTimeoutValue = PropertyManagerInternal.Threshold;
        return PoolIdleTimeoutValue;
      }
      set
      {
        // The timeout is stored as given, with 60 as the declared default.
        PropertyManagerInternal.Threshold = value;
        SetValue("Pool Idle Timeout", value);
      }
    }

    [Description("The maximum connections in the pool.")]
    [DisplayName("Pool Max Size")]
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(100)]
    public int PoolMaxSize
    {
      get
      {
        int PoolMaxSizeValue = PropertyManagerInternal.Flags;
        return PoolMaxSizeValue;
      }
      set
      {
        // The setter does not compare this with PoolMinSize.
        PropertyManagerInternal.Flags = value;
        SetValue("Pool Max Size", value);
      }
    }

    /// <summary>
    /// There is no cross-check against PoolMaxSize, so a minimum above the maximum is stored as
    /// given.
    /// </summary>
    [DisplayName("Pool Min Size")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(1)]
    [Category("")]
    [Description("The minimum number of connections in the pool.")]
    public int PoolMinSize
    {
      get
      {
        int PoolMinSizeValue = PropertyManagerInternal.Revision;
        return PoolMinSizeValue;
      }
      set
      {
        PropertyManagerInternal.Revision = value;
        SetValue("Pool Min Size", value);
      }
    }

    [Category("")]
    [DisplayName("Pool Wait Time")]
    [DefaultValue(60)]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The max seconds to wait for an available connection.")]
    public int PoolWaitTime
    {
      get
      {
        int PoolWaitTimeValue = PropertyManagerInternal.Generation;
        return PoolWaitTimeValue;
      }
      set
      {
        // The wait is stored as given, with 60 as the declared default.
        PropertyManagerInternal.Generation = value;
        SetValue("Pool Wait Time", value);
      }
    }

    /// <summary>
    /// "BASIC" is the declared default; the other candidates are not enforced by the setter.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Proxy Auth Scheme")]
    [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
    [TypeConverter(typeof(SquareConnectionStringBuilderConverter))]
    [Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
    [DefaultValue("BASIC")]
    [Category("Proxy")]
    public string ProxyAuthScheme
    {
      get
      {
        string ProxyAuthSchemeValue = PropertyManagerInternal.FormatName;
        return ProxyAuthSchemeValue;
      }
      set
      {
        PropertyManagerInternal.FormatName = value;
        SetValue("Proxy Auth Scheme", value);
      }
    }

    /// <summary>
    /// This is the only bool property here whose declared default is true.
    /// </summary>
    [Category("Proxy")]
    [DisplayName("Proxy Auto Detect")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    [Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
    public bool ProxyAutoDetect
    {
      get
      {
        bool ProxyAutoDetectValue = PropertyManagerInternal.IsSecure;
        return ProxyAutoDetectValue;
      }
      set
      {
        PropertyManagerInternal.IsSecure = value;
        SetValue("Proxy Auto Detect", value);
      }
    }

    /// <summary>
    /// The semicolon-separated list stays one string, and this class does not split it.
    /// </summary>
    [DisplayName("Proxy Exceptions")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
    [Category("Proxy")]
    public string ProxyExceptions
    {
      get
      {
        string ProxyExceptionsValue = PropertyManagerInternal.Zone;
        return ProxyExceptionsValue;
      }
      set
      {
        PropertyManagerInternal.Zone = value;
        SetValue("Proxy Exceptions", value);
      }
    }

    /// <summary>
    /// PasswordPropertyText affects only the property grid display, as it does for
    /// FirewallPassword.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [DefaultValue("")]
    [Category("Proxy")]
    [DisplayName("Proxy Password")]
    [Description("A password to be used to authenticate to the ProxyServer proxy.")]
    public string ProxyPassword
    {
      get
      {
        string ProxyPasswordValue = PropertyManagerInternal.NodeLabel;
        return ProxyPasswordValue;
      }
      set
      {
        PropertyManagerInternal.NodeLabel = value;
        SetValue("Proxy Password", value);
      }
    }

    /// <summary>
    /// 80 is the declared default; the port is not range-checked.
    /// </summary>
    [DefaultValue(80)]
    [DisplayName("Proxy Port")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [Description("The TCP port the ProxyServer proxy is running on.")]
    public int ProxyPort
    {
      get
      {
        int ProxyPortValue = PropertyManagerInternal.Attempts;
        return ProxyPortValue;
      }
      set
      {
        PropertyManagerInternal.Attempts = value;
        SetValue("Proxy Port", value);
      }
    }

    [Category("Proxy")]
    [DisplayName("Proxy Server")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
    [DefaultValue("")]
    public string ProxyServer
    {
      get
      {
        string ProxyServerValue = PropertyManagerInternal.NamePrefix;
        return ProxyServerValue;
      }
      set
      {
        // The host name or address is kept as text.
        PropertyManagerInternal.NamePrefix = value;
        SetValue("Proxy Server", value);
      }
    }

    /// <summary>
    /// "AUTO" is the declared default; any string passes the setter.
    /// </summary>
    [DefaultValue("AUTO")]
    [TypeConverter(typeof(SquareConnectionStringBuilderConverter))]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    [DisplayName("Proxy SSL Type")]
    [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
    [Description("The SSL type to use when connecting to the ProxyServer proxy.")]
    public string ProxySSLType
    {
      get
      {
        string ProxySSLTypeValue = PropertyManagerInternal.PrefixPath;
        return ProxySSLTypeValue;
      }
      set
      {
        PropertyManagerInternal.PrefixPath = value;
        SetValue("Proxy SSL Type", value);
      }
    }

    [DefaultValue("")]
    [Description("A user name to be used to authenticate to the ProxyServer proxy.")]
    [DisplayName("Proxy User")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Proxy")]
    public string ProxyUser
    {
      get
      {
        string ProxyUserValue = PropertyManagerInternal.Tag;
        return ProxyUserValue;
      }
      set
      {
        // The user name is stored without any tie to ProxyPassword in this class.
        PropertyManagerInternal.Tag = value;
        SetValue("Proxy User", value);
      }
    }

    [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
    [DefaultValue("")]
    [DisplayName("Pseudo Columns")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    public string PseudoColumns
    {
      get
      {
        string PseudoColumnsValue = PropertyManagerInternal.ClientId;
        return PseudoColumnsValue;
      }
      set
      {
        // The value is kept as a single string.
        PropertyManagerInternal.ClientId = value;
        SetValue("Pseudo Columns", value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Description("You can use this property to enforce read-only access to Square from the provider.")]
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Readonly")]
    public bool Readonly
    {
      get
      {
        bool ReadonlyValue = PropertyManagerInternal.IsVerbose;
        return ReadonlyValue;
      }
      set
      {
        // Stored in the base dictionary as "True" or "False".
        PropertyManagerInternal.IsVerbose = value;
        SetValue("Readonly", value);
      }
    }

    [DefaultValue("")]
    [Description("The runtime key used for licensing.")]
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("RTK")]
    public string RTK
    {
      get
      {
        string RTKValue = PropertyManagerInternal.VersionTag;
        return RTKValue;
      }
      set
      {
        // The key is stored as given.
        PropertyManagerInternal.VersionTag = value;
        SetValue("RTK", value);
      }
    }

    /// <summary>
    /// "v1" is the declared default, and the setter does not check that the value is v1 or v2.
    /// </summary>
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(SquareConnectionStringBuilderConverter))]
    [CandidateValue("v1,v2")]
    [DisplayName("Schema")]
    [DefaultValue("v1")]
    [Description("Specify the Square server version to connect with.")]
    [Category("Schema")]
    public string Schema
    {
      get
      {
        string SchemaValue = PropertyManagerInternal.Context;
        return SchemaValue;
      }
      set
      {
        PropertyManagerInternal.Context = value;
        SetValue("Schema", value);
      }
    }

    /// <summary>
    /// The multiline editor lets a whole certificate be pasted, and its line breaks are kept in the
    /// string.
    /// </summary>
    [DisplayName("SSL Server Cert")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Category("SSL")]
    [DefaultValue("")]
    public string SSLServerCert
    {
      get
      {
        string SSLServerCertValue = PropertyManagerInternal.Region;
        return SSLServerCertValue;
      }
      set
      {
        PropertyManagerInternal.Region = value;
        SetValue("SSL Server Cert", value);
      }
    }

    [Category("Schema")]
    [DefaultValue("")]
    [DisplayName("Tables")]
    [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Tables
    {
      get
      {
        string TablesValue = PropertyManagerInternal.Subject;
        return TablesValue;
      }
      set
      {
        // The comma-separated list is kept as one string, like BrowsableSchemas.
        PropertyManagerInternal.Subject = value;
        SetValue("Tables", value);
      }
    }

    [Category("")]
    [DisplayName("Timeout")]
    [DefaultValue(60)]
    [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
    [RefreshProperties(RefreshProperties.All)]
    public int Timeout
    {
      get
      {
        int TimeoutValue = PropertyManagerInternal.Counter;
        return TimeoutValue;
      }
      set
      {
        // The value is in seconds, with 60 as the declared default; any int is accepted.
        PropertyManagerInternal.Counter = value;
        SetValue("Timeout", value);
      }
    }

    [DisplayName("Use Connection Pooling")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    [Category("")]
    [Description("This property enables connection pooling.")]
    public bool UseConnectionPooling
    {
      get
      {
        bool UseConnectionPoolingValue = PropertyManagerInternal.IsActive;
        return UseConnectionPoolingValue;
      }
      set
      {
        // Stored in the base dictionary as "True" or "False".
        PropertyManagerInternal.IsActive = value;
        SetValue("Use Connection Pooling", value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("A filepath pointing to the JSON configuration file containing your custom views.")]
    [DisplayName("User Defined Views")]
    [Category("")]
    public string UserDefinedViews
    {
      get
      {
        string UserDefinedViewsValue = PropertyManagerInternal.KeyName;
        return UserDefinedViewsValue;
      }
      set
      {
        // The file path is stored as given; nothing here reads the file.
        PropertyManagerInternal.KeyName = value;
        SetValue("User Defined Views", value);
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Use Sandbox")]
    [DefaultValue(false)]
    [Description("A boolean indicating whether you are using a Sandbox account. The provider makes requests to the production environment by default.")]
    [Category("Authentication")]
    public bool UseSandbox
    {
      get
      {
        bool UseSandboxValue = PropertyManagerInternal.IsStrict;
        return UseSandboxValue;
      }
      set
      {
        // Stored in the base dictionary as "True" or "False".
        PropertyManagerInternal.IsStrict = value;
        SetValue("Use Sandbox", value);
      }
    }

    /// <summary>
    /// The level is kept as a string with default "1". Nothing parses it as a number, so "1" and
    /// "01" are stored as different text.
    /// </summary>
    [DefaultValue("1")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Verbosity")]
    [Category("Logging")]
    [Description("The verbosity level that determines the amount of detail included in the log file.")]
    public string Verbosity
    {
      get
      {
        string VerbosityValue = PropertyManagerInternal.Scope;
        return VerbosityValue;
      }
      set
      {
        PropertyManagerInternal.Scope = value;
        SetValue("Verbosity", value);
      }
    }

    [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Views")]
    [DefaultValue("")]
    [Category("Schema")]
    public string Views
    {
      get
      {
        string ViewsValue = PropertyManagerInternal.JoinExpression;
        return ViewsValue;
      }
      set
      {
        // The comma-separated list is kept as one string.
        PropertyManagerInternal.JoinExpression = value;
        SetValue("Views", value);
      }
    }

    /// <summary>
    /// Reading an undocumented name that was never set returns null instead of throwing. A name
    /// that nothing resolves throws the ArgumentException built by InvalidKeyword.
    /// </summary>
    public override object this[string key]
    {
      get
      {
        object val = null;
        if (TryGetValue(key, out val))
          return val;
        else
          throw InvalidKeyword(key);
      }
      set
      {
        // TrySetValue also returns false for keywords that the registry check rejects, so those
        // throw here too.
        if (!TrySetValue(key, value))
          throw InvalidKeyword(key);
      }
    }

    public override void Clear()
    {
      // Clear empties the base dictionary, resets the manager and discards undocumented values. The
      // cached keyword list and the provider list are kept.
      base.Clear();
      PropertyManagerInternal.Open();
      // Setting the field to null lets the dictionary be recreated on next access.
      _undocumentedProperties = null;
    }

    /// <summary>
    /// Only names reported by the manager are listed. Undocumented names are absent even when set,
    /// so enumerating Keys will not find them.
    /// </summary>
    public override System.Collections.ICollection Keys
    {
      get
      {
        if (_validKeyWords == null)
        {
          List<string> keywords = PropertyManagerInternal.GetKeys();
          _validKeyWords = new ReadOnlyCollection<String>(keywords.ToArray());
        }
        return (_validKeyWords);
      }
    }

    public override bool Remove(string key)
    {
      // Base removal happens first and always runs; HasKey is asked only if that removal
      // succeeded, and true needs both. The key is passed as given, without normalisation. No
      // manager setter is called, and UndocumentedProperties is not touched.
      if (base.Remove(key) && PropertyManagerInternal.HasKey(key))
      {
        return true;
      }
      return false;
    }

    public override bool ContainsKey(String keyword)
    {
        // The manager's Delete is asked first, and its true result is returned. Otherwise the base
        // dictionary decides. The keyword is not normalised here, and undocumented names are not
        // checked.
        if (PropertyManagerInternal.Delete(keyword))
        {
          return true;
        }
      return base.ContainsKey(keyword);
    }

    /// <summary>
    /// Matches runs of whitespace, so removing them turns "Proxy Auth Scheme" into
    /// "ProxyAuthScheme" before lowercasing. One instance is shared by all builders.
    /// </summary>
    static Text.RegularExpressions.Regex regex = new Text.RegularExpressions.Regex(@"\s+");
    /// <summary>
    /// Finds the first "CDataApp" in the raw string, matching case, and takes the text after the
    /// first '=' up to the next ';'. For "x=1;CDataApp=abc;y=2": i=4, char 12 is '=', the ';' at 16
    /// bounds appStr to "CDataApp=abc", and p becomes "abc". Nothing is trimmed, so "CDataApp= abc"
    /// gives " abc".
    /// </summary>
    private static string GetPlatform(string connString)
    {
      string p = "ado";
      int i = connString.IndexOf("CDataApp");
      int len = "CDataApp".Length;
      // The character right after the token must exist and be a space or '=', so "CDataAppX=1" is
      // ignored and "ado" is kept.
      if (i > -1 && (i + len) < connString.Length && (connString[i + len] == ' ' || connString[i + len] == '='))
      {
        int slen = connString.IndexOf(";", i);

        string appStr = String.Empty;
        if (slen > -1)
        {
          appStr = connString.Substring(i, (slen - i));
        }
        else
        {
          appStr = connString.Substring(i);
        }

        int j = appStr.IndexOf("=");
        // An '=' with nothing after it, as in "CDataApp=;", leaves the default "ado".
        if (j > -1 && (j + 1) < appStr.Length)
        {
          p = appStr.Substring(j + 1); //get the Application name
        }
      }

      return p;

    }

    private Exception InvalidKeyword(string keyword)
    {
      // The exception is built but not thrown here; callers throw it. The message goes through the
      // localizer with the keyword as its only format argument.
      return new ArgumentException(SquareConnector.Localizer.C("Keyword not supported: '{0}'", new object[] { keyword }));
    }

    private void SetValue(string key, Object value)
    {
      // This writes only the base dictionary, never the manager. Convert.ToString uses the current
      // culture here, unlike the invariant conversion in the ConnectionString getter. A null value
      // is passed to the base indexer, which removes the entry.
      base[key] = (value == null ? null : Convert.ToString(value));
    }

    #region UndocumentedProperties

    /// <summary>
    /// Resolution order is the manager, then the undocumented list, then names starting with
    /// "_persist_". The last two report success even when nothing is stored, so a listed name that
    /// was never set still counts as present.
    /// </summary>
    public override bool TryGetValue(string key, out object value)
    {
      // "Max Rows" becomes "maxrows". Inner whitespace is removed, not just trimmed, so "Max
      // Rows" maps to the same key.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      value = null;
      if (PropertyManagerInternal.TryGet(key, out value))
      {
        return true;
      }
      else if (ProviderUndocumentedPropertyList.Contains(key))
      {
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
      else if (key.StartsWith("_persist_"))
      {
        if (UndocumentedProperties.ContainsKey(key))
          value = UndocumentedProperties[key];
        return true;
      }
      return false;
    }

    /// <summary>
    /// Uses the default case-sensitive comparer. That works because every key this class reads or
    /// writes is lowercased first.
    /// </summary>
    internal Dictionary<string, string> UndocumentedProperties
    {
      get
      {
        if (_undocumentedProperties == null)
        {
          _undocumentedProperties = new Dictionary<string, string>();
        }
        return _undocumentedProperties;
      }
    }

    /// <summary>
    /// Built once per builder, and Clear does not reset it. Contains is a case-sensitive linear
    /// search over the lowercase entries.
    /// </summary>
    private List<string> ProviderUndocumentedPropertyList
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
    /// Returns a new list on each call. Entries must be lowercase with no whitespace to match
    /// normalised keys, and their order is the order in which undocumented values appear in
    /// ConnectionString output.
    /// </summary>
    private static List<string> GetDefaultUndocumentedPropertyList()
    {
      return new List<string> {
          "allowloadlocalinfile"
          , "allowlocalinfile"
          , "allownormalizebitasbool"
          , "allowreadonlycolumnsinupdate"
          , "appendzerosuffixtodecimal"
          , "booleanasbit"
          , "booleancolumnsize"
          , "cachecommandtimeout"
          , "cachedbhaspoolingenabled"
          , "cacheoptions"
          , "cacheschema"
          , "cachestatusconnection"
          , "cachestatusprovider"
          , "cachetransactionsize"
          , "charset"
          , "checkpromptmode"
          , "class"
          , "clientculture"
          , "connecttimeout"
          , "contentbidiformatstr"
          , "convertdatetimetogmt"
          , "culture"
          , "customizeddefaultcatalogname"
          , "customizeddefaultschemaname"
          , "customizedlog"
          , "database"
          , "datestringformat"
          , "datetimestringformat"
          , "dbtable"
          , "defaultbinarysize"
          , "defaultcolumnsize"
          , "defaultdecimalprecision"
          , "defaultdecimalscale"
          , "defaultlongvarcharcolumnsize"
          , "defaulttimestampscale"
          , "disabletelemetry"
          , "driver"
          , "driverconfigonly"
          , "emptydatevalue"
          , "enabledscripttypes"
          , "enableexecspschemaonlyquery"
          , "enableloosecriteriaevaluation"
          , "enablemultipesyncs"
          , "enablepowerbicriteriamodifier"
          , "encalgo"
          , "enciv"
          , "enckey"
          , "enckeylen"
          , "excludeembeddedschemas"
          , "executestoredprocforschema"
          , "fetchsize"
          , "hideconnectionstringinlog"
          , "hidecustomerdatainexceptions"
          , "hideproperties"
          , "identifierquotestring"
          , "ignoretypeerrors"
          , "ignoretypes"
          , "includesynonyms"
          , "invariantdecimalstring"
          , "jar"
          , "javatruststorepassword"
          , "javatruststorepath"
          , "javatruststoreprovider"
          , "javatruststoretype"
          , "jdbcdriverclassname"
          , "jdbcurl"
          , "logprefix"
          , "maxbinarysize"
          , "maxkeycolumnsize"
          , "maxprecision"
          , "maxthreads"
          , "metadatabidiformatstr"
          , "minimumdatetime"
          , "oauthencryptkey"
          , "odadriverclass"
          , "odajndiname"
          , "odapassword"
          , "odapropertyconfigid"
          , "odaurl"
          , "odauser"
          , "oemkey"
          , "password"
          , "pli"
          , "preferreddateformats"
          , "preferredtimeformats"
          , "preloaddatalocation"
          , "prompt"
          , "providerpermissions"
          , "pwd"
          , "query"
          , "querycache"
          , "remarksreporting"
          , "replaceinvaliddateswithnull"
          , "replaceinvalidtypeswithnull"
          , "replicateignoredeletederrors"
          , "replicateinterval"
          , "replicatestartdate"
          , "reportmetadataexceptions"
          , "returncatalog"
          , "returnschema"
          , "returnviewsastables"
          , "schemacacheduration"
          , "scope"
          , "selectmethod"
          , "setbigstringtryclob"
          , "sqldbmsname"
          , "sslcert"
          , "supportaccesslinkedmode"
          , "supportenhancedsql"
          , "supportnativedatatype"
          , "supportscatalogsintabledefinitions"
          , "supportsschemasintabledefinitions"
          , "testpooledconnection"
          , "throwskeynotfound"
          , "timestringformat"
          , "transactionasbatch"
          , "uid"
          , "url"
          , "usecacheinaccesslinkedmode"
          , "usecolumnlabelascolumnname"
          , "useinternalsecurityapi"
          , "useplatformsslvalidator"
          , "user"
          , "useragent"
          , "username"
          , "userviewsschemaname"
          , "validatestoredprocedureparameters"
          , "webservertimeout"};
    }

    private bool TrySetValue(string key, Object value)
    {
      // The key gets the same normalisation as in TryGetValue, so both paths agree on which name a
      // keyword reaches.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      if (PropertyManagerInternal.TrySet(key, value))
      {
        // The key returned by GetString becomes the base dictionary key, replacing the normalised
        // form used for lookup.
        string canonicalCaseKey = PropertyManagerInternal.GetString(key);
        //For core props, the second check here will cause this[] to throw an appropiate exception propagated up
        //This should be the only path for that
        if (SquareConnector.KeywordRegistry.mK(canonicalCaseKey))
        {
          return false;
        }
        else
        {
          // Only keywords that the manager accepted and the registry check did not reject reach
          // the base dictionary.
          SetValue(canonicalCaseKey, value);
        }
        return true;
      }
      else if (ProviderUndocumentedPropertyList.Contains(key))
      {
        if (UndocumentedProperties.ContainsKey(key))
        {
          // Convert.ToString turns null into an empty string, so an undocumented value set to null
          // is kept and later written out as empty rather than removed.
          UndocumentedProperties[key] = Convert.ToString(value);
        }
        else
        {
          UndocumentedProperties.Add(key, Convert.ToString(value));
        }
        return true;
      }
      return false;
    }

    #endregion

  }
}
