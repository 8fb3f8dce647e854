/*
 * Exposes HubSpot connection settings as a DbConnectionStringBuilder whose typed properties read
 * and write a ConnectionSettingsBase manager, while the inherited string dictionary mirrors each
 * assignment under the property's display name. Text enters through the ConnectionString setter,
 * which picks a platform from a CDataApp entry and creates a fresh manager. It then rewrites the
 * string with ConnectionStringReader and ConnectionStringWriter and lets the base parser push
 * every pair through the indexer into TrySetValue. Keys are normalized by deleting whitespace and
 * lower-casing. Lookups try the manager first, then a fixed list of hidden keywords whose values
 * live in a separate dictionary, and for reads also any key starting with _persist_. The
 * ConnectionString getter rebuilds text from the manager's keywords and the stored hidden values
 * instead of returning the base string, and all members share lazily created state that Clear only
 * partly resets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using HubSpotConnector;
using System.Text.RegularExpressions;
using System.Data.Common;
using System.Globalization;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace System.Data.CData.HubSpot {
    /// <summary>
    /// Both class attributes are read by TypeDescriptor-based tools such as a property grid: the
    /// type converter named here is the one such tools query for this builder, and DefaultProperty
    /// makes AuthScheme the property selected first.
    /// </summary>
    [TypeConverter(typeof(HubSpotConnectionStringBuilderPropertySorter))]
    [DefaultProperty("AuthScheme")]
    public class HubSpotConnectionStringBuilder : DbConnectionStringBuilder {
        /// <summary>
        /// Holds the typed values that every public property reads and writes. It is created lazily
        /// with a null platform by PropertyManagerInternal, or replaced by the ConnectionString
        /// setter with one built for the platform found in the string. It is never set back to
        /// null, so Clear empties this instance rather than dropping it.
        /// </summary>
        private ConnectionSettingsBase _platPropertyManager;
        /// <summary>
        /// Values of hidden keywords, keyed by the normalized name (whitespace removed, lower case)
        /// and stored as strings. Null until first use through UndocumentedProperties, and set back
        /// to null by Clear so the next access starts with an empty dictionary.
        /// </summary>
        private Dictionary<string, string> _undocumentedProperties;
        /// <summary>
        /// Record of every value that went through SetValue, keyed by the normalized name and
        /// holding the original object, not the string put into the base store. Created lazily and
        /// dropped by Clear.
        /// </summary>
        private ConnectionProperties _userInputProperties;
        /// <summary>
        /// Cache of the fixed hidden-keyword list; filled once on first use and kept for the life
        /// of the builder, including across Clear.
        /// </summary>
        private List<string> _providerUndocumentedPropertyList;

        /// <summary>
        /// Passing "" sends the setter down its empty branch, so no manager is built here; the
        /// first read of PropertyManagerInternal creates one with a null platform.
        /// </summary>
        public HubSpotConnectionStringBuilder() : this("") { }

        /// <summary>
        /// Filled on the first read of Keys and never reset afterwards, not by Clear and not when
        /// the ConnectionString setter swaps in a new manager, so the keyword list comes from
        /// whichever manager was current at that first read.
        /// </summary>
        private ReadOnlyCollection<string> _validKeyWords = null;

        private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// Matches each run of whitespace so that replacing it with an empty string collapses
        /// display names into keys, e.g. "OAuth Client Id" becomes "OAuthClientId" and then
        /// "oauthclientid" after ToLowerInvariant. The static instance is shared by all builders.
        /// </summary>
        private static Regex regex = new Regex (@"\s+");

        /// <summary>
        /// Parsing happens entirely in the ConnectionString setter. A keyword that neither the
        /// manager nor the hidden-keyword list accepts makes the indexer throw ArgumentException
        /// while the base parser assigns pairs, so construction fails with that exception.
        /// </summary>
        public HubSpotConnectionStringBuilder(string connString) {
            ConnectionString = connString;
        }

        /// <summary>
        /// Hidden from property grids; the manager is plumbing, not a connection setting.
        /// </summary>
        [Browsable(false)]
        internal ConnectionSettingsBase PropertyManagerInternal { 
            get {
                // Lazy creation covers builders whose connection string never went through the
                // non-empty setter branch, such as one made by the default constructor; they get a
                // manager with a null platform.
                if (_platPropertyManager == null) {
                    _platPropertyManager = ConnectionSettingsBase.Create(null);
                }
                
                return _platPropertyManager;
            }
        }

        /// <summary>
        /// Declared with new rather than override, so code holding this object as a
        /// DbConnectionStringBuilder reaches the base property and sees the base store's string,
        /// not the text rebuilt here.
        /// </summary>
        public new string ConnectionString {
            get {
                // Output is assembled in a fixed order: first the manager's keywords in Keys
                // order, then hidden keywords in the order of the fixed list. Pairs not known to
                // either source are never emitted.
                ConnectionStringWriter connBuilder = new ConnectionStringWriter();
                foreach(string key in this.Keys) {
                    // Only the case changes here; if a manager keyword contained spaces, the
                    // emitted key keeps them.
                    string lowerCaseKey = key.ToLowerInvariant();
                    object value;
                    // ShouldSerialize is inherited and not overridden here, so a keyword it
                    // rejects is left out even when the manager holds a value for it. TryGetValue
                    // must also resolve the key, which it does through the manager first.
                    if (ShouldSerialize(lowerCaseKey) && this.TryGetValue(lowerCaseKey, out value)) {
                        // The value is fetched again through the indexer. Null is written as null.
                        // Anything else is formatted with the invariant culture, so an int of 1000
                        // is written as "1000" with no group separator whatever the current
                        // culture, and a bool true as "True".
                        connBuilder.Add(lowerCaseKey, this[lowerCaseKey] == null ? null : Convert.ToString(this[lowerCaseKey], CultureInfo.InvariantCulture));
                    }
                }

                // Only keywords from the fixed list are emitted in this second pass; a value
                // stored under a _persist_ key is never written to the connection string even
                // though TryGetValue can return it.
                foreach (string unregisteredKeyWord in ProviderUndocumentedPropertyList) {
                    string lowerCaseKey = unregisteredKeyWord.ToLowerInvariant();
                    // Values are written exactly as stored. A hidden keyword assigned null was
                    // stored as an empty string by TrySetValue, so it still appears, with an empty
                    // value.
                    if (UndocumentedProperties.ContainsKey(lowerCaseKey)) {
                        connBuilder.Add(lowerCaseKey, UndocumentedProperties[lowerCaseKey]);
                    }
                }

                // The caller gets the writer's rendering of the collected pairs, not the base
                // class's stored string.
                return connBuilder.GetConnectionString();
            }

            set {
                // Null or empty input goes straight to the base property, and the current manager
                // is left in place instead of being rebuilt.
                if (string.IsNullOrEmpty(value)) {
                    base.ConnectionString = value;
                }
                else {
                    // A new manager is built for each non-empty string, before any pair is
                    // applied, so the indexer assignments made during base parsing land in it.
                    // GetPlatform returns "ado" when the string names no platform.
                    _platPropertyManager = ConnectionSettingsBase.Create(GetPlatform(value));

                    // Every pair the reader yields is copied into the writer in the order read;
                    // ReadPair returning null ends the loop.
                    ConnectionStringReader reader = new ConnectionStringReader(value);
                    ConnectionStringWriter connBuilder = new ConnectionStringWriter();
                    ConnectionStringPair pair;
                    while((pair = reader.ReadPair()) != null) {
                        connBuilder.Add(pair.Key, pair.Value);
                    }

                    // The base setter re-parses this string and assigns each pair through the
                    // overridden indexer, which fills the manager the typed properties read.
                    base.ConnectionString = connBuilder.GetConnectionString();
                }
            }
        }

	/// <summary>
	/// Every typed property in this class has the same shape: the getter returns the manager's
	/// value, so DefaultValue is only designer metadata and the real default is whatever the
	/// manager reports before any set. The setter writes the manager first and then calls SetValue
	/// with a key equal to the DisplayName. If the manager's setter throws, the base store and
	/// UserInputProperties keep their old contents. RefreshProperties.All tells a property grid to
	/// re-read all properties after a change.
	/// </summary>
	[Category("")]
	[DisplayName("Archived")]
	[Description(@"Specifies whether the provider retrieves archived records when querying supported objects.")]
	[DefaultValue(false)]
	[RefreshProperties(RefreshProperties.All)]
	public bool Archived {
	  get { return PropertyManagerInternal.ArchivedConnectionProperty; }
	  // SetValue converts the bool to "True" or "False" for the base store and records the bool
	  // itself in UserInputProperties under "archived".
	  set { PropertyManagerInternal.ArchivedConnectionProperty = value; SetValue(@"Archived", value); }
	}
	/// <summary>
	/// CandidateValue lists the expected choices, but this setter hands any string to the manager
	/// unchecked, so rejecting other strings is left to the manager. The base store gets the key
	/// "Auth Scheme" with its space, while UserInputProperties gets "authscheme".
	/// </summary>
	[Category("Authentication")]
	[DisplayName("Auth Scheme")]
	[Description(@"Specifies the authentication method to use when connecting to HubSpot.")]
	[TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
	[DefaultValue(@"OAuth")]
	[CandidateValue(@"OAuth,PrivateAppToken")]
	[RefreshProperties(RefreshProperties.All)]
	public string AuthScheme {
	  get { return PropertyManagerInternal.AuthSchemeConnectionProperty; }
	  set { PropertyManagerInternal.AuthSchemeConnectionProperty = value; SetValue(@"Auth Scheme", value); }
	}
	/// <summary>
	/// Same pattern as Archived. Nothing in this class links this flag to CacheConnection,
	/// CacheLocation or CacheProvider; they are stored independently.
	/// </summary>
	[Category("Caching")]
	[DisplayName("Auto Cache")]
	[Description(@"Specifies whether the content of tables targeted by SELECT queries is automatically cached to the specified cache database.")]
	[DefaultValue(false)]
	[RefreshProperties(RefreshProperties.All)]
	public bool AutoCache {
	  get { return PropertyManagerInternal.AutoCacheConnectionProperty; }
	  set { PropertyManagerInternal.AutoCacheConnectionProperty = value; SetValue(@"Auto Cache", value); }
	}
	/// <summary>
	/// An int property; SetValue stores Convert.ToString of the number in the base store and the
	/// int itself in UserInputProperties. No range check happens here, so negative values reach the
	/// manager as given.
	/// </summary>
	[Category("")]
	[DisplayName("Batch Size")]
	[Description(@"Specifies the maximum number of rows included in each batch submitted during batch operations. To submit the entire batch as a single request, set BatchSize to 0 .")]
	[DefaultValue(0)]
	[RefreshProperties(RefreshProperties.All)]
	public int BatchSize {
	  get { return PropertyManagerInternal.BatchSizeConnectionProperty; }
	  set { PropertyManagerInternal.BatchSizeConnectionProperty = value; SetValue(@"Batch Size", value); }
	}
	/// <summary>
	/// The comma-separated list is stored as one string; no splitting or validation happens in this
	/// class.
	/// </summary>
	[Category("Schema")]
	[DisplayName("Browsable Schemas")]
	[Description(@"Optional setting that restricts the schemas reported to a subset of all available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC .")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string BrowsableSchemas {
	  get { return PropertyManagerInternal.BrowsableSchemasConnectionProperty; }
	  set { PropertyManagerInternal.BrowsableSchemasConnectionProperty = value; SetValue(@"Browsable Schemas", value); }
	}
	[Category("Caching")]
	[DisplayName("Cache Connection")]
	[Description(@"Specifies the connection string for the specified cache database.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string CacheConnection {
	  get { return PropertyManagerInternal.CacheConnectionConnectionProperty; }
	  set { PropertyManagerInternal.CacheConnectionConnectionProperty = value; SetValue(@"Cache Connection", value); }
	}
	/// <summary>
	/// The FolderSelector editor only gives the property grid a folder picker. The default shown in
	/// DefaultValue is metadata, and any value set is stored as typed, with no environment-variable
	/// expansion in this class.
	/// </summary>
	[Category("Caching")]
	[DisplayName("Cache Location")]
	[Description(@"Specifies the path to the cache when caching to a file.")]
	[DefaultValue(@"%APPDATA%\CData\HubSpot Data Provider")]
	[Editor(typeof(FolderSelector), typeof(UITypeEditor))]
	[RefreshProperties(RefreshProperties.All)]
	public string CacheLocation {
	  get { return PropertyManagerInternal.CacheLocationConnectionProperty; }
	  set { PropertyManagerInternal.CacheLocationConnectionProperty = value; SetValue(@"Cache Location", value); }
	}
	[Category("Caching")]
	[DisplayName("Cache Metadata")]
	[Description(@"Determines whether the provider caches table metadata to a file-based cache database.")]
	[DefaultValue(false)]
	[RefreshProperties(RefreshProperties.All)]
	public bool CacheMetadata {
	  get { return PropertyManagerInternal.CacheMetadataConnectionProperty; }
	  set { PropertyManagerInternal.CacheMetadataConnectionProperty = value; SetValue(@"Cache Metadata", value); }
	}
	[Category("Caching")]
	[DisplayName("Cache Provider")]
	[Description(@"The namespace of an ADO.NET provider. The specified provider is used as the target database for all caching operations.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string CacheProvider {
	  get { return PropertyManagerInternal.CacheProviderConnectionProperty; }
	  set { PropertyManagerInternal.CacheProviderConnectionProperty = value; SetValue(@"Cache Provider", value); }
	}
	/// <summary>
	/// An int setting; its dependency on AutoCache is not enforced here, so a tolerance can be set
	/// while AutoCache is false.
	/// </summary>
	[Category("Caching")]
	[DisplayName("Cache Tolerance")]
	[Description(@"Notes the tolerance, in seconds, for stale data in the specified cache database. Requires AutoCache to be set to True.")]
	[DefaultValue(600)]
	[RefreshProperties(RefreshProperties.All)]
	public int CacheTolerance {
	  get { return PropertyManagerInternal.CacheToleranceConnectionProperty; }
	  set { PropertyManagerInternal.CacheToleranceConnectionProperty = value; SetValue(@"Cache Tolerance", value); }
	}
	[Category("OAuth")]
	[DisplayName("Callback URL")]
	[Description(@"Identifies the URL users return to after authenticating to HubSpot via OAuth (Custom OAuth applications only).")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string CallbackURL {
	  get { return PropertyManagerInternal.CallbackURLConnectionProperty; }
	  set { PropertyManagerInternal.CallbackURLConnectionProperty = value; SetValue(@"Callback URL", value); }
	}
	/// <summary>
	/// An empty Category string is passed as is; this and the other uncategorized properties carry
	/// the same empty category.
	/// </summary>
	[Category("")]
	[DisplayName("Call Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Calls table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string CallPropertiesFile {
	  get { return PropertyManagerInternal.CallPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.CallPropertiesFileConnectionProperty = value; SetValue(@"Call Properties File", value); }
	}
	/// <summary>
	/// Held as a single comma-separated string; parsing of individual column sizes happens, if at
	/// all, outside this class.
	/// </summary>
	[Category("")]
	[DisplayName("Column Sizes")]
	[Description(@"Specifies a comma-separated list that defines custom column sizes for specific fields.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string ColumnSizes {
	  get { return PropertyManagerInternal.ColumnSizesConnectionProperty; }
	  set { PropertyManagerInternal.ColumnSizesConnectionProperty = value; SetValue(@"Column Sizes", value); }
	}
	[Category("")]
	[DisplayName("Company Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Companies table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string CompanyPropertiesFile {
	  get { return PropertyManagerInternal.CompanyPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.CompanyPropertiesFileConnectionProperty = value; SetValue(@"Company Properties File", value); }
	}
	/// <summary>
	/// Zero is the declared default; the int is stored without any range check here.
	/// </summary>
	[Category("")]
	[DisplayName("Connection Life Time")]
	[Description(@"Specifies the maximum lifetime of a connection in seconds. When the specified time elapses, the provider closes the connection.")]
	[DefaultValue(0)]
	[RefreshProperties(RefreshProperties.All)]
	public int ConnectionLifeTime {
	  get { return PropertyManagerInternal.ConnectionLifeTimeConnectionProperty; }
	  set { PropertyManagerInternal.ConnectionLifeTimeConnectionProperty = value; SetValue(@"Connection Life Time", value); }
	}
	[Category("")]
	[DisplayName("Contact Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Contacts table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string ContactPropertiesFile {
	  get { return PropertyManagerInternal.ContactPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.ContactPropertiesFileConnectionProperty = value; SetValue(@"Contact Properties File", value); }
	}
	[Category("")]
	[DisplayName("Deal Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Deals table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string DealPropertiesFile {
	  get { return PropertyManagerInternal.DealPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.DealPropertiesFileConnectionProperty = value; SetValue(@"Deal Properties File", value); }
	}
	[Category("")]
	[DisplayName("Email Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Emails table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string EmailPropertiesFile {
	  get { return PropertyManagerInternal.EmailPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.EmailPropertiesFileConnectionProperty = value; SetValue(@"Email Properties File", value); }
	}
	/// <summary>
	/// Same bool pattern; normalized key "expandassociations".
	/// </summary>
	[Category("")]
	[DisplayName("Expand Associations")]
	[Description(@"Specifies whether the provider expands association tables to include one table per object-to-object relationship.")]
	[DefaultValue(false)]
	[RefreshProperties(RefreshProperties.All)]
	public bool ExpandAssociations {
	  get { return PropertyManagerInternal.ExpandAssociationsConnectionProperty; }
	  set { PropertyManagerInternal.ExpandAssociationsConnectionProperty = value; SetValue(@"Expand Associations", value); }
	}
	[Category("")]
	[DisplayName("Feedback Submission Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the FeedbackSubmissions table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string FeedbackSubmissionPropertiesFile {
	  get { return PropertyManagerInternal.FeedbackSubmissionPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.FeedbackSubmissionPropertiesFileConnectionProperty = value; SetValue(@"Feedback Submission Properties File", value); }
	}
	/// <summary>
	/// PasswordPropertyText only masks the value in a property grid. The value still goes into the
	/// base store as plain text and is written by the ConnectionString getter like any other
	/// setting.
	/// </summary>
	[Category("Firewall")]
	[DisplayName("Firewall Password")]
	[Description(@"Specifies the password of the user account authenticating to a proxy-based firewall.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
	public string FirewallPassword {
	  get { return PropertyManagerInternal.FirewallPasswordConnectionProperty; }
	  set { PropertyManagerInternal.FirewallPasswordConnectionProperty = value; SetValue(@"Firewall Password", value); }
	}
	/// <summary>
	/// An int port; nothing here checks it against 0 to 65535.
	/// </summary>
	[Category("Firewall")]
	[DisplayName("Firewall Port")]
	[Description(@"Specifies the TCP port to be used for a proxy-based firewall.")]
	[DefaultValue(0)]
	[RefreshProperties(RefreshProperties.All)]
	public int FirewallPort {
	  get { return PropertyManagerInternal.FirewallPortConnectionProperty; }
	  set { PropertyManagerInternal.FirewallPortConnectionProperty = value; SetValue(@"Firewall Port", value); }
	}
	[Category("Firewall")]
	[DisplayName("Firewall Server")]
	[Description(@"Identifies the IP address, DNS name, or host name of a proxy used to traverse a firewall and relay user queries to network resources.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string FirewallServer {
	  get { return PropertyManagerInternal.FirewallServerConnectionProperty; }
	  set { PropertyManagerInternal.FirewallServerConnectionProperty = value; SetValue(@"Firewall Server", value); }
	}
	/// <summary>
	/// The candidates NONE, TUNNEL, SOCKS4 and SOCKS5 are listed for tooling; the setter does not
	/// check against them, and the other firewall settings are not required by this class when a
	/// type is chosen.
	/// </summary>
	[Category("Firewall")]
	[DisplayName("Firewall Type")]
	[Description(@"Specifies the protocol the provider uses to tunnel traffic through a proxy-based firewall.")]
	[TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
	[DefaultValue(@"NONE")]
	[CandidateValue(@"NONE,TUNNEL,SOCKS4,SOCKS5")]
	[RefreshProperties(RefreshProperties.All)]
	public string FirewallType {
	  get { return PropertyManagerInternal.FirewallTypeConnectionProperty; }
	  set { PropertyManagerInternal.FirewallTypeConnectionProperty = value; SetValue(@"Firewall Type", value); }
	}
	[Category("Firewall")]
	[DisplayName("Firewall User")]
	[Description(@"Identifies the user ID of the account authenticating to a proxy-based firewall.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string FirewallUser {
	  get { return PropertyManagerInternal.FirewallUserConnectionProperty; }
	  set { PropertyManagerInternal.FirewallUserConnectionProperty = value; SetValue(@"Firewall User", value); }
	}
	/// <summary>
	/// Same string-with-candidates pattern as AuthScheme; the setter does not enforce the list.
	/// </summary>
	[Category("")]
	[DisplayName("Generate Schema Files")]
	[Description(@"Indicates the user preference as to when schemas should be generated and saved.")]
	[TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
	[DefaultValue(@"Never")]
	[CandidateValue(@"Never,OnUse,OnStart,OnCreate")]
	[RefreshProperties(RefreshProperties.All)]
	public string GenerateSchemaFiles {
	  get { return PropertyManagerInternal.GenerateSchemaFilesConnectionProperty; }
	  set { PropertyManagerInternal.GenerateSchemaFilesConnectionProperty = value; SetValue(@"Generate Schema Files", value); }
	}
	[Category("")]
	[DisplayName("Goal Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Goals table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string GoalPropertiesFile {
	  get { return PropertyManagerInternal.GoalPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.GoalPropertiesFileConnectionProperty = value; SetValue(@"Goal Properties File", value); }
	}
	/// <summary>
	/// Declared default true; the actual initial value is whatever the manager reports.
	/// </summary>
	[Category("")]
	[DisplayName("Include Custom Tables")]
	[Description(@"Specifies whether the provider includes custom HubSpot objects in the schema.")]
	[DefaultValue(true)]
	[RefreshProperties(RefreshProperties.All)]
	public bool IncludeCustomTables {
	  get { return PropertyManagerInternal.IncludeCustomTablesConnectionProperty; }
	  set { PropertyManagerInternal.IncludeCustomTablesConnectionProperty = value; SetValue(@"Include Custom Tables", value); }
	}
	/// <summary>
	/// As with the other candidate lists, OFF, REFRESH and GETANDREFRESH are not enforced by this
	/// setter. The related OAuth token properties are independent strings here.
	/// </summary>
	[Category("OAuth")]
	[DisplayName("Initiate OAuth")]
	[Description(@"Specifies the process for obtaining or refreshing the OAuth access token, which maintains user access while an authenticated, authorized user is working.")]
	[TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
	[DefaultValue(@"OFF")]
	[CandidateValue(@"OFF,REFRESH,GETANDREFRESH")]
	[RefreshProperties(RefreshProperties.All)]
	public string InitiateOAuth {
	  get { return PropertyManagerInternal.InitiateOAuthConnectionProperty; }
	  set { PropertyManagerInternal.InitiateOAuthConnectionProperty = value; SetValue(@"Initiate OAuth", value); }
	}
	[Category("")]
	[DisplayName("Lead Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Leads table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string LeadPropertiesFile {
	  get { return PropertyManagerInternal.LeadPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.LeadPropertiesFileConnectionProperty = value; SetValue(@"Lead Properties File", value); }
	}
	[Category("")]
	[DisplayName("Line Item Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the LineItems table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string LineItemPropertiesFile {
	  get { return PropertyManagerInternal.LineItemPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.LineItemPropertiesFileConnectionProperty = value; SetValue(@"Line Item Properties File", value); }
	}
	/// <summary>
	/// Uses the same folder picker as CacheLocation; the value is stored as typed.
	/// </summary>
	[Category("Schema")]
	[DisplayName("Location")]
	[Description(@"Specifies the location of a directory containing schema files that define tables, views, and stored procedures. Depending on your service's requirements, this may be expressed as either an absolute path or a relative path.")]
	[DefaultValue(@"%APPDATA%\CData\HubSpot Data Provider\Schema")]
	[Editor(typeof(FolderSelector), typeof(UITypeEditor))]
	[RefreshProperties(RefreshProperties.All)]
	public string Location {
	  get { return PropertyManagerInternal.LocationConnectionProperty; }
	  set { PropertyManagerInternal.LocationConnectionProperty = value; SetValue(@"Location", value); }
	}
	/// <summary>
	/// FileSelector gives the property grid a file picker; the path is stored unchanged.
	/// </summary>
	[Category("Logging")]
	[DisplayName("Logfile")]
	[Description(@"Specifes the file path to the log file where the provider records its activities, such as authentication, query execution, and connection details.")]
	[DefaultValue(@"")]
	[Editor(typeof(FileSelector), typeof(UITypeEditor))]
	[RefreshProperties(RefreshProperties.All)]
	public string Logfile {
	  get { return PropertyManagerInternal.LogfileConnectionProperty; }
	  set { PropertyManagerInternal.LogfileConnectionProperty = value; SetValue(@"Logfile", value); }
	}
	[Category("Logging")]
	[DisplayName("Log Modules")]
	[Description(@"Specifies the core modules to include in the log file. Use a semicolon-separated list of module names. By default, all modules are logged.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string LogModules {
	  get { return PropertyManagerInternal.LogModulesConnectionProperty; }
	  set { PropertyManagerInternal.LogModulesConnectionProperty = value; SetValue(@"Log Modules", value); }
	}
	/// <summary>
	/// The -1 default is metadata only; this class stores whatever int is given.
	/// </summary>
	[Category("Logging")]
	[DisplayName("Max Log File Count")]
	[Description(@"Specifies the maximum number of log files the provider retains. When the limit is reached, the oldest log file is deleted to make space for a new one.")]
	[DefaultValue(-1)]
	[RefreshProperties(RefreshProperties.All)]
	public int MaxLogFileCount {
	  get { return PropertyManagerInternal.MaxLogFileCountConnectionProperty; }
	  set { PropertyManagerInternal.MaxLogFileCountConnectionProperty = value; SetValue(@"Max Log File Count", value); }
	}
	/// <summary>
	/// Kept as text, so forms like "100MB" or "10 MB" pass unchanged; no size parsing happens in
	/// this class.
	/// </summary>
	[Category("Logging")]
	[DisplayName("Max Log File Size")]
	[Description(@"Specifies the maximum size of a single log file in bytes. For example, '10 MB'. When the file reaches the limit, the provider creates a new log file with the date and time appended to the name.")]
	[DefaultValue(@"100MB")]
	[RefreshProperties(RefreshProperties.All)]
	public string MaxLogFileSize {
	  get { return PropertyManagerInternal.MaxLogFileSizeConnectionProperty; }
	  set { PropertyManagerInternal.MaxLogFileSizeConnectionProperty = value; SetValue(@"Max Log File Size", value); }
	}
	/// <summary>
	/// Same int pattern as MaxLogFileCount, with a declared default of -1.
	/// </summary>
	[Category("")]
	[DisplayName("Max Rows")]
	[Description(@"Specifies the maximum number of rows returned for queries that do not include either aggregation or GROUP BY.")]
	[DefaultValue(-1)]
	[RefreshProperties(RefreshProperties.All)]
	public int MaxRows {
	  get { return PropertyManagerInternal.MaxRowsConnectionProperty; }
	  set { PropertyManagerInternal.MaxRowsConnectionProperty = value; SetValue(@"Max Rows", value); }
	}
	[Category("")]
	[DisplayName("Meeting Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Meetings table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string MeetingPropertiesFile {
	  get { return PropertyManagerInternal.MeetingPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.MeetingPropertiesFileConnectionProperty = value; SetValue(@"Meeting Properties File", value); }
	}
	[Category("")]
	[DisplayName("Note Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Notes table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string NotePropertiesFile {
	  get { return PropertyManagerInternal.NotePropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.NotePropertiesFileConnectionProperty = value; SetValue(@"Note Properties File", value); }
	}
	/// <summary>
	/// Candidates DOUBLE, DECIMAL and STRING are listed for tooling only; the setter forwards any
	/// string.
	/// </summary>
	[Category("")]
	[DisplayName("Number Column Mode")]
	[Description(@"Specifies how the provider represents numeric fields detected as number types in HubSpot.")]
	[TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
	[DefaultValue(@"DECIMAL")]
	[CandidateValue(@"DOUBLE,DECIMAL,STRING")]
	[RefreshProperties(RefreshProperties.All)]
	public string NumberColumnMode {
	  get { return PropertyManagerInternal.NumberColumnModeConnectionProperty; }
	  set { PropertyManagerInternal.NumberColumnModeConnectionProperty = value; SetValue(@"Number Column Mode", value); }
	}
	/// <summary>
	/// Stored as a plain string in both the manager and the base store, so it also appears in the
	/// rebuilt connection string when serialized.
	/// </summary>
	[Category("OAuth")]
	[DisplayName("OAuth Access Token")]
	[Description(@"Specifies the OAuth access token used to authenticate requests to the data source. This token is issued by the authorization server after a successful OAuth exchange.")]
	[MyBrowsable]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthAccessToken {
	  get { return PropertyManagerInternal.OAuthAccessTokenConnectionProperty; }
	  set { PropertyManagerInternal.OAuthAccessTokenConnectionProperty = value; SetValue(@"OAuth Access Token", value); }
	}
	[Category("OAuth")]
	[DisplayName("OAuth Client Id")]
	[Description(@"Specifies the client ID (also known as the consumer key) assigned to your custom OAuth application. This ID is required to identify the application to the OAuth authorization server during authentication.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthClientId {
	  get { return PropertyManagerInternal.OAuthClientIdConnectionProperty; }
	  set { PropertyManagerInternal.OAuthClientIdConnectionProperty = value; SetValue(@"OAuth Client Id", value); }
	}
	[Category("OAuth")]
	[DisplayName("OAuth Client Secret")]
	[Description(@"Specifies the client secret assigned to your custom OAuth application. This confidential value is used to authenticate the application to the OAuth authorization server. (Custom OAuth applications only.).")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthClientSecret {
	  get { return PropertyManagerInternal.OAuthClientSecretConnectionProperty; }
	  set { PropertyManagerInternal.OAuthClientSecretConnectionProperty = value; SetValue(@"OAuth Client Secret", value); }
	}
	/// <summary>
	/// Typed as a string even though it describes seconds, so no numeric conversion or check
	/// happens here.
	/// </summary>
	[Category("OAuth")]
	[DisplayName("OAuth Expires In")]
	[Description(@"Specifies the duration in seconds, of an OAuth Access Token's lifetime. The token can be reissued to keep access alive as long as the user keeps working.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthExpiresIn {
	  get { return PropertyManagerInternal.OAuthExpiresInConnectionProperty; }
	  set { PropertyManagerInternal.OAuthExpiresInConnectionProperty = value; SetValue(@"OAuth Expires In", value); }
	}
	/// <summary>
	/// Listed under the Authentication category although it is an OAuth setting; the
	/// space-separated scope list is one string.
	/// </summary>
	[Category("Authentication")]
	[DisplayName("OAuth Optional Scopes")]
	[Description(@"Specifies a space-separated list of optional OAuth scopes to include in the authorization request.")]
	[DefaultValue(@"content social automation files forms timeline e-commerce business-intelligence tickets sales-email-read crm.objects.custom.read crm.objects.custom.write crm.schemas.custom.read crm.objects.feedback_submissions.read crm.objects.goals.read crm.objects.leads.read crm.objects.leads.write crm.objects.orders.read crm.objects.orders.write crm.schemas.orders.read crm.schemas.orders.write conversations.read conversations.write crm.objects.users.read settings.users.read settings.users.teams.read crm.objects.quotes.read crm.objects.quotes.write crm.schemas.quotes.read marketing.campaigns.read marketing.campaigns.write crm.objects.invoices.read crm.objects.invoices.write crm.objects.appointments.read crm.objects.appointments.write crm.schemas.appointments.read crm.schemas.appointments.write crm.objects.courses.read crm.objects.courses.write crm.schemas.courses.read crm.schemas.courses.write crm.objects.listings.read crm.objects.listings.write crm.schemas.listings.read crm.schemas.listings.write crm.objects.services.read crm.objects.services.write crm.schemas.services.read crm.schemas.services.write")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthOptionalScopes {
	  get { return PropertyManagerInternal.OAuthOptionalScopesConnectionProperty; }
	  set { PropertyManagerInternal.OAuthOptionalScopesConnectionProperty = value; SetValue(@"OAuth Optional Scopes", value); }
	}
	[Category("OAuth")]
	[DisplayName("OAuth Refresh Token")]
	[Description(@"Specifies the OAuth refresh token used to request a new access token after the original has expired.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthRefreshToken {
	  get { return PropertyManagerInternal.OAuthRefreshTokenConnectionProperty; }
	  set { PropertyManagerInternal.OAuthRefreshTokenConnectionProperty = value; SetValue(@"OAuth Refresh Token", value); }
	}
	/// <summary>
	/// Same as OAuthOptionalScopes: one space-separated string, category Authentication, no
	/// splitting here.
	/// </summary>
	[Category("Authentication")]
	[DisplayName("OAuth Required Scopes")]
	[Description(@"Specifies a space-separated list of required OAuth scopes that the HubSpot app must request during authentication.")]
	[DefaultValue(@"oauth crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthRequiredScopes {
	  get { return PropertyManagerInternal.OAuthRequiredScopesConnectionProperty; }
	  set { PropertyManagerInternal.OAuthRequiredScopesConnectionProperty = value; SetValue(@"OAuth Required Scopes", value); }
	}
	/// <summary>
	/// The default path is metadata; the value is stored as typed with no expansion.
	/// </summary>
	[Category("OAuth")]
	[DisplayName("OAuth Settings Location")]
	[Description(@"Specifies the location of the settings file where OAuth values are saved.")]
	[DefaultValue(@"%APPDATA%\CData\HubSpot Data Provider\OAuthSettings.txt")]
	[Editor(typeof(FileSelector), typeof(UITypeEditor))]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthSettingsLocation {
	  get { return PropertyManagerInternal.OAuthSettingsLocationConnectionProperty; }
	  set { PropertyManagerInternal.OAuthSettingsLocationConnectionProperty = value; SetValue(@"OAuth Settings Location", value); }
	}
	/// <summary>
	/// Also a string, so the millisecond timestamp is neither parsed nor validated in this class.
	/// </summary>
	[Category("OAuth")]
	[DisplayName("OAuth Token Timestamp")]
	[Description(@"Displays a Unix epoch timestamp in milliseconds that shows how long ago the current access token was created.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthTokenTimestamp {
	  get { return PropertyManagerInternal.OAuthTokenTimestampConnectionProperty; }
	  set { PropertyManagerInternal.OAuthTokenTimestampConnectionProperty = value; SetValue(@"OAuth Token Timestamp", value); }
	}
	[Category("OAuth")]
	[DisplayName("OAuth Verifier")]
	[Description(@"Specifies a verifier code returned from the OAuthAuthorizationURL . Used when authenticating to OAuth on a headless server, where a browser can't be launched. Requires both OAuthSettingsLocation and OAuthVerifier to be set.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string OAuthVerifier {
	  get { return PropertyManagerInternal.OAuthVerifierConnectionProperty; }
	  set { PropertyManagerInternal.OAuthVerifierConnectionProperty = value; SetValue(@"OAuth Verifier", value); }
	}
	/// <summary>
	/// Same bool pattern; normalized key "offline".
	/// </summary>
	[Category("Caching")]
	[DisplayName("Offline")]
	[Description(@"Gets the data from the specified cache database instead of live HubSpot data.")]
	[DefaultValue(false)]
	[RefreshProperties(RefreshProperties.All)]
	public bool Offline {
	  get { return PropertyManagerInternal.OfflineConnectionProperty; }
	  set { PropertyManagerInternal.OfflineConnectionProperty = value; SetValue(@"Offline", value); }
	}
	[Category("")]
	[DisplayName("Order Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Orders table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string OrderPropertiesFile {
	  get { return PropertyManagerInternal.OrderPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.OrderPropertiesFileConnectionProperty = value; SetValue(@"Order Properties File", value); }
	}
	/// <summary>
	/// Held as one opaque string; any sub-settings inside it are not split out by this class.
	/// </summary>
	[Category("")]
	[DisplayName("Other")]
	[Description(@"Specifies additional hidden properties for specific use cases., to be used only when our Support team advises it, to address specific issues. See Remarks for details.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string Other {
	  get { return PropertyManagerInternal.OtherConnectionProperty; }
	  set { PropertyManagerInternal.OtherConnectionProperty = value; SetValue(@"Other", value); }
	}
	/// <summary>
	/// The DisplayName is one word, so the base key "Pagesize" and the normalized key "pagesize"
	/// differ only in case.
	/// </summary>
	[Category("")]
	[DisplayName("Pagesize")]
	[Description(@"Specifies the maximum number of records to retrieve per page when querying data from HubSpot.")]
	[DefaultValue(-1)]
	[RefreshProperties(RefreshProperties.All)]
	public int Pagesize {
	  get { return PropertyManagerInternal.PagesizeConnectionProperty; }
	  set { PropertyManagerInternal.PagesizeConnectionProperty = value; SetValue(@"Pagesize", value); }
	}
	/// <summary>
	/// Nothing in this class checks the pool settings against UseConnectionPooling or against each
	/// other, e.g. PoolMinSize larger than PoolMaxSize is stored as given.
	/// </summary>
	[Category("")]
	[DisplayName("Pool Idle Timeout")]
	[Description(@"Specifies the maximum idle time, in seconds, that a connection can remain in the pool before being closed.  Requires UseConnectionPooling=True.")]
	[DefaultValue(60)]
	[RefreshProperties(RefreshProperties.All)]
	public int PoolIdleTimeout {
	  get { return PropertyManagerInternal.PoolIdleTimeoutConnectionProperty; }
	  set { PropertyManagerInternal.PoolIdleTimeoutConnectionProperty = value; SetValue(@"Pool Idle Timeout", value); }
	}
	[Category("")]
	[DisplayName("Pool Max Size")]
	[Description(@"Specifies the maximum number of connections allowed in the connection pool.")]
	[DefaultValue(100)]
	[RefreshProperties(RefreshProperties.All)]
	public int PoolMaxSize {
	  get { return PropertyManagerInternal.PoolMaxSizeConnectionProperty; }
	  set { PropertyManagerInternal.PoolMaxSizeConnectionProperty = value; SetValue(@"Pool Max Size", value); }
	}
	[Category("")]
	[DisplayName("Pool Min Size")]
	[Description(@"Specifies the minimum number of connections to be maintained in the connection pool at all times.")]
	[DefaultValue(1)]
	[RefreshProperties(RefreshProperties.All)]
	public int PoolMinSize {
	  get { return PropertyManagerInternal.PoolMinSizeConnectionProperty; }
	  set { PropertyManagerInternal.PoolMinSizeConnectionProperty = value; SetValue(@"Pool Min Size", value); }
	}
	[Category("")]
	[DisplayName("Pool Wait Time")]
	[Description(@"Specifies the maximum number of seconds a connection request waits for an available connection in the pool. If the wait exceeds this time, an error is returned.")]
	[DefaultValue(60)]
	[RefreshProperties(RefreshProperties.All)]
	public int PoolWaitTime {
	  get { return PropertyManagerInternal.PoolWaitTimeConnectionProperty; }
	  set { PropertyManagerInternal.PoolWaitTimeConnectionProperty = value; SetValue(@"Pool Wait Time", value); }
	}
	[Category("")]
	[DisplayName("Product Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Products table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string ProductPropertiesFile {
	  get { return PropertyManagerInternal.ProductPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.ProductPropertiesFileConnectionProperty = value; SetValue(@"Product Properties File", value); }
	}
	/// <summary>
	/// Candidates BASIC, DIGEST, NONE, NEGOTIATE and NTLM are not enforced by this setter.
	/// </summary>
	[Category("Proxy")]
	[DisplayName("Proxy Auth Scheme")]
	[Description(@"Specifies the authentication method the provider uses when authenticating to the proxy server specified in the ProxyServer connection property.")]
	[TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
	[DefaultValue(@"BASIC")]
	[CandidateValue(@"BASIC,DIGEST,NONE,NEGOTIATE,NTLM")]
	[RefreshProperties(RefreshProperties.All)]
	public string ProxyAuthScheme {
	  get { return PropertyManagerInternal.ProxyAuthSchemeConnectionProperty; }
	  set { PropertyManagerInternal.ProxyAuthSchemeConnectionProperty = value; SetValue(@"Proxy Auth Scheme", value); }
	}
	[Category("Proxy")]
	[DisplayName("Proxy Auto Detect")]
	[Description(@"Specifies whether the provider checks your system proxy settings for existing proxy server configurations, rather than using a manually specified proxy server.")]
	[DefaultValue(true)]
	[RefreshProperties(RefreshProperties.All)]
	public bool ProxyAutoDetect {
	  get { return PropertyManagerInternal.ProxyAutoDetectConnectionProperty; }
	  set { PropertyManagerInternal.ProxyAutoDetectConnectionProperty = value; SetValue(@"Proxy Auto Detect", value); }
	}
	[Category("Proxy")]
	[DisplayName("Proxy Exceptions")]
	[Description(@"Specifies a semicolon-separated list of destination hostnames or IPs that are exempt from connecting through the proxy server set in the ProxyServer connection property.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string ProxyExceptions {
	  get { return PropertyManagerInternal.ProxyExceptionsConnectionProperty; }
	  set { PropertyManagerInternal.ProxyExceptionsConnectionProperty = value; SetValue(@"Proxy Exceptions", value); }
	}
	/// <summary>
	/// Masked in the property grid like FirewallPassword, but stored and serialized as plain text.
	/// </summary>
	[Category("Proxy")]
	[DisplayName("Proxy Password")]
	[Description(@"Specifies the password of the user specified in the ProxyUser connection property.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
	public string ProxyPassword {
	  get { return PropertyManagerInternal.ProxyPasswordConnectionProperty; }
	  set { PropertyManagerInternal.ProxyPasswordConnectionProperty = value; SetValue(@"Proxy Password", value); }
	}
	/// <summary>
	/// Declared default 80; stored without a range check.
	/// </summary>
	[Category("Proxy")]
	[DisplayName("Proxy Port")]
	[Description(@"Identifies the TCP port on your specified proxy server that has been reserved for routing HTTP traffic to and from the client.")]
	[DefaultValue(80)]
	[RefreshProperties(RefreshProperties.All)]
	public int ProxyPort {
	  get { return PropertyManagerInternal.ProxyPortConnectionProperty; }
	  set { PropertyManagerInternal.ProxyPortConnectionProperty = value; SetValue(@"Proxy Port", value); }
	}
	[Category("Proxy")]
	[DisplayName("Proxy Server")]
	[Description(@"Identifies the hostname or IP address of the proxy server through which you want to route HTTP traffic.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string ProxyServer {
	  get { return PropertyManagerInternal.ProxyServerConnectionProperty; }
	  set { PropertyManagerInternal.ProxyServerConnectionProperty = value; SetValue(@"Proxy Server", value); }
	}
	/// <summary>
	/// Candidates AUTO, ALWAYS, NEVER and TUNNEL are for tooling; the setter forwards any string.
	/// </summary>
	[Category("Proxy")]
	[DisplayName("Proxy SSL Type")]
	[Description(@"Specifies the SSL type to use when connecting to the proxy server specified in the ProxyServer connection property.")]
	[TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
	[DefaultValue(@"AUTO")]
	[CandidateValue(@"AUTO,ALWAYS,NEVER,TUNNEL")]
	[RefreshProperties(RefreshProperties.All)]
	public string ProxySSLType {
	  get { return PropertyManagerInternal.ProxySSLTypeConnectionProperty; }
	  set { PropertyManagerInternal.ProxySSLTypeConnectionProperty = value; SetValue(@"Proxy SSL Type", value); }
	}
	[Category("Proxy")]
	[DisplayName("Proxy User")]
	[Description(@"Provides the username of a user account registered with the proxy server specified in the ProxyServer connection property.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string ProxyUser {
	  get { return PropertyManagerInternal.ProxyUserConnectionProperty; }
	  set { PropertyManagerInternal.ProxyUserConnectionProperty = value; SetValue(@"Proxy User", value); }
	}
	/// <summary>
	/// Stored as a single string in the 'TableName=ColumnName;...' form; this class does not parse
	/// it.
	/// </summary>
	[Category("")]
	[DisplayName("Pseudo Columns")]
	[Description(@"Specifies the pseudocolumns to expose as table columns, expressed as a string in the format 'TableName=ColumnName;TableName=ColumnName'.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string PseudoColumns {
	  get { return PropertyManagerInternal.PseudoColumnsConnectionProperty; }
	  set { PropertyManagerInternal.PseudoColumnsConnectionProperty = value; SetValue(@"Pseudo Columns", value); }
	}
	[Category("")]
	[DisplayName("Quote Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Quotes table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string QuotePropertiesFile {
	  get { return PropertyManagerInternal.QuotePropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.QuotePropertiesFileConnectionProperty = value; SetValue(@"Quote Properties File", value); }
	}
	[Category("")]
	[DisplayName("Readonly")]
	[Description(@"Toggles read-only access to HubSpot from the provider.")]
	[DefaultValue(false)]
	[RefreshProperties(RefreshProperties.All)]
	public bool Readonly {
	  get { return PropertyManagerInternal.ReadonlyConnectionProperty; }
	  set { PropertyManagerInternal.ReadonlyConnectionProperty = value; SetValue(@"Readonly", value); }
	}
	/// <summary>
	/// An all-caps DisplayName, so the normalized key is "rtk".
	/// </summary>
	[Category("")]
	[DisplayName("RTK")]
	[Description(@"Specifies the runtime key for licensing the provider. If unset or invalid, the provider defaults to the standard licensing method. This property is only required in environments where the standard licensing method is unsupported or requires a runtime key.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string RTK {
	  get { return PropertyManagerInternal.RTKConnectionProperty; }
	  set { PropertyManagerInternal.RTKConnectionProperty = value; SetValue(@"RTK", value); }
	}
	/// <summary>
	/// The candidates HubSpot, HubSpotV3 and HubSpotV4 are not checked by this setter.
	/// </summary>
	[Category("Authentication")]
	[DisplayName("Schema")]
	[Description(@"Specifies which version of the HubSpot API the provider should use. HubSpotV4 is the latest available API version.")]
	[TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
	[MyBrowsable]
	[DefaultValue(@"HubSpotV3")]
	[CandidateValue(@"HubSpot,HubSpotV3,HubSpotV4")]
	[RefreshProperties(RefreshProperties.All)]
	public string Schema {
	  get { return PropertyManagerInternal.SchemaConnectionProperty; }
	  set { PropertyManagerInternal.SchemaConnectionProperty = value; SetValue(@"Schema", value); }
	}
	/// <summary>
	/// MultilineStringEditor lets the grid edit a multi-line value; the text is stored unchanged.
	/// </summary>
	[Category("SSL")]
	[DisplayName("SSL Server Cert")]
	[Description(@"Specifies the certificate to be accepted from the server when connecting using TLS/SSL.")]
	[DefaultValue(@"")]
	[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
	[RefreshProperties(RefreshProperties.All)]
	public string SSLServerCert {
	  get { return PropertyManagerInternal.SSLServerCertConnectionProperty; }
	  set { PropertyManagerInternal.SSLServerCertConnectionProperty = value; SetValue(@"SSL Server Cert", value); }
	}
	[Category("Schema")]
	[DisplayName("Tables")]
	[Description(@"Optional setting that restricts the tables reported to a subset of all available tables. For example, Tables=TableA,TableB,TableC .")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string Tables {
	  get { return PropertyManagerInternal.TablesConnectionProperty; }
	  set { PropertyManagerInternal.TablesConnectionProperty = value; SetValue(@"Tables", value); }
	}
	[Category("")]
	[DisplayName("Task Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Tasks table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string TaskPropertiesFile {
	  get { return PropertyManagerInternal.TaskPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.TaskPropertiesFileConnectionProperty = value; SetValue(@"Task Properties File", value); }
	}
	[Category("")]
	[DisplayName("Ticket Properties File")]
	[Description(@"Specifies a comma-separated list or file path containing the names of fields to retrieve for the Tickets table.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string TicketPropertiesFile {
	  get { return PropertyManagerInternal.TicketPropertiesFileConnectionProperty; }
	  set { PropertyManagerInternal.TicketPropertiesFileConnectionProperty = value; SetValue(@"Ticket Properties File", value); }
	}
	/// <summary>
	/// Declared default 60; the int is stored as given.
	/// </summary>
	[Category("")]
	[DisplayName("Timeout")]
	[Description(@"Specifies the maximum time, in seconds, that the provider waits for a server response before throwing a timeout error.")]
	[DefaultValue(60)]
	[RefreshProperties(RefreshProperties.All)]
	public int Timeout {
	  get { return PropertyManagerInternal.TimeoutConnectionProperty; }
	  set { PropertyManagerInternal.TimeoutConnectionProperty = value; SetValue(@"Timeout", value); }
	}
	/// <summary>
	/// The Pool settings above are stored regardless of this flag's value.
	/// </summary>
	[Category("")]
	[DisplayName("Use Connection Pooling")]
	[Description(@"Enables the connection pooling feature, which allows the provider to reuse existing connections instead of creating new ones for each request.")]
	[DefaultValue(false)]
	[RefreshProperties(RefreshProperties.All)]
	public bool UseConnectionPooling {
	  get { return PropertyManagerInternal.UseConnectionPoolingConnectionProperty; }
	  set { PropertyManagerInternal.UseConnectionPoolingConnectionProperty = value; SetValue(@"Use Connection Pooling", value); }
	}
	[Category("")]
	[DisplayName("Use Display Names")]
	[Description(@"Specifies whether to use HubSpot's display names for tables and columns instead of their internal API names.")]
	[DefaultValue(true)]
	[RefreshProperties(RefreshProperties.All)]
	public bool UseDisplayNames {
	  get { return PropertyManagerInternal.UseDisplayNamesConnectionProperty; }
	  set { PropertyManagerInternal.UseDisplayNamesConnectionProperty = value; SetValue(@"Use Display Names", value); }
	}
	[Category("")]
	[DisplayName("Use Dropdown Labels")]
	[Description(@"Specifies whether to return dropdown labels instead of internal values for custom enum fields.")]
	[DefaultValue(true)]
	[RefreshProperties(RefreshProperties.All)]
	public bool UseDropdownLabels {
	  get { return PropertyManagerInternal.UseDropdownLabelsConnectionProperty; }
	  set { PropertyManagerInternal.UseDropdownLabelsConnectionProperty = value; SetValue(@"Use Dropdown Labels", value); }
	}
	[Category("")]
	[DisplayName("User Defined Views")]
	[Description(@"Specifies a filepath to a JSON configuration file that defines custom views. The provider automatically detects and uses the views specified in this file.")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string UserDefinedViews {
	  get { return PropertyManagerInternal.UserDefinedViewsConnectionProperty; }
	  set { PropertyManagerInternal.UserDefinedViewsConnectionProperty = value; SetValue(@"User Defined Views", value); }
	}
	[Category("")]
	[DisplayName("Use Simple Names")]
	[Description(@"Specifies whether or not simple names should be used for tables and columns.")]
	[DefaultValue(false)]
	[RefreshProperties(RefreshProperties.All)]
	public bool UseSimpleNames {
	  get { return PropertyManagerInternal.UseSimpleNamesConnectionProperty; }
	  set { PropertyManagerInternal.UseSimpleNamesConnectionProperty = value; SetValue(@"Use Simple Names", value); }
	}
	/// <summary>
	/// Typed as a string, so the 1 to 5 range is not enforced here; "7" or "abc" would be forwarded
	/// to the manager unchanged.
	/// </summary>
	[Category("Logging")]
	[DisplayName("Verbosity")]
	[Description(@"Specifies the verbosity level of the log file, which controls the amount of detail logged. Supported values range from 1 to 5.")]
	[DefaultValue(@"1")]
	[RefreshProperties(RefreshProperties.All)]
	public string Verbosity {
	  get { return PropertyManagerInternal.VerbosityConnectionProperty; }
	  set { PropertyManagerInternal.VerbosityConnectionProperty = value; SetValue(@"Verbosity", value); }
	}
	/// <summary>
	/// Last of the typed properties; same pattern as Tables and BrowsableSchemas.
	/// </summary>
	[Category("Schema")]
	[DisplayName("Views")]
	[Description(@"Optional setting that restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC .")]
	[DefaultValue(@"")]
	[RefreshProperties(RefreshProperties.All)]
	public string Views {
	  get { return PropertyManagerInternal.ViewsConnectionProperty; }
	  set { PropertyManagerInternal.ViewsConnectionProperty = value; SetValue(@"Views", value); }
	}
        public override object this[string key] {
            get {
                object value = null;
                // Lowering the case here is redundant with TryGetValue, which also removes
                // whitespace, so "Auth Scheme", "authscheme" and "AUTH SCHEME" all resolve to the
                // same entry.
                string lowerCaseKey = key.ToLowerInvariant();
                if (this.TryGetValue(lowerCaseKey, out value)) {
                    return value;
                }
                else {
                    // The exception message uses the key as the caller wrote it, not the
                    // normalized form.
                    throw InvalidKeyword(key);
                }
            }
            set {
                // Every assignment, including those the base parser makes while reading a
                // connection string, goes through TrySetValue; a false result becomes an
                // ArgumentException.
                if (!TrySetValue(key, value)) {
                    throw InvalidKeyword(key);
                }
            }
        }

        /// <summary>
        /// Empties the base store and the manager, and drops the hidden-value and user-input
        /// dictionaries so they are recreated empty on next use. The manager object itself, the
        /// cached Keys collection and the hidden-keyword list are kept.
        /// </summary>
        public override void Clear() {
            base.Clear();
            PropertyManagerInternal.Clear();
            _undocumentedProperties = null;
            _userInputProperties = null;
        }

        /// <summary>
        /// The keyword list is copied with ToArray, so later changes to the list the manager
        /// returned do not affect the cached collection.
        /// </summary>
        public override System.Collections.ICollection Keys {
            get { 
                if (_validKeyWords == null) {
                    List<string> keys = PropertyManagerInternal.GetValidKeywords();
                    _validKeyWords = new ReadOnlyCollection<string>(keys.ToArray());
                }
                return _validKeyWords;
            }
        }

        /// <summary>
        /// The key is passed unnormalized to both stores, and hidden-keyword values in
        /// UndocumentedProperties and entries in UserInputProperties are left untouched by a
        /// removal.
        /// </summary>
        public override bool Remove(string key) {
            // Both stores must report a removal for this to return true. The manager is asked even
            // when base does not hold the key.
            if (base.Remove(key) & PropertyManagerInternal.RemoveKeyword(key)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The manager is asked first; the base store is the fallback. The keyword is not
        /// normalized here, unlike in TryGetValue, and hidden keywords assigned through the indexer
        /// are kept only in UndocumentedProperties, so they are found only if the manager or base
        /// store reports them.
        /// </summary>
        public override bool ContainsKey(string keyword) {
            if(PropertyManagerInternal.ContainsKey(keyword)) {
                return true;
            }
            return base.ContainsKey(keyword);
        }

        /// <summary>
        /// Extracts the value of a CDataApp entry, defaulting to "ado". For
        /// "User=x;CDataApp=excel;Timeout=5" the match is at index 7, the next character is '=',
        /// the segment up to the following ';' is "CDataApp=excel", and "excel" is returned.
        /// </summary>
        private static string GetPlatform(string connString) {
            string platform = "ado";
            
            // The search is case-sensitive and only the first occurrence is examined; if that
            // occurrence is followed by any other character, later occurrences are not searched
            // and "ado" is returned.
            int hasPlatform = connString.IndexOf("CDataApp");
            int keywordLength = "CDataApp".Length;
            // The length test comes before indexing so a string ending in "CDataApp" does not read
            // past its end; in that case "ado" is returned. The character after the name must be a
            // space or '='.
            if (hasPlatform > -1 && hasPlatform + keywordLength < connString.Length && ((connString[hasPlatform + keywordLength] == ' ' || connString[hasPlatform + keywordLength] == '='))) {
                // The segment ends at the first ';' after the match, or at the end of the string
                // when there is none.
                int endOfPlatformKeyWord = connString.IndexOf(";", hasPlatform);
                string platformKeyWord = String.Empty;
                if (endOfPlatformKeyWord > -1) {
                    platformKeyWord = connString.Substring(hasPlatform, endOfPlatformKeyWord - hasPlatform);
                }
                else {
                    platformKeyWord = connString.Substring(hasPlatform);
                }

                // The value is everything after the first '=' and is not trimmed: "CDataApp =
                // excel" gives the segment "CDataApp = excel", '=' at index 9, and the value "
                // excel" with a leading space.
                int startOfPlatformValue = platformKeyWord.IndexOf("=");
                // An '=' at the end of the segment, as in "CDataApp=;", leaves the default "ado";
                // so does a segment with no '=' at all, such as "CDataApp ;".
                if (startOfPlatformValue > -1 && startOfPlatformValue + 1 < platformKeyWord.Length) {
                    platform = platformKeyWord.Substring(startOfPlatformValue + 1);
                }
            }

            return platform;
        }

        /// <summary>
        /// Returns the exception rather than throwing it, so callers write throw
        /// InvalidKeyword(key) and the throw site stays in the calling member.
        /// </summary>
        private Exception InvalidKeyword(string keyword) {
            return new ArgumentException(Localizer.Format(
                    "Keyword not supported: '{0}'",
                    keyword
                ));
        }

        /// <summary>
        /// Keeps two views of each assignment: the base store gets a string under the key as given,
        /// spaces included, while UserInputProperties gets the original object under the normalized
        /// key. Both typed property setters and TrySetValue end here.
        /// </summary>
        private void SetValue(string key, object value) { 
            // Null stays null; anything else uses Convert.ToString without a culture argument, so
            // an int becomes its current-culture text in the base store.
            base[key] = value == null ? null : Convert.ToString(value);
            // "Max Log File Size" becomes "maxlogfilesize" here, matching the keys TryGetValue and
            // TrySetValue use.
            string lowerCaseKey = regex.Replace(key, string.Empty).ToLowerInvariant();
            UserInputProperties.SetProperty(lowerCaseKey, value);
        }

        /// <summary>
        /// Lookup order is manager, then the fixed hidden-keyword list, then the _persist_ prefix;
        /// false is returned only when none of the three matches, with value left null.
        /// </summary>
        public override bool TryGetValue(string key, out object value) {
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            value = null;

            // Because the manager is asked first, a name it knows resolves from it even if the
            // same name also appears in the hidden-keyword list.
            if (PropertyManagerInternal.TryGetProperty(key, out value)) {
                return true;
            }

            // A listed keyword counts as present even when it was never set: true is returned with
            // a null value, so the indexer returns null instead of throwing.
            if (ProviderUndocumentedPropertyList.Contains(key)) {
                if (UndocumentedProperties.ContainsKey(key)) {
                    value = UndocumentedProperties[key];
                }
                else {
                    value = null;
                }
                return true;
            }

            // Any key with this prefix is accepted; a stored hidden value is returned, else null.
            if (key.StartsWith("_persist_")) {
                // TrySetValue has no branch for this prefix, so assigning such a key through the
                // indexer does not store it in UndocumentedProperties; these values come only from
                // code that writes that internal dictionary directly.
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Internal so other code in the assembly can read and write hidden values directly; keys
        /// must already be normalized, since the dictionary uses the default case-sensitive
        /// comparer.
        /// </summary>
        internal Dictionary<string, string> UndocumentedProperties { 
            get {
                if (_undocumentedProperties == null) {
                    _undocumentedProperties = new Dictionary<string, string>();
                }
                return _undocumentedProperties;
            }
        }

        /// <summary>
        /// Created on first use; after Clear a new, empty record is built the next time a value is
        /// set or read through here.
        /// </summary>
        internal ConnectionProperties UserInputProperties {
            get {
                if (_userInputProperties == null) {
                    _userInputProperties = new ConnectionProperties();
                }
                return _userInputProperties;
            } 
        }

        /// <summary>
        /// Built once per builder from GetDefaultUndocumentedPropertyList and reused for every
        /// lookup.
        /// </summary>
        private List<string> ProviderUndocumentedPropertyList {
            get {
                if (_providerUndocumentedPropertyList == null) {
                    _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
                }
                return _providerUndocumentedPropertyList;
            }
        }

        /// <summary>
        /// Returns a new list on each call, so no two builders share an instance. Entries are
        /// already lower case without whitespace, and List.Contains matches them exactly, so
        /// callers must pass normalized keys. Normalization removes only whitespace, so
        /// "serialization.format" keeps its dot and must be written with it.
        /// </summary>
        private static List<string> GetDefaultUndocumentedPropertyList() {
            return new List<string>(new string[]{
				"aggregateformat",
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
				"decimalroundingmode",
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
				"enableatomicbatches",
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
				"formsubmissionmode",
				"hideconnectionstringinlog",
				"hidecustomerdatainexceptions",
				"hideproperties",
				"identifierquotestring",
				"ignoretypeerrors",
				"ignoretypes",
				"includespresultcolumns",
				"includesynonyms",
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
				"maxurllength",
				"metadatabidiformatstr",
				"metadatasources",
				"minimumdatetime",
				"oauthencryptkey",
				"oauthgranttype",
				"oauthrefreshcontext",
				"odadriverclass",
				"odajndiname",
				"odapassword",
				"odapropertyconfigid",
				"odaurl",
				"odauser",
				"oemkey",
				"password",
				"pli",
				"preferreddateformats",
				"preferredtimeformats",
				"preloaddatalocation",
				"prompt",
				"providerpermissions",
				"pwd",
				"query",
				"querycache",
				"queryenginemode",
				"refreshmetadataonschemadiscovery",
				"remarksreporting",
				"replaceinvaliddateswithnull",
				"replaceinvalidtypeswithnull",
				"replaceinvalidvalueswithnull",
				"replicateignoredeletederrors",
				"replicateinterval",
				"replicatestartdate",
				"reportmetadataexceptions",
				"retrystatuscodes",
				"returncatalog",
				"returnschema",
				"returnviewsastables",
				"schemacacheduration",
				"scope",
				"selectmethod",
				"serialization.format",
				"setbigstringtryclob",
				"showlistmemberships",
				"sqldbmsname",
				"sslcert",
				"supportaccesslinkedmode",
				"supportenhancedsql",
				"supportnativedatatype",
				"supportscatalogsintabledefinitions",
				"supportsschemasintabledefinitions",
				"testconnectionservice",
				"testpooledconnection",
				"throwskeynotfound",
				"timestringformat",
				"tokenstorecontext",
				"transactionasbatch",
				"uid",
				"url",
				"usecacheinaccesslinkedmode",
				"usecolumnlabelascolumnname",
				"useinternalsecurityapi",
				"useplatformsslvalidator",
				"user",
				"useragent",
				"username",
				"userviewsschemaname",
				"validatestoredprocedureparameters",
				"webservertimeout"
            });
        }

        /// <summary>
        /// Handles every indexer assignment, including those made while the base class parses a
        /// connection string. The manager is tried first; only names it does not accept fall
        /// through to the hidden-keyword list, and anything else returns false.
        /// </summary>
        private bool TrySetValue(string key, object value) {
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            if (PropertyManagerInternal.TrySetProperty(key, value)) {
                // The base store and UserInputProperties are keyed by the manager's property name,
                // not the caller's spelling, so "authscheme=OAuth" in a connection string and the
                // AuthScheme setter both end in SetValue under the same name.
                string propertyName = PropertyManagerInternal.GetPropertyName(key);
                // When StringHelper.IsKeyWord reports the name, false is returned after
                // TrySetProperty has already returned true, so the indexer throws and SetValue is
                // skipped for that name.
                if (!StringHelper.IsKeyWord(propertyName)) {
                    SetValue(propertyName, value);
                    return true;
                }

                return false;
            }

            // Hidden keywords go only into UndocumentedProperties; they never reach the base store
            // or UserInputProperties.
            if (ProviderUndocumentedPropertyList.Contains(key)) {
                if (UndocumentedProperties.ContainsKey(key)) {
                    // A repeated keyword overwrites the earlier value, so the last assignment
                    // wins. Convert.ToString turns a null value into an empty string here.
                    UndocumentedProperties[key] = Convert.ToString(value);
                }
                else {
                    // A first assignment adds the entry; like the overwrite branch, a null value
                    // is stored as an empty string rather than null.
                    UndocumentedProperties.Add(key, Convert.ToString(value));
                }
                return true;
            }
            
            return false;
        }
    }
}
