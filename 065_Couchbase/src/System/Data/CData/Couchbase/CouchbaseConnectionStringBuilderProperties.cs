/*
 * Exposes the Couchbase provider's connection settings as typed properties on a
 * DbConnectionStringBuilder, so that a property grid or code can edit them, and builds the
 * connection string text back from the builder's keys. Each property keeps its value in a private
 * field and also passes it to SetValue under a key that matches its DisplayName text. Attributes
 * give designers the category, default, editor and allowed values. The ConnectionString getter
 * feeds the builder's keys, plus any undocumented provider properties, through a
 * ConnectionStringWriter. The setter re-emits each setting parsed from the incoming text and
 * stores the writer's output in the base class.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Data.CData.Couchbase;
using System.Data.Common;
using System.Drawing.Design;
using Couchbase.Provider;

namespace System.Data.CData.Couchbase {
  [TypeConverter(typeof(CouchbaseConnectionStringBuilderPropertySorter))]
  [DefaultProperty("AuthScheme")]
  public partial class CouchbaseConnectionStringBuilder : DbConnectionStringBuilder {
    ReadOnlyCollection<string> _validKeyWords = null;
    StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

    /// <summary>
    /// Chains to the string constructor with an empty string, which takes the setter's empty
    /// branch, so a new builder holds no keys.
    /// </summary>
    public CouchbaseConnectionStringBuilder()
      : this("") { }

    /// <summary>
    /// Clear runs before the assignment, so the base key set holds only what the given string
    /// supplies. The typed backing fields are not filled in here; they keep their language defaults
    /// (false, null, 0) until a property setter runs.
    /// </summary>
    public CouchbaseConnectionStringBuilder(string connString) {
      this.Clear();
      this.ConnectionString = connString;
    }

    // overriding the default connectionstring property to preserve any properties that were set but are not included in the available properties
    public string ConnectionString {
      // Builds the text from two sources: first the builder's own keys, then the undocumented
      // provider properties. Because this declaration hides the inherited ConnectionString instead
      // of overriding it, code that holds the object as a DbConnectionStringBuilder reaches the
      // base getter and skips this logic.
      get {
        ConnectionStringWriter writer = new ConnectionStringWriter();
        string key;
        object value;
        // Each key is lowercased before use, so "Auth Scheme" is written as "auth scheme". Key
        // lookup in DbConnectionStringBuilder ignores case, so this[key] still finds the entry
        // stored under its mixed-case name.
        foreach (string keykey in this.Keys) {
          key = keykey.ToLowerInvariant();
          // A key is written only when ShouldSerialize accepts it and TryGetValue finds it, so
          // keys that ShouldSerialize rejects are left out of the output.
          if (ShouldSerialize(key) && TryGetValue(key, out value)) {
            // A null value is passed on as null rather than as an empty string. Other values are
            // converted with the invariant culture: a stored int 600 becomes "600", true becomes
            // "True", and a double 1.5 stays "1.5" even when the current culture uses a decimal
            // comma.
            writer.Hy(key, this[key] == null ? null : Convert.ToString(this[key], System.Globalization.CultureInfo.InvariantCulture));
          }
        }
        
        // Walks the provider's list of undocumented names in list order and writes only those that
        // also have an entry in UndocumentedProperties. A listed name with no entry is skipped.
        // The dictionary value is written as it is, with no culture conversion.
        foreach (string _key in ProviderUndocumentedPropertyList) {
          key = _key.ToLowerInvariant();
          // The name is lowercased before the ContainsKey lookup, so an entry is found only if it
          // is keyed in lowercase or if the dictionary itself ignores case.
          if (UndocumentedProperties.ContainsKey(key)) {
            writer.Hy(key, UndocumentedProperties[key]);
          }
        }
        // The result is whatever the writer produces from the pairs it was given, in the order
        // they were added: builder keys first, then undocumented ones.
        return writer.i();
      }

      // Non-empty text is not handed to the base directly. It is first split by
      // ConnectionStringParser and rebuilt by ConnectionStringWriter, and the base stores the
      // rebuilt text.
      set {
        if (!string.IsNullOrEmpty(value)) {
          ConnectionStringParser parser = new ConnectionStringParser(value);
          ConnectionStringWriter writer = new ConnectionStringWriter();
          ConnectionSetting setting;
          // Pulls settings from the parser one at a time until it yields null, passing each
          // setting's two parts to the writer in the order they were read.
          while ((setting = parser.g()) != null) {
            writer.Hy(setting.W, setting.I);
          }
          // The base parses this rebuilt text again and replaces its whole key set with it. Keys
          // present before the assignment but absent from the new text are gone afterwards.
          base.ConnectionString = writer.i();
        } else {
          // Null or empty text skips the parse loop and goes straight to the base, which leaves
          // the builder with no keys.
          base.ConnectionString = value;
        }
      }
    }

    #region CocnectionStringBuilderProperties
    /// <summary>
    /// Backing field for the JSON-parameters flag. Its language default false agrees with
    /// DefaultValue(false), so a new builder reports the documented default.
    /// </summary>
    private bool _AllowJSONParameters;
    [DisplayName("Allow JSON Parameters")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Allows raw JSON to be used in parameters when QueryPassthrough is enabled.")]
    [Category("")]
    [DefaultValue(false)]
    public bool AllowJSONParameters {
      get {
        
        return _AllowJSONParameters;
      }

      // The field is assigned before SetValue, so if SetValue throws, the getter still returns the
      // new value. Every property setter below follows this same order.
      set {
        _AllowJSONParameters = value;
        SetValue("Allow JSON Parameters", value);

      }
    }

    /// <summary>
    /// Port kept as a string: no parsing or range check happens here, so any text, including a
    /// non-numeric one, is stored and passed to SetValue unchanged.
    /// </summary>
    private string _AnalyticsPort;
    [DisplayName("Analytics Port")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    [Description("The port for connecting to the Couchbase Analytics Endpoint.")]
    [DefaultValue("")]
    public string AnalyticsPort {
      get {
        
        return _AnalyticsPort;
      }

      set {
        _AnalyticsPort = value;
        SetValue("Analytics Port", value);

      }
    }

    /// <summary>
    /// Backing field for the authentication scheme. It starts as null, not the "Auto" named by
    /// DefaultValue, until something assigns it.
    /// </summary>
    private string _AuthScheme;
    /// <summary>
    /// The shared converter, together with the CandidateValue list, lets a designer offer Auto,
    /// Basic, CredentialsFile and SSLCertificate. The setter itself accepts any string.
    /// </summary>
    [TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
    [MyBrowsable]
    [DefaultValue("Auto")]
    [CandidateValue("Auto,Basic,CredentialsFile,SSLCertificate")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Authentication")]
    [Description("The type of authentication to use when connecting to Couchbase.")]
    [DisplayName("Auth Scheme")]
    public string AuthScheme {
      get {
        
        return _AuthScheme;
      }

      set {
        _AuthScheme = value;
        // The key "Auth Scheme" must match the DisplayName text above, because the same spaced
        // name is how the value is stored and later read back by the ConnectionString getter.
        SetValue("Auth Scheme", value);

      }
    }

    /// <summary>
    /// Backing field for the auto-cache flag. It works together with CacheLocation or the
    /// CacheConnection and CacheProvider pair named in its description.
    /// </summary>
    private bool _AutoCache;
    [DisplayName("Auto Cache")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
    [DefaultValue(false)]
    public bool AutoCache {
      get {
        
        return _AutoCache;
      }

      set {
        _AutoCache = value;
        SetValue("Auto Cache", value);

      }
    }

    /// <summary>
    /// Comma-separated schema names are kept as one raw string, for example "SchemaA,SchemaB"; no
    /// splitting happens in this class.
    /// </summary>
    private string _BrowsableSchemas;
    [Category("Schema")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Browsable Schemas")]
    [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
    public string BrowsableSchemas {
      get {
        
        return _BrowsableSchemas;
      }

      set {
        _BrowsableSchemas = value;
        SetValue("Browsable Schemas", value);

      }
    }

    /// <summary>
    /// Stored independently of CacheProvider and CacheLocation; this class does not check that the
    /// two are set together.
    /// </summary>
    private string _CacheConnection;
    [Category("Caching")]
    [DisplayName("Cache Connection")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
    public string CacheConnection {
      get {
        
        return _CacheConnection;
      }

      set {
        _CacheConnection = value;
        SetValue("Cache Connection", value);

      }
    }

    /// <summary>
    /// The FolderSelector editor lets a property grid pick a directory. The "%APPDATA%" default is
    /// kept as literal text, and nothing here expands it.
    /// </summary>
    private string _CacheLocation;
    [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Cache Location")]
    [Category("Caching")]
    [DefaultValue("%APPDATA%\\CData\\Couchbase Data Provider")]
    [Description("Specifies the path to the cache when caching to a file.")]
    public string CacheLocation {
      get {
        
        return _CacheLocation;
      }

      set {
        _CacheLocation = value;
        SetValue("Cache Location", value);

      }
    }

    /// <summary>
    /// Backing field for the metadata-cache flag, which defaults to false.
    /// </summary>
    private bool _CacheMetadata;
    [DisplayName("Cache Metadata")]
    [Description("This property determines whether or not to cache the table metadata to a file store.")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Caching")]
    public bool CacheMetadata {
      get {
        
        return _CacheMetadata;
      }

      set {
        _CacheMetadata = value;
        SetValue("Cache Metadata", value);

      }
    }

    /// <summary>
    /// Backing field for the cache provider name, which pairs with CacheConnection.
    /// </summary>
    private string _CacheProvider;
    [DisplayName("Cache Provider")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Category("Caching")]
    [Description("The name of the provider to be used to cache data.")]
    public string CacheProvider {
      get {
        
        return _CacheProvider;
      }

      set {
        _CacheProvider = value;
        SetValue("Cache Provider", value);

      }
    }

    /// <summary>
    /// Int field that starts at 0, while DefaultValue declares 600 seconds. A designer compares the
    /// current value against 600 to decide whether it counts as changed.
    /// </summary>
    private int _CacheTolerance;
    [RefreshProperties(RefreshProperties.All)]
    [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
    [Category("Caching")]
    [DefaultValue(600)]
    [DisplayName("Cache Tolerance")]
    public int CacheTolerance {
      get {
        
        return _CacheTolerance;
      }

      set {
        _CacheTolerance = value;
        SetValue("Cache Tolerance", value);

      }
    }

    /// <summary>
    /// Separator text used to denote child tables. An empty or multi-character value is stored as
    /// it is.
    /// </summary>
    private string _ChildSeparator;
    [Category("")]
    [DisplayName("Child Separator")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The character or characters used to denote child tables.")]
    [DefaultValue("_")]
    public string ChildSeparator {
      get {
        
        return _ChildSeparator;
      }

      set {
        _ChildSeparator = value;
        SetValue("Child Separator", value);

      }
    }

    /// <summary>
    /// Connection lifetime in seconds. Both the field default and DefaultValue are 0.
    /// </summary>
    private int _ConnectionLifeTime;
    [Category("")]
    [DisplayName("Connection Life Time")]
    [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(0)]
    public int ConnectionLifeTime {
      get {
        
        return _ConnectionLifeTime;
      }

      set {
        _ConnectionLifeTime = value;
        SetValue("Connection Life Time", value);

      }
    }

    /// <summary>
    /// The candidate list limits designer choices to Direct and Cloud. The MyBrowsable attribute is
    /// attached here as well as on AuthScheme, CouchbaseService and DNSServer.
    /// </summary>
    private string _ConnectionMode;
    [DefaultValue("Direct")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Connection Mode")]
    [Category("Authentication")]
    [TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
    [Description("Determines how to connect to the Couchbase server. Must be either Direct or Cloud.")]
    [CandidateValue("Direct,Cloud")]
    [MyBrowsable]
    public string ConnectionMode {
      get {
        
        return _ConnectionMode;
      }

      set {
        _ConnectionMode = value;
        SetValue("Connection Mode", value);

      }
    }

    /// <summary>
    /// Backing field for the service choice. Candidates are N1QL and Analytics, and the default is
    /// N1QL.
    /// </summary>
    private string _CouchbaseService;
    [DisplayName("Couchbase Service")]
    [MyBrowsable]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Determines the Couchbase service to connect to. Default is N1QL. Available options are N1QL and Analytics.")]
    [Category("Authentication")]
    [TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
    [CandidateValue("N1QL,Analytics")]
    [DefaultValue("N1QL")]
    public string CouchbaseService {
      get {
        
        return _CouchbaseService;
      }

      set {
        _CouchbaseService = value;
        SetValue("Couchbase Service", value);

      }
    }

    /// <summary>
    /// The RAM quota in megabytes is kept as a string, with default "250"; no numeric conversion
    /// happens here.
    /// </summary>
    private string _CreateTableRamQuota;
    [Category("")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Create Table Ram Quota")]
    [Description("The default RAM quota, in megabytes, to use when inserting buckets via the CREATE TABLE syntax.")]
    [DefaultValue("250")]
    public string CreateTableRamQuota {
      get {
        
        return _CreateTableRamQuota;
      }

      set {
        _CreateTableRamQuota = value;
        SetValue("Create Table Ram Quota", value);

      }
    }

    /// <summary>
    /// Path to a credentials file, stored as plain text with no existence check.
    /// </summary>
    private string _CredentialsFile;
    [RefreshProperties(RefreshProperties.All)]
    [Description("Use this property if you need to provide credentials for multiple users or buckets. This file takes priority over other forms of authentication.")]
    [Category("Authentication")]
    [DefaultValue("")]
    [DisplayName("Credentials File")]
    public string CredentialsFile {
      get {
        
        return _CredentialsFile;
      }

      set {
        _CredentialsFile = value;
        SetValue("Credentials File", value);

      }
    }

    /// <summary>
    /// Name of the Analytics dataverse to scan during table discovery.
    /// </summary>
    private string _Dataverse;
    [Category("Schema")]
    [DisplayName("Dataverse")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Description("Which Analytics dataverse to scan when discovering tables.")]
    public string Dataverse {
      get {
        
        return _Dataverse;
      }

      set {
        _Dataverse = value;
        SetValue("Dataverse", value);

      }
    }

    /// <summary>
    /// Separator used for dataverses and scopes or collections. Its default "." is the same as
    /// FlavorSeparator's, and nothing here checks whether the two collide.
    /// </summary>
    private string _DataverseSeparator;
    [Category("")]
    [DisplayName("Dataverse Separator")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(".")]
    [Description("The character or characters used to denote Analytics dataverses and scopes/collections.")]
    public string DataverseSeparator {
      get {
        
        return _DataverseSeparator;
      }

      set {
        _DataverseSeparator = value;
        SetValue("Dataverse Separator", value);

      }
    }

    /// <summary>
    /// DNS server used to look up Capella information. It takes effect only when something reads
    /// it, and is stored as raw text.
    /// </summary>
    private string _DNSServer;
    [MyBrowsable]
    [DefaultValue("")]
    [Description("Determines what DNS server to use when retrieving Couchbase Capella information.")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("DNS Server")]
    [Category("Authentication")]
    public string DNSServer {
      get {
        
        return _DNSServer;
      }

      set {
        _DNSServer = value;
        SetValue("DNS Server", value);

      }
    }

    /// <summary>
    /// Backing field for the TTL exposure flag, in the Schema category.
    /// </summary>
    private bool _ExposeTTL;
    [Description("Specifies whether document TTL information should be exposed.")]
    [DefaultValue(false)]
    [DisplayName("Expose TTL")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Schema")]
    public bool ExposeTTL {
      get {
        
        return _ExposeTTL;
      }

      set {
        _ExposeTTL = value;
        SetValue("Expose TTL", value);

      }
    }

    /// <summary>
    /// PasswordPropertyText(true) makes a property grid mask this value on screen. The value is
    /// still included in the ConnectionString text in full.
    /// </summary>
    private string _FirewallPassword;
    [PasswordPropertyText(true)]
    [DefaultValue("")]
    [Description("A password used to authenticate to a proxy-based firewall.")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Firewall")]
    [DisplayName("Firewall Password")]
    public string FirewallPassword {
      get {
        
        return _FirewallPassword;
      }

      set {
        _FirewallPassword = value;
        SetValue("Firewall Password", value);

      }
    }

    /// <summary>
    /// Firewall TCP port as an int. 0 is both the field default and the DefaultValue.
    /// </summary>
    private int _FirewallPort;
    [Category("Firewall")]
    [DisplayName("Firewall Port")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The TCP port for a proxy-based firewall.")]
    [DefaultValue(0)]
    public int FirewallPort {
      get {
        
        return _FirewallPort;
      }

      set {
        _FirewallPort = value;
        SetValue("Firewall Port", value);

      }
    }

    /// <summary>
    /// Firewall host name or IP address, with no format check.
    /// </summary>
    private string _FirewallServer;
    [Category("Firewall")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [DisplayName("Firewall Server")]
    [Description("The name or IP address of a proxy-based firewall.")]
    public string FirewallServer {
      get {
        
        return _FirewallServer;
      }

      set {
        _FirewallServer = value;
        SetValue("Firewall Server", value);

      }
    }

    /// <summary>
    /// Designer choices are NONE, TUNNEL, SOCKS4 and SOCKS5. Unlike the other candidate-list
    /// properties, this one has no MyBrowsable attribute.
    /// </summary>
    private string _FirewallType;
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Firewall Type")]
    [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
    [TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
    [Description("The protocol used by a proxy-based firewall.")]
    [DefaultValue("NONE")]
    [Category("Firewall")]
    public string FirewallType {
      get {
        
        return _FirewallType;
      }

      set {
        _FirewallType = value;
        SetValue("Firewall Type", value);

      }
    }

    /// <summary>
    /// Firewall user name, which pairs with FirewallPassword.
    /// </summary>
    private string _FirewallUser;
    [Category("Firewall")]
    [DisplayName("Firewall User")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The user name to use to authenticate with a proxy-based firewall.")]
    [DefaultValue("")]
    public string FirewallUser {
      get {
        
        return _FirewallUser;
      }

      set {
        _FirewallUser = value;
        SetValue("Firewall User", value);

      }
    }

    /// <summary>
    /// Element count held as a string with default "0"; for example "3" is stored as the text "3"
    /// without parsing.
    /// </summary>
    private string _FlattenArrays;
    [Category("")]
    [DisplayName("Flatten Arrays")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("0")]
    [Description("The number of elements to expose as columns from nested arrays. Ignored if IgnoreChildAggregates is enabled.")]
    public string FlattenArrays {
      get {
        
        return _FlattenArrays;
      }

      set {
        _FlattenArrays = value;
        SetValue("Flatten Arrays", value);

      }
    }

    /// <summary>
    /// The bool field starts as false, while DefaultValue declares true, so a new builder reads
    /// false until this property is assigned.
    /// </summary>
    private bool _FlattenObjects;
    [DefaultValue(true)]
    [DisplayName("Flatten Objects")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [Description("Set FlattenObjects to true to flatten object properties into columns of their own. Otherwise, objects nested in arrays are returned as strings of JSON.")]
    public bool FlattenObjects {
      get {
        
        return _FlattenObjects;
      }

      set {
        _FlattenObjects = value;
        SetValue("Flatten Objects", value);

      }
    }

    /// <summary>
    /// Separator text used to denote flavors.
    /// </summary>
    private string _FlavorSeparator;
    [Category("")]
    [DisplayName("Flavor Separator")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The character or characters used to denote flavors.")]
    [DefaultValue(".")]
    public string FlavorSeparator {
      get {
        
        return _FlavorSeparator;
      }

      set {
        _FlavorSeparator = value;
        SetValue("Flavor Separator", value);

      }
    }

    /// <summary>
    /// Backing field for the flexible-schemas flag, which lets queries use columns that were not
    /// discovered.
    /// </summary>
    private bool _FlexibleSchemas;
    [Category("Schema")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    [DisplayName("Flexible Schemas")]
    [Description("Whether the provider allows queries to use columns that it has not discovered.")]
    public bool FlexibleSchemas {
      get {
        
        return _FlexibleSchemas;
      }

      set {
        _FlexibleSchemas = value;
        SetValue("Flexible Schemas", value);

      }
    }

    /// <summary>
    /// Candidate values are Never, OnUse, OnStart and OnCreate, and the designer default is Never.
    /// </summary>
    private string _GenerateSchemaFiles;
    [Category("")]
    [DisplayName("Generate Schema Files")]
    [Description("Indicates the user preference as to when schemas should be generated and saved.")]
    [TypeConverter(typeof(CouchbaseConnectionStringBuilderConverter))]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("Never")]
    [CandidateValue("Never,OnUse,OnStart,OnCreate")]
    public string GenerateSchemaFiles {
      get {
        
        return _GenerateSchemaFiles;
      }

      set {
        _GenerateSchemaFiles = value;
        SetValue("Generate Schema Files", value);

      }
    }

    /// <summary>
    /// Backing field for the child-aggregates flag; its description ties it to TableSupport and
    /// FlattenArrays.
    /// </summary>
    private bool _IgnoreChildAggregates;
    [DisplayName("Ignore Child Aggregates")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Schema")]
    [DefaultValue(false)]
    [Description("Whether the provider exposes aggregate columns that are also available as child tables. Ignored if TableSupport is not set to Full.")]
    public bool IgnoreChildAggregates {
      get {
        
        return _IgnoreChildAggregates;
      }

      set {
        _IgnoreChildAggregates = value;
        SetValue("Ignore Child Aggregates", value);

      }
    }

    /// <summary>
    /// Per-field sample count kept as a string; the default "10" applies when TypeDetectionScheme
    /// is INFER.
    /// </summary>
    private string _InferNumSampleValues;
    [Category("Schema")]
    [DisplayName("Infer Num Sample Values")]
    [Description("The maximum number of values for every field to scan before determining its data type. Applies to Automatic Schema Discovery when TypeDetectionScheme is set to INFER.")]
    [DefaultValue("10")]
    [RefreshProperties(RefreshProperties.All)]
    public string InferNumSampleValues {
      get {
        
        return _InferNumSampleValues;
      }

      set {
        _InferNumSampleValues = value;
        SetValue("Infer Num Sample Values", value);

      }
    }

    /// <summary>
    /// Document sample size kept as a string with default "100".
    /// </summary>
    private string _InferSampleSize;
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("100")]
    [Category("Schema")]
    [Description("The maximum number of documents to scan for the columns available in the bucket. Applies to Automatic Schema Discovery when TypeDetectionScheme is set to INFER.")]
    [DisplayName("Infer Sample Size")]
    public string InferSampleSize {
      get {
        
        return _InferSampleSize;
      }

      set {
        _InferSampleSize = value;
        SetValue("Infer Sample Size", value);

      }
    }

    /// <summary>
    /// The similarity threshold "0.7" stays text, so no culture-dependent parsing happens in this
    /// class.
    /// </summary>
    private string _InferSimilarityMetric;
    [Category("Schema")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("0.7")]
    [Description("Specifies the similarity degree where different schemas will be considered to be the same flavor. Applies to Automatic Schema Discovery when TypeDetectionScheme is set to INFER.")]
    [DisplayName("Infer Similarity Metric")]
    public string InferSimilarityMetric {
      get {
        
        return _InferSimilarityMetric;
      }

      set {
        _InferSimilarityMetric = value;
        SetValue("Infer Similarity Metric", value);

      }
    }

    /// <summary>
    /// The bool field starts as false, while DefaultValue declares true, matching FlattenObjects in
    /// that respect.
    /// </summary>
    private bool _InsertNullValues;
    [Category("")]
    [DefaultValue(true)]
    [Description("Determines whether an INSERT should include fields that have NULL values.")]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Insert Null Values")]
    public bool InsertNullValues {
      get {
        
        return _InsertNullValues;
      }

      set {
        _InsertNullValues = value;
        SetValue("Insert Null Values", value);

      }
    }

    /// <summary>
    /// Schema directory chosen through FolderSelector. Its default path ends in "\Schema" under the
    /// cache location's default folder.
    /// </summary>
    private string _Location;
    [DisplayName("Location")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
    [Category("Schema")]
    [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
    [DefaultValue("%APPDATA%\\CData\\Couchbase Data Provider\\Schema")]
    public string Location {
      get {
        
        return _Location;
      }

      set {
        _Location = value;
        SetValue("Location", value);

      }
    }

    /// <summary>
    /// Log file path chosen through the FileSelector editor instead of a folder picker.
    /// </summary>
    private string _Logfile;
    [DisplayName("Logfile")]
    [RefreshProperties(RefreshProperties.All)]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    [Description("A filepath which designates the name and location of the log file.")]
    [Category("Logging")]
    [DefaultValue("")]
    public string Logfile {
      get {
        
        return _Logfile;
      }

      set {
        _Logfile = value;
        SetValue("Logfile", value);

      }
    }

    /// <summary>
    /// Log module names kept as raw text.
    /// </summary>
    private string _LogModules;
    [DefaultValue("")]
    [DisplayName("Log Modules")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("Core modules to be included in the log file.")]
    [Category("Logging")]
    public string LogModules {
      get {
        
        return _LogModules;
      }

      set {
        _LogModules = value;
        SetValue("Log Modules", value);

      }
    }

    /// <summary>
    /// Int field that starts at 0, while DefaultValue declares -1.
    /// </summary>
    private int _MaxLogFileCount;
    [Category("Logging")]
    [DisplayName("Max Log File Count")]
    [DefaultValue(-1)]
    [Description("A string specifying the maximum file count of log files.")]
    [RefreshProperties(RefreshProperties.All)]
    public int MaxLogFileCount {
      get {
        
        return _MaxLogFileCount;
      }

      set {
        _MaxLogFileCount = value;
        SetValue("Max Log File Count", value);

      }
    }

    /// <summary>
    /// The size is kept as text such as "100MB" or "10 MB"; no unit parsing happens here.
    /// </summary>
    private string _MaxLogFileSize;
    [DisplayName("Max Log File Size")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("100MB")]
    [Category("Logging")]
    [Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
    public string MaxLogFileSize {
      get {
        
        return _MaxLogFileSize;
      }

      set {
        _MaxLogFileSize = value;
        SetValue("Max Log File Size", value);

      }
    }

    /// <summary>
    /// Row limit as an int. The field starts at 0, while DefaultValue declares -1.
    /// </summary>
    private int _MaxRows;
    [RefreshProperties(RefreshProperties.All)]
    [Category("")]
    [Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
    [DisplayName("Max Rows")]
    [DefaultValue(-1)]
    public int MaxRows {
      get {
        
        return _MaxRows;
      }

      set {
        _MaxRows = value;
        SetValue("Max Rows", value);

      }
    }

    /// <summary>
    /// N1QL port kept as a string, like AnalyticsPort, with no validation.
    /// </summary>
    private string _N1QLPort;
    [DisplayName("N1QL Port")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("")]
    [Category("Authentication")]
    [Description("The port for connecting to the Couchbase N1QL Endpoint.")]
    public string N1QLPort {
      get {
        
        return _N1QLPort;
      }

      set {
        _N1QLPort = value;
        SetValue("N1QL Port", value);

      }
    }

    /// <summary>
    /// A string property whose default is the text "false", not a bool, so the values it accepts
    /// are not limited to true or false.
    /// </summary>
    private string _NewChildJoinsMode;
    [DisplayName("New Child Joins Mode")]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Schema")]
    [Description("Determines the kind of child table model the provider exposes.")]
    [DefaultValue("false")]
    public string NewChildJoinsMode {
      get {
        
        return _NewChildJoinsMode;
      }

      // Like every setter above, it stores the field first and then calls SetValue with the
      // DisplayName text "New Child Joins Mode".
      set {
        _NewChildJoinsMode = value;
        SetValue("New Child Joins Mode", value);

      }
    }

  #endregion

  }

}
