using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Data.Common;
using System.Drawing.Design;

using System.Linq;

namespace System.Data.CData.MariaDB
{
	/// <summary>
	/// A simple class that can be used to create valid connection string for CData ADO.NET providers.
	/// It provides intellisense and strong typed properties.
	/// </summary>
	[TypeConverter(typeof(MariaDBConnectionStringBuilderPropertySorter))]
	[DefaultProperty("AuthScheme")]
	public class MariaDBConnectionStringBuilder: DbConnectionStringBuilder
	{
		private Core.PropertyManager _platPropertyManager;
		private Dictionary<string, string> _undocumentedProperties;
		private Core.UserInputPropertyMap _userInputProperties;
		private List<string> _providerUndocumentedPropertyList;

		/// <summary>
		/// Initializes a new instance of the <see cref="MariaDBConnectionStringBuilder"/> class.
		/// </summary>
		public MariaDBConnectionStringBuilder()
		: this("")
		{}

		/// <summary>
		/// Filled on the first read of Keys and never reset afterwards.
		/// </summary>
		private ReadOnlyCollection<string> _validKeyWords = null;
		private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

		/// <summary>
		/// Initializes a new instance of the <see cref="MariaDBConnectionStringBuilder"/> class.
		/// </summary>
		/// <param name="connString">The connection string that will be used to initialize the internal properties.</param>
		public MariaDBConnectionStringBuilder(string connString)
		{
			// Goes through the overriding ConnectionString setter, so the default constructor's
			// empty string leaves the property manager to be created lazily.
			ConnectionString = connString;
		}

		[Browsable(false)]
		internal Core.PropertyManager PropertyManagerInternal {
			get {
				// Created lazily with a null platform when no connection string has set one. The
				// ConnectionString setter replaces this instance whenever a non-empty string is
				// assigned.
				if (_platPropertyManager == null) {
					_platPropertyManager = Core.PropertyManager.Create(null);
				}
				return _platPropertyManager;
			}
		}

		/// <summary>
		/// Gets or sets the connection string associated with the <see cref="DbConnectionStringBuilder" /> while maintaining existing connection string attributes not accounted for in the class properties.
		/// </summary>
		/// <value>The connection string associated with the <see cref="DbConnectionStringBuilder" />.</value>
		public string ConnectionString
		{
			get
			{
				// Builds the string from the property manager's keyword list plus the hidden
				// provider keywords, not from the base dictionary. The result therefore holds only
				// keywords that this builder knows.
				Core.ConnectionStringWriter result = new Core.ConnectionStringWriter();
				foreach(string keyword in Keys)
				{
					// Keywords are lower-cased before lookup and are written out in lower case.
					string lowerKeyword = keyword.ToLowerInvariant();
					object value;
							// A keyword is skipped unless the base class reports it as one to
							// serialize and TryGetValue also resolves it. Properties that were
							// never set are thereby left out of the string.
							if ((!ShouldSerialize(lowerKeyword)) || (!TryGetValue(lowerKeyword, out value))) {
							    continue;
							}
					// Values are formatted with the invariant culture so numbers and booleans read
					// back the same on any machine. A null value is written as null rather than as
					// empty text.
					result.Set(lowerKeyword, this[lowerKeyword] == null ? null : Convert.ToString(this[lowerKeyword], global::System.Globalization.CultureInfo.InvariantCulture));
				}
				// Hidden provider keywords are written only when a value has been stored for them,
				// and they are appended after the documented ones.
				foreach (string keyword in ProviderUndocumentedPropertyList) {
					string lowerKeyword = keyword.ToLowerInvariant();
					if (!UndocumentedProperties.ContainsKey(lowerKeyword)) {
						continue;
					}
					result.Set(lowerKeyword, UndocumentedProperties[lowerKeyword]);
				}
				string text1 = result.Build();
				return text1;
			}
			set
			{
				// A null or empty value goes straight to the base class and returns early. The
				// property manager, the hidden properties and the user-input map are left as they
				// are, and GetPlatform is never called on an empty string.
				if (string.IsNullOrEmpty(value)) {
					base.ConnectionString = value;
					return;
				}
			    
				// A non-empty string replaces the property manager with one created for the
				// platform named in that string. Typed values set on this instance before this
				// point are not carried into the new manager.
				_platPropertyManager = Core.PropertyManager.Create(GetPlatform(value));
				// Every name/value pair is passed through the writer so the base class receives
				// the string in the writer's normalized form rather than the caller's raw text.
				var args = new Core.ConnectionStringParser(value);
				var modified = new Core.ConnectionStringWriter();
				Core.ConnectionStringPair arg;
				// The parser returns null once no pairs are left. When a keyword repeats, later
				// pairs go to the same writer through Set.
				while((arg = args.Next()) != null) {
					modified.Set(arg.Name, arg.Value);
				}
				base.ConnectionString = modified.Build();
			}
		}
		/// <summary>
		/// Set the value of the Allow User Variables connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>When set to True, user variables (prefixed by an @) can be used in SQL queries.</para>
		/// </remarks>
		
		[Description("When set to True, user variables (prefixed by an @) can be used in SQL queries.")]
		[Category("")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Allow User Variables")]
		public bool AllowUserVariables { 
			get {
				return this.PropertyManagerInternal.AllowUserVariables;
			}
			set {
				// Typed setters update the property manager first and then call SetValue. Getters
				// read only from the property manager, so the base dictionary and the user-input
				// map are kept as mirrors for serialization. The same order holds for every
				// property below.
				this.PropertyManagerInternal.AllowUserVariables = value;
				SetValue("Allow User Variables", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Auth Scheme connection property.
		/// </summary>
		/// <value>Password,NTLM,AzureAD,AzurePassword,AzureMSI,LDAP</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The scheme used for authentication.</para><para>Accepted entries are Password, AzureAD, AzurePassword, AzureMSI, and LDAP</para>
		/// </remarks>
		
		[Description("The scheme used for authentication. Accepted entries are Password, AzureAD, AzurePassword, AzureMSI, and LDAP.")]
		[Category("Authentication")]
		[DefaultValue("Password")]
		[CandidateValue("Password,NTLM,AzureAD,AzurePassword,AzureMSI,LDAP")]
		[TypeConverter(typeof(MariaDBConnectionStringBuilderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Auth Scheme")]
		public string AuthScheme { 
			get {
				return this.PropertyManagerInternal.AuthScheme;
			}
			set {
				this.PropertyManagerInternal.AuthScheme = value;
				SetValue("Auth Scheme", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Auto Cache connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .</para>
		/// </remarks>
		
		[Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
		[Category("Caching")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Auto Cache")]
		public bool AutoCache { 
			get {
				return this.PropertyManagerInternal.AutoCache;
			}
			set {
				this.PropertyManagerInternal.AutoCache = value;
				SetValue("Auto Cache", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Azure Tenant connection property.
		/// </summary>
		/// <value>The Azure tenant ID.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The Microsoft Online tenant being used to access data.If not specified, your default tenant is used.</para>
		/// </remarks>
		
		[Description("The Microsoft Online tenant being used to access data. If not specified, your default tenant is used.")]
		[Category("Azure Authentication")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Azure Tenant")]
		[MyBrowsable()]
		public string AzureTenant { 
			get {
				return this.PropertyManagerInternal.AzureTenant;
			}
			set {
				this.PropertyManagerInternal.AzureTenant = value;
				SetValue("Azure Tenant", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Batch Size connection property.
		/// </summary>
		/// <value>The maximum size of each batch operation to submit.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The maximum size of each batch operation to submit.</para>
		/// </remarks>
		
		[Description("The maximum size of each batch operation to submit.")]
		[Category("")]
		[DefaultValue(0)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Batch Size")]
		public int BatchSize { 
			get {
				return this.PropertyManagerInternal.BatchSize;
			}
			set {
				this.PropertyManagerInternal.BatchSize = value;
				SetValue("Batch Size", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Browsable Schemas connection property.
		/// </summary>
		/// <value>A comma-separated list of database/schema names.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.</para>
		/// </remarks>
		
		[Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
		[Category("Schema")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Browsable Schemas")]
		public string BrowsableSchemas { 
			get {
				return this.PropertyManagerInternal.BrowsableSchemas;
			}
			set {
				this.PropertyManagerInternal.BrowsableSchemas = value;
				SetValue("Browsable Schemas", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Cache Connection connection property.
		/// </summary>
		/// <value>A semicolon-separated connection string.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The connection string for the cache database.</para><para>This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.</para>
		/// </remarks>
		
		[Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
		[Category("Caching")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Cache Connection")]
		public string CacheConnection { 
			get {
				return this.PropertyManagerInternal.CacheConnection;
			}
			set {
				this.PropertyManagerInternal.CacheConnection = value;
				SetValue("Cache Connection", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Cache Location connection property.
		/// </summary>
		/// <value>A path on the file system.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Specifies the path to the cache when caching to a file.</para>
		/// </remarks>
		
		[Description("Specifies the path to the cache when caching to a file.")]
		[Category("Caching")]
		[DefaultValue("%APPDATA%\\CData\\MariaDB Data Provider")]
		[Editor(typeof(FolderSelector), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Cache Location")]
		public string CacheLocation { 
			get {
				return this.PropertyManagerInternal.CacheLocation;
			}
			set {
				this.PropertyManagerInternal.CacheLocation = value;
				SetValue("Cache Location", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Cache Metadata connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>This property determines whether or not to cache the table metadata to a file store.</para>
		/// </remarks>
		
		[Description("This property determines whether or not to cache the table metadata to a file store.")]
		[Category("Caching")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Cache Metadata")]
		public bool CacheMetadata { 
			get {
				return this.PropertyManagerInternal.CacheMetadata;
			}
			set {
				this.PropertyManagerInternal.CacheMetadata = value;
				SetValue("Cache Metadata", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Cache Provider connection property.
		/// </summary>
		/// <value>The name of a .NET data provider.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The name of the provider to be used to cache data.</para>
		/// </remarks>
		
		[Description("The name of the provider to be used to cache data.")]
		[Category("Caching")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Cache Provider")]
		public string CacheProvider { 
			get {
				return this.PropertyManagerInternal.CacheProvider;
			}
			set {
				this.PropertyManagerInternal.CacheProvider = value;
				SetValue("Cache Provider", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Cache Tolerance connection property.
		/// </summary>
		/// <value>The tolerance for stale data in the cache specified in seconds.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The tolerance for stale data in the cache specified in seconds when using AutoCache .</para>
		/// </remarks>
		
		[Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
		[Category("Caching")]
		[DefaultValue(600)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Cache Tolerance")]
		public int CacheTolerance { 
			get {
				return this.PropertyManagerInternal.CacheTolerance;
			}
			set {
				this.PropertyManagerInternal.CacheTolerance = value;
				SetValue("Cache Tolerance", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Connection Life Time connection property.
		/// </summary>
		/// <value>The maximum lifetime of a connection in seconds.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The maximum lifetime of a connection in seconds.</para><para>Once the time has elapsed, the connection object is disposed.</para>
		/// </remarks>
		
		[Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
		[Category("")]
		[DefaultValue(0)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Connection Life Time")]
		public int ConnectionLifeTime { 
			get {
				return this.PropertyManagerInternal.ConnectionLifeTime;
			}
			set {
				this.PropertyManagerInternal.ConnectionLifeTime = value;
				SetValue("Connection Life Time", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Database connection property.
		/// </summary>
		/// <value>A schema name.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The name of the MariaDB database.</para>
		/// </remarks>
		
		[Description("The name of the MariaDB database.")]
		[Category("Authentication")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Database")]
		[MyBrowsable()]
		public string Database { 
			get {
				return this.PropertyManagerInternal.Database;
			}
			set {
				this.PropertyManagerInternal.Database = value;
				SetValue("Database", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Domain connection property.
		/// </summary>
		/// <value>A string containing the name of the domain to be used.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The name of the domain for a Windows (NTLM) security login.</para>
		/// </remarks>
		
		[Description("The name of the domain for a Windows (NTLM) security login.")]
		[Category("Authentication")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Domain")]
		public string Domain { 
			get {
				return this.PropertyManagerInternal.Domain;
			}
			set {
				this.PropertyManagerInternal.Domain = value;
				SetValue("Domain", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Firewall Password connection property.
		/// </summary>
		/// <value>A user-provided password for authenticating to a proxy-based firewall.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>A password used to authenticate to a proxy-based firewall.</para>
		/// </remarks>
		
		[Description("A password used to authenticate to a proxy-based firewall.")]
		[Category("Firewall")]
		[PasswordPropertyText(true)]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Firewall Password")]
		public string FirewallPassword { 
			get {
				return this.PropertyManagerInternal.FirewallPassword;
			}
			set {
				this.PropertyManagerInternal.FirewallPassword = value;
				SetValue("Firewall Password", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Firewall Port connection property.
		/// </summary>
		/// <value>The TCP port for a proxy-based firewall.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The TCP port for a proxy-based firewall.</para>
		/// </remarks>
		
		[Description("The TCP port for a proxy-based firewall.")]
		[Category("Firewall")]
		[DefaultValue(0)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Firewall Port")]
		public int FirewallPort { 
			get {
				return this.PropertyManagerInternal.FirewallPort;
			}
			set {
				this.PropertyManagerInternal.FirewallPort = value;
				SetValue("Firewall Port", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Firewall Server connection property.
		/// </summary>
		/// <value>The host name or IP address of a proxy-based firewall.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The name or IP address of a proxy-based firewall.</para>
		/// </remarks>
		
		[Description("The name or IP address of a proxy-based firewall.")]
		[Category("Firewall")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Firewall Server")]
		public string FirewallServer { 
			get {
				return this.PropertyManagerInternal.FirewallServer;
			}
			set {
				this.PropertyManagerInternal.FirewallServer = value;
				SetValue("Firewall Server", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Firewall Type connection property.
		/// </summary>
		/// <value>NONE, TUNNEL, SOCKS4, or SOCKS5</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The protocol used by a proxy-based firewall.</para>
		/// </remarks>
		
		[Description("The protocol used by a proxy-based firewall.")]
		[Category("Firewall")]
		[DefaultValue("NONE")]
		[CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
		[TypeConverter(typeof(MariaDBConnectionStringBuilderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Firewall Type")]
		public string FirewallType { 
			get {
				return this.PropertyManagerInternal.FirewallType;
			}
			set {
				this.PropertyManagerInternal.FirewallType = value;
				SetValue("Firewall Type", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Firewall User connection property.
		/// </summary>
		/// <value>A user name for authenticating to a proxy-based firewall.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The user name to use to authenticate with a proxy-based firewall.</para>
		/// </remarks>
		
		[Description("The user name to use to authenticate with a proxy-based firewall.")]
		[Category("Firewall")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Firewall User")]
		public string FirewallUser { 
			get {
				return this.PropertyManagerInternal.FirewallUser;
			}
			set {
				this.PropertyManagerInternal.FirewallUser = value;
				SetValue("Firewall User", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Initiate OAuth connection property.
		/// </summary>
		/// <value>OFF, REFRESH, or GETANDREFRESH</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.</para>
		/// </remarks>
		
		[Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
		[Category("OAuth")]
		[DefaultValue("OFF")]
		[CandidateValue("OFF,REFRESH,GETANDREFRESH")]
		[TypeConverter(typeof(MariaDBConnectionStringBuilderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Initiate OAuth")]
		public string InitiateOAuth { 
			get {
				return this.PropertyManagerInternal.InitiateOAuth;
			}
			set {
				this.PropertyManagerInternal.InitiateOAuth = value;
				SetValue("Initiate OAuth", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Location connection property.
		/// </summary>
		/// <value>A pathname to the folder.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>A path to the directory that contains the schema files defining tables, views, and stored procedures.</para>
		/// </remarks>
		
		[Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
		[Category("Schema")]
		[DefaultValue("%APPDATA%\\CData\\MariaDB Data Provider\\Schema")]
		[Editor(typeof(FolderSelector), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Location")]
		public string Location { 
			get {
				return this.PropertyManagerInternal.Location;
			}
			set {
				this.PropertyManagerInternal.Location = value;
				SetValue("Location", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Logfile connection property.
		/// </summary>
		/// <value>A fully qualified filename.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>A filepath which designates the name and location of the log file.</para>
		/// </remarks>
		
		[Description("A filepath which designates the name and location of the log file.")]
		[Category("Logging")]
		[DefaultValue("")]
		[Editor(typeof(FileSelector), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Logfile")]
		public string Logfile { 
			get {
				return this.PropertyManagerInternal.Logfile;
			}
			set {
				this.PropertyManagerInternal.Logfile = value;
				SetValue("Logfile", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Log Modules connection property.
		/// </summary>
		/// <value>A comma-separated list of core modules.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Core modules to be included in the log file.</para>
		/// </remarks>
		
		[Description("Core modules to be included in the log file.")]
		[Category("Logging")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Log Modules")]
		public string LogModules { 
			get {
				return this.PropertyManagerInternal.LogModules;
			}
			set {
				this.PropertyManagerInternal.LogModules = value;
				SetValue("Log Modules", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Max Log File Count connection property.
		/// </summary>
		/// <value>A string containing the maximum number of log files.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>A string specifying the maximum file count of log files.</para>
		/// </remarks>
		
		[Description("A string specifying the maximum file count of log files.")]
		[Category("Logging")]
		[DefaultValue(-1)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Max Log File Count")]
		public int MaxLogFileCount { 
			get {
				return this.PropertyManagerInternal.MaxLogFileCount;
			}
			set {
				this.PropertyManagerInternal.MaxLogFileCount = value;
				SetValue("Max Log File Count", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Max Log File Size connection property.
		/// </summary>
		/// <value>A string containing the maximum size of a log file.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>A string specifying the maximum size in bytes for a log file (for example, 10 MB).</para>
		/// </remarks>
		
		[Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
		[Category("Logging")]
		[DefaultValue("100MB")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Max Log File Size")]
		public string MaxLogFileSize { 
			get {
				return this.PropertyManagerInternal.MaxLogFileSize;
			}
			set {
				this.PropertyManagerInternal.MaxLogFileSize = value;
				SetValue("Max Log File Size", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Max Rows connection property.
		/// </summary>
		/// <value>An integer &gt;= -1.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Limits the number of rows returned when no aggregation or GROUP BY is used in the query. This takes precedence over LIMIT clauses.</para>
		/// </remarks>
		
		[Description("Limits the number of rows returned when no aggregation or GROUP BY is used in the query. This takes precedence over LIMIT clauses.")]
		[Category("")]
		[DefaultValue(-1)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Max Rows")]
		public int MaxRows { 
			get {
				return this.PropertyManagerInternal.MaxRows;
			}
			set {
				this.PropertyManagerInternal.MaxRows = value;
				SetValue("Max Rows", value);
			}
		}
		
		/// <summary>
		/// Set the value of the NTLM Version connection property.
		/// </summary>
		/// <value>1 or 2</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The NTLM version.</para>
		/// </remarks>
		
		[Description("The NTLM version.")]
		[Category("Authentication")]
		[DefaultValue("1")]
		[CandidateValue("1,2")]
		[TypeConverter(typeof(MariaDBConnectionStringBuilderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("NTLM Version")]
		public string NTLMVersion { 
			get {
				return this.PropertyManagerInternal.NTLMVersion;
			}
			set {
				this.PropertyManagerInternal.NTLMVersion = value;
				SetValue("NTLM Version", value);
			}
		}
		
		/// <summary>
		/// Set the value of the OAuth Access Token connection property.
		/// </summary>
		/// <value>The access token for your app.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The access token for connecting using OAuth.</para>
		/// </remarks>
		
		[Description("The access token for connecting using OAuth.")]
		[Category("OAuth")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("OAuth Access Token")]
		public string OAuthAccessToken { 
			get {
				return this.PropertyManagerInternal.OAuthAccessToken;
			}
			set {
				this.PropertyManagerInternal.OAuthAccessToken = value;
				SetValue("OAuth Access Token", value);
			}
		}
		
		/// <summary>
		/// Set the value of the OAuth Client Id connection property.
		/// </summary>
		/// <value>The client Id assigned by the OAuth authorization server when you register your application.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The client Id assigned when you register your application with an OAuth authorization server.</para>
		/// </remarks>
		
		[Description("The client Id assigned when you register your application with an OAuth authorization server.")]
		[Category("OAuth")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("OAuth Client Id")]
		public string OAuthClientId { 
			get {
				return this.PropertyManagerInternal.OAuthClientId;
			}
			set {
				this.PropertyManagerInternal.OAuthClientId = value;
				SetValue("OAuth Client Id", value);
			}
		}
		
		/// <summary>
		/// Set the value of the OAuth Client Secret connection property.
		/// </summary>
		/// <value>The client secret assigned by the OAuth authorization server when you register your application.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The client secret assigned when you register your application with an OAuth authorization server.</para>
		/// </remarks>
		
		[Description("The client secret assigned when you register your application with an OAuth authorization server.")]
		[Category("OAuth")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("OAuth Client Secret")]
		public string OAuthClientSecret { 
			get {
				return this.PropertyManagerInternal.OAuthClientSecret;
			}
			set {
				this.PropertyManagerInternal.OAuthClientSecret = value;
				SetValue("OAuth Client Secret", value);
			}
		}
		
		/// <summary>
		/// Set the value of the OAuth Expires In connection property.
		/// </summary>
		/// <value>The lifetime in seconds of the AccessToken.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The lifetime in seconds of the OAuth AccessToken.</para>
		/// </remarks>
		
		[Description("The lifetime in seconds of the OAuth AccessToken.")]
		[Category("OAuth")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("OAuth Expires In")]
		public string OAuthExpiresIn { 
			get {
				return this.PropertyManagerInternal.OAuthExpiresIn;
			}
			set {
				this.PropertyManagerInternal.OAuthExpiresIn = value;
				SetValue("OAuth Expires In", value);
			}
		}
		
		/// <summary>
		/// Set the value of the OAuth Settings Location connection property.
		/// </summary>
		/// <value>A path on the file system or 'memory://' followed by the name of a variable in memory.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH .Alternatively, you can hold this location in memory by specifying a value starting with 'memory://'.</para>
		/// </remarks>
		
		[Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH . Alternatively, you can hold this location in memory by specifying a value starting with 'memory://'.")]
		[Category("OAuth")]
		[DefaultValue("%APPDATA%\\CData\\MariaDB Data Provider\\OAuthSettings.txt")]
		[Editor(typeof(FileSelector), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("OAuth Settings Location")]
		public string OAuthSettingsLocation { 
			get {
				return this.PropertyManagerInternal.OAuthSettingsLocation;
			}
			set {
				this.PropertyManagerInternal.OAuthSettingsLocation = value;
				SetValue("OAuth Settings Location", value);
			}
		}
		
		/// <summary>
		/// Set the value of the OAuth Token Timestamp connection property.
		/// </summary>
		/// <value>The Unix epoch timestamp in milliseconds when the current Access Token was created.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The Unix epoch timestamp in milliseconds when the current Access Token was created.</para>
		/// </remarks>
		
		[Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
		[Category("OAuth")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("OAuth Token Timestamp")]
		public string OAuthTokenTimestamp { 
			get {
				return this.PropertyManagerInternal.OAuthTokenTimestamp;
			}
			set {
				this.PropertyManagerInternal.OAuthTokenTimestamp = value;
				SetValue("OAuth Token Timestamp", value);
			}
		}
		
		/// <summary>
		/// Set the value of the OAuth Verifier connection property.
		/// </summary>
		/// <value>The verifier code returned from the OAuth authorization URL.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The verifier code returned from the OAuth authorization URL.</para>
		/// </remarks>
		
		[Description("The verifier code returned from the OAuth authorization URL.")]
		[Category("OAuth")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("OAuth Verifier")]
		public string OAuthVerifier { 
			get {
				return this.PropertyManagerInternal.OAuthVerifier;
			}
			set {
				this.PropertyManagerInternal.OAuthVerifier = value;
				SetValue("OAuth Verifier", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Offline connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Use offline mode to get the data from the cache instead of the live source.</para>
		/// </remarks>
		
		[Description("Use offline mode to get the data from the cache instead of the live source.")]
		[Category("Caching")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Offline")]
		public bool Offline { 
			get {
				return this.PropertyManagerInternal.Offline;
			}
			set {
				this.PropertyManagerInternal.Offline = value;
				SetValue("Offline", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Other connection property.
		/// </summary>
		/// <value>A comma-separated list of name-value pairs.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>These hidden properties are used only in specific use cases.</para>
		/// </remarks>
		
		[Description("These hidden properties are used only in specific use cases.")]
		[Category("")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Other")]
		public string Other { 
			get {
				return this.PropertyManagerInternal.Other;
			}
			set {
				this.PropertyManagerInternal.Other = value;
				SetValue("Other", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Password connection property.
		/// </summary>
		/// <value>The value of the password.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The password used to authenticate the user.</para>
		/// </remarks>
		
		[Description("The password used to authenticate the user.")]
		[Category("Authentication")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Password")]
		[PasswordPropertyText(true)]
		[MyBrowsable()]
		public string Password { 
			get {
				return this.PropertyManagerInternal.Password;
			}
			set {
				this.PropertyManagerInternal.Password = value;
				SetValue("Password", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Pool Idle Timeout connection property.
		/// </summary>
		/// <value>The allowed idle time for a connection before it is closed, in seconds.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The allowed idle time for a connection before it is closed.</para>
		/// </remarks>
		
		[Description("The allowed idle time for a connection before it is closed.")]
		[Category("")]
		[DefaultValue(60)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Pool Idle Timeout")]
		public int PoolIdleTimeout { 
			get {
				return this.PropertyManagerInternal.PoolIdleTimeout;
			}
			set {
				this.PropertyManagerInternal.PoolIdleTimeout = value;
				SetValue("Pool Idle Timeout", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Pool Max Size connection property.
		/// </summary>
		/// <value>The maximum connections in the pool.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The maximum connections in the pool.</para>
		/// </remarks>
		
		[Description("The maximum connections in the pool.")]
		[Category("")]
		[DefaultValue(100)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Pool Max Size")]
		public int PoolMaxSize { 
			get {
				return this.PropertyManagerInternal.PoolMaxSize;
			}
			set {
				this.PropertyManagerInternal.PoolMaxSize = value;
				SetValue("Pool Max Size", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Pool Min Size connection property.
		/// </summary>
		/// <value>The minimum number of connections in the pool.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The minimum number of connections in the pool.</para>
		/// </remarks>
		
		[Description("The minimum number of connections in the pool.")]
		[Category("")]
		[DefaultValue(1)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Pool Min Size")]
		public int PoolMinSize { 
			get {
				return this.PropertyManagerInternal.PoolMinSize;
			}
			set {
				this.PropertyManagerInternal.PoolMinSize = value;
				SetValue("Pool Min Size", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Pool Wait Time connection property.
		/// </summary>
		/// <value>The max seconds to wait for an available connection.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The max seconds to wait for an available connection.</para>
		/// </remarks>
		
		[Description("The max seconds to wait for an available connection.")]
		[Category("")]
		[DefaultValue(60)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Pool Wait Time")]
		public int PoolWaitTime { 
			get {
				return this.PropertyManagerInternal.PoolWaitTime;
			}
			set {
				this.PropertyManagerInternal.PoolWaitTime = value;
				SetValue("Pool Wait Time", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Port connection property.
		/// </summary>
		/// <value>An integer &gt;= 0.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The port of the MariaDB server.</para>
		/// </remarks>
		
		[Description("The port of the MariaDB server.")]
		[Category("Authentication")]
		[DefaultValue("3306")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Port")]
		[MyBrowsable()]
		public string Port { 
			get {
				return this.PropertyManagerInternal.Port;
			}
			set {
				this.PropertyManagerInternal.Port = value;
				SetValue("Port", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Query Passthrough connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>This option passes the query to the MariaDB server as is.</para>
		/// </remarks>
		
		[Description("This option passes the query to the MariaDB server as is.")]
		[Category("")]
		[DefaultValue(true)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Query Passthrough")]
		public bool QueryPassthrough { 
			get {
				return this.PropertyManagerInternal.QueryPassthrough;
			}
			set {
				this.PropertyManagerInternal.QueryPassthrough = value;
				SetValue("Query Passthrough", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Readonly connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>You can use this property to enforce read-only access to MariaDB from the provider.</para>
		/// </remarks>
		
		[Description("You can use this property to enforce read-only access to MariaDB from the provider.")]
		[Category("")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Readonly")]
		public bool Readonly { 
			get {
				return this.PropertyManagerInternal.Readonly;
			}
			set {
				this.PropertyManagerInternal.Readonly = value;
				SetValue("Readonly", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Replace Invalid Dates With Null connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Whether or not to return an invalid Date value as NULL.</para>
		/// </remarks>
		
		[Description("Whether or not to return an invalid Date value as NULL.")]
		[Category("")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Replace Invalid Dates With Null")]
		public bool ReplaceInvalidDatesWithNull { 
			get {
				return this.PropertyManagerInternal.ReplaceInvalidDatesWithNull;
			}
			set {
				this.PropertyManagerInternal.ReplaceInvalidDatesWithNull = value;
				SetValue("Replace Invalid Dates With Null", value);
			}
		}
		
		/// <summary>
		/// Set the value of the RTK connection property.
		/// </summary>
		/// <value>The runtime key used for licensing.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The runtime key used for licensing.</para>
		/// </remarks>
		
		[Description("The runtime key used for licensing.")]
		[Category("")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("RTK")]
		public string RTK { 
			get {
				return this.PropertyManagerInternal.RTK;
			}
			set {
				this.PropertyManagerInternal.RTK = value;
				SetValue("RTK", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Server connection property.
		/// </summary>
		/// <value>The value of the server.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The host name or IP address of the server.</para>
		/// </remarks>
		
		[Description("The host name or IP address of the server.")]
		[Category("Authentication")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Server")]
		[MyBrowsable()]
		public string Server { 
			get {
				return this.PropertyManagerInternal.Server;
			}
			set {
				this.PropertyManagerInternal.Server = value;
				SetValue("Server", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Server Time Zone connection property.
		/// </summary>
		/// <value>A string containing the server time zone id.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Specify a specific server time zone id of current platform(.Net or Java) by user.</para>
		/// </remarks>
		
		[Description("Specify a specific server time zone id of current platform(.Net or Java) by user.")]
		[Category("")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Server Time Zone")]
		public string ServerTimeZone { 
			get {
				return this.PropertyManagerInternal.ServerTimeZone;
			}
			set {
				this.PropertyManagerInternal.ServerTimeZone = value;
				SetValue("Server Time Zone", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Auth Mode connection property.
		/// </summary>
		/// <value>None, Password, or Public_Key</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The authentication method used when establishing an SSH Tunnel to the service.</para>
		/// </remarks>
		
		[Description("The authentication method used when establishing an SSH Tunnel to the service.")]
		[Category("SSH")]
		[DefaultValue("Password")]
		[CandidateValue("None,Password,Public_Key")]
		[TypeConverter(typeof(MariaDBConnectionStringBuilderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Auth Mode")]
		public string SSHAuthMode { 
			get {
				return this.PropertyManagerInternal.SSHAuthMode;
			}
			set {
				this.PropertyManagerInternal.SSHAuthMode = value;
				SetValue("SSH Auth Mode", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Client Cert connection property.
		/// </summary>
		/// <value>The name of the certificate store for the client certificate.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>A certificate to be used for authenticating the SSHUser.</para>
		/// </remarks>
		
		[Description("A certificate to be used for authenticating the SSHUser.")]
		[Category("SSH")]
		[DefaultValue("")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Client Cert")]
		public string SSHClientCert { 
			get {
				return this.PropertyManagerInternal.SSHClientCert;
			}
			set {
				this.PropertyManagerInternal.SSHClientCert = value;
				SetValue("SSH Client Cert", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Client Cert Password connection property.
		/// </summary>
		/// <value>The password for the client certificate.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The password of the SSHClientCert key if it has one.</para>
		/// </remarks>
		
		[Description("The password of the SSHClientCert key if it has one.")]
		[Category("SSH")]
		[DefaultValue("")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Client Cert Password")]
		public string SSHClientCertPassword { 
			get {
				return this.PropertyManagerInternal.SSHClientCertPassword;
			}
			set {
				this.PropertyManagerInternal.SSHClientCertPassword = value;
				SetValue("SSH Client Cert Password", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Client Cert Subject connection property.
		/// </summary>
		/// <value>The subject of the certificate used for client authentication.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The subject of the SSH client certificate.</para>
		/// </remarks>
		
		[Description("The subject of the SSH client certificate.")]
		[Category("SSH")]
		[DefaultValue("*")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Client Cert Subject")]
		public string SSHClientCertSubject { 
			get {
				return this.PropertyManagerInternal.SSHClientCertSubject;
			}
			set {
				this.PropertyManagerInternal.SSHClientCertSubject = value;
				SetValue("SSH Client Cert Subject", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Client Cert Type connection property.
		/// </summary>
		/// <value>USER, MACHINE, PFXFILE, PFXBLOB, JKSFILE, JKSBLOB, PEMKEY_FILE, PEMKEY_BLOB, PPKFILE, PPKBLOB, XMLFILE, or XMLBLOB</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The type of SSHClientCert private key.</para>
		/// </remarks>
		
		[Description("The type of SSHClientCert private key.")]
		[Category("SSH")]
		[DefaultValue("PEMKEY_FILE")]
		[CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB")]
		[TypeConverter(typeof(MariaDBConnectionStringBuilderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Client Cert Type")]
		public string SSHClientCertType { 
			get {
				return this.PropertyManagerInternal.SSHClientCertType;
			}
			set {
				this.PropertyManagerInternal.SSHClientCertType = value;
				SetValue("SSH Client Cert Type", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Password connection property.
		/// </summary>
		/// <value>The SSHPassword value.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The SSH password.</para>
		/// </remarks>
		
		[Description("The SSH password.")]
		[Category("SSH")]
		[DefaultValue("")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Password")]
		public string SSHPassword { 
			get {
				return this.PropertyManagerInternal.SSHPassword;
			}
			set {
				this.PropertyManagerInternal.SSHPassword = value;
				SetValue("SSH Password", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Port connection property.
		/// </summary>
		/// <value>The SSHPort value.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The SSH port.</para>
		/// </remarks>
		
		[Description("The SSH port.")]
		[Category("SSH")]
		[DefaultValue("22")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Port")]
		public string SSHPort { 
			get {
				return this.PropertyManagerInternal.SSHPort;
			}
			set {
				this.PropertyManagerInternal.SSHPort = value;
				SetValue("SSH Port", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Server connection property.
		/// </summary>
		/// <value>The SSHServer value.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The SSH server.</para>
		/// </remarks>
		
		[Description("The SSH server.")]
		[Category("SSH")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Server")]
		public string SSHServer { 
			get {
				return this.PropertyManagerInternal.SSHServer;
			}
			set {
				this.PropertyManagerInternal.SSHServer = value;
				SetValue("SSH Server", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH Server Fingerprint connection property.
		/// </summary>
		/// <value>The SSHServerFingerprint value.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The SSH server fingerprint.</para>
		/// </remarks>
		
		[Description("The SSH server fingerprint.")]
		[Category("SSH")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH Server Fingerprint")]
		public string SSHServerFingerprint { 
			get {
				return this.PropertyManagerInternal.SSHServerFingerprint;
			}
			set {
				this.PropertyManagerInternal.SSHServerFingerprint = value;
				SetValue("SSH Server Fingerprint", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSH User connection property.
		/// </summary>
		/// <value>The SSHUser value.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The SSH user.</para>
		/// </remarks>
		
		[Description("The SSH user.")]
		[Category("SSH")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSH User")]
		public string SSHUser { 
			get {
				return this.PropertyManagerInternal.SSHUser;
			}
			set {
				this.PropertyManagerInternal.SSHUser = value;
				SetValue("SSH User", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSL Client Cert connection property.
		/// </summary>
		/// <value>The name of the certificate store for the client certificate.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).</para>
		/// </remarks>
		
		[Description("The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).")]
		[Category("SSL")]
		[DefaultValue("")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSL Client Cert")]
		public string SSLClientCert { 
			get {
				return this.PropertyManagerInternal.SSLClientCert;
			}
			set {
				this.PropertyManagerInternal.SSLClientCert = value;
				SetValue("SSL Client Cert", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSL Client Cert Password connection property.
		/// </summary>
		/// <value>The password for the client certificate.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The password for the TLS/SSL client certificate.</para>
		/// </remarks>
		
		[Description("The password for the TLS/SSL client certificate.")]
		[Category("SSL")]
		[DefaultValue("")]
		[PasswordPropertyText(true)]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSL Client Cert Password")]
		public string SSLClientCertPassword { 
			get {
				return this.PropertyManagerInternal.SSLClientCertPassword;
			}
			set {
				this.PropertyManagerInternal.SSLClientCertPassword = value;
				SetValue("SSL Client Cert Password", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSL Client Cert Subject connection property.
		/// </summary>
		/// <value>The subject of the client certificate.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The subject of the TLS/SSL client certificate.</para>
		/// </remarks>
		
		[Description("The subject of the TLS/SSL client certificate.")]
		[Category("SSL")]
		[DefaultValue("*")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSL Client Cert Subject")]
		public string SSLClientCertSubject { 
			get {
				return this.PropertyManagerInternal.SSLClientCertSubject;
			}
			set {
				this.PropertyManagerInternal.SSLClientCertSubject = value;
				SetValue("SSL Client Cert Subject", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSL Client Cert Type connection property.
		/// </summary>
		/// <value>USER, MACHINE, PFXFILE, PFXBLOB, JKSFILE, JKSBLOB, PEMKEY_FILE, PEMKEY_BLOB, PUBLIC_KEY_FILE, PUBLIC_KEY_BLOB, SSHPUBLIC_KEY_FILE, SSHPUBLIC_KEY_BLOB, P7BFILE, PPKFILE, XMLFILE, XMLBLOB, BCFKSFILE, or BCFKSBLOB</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The type of key store containing the TLS/SSL client certificate.</para>
		/// </remarks>
		
		[Description("The type of key store containing the TLS/SSL client certificate.")]
		[Category("SSL")]
		[DefaultValue("USER")]
		[CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,BCFKSFILE,BCFKSBLOB")]
		[TypeConverter(typeof(MariaDBConnectionStringBuilderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSL Client Cert Type")]
		public string SSLClientCertType { 
			get {
				return this.PropertyManagerInternal.SSLClientCertType;
			}
			set {
				this.PropertyManagerInternal.SSLClientCertType = value;
				SetValue("SSL Client Cert Type", value);
			}
		}
		
		/// <summary>
		/// Set the value of the SSL Server Cert connection property.
		/// </summary>
		/// <value>A string containing a PEM- or DER-encoded certificate.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The certificate to be accepted from the server when connecting using TLS/SSL.</para>
		/// </remarks>
		
		[Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
		[Category("SSL")]
		[DefaultValue("")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("SSL Server Cert")]
		public string SSLServerCert { 
			get {
				return this.PropertyManagerInternal.SSLServerCert;
			}
			set {
				this.PropertyManagerInternal.SSLServerCert = value;
				SetValue("SSL Server Cert", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Tables connection property.
		/// </summary>
		/// <value>A comma-separated list of table names.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.</para>
		/// </remarks>
		
		[Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
		[Category("Schema")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Tables")]
		public string Tables { 
			get {
				return this.PropertyManagerInternal.Tables;
			}
			set {
				this.PropertyManagerInternal.Tables = value;
				SetValue("Tables", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Timeout connection property.
		/// </summary>
		/// <value>The value in seconds until the timeout error is thrown.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The value in seconds until the connection timeout error is thrown.</para>
		/// </remarks>
		
		[Description("The value in seconds until the connection timeout error is thrown.")]
		[Category("")]
		[DefaultValue(30)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Timeout")]
		public int Timeout { 
			get {
				return this.PropertyManagerInternal.Timeout;
			}
			set {
				this.PropertyManagerInternal.Timeout = value;
				SetValue("Timeout", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Use Connection Pooling connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>This property enables connection pooling.</para>
		/// </remarks>
		
		[Description("This property enables connection pooling.")]
		[Category("")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Use Connection Pooling")]
		public bool UseConnectionPooling { 
			get {
				return this.PropertyManagerInternal.UseConnectionPooling;
			}
			set {
				this.PropertyManagerInternal.UseConnectionPooling = value;
				SetValue("Use Connection Pooling", value);
			}
		}
		
		/// <summary>
		/// Set the value of the User connection property.
		/// </summary>
		/// <value>A string containing the user id.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The MariaDB user account used to authenticate.</para>
		/// </remarks>
		
		[Description("The MariaDB user account used to authenticate.")]
		[Category("Authentication")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("User")]
		[MyBrowsable()]
		public string User { 
			get {
				return this.PropertyManagerInternal.User;
			}
			set {
				this.PropertyManagerInternal.User = value;
				SetValue("User", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Use SSH connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Whether to tunnel the MariaDB connection over SSH. Use SSH.</para>
		/// </remarks>
		
		[Description("Whether to tunnel the MariaDB connection over SSH. Use SSH.")]
		[Category("SSH")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Use SSH")]
		public bool UseSSH { 
			get {
				return this.PropertyManagerInternal.UseSSH;
			}
			set {
				this.PropertyManagerInternal.UseSSH = value;
				SetValue("Use SSH", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Use SSL connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>This field sets whether SSL is enabled.</para>
		/// </remarks>
		
		[Description("This field sets whether SSL is enabled.")]
		[Category("Authentication")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Use SSL")]
		public bool UseSSL { 
			get {
				return this.PropertyManagerInternal.UseSSL;
			}
			set {
				this.PropertyManagerInternal.UseSSL = value;
				SetValue("Use SSL", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Verbosity connection property.
		/// </summary>
		/// <value>1,2,3,4, or 5</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>The verbosity level that determines the amount of detail included in the log file.</para>
		/// </remarks>
		
		[Description("The verbosity level that determines the amount of detail included in the log file.")]
		[Category("Logging")]
		[DefaultValue("1")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Verbosity")]
		public string Verbosity { 
			get {
				return this.PropertyManagerInternal.Verbosity;
			}
			set {
				this.PropertyManagerInternal.Verbosity = value;
				SetValue("Verbosity", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Views connection property.
		/// </summary>
		/// <value>A comma-separated list of table names.</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.</para>
		/// </remarks>
		
		[Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
		[Category("Schema")]
		[DefaultValue("")]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Views")]
		public string Views { 
			get {
				return this.PropertyManagerInternal.Views;
			}
			set {
				this.PropertyManagerInternal.Views = value;
				SetValue("Views", value);
			}
		}
		
		/// <summary>
		/// Set the value of the Zero Dates To Null connection property.
		/// </summary>
		/// <value>True or False</value>
		/// <remarks>
		/// <para><b>Description</b></para>
		/// <para>Whether or not to return Date and DateTime values consisting of all zeros as NULL.</para>
		/// </remarks>
		
		[Description("Whether or not to return Date and DateTime values consisting of all zeros as NULL.")]
		[Category("")]
		[DefaultValue(false)]

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Zero Dates To Null")]
		public bool ZeroDatesToNull { 
			get {
				return this.PropertyManagerInternal.ZeroDatesToNull;
			}
			set {
				this.PropertyManagerInternal.ZeroDatesToNull = value;
				SetValue("Zero Dates To Null", value);
			}
		}
		
		/// <summary>
		/// Gets or sets the value of the connection string property specified by the parameter <c>keyword</c>.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// The keyword was not of type <c>string</c> or represents an invalid or unsupported connection string attribute.
		/// </exception>
		/// <param name="key">The keyword identifying the connection string property to get or set.</param>
		/// <returns></returns>
		public override object this[string key]
		{
			// Reads go through TryGetValue, so whitespace and casing in key do not matter. An
			// unknown keyword throws instead of returning null.
			get
			{
				object value = null;
				if (TryGetValue(key, out value)) {
					return value;
				}
				throw InvalidKeyword(key);
			}
			set
			{
			        // An unknown keyword throws instead of being added to the base dictionary,
			        // which is how this builder rejects keywords it does not support.
			        var flag = TrySetValue(key, value);
			        if (!flag) {
			            throw InvalidKeyword(key);
			        }
			}
		}

		/// <summary>
		/// Clears the contents of the <see cref="DbConnectionStringBuilder"/> instance and removes all per-property settings as well as any cache properties.
		/// </summary>
		public override void Clear()
		{
			// Clears the base dictionary, resets the property manager and drops the hidden and
			// user-input maps, which are recreated empty on next use. The cached keyword list in
			// _validKeyWords is kept.
			base.Clear();
			PropertyManagerInternal.Reset();
			_undocumentedProperties = null;
			_userInputProperties = null;
		}

		/// <summary>
		/// Removes the entry with the specified key from the <see cref="DbConnectionStringBuilder"/> instance.
		/// </summary>
		/// <param name="key">The key of the item to remove.</param>
		/// <returns>true if the key existed within the connection string and was removed; false if the key did not exist.</returns>
		/// <exception cref="ArgumentNullException"> <c> key </c> is <c>null</c>.</exception>
		public override bool Remove(string key)
		{
		        bool flag;
			// The property manager is asked to remove the key even when the base class did not hold
			// it. The result is true only when both removed it.
			bool flag2 = base.Remove(key) & PropertyManagerInternal.Remove(key);
			if (flag2) {
				flag = true;
			} else {
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Gets an <see cref="ICollection"/> containing the keys of the <see cref="DbConnectionStringBuilder"/>.
		/// </summary>
		/// <value>An <see cref="ICollection"/> containing the keys of the <see cref="DbConnectionStringBuilder"/>.</value>
		public override ICollection Keys
		{
			get
			{
				// The keyword list is built on first read and then kept for the life of the
				// instance. Later platform changes through ConnectionString do not rebuild it.
				if (_validKeyWords == null) {
					var collection = PropertyManagerInternal.GetKeywords();
					// Copied into an array and wrapped read-only, so callers cannot change the
					// cached list.
					_validKeyWords = new ReadOnlyCollection<string>(collection.ToArray());
				}
				return _validKeyWords;
			}
		}

		/// <summary>
		/// Determines whether the <see cref="DbConnectionStringBuilder"/> contains a specific key.
		/// </summary>
		/// <param name="keyword">The key to locate in the <see cref=" DbConnectionStringBuilder "/>.</param>
		/// <returns><c>true</c> if the <see cref="DbConnectionStringBuilder"/> contains an element that has the specified key; otherwise, <c>false</c>.</returns>
		/// <exception cref="ArgumentNullException"><c>keyword</c> is <c>null</c>.</exception>
		public override bool ContainsKey(string keyword)
		{
		        bool flag;
			// The property manager is checked first. The base dictionary is consulted only when
			// the manager does not know the keyword. Hidden provider keywords are not checked
			// here.
			bool flag2 = PropertyManagerInternal.ContainsKey(keyword);
			if (flag2) {
				flag = true;
			} else {
				flag = base.ContainsKey(keyword);
			}
			return flag;
		}
		
		/// <summary>
		/// Picks the platform name handed to PropertyManager.Create before any other parsing. It
		/// has to run on the raw text, because the property manager that would parse the string
		/// depends on this value. The default is "ado" when no usable CDataApp entry is found.
		/// </summary>
		private static string GetPlatform(string connString) {
			var defaultPlatform = "ado";
			/* Note: We have to fetch the application platform information firstly before load
			 * the property manage core metadata. */
			int appPlatformStart = connString.IndexOf("CDataApp");
			// The match is on the exact text "CDataApp", so a keyword written in other casing is
			// not found here and the default stays. Only the first occurrence in the string is
			// looked at.
			int appPlatformNameLength = "CDataApp".Length;
			// Accepts the match only when the keyword is directly followed by a space or '='. This
			// keeps a longer keyword that merely starts with "CDataApp" from being taken. The
			// bounds check comes first so the index into connString cannot run past the end. For
			// example, "CDataApp" at the very end of the string yields "ado".
			if (appPlatformStart > -1 && appPlatformStart + appPlatformNameLength < connString.Length 
				&& (connString[appPlatformStart + appPlatformNameLength] == ' ' 
					|| connString[appPlatformStart + appPlatformNameLength] == '=')) {
				// The entry runs up to the next ';' after the keyword, or to the end of the string
				// when none follows. Example: in "CDataApp=web;User=u" the start is 0 and the ';'
				// is at 12, so platformStr is "CDataApp=web".
				var appPlatformEnd = connString.IndexOf(";", appPlatformStart);
				string platformStr = string.Empty;
				if (appPlatformEnd > -1) {
					platformStr = connString.Substring(appPlatformStart, appPlatformEnd - appPlatformStart);
				} else {
					platformStr = connString.Substring(appPlatformStart);
				}
				// Everything after the first '=' is the platform, taken without trimming.
				// "CDataApp=web" gives "web", while "CDataApp = web" gives " web" with its leading
				// space. "CDataApp=" gives nothing after the '=', so the default "ado" is kept.
				var equalSymbol = platformStr.IndexOf("=");
				// An '=' as the last character leaves defaultPlatform unchanged rather than
				// producing an empty platform name.
				if (equalSymbol > -1 && equalSymbol + 1 < platformStr.Length) {
					defaultPlatform = platformStr.Substring(equalSymbol + 1);
				}
			}
			string text1;
			text1 = defaultPlatform;
			return text1;
		}

		private Exception InvalidKeyword(string keyword)
		{
			// The message embeds the keyword exactly as the caller passed it, before whitespace
			// removal and lower-casing.
			var text1 = "Keyword not supported: '{0}'";
			Exception result;
			var args1 = new object[] {keyword};

			result = new ArgumentException(Core.StringHelper.Format(text1, args1));
			return result;
		}

		/// <summary>
		/// Shared by every typed property setter and by TrySetValue. It writes the display-name key
		/// into the base dictionary and records the value in the user-input map under the
		/// normalized key.
		/// </summary>
		private void SetValue(string key, object value)
		{
			// Uses Convert.ToString with the current culture for the base dictionary, while the
			// ConnectionString getter formats with the invariant culture. A null value clears the
			// base entry rather than storing empty text.
			base[key] = value == null ? null : Convert.ToString(value);
			// Normalization matches TryGetValue and TrySetValue. For example, "Allow User
			// Variables" becomes "allowuservariables".
			var lower = regex.Replace(key, string.Empty).ToLowerInvariant();
			UserInputProperties.Set(lower, value);
		}

		/// <summary>
		/// Helper function for retrieving values from the <see cref="DbConnectionStringBuilder"/> instance.
		/// </summary>
		/// <param name="key">Key to retrieve the corresponding value of.</param>
		/// <param name="value">The value of the connection string property associated with the specified key. If the specified key is not found, <c>value</c> is set to a null reference (<c>Nothing</c> in Visual Basic) and the method returns <c>false</c>.</param>
		/// <returns>
		/// <c>true</c> if the <see cref="DbConnectionStringBuilder"/> contains an element that has the specified key; otherwise, <c>false</c>.
		/// </returns>
		public override bool TryGetValue(string key, out object value)
		{
			// Keys are normalized by removing all whitespace and lower-casing. "Allow User
			// Variables", "allowuservariables" and "ALLOW USER VARIABLES" therefore all look up
			// the same entry.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			value = null;
			bool flag;
			// Lookup order: the property manager first, then the hidden provider list, then the
			// "_persist_" prefix. A name the manager knows is never read from
			// UndocumentedProperties.
			bool flag2 = PropertyManagerInternal.TryGetValue(key, out value);
			if (flag2) {
				flag = true;
			} else {
				// A name on the hidden list counts as found even when no value was stored for it.
				// In that case value is null and the method still returns true.
				flag2 = ProviderUndocumentedPropertyList.Contains(key);
				if (flag2) {
					flag2 = UndocumentedProperties.ContainsKey(key);
					if (flag2) {
						value = UndocumentedProperties[key];
					} else {
						value = null;
					}
					flag = true;
				} else {
					// Any key starting with "_persist_" is accepted. A value stored for it in
					// UndocumentedProperties is returned; otherwise the value stays null.
					flag2 = key.StartsWith("_persist_");
					if (flag2) {
						if (UndocumentedProperties.ContainsKey(key))
							value = UndocumentedProperties[key];
						flag = true;
					} else {
						// Returning false here makes the indexer getter throw InvalidKeyword
						// instead of returning null.
						flag = false;
					}
				}
			}
			return flag;
		}

		internal Dictionary<string, string> UndocumentedProperties {
			get {
				// Created on demand because Clear sets it back to null.
				if (_undocumentedProperties == null) {
					_undocumentedProperties = new Dictionary<string, string>();
				}
				return _undocumentedProperties;
			}
		}

		internal Core.UserInputPropertyMap UserInputProperties {
			get {
				// Created on demand because Clear sets it back to null.
				if (_userInputProperties == null) {
					_userInputProperties = new Core.UserInputPropertyMap();
				}
				return _userInputProperties;
			}
		}

		private List<string> ProviderUndocumentedPropertyList {
			get {
				// Built once per instance from the fixed default list. All names are already lower
				// case with no spaces, matching the normalized keys they are compared against.
				if (_providerUndocumentedPropertyList == null) {
					_providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
				}
				return _providerUndocumentedPropertyList;
			}
		}

		private static List<string> GetDefaultUndocumentedPropertyList() {
			// Names on this list are accepted by the indexer and written into ConnectionString
			// even though they have no typed property. Each entry must be lower case without
			// spaces, or the normalized keys will never match it.
			var result = new List<string>(new[] {"allownormalizebitasbool", "allowreadonlycolumnsinupdate", "appendzerosuffixtodecimal", "booleanasbit", "booleancolumnsize", "cachecommandtimeout", "cachedbhaspoolingenabled", "cacheoptions", "cacheschema", "cachestatusconnection", "cachestatusprovider", "cachetransactionsize", "charset", "checkpromptmode", "class", "clientculture", "connecttimeout", "contentbidiformatstr", "convertdatetimetogmt", "culture", "customizeddefaultcatalogname", "customizeddefaultschemaname", "customizedlog", "datestringformat", "datetimestringformat", "dbtable", "defaultbinarysize", "defaultcolumnsize", "defaultdecimalprecision", "defaultdecimalscale", "defaultlongvarcharcolumnsize", "defaulttimestampscale", "disabletelemetry", "driver", "driverconfigonly", "emptydatevalue", "enabledscripttypes", "enableexecspschemaonlyquery", "enableloosecriteriaevaluation", "enablemultipesyncs", "enablepowerbicriteriamodifier", "encalgo", "enciv", "enckey", "enckeylen", "excludeembeddedschemas", "executestoredprocforschema", "fetchsize", "fulltextsearchmode", "hideconnectionstringinlog", "hidecustomerdatainexceptions", "hideproperties", "identifierquotestring", "ignoretypeerrors", "ignoretypes", "includesynonyms", "integratedsecurity", "invariantdecimalstring", "jar", "javatruststorepassword", "javatruststorepath", "javatruststoreprovider", "javatruststoretype", "jdbcdriverclassname", "jdbcurl", "logprefix", "maxbinarysize", "maxkeycolumnsize", "maxprecision", "maxthreads", "metadatabidiformatstr", "minimumdatetime", "netwritetimeout", "oauthencryptkey", "oauthrefreshcontext", "odadriverclass", "odajndiname", "odapassword", "odapropertyconfigid", "odaurl", "odauser", "oemkey", "pli", "preferreddateformats", "preferredtimeformats", "preloaddatalocation", "prompt", "providerpermissions", "pwd", "query", "querycache", "remarksreporting", "replaceinvalidtypeswithnull", "replaceinvalidvalueswithnull", "replicateignoredeletederrors", "replicateinterval", "replicatestartdate", "reportmetadataexceptions", "returncatalog", "returnschema", "returnviewsastables", "rewritebatchedstatements", "schemacacheduration", "scope", "selectmethod", "serialization.format", "setbigstringtryclob", "sqldbmsname", "sslcert", "sslenabledprotocols", "supportaccesslinkedmode", "supportenhancedsql", "supportnativedatatype", "supportscatalogsintabledefinitions", "supportsschemasintabledefinitions", "testpooledconnection", "throwskeynotfound", "timestringformat", "tokenstorecontext", "transactionasbatch", "uid", "url", "usecacheinaccesslinkedmode", "usecolumnlabelascolumnname", "useinternalsecurityapi", "useplatformsslvalidator", "username", "validatestoredprocedureparameters", "webservertimeout", "yearisdatetype"});
			return result;
		}

		/// <summary>
		/// Setting goes through the same normalization and order as TryGetValue: the property
		/// manager first, then the hidden provider list. Returning false makes the indexer setter
		/// throw for an unknown keyword.
		/// </summary>
		private bool TrySetValue(string key, object value) {
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			bool flag;
			bool flag2 = PropertyManagerInternal.TrySetValue(key, value);
			if (flag2) {
				// The value is mirrored into the base dictionary under the manager's display name,
				// so the base class and the typed properties keep the same key. If the manager
				// accepts the key but has no display name for it, the call reports failure even
				// though the manager already holds the new value.
				var text2 = PropertyManagerInternal.GetDisplayName(key);
				flag2 = Core.TextUtil.IsNullOrEmpty(text2);
				if (flag2) {
					flag = false;
				} else {
					this.SetValue(text2, value);
					flag = true;
				}
			} else {
				// Hidden provider keywords are stored as strings in UndocumentedProperties. A
				// repeated set overwrites the earlier value, and a null value is stored through
				// Convert.ToString.
				flag2 = ProviderUndocumentedPropertyList.Contains(key);
				if (flag2) {
					flag2 = UndocumentedProperties.ContainsKey(key);
					if (flag2) {
						UndocumentedProperties[key] = Convert.ToString(value);
					} else {
						UndocumentedProperties.Add(key, Convert.ToString(value));
					}
					flag = true;
				} else {
					// Keys starting with "_persist_" are not accepted here. Unlike in TryGetValue,
					// they make the indexer setter throw.
					flag = false;
				}
			}
			return flag;
		}

		/// <summary>
		/// Matches any run of whitespace. Replacing matches with the empty string removes all
		/// spaces, tabs and line breaks from a keyword.
		/// </summary>
		private static Regex regex = new Regex("\\s+");
	}
}
