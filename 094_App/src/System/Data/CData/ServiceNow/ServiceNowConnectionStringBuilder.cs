/*
 * Builds and parses connection strings, keeping each setting in three stores: a
 * PlatformPropertyManager that the typed properties read from, the base DbConnectionStringBuilder
 * dictionary, and a user-input collection. Typed setters write the manager first and then go
 * through SetValue, which fills the other two stores. The string indexer strips whitespace from
 * the key and lowercases it, then tries the manager before falling back to a fixed list of
 * undocumented keys kept in a private dictionary. Assigning ConnectionString picks a platform name
 * from the text, replaces the manager, and re-composes the text before the base class parses it.
 * Reading ConnectionString rebuilds the text from the manager's keyword list plus any stored
 * undocumented keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using System.IO;
using App.Data;

namespace System.Data.CData.ServiceNow {
    /// <summary>
    /// Designer metadata for the whole builder: a property grid obtains this type's properties
    /// through the named type converter, and selects AuthScheme first.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(ServiceNowConnectionStringBuilderPropertySorter))]
    [System.ComponentModel.DefaultProperty("AuthScheme")]
    public class ServiceNowConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {
        /// <summary>
        /// An empty string takes the early return in the ConnectionString setter, so no manager is
        /// created here; PropertyManagerInternal creates one with a null platform argument on first
        /// use.
        /// </summary>
        public ServiceNowConnectionStringBuilder() : this(String.Empty) {
        }
        
        /// <summary>
        /// Everything goes through the ConnectionString setter, so a non-empty string picks its
        /// platform and replaces the manager before any property is read. A null argument behaves
        /// like the default constructor.
        /// </summary>
        public ServiceNowConnectionStringBuilder(string connString) {
            ConnectionString = connString;
        }
        
        /// <summary>
        /// Caches the keyword list that Keys builds from the manager. It is built once and is reset
        /// neither by Clear nor by assigning a new ConnectionString.
        /// </summary>
        private ReadOnlyCollection<string> _validKeyWords = null;
        private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
        /// <summary>
        /// Holds values for keys in ProviderUndocumentedPropertyList, under their lowercase,
        /// whitespace-free names. It stays null until the UndocumentedProperties getter first runs,
        /// and Clear sets it back to null.
        /// </summary>
        private Dictionary<string, string> _undocumentedProperties;
        /// <summary>
        /// Receives every value written through SetValue, keyed by the normalized name. Like the
        /// dictionary above, it is created lazily and dropped by Clear.
        /// </summary>
        private UserInputCollection _userInputProperties;
        /// <summary>
        /// The store that every typed getter reads from. The ConnectionString setter replaces it
        /// for each non-empty string, so values held by an earlier manager do not carry over.
        /// </summary>
        private PlatformPropertyManager _platPropertyManager;
        /// <summary>
        /// Browsable(false) hides this from property grids. When no connection string has chosen a
        /// platform, the first access creates a manager with a null platform argument, and later
        /// accesses return that same instance.
        /// </summary>
        [Browsable(false)]
        internal PlatformPropertyManager PropertyManagerInternal
        {
          get
          {
            if (_platPropertyManager == null)
            {
              this._platPropertyManager = PlatformPropertyManager.h((string) null);
            }
            PlatformPropertyManager platPropertyManager = this._platPropertyManager;
            return platPropertyManager;
          }
        }

        /// <summary>
        /// Declared without override, this property hides the base ConnectionString. Code that
        /// holds the object through a DbConnectionStringBuilder reference reaches the base getter
        /// and setter instead of these.
        /// </summary>
        public string ConnectionString {
            get {
              // Rebuilds the text from scratch on every read. The manager's keywords come first,
              // in the order Keys lists them, then undocumented keys in the fixed list's order;
              // each pair goes to a fresh composer, whose output is returned.
              ConnectionStringComposer composer = new ConnectionStringComposer();
              foreach (string str1 in (IEnumerable) this.Keys)
              {
                // Keys are lowercased before the lookups, and TryGetValue also strips whitespace,
                // so a keyword such as "Auth Scheme" is looked up as "authscheme".
                string index = str1.ToLowerInvariant();
                object obj;
                // A key is emitted only when ShouldSerialize accepts it and TryGetValue finds it.
                // The indexer then reads the value again, and a null value reaches the composer as
                // a null string rather than being skipped.
                if (this.ShouldSerialize(index) && this.TryGetValue(index, out obj))
                {
                  // Non-null values are converted with the invariant culture, so numbers and
                  // booleans produce the same text under any current culture; for example, 5000
                  // becomes "5000" and true becomes "True".
                  string value = this[index] == null ? (string) null : Convert.ToString(this[index], (IFormatProvider) CultureInfo.InvariantCulture);
                  composer.g(index, value);
                }
              }
              // An undocumented key is appended only when a value was stored for it through the
              // indexer. Listed keys that have no stored value are left out of the output.
              foreach (string key in this.ProviderUndocumentedPropertyList)
              {
                string lower = key.ToLowerInvariant();
                if (this.UndocumentedProperties.ContainsKey(lower))
                  composer.g(lower, this.UndocumentedProperties[lower]);
              }
              string str2 = composer.g();
              return str2;
            }
            set {
              // Null or empty text skips tokenizing and platform detection, and the current
              // manager object stays in place instead of being replaced as below.
              if (String.IsNullOrEmpty(value)) {
                base.ConnectionString = value;
                return;
              }
              // The platform is read from the raw text before tokenizing. The manager is replaced
              // first, so anything the base assignment below routes back through this class's
              // overrides reaches the new manager.
              this._platPropertyManager = PlatformPropertyManager.h(ServiceNowConnectionStringBuilder.GetPlatform(value));
              ConnectionStringTokenizer tokenizer = new ConnectionStringTokenizer(value);
              ConnectionStringComposer composer = new ConnectionStringComposer();
              ConnectionStringPair pair;
              // The tokenizer yields pairs until it returns null. Both parts of each pair go to
              // the composer, and the base class parses the composed text, not the caller's
              // original string.
              while ((pair = tokenizer.x()) != null) {
                composer.g(pair.V, pair.H);
              }
              base.ConnectionString = composer.g();
            }
        }
        
        /// <summary>
        /// The setter passes any string on and does not compare it with the CandidateValue list
        /// itself. The getter returns what the manager holds, not the DefaultValue text.
        /// </summary>
        [Category("Authentication")]
        [DefaultValue("Auto")]
        [Description("The authorization scheme to be used when server authorization is to be performed.")]
        [DisplayName("Auth Scheme")]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("OKTA,Auto,ADFS,Basic,OneLogin,OAuth,PingFederate,OAuthPassword")]
        public string AuthScheme {
            get {
                string value = this.PropertyManagerInternal.k;
                return value;
            }
            // Order matters here. The manager is written first; SetValue then copies the value
            // into the base dictionary under "Auth Scheme" and into the user-input collection
            // under "authscheme". ContainsKey falls back to that base entry.
            set {
                PropertyManagerInternal.k = value;
                SetValue("Auth Scheme", value);
            }
        }

        /// <summary>
        /// SetValue stores a bool in the base dictionary through Convert.ToString, so true becomes
        /// "True", while the user-input collection receives the boxed bool itself.
        /// </summary>
        [Category("Caching")]
        [DefaultValue(false)]
        [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
        [DisplayName("Auto Cache")]
        [RefreshProperties(RefreshProperties.All)]
        public bool AutoCache {
            get {
                bool value = this.PropertyManagerInternal.b;
                return value;
            }
            set {
                PropertyManagerInternal.b = value;
                SetValue("Auto Cache", value);
            }
        }

        /// <summary>
        /// The empty Category puts this property in the grid's unnamed group. Ints reach the base
        /// dictionary as text, so 250 becomes "250"; negative values are not rejected here.
        /// </summary>
        [Category("")]
        [DefaultValue(0)]
        [Description("The maximum size of each batch operation to submit.")]
        [DisplayName("Batch Size")]
        [RefreshProperties(RefreshProperties.All)]
        public int BatchSize {
            get {
                int value = this.PropertyManagerInternal.e;
                return value;
            }
            set {
                PropertyManagerInternal.e = value;
                SetValue("Batch Size", value);
            }
        }

        /// <summary>
        /// The comma-separated list is kept as one unparsed string; "SchemaA,SchemaB" is stored and
        /// returned exactly as given.
        /// </summary>
        [Category("Schema")]
        [DefaultValue("")]
        [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
        [DisplayName("Browsable Schemas")]
        [RefreshProperties(RefreshProperties.All)]
        public string BrowsableSchemas {
            get {
                string value = this.PropertyManagerInternal.L;
                return value;
            }
            set {
                PropertyManagerInternal.L = value;
                SetValue("Browsable Schemas", value);
            }
        }

        /// <summary>
        /// The value is itself a connection string, but it is held as a single string; this class
        /// neither splits nor validates it.
        /// </summary>
        [Category("Caching")]
        [DefaultValue("")]
        [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
        [DisplayName("Cache Connection")]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheConnection {
            get {
                string value = this.PropertyManagerInternal.M;
                return value;
            }
            set {
                PropertyManagerInternal.M = value;
                SetValue("Cache Connection", value);
            }
        }

        /// <summary>
        /// The %APPDATA% in the DefaultValue is attribute text only, and nothing here expands it.
        /// The FolderSelector editor lets a property grid offer a folder picker.
        /// </summary>
        [Category("Caching")]
        [DefaultValue("%APPDATA%\\CData\\ServiceNow Data Provider")]
        [Description("Specifies the path to the cache when caching to a file.")]
        [DisplayName("Cache Location")]
        [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheLocation {
            get {
                string value = this.PropertyManagerInternal.H;
                return value;
            }
            set {
                PropertyManagerInternal.H = value;
                SetValue("Cache Location", value);
            }
        }

        /// <summary>
        /// As with the other bools, the base dictionary copy becomes "True" or "False" while the
        /// manager keeps the bool.
        /// </summary>
        [Category("Caching")]
        [DefaultValue(false)]
        [Description("This property determines whether or not to cache the table metadata to a file store.")]
        [DisplayName("Cache Metadata")]
        [RefreshProperties(RefreshProperties.All)]
        public bool CacheMetadata {
            get {
                bool value = this.PropertyManagerInternal.C;
                return value;
            }
            set {
                PropertyManagerInternal.C = value;
                SetValue("Cache Metadata", value);
            }
        }

        /// <summary>
        /// Only the name string is stored; this builder does not load or check the named provider.
        /// </summary>
        [Category("Caching")]
        [DefaultValue("")]
        [Description("The name of the provider to be used to cache data.")]
        [DisplayName("Cache Provider")]
        [RefreshProperties(RefreshProperties.All)]
        public string CacheProvider {
            get {
                string value = this.PropertyManagerInternal.g;
                return value;
            }
            set {
                PropertyManagerInternal.g = value;
                SetValue("Cache Provider", value);
            }
        }

        /// <summary>
        /// The int passes unchanged to the manager and as text to the base dictionary, so 600
        /// becomes "600"; zero and negative values are not filtered here.
        /// </summary>
        [Category("Caching")]
        [DefaultValue(600)]
        [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
        [DisplayName("Cache Tolerance")]
        [RefreshProperties(RefreshProperties.All)]
        public int CacheTolerance {
            get {
                int value = this.PropertyManagerInternal.kik;
                return value;
            }
            set {
                PropertyManagerInternal.kik = value;
                SetValue("Cache Tolerance", value);
            }
        }

        /// <summary>
        /// The localhost default exists only as attribute metadata; this class does not parse the
        /// value as a URI.
        /// </summary>
        [Category("OAuth")]
        [DefaultValue("http://localhost:33333")]
        [Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
        [DisplayName("Callback URL")]
        [RefreshProperties(RefreshProperties.All)]
        public string CallbackURL {
            get {
                string value = this.PropertyManagerInternal.S;
                return value;
            }
            set {
                PropertyManagerInternal.S = value;
                SetValue("Callback URL", value);
            }
        }

        /// <summary>
        /// The setter forwards the int without range checks, so 0, the attribute default, is stored
        /// like any other number.
        /// </summary>
        [Category("")]
        [DefaultValue(0)]
        [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
        [DisplayName("Connection Life Time")]
        [RefreshProperties(RefreshProperties.All)]
        public int ConnectionLifeTime {
            get {
                int value = this.PropertyManagerInternal.T;
                return value;
            }
            set {
                PropertyManagerInternal.T = value;
                SetValue("Connection Life Time", value);
            }
        }

        /// <summary>
        /// FileSelector gives the grid a file picker. The path, including any environment-variable
        /// text, is stored unexpanded.
        /// </summary>
        [Category("SSO")]
        [DefaultValue("%APPDATA%\\CData\\ServiceNow Data Provider\\CredentialsFile.txt")]
        [Description("The location of the settings file where MFA credentials are saved.")]
        [DisplayName("Credentials Location")]
        [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string CredentialsLocation {
            get {
                string value = this.PropertyManagerInternal.W;
                return value;
            }
            set {
                PropertyManagerInternal.W = value;
                SetValue("Credentials Location", value);
            }
        }

        /// <summary>
        /// Despite its boolean-like choices the type is string, so "TRUE", "true" and "ALL" are
        /// each stored exactly as typed. This setter does not consult the CandidateValue list.
        /// </summary>
        [Category("")]
        [DefaultValue("FALSE")]
        [Description("Based on this value, the provider retrieves the display value or the actual value from the database.")]
        [DisplayName("Display Value")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [CandidateValue("TRUE,FALSE,ALL")]
        public string DisplayValue {
            get {
                string value = this.PropertyManagerInternal.A;
                return value;
            }
            set {
                PropertyManagerInternal.A = value;
                SetValue("Display Value", value);
            }
        }

        /// <summary>
        /// The braces in the default are stored as literal characters; this class never formats the
        /// pattern.
        /// </summary>
        [Category("")]
        [DefaultValue("{0}_display_value")]
        [Description("Pattern for displaying column names when DisplayValue property is set to ALL.")]
        [DisplayName("Display Value Column Name")]
        [RefreshProperties(RefreshProperties.All)]
        public string DisplayValueColumnName {
            get {
                string value = this.PropertyManagerInternal.u;
                return value;
            }
            set {
                PropertyManagerInternal.u = value;
                SetValue("Display Value Column Name", value);
            }
        }

        /// <summary>
        /// Converted to "True" or "False" for the base dictionary. With DefaultValue(false), a
        /// property grid shows true as the changed value.
        /// </summary>
        [Category("")]
        [DefaultValue(false)]
        [Description("Controls whether available values for an element are retrieved and checked when executing INSERT or UPDATE statements.")]
        [DisplayName("Enforce Column Values")]
        [RefreshProperties(RefreshProperties.All)]
        public bool EnforceColumnValues {
            get {
                bool value = this.PropertyManagerInternal.f;
                return value;
            }
            set {
                PropertyManagerInternal.f = value;
                SetValue("Enforce Column Values", value);
            }
        }

        /// <summary>
        /// Uses the same write path as the other bools: the manager, then base dictionary text,
        /// then the user-input collection under "excludereferencelink".
        /// </summary>
        [Category("")]
        [DefaultValue(false)]
        [Description("Based on this value, the additional information provided for reference fields will be suppressed or not.")]
        [DisplayName("Exclude Reference Link")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ExcludeReferenceLink {
            get {
                bool value = this.PropertyManagerInternal.a;
                return value;
            }
            set {
                PropertyManagerInternal.a = value;
                SetValue("Exclude Reference Link", value);
            }
        }

        /// <summary>
        /// PasswordPropertyText only masks the value in a property grid. The setter still stores
        /// the plain string in the manager and in the base dictionary.
        /// </summary>
        [Category("Firewall")]
        [DefaultValue("")]
        [Description("A password used to authenticate to a proxy-based firewall.")]
        [DisplayName("Firewall Password")]
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallPassword {
            get {
                string value = this.PropertyManagerInternal.kil;
                return value;
            }
            set {
                PropertyManagerInternal.kil = value;
                SetValue("Firewall Password", value);
            }
        }

        /// <summary>
        /// The port is not range-checked here; 0 is the attribute default and is stored like any
        /// other value.
        /// </summary>
        [Category("Firewall")]
        [DefaultValue(0)]
        [Description("The TCP port for a proxy-based firewall.")]
        [DisplayName("Firewall Port")]
        [RefreshProperties(RefreshProperties.All)]
        public int FirewallPort {
            get {
                int value = this.PropertyManagerInternal.X;
                return value;
            }
            set {
                PropertyManagerInternal.X = value;
                SetValue("Firewall Port", value);
            }
        }

        /// <summary>
        /// The host name or address is stored as given, with no resolution or format check.
        /// </summary>
        [Category("Firewall")]
        [DefaultValue("")]
        [Description("The name or IP address of a proxy-based firewall.")]
        [DisplayName("Firewall Server")]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallServer {
            get {
                string value = this.PropertyManagerInternal.B;
                return value;
            }
            set {
                PropertyManagerInternal.B = value;
                SetValue("Firewall Server", value);
            }
        }

        /// <summary>
        /// A string with CandidateValue choices; the setter stores a value outside the list just as
        /// readily as "SOCKS5".
        /// </summary>
        [Category("Firewall")]
        [DefaultValue("NONE")]
        [Description("The protocol used by a proxy-based firewall.")]
        [DisplayName("Firewall Type")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
        public string FirewallType {
            get {
                string value = this.PropertyManagerInternal.V;
                return value;
            }
            set {
                PropertyManagerInternal.V = value;
                SetValue("Firewall Type", value);
            }
        }

        /// <summary>
        /// Written under the base key "Firewall User" and the user-input key "firewalluser", the
        /// two spellings that SetValue produces from one display name.
        /// </summary>
        [Category("Firewall")]
        [DefaultValue("")]
        [Description("The user name to use to authenticate with a proxy-based firewall.")]
        [DisplayName("Firewall User")]
        [RefreshProperties(RefreshProperties.All)]
        public string FirewallUser {
            get {
                string value = this.PropertyManagerInternal.E;
                return value;
            }
            set {
                PropertyManagerInternal.E = value;
                SetValue("Firewall User", value);
            }
        }

        /// <summary>
        /// The choices OnStart and OnUse are metadata only; the getter returns the manager's string
        /// in whatever casing it holds.
        /// </summary>
        [Category("")]
        [DefaultValue("OnStart")]
        [Description("Indicates the user preference as to when and how the provider should get the columns metadata.")]
        [DisplayName("Get Columns Metadata")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [CandidateValue("OnStart,OnUse")]
        public string GetColumnsMetadata {
            get {
                string value = this.PropertyManagerInternal.D;
                return value;
            }
            set {
                PropertyManagerInternal.D = value;
                SetValue("Get Columns Metadata", value);
            }
        }

        /// <summary>
        /// Uses the same bool path: the manager keeps the bool, and the base dictionary gets "True"
        /// or "False".
        /// </summary>
        [Category("Schema")]
        [DefaultValue(false)]
        [Description("Controls whether to expose the Database Views or not.")]
        [DisplayName("Include Database Views")]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeDatabaseViews {
            get {
                bool value = this.PropertyManagerInternal.R;
                return value;
            }
            set {
                PropertyManagerInternal.R = value;
                SetValue("Include Database Views", value);
            }
        }

        /// <summary>
        /// With DefaultValue(true), a property grid treats false as the changed state for this
        /// flag.
        /// </summary>
        [Category("Schema")]
        [DefaultValue(true)]
        [Description("Controls whether to expose the system tables or not.")]
        [DisplayName("Include System Tables")]
        [RefreshProperties(RefreshProperties.All)]
        public bool IncludeSystemTables {
            get {
                bool value = this.PropertyManagerInternal.J;
                return value;
            }
            set {
                PropertyManagerInternal.J = value;
                SetValue("Include System Tables", value);
            }
        }

        /// <summary>
        /// The OFF, GETANDREFRESH and REFRESH choices are not enforced by this setter; any string
        /// is stored.
        /// </summary>
        [Category("OAuth")]
        [DefaultValue("OFF")]
        [Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
        [DisplayName("Initiate OAuth")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
        public string InitiateOAuth {
            get {
                string value = this.PropertyManagerInternal.O;
                return value;
            }
            set {
                PropertyManagerInternal.O = value;
                SetValue("Initiate OAuth", value);
            }
        }

        /// <summary>
        /// The default path is literal attribute text; this setter neither expands %APPDATA% nor
        /// creates the directory.
        /// </summary>
        [Category("Schema")]
        [DefaultValue("%APPDATA%\\CData\\ServiceNow Data Provider\\Schema")]
        [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
        [DisplayName("Location")]
        [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string Location {
            get {
                string value = this.PropertyManagerInternal.kim;
                return value;
            }
            set {
                PropertyManagerInternal.kim = value;
                SetValue("Location", value);
            }
        }

        /// <summary>
        /// The path string is stored as given; this class opens no file.
        /// </summary>
        [Category("Logging")]
        [DefaultValue("")]
        [Description("A filepath which designates the name and location of the log file.")]
        [DisplayName("Logfile")]
        [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string Logfile {
            get {
                string value = this.PropertyManagerInternal.kin;
                return value;
            }
            set {
                PropertyManagerInternal.kin = value;
                SetValue("Logfile", value);
            }
        }

        /// <summary>
        /// Kept as a single string with no parsing into module names.
        /// </summary>
        [Category("Logging")]
        [DefaultValue("")]
        [Description("Core modules to be included in the log file.")]
        [DisplayName("Log Modules")]
        [RefreshProperties(RefreshProperties.All)]
        public string LogModules {
            get {
                string value = this.PropertyManagerInternal.q;
                return value;
            }
            set {
                PropertyManagerInternal.q = value;
                SetValue("Log Modules", value);
            }
        }

        /// <summary>
        /// The attribute default is -1; the setter stores any int, including other negative values.
        /// </summary>
        [Category("Logging")]
        [DefaultValue(-1)]
        [Description("A string specifying the maximum file count of log files.")]
        [DisplayName("Max Log File Count")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaxLogFileCount {
            get {
                int value = this.PropertyManagerInternal.v;
                return value;
            }
            set {
                PropertyManagerInternal.v = value;
                SetValue("Max Log File Count", value);
            }
        }

        /// <summary>
        /// Held as text such as "100MB"; this class does no size parsing.
        /// </summary>
        [Category("Logging")]
        [DefaultValue("100MB")]
        [Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
        [DisplayName("Max Log File Size")]
        [RefreshProperties(RefreshProperties.All)]
        public string MaxLogFileSize {
            get {
                string value = this.PropertyManagerInternal.n;
                return value;
            }
            set {
                PropertyManagerInternal.n = value;
                SetValue("Max Log File Size", value);
            }
        }

        /// <summary>
        /// The attribute default is -1, and any int is forwarded unchanged.
        /// </summary>
        [Category("")]
        [DefaultValue(-1)]
        [Description("Limits the number of rows returned when no aggregation or GROUP BY is used in the query. This takes precedence over LIMIT clauses.")]
        [DisplayName("Max Rows")]
        [RefreshProperties(RefreshProperties.All)]
        public int MaxRows {
            get {
                int value = this.PropertyManagerInternal.kio;
                return value;
            }
            set {
                PropertyManagerInternal.kio = value;
                SetValue("Max Rows", value);
            }
        }

        /// <summary>
        /// The token string is stored unchanged in the manager and in the base dictionary under
        /// "OAuth Access Token".
        /// </summary>
        [MyBrowsable]
        [Category("OAuth")]
        [DefaultValue("")]
        [Description("The access token for connecting using OAuth.")]
        [DisplayName("OAuth Access Token")]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthAccessToken {
            get {
                string value = this.PropertyManagerInternal.Y;
                return value;
            }
            set {
                PropertyManagerInternal.Y = value;
                SetValue("OAuth Access Token", value);
            }
        }

        /// <summary>
        /// Stored as given; the base dictionary key is "OAuth Client Id" and the user-input key is
        /// "oauthclientid".
        /// </summary>
        [MyBrowsable]
        [Category("OAuth")]
        [DefaultValue("")]
        [Description("The client Id assigned when you register your application with an OAuth authorization server.")]
        [DisplayName("OAuth Client Id")]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthClientId {
            get {
                string value = this.PropertyManagerInternal.kip;
                return value;
            }
            set {
                PropertyManagerInternal.kip = value;
                SetValue("OAuth Client Id", value);
            }
        }

        /// <summary>
        /// Written like the other strings: the manager first, then SetValue.
        /// </summary>
        [MyBrowsable]
        [Category("OAuth")]
        [DefaultValue("")]
        [Description("The client secret assigned when you register your application with an OAuth authorization server.")]
        [DisplayName("OAuth Client Secret")]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthClientSecret {
            get {
                string value = this.PropertyManagerInternal.kiq;
                return value;
            }
            set {
                PropertyManagerInternal.kiq = value;
                SetValue("OAuth Client Secret", value);
            }
        }

        /// <summary>
        /// Typed as string although it carries seconds, so "3600" is stored as text and not parsed
        /// here.
        /// </summary>
        [Category("OAuth")]
        [DefaultValue("")]
        [Description("The lifetime in seconds of the OAuth AccessToken.")]
        [DisplayName("OAuth Expires In")]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthExpiresIn {
            get {
                string value = this.PropertyManagerInternal.p;
                return value;
            }
            set {
                PropertyManagerInternal.p = value;
                SetValue("OAuth Expires In", value);
            }
        }

        /// <summary>
        /// The CODE and PASSWORD choices are metadata; this setter stores whatever string it is
        /// given.
        /// </summary>
        [Category("OAuth")]
        [DefaultValue("CODE")]
        [Description("The grant type for the OAuth flow.")]
        [DisplayName("OAuth Grant Type")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [CandidateValue("CODE,PASSWORD")]
        public string OAuthGrantType {
            get {
                string value = this.PropertyManagerInternal.I;
                return value;
            }
            set {
                PropertyManagerInternal.I = value;
                SetValue("OAuth Grant Type", value);
            }
        }

        /// <summary>
        /// The refresh token string is stored unchanged, with no pairing check against
        /// OAuthAccessToken in this class.
        /// </summary>
        [Category("OAuth")]
        [DefaultValue("")]
        [Description("The OAuth refresh token for the corresponding OAuth access token.")]
        [DisplayName("OAuth Refresh Token")]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthRefreshToken {
            get {
                string value = this.PropertyManagerInternal.t;
                return value;
            }
            set {
                PropertyManagerInternal.t = value;
                SetValue("OAuth Refresh Token", value);
            }
        }

        [Category("OAuth")]
        [DefaultValue("%APPDATA%\\CData\\ServiceNow Data Provider\\OAuthSettings.txt")]
        [Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH . Alternatively, you can hold this location in memory by specifying a value starting with 'memory://'.")]
        [DisplayName("OAuth Settings Location")]
        [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthSettingsLocation {
            get {
                string value = this.PropertyManagerInternal.Z;
                return value;
            }
            set {
                PropertyManagerInternal.Z = value;
                SetValue("OAuth Settings Location", value);
            }
        }

        /// <summary>
        /// Kept as a string, so the millisecond count is never converted to a number or a time
        /// value here.
        /// </summary>
        [Category("OAuth")]
        [DefaultValue("")]
        [Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
        [DisplayName("OAuth Token Timestamp")]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthTokenTimestamp {
            get {
                string value = this.PropertyManagerInternal.Lk;
                return value;
            }
            set {
                PropertyManagerInternal.Lk = value;
                SetValue("OAuth Token Timestamp", value);
            }
        }

        /// <summary>
        /// The verifier string passes through unchanged to the manager and to the base dictionary.
        /// </summary>
        [Category("OAuth")]
        [DefaultValue("")]
        [Description("The verifier code returned from the OAuth authorization URL.")]
        [DisplayName("OAuth Verifier")]
        [RefreshProperties(RefreshProperties.All)]
        public string OAuthVerifier {
            get {
                string value = this.PropertyManagerInternal.LL;
                return value;
            }
            set {
                PropertyManagerInternal.LL = value;
                SetValue("OAuth Verifier", value);
            }
        }

        /// <summary>
        /// The flag is only stored here; this class does not read it to change its own behaviour.
        /// </summary>
        [Category("Caching")]
        [DefaultValue(false)]
        [Description("Use offline mode to get the data from the cache instead of the live source.")]
        [DisplayName("Offline")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Offline {
            get {
                bool value = this.PropertyManagerInternal.kir;
                return value;
            }
            set {
                PropertyManagerInternal.kir = value;
                SetValue("Offline", value);
            }
        }

        /// <summary>
        /// A single string; this setter does not split its contents into separate keys.
        /// </summary>
        [Category("")]
        [DefaultValue("")]
        [Description("These hidden properties are used only in specific use cases.")]
        [DisplayName("Other")]
        [RefreshProperties(RefreshProperties.All)]
        public string Other {
            get {
                string value = this.PropertyManagerInternal.LM;
                return value;
            }
            set {
                PropertyManagerInternal.LM = value;
                SetValue("Other", value);
            }
        }

        /// <summary>
        /// The attribute default is 5000; the setter accepts any int, including 0 and negative
        /// values.
        /// </summary>
        [Category("")]
        [DefaultValue(5000)]
        [Description("The maximum number of results to return per page from ServiceNow.")]
        [DisplayName("Pagesize")]
        [RefreshProperties(RefreshProperties.All)]
        public int Pagesize {
            get {
                int value = this.PropertyManagerInternal.kis;
                return value;
            }
            set {
                PropertyManagerInternal.kis = value;
                SetValue("Pagesize", value);
            }
        }

        /// <summary>
        /// PasswordPropertyText masks the value only in a property grid; the plain string still
        /// reaches both the manager and the base dictionary.
        /// </summary>
        [Category("Authentication")]
        [DefaultValue("")]
        [Description("The password used to authenticate the user.")]
        [DisplayName("Password")]
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.All)]
        public string Password {
            get {
                string value = this.PropertyManagerInternal.LH;
                return value;
            }
            set {
                PropertyManagerInternal.LH = value;
                SetValue("Password", value);
            }
        }

        /// <summary>
        /// The int is forwarded without checks; 60 is only the attribute default.
        /// </summary>
        [Category("")]
        [DefaultValue(60)]
        [Description("The allowed idle time for a connection before it is closed.")]
        [DisplayName("Pool Idle Timeout")]
        [RefreshProperties(RefreshProperties.All)]
        public int PoolIdleTimeout {
            get {
                int value = this.PropertyManagerInternal.U;
                return value;
            }
            set {
                PropertyManagerInternal.U = value;
                SetValue("Pool Idle Timeout", value);
            }
        }

        /// <summary>
        /// Each pool setting is stored independently; nothing in this class compares PoolMaxSize
        /// with PoolMinSize.
        /// </summary>
        [Category("")]
        [DefaultValue(100)]
        [Description("The maximum connections in the pool.")]
        [DisplayName("Pool Max Size")]
        [RefreshProperties(RefreshProperties.All)]
        public int PoolMaxSize {
            get {
                int value = this.PropertyManagerInternal.w;
                return value;
            }
            set {
                PropertyManagerInternal.w = value;
                SetValue("Pool Max Size", value);
            }
        }

        /// <summary>
        /// The attribute default is 1, and any int is stored as given.
        /// </summary>
        [Category("")]
        [DefaultValue(1)]
        [Description("The minimum number of connections in the pool.")]
        [DisplayName("Pool Min Size")]
        [RefreshProperties(RefreshProperties.All)]
        public int PoolMinSize {
            get {
                int value = this.PropertyManagerInternal.kit;
                return value;
            }
            set {
                PropertyManagerInternal.kit = value;
                SetValue("Pool Min Size", value);
            }
        }

        /// <summary>
        /// Forwarded like the other pool settings, with no range check here.
        /// </summary>
        [Category("")]
        [DefaultValue(60)]
        [Description("The max seconds to wait for an available connection.")]
        [DisplayName("Pool Wait Time")]
        [RefreshProperties(RefreshProperties.All)]
        public int PoolWaitTime {
            get {
                int value = this.PropertyManagerInternal.N;
                return value;
            }
            set {
                PropertyManagerInternal.N = value;
                SetValue("Pool Wait Time", value);
            }
        }

        /// <summary>
        /// Any string is stored; the CandidateValue list is not consulted by this setter.
        /// </summary>
        [Category("Proxy")]
        [DefaultValue("BASIC")]
        [Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
        [DisplayName("Proxy Auth Scheme")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
        public string ProxyAuthScheme {
            get {
                string value = this.PropertyManagerInternal.Lg;
                return value;
            }
            set {
                PropertyManagerInternal.Lg = value;
                SetValue("Proxy Auth Scheme", value);
            }
        }

        /// <summary>
        /// With DefaultValue(true), a property grid shows false as the changed value; the base
        /// dictionary gets "True" or "False".
        /// </summary>
        [Category("Proxy")]
        [DefaultValue(true)]
        [Description("This indicates whether to use the system proxy settings or not.")]
        [DisplayName("Proxy Auto Detect")]
        [RefreshProperties(RefreshProperties.All)]
        public bool ProxyAutoDetect {
            get {
                bool value = this.PropertyManagerInternal.i;
                return value;
            }
            set {
                PropertyManagerInternal.i = value;
                SetValue("Proxy Auto Detect", value);
            }
        }

        /// <summary>
        /// The semicolon-separated list is kept as one string; this setter does not split it at
        /// semicolons.
        /// </summary>
        [Category("Proxy")]
        [DefaultValue("")]
        [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
        [DisplayName("Proxy Exceptions")]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyExceptions {
            get {
                string value = this.PropertyManagerInternal.LS;
                return value;
            }
            set {
                PropertyManagerInternal.LS = value;
                SetValue("Proxy Exceptions", value);
            }
        }

        /// <summary>
        /// Masked only in property grids, while the manager and base dictionary receive the plain
        /// string.
        /// </summary>
        [Category("Proxy")]
        [DefaultValue("")]
        [Description("A password to be used to authenticate to the ProxyServer proxy.")]
        [DisplayName("Proxy Password")]
        [PasswordPropertyText(true)]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyPassword {
            get {
                string value = this.PropertyManagerInternal.LW;
                return value;
            }
            set {
                PropertyManagerInternal.LW = value;
                SetValue("Proxy Password", value);
            }
        }

        /// <summary>
        /// The attribute default is 80; the setter does not restrict the value to a valid port
        /// range.
        /// </summary>
        [Category("Proxy")]
        [DefaultValue(80)]
        [Description("The TCP port the ProxyServer proxy is running on.")]
        [DisplayName("Proxy Port")]
        [RefreshProperties(RefreshProperties.All)]
        public int ProxyPort {
            get {
                int value = this.PropertyManagerInternal.kiu;
                return value;
            }
            set {
                PropertyManagerInternal.kiu = value;
                SetValue("Proxy Port", value);
            }
        }

        /// <summary>
        /// The host name or address is stored as given.
        /// </summary>
        [Category("Proxy")]
        [DefaultValue("")]
        [Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
        [DisplayName("Proxy Server")]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyServer {
            get {
                string value = this.PropertyManagerInternal.LA;
                return value;
            }
            set {
                PropertyManagerInternal.LA = value;
                SetValue("Proxy Server", value);
            }
        }

        /// <summary>
        /// Values outside AUTO, ALWAYS, NEVER and TUNNEL are not rejected here.
        /// </summary>
        [Category("Proxy")]
        [DefaultValue("AUTO")]
        [Description("The SSL type to use when connecting to the ProxyServer proxy.")]
        [DisplayName("Proxy SSL Type")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
        public string ProxySSLType {
            get {
                string value = this.PropertyManagerInternal.Lu;
                return value;
            }
            set {
                PropertyManagerInternal.Lu = value;
                SetValue("Proxy SSL Type", value);
            }
        }

        /// <summary>
        /// Written under the base key "Proxy User" and the user-input key "proxyuser".
        /// </summary>
        [Category("Proxy")]
        [DefaultValue("")]
        [Description("A user name to be used to authenticate to the ProxyServer proxy.")]
        [DisplayName("Proxy User")]
        [RefreshProperties(RefreshProperties.All)]
        public string ProxyUser {
            get {
                string value = this.PropertyManagerInternal.Lf;
                return value;
            }
            set {
                PropertyManagerInternal.Lf = value;
                SetValue("Proxy User", value);
            }
        }

        /// <summary>
        /// The string is stored as given, with no parsing into column names.
        /// </summary>
        [Category("")]
        [DefaultValue("")]
        [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
        [DisplayName("Pseudo Columns")]
        [RefreshProperties(RefreshProperties.All)]
        public string PseudoColumns {
            get {
                string value = this.PropertyManagerInternal.LB;
                return value;
            }
            set {
                PropertyManagerInternal.LB = value;
                SetValue("Pseudo Columns", value);
            }
        }

        /// <summary>
        /// Despite the name, this is an ordinary writable builder property; the flag is only stored
        /// here.
        /// </summary>
        [Category("")]
        [DefaultValue(false)]
        [Description("You can use this property to enforce read-only access to ServiceNow from the provider.")]
        [DisplayName("Readonly")]
        [RefreshProperties(RefreshProperties.All)]
        public bool Readonly {
            get {
                bool value = this.PropertyManagerInternal.kiv;
                return value;
            }
            set {
                PropertyManagerInternal.kiv = value;
                SetValue("Readonly", value);
            }
        }

        /// <summary>
        /// The key string is stored unchanged through the same manager-then-SetValue path.
        /// </summary>
        [Category("")]
        [DefaultValue("")]
        [Description("The runtime key used for licensing.")]
        [DisplayName("RTK")]
        [RefreshProperties(RefreshProperties.All)]
        public string RTK {
            get {
                string value = this.PropertyManagerInternal.LV;
                return value;
            }
            set {
                PropertyManagerInternal.LV = value;
                SetValue("RTK", value);
            }
        }

        /// <summary>
        /// The five choices are metadata only; any string is stored.
        /// </summary>
        [Category("")]
        [DefaultValue("NONE")]
        [Description("Controls whether column and table descriptions are returned via the sys_documentation and sys_db_object API endpoints.")]
        [DisplayName("Show Descriptions")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ServiceNowConnectionStringBuilderConverter))]
        [CandidateValue("NONE,TableLabels,ColumnLabels,TableAndColumnLabels,ColumnComments")]
        public string ShowDescriptions {
            get {
                string value = this.PropertyManagerInternal.LE;
                return value;
            }
            set {
                PropertyManagerInternal.LE = value;
                SetValue("Show Descriptions", value);
            }
        }

        /// <summary>
        /// MultilineStringEditor lets a property grid edit text with line breaks; the text is
        /// stored as one unmodified string.
        /// </summary>
        [Category("SSL")]
        [DefaultValue("")]
        [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
        [DisplayName("SSL Server Cert")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string SSLServerCert {
            get {
                string value = this.PropertyManagerInternal.LD;
                return value;
            }
            set {
                PropertyManagerInternal.LD = value;
                SetValue("SSL Server Cert", value);
            }
        }

        /// <summary>
        /// The URL text is stored without parsing.
        /// </summary>
        [Category("SSO")]
        [DefaultValue("")]
        [Description("The identity provider's login URL.")]
        [DisplayName("SSO Login URL")]
        [RefreshProperties(RefreshProperties.All)]
        public string SSOLoginURL {
            get {
                string value = this.PropertyManagerInternal.LO;
                return value;
            }
            set {
                PropertyManagerInternal.LO = value;
                SetValue("SSO Login URL", value);
            }
        }

        /// <summary>
        /// The semicolon-separated list stays a single value; this setter does not split it.
        /// </summary>
        [Category("SSO")]
        [DefaultValue("")]
        [Description("Additional properties required to connect to the identity provider in a semicolon-separated list.")]
        [DisplayName("SSO Properties")]
        [RefreshProperties(RefreshProperties.All)]
        public string SSOProperties {
            get {
                string value = this.PropertyManagerInternal.LR;
                return value;
            }
            set {
                PropertyManagerInternal.LR = value;
                SetValue("SSO Properties", value);
            }
        }

        /// <summary>
        /// The comma-separated list is stored unparsed, so "TableA,TableB" comes back unchanged.
        /// </summary>
        [Category("Schema")]
        [DefaultValue("")]
        [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
        [DisplayName("Tables")]
        [RefreshProperties(RefreshProperties.All)]
        public string Tables {
            get {
                string value = this.PropertyManagerInternal.LX;
                return value;
            }
            set {
                PropertyManagerInternal.LX = value;
                SetValue("Tables", value);
            }
        }

        /// <summary>
        /// The attribute default is 60; zero and negative values are forwarded unchanged.
        /// </summary>
        [Category("")]
        [DefaultValue(60)]
        [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
        [DisplayName("Timeout")]
        [RefreshProperties(RefreshProperties.All)]
        public int Timeout {
            get {
                int value = this.PropertyManagerInternal.kiw;
                return value;
            }
            set {
                PropertyManagerInternal.kiw = value;
                SetValue("Timeout", value);
            }
        }

        /// <summary>
        /// The URL text is stored as given, without validation here.
        /// </summary>
        [MyBrowsable]
        [Category("Authentication")]
        [DefaultValue("")]
        [Description("The base URL of your ServiceNow instance.")]
        [DisplayName("URL")]
        [RefreshProperties(RefreshProperties.All)]
        public string URL {
            get {
                string value = this.PropertyManagerInternal.Lq;
                return value;
            }
            set {
                PropertyManagerInternal.Lq = value;
                SetValue("URL", value);
            }
        }

        /// <summary>
        /// The flag is only stored by this builder; the base dictionary gets "True" or "False".
        /// </summary>
        [Category("")]
        [DefaultValue(false)]
        [Description("This property enables connection pooling.")]
        [DisplayName("Use Connection Pooling")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseConnectionPooling {
            get {
                bool value = this.PropertyManagerInternal.d;
                return value;
            }
            set {
                PropertyManagerInternal.d = value;
                SetValue("Use Connection Pooling", value);
            }
        }

        /// <summary>
        /// Uses the same bool path as the others, under the user-input key "usedisplaytablenames".
        /// </summary>
        [Category("")]
        [DefaultValue(false)]
        [Description("Boolean determining if the display names for the table should be used instead of the API names.")]
        [DisplayName("Use Display Table Names")]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseDisplayTableNames {
            get {
                bool value = this.PropertyManagerInternal.kix;
                return value;
            }
            set {
                PropertyManagerInternal.kix = value;
                SetValue("Use Display Table Names", value);
            }
        }

        /// <summary>
        /// The user name is stored unchanged through the manager-then-SetValue path.
        /// </summary>
        [Category("Authentication")]
        [DefaultValue("")]
        [Description("The ServiceNow user account used to authenticate.")]
        [DisplayName("User")]
        [RefreshProperties(RefreshProperties.All)]
        public string User {
            get {
                string value = this.PropertyManagerInternal.Ln;
                return value;
            }
            set {
                PropertyManagerInternal.Ln = value;
                SetValue("User", value);
            }
        }

        /// <summary>
        /// The file path is stored as text; this class does not open the file.
        /// </summary>
        [Category("")]
        [DefaultValue("")]
        [Description("A filepath pointing to the JSON configuration file containing your custom views.")]
        [DisplayName("User Defined Views")]
        [RefreshProperties(RefreshProperties.All)]
        public string UserDefinedViews {
            get {
                string value = this.PropertyManagerInternal.LY;
                return value;
            }
            set {
                PropertyManagerInternal.LY = value;
                SetValue("User Defined Views", value);
            }
        }

        /// <summary>
        /// The type is string with default "1", so a level such as "3" is stored as text and not
        /// parsed.
        /// </summary>
        [Category("Logging")]
        [DefaultValue("1")]
        [Description("The verbosity level that determines the amount of detail included in the log file.")]
        [DisplayName("Verbosity")]
        [RefreshProperties(RefreshProperties.All)]
        public string Verbosity {
            get {
                string value = this.PropertyManagerInternal.LJ;
                return value;
            }
            set {
                PropertyManagerInternal.LJ = value;
                SetValue("Verbosity", value);
            }
        }

        /// <summary>
        /// The comma-separated list is kept as one string.
        /// </summary>
        [Category("Schema")]
        [DefaultValue("")]
        [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
        [DisplayName("Views")]
        [RefreshProperties(RefreshProperties.All)]
        public string Views {
            get {
                string value = this.PropertyManagerInternal.LC;
                return value;
            }
            set {
                PropertyManagerInternal.LC = value;
                SetValue("Views", value);
            }
        }
        
        /// <summary>
        /// Keys are normalized by TryGetValue and TrySetValue, so "Auth Scheme", "authscheme" and
        /// "AUTH SCHEME" all address the same setting. An unknown key throws ArgumentException in
        /// both directions instead of returning null.
        /// </summary>
        public override object this[string key] {
          get {
            object obj = (object) null;
            if (this.TryGetValue(key, out obj))
              return obj;
            else
              throw this.InvalidKeyword(key);
          }
          set {
            // A false result covers both unknown keys and names that the KeywordValidator check
            // rejects; both surface as the same "Keyword not supported" exception.
            if (!this.TrySetValue(key, value))
              throw this.InvalidKeyword(key);
          }
        }

        
        /// <summary>
        /// Resets the stores: the base dictionary, the manager through its own reset call, and the
        /// two lazily created collections, which the next access recreates empty. The cached
        /// keyword list and the manager instance itself are kept.
        /// </summary>
        public override void Clear() {
            base.Clear();
            this.PropertyManagerInternal.WAq();
            this._undocumentedProperties = (Dictionary<string, string>) null;
            this._userInputProperties = (UserInputCollection) null;
        }
        
        /// <summary>
        /// On first access the manager's list is copied to an array and wrapped read-only. Later
        /// calls return that same collection, even after a new manager has replaced the old one.
        /// </summary>
        public override ICollection Keys {
            get {
                if (this._validKeyWords == null)
                {
                  List<string> stringList = this.PropertyManagerInternal.WAH();
                  this._validKeyWords = new ReadOnlyCollection<string>((IList<string>) stringList.ToArray());
                }
                ReadOnlyCollection<string> validKeyWords = this._validKeyWords;
                return (ICollection) validKeyWords;
            }
        }

        
        /// <summary>
        /// Returns true only when both the base dictionary and the property manager remove the key.
        /// The manager is asked even when the base has no such entry.
        /// </summary>
        public override bool Remove(string key) {
            if (base.Remove(key) & this.PropertyManagerInternal.WsC(key))
              return true;
            else
              return false;
        }

        
        /// <summary>
        /// The keyword is passed on as given, without the whitespace stripping and lowercasing that
        /// TryGetValue applies. When the manager does not recognize it, the base dictionary
        /// decides, and its keys are the names passed to SetValue. Undocumented keys are not
        /// checked here.
        /// </summary>
        public override bool ContainsKey(string keyword) {
            if (this.PropertyManagerInternal.Wsd(keyword))
              return true;
            else
              return base.ContainsKey(keyword);
        }

        /// <summary>
        /// Returns the value of a CDataApp setting, or "ado" when none is found. The match is
        /// case-sensitive, and only the first occurrence is examined. It counts only when another
        /// character follows it and that character is one of the two the check allows, so a keyword
        /// at the very end of the text yields "ado".
        /// </summary>
        private static string GetPlatform(string connString)
        {
          string str1 = "ado";
          int startIndex = connString.IndexOf("CDataApp");
          int length = "CDataApp".Length;
          if (startIndex > -1 && startIndex + length < connString.Length && ((int) connString[startIndex + length] == 32 || (int) connString[startIndex + length] == 61))
          {
            // Takes the text from the keyword up to the next ';', or to the end when there is
            // none.
            int num = connString.IndexOf(';', startIndex);
            string str2 = string.Empty;
            if (num > -1)
              str2 = connString.Substring(startIndex, num - startIndex);
            else
              str2 = connString.Substring(startIndex);
            // Returns everything after the slice's first '='. From "CDataApp=odbc" the result is
            // "odbc"; from "CDataApp= odbc" it is " odbc", because nothing is trimmed. A '=' that
            // ends the slice, as in "CDataApp=", leaves "ado" in place.
            int index = str2.IndexOf('=');
            if (index > -1 && index + 1 < str2.Length)
              str1 = str2.Substring(index + 1);
          }
          return str1;
        }

        /// <summary>
        /// Returns rather than throws, so callers can write throw this.InvalidKeyword(key) in both
        /// indexer accessors.
        /// </summary>
        private Exception InvalidKeyword(string keyword)
        {
          return (Exception) new ArgumentException(MessageFormatter.r("Keyword not supported: '{0}'", (object) keyword));
        }

        /// <summary>
        /// The write path shared by every typed setter and by TrySetValue. The base dictionary gets
        /// Convert.ToString text under the current culture, or null for a null value. The
        /// user-input collection is keyed by the name with all whitespace removed and lowercased,
        /// so "Max Log File Size" becomes "maxlogfilesize", and it receives the original object.
        /// </summary>
        private void SetValue(string key, object value)
        {
          base[key] = value == null ? (object) null : Convert.ToString(value);
          string lowerInvariant = ServiceNowConnectionStringBuilder.regex.Replace(key, string.Empty).ToLowerInvariant();
          this.UserInputProperties.w((object) lowerInvariant, value);
        }

        /// <summary>
        /// Matches any run of whitespace, so replacing matches with an empty string removes every
        /// space, tab and line break from a key. One instance is shared by all builders.
        /// </summary>
        private static Regex regex = new Regex("\\s+");
        
        /// <summary>
        /// Lookup order is the manager first, then the fixed undocumented list, then the
        /// "_persist_" prefix. A listed undocumented key returns true with a null value even when
        /// nothing is stored for it, so the indexer does not throw for it.
        /// </summary>
        public override bool TryGetValue(string key, out object value) {
            // The caller's key is replaced by its normalized form, so "Cache Tolerance" becomes
            // "cachetolerance", and both the manager and the undocumented list are matched against
            // that form. Because of the lowercasing, "_PERSIST_x" also takes the prefix branch
            // below.
            key = ServiceNowConnectionStringBuilder.regex.Replace(key, string.Empty).ToLowerInvariant();
            value = (object) null;
            if (this.PropertyManagerInternal.XC(key, out value))
              return true;
            if (this.ProviderUndocumentedPropertyList.Contains(key))
            {
              value = !this.UndocumentedProperties.ContainsKey(key) ? (object) null : (object) this.UndocumentedProperties[key];
              return true;
            }
            // Reading a "_persist_" key returns its stored value, or null when none is stored.
            if (key.StartsWith("_persist_"))
            {
              if (this.UndocumentedProperties.ContainsKey(key))
                value = (object) this.UndocumentedProperties[key];
              return true;
            }
            else
              return false;
        }

        /// <summary>
        /// Created on first access, so this getter does not return null; Clear sets the backing
        /// field back to null rather than emptying the dictionary.
        /// </summary>
        internal Dictionary<string, string> UndocumentedProperties
        {
          get
          {
            if (this._undocumentedProperties == null)
              this._undocumentedProperties = new Dictionary<string, string>();
            Dictionary<string, string> undocumentedProperties = this._undocumentedProperties;
            return undocumentedProperties;
          }
        }

        /// <summary>
        /// Created on first access and replaced by a fresh collection after Clear, so earlier user
        /// input is not kept across a Clear.
        /// </summary>
        internal UserInputCollection UserInputProperties
        {
          get
          {
            if (this._userInputProperties == null)
              this._userInputProperties = new UserInputCollection();
            UserInputCollection userInputProperties = this._userInputProperties;
            return userInputProperties;
          }
        }
        
        /// <summary>
        /// Returns a new, mutable list on every call. All 136 names are lowercase with no
        /// whitespace, matching the normalized keys that TryGetValue and TrySetValue compare with
        /// List.Contains, which is case-sensitive.
        /// </summary>
        private static List<string> GetDefaultUndocumentedPropertyList() {
            return new List<string>((IEnumerable<string>) new string[136] {
              "allowloadlocalinfile",
              "allowlocalinfile",
              "allownormalizebitasbool",
              "allowreadonlycolumnsinupdate",
              "appendzerosuffixtodecimal",
              "booleanasbit",
              "booleancolumnsize",
              "cachecommandtimeout",
              "cachedbhaspoolingenabled",
              "cacheoptions",
              "cacheschema",
              "cachestatusconnection",
              "cachestatusprovider",
              "cachetransactionsize",
              "charset",
              "checkpromptmode",
              "class",
              "clientculture",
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
              "defaultbinarysize",
              "defaultcolumnsize",
              "defaultdecimalprecision",
              "defaultdecimalscale",
              "defaultlongvarcharcolumnsize",
              "defaulttimestampscale",
              "disabletelemetry",
              "driver",
              "driverconfigonly",
              "emptydatevalue",
              "enabledscripttypes",
              "enableexecspschemaonlyquery",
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
              "includesynonyms",
              "instance",
              "invariantdecimalstring",
              "jar",
              "javatruststorepassword",
              "javatruststorepath",
              "javatruststoreprovider",
              "javatruststoretype",
              "jdbcdriverclassname",
              "jdbcurl",
              "logprefix",
              "maxbinarysize",
              "maxkeycolumnsize",
              "maxprecision",
              "maxthreads",
              "metadatabidiformatstr",
              "minimumdatetime",
              "minimumdecimalprecision",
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
              "preferredtimeformats",
              "preloaddatalocation",
              "prompt",
              "providerpermissions",
              "pwd",
              "query",
              "querycache",
              "queryparameter",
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
              "scope",
              "selectmethod",
              "setbigstringtryclob",
              "sqldbmsname",
              "sslcert",
              "ssopassword",
              "ssoprovider",
              "ssouser",
              "supportaccesslinkedmode",
              "supportenhancedsql",
              "supportnativedatatype",
              "supportscatalogsintabledefinitions",
              "supportsschemasintabledefinitions",
              "tablelist",
              "testpooledconnection",
              "throwskeynotfound",
              "timestringformat",
              "transactionasbatch",
              "uid",
              "usecacheinaccesslinkedmode",
              "usecolumnlabelascolumnname",
              "useinternalsecurityapi",
              "useplatformsslvalidator",
              "useragent",
              "username",
              "userviewsschemaname",
              "usesimplenames",
              "usesso",
              "validatestoredprocedureparameters",
              "validateupdates",
              "viewlist",
              "webservertimeout"
            });
        }

        /// <summary>
        /// A per-instance cache of the default list. It is filled on first access to
        /// ProviderUndocumentedPropertyList and never reset, not even by Clear.
        /// </summary>
        private List<string> _providerUndocumentedPropertyList;
        /// <summary>
        /// Every lookup of an undocumented key and both loops in the ConnectionString getter go
        /// through this property, so all of them see the same list instance.
        /// </summary>
        private List<string> ProviderUndocumentedPropertyList
        {
          get
          {
            if (this._providerUndocumentedPropertyList == null)
              this._providerUndocumentedPropertyList = ServiceNowConnectionStringBuilder.GetDefaultUndocumentedPropertyList();
            List<string> undocumentedPropertyList = this._providerUndocumentedPropertyList;
            return undocumentedPropertyList;
          }
        }

        /// <summary>
        /// Normalizes the key the same way TryGetValue does, then offers it to the manager; only
        /// keys the manager does not accept fall through to the undocumented list. Any other key
        /// returns false, which the indexer turns into an ArgumentException.
        /// </summary>
        private bool TrySetValue(string key, object value) {
            key = ServiceNowConnectionStringBuilder.regex.Replace(key, string.Empty).ToLowerInvariant();
            if (PropertyManagerInternal.Xd(key, value))
            {
              // The manager receives the value before the KeywordValidator check. When that check
              // rejects the name, the manager has already been handed the value, but the base
              // dictionary and the user-input collection are not written.
              string correctCasing = this.PropertyManagerInternal.WsT(key);
              if (KeywordValidator.GC(correctCasing))
                return false;
              // The base dictionary entry is keyed by the name WsT returns, not by the normalized
              // key.
              this.SetValue(correctCasing, value);
              return true;
            }
            else
            {
              // Listed names are stored as strings, a repeated set overwrites the earlier value,
              // and a null value becomes the empty string through Convert.ToString(object).
              // Setting "Fetch Size" to 100 stores "100" under "fetchsize". These writes skip
              // SetValue, so only the ConnectionString getter's second loop emits them.
              if (this.ProviderUndocumentedPropertyList.Contains(key))
              {
                if (this.UndocumentedProperties.ContainsKey(key))
                  this.UndocumentedProperties[key] = Convert.ToString(value);
                else
                  this.UndocumentedProperties.Add(key, Convert.ToString(value));
                return true;
              }
              else
                return false;
            }
        }
    }
}
