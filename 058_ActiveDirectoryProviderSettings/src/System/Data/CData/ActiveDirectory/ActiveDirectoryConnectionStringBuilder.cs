/*
 * Holds the provider's connection settings as fifty typed properties with their own backing
 * fields, and keeps a text copy of each assigned value in the base DbConnectionStringBuilder
 * dictionary under its spaced display name. The indexer, TryGetValue and TrySetValue accept a
 * keyword in any case and with any whitespace. They squeeze it to a compact lowercase form and
 * dispatch to the matching property, or fall back to a fixed list of extra lowercase names whose
 * values live in a separate string dictionary. Reading ConnectionString emits only properties
 * present in the base dictionary plus stored extra names. Setting it normalizes the text through
 * ConnectionStringReader and ConnectionStringWriter before the base class parses it. Clear and
 * Remove restore the same defaults the DefaultValue attributes declare, so those three places must
 * change together.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ActiveDirectoryProvider.Settings;


namespace System.Data.CData.ActiveDirectory
{
    /// <summary>
    /// DefaultProperty marks Server as the property a designer selects first; the Category,
    /// DisplayName and DefaultValue attributes on each property below are what a property grid
    /// shows.
    /// </summary>
    [DefaultProperty("Server")]
    public class ActiveDirectoryConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
    {
        /// <summary>
        /// Matches any run of whitespace. TryGetValue and TrySetValue replace every match with
        /// nothing, so 'Max Log File Count', 'max  log file count' and 'MaxLogFileCount' all become
        /// 'maxlogfilecount'. It is static and shared by every instance.
        /// </summary>
        static Regex regex = new Regex(@"\s+");
        /// <summary>
        /// Typed backing fields, one per public property. The getters return these directly, while
        /// the base dictionary receives a text copy only when a setter runs. After Clear these hold
        /// defaults that the base dictionary does not contain.
        /// </summary>
        private string _AuthMechanism;
        private bool _AutoCache;
        private string _BaseDN;
        private int _BatchSize;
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
        private bool _FollowReferrals;
        private bool _FriendlyGUID;
        private bool _FriendlySID;
        private bool _IntegratedSecurity;
        private string _LDAPVersion;
        private string _Location;
        private string _Logfile;
        private string _LogModules;
        private int _MaxLogFileCount;
        private string _MaxLogFileSize;
        private int _MaxRows;
        private bool _Offline;
        private string _Other;
        private string _Password;
        private int _PoolIdleTimeout;
        private int _PoolMaxSize;
        private int _PoolMinSize;
        private int _PoolWaitTime;
        private string _Port;
        private string _PseudoColumns;
        private bool _Readonly;
        private string _RTK;
        private string _Scope;
        private string _Server;
        private string _SSLServerCert;
        private string _Tables;
        private int _Timeout;
        private bool _UseConnectionPooling;
        private bool _UseDefaultDC;
        private string _User;
        private string _UserDefinedViews;
        private bool _UseSSL;
        private string _Verbosity;
        private string _Views;

        /// <summary>
        /// Cached read-only list of the fifty spaced display names returned by Keys. It is built on
        /// first access and never reset, not even by Clear.
        /// </summary>
        private ReadOnlyCollection<string> _validKeyWords;
        /// <summary>
        /// Values for the extra lowercase names, keyed by their compact lowercase form. It stays
        /// null until UndocumentedProperties first creates it, and Clear sets it back to null so
        /// stored extra values vanish on reset.
        /// </summary>
        private Dictionary<string, string> _undocumentedProperties;
        /// <summary>
        /// Per-instance copy of the extra names, filled lazily by ProviderUndocumentedPropertyList
        /// from GetDefaultUndocumentedPropertyList.
        /// </summary>
        private List<string> _providerUndocumentedPropertyList;

        /// <summary>
        /// Chains with an empty string, so the other constructor's Clear sets every default and the
        /// empty ConnectionString takes the early-return path in the setter.
        /// </summary>
        public ActiveDirectoryConnectionStringBuilder() : this("")
        {
        }

        /// <summary>
        /// Ordinal ignore-case comparer used for every named-keyword comparison below. As a field
        /// initializer it is assigned before the base constructor runs, so it is already set when
        /// the constructor body calls Clear.
        /// </summary>
        private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// Clear runs before any text is parsed, so every field starts at its default and keywords
        /// absent from connString keep those defaults. A null argument is handled like an empty one
        /// by the setter's first check.
        /// </summary>
        public ActiveDirectoryConnectionStringBuilder(string connString) : base()
        {
            Clear();
            ConnectionString = connString;
        }

        /// <summary>
        /// Declared without override, so it hides the inherited ConnectionString: code that holds
        /// this object through a DbConnectionStringBuilder reference reaches the base accessors,
        /// not these.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Collects lowercase spaced keys such as 'auth mechanism', visiting the typed
                // settings in Keys order and then the stored extra names in list order.
                ConnectionStringWriter toks = new ConnectionStringWriter();
                foreach (string key in Keys)
                {
                    // Keys yields display names such as 'Cache Tolerance'; lowering gives 'cache
                    // tolerance', which TryGetValue later squeezes to 'cachetolerance'.
                    string propKey = key.ToLowerInvariant();
                    object value;
                    // ShouldSerialize limits output to keys a property setter has written into the
                    // base dictionary since the last Clear, so untouched defaults are not written.
                    // With only Port set to '636', only 'port' passes.
                    if (ShouldSerialize(propKey) && TryGetValue(propKey, out value))
                    {
                        // The value is read back through the indexer as a typed object and
                        // formatted with the invariant culture, so a bool becomes 'True' or
                        // 'False' and an int such as 600 becomes '600' whatever the thread culture
                        // is.
                        toks.Set(propKey, this[propKey] == null ? null : Convert.ToString(this[propKey], System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                // Extra names are written only when a value was stored for them. Keys in
                // UndocumentedProperties that are not on the fixed list never reach the output.
                foreach (string key in ProviderUndocumentedPropertyList)
                {
                    string propKey = key.ToLowerInvariant();
                    if (UndocumentedProperties.ContainsKey(propKey))
                        toks.Set(propKey, UndocumentedProperties[propKey]);
                }
                return toks.ToConnectionString();
            }
            set
            {
                // Null or empty text goes straight to the base setter without running the reader.
                if (string.IsNullOrEmpty(value))
                {
                    base.ConnectionString = value;
                    return;
                }
                // Each entry the reader yields is copied into a fresh writer, so the base class
                // receives text in the writer's format rather than the caller's spelling. The
                // reader signals the end by returning null.
                ConnectionStringReader parser = new ConnectionStringReader(value);
                ConnectionStringEntry token;
                ConnectionStringWriter newTokenizer = new ConnectionStringWriter();
                while ((token = parser.Read()) != null)
                {
                    newTokenizer.Set(token.Key, token.Value);
                }
                // Assigning the rebuilt text to the base property is the step that loads the
                // pairs, so the base class parses exactly what the writer produced.
                base.ConnectionString = newTokenizer.ToConnectionString();
            }
        }

        /// <summary>
        /// Free-form string: the setter keeps any value, even one outside the SIMPLE, DIGESTMD5 and
        /// NEGOTIATE candidates. The default 'SIMPLE' is repeated in Clear and Remove, and keywords
        /// such as 'Auth Mechanism' or 'authmechanism' reach this property.
        /// </summary>
        [DefaultValue("SIMPLE")]
        [Description("The authentication mechanism to be used when connecting to the Active Directory server.")]
        [CandidateValue("SIMPLE,DIGESTMD5,NEGOTIATE")]
        [DisplayName("Auth Mechanism")]
        [Category("Authentication")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        public string AuthMechanism
        {
            get { return _AuthMechanism; }
            set
            {
                _AuthMechanism = value;
                // Mirrors the value into the base dictionary under the spaced display name. That
                // entry is what lets ShouldSerialize include the property in ConnectionString, and
                // every setter below follows the same pattern.
                SetValue("Auth Mechanism", value);
            }
        }

        /// <summary>
        /// Bool. Text arriving through TrySetValue goes through Convert.ToBoolean, which accepts
        /// 'true' or 'FALSE' in any case but throws FormatException for '1' or 'yes'. The base
        /// dictionary then holds 'True' or 'False'.
        /// </summary>
        [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
        [DefaultValue(false)]
        [DisplayName("Auto Cache")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        public bool AutoCache
        {
            get { return _AutoCache; }
            set
            {
                _AutoCache = value;
                SetValue("Auto Cache", value);
            }
        }

        /// <summary>
        /// Setting this through the indexer to null stores an empty string, because
        /// Convert.ToString(object) returns String.Empty for null. Assigning null to the property
        /// directly stores null and passes null on to SetValue.
        /// </summary>
        [DefaultValue("")]
        [Description("The base portion of the distinguished name, used for limiting results to specific subtrees.")]
        [DisplayName("Base DN")]
        [Category("Authentication")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        public string BaseDN
        {
            get { return _BaseDN; }
            set
            {
                _BaseDN = value;
                SetValue("Base DN", value);
            }
        }

        /// <summary>
        /// Int. Text goes through Convert.ToInt32 with the current culture, so '250' gives 250,
        /// 'abc' throws FormatException and a null value gives 0. The default 0 is kept in Clear
        /// and Remove.
        /// </summary>
        [Description("The maximum size of each batch operation to submit.")]
        [DefaultValue(0)]
        [DisplayName("Batch Size")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public int BatchSize
        {
            get { return _BatchSize; }
            set
            {
                _BatchSize = value;
                SetValue("Batch Size", value);
            }
        }

        /// <summary>
        /// Kept as one comma-separated string. No splitting or trimming happens in this class, so
        /// 'SchemaA, SchemaB' is stored with its space.
        /// </summary>
        [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
        [DefaultValue("")]
        [DisplayName("Browsable Schemas")]
        [Category("Schema")]
        [RefreshProperties(RefreshProperties.All)]
        public string BrowsableSchemas
        {
            get { return _BrowsableSchemas; }
            set
            {
                _BrowsableSchemas = value;
                SetValue("Browsable Schemas", value);
            }
        }

        /// <summary>
        /// Stored as a single value with no quoting done by this class. Whether an embedded string
        /// containing semicolons survives a round trip depends on ConnectionStringReader and
        /// ConnectionStringWriter.
        /// </summary>
        [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
        [DefaultValue("")]
        [DisplayName("Cache Connection")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheConnection
        {
            get { return _CacheConnection; }
            set
            {
                _CacheConnection = value;
                SetValue("Cache Connection", value);
            }
        }

        /// <summary>
        /// The default path keeps %APPDATA% unexpanded, since nothing here expands environment
        /// variables. The same literal is repeated in Clear and Remove.
        /// </summary>
        [Description("Specifies the path to the cache when caching to a file.")]
        [DefaultValue("%APPDATA%\\CData\\ActiveDirectory Data Provider")]
        [DisplayName("Cache Location")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheLocation
        {
            get { return _CacheLocation; }
            set
            {
                _CacheLocation = value;
                SetValue("Cache Location", value);
            }
        }

        /// <summary>
        /// Bool defaulting to false. Its base dictionary copy is Convert.ToString's 'True' or
        /// 'False'.
        /// </summary>
        [Description("This property determines whether or not to cache the table metadata to a file store.")]
        [DefaultValue(false)]
        [DisplayName("Cache Metadata")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        public bool CacheMetadata
        {
            get { return _CacheMetadata; }
            set
            {
                _CacheMetadata = value;
                SetValue("Cache Metadata", value);
            }
        }

        /// <summary>
        /// This class stores it independently of CacheConnection and enforces no pairing between
        /// the two.
        /// </summary>
        [Description("The name of the provider to be used to cache data.")]
        [DefaultValue("")]
        [DisplayName("Cache Provider")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheProvider
        {
            get { return _CacheProvider; }
            set
            {
                _CacheProvider = value;
                SetValue("Cache Provider", value);
            }
        }

        /// <summary>
        /// Int with default 600, repeated in Clear and Remove. TryGetValue returns it boxed as an
        /// int, and the ConnectionString getter writes it as '600' once it has been set.
        /// </summary>
        [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
        [DefaultValue(600)]
        [DisplayName("Cache Tolerance")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        public int CacheTolerance
        {
            get { return _CacheTolerance; }
            set
            {
                _CacheTolerance = value;
                SetValue("Cache Tolerance", value);
            }
        }

        /// <summary>
        /// Int with default 0. Any Int32, including a negative one, is stored, since the setter
        /// does no range check.
        /// </summary>
        [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
        [DefaultValue(0)]
        [DisplayName("Connection Life Time")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public int ConnectionLifeTime
        {
            get { return _ConnectionLifeTime; }
            set
            {
                _ConnectionLifeTime = value;
                SetValue("Connection Life Time", value);
            }
        }

        /// <summary>
        /// PasswordPropertyText only masks the value in property grids. The text is still written
        /// to the base dictionary and, once set, into ConnectionString by the getter.
        /// </summary>
        [Description("A password used to authenticate to a proxy-based firewall.")]
        [DefaultValue("")]
        [DisplayName("Firewall Password")]
        [Category("Firewall")]
        [RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
        public string FirewallPassword
        {
            get { return _FirewallPassword; }
            set
            {
                _FirewallPassword = value;
                SetValue("Firewall Password", value);
            }
        }

        /// <summary>
        /// Int, unlike the string-typed Port. The text '1080' becomes 1080 via Convert.ToInt32, and
        /// a number beyond the Int32 range throws OverflowException.
        /// </summary>
        [Description("The TCP port for a proxy-based firewall.")]
        [DefaultValue(0)]
        [DisplayName("Firewall Port")]
        [Category("Firewall")]
        [RefreshProperties(RefreshProperties.All)]
        public int FirewallPort
        {
            get { return _FirewallPort; }
            set
            {
                _FirewallPort = value;
                SetValue("Firewall Port", value);
            }
        }

        /// <summary>
        /// The spellings 'Firewall Server', 'firewallserver' and 'FIREWALL  SERVER' all reach this
        /// property through TryGetValue and TrySetValue after whitespace is stripped.
        /// </summary>
        [Description("The name or IP address of a proxy-based firewall.")]
        [DefaultValue("")]
        [DisplayName("Firewall Server")]
        [Category("Firewall")]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallServer
        {
            get { return _FirewallServer; }
            set
            {
                _FirewallServer = value;
                SetValue("Firewall Server", value);
            }
        }

        /// <summary>
        /// Default 'NONE'. The candidates are NONE, TUNNEL, SOCKS4 and SOCKS5, yet the setter keeps
        /// any string, lowercase spellings included.
        /// </summary>
        [Description("The protocol used by a proxy-based firewall.")]
        [DefaultValue("NONE")]
        [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
        [DisplayName("Firewall Type")]
        [Category("Firewall")]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallType
        {
            get { return _FirewallType; }
            set
            {
                _FirewallType = value;
                SetValue("Firewall Type", value);
            }
        }

        /// <summary>
        /// Remove('Firewall User') resets this to empty only if the key is in the base dictionary.
        /// Otherwise the field keeps its value and Remove returns false.
        /// </summary>
        [Description("The user name to use to authenticate with a proxy-based firewall.")]
        [DefaultValue("")]
        [DisplayName("Firewall User")]
        [Category("Firewall")]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallUser
        {
            get { return _FirewallUser; }
            set
            {
                _FirewallUser = value;
                SetValue("Firewall User", value);
            }
        }

        /// <summary>
        /// Bool defaulting to false. Reading it through the indexer before it is ever set still
        /// returns false rather than throwing, because TryGetValue answers from the field.
        /// </summary>
        [Description("Whether or not to follow referrals returned by the Active Directory server.")]
        [DefaultValue(false)]
        [DisplayName("Follow Referrals")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public bool FollowReferrals
        {
            get { return _FollowReferrals; }
            set
            {
                _FollowReferrals = value;
                SetValue("Follow Referrals", value);
            }
        }

        /// <summary>
        /// The compact keyword is 'friendlyguid'. TryGetValue lowers the key before comparing, so
        /// 'FriendlyGUID' and 'Friendly Guid' both match.
        /// </summary>
        [Description("Whether to return GUID attribute values in a human readable format.")]
        [DefaultValue(false)]
        [DisplayName("Friendly GUID")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public bool FriendlyGUID
        {
            get { return _FriendlyGUID; }
            set
            {
                _FriendlyGUID = value;
                SetValue("Friendly GUID", value);
            }
        }

        /// <summary>
        /// Bool stored in the base dictionary as 'True' or 'False' text under 'Friendly SID'.
        /// </summary>
        [Description("Whether to return SID attribute values in a human readable format.")]
        [DefaultValue(false)]
        [DisplayName("Friendly SID")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public bool FriendlySID
        {
            get { return _FriendlySID; }
            set
            {
                _FriendlySID = value;
                SetValue("Friendly SID", value);
            }
        }

        /// <summary>
        /// Bool. Changing it leaves User and Password untouched, because this class links no
        /// settings together.
        /// </summary>
        [Description("Whether or not to use the user's current context when logging in.")]
        [DefaultValue(false)]
        [DisplayName("Integrated Security")]
        [Category("Authentication")]
        [RefreshProperties(RefreshProperties.All)]
        public bool IntegratedSecurity
        {
            get { return _IntegratedSecurity; }
            set
            {
                _IntegratedSecurity = value;
                SetValue("Integrated Security", value);
            }
        }

        /// <summary>
        /// Typed as a string, so '3' is stored as text and TryGetValue returns the string '3'. The
        /// candidates are 2 and 3 with default '2', but any string is accepted.
        /// </summary>
        [Description("The LDAP version used to connect to and communicate with the server.")]
        [DefaultValue("2")]
        [CandidateValue("2,3")]
        [DisplayName("LDAP Version")]
        [Category("Authentication")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        public string LDAPVersion
        {
            get { return _LDAPVersion; }
            set
            {
                _LDAPVersion = value;
                SetValue("LDAP Version", value);
            }
        }

        /// <summary>
        /// A single-word name, so both of ContainsKey's comparisons for it test the same string.
        /// The default path keeps %APPDATA% literal.
        /// </summary>
        [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
        [DefaultValue("%APPDATA%\\CData\\ActiveDirectory Data Provider\\Schema")]
        [DisplayName("Location")]
        [Category("Schema")]
        [RefreshProperties(RefreshProperties.All)]
        public string Location
        {
            get { return _Location; }
            set
            {
                _Location = value;
                SetValue("Location", value);
            }
        }

        /// <summary>
        /// The display name and the compact name are both 'Logfile', so Remove needs exactly that
        /// word, in any case.
        /// </summary>
        [Description("A filepath which designates the name and location of the log file.")]
        [DefaultValue("")]
        [DisplayName("Logfile")]
        [Category("Logging")]
        [RefreshProperties(RefreshProperties.All)]
        public string Logfile
        {
            get { return _Logfile; }
            set
            {
                _Logfile = value;
                SetValue("Logfile", value);
            }
        }

        /// <summary>
        /// Kept verbatim; this class does not parse module names.
        /// </summary>
        [Description("Core modules to be included in the log file.")]
        [DefaultValue("")]
        [DisplayName("Log Modules")]
        [Category("Logging")]
        [RefreshProperties(RefreshProperties.All)]
        public string LogModules
        {
            get { return _LogModules; }
            set
            {
                _LogModules = value;
                SetValue("Log Modules", value);
            }
        }

        /// <summary>
        /// Int with default -1, which Clear and Remove restore. Other negative values pass through
        /// unchanged.
        /// </summary>
        [Description("A string specifying the maximum file count of log files.")]
        [DefaultValue(-1)]
        [DisplayName("Max Log File Count")]
        [Category("Logging")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaxLogFileCount
        {
            get { return _MaxLogFileCount; }
            set
            {
                _MaxLogFileCount = value;
                SetValue("Max Log File Count", value);
            }
        }

        /// <summary>
        /// Typed as a string, not a number: '100MB' is stored as written and no unit parsing
        /// happens in this class.
        /// </summary>
        [Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
        [DefaultValue("100MB")]
        [DisplayName("Max Log File Size")]
        [Category("Logging")]
        [RefreshProperties(RefreshProperties.All)]
        public string MaxLogFileSize
        {
            get { return _MaxLogFileSize; }
            set
            {
                _MaxLogFileSize = value;
                SetValue("Max Log File Size", value);
            }
        }

        /// <summary>
        /// Int with default -1. ConnectionString writes it only after it has been set, so a builder
        /// left at its default produces no 'max rows' entry.
        /// </summary>
        [Description("Limits the number of rows returned when no aggregation or GROUP BY is used in the query. This takes precedence over LIMIT clauses.")]
        [DefaultValue(-1)]
        [DisplayName("Max Rows")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaxRows
        {
            get { return _MaxRows; }
            set
            {
                _MaxRows = value;
                SetValue("Max Rows", value);
            }
        }

        /// <summary>
        /// Bool defaulting to false, converted from text by Convert.ToBoolean like the other bools.
        /// </summary>
        [Description("Use offline mode to get the data from the cache instead of the live source.")]
        [DefaultValue(false)]
        [DisplayName("Offline")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Offline
        {
            get { return _Offline; }
            set
            {
                _Offline = value;
                SetValue("Offline", value);
            }
        }

        /// <summary>
        /// Holds the caller's text as one string. It is not split into the extra-names dictionary,
        /// which only TrySetValue fills, one keyword at a time.
        /// </summary>
        [Description("These hidden properties are used only in specific use cases.")]
        [DefaultValue("")]
        [DisplayName("Other")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public string Other
        {
            get { return _Other; }
            set
            {
                _Other = value;
                SetValue("Other", value);
            }
        }

        /// <summary>
        /// PasswordPropertyText hides it only in grids; ConnectionString still emits it as
        /// 'password' once set. The extra name 'pwd' is a separate keyword stored in
        /// UndocumentedProperties and does not change this field.
        /// </summary>
        [Description("The password for the distinguished name of the specified user.")]
        [DefaultValue("")]
        [DisplayName("Password")]
        [Category("Authentication")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
        public string Password
        {
            get { return _Password; }
            set
            {
                _Password = value;
                SetValue("Password", value);
            }
        }

        /// <summary>
        /// Int with default 60. TrySetValue converts it like every int keyword, so '30' becomes 30.
        /// </summary>
        [Description("The allowed idle time for a connection before it is closed.")]
        [DefaultValue(60)]
        [DisplayName("Pool Idle Timeout")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public int PoolIdleTimeout
        {
            get { return _PoolIdleTimeout; }
            set
            {
                _PoolIdleTimeout = value;
                SetValue("Pool Idle Timeout", value);
            }
        }

        /// <summary>
        /// Int with default 100. Nothing ties it to PoolMinSize, so a maximum below the minimum is
        /// stored without complaint.
        /// </summary>
        [Description("The maximum connections in the pool.")]
        [DefaultValue(100)]
        [DisplayName("Pool Max Size")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public int PoolMaxSize
        {
            get { return _PoolMaxSize; }
            set
            {
                _PoolMaxSize = value;
                SetValue("Pool Max Size", value);
            }
        }

        /// <summary>
        /// Int with default 1, restored by both Clear and Remove.
        /// </summary>
        [Description("The minimum number of connections in the pool.")]
        [DefaultValue(1)]
        [DisplayName("Pool Min Size")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public int PoolMinSize
        {
            get { return _PoolMinSize; }
            set
            {
                _PoolMinSize = value;
                SetValue("Pool Min Size", value);
            }
        }

        /// <summary>
        /// Int with default 60, restored by both Clear and Remove.
        /// </summary>
        [Description("The max seconds to wait for an available connection.")]
        [DefaultValue(60)]
        [DisplayName("Pool Wait Time")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public int PoolWaitTime
        {
            get { return _PoolWaitTime; }
            set
            {
                _PoolWaitTime = value;
                SetValue("Pool Wait Time", value);
            }
        }

        /// <summary>
        /// Typed as a string, so '389' is kept as text and 'abc' is accepted without the
        /// FormatException the int-typed FirewallPort would raise.
        /// </summary>
        [Description("The port the Active Directory server is running on.")]
        [DefaultValue("389")]
        [DisplayName("Port")]
        [Category("Authentication")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        public string Port
        {
            get { return _Port; }
            set
            {
                _Port = value;
                SetValue("Port", value);
            }
        }

        /// <summary>
        /// Kept as one string with an empty default; this class does not interpret it.
        /// </summary>
        [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
        [DefaultValue("")]
        [DisplayName("Pseudo Columns")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public string PseudoColumns
        {
            get { return _PseudoColumns; }
            set
            {
                _PseudoColumns = value;
                SetValue("Pseudo Columns", value);
            }
        }

        /// <summary>
        /// The compact and display names are both 'Readonly'. 'Read Only' still reaches TryGetValue
        /// because spaces are stripped, but Remove compares against 'Readonly' and does not accept
        /// it.
        /// </summary>
        [Description("You can use this property to enforce read-only access to Microsoft Active Directory from the provider.")]
        [DefaultValue(false)]
        [DisplayName("Readonly")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Readonly
        {
            get { return _Readonly; }
            set
            {
                _Readonly = value;
                SetValue("Readonly", value);
            }
        }

        /// <summary>
        /// Kept uppercase in Keys. TryGetValue and TrySetValue compare against 'rtk' after lowering
        /// the key.
        /// </summary>
        [Description("The runtime key used for licensing.")]
        [DefaultValue("")]
        [DisplayName("RTK")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public string RTK
        {
            get { return _RTK; }
            set
            {
                _RTK = value;
                SetValue("RTK", value);
            }
        }

        /// <summary>
        /// Default 'WHOLESUBTREE'. The candidates are WHOLESUBTREE, SINGLELEVEL and BASEOBJECT, but
        /// any string is stored.
        /// </summary>
        [Description("Whether to limit the scope of the search to the whole subtree (BaseDN and all of its descendants), a single level (BaseDN and its direct descendants), or the base object (BaseDN only).")]
        [DefaultValue("WHOLESUBTREE")]
        [CandidateValue("WHOLESUBTREE,SINGLELEVEL,BASEOBJECT")]
        [DisplayName("Scope")]
        [Category("Authentication")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        public string Scope
        {
            get { return _Scope; }
            set
            {
                _Scope = value;
                SetValue("Scope", value);
            }
        }

        /// <summary>
        /// The class's DefaultProperty points here. The default is empty, so ConnectionString omits
        /// it until it is set.
        /// </summary>
        [Description("The domain name or IP of the Active Directory server.")]
        [DefaultValue("")]
        [DisplayName("Server")]
        [Category("Authentication")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        public string Server
        {
            get { return _Server; }
            set
            {
                _Server = value;
                SetValue("Server", value);
            }
        }

        /// <summary>
        /// The compact keyword 'sslservercert' differs from the extra name 'sslcert', which goes to
        /// UndocumentedProperties instead of this field.
        /// </summary>
        [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
        [DefaultValue("")]
        [DisplayName("SSL Server Cert")]
        [Category("SSL")]
        [RefreshProperties(RefreshProperties.All)]
        public string SSLServerCert
        {
            get { return _SSLServerCert; }
            set
            {
                _SSLServerCert = value;
                SetValue("SSL Server Cert", value);
            }
        }

        /// <summary>
        /// Kept as one comma-separated string, with no splitting in this class.
        /// </summary>
        [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
        [DefaultValue("")]
        [DisplayName("Tables")]
        [Category("Schema")]
        [RefreshProperties(RefreshProperties.All)]
        public string Tables
        {
            get { return _Tables; }
            set
            {
                _Tables = value;
                SetValue("Tables", value);
            }
        }

        /// <summary>
        /// Int with default 60. It is separate from the extra names 'connecttimeout' and
        /// 'cachecommandtimeout', which live in UndocumentedProperties.
        /// </summary>
        [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
        [DefaultValue(60)]
        [DisplayName("Timeout")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public int Timeout
        {
            get { return _Timeout; }
            set
            {
                _Timeout = value;
                SetValue("Timeout", value);
            }
        }

        /// <summary>
        /// Bool. The pool settings are stored whatever this flag says; the class applies no
        /// dependency between them.
        /// </summary>
        [Description("This property enables connection pooling.")]
        [DefaultValue(false)]
        [DisplayName("Use Connection Pooling")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseConnectionPooling
        {
            get { return _UseConnectionPooling; }
            set
            {
                _UseConnectionPooling = value;
                SetValue("Use Connection Pooling", value);
            }
        }

        /// <summary>
        /// Bool defaulting to false, reached by the compact keyword 'usedefaultdc'.
        /// </summary>
        [Description("Used to connect to the default Domain Controller and authenticate using the current user credentials.")]
        [DefaultValue(false)]
        [DisplayName("Use Default DC")]
        [Category("Authentication")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseDefaultDC
        {
            get { return _UseDefaultDC; }
            set
            {
                _UseDefaultDC = value;
                SetValue("Use Default DC", value);
            }
        }

        /// <summary>
        /// The extra names 'uid' and 'username' are separate entries in UndocumentedProperties and
        /// do not change this field.
        /// </summary>
        [Description("The distinguished name of a user.")]
        [DefaultValue("")]
        [DisplayName("User")]
        [Category("Authentication")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        public string User
        {
            get { return _User; }
            set
            {
                _User = value;
                SetValue("User", value);
            }
        }

        /// <summary>
        /// A path kept as plain text; this class does not check that it exists.
        /// </summary>
        [Description("A filepath pointing to the JSON configuration file containing your custom views.")]
        [DefaultValue("")]
        [DisplayName("User Defined Views")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        public string UserDefinedViews
        {
            get { return _UserDefinedViews; }
            set
            {
                _UserDefinedViews = value;
                SetValue("User Defined Views", value);
            }
        }

        /// <summary>
        /// Bool. Changing it leaves Port alone, so Port stays '389' unless set separately.
        /// </summary>
        [Description("Whether or not to use SSL to connect to the server.")]
        [DefaultValue(false)]
        [DisplayName("Use SSL")]
        [Category("Authentication")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseSSL
        {
            get { return _UseSSL; }
            set
            {
                _UseSSL = value;
                SetValue("Use SSL", value);
            }
        }

        /// <summary>
        /// Typed as a string with default '1', so '3' is stored and returned as text and
        /// non-numeric values are accepted.
        /// </summary>
        [Description("The verbosity level that determines the amount of detail included in the log file.")]
        [DefaultValue("1")]
        [DisplayName("Verbosity")]
        [Category("Logging")]
        [RefreshProperties(RefreshProperties.All)]
        public string Verbosity
        {
            get { return _Verbosity; }
            set
            {
                _Verbosity = value;
                SetValue("Verbosity", value);
            }
        }

        /// <summary>
        /// Kept as one comma-separated string with an empty default.
        /// </summary>
        [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
        [DefaultValue("")]
        [DisplayName("Views")]
        [Category("Schema")]
        [RefreshProperties(RefreshProperties.All)]
        public string Views
        {
            get { return _Views; }
            set
            {
                _Views = value;
                SetValue("Views", value);
            }
        }

        /// <summary>
        /// Both accessors use the whitespace-stripping, case-insensitive lookups, so this['Use
        /// SSL'] and this['usessl'] reach the same field. Unknown keywords throw ArgumentException
        /// instead of returning null or adding a free-form entry.
        /// </summary>
        public override object this[string key]
        {
            get {
                object value = null;
                // An extra name with no stored value still returns null here without throwing,
                // because TryGetValue reports it as found.
                if (TryGetValue(key, out value)) {
                    return value;
                }
                throw InvalidKeyword(key);
            }
            set {
                // Conversion errors such as FormatException from Convert.ToInt32 propagate
                // unchanged; only an unrecognized keyword becomes the ArgumentException.
                if (!TrySetValue(key, value))
                {
                    throw InvalidKeyword(key);
                }
            }
        }

        /// <summary>
        /// base.Clear empties the dictionary that ShouldSerialize reads, and the fields are reset
        /// directly rather than through the setters. After Clear the defaults are visible through
        /// the properties but are not serialized.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            _AuthMechanism = "SIMPLE";
            _AutoCache = false;
            _BaseDN = "";
            _BatchSize = 0;
            _BrowsableSchemas = "";
            _CacheConnection = "";
            _CacheLocation = "%APPDATA%\\CData\\ActiveDirectory Data Provider";
            _CacheMetadata = false;
            _CacheProvider = "";
            _CacheTolerance = 600;
            _ConnectionLifeTime = 0;
            _FirewallPassword = "";
            _FirewallPort = 0;
            _FirewallServer = "";
            _FirewallType = "NONE";
            _FirewallUser = "";
            _FollowReferrals = false;
            _FriendlyGUID = false;
            _FriendlySID = false;
            _IntegratedSecurity = false;
            _LDAPVersion = "2";
            _Location = "%APPDATA%\\CData\\ActiveDirectory Data Provider\\Schema";
            _Logfile = "";
            _LogModules = "";
            _MaxLogFileCount = -1;
            _MaxLogFileSize = "100MB";
            _MaxRows = -1;
            _Offline = false;
            _Other = "";
            _Password = "";
            _PoolIdleTimeout = 60;
            _PoolMaxSize = 100;
            _PoolMinSize = 1;
            _PoolWaitTime = 60;
            _Port = "389";
            _PseudoColumns = "";
            _Readonly = false;
            _RTK = "";
            _Scope = "WHOLESUBTREE";
            _Server = "";
            _SSLServerCert = "";
            _Tables = "";
            _Timeout = 60;
            _UseConnectionPooling = false;
            _UseDefaultDC = false;
            _User = "";
            _UserDefinedViews = "";
            _UseSSL = false;
            _Verbosity = "1";
            _Views = "";
            // Discards stored extra values; UndocumentedProperties creates an empty dictionary on
            // the next access. The two name caches are left in place because their contents are
            // fixed.
            _undocumentedProperties = null;
        }

        /// <summary>
        /// Exposes only the fifty display names, not the extra names or the compact spellings. The
        /// ConnectionString getter walks this list, so its order is the order in which typed
        /// settings are visited.
        /// </summary>
        public override ICollection Keys
        {
            get
            {
                // Null only before the first call; after that the same collection is returned
                // every time.
                if (_validKeyWords == null)
                {
                    List<string> keywords = new List<string>();
                    keywords.Add("Auth Mechanism");
                    keywords.Add("Auto Cache");
                    keywords.Add("Base DN");
                    keywords.Add("Batch Size");
                    keywords.Add("Browsable Schemas");
                    keywords.Add("Cache Connection");
                    keywords.Add("Cache Location");
                    keywords.Add("Cache Metadata");
                    keywords.Add("Cache Provider");
                    keywords.Add("Cache Tolerance");
                    keywords.Add("Connection Life Time");
                    keywords.Add("Firewall Password");
                    keywords.Add("Firewall Port");
                    keywords.Add("Firewall Server");
                    keywords.Add("Firewall Type");
                    keywords.Add("Firewall User");
                    keywords.Add("Follow Referrals");
                    keywords.Add("Friendly GUID");
                    keywords.Add("Friendly SID");
                    keywords.Add("Integrated Security");
                    keywords.Add("LDAP Version");
                    keywords.Add("Location");
                    keywords.Add("Logfile");
                    keywords.Add("Log Modules");
                    keywords.Add("Max Log File Count");
                    keywords.Add("Max Log File Size");
                    keywords.Add("Max Rows");
                    keywords.Add("Offline");
                    keywords.Add("Other");
                    keywords.Add("Password");
                    keywords.Add("Pool Idle Timeout");
                    keywords.Add("Pool Max Size");
                    keywords.Add("Pool Min Size");
                    keywords.Add("Pool Wait Time");
                    keywords.Add("Port");
                    keywords.Add("Pseudo Columns");
                    keywords.Add("Readonly");
                    keywords.Add("RTK");
                    keywords.Add("Scope");
                    keywords.Add("Server");
                    keywords.Add("SSL Server Cert");
                    keywords.Add("Tables");
                    keywords.Add("Timeout");
                    keywords.Add("Use Connection Pooling");
                    keywords.Add("Use Default DC");
                    keywords.Add("User");
                    keywords.Add("User Defined Views");
                    keywords.Add("Use SSL");
                    keywords.Add("Verbosity");
                    keywords.Add("Views");
                    // The ReadOnlyCollection wraps a copied array, so callers cannot add to the
                    // cached list.
                    _validKeyWords = new System.Collections.ObjectModel.ReadOnlyCollection<string>(keywords.ToArray());
                }
                return _validKeyWords;
            }
        }

        /// <summary>
        /// Matches only the spaced display name, ignoring case: Remove('Auth Mechanism') works but
        /// Remove('AuthMechanism') returns false. A field returns to its default only when
        /// base.Remove actually removed the key, and extra names are never removed here.
        /// </summary>
        public override bool Remove(string key)
        {
            // The && order means base.Remove runs only after the name has matched, so a
            // non-matching name never touches the dictionary.
            if ((0 == _comparer.Compare("Auth Mechanism", key)) && (base.Remove(key)))
            {
                _AuthMechanism = "SIMPLE";
                return true;
            }
            if ((0 == _comparer.Compare("Auto Cache", key)) && (base.Remove(key)))
            {
                _AutoCache = false;
                return true;
            }
            if ((0 == _comparer.Compare("Base DN", key)) && (base.Remove(key)))
            {
                _BaseDN = "";
                return true;
            }
            if ((0 == _comparer.Compare("Batch Size", key)) && (base.Remove(key)))
            {
                _BatchSize = 0;
                return true;
            }
            if ((0 == _comparer.Compare("Browsable Schemas", key)) && (base.Remove(key)))
            {
                _BrowsableSchemas = "";
                return true;
            }
            if ((0 == _comparer.Compare("Cache Connection", key)) && (base.Remove(key)))
            {
                _CacheConnection = "";
                return true;
            }
            if ((0 == _comparer.Compare("Cache Location", key)) && (base.Remove(key)))
            {
                _CacheLocation = "%APPDATA%\\CData\\ActiveDirectory Data Provider";
                return true;
            }
            if ((0 == _comparer.Compare("Cache Metadata", key)) && (base.Remove(key)))
            {
                _CacheMetadata = false;
                return true;
            }
            if ((0 == _comparer.Compare("Cache Provider", key)) && (base.Remove(key)))
            {
                _CacheProvider = "";
                return true;
            }
            if ((0 == _comparer.Compare("Cache Tolerance", key)) && (base.Remove(key)))
            {
                _CacheTolerance = 600;
                return true;
            }
            if ((0 == _comparer.Compare("Connection Life Time", key)) && (base.Remove(key)))
            {
                _ConnectionLifeTime = 0;
                return true;
            }
            if ((0 == _comparer.Compare("Firewall Password", key)) && (base.Remove(key)))
            {
                _FirewallPassword = "";
                return true;
            }
            if ((0 == _comparer.Compare("Firewall Port", key)) && (base.Remove(key)))
            {
                _FirewallPort = 0;
                return true;
            }
            if ((0 == _comparer.Compare("Firewall Server", key)) && (base.Remove(key)))
            {
                _FirewallServer = "";
                return true;
            }
            if ((0 == _comparer.Compare("Firewall Type", key)) && (base.Remove(key)))
            {
                _FirewallType = "NONE";
                return true;
            }
            if ((0 == _comparer.Compare("Firewall User", key)) && (base.Remove(key)))
            {
                _FirewallUser = "";
                return true;
            }
            if ((0 == _comparer.Compare("Follow Referrals", key)) && (base.Remove(key)))
            {
                _FollowReferrals = false;
                return true;
            }
            if ((0 == _comparer.Compare("Friendly GUID", key)) && (base.Remove(key)))
            {
                _FriendlyGUID = false;
                return true;
            }
            if ((0 == _comparer.Compare("Friendly SID", key)) && (base.Remove(key)))
            {
                _FriendlySID = false;
                return true;
            }
            if ((0 == _comparer.Compare("Integrated Security", key)) && (base.Remove(key)))
            {
                _IntegratedSecurity = false;
                return true;
            }
            if ((0 == _comparer.Compare("LDAP Version", key)) && (base.Remove(key)))
            {
                _LDAPVersion = "2";
                return true;
            }
            if ((0 == _comparer.Compare("Location", key)) && (base.Remove(key)))
            {
                _Location = "%APPDATA%\\CData\\ActiveDirectory Data Provider\\Schema";
                return true;
            }
            if ((0 == _comparer.Compare("Logfile", key)) && (base.Remove(key)))
            {
                _Logfile = "";
                return true;
            }
            if ((0 == _comparer.Compare("Log Modules", key)) && (base.Remove(key)))
            {
                _LogModules = "";
                return true;
            }
            if ((0 == _comparer.Compare("Max Log File Count", key)) && (base.Remove(key)))
            {
                _MaxLogFileCount = -1;
                return true;
            }
            if ((0 == _comparer.Compare("Max Log File Size", key)) && (base.Remove(key)))
            {
                _MaxLogFileSize = "100MB";
                return true;
            }
            if ((0 == _comparer.Compare("Max Rows", key)) && (base.Remove(key)))
            {
                _MaxRows = -1;
                return true;
            }
            if ((0 == _comparer.Compare("Offline", key)) && (base.Remove(key)))
            {
                _Offline = false;
                return true;
            }
            if ((0 == _comparer.Compare("Other", key)) && (base.Remove(key)))
            {
                _Other = "";
                return true;
            }
            if ((0 == _comparer.Compare("Password", key)) && (base.Remove(key)))
            {
                _Password = "";
                return true;
            }
            if ((0 == _comparer.Compare("Pool Idle Timeout", key)) && (base.Remove(key)))
            {
                _PoolIdleTimeout = 60;
                return true;
            }
            if ((0 == _comparer.Compare("Pool Max Size", key)) && (base.Remove(key)))
            {
                _PoolMaxSize = 100;
                return true;
            }
            if ((0 == _comparer.Compare("Pool Min Size", key)) && (base.Remove(key)))
            {
                _PoolMinSize = 1;
                return true;
            }
            if ((0 == _comparer.Compare("Pool Wait Time", key)) && (base.Remove(key)))
            {
                _PoolWaitTime = 60;
                return true;
            }
            // Example: with Port set to '636', Remove('port') matches ignoring case, base.Remove
            // succeeds and the field goes back to '389', so ConnectionString no longer lists it.
            if ((0 == _comparer.Compare("Port", key)) && (base.Remove(key)))
            {
                _Port = "389";
                return true;
            }
            if ((0 == _comparer.Compare("Pseudo Columns", key)) && (base.Remove(key)))
            {
                _PseudoColumns = "";
                return true;
            }
            if ((0 == _comparer.Compare("Readonly", key)) && (base.Remove(key)))
            {
                _Readonly = false;
                return true;
            }
            if ((0 == _comparer.Compare("RTK", key)) && (base.Remove(key)))
            {
                _RTK = "";
                return true;
            }
            if ((0 == _comparer.Compare("Scope", key)) && (base.Remove(key)))
            {
                _Scope = "WHOLESUBTREE";
                return true;
            }
            if ((0 == _comparer.Compare("Server", key)) && (base.Remove(key)))
            {
                _Server = "";
                return true;
            }
            if ((0 == _comparer.Compare("SSL Server Cert", key)) && (base.Remove(key)))
            {
                _SSLServerCert = "";
                return true;
            }
            if ((0 == _comparer.Compare("Tables", key)) && (base.Remove(key)))
            {
                _Tables = "";
                return true;
            }
            if ((0 == _comparer.Compare("Timeout", key)) && (base.Remove(key)))
            {
                _Timeout = 60;
                return true;
            }
            if ((0 == _comparer.Compare("Use Connection Pooling", key)) && (base.Remove(key)))
            {
                _UseConnectionPooling = false;
                return true;
            }
            if ((0 == _comparer.Compare("Use Default DC", key)) && (base.Remove(key)))
            {
                _UseDefaultDC = false;
                return true;
            }
            if ((0 == _comparer.Compare("User", key)) && (base.Remove(key)))
            {
                _User = "";
                return true;
            }
            if ((0 == _comparer.Compare("User Defined Views", key)) && (base.Remove(key)))
            {
                _UserDefinedViews = "";
                return true;
            }
            if ((0 == _comparer.Compare("Use SSL", key)) && (base.Remove(key)))
            {
                _UseSSL = false;
                return true;
            }
            if ((0 == _comparer.Compare("Verbosity", key)) && (base.Remove(key)))
            {
                _Verbosity = "1";
                return true;
            }
            if ((0 == _comparer.Compare("Views", key)) && (base.Remove(key)))
            {
                _Views = "";
                return true;
            }
            // Reached for unknown names and for known names that were never written to the base
            // dictionary.
            return false;
        }

        /// <summary>
        /// Returns true for all fifty settings whether or not they were ever assigned, because it
        /// compares names only. It accepts the compact form and the spaced display form in any case
        /// but strips no whitespace, so 'Auth  Mechanism' with two spaces fails here although
        /// TryGetValue accepts it.
        /// </summary>
        public override bool ContainsKey(string keyword)
        {
            if (0 == _comparer.Compare("AuthMechanism", keyword) || 0 == _comparer.Compare("Auth Mechanism", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("AutoCache", keyword) || 0 == _comparer.Compare("Auto Cache", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("BaseDN", keyword) || 0 == _comparer.Compare("Base DN", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("BatchSize", keyword) || 0 == _comparer.Compare("Batch Size", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("BrowsableSchemas", keyword) || 0 == _comparer.Compare("Browsable Schemas", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("CacheConnection", keyword) || 0 == _comparer.Compare("Cache Connection", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("CacheLocation", keyword) || 0 == _comparer.Compare("Cache Location", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("CacheMetadata", keyword) || 0 == _comparer.Compare("Cache Metadata", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("CacheProvider", keyword) || 0 == _comparer.Compare("Cache Provider", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("CacheTolerance", keyword) || 0 == _comparer.Compare("Cache Tolerance", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("ConnectionLifeTime", keyword) || 0 == _comparer.Compare("Connection Life Time", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("FirewallPassword", keyword) || 0 == _comparer.Compare("Firewall Password", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("FirewallPort", keyword) || 0 == _comparer.Compare("Firewall Port", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("FirewallServer", keyword) || 0 == _comparer.Compare("Firewall Server", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("FirewallType", keyword) || 0 == _comparer.Compare("Firewall Type", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("FirewallUser", keyword) || 0 == _comparer.Compare("Firewall User", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("FollowReferrals", keyword) || 0 == _comparer.Compare("Follow Referrals", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("FriendlyGUID", keyword) || 0 == _comparer.Compare("Friendly GUID", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("FriendlySID", keyword) || 0 == _comparer.Compare("Friendly SID", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("IntegratedSecurity", keyword) || 0 == _comparer.Compare("Integrated Security", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("LDAPVersion", keyword) || 0 == _comparer.Compare("LDAP Version", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Location", keyword) || 0 == _comparer.Compare("Location", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Logfile", keyword) || 0 == _comparer.Compare("Logfile", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("LogModules", keyword) || 0 == _comparer.Compare("Log Modules", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("MaxLogFileCount", keyword) || 0 == _comparer.Compare("Max Log File Count", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("MaxLogFileSize", keyword) || 0 == _comparer.Compare("Max Log File Size", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("MaxRows", keyword) || 0 == _comparer.Compare("Max Rows", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Offline", keyword) || 0 == _comparer.Compare("Offline", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Other", keyword) || 0 == _comparer.Compare("Other", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Password", keyword) || 0 == _comparer.Compare("Password", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("PoolIdleTimeout", keyword) || 0 == _comparer.Compare("Pool Idle Timeout", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("PoolMaxSize", keyword) || 0 == _comparer.Compare("Pool Max Size", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("PoolMinSize", keyword) || 0 == _comparer.Compare("Pool Min Size", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("PoolWaitTime", keyword) || 0 == _comparer.Compare("Pool Wait Time", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Port", keyword) || 0 == _comparer.Compare("Port", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("PseudoColumns", keyword) || 0 == _comparer.Compare("Pseudo Columns", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Readonly", keyword) || 0 == _comparer.Compare("Readonly", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("RTK", keyword) || 0 == _comparer.Compare("RTK", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Scope", keyword) || 0 == _comparer.Compare("Scope", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Server", keyword) || 0 == _comparer.Compare("Server", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("SSLServerCert", keyword) || 0 == _comparer.Compare("SSL Server Cert", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Tables", keyword) || 0 == _comparer.Compare("Tables", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Timeout", keyword) || 0 == _comparer.Compare("Timeout", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("UseConnectionPooling", keyword) || 0 == _comparer.Compare("Use Connection Pooling", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("UseDefaultDC", keyword) || 0 == _comparer.Compare("Use Default DC", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("User", keyword) || 0 == _comparer.Compare("User", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("UserDefinedViews", keyword) || 0 == _comparer.Compare("User Defined Views", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("UseSSL", keyword) || 0 == _comparer.Compare("Use SSL", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Verbosity", keyword) || 0 == _comparer.Compare("Verbosity", keyword))
            {
                return true;
            }
            if (0 == _comparer.Compare("Views", keyword) || 0 == _comparer.Compare("Views", keyword))
            {
                return true;
            }
            // Anything else, the extra names included, is left to the base dictionary, and
            // TrySetValue never writes extra names into it.
            return base.ContainsKey(keyword);
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so each caller writes the throw itself.
        /// The message embeds the keyword exactly as given, before any normalization.
        /// </summary>
        private Exception InvalidKeyword(string keyword)
        {
            return new ArgumentException(ErrorMessages.Format("Keyword not supported: '{0}'", new object[] { keyword }));
        }

        /// <summary>
        /// Writes the text under the display name used by Keys; that entry is what ShouldSerialize
        /// checks and what Remove deletes. Convert.ToString here uses the current culture, but the
        /// ConnectionString getter re-reads the typed field, so this text is not what it emits.
        /// </summary>
        private void SetValue(string key, object value)
        {
            base[key] = (value == null) ? null : Convert.ToString(value);
        }

        /// <summary>
        /// Looks up the fifty compact names first, then the extra names, then the _persist_ prefix.
        /// A null key throws ArgumentNullException from Regex.Replace instead of returning false.
        /// </summary>
        public override bool TryGetValue(string key, out object value)
        {
            // Deletes all whitespace, then lowers with the invariant culture: 'Use Connection
            // Pooling' becomes 'useconnectionpooling'.
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            value = null;
            // Values come back typed, for example AutoCache as a boxed bool, not as the text
            // stored in the base dictionary.
            if (0 == _comparer.Compare(key, "authmechanism"))
            {
                value = AuthMechanism;
                return true;
            }
            if (0 == _comparer.Compare(key, "autocache"))
            {
                value = AutoCache;
                return true;
            }
            if (0 == _comparer.Compare(key, "basedn"))
            {
                value = BaseDN;
                return true;
            }
            if (0 == _comparer.Compare(key, "batchsize"))
            {
                value = BatchSize;
                return true;
            }
            if (0 == _comparer.Compare(key, "browsableschemas"))
            {
                value = BrowsableSchemas;
                return true;
            }
            if (0 == _comparer.Compare(key, "cacheconnection"))
            {
                value = CacheConnection;
                return true;
            }
            if (0 == _comparer.Compare(key, "cachelocation"))
            {
                value = CacheLocation;
                return true;
            }
            if (0 == _comparer.Compare(key, "cachemetadata"))
            {
                value = CacheMetadata;
                return true;
            }
            if (0 == _comparer.Compare(key, "cacheprovider"))
            {
                value = CacheProvider;
                return true;
            }
            if (0 == _comparer.Compare(key, "cachetolerance"))
            {
                value = CacheTolerance;
                return true;
            }
            if (0 == _comparer.Compare(key, "connectionlifetime"))
            {
                value = ConnectionLifeTime;
                return true;
            }
            if (0 == _comparer.Compare(key, "firewallpassword"))
            {
                value = FirewallPassword;
                return true;
            }
            if (0 == _comparer.Compare(key, "firewallport"))
            {
                value = FirewallPort;
                return true;
            }
            if (0 == _comparer.Compare(key, "firewallserver"))
            {
                value = FirewallServer;
                return true;
            }
            if (0 == _comparer.Compare(key, "firewalltype"))
            {
                value = FirewallType;
                return true;
            }
            if (0 == _comparer.Compare(key, "firewalluser"))
            {
                value = FirewallUser;
                return true;
            }
            if (0 == _comparer.Compare(key, "followreferrals"))
            {
                value = FollowReferrals;
                return true;
            }
            if (0 == _comparer.Compare(key, "friendlyguid"))
            {
                value = FriendlyGUID;
                return true;
            }
            if (0 == _comparer.Compare(key, "friendlysid"))
            {
                value = FriendlySID;
                return true;
            }
            if (0 == _comparer.Compare(key, "integratedsecurity"))
            {
                value = IntegratedSecurity;
                return true;
            }
            if (0 == _comparer.Compare(key, "ldapversion"))
            {
                value = LDAPVersion;
                return true;
            }
            if (0 == _comparer.Compare(key, "location"))
            {
                value = Location;
                return true;
            }
            if (0 == _comparer.Compare(key, "logfile"))
            {
                value = Logfile;
                return true;
            }
            if (0 == _comparer.Compare(key, "logmodules"))
            {
                value = LogModules;
                return true;
            }
            if (0 == _comparer.Compare(key, "maxlogfilecount"))
            {
                value = MaxLogFileCount;
                return true;
            }
            if (0 == _comparer.Compare(key, "maxlogfilesize"))
            {
                value = MaxLogFileSize;
                return true;
            }
            if (0 == _comparer.Compare(key, "maxrows"))
            {
                value = MaxRows;
                return true;
            }
            if (0 == _comparer.Compare(key, "offline"))
            {
                value = Offline;
                return true;
            }
            if (0 == _comparer.Compare(key, "other"))
            {
                value = Other;
                return true;
            }
            if (0 == _comparer.Compare(key, "password"))
            {
                value = Password;
                return true;
            }
            if (0 == _comparer.Compare(key, "poolidletimeout"))
            {
                value = PoolIdleTimeout;
                return true;
            }
            if (0 == _comparer.Compare(key, "poolmaxsize"))
            {
                value = PoolMaxSize;
                return true;
            }
            if (0 == _comparer.Compare(key, "poolminsize"))
            {
                value = PoolMinSize;
                return true;
            }
            if (0 == _comparer.Compare(key, "poolwaittime"))
            {
                value = PoolWaitTime;
                return true;
            }
            if (0 == _comparer.Compare(key, "port"))
            {
                value = Port;
                return true;
            }
            if (0 == _comparer.Compare(key, "pseudocolumns"))
            {
                value = PseudoColumns;
                return true;
            }
            if (0 == _comparer.Compare(key, "readonly"))
            {
                value = Readonly;
                return true;
            }
            if (0 == _comparer.Compare(key, "rtk"))
            {
                value = RTK;
                return true;
            }
            if (0 == _comparer.Compare(key, "scope"))
            {
                value = Scope;
                return true;
            }
            if (0 == _comparer.Compare(key, "server"))
            {
                value = Server;
                return true;
            }
            if (0 == _comparer.Compare(key, "sslservercert"))
            {
                value = SSLServerCert;
                return true;
            }
            if (0 == _comparer.Compare(key, "tables"))
            {
                value = Tables;
                return true;
            }
            if (0 == _comparer.Compare(key, "timeout"))
            {
                value = Timeout;
                return true;
            }
            if (0 == _comparer.Compare(key, "useconnectionpooling"))
            {
                value = UseConnectionPooling;
                return true;
            }
            if (0 == _comparer.Compare(key, "usedefaultdc"))
            {
                value = UseDefaultDC;
                return true;
            }
            if (0 == _comparer.Compare(key, "user"))
            {
                value = User;
                return true;
            }
            if (0 == _comparer.Compare(key, "userdefinedviews"))
            {
                value = UserDefinedViews;
                return true;
            }
            if (0 == _comparer.Compare(key, "usessl"))
            {
                value = UseSSL;
                return true;
            }
            if (0 == _comparer.Compare(key, "verbosity"))
            {
                value = Verbosity;
                return true;
            }
            if (0 == _comparer.Compare(key, "views"))
            {
                value = Views;
                return true;
            }
            // List.Contains compares ordinally and case-sensitively, so it depends on key already
            // being lowercase and space-free, as the list entries are. Any listed name succeeds,
            // with null when nothing was stored; for example 'Char Set' becomes 'charset' and
            // returns true.
            if (ProviderUndocumentedPropertyList.Contains(key))
            {
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                else
                    value = null;

                return true;
            }
            // A name that starts with _persist_ after squeezing also counts as found. Its value
            // stays null unless UndocumentedProperties already holds that exact key, and this
            // class only reads such keys here.
            if (key.StartsWith("_persist_"))
            {
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                return true;
            }
            // Unknown names leave value null and return false; the indexer turns that into an
            // ArgumentException.
            return false;
        }

        /// <summary>
        /// Created lazily, so Clear can drop stored values just by nulling the field. It is
        /// internal, so other code in the assembly may read or seed entries, and those entries must
        /// use the compact lowercase key to be found.
        /// </summary>
        internal Dictionary<string, string> UndocumentedProperties
        {
            get
            {
                if (_undocumentedProperties == null)
                    _undocumentedProperties = new Dictionary<string, string>();

                return _undocumentedProperties;
            }
        }

        /// <summary>
        /// Built once per instance on first use. Each instance gets its own List, because
        /// GetDefaultUndocumentedPropertyList constructs a new one on every call.
        /// </summary>
        private List<string> ProviderUndocumentedPropertyList
        {
            get
            {
                if (_providerUndocumentedPropertyList == null)
                    _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();

                return _providerUndocumentedPropertyList;
            }
        }
        /// <summary>
        /// Each entry is lowercase with no spaces, the form TryGetValue and TrySetValue produce; an
        /// entry written any other way could never match. This order is also the order in which
        /// ConnectionString emits stored extra values.
        /// </summary>
        private static List<string> GetDefaultUndocumentedPropertyList()
        {
            return new List<string>(new string[]{"allowloadlocalinfile", 
            "allowlocalinfile", 
            "allownormalizebitasbool", 
            "allowreadonlycolumnsinupdate", 
            "appendzerosuffixtodecimal", 
            "booleanasbit", 
            "booleancolumnsize", 
            "cachecommandtimeout", 
            "cachedbhaspoolingenabled", 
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
            "customizeddefaultcatalogname", 
            "customizeddefaultschemaname", 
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
            "driverconfigonly", 
            "emptydatevalue", 
            "enabledscripttypes", 
            "enableexecspschemaonlyquery", 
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
            "sqldbmsname", 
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
            "usecolumnlabelascolumnname", 
            "useinternalsecurityapi", 
            "username", 
            "userviewsschemaname", 
            "validatestoredprocedureparameters"
            });
        }
        /// <summary>
        /// Uses the same normalization as TryGetValue, converts the value to the property's type
        /// and assigns it through the public setter so the base dictionary copy is updated too.
        /// Convert.ToString turns null into an empty string, Convert.ToBoolean(null) gives false
        /// and Convert.ToInt32(null) gives 0. Bad text throws FormatException and numbers out of
        /// range throw OverflowException.
        /// </summary>
        private bool TrySetValue(string keyword, object value)
        {
            // Same squeeze as in TryGetValue, so 'Friendly  SID' and 'friendlysid' land on the
            // same branch.
            string key = regex.Replace(keyword, string.Empty).ToLowerInvariant();
            if (0 == _comparer.Compare(key, "authmechanism"))
            {
                // Assigning through the property rather than the field matters: the setter's
                // SetValue call is what ShouldSerialize and Remove depend on.
                this.AuthMechanism = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "autocache"))
            {
                // Example: 'TRUE' becomes true through Convert.ToBoolean, and the setter then
                // stores 'True' in the base dictionary.
                this.AutoCache = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "basedn"))
            {
                this.BaseDN = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "batchsize"))
            {
                // Example: '500' becomes 500, while '5.5' throws FormatException because
                // Convert.ToInt32 parses strings as integers only.
                this.BatchSize = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "browsableschemas"))
            {
                this.BrowsableSchemas = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "cacheconnection"))
            {
                this.CacheConnection = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "cachelocation"))
            {
                this.CacheLocation = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "cachemetadata"))
            {
                this.CacheMetadata = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "cacheprovider"))
            {
                this.CacheProvider = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "cachetolerance"))
            {
                this.CacheTolerance = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "connectionlifetime"))
            {
                this.ConnectionLifeTime = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "firewallpassword"))
            {
                this.FirewallPassword = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "firewallport"))
            {
                this.FirewallPort = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "firewallserver"))
            {
                this.FirewallServer = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "firewalltype"))
            {
                this.FirewallType = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "firewalluser"))
            {
                this.FirewallUser = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "followreferrals"))
            {
                this.FollowReferrals = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "friendlyguid"))
            {
                this.FriendlyGUID = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "friendlysid"))
            {
                this.FriendlySID = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "integratedsecurity"))
            {
                this.IntegratedSecurity = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "ldapversion"))
            {
                this.LDAPVersion = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "location"))
            {
                this.Location = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "logfile"))
            {
                this.Logfile = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "logmodules"))
            {
                this.LogModules = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "maxlogfilecount"))
            {
                this.MaxLogFileCount = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "maxlogfilesize"))
            {
                this.MaxLogFileSize = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "maxrows"))
            {
                this.MaxRows = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "offline"))
            {
                this.Offline = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "other"))
            {
                this.Other = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "password"))
            {
                this.Password = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "poolidletimeout"))
            {
                this.PoolIdleTimeout = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "poolmaxsize"))
            {
                this.PoolMaxSize = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "poolminsize"))
            {
                this.PoolMinSize = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "poolwaittime"))
            {
                this.PoolWaitTime = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "port"))
            {
                // Port is kept as text, so unlike FirewallPort no number parsing happens and any
                // string succeeds.
                this.Port = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "pseudocolumns"))
            {
                this.PseudoColumns = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "readonly"))
            {
                this.Readonly = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "rtk"))
            {
                this.RTK = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "scope"))
            {
                this.Scope = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "server"))
            {
                this.Server = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "sslservercert"))
            {
                this.SSLServerCert = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "tables"))
            {
                this.Tables = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "timeout"))
            {
                this.Timeout = Convert.ToInt32(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "useconnectionpooling"))
            {
                this.UseConnectionPooling = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "usedefaultdc"))
            {
                this.UseDefaultDC = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "user"))
            {
                this.User = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "userdefinedviews"))
            {
                this.UserDefinedViews = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "usessl"))
            {
                this.UseSSL = Convert.ToBoolean(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "verbosity"))
            {
                this.Verbosity = Convert.ToString(value);
                return true;
            }
            if (0 == _comparer.Compare(key, "views"))
            {
                this.Views = Convert.ToString(value);
                return true;
            }
            // Extra names are stored as text only in UndocumentedProperties, never in the base
            // dictionary, so Keys does not list them. Setting the same name again overwrites the
            // earlier value.
            if (ProviderUndocumentedPropertyList.Contains(key))
            {
                if (UndocumentedProperties.ContainsKey(key))
                    UndocumentedProperties[key] = Convert.ToString(value);
                else
                    UndocumentedProperties.Add(key, Convert.ToString(value));

                return true;
            }
            // Unknown keywords return false, and the indexer turns that into an ArgumentException.
            return false;
        }
    }
}
