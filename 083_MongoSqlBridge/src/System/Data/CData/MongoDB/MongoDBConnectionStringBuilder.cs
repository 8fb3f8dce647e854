/*
 * Exposes MongoDB provider settings as a connection-string builder, with each typed property
 * stored in a PlatformPropertyManager and also recorded in two other places: the base dictionary,
 * under its display name, and a user-input map, under a lowercase key with the spaces removed.
 * String-keyed access goes through TryGetValue and TrySetValue. Both normalize the key, try the
 * manager first, then fall back to a fixed list of extra keywords whose values sit in a separate
 * string dictionary. Unknown keys make the indexer throw ArgumentException. Assigning
 * ConnectionString replaces the manager before any pair is stored. Reading it rebuilds the text
 * from the manager's keywords plus the extra keywords that hold values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Drawing.Design;
using MongoSqlBridge;

namespace System.Data.CData.MongoDB {
  #region MongoDBConnectionStringBuilder
  /// <summary>
  /// These class attributes only shape design-time display: the property grid selects AuthScheme by
  /// default and takes its property list through MongoDBConnectionStringBuilderPropertySorter.
  /// Parsing and serialization below never read them.
  /// </summary>
  [DefaultProperty("AuthScheme")]
  [TypeConverter(typeof(MongoDBConnectionStringBuilderPropertySorter))]
  public class MongoDBConnectionStringBuilder : DbConnectionStringBuilder {
    #region MongoDBConnectionStringBuilder Fields
    /// <summary>
    /// Holds the live value of every typed property. It is created lazily by
    /// PropertyManagerInternal and replaced on each non-empty ConnectionString assignment, so read
    /// it only through that property, never directly.
    /// </summary>
    PlatformPropertyManager _platPropertyManager;
    /// <summary>
    /// Values for keywords from the extra list, keyed by normalized name and always stored as
    /// strings. It is created on first use and dropped by Clear.
    /// </summary>
    Dictionary<string,string> _undocumentedProperties;
    /// <summary>
    /// Receives every value that passes through SetValue, whether it came from a typed setter or
    /// from the indexer, keyed by normalized name.
    /// </summary>
    UserInputPropertyMap _userInputProperties;
    /// <summary>
    /// Caches the manager's keyword list the first time Keys is read. Nothing shown resets it, so
    /// later replacing or resetting the manager does not change what Keys returns.
    /// </summary>
    ReadOnlyCollection<string> _validKeyWords = null;
    /// <summary>
    /// Fixed list of extra lowercase keywords, built on first use from
    /// GetDefaultUndocumentedPropertyList.
    /// </summary>
    private List<string> _providerUndocumentedPropertyList;
    StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
    /// <summary>
    /// Matches runs of whitespace. Removing them and lowercasing gives the normalized key form, so
    /// "Auth  Database", "AuthDatabase" and "authdatabase" all become "authdatabase". The instance
    /// is static and shared by all builders.
    /// </summary>
    static Regex regex = new Regex(@"\s+");
    #endregion

    #region MongoDBConnectionStringBuilder Constructors
    /// <summary>
    /// Chains with an empty string, so the ConnectionString setter takes its early-return branch.
    /// No platform is parsed, and the manager is created later, lazily, with a null platform.
    /// </summary>
    public MongoDBConnectionStringBuilder()
      : this(string.Empty) {
    }
    /// <summary>
    /// A non-empty string goes through the full setter: the platform is chosen, the pairs are
    /// tokenized, and each pair is handed to the base parser. As a result, an unsupported keyword
    /// makes the constructor itself throw.
    /// </summary>
    public MongoDBConnectionStringBuilder(string connString) {
      ConnectionString = connString;
    }
    #endregion

    #region MongoDBConnectionStringBuilder Properties
    /// <summary>
    /// Hidden from the property grid. It creates the manager on first access with a null platform;
    /// this is the path taken by a builder built with an empty string or one that was never given a
    /// connection string.
    /// </summary>
    [Browsable(false)]
    internal PlatformPropertyManager PropertyManagerInternal {
      get {
        if (_platPropertyManager == null){
          this._platPropertyManager = PlatformPropertyManager.Create(null);
        }
        return _platPropertyManager;
      }
    }
    /// <summary>
    /// Serialization walks the manager's keyword list from Keys rather than the base dictionary.
    /// Keywords the manager does not list therefore appear only through the extra-keyword loop.
    /// </summary>
    public string ConnectionString {
      get {
        PropertyStringBuilder sb = new PropertyStringBuilder();
        foreach (string key in Keys) {
          // Each keyword is lowercased before ShouldSerialize, TryGetValue and the indexer see it.
          // TryGetValue lowercases again after stripping whitespace, so keywords with spaces still
          // resolve.
          string k = key.ToLowerInvariant();
          object val;
          // The pair is written only when the base ShouldSerialize check passes and TryGetValue
          // succeeds. The value written is read a second time through the indexer. Invariant
          // culture keeps numbers and booleans independent of locale: 4096 becomes "4096" and true
          // becomes "True".
          if (ShouldSerialize(k) && TryGetValue(k, out val)) {
            sb.Add(k, (this[k] == null) ? null : Convert.ToString(this[k], System.Globalization.CultureInfo.InvariantCulture));
          }
        }
        // Add any undocumented properties
        foreach (string k in ProviderUndocumentedPropertyList) {
          string key = k.ToLowerInvariant();
          if (UndocumentedProperties.ContainsKey(key)){
            sb.Add(key, UndocumentedProperties[key]);
          }
        }
        // The text is whatever PropertyStringBuilder assembles from the pairs added above, in the
        // order they were added.
        return sb.GetConnectionString();
      }
      set {
        // A null or empty value is handed straight to the base setter. The current manager is not
        // replaced, and the extra-keyword dictionary and user-input map are not dropped by this
        // branch.
        if (string.IsNullOrEmpty(value)) {
          base.ConnectionString = value;
          return;
        }
        // The manager must be replaced before base.ConnectionString is assigned, because every
        // parsed pair is stored into PropertyManagerInternal. The platform comes from the raw
        // text; for example, "CDataApp=odbc;Server=x" selects "odbc", and text with no CDataApp
        // pair selects "ado".
        _platPropertyManager = PlatformPropertyManager.Create(GetPlatform(value));
        // The tokenizer splits the raw text into key/value tokens. They are re-emitted through
        // PropertyStringBuilder so that the base parser receives that builder's formatting rather
        // than the caller's text.
        ConnectionStringTokenizer enumerator = new ConnectionStringTokenizer(value);
        PropertyStringBuilder sb = new PropertyStringBuilder();
        ConnectionStringToken token;
        
        // The loop ends when Next returns null. Every token is kept in its original order,
        // including repeated keys.
        while ((token = enumerator.Next()) != null) {
          sb.Add(token.Key, token.Value);
        }

        // DbConnectionStringBuilder's setter parses this text and assigns each pair through the
        // overridden indexer. So each pair lands in the new manager or the extra-keyword
        // dictionary, and an unsupported keyword raises the ArgumentException from InvalidKeyword.
        base.ConnectionString = sb.GetConnectionString();
      }
    }
    /// <summary>
    /// Like every typed property that follows, the getter reads only the manager. The setter writes
    /// the manager first, then SetValue mirrors the value into the base dictionary as "Auth
    /// Database" and into the user-input map as "authdatabase". DefaultValue only informs
    /// designers; the starting value comes from the manager.
    /// </summary>
    [Category("Authentication")]
    [DefaultValue("")]
    [DisplayName("Auth Database")]
    [Description("The name of the MongoDB database for authentication.")]
    [RefreshProperties(RefreshProperties.All)]
    public string AuthDatabase{
      get {
        return PropertyManagerInternal.AuthDatabase;
      }
      set {
        PropertyManagerInternal.AuthDatabase = value;
        SetValue("Auth Database", value);
      }
    }
    
    /// <summary>
    /// CandidateValue supplies the dropdown choices, which the converter shows in a designer. The
    /// setter does not check the value against that list, so any string goes to the manager
    /// unchanged.
    /// </summary>
    [Category("Authentication")]
    [DefaultValue("NONE")]
    [CandidateValue("GSSAPI,MONGODB-CR,X509,SCRAM-SHA-1,NONE,SCRAM-SHA-256,PLAIN")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("Auth Scheme")]
    [Description("The authentication mechanism that MongoDB will use to authenticate the connection.")]
    [RefreshProperties(RefreshProperties.All)]
    public string AuthScheme{
      get {
        return PropertyManagerInternal.AuthScheme;
      }
      set {
        PropertyManagerInternal.AuthScheme = value;
        SetValue("Auth Scheme", value);
      }
    }
    
    /// <summary>
    /// The manager keeps a bool, while the base dictionary receives its Convert.ToString form,
    /// "True" or "False".
    /// </summary>
    [Category("Caching")]
    [DefaultValue(false)]
    [DisplayName("Auto Cache")]
    [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
    [RefreshProperties(RefreshProperties.All)]
    public bool AutoCache{
      get {
        return PropertyManagerInternal.AutoCache;
      }
      set {
        PropertyManagerInternal.AutoCache = value;
        SetValue("Auto Cache", value);
      }
    }
    
    /// <summary>
    /// Category("") places this property under an unnamed group in the grid. The int is mirrored
    /// into the base dictionary as text; 0 becomes "0".
    /// </summary>
    [Category("")]
    [DefaultValue(0)]
    [DisplayName("Batch Size")]
    [Description("The maximum size of each batch operation to submit.")]
    [RefreshProperties(RefreshProperties.All)]
    public int BatchSize{
      get {
        return PropertyManagerInternal.BatchSize;
      }
      set {
        PropertyManagerInternal.BatchSize = value;
        SetValue("Batch Size", value);
      }
    }
    
    /// <summary>
    /// The comma-separated list is stored as a single string; nothing here splits or validates the
    /// schema names.
    /// </summary>
    [Category("Schema")]
    [DefaultValue("")]
    [DisplayName("Browsable Schemas")]
    [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
    [RefreshProperties(RefreshProperties.All)]
    public string BrowsableSchemas{
      get {
        return PropertyManagerInternal.BrowsableSchemas;
      }
      set {
        PropertyManagerInternal.BrowsableSchemas = value;
        SetValue("Browsable Schemas", value);
      }
    }
    
    /// <summary>
    /// Kept as one opaque string; how the mapping list is read is left to the manager.
    /// </summary>
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Built In Column Mapping")]
    [Description("A list of column name mappings for MongoDB's built-in columns.")]
    [RefreshProperties(RefreshProperties.All)]
    public string BuiltInColumnMapping{
      get {
        return PropertyManagerInternal.BuiltInColumnMapping;
      }
      set {
        PropertyManagerInternal.BuiltInColumnMapping = value;
        SetValue("Built In Column Mapping", value);
      }
    }
    
    /// <summary>
    /// Although the description ties this to CacheProvider and CacheLocation, this setter touches
    /// only its own value. Nothing here updates or checks the related properties.
    /// </summary>
    [Category("Caching")]
    [DefaultValue("")]
    [DisplayName("Cache Connection")]
    [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
    [RefreshProperties(RefreshProperties.All)]
    public string CacheConnection{
      get {
        return PropertyManagerInternal.CacheConnection;
      }
      set {
        PropertyManagerInternal.CacheConnection = value;
        SetValue("Cache Connection", value);
      }
    }
    
    /// <summary>
    /// The default path is displayed with %APPDATA% unexpanded. FolderSelector gives a folder
    /// picker in the grid, and the setter accepts any string without checking that the folder
    /// exists.
    /// </summary>
    [Category("Caching")]
    [DefaultValue("%APPDATA%\\CData\\MongoDB Data Provider")]
    [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
    [DisplayName("Cache Location")]
    [Description("Specifies the path to the cache when caching to a file.")]
    [RefreshProperties(RefreshProperties.All)]
    public string CacheLocation{
      get {
        return PropertyManagerInternal.CacheLocation;
      }
      set {
        PropertyManagerInternal.CacheLocation = value;
        SetValue("Cache Location", value);
      }
    }
    
    /// <summary>
    /// A plain bool, passed through to the manager and mirrored as "True"/"False".
    /// </summary>
    [Category("Caching")]
    [DefaultValue(false)]
    [DisplayName("Cache Metadata")]
    [Description("This property determines whether or not to cache the table metadata to a file store.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool CacheMetadata{
      get {
        return PropertyManagerInternal.CacheMetadata;
      }
      set {
        PropertyManagerInternal.CacheMetadata = value;
        SetValue("Cache Metadata", value);
      }
    }
    
    /// <summary>
    /// The provider name is stored as given; nothing here loads or verifies it.
    /// </summary>
    [Category("Caching")]
    [DefaultValue("")]
    [DisplayName("Cache Provider")]
    [Description("The name of the provider to be used to cache data.")]
    [RefreshProperties(RefreshProperties.All)]
    public string CacheProvider{
      get {
        return PropertyManagerInternal.CacheProvider;
      }
      set {
        PropertyManagerInternal.CacheProvider = value;
        SetValue("Cache Provider", value);
      }
    }
    
    /// <summary>
    /// The value is a count of seconds, per the description; the default of 600 is ten minutes. Any
    /// int, including a negative one, reaches the manager unchecked.
    /// </summary>
    [Category("Caching")]
    [DefaultValue(600)]
    [DisplayName("Cache Tolerance")]
    [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
    [RefreshProperties(RefreshProperties.All)]
    public int CacheTolerance{
      get {
        return PropertyManagerInternal.CacheTolerance;
      }
      set {
        PropertyManagerInternal.CacheTolerance = value;
        SetValue("Cache Tolerance", value);
      }
    }
    
    /// <summary>
    /// Seconds, per the description; 0 is the designer default, and no range check happens here.
    /// </summary>
    [Category("")]
    [DefaultValue(0)]
    [DisplayName("Connection Life Time")]
    [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
    [RefreshProperties(RefreshProperties.All)]
    public int ConnectionLifeTime{
      get {
        return PropertyManagerInternal.ConnectionLifeTime;
      }
      set {
        PropertyManagerInternal.ConnectionLifeTime = value;
        SetValue("Connection Life Time", value);
      }
    }
    
    /// <summary>
    /// Database carries MyBrowsable, as do Password, Port, Server and User. Apart from that
    /// attribute, its get and set follow the same manager-then-SetValue pattern.
    /// </summary>
    [Category("Authentication")]
    [MyBrowsable()]
    [DefaultValue("")]
    [DisplayName("Database")]
    [Description("The name of the MongoDB database.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Database{
      get {
        return PropertyManagerInternal.Database;
      }
      set {
        PropertyManagerInternal.Database = value;
        SetValue("Database", value);
      }
    }
    
    /// <summary>
    /// One of eleven properties that pair CandidateValue with
    /// MongoDBConnectionStringBuilderConverter. The candidate list is not enforced by the setter.
    /// </summary>
    [Category("")]
    [DefaultValue("DOCUMENT")]
    [CandidateValue("DOCUMENT,RELATIONAL")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("Data Model")]
    [Description("By default, the provider will not automatically discover the metadata for a child table as its own distinct table. To enable this functionality, set DataModel to Relational .")]
    [RefreshProperties(RefreshProperties.All)]
    public string DataModel{
      get {
        return PropertyManagerInternal.DataModel;
      }
      set {
        PropertyManagerInternal.DataModel = value;
        SetValue("Data Model", value);
      }
    }
    
    /// <summary>
    /// Stored as one string; no address parsing happens here.
    /// </summary>
    [Category("Authentication")]
    [DefaultValue("")]
    [DisplayName("DNS Server")]
    [Description("Specify the DNS server when resolving MongoDB seed list.")]
    [RefreshProperties(RefreshProperties.All)]
    public string DNSServer{
      get {
        return PropertyManagerInternal.DNSServer;
      }
      set {
        PropertyManagerInternal.DNSServer = value;
        SetValue("DNS Server", value);
      }
    }
    
    /// <summary>
    /// PasswordPropertyText only masks the value in the property grid. The value is stored in the
    /// base dictionary and serialized like any other string.
    /// </summary>
    [Category("Firewall")]
    [DefaultValue("")]
    [PasswordPropertyText(true)]
    [DisplayName("Firewall Password")]
    [Description("A password used to authenticate to a proxy-based firewall.")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallPassword{
      get {
        return PropertyManagerInternal.FirewallPassword;
      }
      set {
        PropertyManagerInternal.FirewallPassword = value;
        SetValue("Firewall Password", value);
      }
    }
    
    /// <summary>
    /// An int mirrored as text; 0 is the designer default, and there is no port range check here.
    /// </summary>
    [Category("Firewall")]
    [DefaultValue(0)]
    [DisplayName("Firewall Port")]
    [Description("The TCP port for a proxy-based firewall.")]
    [RefreshProperties(RefreshProperties.All)]
    public int FirewallPort{
      get {
        return PropertyManagerInternal.FirewallPort;
      }
      set {
        PropertyManagerInternal.FirewallPort = value;
        SetValue("Firewall Port", value);
      }
    }
    
    /// <summary>
    /// Host or address, kept as a single string.
    /// </summary>
    [Category("Firewall")]
    [DefaultValue("")]
    [DisplayName("Firewall Server")]
    [Description("The name or IP address of a proxy-based firewall.")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallServer{
      get {
        return PropertyManagerInternal.FirewallServer;
      }
      set {
        PropertyManagerInternal.FirewallServer = value;
        SetValue("Firewall Server", value);
      }
    }
    
    /// <summary>
    /// The candidate list names the firewall protocols; as with the other candidate properties,
    /// enforcement, if any, is left to the manager.
    /// </summary>
    [Category("Firewall")]
    [DefaultValue("NONE")]
    [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("Firewall Type")]
    [Description("The protocol used by a proxy-based firewall.")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallType{
      get {
        return PropertyManagerInternal.FirewallType;
      }
      set {
        PropertyManagerInternal.FirewallType = value;
        SetValue("Firewall Type", value);
      }
    }
    
    [Category("Firewall")]
    [DefaultValue("")]
    [DisplayName("Firewall User")]
    [Description("The user name to use to authenticate with a proxy-based firewall.")]
    [RefreshProperties(RefreshProperties.All)]
    public string FirewallUser{
      get {
        return PropertyManagerInternal.FirewallUser;
      }
      set {
        PropertyManagerInternal.FirewallUser = value;
        SetValue("Firewall User", value);
      }
    }
    
    /// <summary>
    /// Held as a string rather than an int even though the description speaks of an element count,
    /// so a value such as "3" is passed through as text.
    /// </summary>
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Flatten Arrays")]
    [Description("By default, nested arrays are returned as strings of JSON. The FlattenArrays property can be used to flatten the elements of nested arrays into columns of their own. Set FlattenArrays to the number of elements you want to return from nested arrays.")]
    [RefreshProperties(RefreshProperties.All)]
    public string FlattenArrays{
      get {
        return PropertyManagerInternal.FlattenArrays;
      }
      set {
        PropertyManagerInternal.FlattenArrays = value;
        SetValue("Flatten Arrays", value);
      }
    }
    
    /// <summary>
    /// Defaults to true in designers, unlike most bool properties here, which default to false.
    /// </summary>
    [Category("")]
    [DefaultValue(true)]
    [DisplayName("Flatten Objects")]
    [Description("Set FlattenObjects to true to flatten object properties into columns of their own. Otherwise, objects nested in arrays are returned as strings of JSON.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool FlattenObjects{
      get {
        return PropertyManagerInternal.FlattenObjects;
      }
      set {
        PropertyManagerInternal.FlattenObjects = value;
        SetValue("Flatten Objects", value);
      }
    }
    
    /// <summary>
    /// The candidate list reads "Never,OnUse,OnStart,OnCreate"; the value is stored as the caller's
    /// string.
    /// </summary>
    [Category("")]
    [DefaultValue("Never")]
    [CandidateValue("Never,OnUse,OnStart,OnCreate")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("Generate Schema Files")]
    [Description("Indicates the user preference as to when schemas should be generated and saved.")]
    [RefreshProperties(RefreshProperties.All)]
    public string GenerateSchemaFiles{
      get {
        return PropertyManagerInternal.GenerateSchemaFiles;
      }
      set {
        PropertyManagerInternal.GenerateSchemaFiles = value;
        SetValue("Generate Schema Files", value);
      }
    }
    
    /// <summary>
    /// The Kerberos properties below are all plain strings, each passed straight to the manager and
    /// mirrored under its spaced display name.
    /// </summary>
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos KDC")]
    [Description("The Kerberos Key Distribution Center (KDC) service used to authenticate the user.")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosKDC{
      get {
        return PropertyManagerInternal.KerberosKDC;
      }
      set {
        PropertyManagerInternal.KerberosKDC = value;
        SetValue("Kerberos KDC", value);
      }
    }
    
    /// <summary>
    /// A file path kept as text; the file is not opened or checked here.
    /// </summary>
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Keytab File")]
    [Description("The Keytab file containing your pairs of Kerberos principals and encrypted keys.")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosKeytabFile{
      get {
        return PropertyManagerInternal.KerberosKeytabFile;
      }
      set {
        PropertyManagerInternal.KerberosKeytabFile = value;
        SetValue("Kerberos Keytab File", value);
      }
    }
    
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Realm")]
    [Description("The Kerberos Realm used to authenticate the user.")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosRealm{
      get {
        return PropertyManagerInternal.KerberosRealm;
      }
      set {
        PropertyManagerInternal.KerberosRealm = value;
        SetValue("Kerberos Realm", value);
      }
    }
    
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Service KDC")]
    [Description("The Kerberos KDC of the service.")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosServiceKDC{
      get {
        return PropertyManagerInternal.KerberosServiceKDC;
      }
      set {
        PropertyManagerInternal.KerberosServiceKDC = value;
        SetValue("Kerberos Service KDC", value);
      }
    }
    
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Service Realm")]
    [Description("The Kerberos realm of the service.")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosServiceRealm{
      get {
        return PropertyManagerInternal.KerberosServiceRealm;
      }
      set {
        PropertyManagerInternal.KerberosServiceRealm = value;
        SetValue("Kerberos Service Realm", value);
      }
    }
    
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos SPN")]
    [Description("The service principal name (SPN) for the Kerberos Domain Controller.")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosSPN{
      get {
        return PropertyManagerInternal.KerberosSPN;
      }
      set {
        PropertyManagerInternal.KerberosSPN = value;
        SetValue("Kerberos SPN", value);
      }
    }
    
    /// <summary>
    /// A path kept as text; it is not checked for existence.
    /// </summary>
    [Category("Kerberos")]
    [DefaultValue("")]
    [DisplayName("Kerberos Ticket Cache")]
    [Description("The full file path to an MIT Kerberos credential cache file.")]
    [RefreshProperties(RefreshProperties.All)]
    public string KerberosTicketCache{
      get {
        return PropertyManagerInternal.KerberosTicketCache;
      }
      set {
        PropertyManagerInternal.KerberosTicketCache = value;
        SetValue("Kerberos Ticket Cache", value);
      }
    }
    
    /// <summary>
    /// Like CacheLocation, the %APPDATA% default is shown unexpanded and the folder picker comes
    /// from FolderSelector.
    /// </summary>
    [Category("Schema")]
    [DefaultValue("%APPDATA%\\CData\\MongoDB Data Provider\\Schema")]
    [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
    [DisplayName("Location")]
    [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Location{
      get {
        return PropertyManagerInternal.Location;
      }
      set {
        PropertyManagerInternal.Location = value;
        SetValue("Location", value);
      }
    }
    
    /// <summary>
    /// FileSelector supplies a file picker in the grid; the path is not checked here.
    /// </summary>
    [Category("Logging")]
    [DefaultValue("")]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    [DisplayName("Logfile")]
    [Description("A filepath which designates the name and location of the log file.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Logfile{
      get {
        return PropertyManagerInternal.Logfile;
      }
      set {
        PropertyManagerInternal.Logfile = value;
        SetValue("Logfile", value);
      }
    }
    
    [Category("Logging")]
    [DefaultValue("")]
    [DisplayName("Log Modules")]
    [Description("Core modules to be included in the log file.")]
    [RefreshProperties(RefreshProperties.All)]
    public string LogModules{
      get {
        return PropertyManagerInternal.LogModules;
      }
      set {
        PropertyManagerInternal.LogModules = value;
        SetValue("Log Modules", value);
      }
    }
    
    /// <summary>
    /// The designer default is -1; the int is mirrored as "-1".
    /// </summary>
    [Category("Logging")]
    [DefaultValue(-1)]
    [DisplayName("Max Log File Count")]
    [Description("A string specifying the maximum file count of log files.")]
    [RefreshProperties(RefreshProperties.All)]
    public int MaxLogFileCount{
      get {
        return PropertyManagerInternal.MaxLogFileCount;
      }
      set {
        PropertyManagerInternal.MaxLogFileCount = value;
        SetValue("Max Log File Count", value);
      }
    }
    
    /// <summary>
    /// The size is kept as text such as "100MB"; nothing here parses the unit.
    /// </summary>
    [Category("Logging")]
    [DefaultValue("100MB")]
    [DisplayName("Max Log File Size")]
    [Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
    [RefreshProperties(RefreshProperties.All)]
    public string MaxLogFileSize{
      get {
        return PropertyManagerInternal.MaxLogFileSize;
      }
      set {
        PropertyManagerInternal.MaxLogFileSize = value;
        SetValue("Max Log File Size", value);
      }
    }
    
    /// <summary>
    /// The designer default is -1, mirrored as "-1" in the base dictionary.
    /// </summary>
    [Category("")]
    [DefaultValue(-1)]
    [DisplayName("Max Rows")]
    [Description("Limits the number of rows returned when no aggregation or GROUP BY is used in the query. This takes precedence over LIMIT clauses.")]
    [RefreshProperties(RefreshProperties.All)]
    public int MaxRows{
      get {
        return PropertyManagerInternal.MaxRows;
      }
      set {
        PropertyManagerInternal.MaxRows = value;
        SetValue("Max Rows", value);
      }
    }
    
    /// <summary>
    /// A plain bool passed through to the manager.
    /// </summary>
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("No Cursor Timeout")]
    [Description("The server normally times out idle cursors after an inactivity period (10 minutes) to prevent excess memory use. Set this option to prevent that.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool NoCursorTimeout{
      get {
        return PropertyManagerInternal.NoCursorTimeout;
      }
      set {
        PropertyManagerInternal.NoCursorTimeout = value;
        SetValue("No Cursor Timeout", value);
      }
    }
    
    [Category("Caching")]
    [DefaultValue(false)]
    [DisplayName("Offline")]
    [Description("Use offline mode to get the data from the cache instead of the live source.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool Offline{
      get {
        return PropertyManagerInternal.Offline;
      }
      set {
        PropertyManagerInternal.Offline = value;
        SetValue("Offline", value);
      }
    }
    
    /// <summary>
    /// A free-form string; it is not split into further keywords by this class.
    /// </summary>
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Other")]
    [Description("These hidden properties are used only in specific use cases.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Other{
      get {
        return PropertyManagerInternal.Other;
      }
      set {
        PropertyManagerInternal.Other = value;
        SetValue("Other", value);
      }
    }
    
    /// <summary>
    /// Defaults to 4096 in designers; it is mirrored as "4096".
    /// </summary>
    [Category("")]
    [DefaultValue(4096)]
    [DisplayName("Pagesize")]
    [Description("The maximum number of results to return per page from MongoDB.")]
    [RefreshProperties(RefreshProperties.All)]
    public int Pagesize{
      get {
        return PropertyManagerInternal.Pagesize;
      }
      set {
        PropertyManagerInternal.Pagesize = value;
        SetValue("Pagesize", value);
      }
    }
    
    /// <summary>
    /// Masked in the grid by PasswordPropertyText only; the base dictionary and the serialized text
    /// hold the value as given.
    /// </summary>
    [Category("Authentication")]
    [MyBrowsable()]
    [DefaultValue("")]
    [PasswordPropertyText(true)]
    [DisplayName("Password")]
    [Description("The password used to authenticate the user.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Password{
      get {
        return PropertyManagerInternal.Password;
      }
      set {
        PropertyManagerInternal.Password = value;
        SetValue("Password", value);
      }
    }
    
    /// <summary>
    /// Seconds, per the description; the pool settings are stored independently, so nothing here
    /// checks, for example, that PoolMinSize does not exceed PoolMaxSize.
    /// </summary>
    [Category("")]
    [DefaultValue(60)]
    [DisplayName("Pool Idle Timeout")]
    [Description("The allowed idle time for a connection before it is closed.")]
    [RefreshProperties(RefreshProperties.All)]
    public int PoolIdleTimeout{
      get {
        return PropertyManagerInternal.PoolIdleTimeout;
      }
      set {
        PropertyManagerInternal.PoolIdleTimeout = value;
        SetValue("Pool Idle Timeout", value);
      }
    }
    
    /// <summary>
    /// An int passed through; the designer default is 100.
    /// </summary>
    [Category("")]
    [DefaultValue(100)]
    [DisplayName("Pool Max Size")]
    [Description("The maximum connections in the pool.")]
    [RefreshProperties(RefreshProperties.All)]
    public int PoolMaxSize{
      get {
        return PropertyManagerInternal.PoolMaxSize;
      }
      set {
        PropertyManagerInternal.PoolMaxSize = value;
        SetValue("Pool Max Size", value);
      }
    }
    
    /// <summary>
    /// An int passed through; the designer default is 1.
    /// </summary>
    [Category("")]
    [DefaultValue(1)]
    [DisplayName("Pool Min Size")]
    [Description("The minimum number of connections in the pool.")]
    [RefreshProperties(RefreshProperties.All)]
    public int PoolMinSize{
      get {
        return PropertyManagerInternal.PoolMinSize;
      }
      set {
        PropertyManagerInternal.PoolMinSize = value;
        SetValue("Pool Min Size", value);
      }
    }
    
    /// <summary>
    /// Seconds, per the description; the designer default is 60.
    /// </summary>
    [Category("")]
    [DefaultValue(60)]
    [DisplayName("Pool Wait Time")]
    [Description("The max seconds to wait for an available connection.")]
    [RefreshProperties(RefreshProperties.All)]
    public int PoolWaitTime{
      get {
        return PropertyManagerInternal.PoolWaitTime;
      }
      set {
        PropertyManagerInternal.PoolWaitTime = value;
        SetValue("Pool Wait Time", value);
      }
    }
    
    /// <summary>
    /// Declared as a string, with a default of "27017", so a non-numeric port is not rejected here.
    /// </summary>
    [Category("Authentication")]
    [MyBrowsable()]
    [DefaultValue("27017")]
    [DisplayName("Port")]
    [Description("The port for the MongoDB database.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Port{
      get {
        return PropertyManagerInternal.Port;
      }
      set {
        PropertyManagerInternal.Port = value;
        SetValue("Port", value);
      }
    }
    
    /// <summary>
    /// A free-form string passed to the manager.
    /// </summary>
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Pseudo Columns")]
    [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
    [RefreshProperties(RefreshProperties.All)]
    public string PseudoColumns{
      get {
        return PropertyManagerInternal.PseudoColumns;
      }
      set {
        PropertyManagerInternal.PseudoColumns = value;
        SetValue("Pseudo Columns", value);
      }
    }
    
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Query Passthrough")]
    [Description("This option passes the query to MongoDB as-is.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool QueryPassthrough{
      get {
        return PropertyManagerInternal.QueryPassthrough;
      }
      set {
        PropertyManagerInternal.QueryPassthrough = value;
        SetValue("Query Passthrough", value);
      }
    }
    
    /// <summary>
    /// The display name is the single word "Readonly", so the base dictionary key is "Readonly" and
    /// the normalized key is "readonly".
    /// </summary>
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Readonly")]
    [Description("You can use this property to enforce read-only access to MongoDB from the provider.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool Readonly{
      get {
        return PropertyManagerInternal.Readonly;
      }
      set {
        PropertyManagerInternal.Readonly = value;
        SetValue("Readonly", value);
      }
    }
    
    /// <summary>
    /// The candidate values use camel case, such as "primaryPreferred"; the setter stores whatever
    /// casing the caller supplies.
    /// </summary>
    [Category("")]
    [DefaultValue("primary")]
    [CandidateValue("nearest,primary,primaryPreferred,secondary,secondaryPreferred")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("Read Preference")]
    [Description("Set this to a strategy for reading from a replica set. Accepted values are primary, primaryPreferred, secondary, secondaryPreferred, and nearest.")]
    [RefreshProperties(RefreshProperties.All)]
    public string ReadPreference{
      get {
        return PropertyManagerInternal.ReadPreference;
      }
      set {
        PropertyManagerInternal.ReadPreference = value;
        SetValue("Read Preference", value);
      }
    }
    
    [Category("")]
    [DefaultValue("")]
    [DisplayName("Read Preference Tags")]
    [Description("Use this property to target a replica set member or members that are associated with tags.")]
    [RefreshProperties(RefreshProperties.All)]
    public string ReadPreferenceTags{
      get {
        return PropertyManagerInternal.ReadPreferenceTags;
      }
      set {
        PropertyManagerInternal.ReadPreferenceTags = value;
        SetValue("Read Preference Tags", value);
      }
    }
    
    /// <summary>
    /// The comma-separated server list is kept as one string.
    /// </summary>
    [Category("Authentication")]
    [DefaultValue("")]
    [DisplayName("Replica Set")]
    [Description("This property allows you to specify multiple servers in addition to the one configured in Server and Port . Specify both a server name and port; separate servers with a comma.")]
    [RefreshProperties(RefreshProperties.All)]
    public string ReplicaSet{
      get {
        return PropertyManagerInternal.ReplicaSet;
      }
      set {
        PropertyManagerInternal.ReplicaSet = value;
        SetValue("Replica Set", value);
      }
    }
    
    /// <summary>
    /// Rows to scan, per the description; the designer default is 100.
    /// </summary>
    [Category("")]
    [DefaultValue(100)]
    [DisplayName("Row Scan Depth")]
    [Description("The maximum number of rows to scan to look for the columns available in a table.")]
    [RefreshProperties(RefreshProperties.All)]
    public int RowScanDepth{
      get {
        return PropertyManagerInternal.RowScanDepth;
      }
      set {
        PropertyManagerInternal.RowScanDepth = value;
        SetValue("Row Scan Depth", value);
      }
    }
    
    /// <summary>
    /// Stored and serialized like any other string property.
    /// </summary>
    [Category("")]
    [DefaultValue("")]
    [DisplayName("RTK")]
    [Description("The runtime key used for licensing.")]
    [RefreshProperties(RefreshProperties.All)]
    public string RTK{
      get {
        return PropertyManagerInternal.RTK;
      }
      set {
        PropertyManagerInternal.RTK = value;
        SetValue("RTK", value);
      }
    }
    
    /// <summary>
    /// Carries MyBrowsable; its designer default is "localhost".
    /// </summary>
    [Category("Authentication")]
    [MyBrowsable()]
    [DefaultValue("localhost")]
    [DisplayName("Server")]
    [Description("The host name or IP address of the server hosting the MongoDB database.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Server{
      get {
        return PropertyManagerInternal.Server;
      }
      set {
        PropertyManagerInternal.Server = value;
        SetValue("Server", value);
      }
    }
    
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Slave OK")]
    [Description("This property sets whether the provider is allowed to read from secondary (slave) servers.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool SlaveOK{
      get {
        return PropertyManagerInternal.SlaveOK;
      }
      set {
        PropertyManagerInternal.SlaveOK = value;
        SetValue("Slave OK", value);
      }
    }
    
    /// <summary>
    /// The candidate values are "None,Password,Public_Key"; the designer default is "Password".
    /// </summary>
    [Category("SSH")]
    [DefaultValue("Password")]
    [CandidateValue("None,Password,Public_Key")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("SSH Auth Mode")]
    [Description("The authentication method used when establishing an SSH Tunnel to the service.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHAuthMode{
      get {
        return PropertyManagerInternal.SSHAuthMode;
      }
      set {
        PropertyManagerInternal.SSHAuthMode = value;
        SetValue("SSH Auth Mode", value);
      }
    }
    
    /// <summary>
    /// MultilineStringEditor lets the grid take multi-line text, so certificate content with line
    /// breaks can be entered.
    /// </summary>
    [Category("SSH")]
    [DefaultValue("")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    [DisplayName("SSH Client Cert")]
    [Description("A certificate to be used for authenticating the SSHUser.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHClientCert{
      get {
        return PropertyManagerInternal.SSHClientCert;
      }
      set {
        PropertyManagerInternal.SSHClientCert = value;
        SetValue("SSH Client Cert", value);
      }
    }
    
    /// <summary>
    /// Masked only in the grid.
    /// </summary>
    [Category("SSH")]
    [DefaultValue("")]
    [PasswordPropertyText(true)]
    [DisplayName("SSH Client Cert Password")]
    [Description("The password of the SSHClientCert key if it has one.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHClientCertPassword{
      get {
        return PropertyManagerInternal.SSHClientCertPassword;
      }
      set {
        PropertyManagerInternal.SSHClientCertPassword = value;
        SetValue("SSH Client Cert Password", value);
      }
    }
    
    /// <summary>
    /// The designer default is "*".
    /// </summary>
    [Category("SSH")]
    [DefaultValue("*")]
    [DisplayName("SSH Client Cert Subject")]
    [Description("The subject of the SSH client certificate.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHClientCertSubject{
      get {
        return PropertyManagerInternal.SSHClientCertSubject;
      }
      set {
        PropertyManagerInternal.SSHClientCertSubject = value;
        SetValue("SSH Client Cert Subject", value);
      }
    }
    
    /// <summary>
    /// Its candidate list differs from the one on SSLClientCertType; each property converts against
    /// its own list.
    /// </summary>
    [Category("SSH")]
    [DefaultValue("PEMKEY_FILE")]
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("SSH Client Cert Type")]
    [Description("The type of SSHClientCert private key.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHClientCertType{
      get {
        return PropertyManagerInternal.SSHClientCertType;
      }
      set {
        PropertyManagerInternal.SSHClientCertType = value;
        SetValue("SSH Client Cert Type", value);
      }
    }
    
    /// <summary>
    /// Masked only in the grid.
    /// </summary>
    [Category("SSH")]
    [DefaultValue("")]
    [PasswordPropertyText(true)]
    [DisplayName("SSH Password")]
    [Description("The SSH password.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHPassword{
      get {
        return PropertyManagerInternal.SSHPassword;
      }
      set {
        PropertyManagerInternal.SSHPassword = value;
        SetValue("SSH Password", value);
      }
    }
    
    /// <summary>
    /// A string with a default of "22", like Port; it is not parsed as a number here.
    /// </summary>
    [Category("SSH")]
    [DefaultValue("22")]
    [DisplayName("SSH Port")]
    [Description("The SSH port.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHPort{
      get {
        return PropertyManagerInternal.SSHPort;
      }
      set {
        PropertyManagerInternal.SSHPort = value;
        SetValue("SSH Port", value);
      }
    }
    
    [Category("SSH")]
    [DefaultValue("")]
    [DisplayName("SSH Server")]
    [Description("The SSH server.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHServer{
      get {
        return PropertyManagerInternal.SSHServer;
      }
      set {
        PropertyManagerInternal.SSHServer = value;
        SetValue("SSH Server", value);
      }
    }
    
    /// <summary>
    /// The fingerprint is stored as text; it is not compared or validated here.
    /// </summary>
    [Category("SSH")]
    [DefaultValue("")]
    [DisplayName("SSH Server Fingerprint")]
    [Description("The SSH server fingerprint.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHServerFingerprint{
      get {
        return PropertyManagerInternal.SSHServerFingerprint;
      }
      set {
        PropertyManagerInternal.SSHServerFingerprint = value;
        SetValue("SSH Server Fingerprint", value);
      }
    }
    
    [Category("SSH")]
    [DefaultValue("")]
    [DisplayName("SSH User")]
    [Description("The SSH user.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSHUser{
      get {
        return PropertyManagerInternal.SSHUser;
      }
      set {
        PropertyManagerInternal.SSHUser = value;
        SetValue("SSH User", value);
      }
    }
    
    /// <summary>
    /// Multi-line editor, as on SSHClientCert.
    /// </summary>
    [Category("SSL")]
    [DefaultValue("")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    [DisplayName("SSL Client Cert")]
    [Description("The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSLClientCert{
      get {
        return PropertyManagerInternal.SSLClientCert;
      }
      set {
        PropertyManagerInternal.SSLClientCert = value;
        SetValue("SSL Client Cert", value);
      }
    }
    
    /// <summary>
    /// Masked only in the grid.
    /// </summary>
    [Category("SSL")]
    [DefaultValue("")]
    [PasswordPropertyText(true)]
    [DisplayName("SSL Client Cert Password")]
    [Description("The password for the TLS/SSL client certificate.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSLClientCertPassword{
      get {
        return PropertyManagerInternal.SSLClientCertPassword;
      }
      set {
        PropertyManagerInternal.SSLClientCertPassword = value;
        SetValue("SSL Client Cert Password", value);
      }
    }
    
    [Category("SSL")]
    [DefaultValue("*")]
    [DisplayName("SSL Client Cert Subject")]
    [Description("The subject of the TLS/SSL client certificate.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSLClientCertSubject{
      get {
        return PropertyManagerInternal.SSLClientCertSubject;
      }
      set {
        PropertyManagerInternal.SSLClientCertSubject = value;
        SetValue("SSL Client Cert Subject", value);
      }
    }
    
    /// <summary>
    /// The candidate list here includes the public key and P7B forms that SSHClientCertType lacks.
    /// </summary>
    [Category("SSL")]
    [DefaultValue("USER")]
    [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("SSL Client Cert Type")]
    [Description("The type of key store containing the TLS/SSL client certificate.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSLClientCertType{
      get {
        return PropertyManagerInternal.SSLClientCertType;
      }
      set {
        PropertyManagerInternal.SSLClientCertType = value;
        SetValue("SSL Client Cert Type", value);
      }
    }
    
    /// <summary>
    /// Multi-line editor; the value is stored as text.
    /// </summary>
    [Category("SSL")]
    [DefaultValue("")]
    [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
    [DisplayName("SSL Server Cert")]
    [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
    [RefreshProperties(RefreshProperties.All)]
    public string SSLServerCert{
      get {
        return PropertyManagerInternal.SSLServerCert;
      }
      set {
        PropertyManagerInternal.SSLServerCert = value;
        SetValue("SSL Server Cert", value);
      }
    }
    
    /// <summary>
    /// A comma-separated table list kept as one string.
    /// </summary>
    [Category("Schema")]
    [DefaultValue("")]
    [DisplayName("Tables")]
    [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Tables{
      get {
        return PropertyManagerInternal.Tables;
      }
      set {
        PropertyManagerInternal.Tables = value;
        SetValue("Tables", value);
      }
    }
    
    /// <summary>
    /// Seconds, per the description; the designer default is 60.
    /// </summary>
    [Category("")]
    [DefaultValue(60)]
    [DisplayName("Timeout")]
    [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
    [RefreshProperties(RefreshProperties.All)]
    public int Timeout{
      get {
        return PropertyManagerInternal.Timeout;
      }
      set {
        PropertyManagerInternal.Timeout = value;
        SetValue("Timeout", value);
      }
    }
    
    /// <summary>
    /// Although the description mentions comma-separated options, the value is stored as one
    /// string.
    /// </summary>
    [Category("")]
    [DefaultValue("RowScan")]
    [CandidateValue("RowScan,None,Recent")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("Type Detection Scheme")]
    [Description("Comma-separated options for how the provider will scan the data to determine the fields and datatypes in each document collection.")]
    [RefreshProperties(RefreshProperties.All)]
    public string TypeDetectionScheme{
      get {
        return PropertyManagerInternal.TypeDetectionScheme;
      }
      set {
        PropertyManagerInternal.TypeDetectionScheme = value;
        SetValue("Type Detection Scheme", value);
      }
    }
    
    /// <summary>
    /// The candidate values are "Default,Merge".
    /// </summary>
    [Category("")]
    [DefaultValue("Default")]
    [CandidateValue("Default,Merge")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("Update Scheme")]
    [Description("Sets replacing or merging target document with updating fields is performed by executing update statement.")]
    [RefreshProperties(RefreshProperties.All)]
    public string UpdateScheme{
      get {
        return PropertyManagerInternal.UpdateScheme;
      }
      set {
        PropertyManagerInternal.UpdateScheme = value;
        SetValue("Update Scheme", value);
      }
    }
    
    /// <summary>
    /// The designer default is false, so pooling is off unless the manager starts otherwise.
    /// </summary>
    [Category("")]
    [DefaultValue(false)]
    [DisplayName("Use Connection Pooling")]
    [Description("This property enables connection pooling.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool UseConnectionPooling{
      get {
        return PropertyManagerInternal.UseConnectionPooling;
      }
      set {
        PropertyManagerInternal.UseConnectionPooling = value;
        SetValue("Use Connection Pooling", value);
      }
    }
    
    /// <summary>
    /// The designer default is true.
    /// </summary>
    [Category("")]
    [DefaultValue(true)]
    [DisplayName("Use Find API")]
    [Description("Execute MongoDB queries using db.collection.find().")]
    [RefreshProperties(RefreshProperties.All)]
    public bool UseFindAPI{
      get {
        return PropertyManagerInternal.UseFindAPI;
      }
      set {
        PropertyManagerInternal.UseFindAPI = value;
        SetValue("Use Find API", value);
      }
    }
    
    /// <summary>
    /// Carries MyBrowsable; the account name is stored as given.
    /// </summary>
    [Category("Authentication")]
    [MyBrowsable()]
    [DefaultValue("")]
    [DisplayName("User")]
    [Description("The MongoDB user account used to authenticate.")]
    [RefreshProperties(RefreshProperties.All)]
    public string User{
      get {
        return PropertyManagerInternal.User;
      }
      set {
        PropertyManagerInternal.User = value;
        SetValue("User", value);
      }
    }
    
    /// <summary>
    /// A file path kept as text.
    /// </summary>
    [Category("")]
    [DefaultValue("")]
    [DisplayName("User Defined Views")]
    [Description("A filepath pointing to the JSON configuration file containing your custom views.")]
    [RefreshProperties(RefreshProperties.All)]
    public string UserDefinedViews{
      get {
        return PropertyManagerInternal.UserDefinedViews;
      }
      set {
        PropertyManagerInternal.UserDefinedViews = value;
        SetValue("User Defined Views", value);
      }
    }
    
    /// <summary>
    /// The designer default is false.
    /// </summary>
    [Category("SSH")]
    [DefaultValue(false)]
    [DisplayName("Use SSH")]
    [Description("Whether to tunnel the MongoDB connection over SSH. Use SSH.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool UseSSH{
      get {
        return PropertyManagerInternal.UseSSH;
      }
      set {
        PropertyManagerInternal.UseSSH = value;
        SetValue("Use SSH", value);
      }
    }
    
    /// <summary>
    /// The designer default is false.
    /// </summary>
    [Category("Authentication")]
    [DefaultValue(false)]
    [DisplayName("Use SSL")]
    [Description("This field sets whether SSL is enabled.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool UseSSL{
      get {
        return PropertyManagerInternal.UseSSL;
      }
      set {
        PropertyManagerInternal.UseSSL = value;
        SetValue("Use SSL", value);
      }
    }
    
    /// <summary>
    /// A string with a default of "1"; it is not parsed as a number here.
    /// </summary>
    [Category("Logging")]
    [DefaultValue("1")]
    [DisplayName("Verbosity")]
    [Description("The verbosity level that determines the amount of detail included in the log file.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Verbosity{
      get {
        return PropertyManagerInternal.Verbosity;
      }
      set {
        PropertyManagerInternal.Verbosity = value;
        SetValue("Verbosity", value);
      }
    }
    
    /// <summary>
    /// Restricts views the way Tables restricts tables, and likewise holds one string.
    /// </summary>
    [Category("Schema")]
    [DefaultValue("")]
    [DisplayName("Views")]
    [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
    [RefreshProperties(RefreshProperties.All)]
    public string Views{
      get {
        return PropertyManagerInternal.Views;
      }
      set {
        PropertyManagerInternal.Views = value;
        SetValue("Views", value);
      }
    }
    
    /// <summary>
    /// A string with a default of "0", so non-numeric values also reach the manager.
    /// </summary>
    [Category("")]
    [DefaultValue("0")]
    [DisplayName("Write Concern")]
    [Description("Requests acknowledgment that the write operation has propagated to the specified number of mongod instances.")]
    [RefreshProperties(RefreshProperties.All)]
    public string WriteConcern{
      get {
        return PropertyManagerInternal.WriteConcern;
      }
      set {
        PropertyManagerInternal.WriteConcern = value;
        SetValue("Write Concern", value);
      }
    }
    
    /// <summary>
    /// The designer default is true.
    /// </summary>
    [Category("")]
    [DefaultValue(true)]
    [DisplayName("Write Concern Journaled")]
    [Description("Requires acknowledgment that the mongod instances, as specified in the WriteConcern property, have written to the on-disk journal.")]
    [RefreshProperties(RefreshProperties.All)]
    public bool WriteConcernJournaled{
      get {
        return PropertyManagerInternal.WriteConcernJournaled;
      }
      set {
        PropertyManagerInternal.WriteConcernJournaled = value;
        SetValue("Write Concern Journaled", value);
      }
    }
    
    /// <summary>
    /// Milliseconds, per the description, but held as a string with a default of "0".
    /// </summary>
    [Category("")]
    [DefaultValue("0")]
    [DisplayName("Write Concern Timeout")]
    [Description("This option specifies a time limit, in milliseconds, for the write concern.")]
    [RefreshProperties(RefreshProperties.All)]
    public string WriteConcernTimeout{
      get {
        return PropertyManagerInternal.WriteConcernTimeout;
      }
      set {
        PropertyManagerInternal.WriteConcernTimeout = value;
        SetValue("Write Concern Timeout", value);
      }
    }
    
    /// <summary>
    /// The candidate values are "RawValue,Metadata"; this is the last typed property, and it
    /// follows the same manager-then-SetValue pattern.
    /// </summary>
    [Category("")]
    [DefaultValue("Metadata")]
    [CandidateValue("RawValue,Metadata")]
    [TypeConverter(typeof(MongoDBConnectionStringBuilderConverter))]
    [DisplayName("Write Scheme")]
    [Description("Sets whether the object type for inserted or updated objects is determined from the existing column metadata or the input value type.")]
    [RefreshProperties(RefreshProperties.All)]
    public string WriteScheme{
      get {
        return PropertyManagerInternal.WriteScheme;
      }
      set {
        PropertyManagerInternal.WriteScheme = value;
        SetValue("Write Scheme", value);
      }
    }
    #endregion

    #region MongoDBConnectionStringBuilder Indexers
    /// <summary>
    /// Overrides the base indexer so that every string-keyed access, including pairs assigned by
    /// the base ConnectionString parser, goes through the manager and the extra-keyword list.
    /// </summary>
    public override object this[string key] {
      get {
        object value = null;
        // Keys are normalized inside TryGetValue, so this["Auth Scheme"] and this["authscheme"]
        // read the same value. A listed extra keyword with no stored value returns null instead of
        // throwing.
        if (TryGetValue(key, out value)){
          return value;
        } else {
          // Reached only when TryGetValue returns false; the message quotes the key as the caller
          // passed it, not the normalized form.
          throw InvalidKeyword(key);
        }
      }
      set {
        // TrySetValue returns false for a keyword that neither the manager nor the extra list
        // accepts. It also returns false when the manager accepts the value but maps the key to an
        // empty name.
        bool flag = TrySetValue(key, value);
        if (!flag)
        {
          throw InvalidKeyword(key);
        }
      }
    }
    #endregion

    #region MongoDBConnectionStringBuilder Methods

    /// <summary>
    /// Resets the manager and drops both lazily created maps; their getters recreate empty maps on
    /// next use. The base dictionary is cleared too; the cached keyword list is left as it is.
    /// </summary>
    public override void Clear() {
      // The base dictionary is cleared first, then the manager is reset in place rather than
      // replaced, so the platform chosen at the last ConnectionString assignment is kept.
      base.Clear();
      this.PropertyManagerInternal.Reset();
      _undocumentedProperties = null;
      _userInputProperties = null;
    }

    public override bool ContainsKey(string keyword) {
      // The manager is asked with the keyword exactly as passed, without whitespace removal. If it
      // does not recognize it, the base dictionary is checked; that dictionary holds the spaced
      // display names set by SetValue. Extra keywords in UndocumentedProperties are not consulted,
      // so this can return false for a key that TryGetValue accepts.
      if (this.PropertyManagerInternal.ContainsKeyShell(keyword)){
        return true;
      }
      return base.ContainsKey(keyword);
    }

    /// <summary>
    /// Returns true only when the base dictionary removes the key and the manager removes it too.
    /// The manager is asked even when the base has no such key.
    /// </summary>
    public override bool Remove(string key) {
      // Values stored for extra keywords and entries in the user-input map are left as they are by
      // Remove.
      if (base.Remove(key) & this.PropertyManagerInternal.RemoveKeyShell(key)){
        return true;
      }
      return false;
    }

    public override bool TryGetValue(string key, out object value) {
      // Normalization: "Cache  Location" becomes "cachelocation". This is the only form the
      // manager and the extra list are queried with here.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      value = null;
      // The manager wins when a keyword is known to both it and the extra list.
      if (this.PropertyManagerInternal.TryGetValueShell(key, out value)){
        return true;
      } else if (ProviderUndocumentedPropertyList.Contains(key)) {
        if (UndocumentedProperties.ContainsKey(key)){
          value = UndocumentedProperties[key];
        } else {
          value = null;
        }
        return true;
      } else if (key.StartsWith("_persist_")) {
        if (!UndocumentedProperties.ContainsKey(key)) {
          UndocumentedProperties.Add(key, Convert.ToString(value));
        }
        return true;
      }
      // Returning false here makes the indexer getter throw the "Keyword not supported"
      // ArgumentException.
      return false;
    }

    /// <summary>
    /// Returns the cached read-only copy of the manager's keyword list. It is built from whichever
    /// manager exists on the first call, which is the lazily created default if no connection
    /// string was assigned before that.
    /// </summary>
    public override ICollection Keys {
      get {
        if (_validKeyWords == null){
          var list = this.PropertyManagerInternal.GetKeys();
          _validKeyWords = new ReadOnlyCollection<string>(list.ToArray());
        }
        return _validKeyWords;
      }
    }

    /// <summary>
    /// Finds the platform name from a CDataApp pair and returns "ado" when there is none. For
    /// example, "Server=x;CDataApp=odbc;User=u" gives "odbc". The search is case-sensitive and
    /// looks only at the first occurrence.
    /// </summary>
    static string GetPlatform(string connString) {
      string platform = "ado";
      int cdataIndex = connString.IndexOf("CDataApp");
      int lenKey = "CDataApp".Length;

      // The character after "CDataApp" must be a space or '=', so "CDataApplication=x" is ignored.
      // The bounds check also rejects text that ends right after "CDataApp".
      if (cdataIndex > -1 && cdataIndex + lenKey < connString.Length && (connString[cdataIndex + lenKey] == ' ' || connString[cdataIndex + lenKey] == '=')){
        // The pair ends at the first ';' after the key. With no ';', the rest of the string is the
        // pair.
        int endingCdataIndex = connString.IndexOf(";", cdataIndex);
        string tmpString = string.Empty;
        if (endingCdataIndex > -1) {
          tmpString = connString.Substring(cdataIndex, endingCdataIndex - cdataIndex);
        } else {
          tmpString = connString.Substring(cdataIndex);
        }

        int equalsIndex = tmpString.IndexOf("=");
        // Everything after the first '=' becomes the platform, untrimmed: "CDataApp = odbc" gives
        // " odbc". An empty value, as in "CDataApp=;", keeps "ado".
        if (equalsIndex > -1 && equalsIndex + 1 < tmpString.Length) {
          platform = tmpString.Substring(equalsIndex + 1);
        }
      }

      return platform;
    }
    /// <summary>
    /// Builds, rather than throws, the exception, so the indexer can throw it with the offending
    /// key in the message.
    /// </summary>
    Exception InvalidKeyword(string keyword) {
      return new ArgumentException(TextFormatter.Format("Keyword not supported: '{0}'", new object[] { keyword }));
    }

    /// <summary>
    /// Shared by every typed setter and by TrySetValue. The key arrives in display form, such as
    /// "Max Rows", and is used as given for the base dictionary. The value is stored there as text,
    /// and a null value is passed as null.
    /// </summary>
    void SetValue(string key, object value){
      //Invalidate the connection string for this string builder
      base[key] = (value == null) ? null : Convert.ToString(value);
      // The same normalization as TryGetValue, so "Max Rows" is recorded in the user-input map as
      // "maxrows", alongside the original object rather than its text.
      string finalKey = regex.Replace(key, string.Empty).ToLowerInvariant();
      this.UserInputProperties.Set(finalKey, value);
    }

    /// <summary>
    /// Created empty on first access. Clear sets the field back to null, so the next access starts
    /// a new empty dictionary.
    /// </summary>
    internal Dictionary<string, string> UndocumentedProperties{
      get {
        if (_undocumentedProperties == null){
          _undocumentedProperties = new Dictionary<string, string>();
        }
        return _undocumentedProperties;
      }
    }
    /// <summary>
    /// Lazily created like UndocumentedProperties and likewise dropped by Clear.
    /// </summary>
    internal UserInputPropertyMap UserInputProperties{
      get {
        if (_userInputProperties == null){
          _userInputProperties = new UserInputPropertyMap();
        }
        return _userInputProperties;
      }
    }
    /// <summary>
    /// Built once per builder and never cleared, since the list is fixed.
    /// </summary>
    private List<string> ProviderUndocumentedPropertyList{
      get {
        if (_providerUndocumentedPropertyList == null){
          _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
        }
        return _providerUndocumentedPropertyList;
      }
    }
    /// <summary>
    /// Every entry is lowercase with no whitespace, matching the normalized key form, and
    /// List.Contains compares exactly. Only whitespace is stripped during normalization, so an
    /// entry with a dot, such as "serialization.format", must be written with the dot.
    /// </summary>
    static List<string> GetDefaultUndocumentedPropertyList() {
      string[] array = new string[]{"allowdiskuse", "allowloadlocalinfile", "allowlocalinfile", "allownormalizebitasbool", "allowreadonlycolumnsinupdate", "appendzerosuffixtodecimal", "attrnamedelimiter", "authmechanism", "booleanasbit", "booleancolumnsize", "cachecommandtimeout", "cachedbhaspoolingenabled", "cacheoptions", "cacheschema", "cachestatusconnection", "cachestatusprovider", "cachetransactionsize", "charset", "checkpromptmode", "class", "clientculture", "columnsizedetect", "connecttimeout", "contentbidiformatstr", "continueonerror", "convertdatetimetogmt", "createtableoninsert", "culture", "customizeddefaultcatalogname", "customizeddefaultschemaname", "customizedlog", "datestringformat", "datetimestringformat", "dbtable", "defaultbinarysize", "defaultcolumnsize", "defaultdecimalprecision", "defaultdecimalscale", "defaultlongvarcharcolumnsize", "defaulttimestampscale", "disabletelemetry", "driver", "driverconfigonly", "emptydatevalue", "enabledscripttypes", "enableexecspschemaonlyquery", "enableloosecriteriaevaluation", "enablemultipesyncs", "enablepowerbicriteriamodifier", "encalgo", "enciv", "enckey", "enckeylen", "excludeembeddedschemas", "executestoredprocforschema", "fetchsize", "generateid", "hideconnectionstringinlog", "hidecustomerdatainexceptions", "hideproperties", "identifierquotestring", "ignoretypeerrors", "ignoretypes", "includesynonyms", "invariantdecimalstring", "jar", "javatruststorepassword", "javatruststorepath", "javatruststoreprovider", "javatruststoretype", "jdbcdriverclassname", "jdbcurl", "legacyguidrepresentation", "logprefix", "maxbinarysize", "maxkeycolumnsize", "maxprecision", "maxthreads", "metadatabidiformatstr", "minimumdatetime", "multiupdate", "oauthencryptkey", "objectidformat", "odadriverclass", "odajndiname", "odapassword", "odapropertyconfigid", "odaurl", "odauser", "oemkey", "periodsseparator", "pli", "preferreddateformats", "preferredtimeformats", "preloaddatalocation", "prompt", "providerpermissions", "pwd", "query", "querycache", "remarksreporting", "replaceinvaliddateswithnull", "replaceinvalidtypeswithnull", "replaceinvalidvalueswithnull", "replicateignoredeletederrors", "replicateinterval", "replicatestartdate", "reportmetadataexceptions", "returncatalog", "returnschema", "returnviewsastables", "schemacacheduration", "selectmethod", "serialization.format", "setbigstringtryclob", "singleremove", "sqldbmsname", "sqlengine", "sslcert", "strictmode", "supportaccesslinkedmode", "supportenhancedsql", "supportnativedatatype", "supportscatalogsintabledefinitions", "supportsschemasintabledefinitions", "testpooledconnection", "throwskeynotfound", "timestringformat", "transactionasbatch", "uid", "upsert", "url", "usecacheinaccesslinkedmode", "usecolumnlabelascolumnname", "usecount", "useinternalsecurityapi", "useplatformsslvalidator", "username", "userviewsschemaname", "validatestoredprocedureparameters", "webservertimeout"};
      return new List<string>(array);
    }

    bool TrySetValue(string key, object value) {
      // Normalizing here lets "Batch Size", "batchsize" and "BATCH SIZE" all set the same manager
      // value.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      if (this.PropertyManagerInternal.TrySetValueShell(key, value)){
        // The manager maps the normalized key back to the name passed to SetValue; for typed
        // properties that is the spaced display form. An empty result makes this method return
        // false, even though the manager has already taken the value, so the indexer then throws.
        string finalKey = this.PropertyManagerInternal.GetKeyFromValueShell(key);
        if (StringHelper.IsNullOrEmpty(finalKey)) {
          return false;
        } else {
          //Invalidate the connection string for this string builder
          SetValue(finalKey, value);
          return true;
        }
      }
      // Extra keywords are stored only in UndocumentedProperties, as text, with later assignments
      // overwriting earlier ones. They skip the base dictionary and the user-input map, and the
      // ConnectionString getter adds them back explicitly.
      if (ProviderUndocumentedPropertyList.Contains(key)) {
        if (UndocumentedProperties.ContainsKey(key)){
          UndocumentedProperties[key] = Convert.ToString(value);
        } else {
          UndocumentedProperties.Add(key, Convert.ToString(value));
        }
        return true;
      }
      // Returning false here makes the indexer setter throw; during a ConnectionString assignment
      // that aborts the parse with an ArgumentException.
      return false;
    }


    #endregion
  }
  #endregion
}
