namespace App.Sorting {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.IO;

	using EvdeFen.Sql;

	/// <summary>
	/// The data connection: the connection properties (names in lower case), the data-access chain that
	/// SearchProviderSetup builds, and the statements run through it.
	/// </summary>
	internal class DataConnection : IDataConnection {
		private static TokenStoreFactoryAdapter tokenStoreFactory;
		private KeyValueMap<string, object> properties = new KeyValueMap<string, object>();
		private IDataAccess access;
		private SchemaSourceBase schemaSource;
		private System.Data.CData.GoogleSearch.LogEventHandler logger;
		private int isolationLevel;

		/// <summary>The most rows a result gives (-1: no limit).</summary>
		internal int bcw = -1;

		internal Hashtable LastResult = new Hashtable();

		internal readonly ConnectionOptions Options = new ConnectionOptions();

		internal static void B(TokenStoreFactoryAdapter factory) {
			tokenStoreFactory = factory;
		}

		/// <summary>Takes the connection's properties.</summary>
		internal void q(PropertyMap values) {
			properties = new KeyValueMap<string, object>();
			foreach (KeyValuePair<string, object> pair in values) {
				properties.Put(FeatureChecker.tX(pair.Key), pair.Value);
			}
			bcw = yl("MaxRows", -1);
			if (bcw == 0) {
				bcw = -1;
			}
		}

		internal void rr(SchemaSourceBase source) {
			schemaSource = source;
		}

		internal void L(System.Data.CData.GoogleSearch.LogEventHandler log) {
			logger = log;
		}

		/// <summary>Whether the connection is open.</summary>
		internal bool h() {
			return access != null;
		}

		internal bool IsOpen() {
			return h();
		}

		/// <summary>The Timeout property, in seconds (60 when not set).</summary>
		internal int hf() {
			return yl("Timeout", 60);
		}

		/// <summary>A number property, or defaultValue.</summary>
		internal int yl(string name, int defaultValue) {
			return FeatureChecker.L(GetConnectionProperty(name), defaultValue);
		}

		internal bool yS(DbOptions option, bool defaultValue) {
			return SearchProviderSetup.optionBuilder.GetConfigAsBoolean(option, defaultValue);
		}

		internal string GetOption(DbOptions option, string defaultValue) {
			return SearchProviderSetup.optionBuilder.GetConfigAsString(option, defaultValue);
		}

		internal int GetPageSize() {
			return yl("PageSize", 0);
		}

		internal void U(int level) {
			isolationLevel = level;
		}

		internal void q() {
			Access.SetIsolationLevel(isolationLevel);
			Access.BeginTransaction();
		}

		internal void Open() {
			access = SearchProviderSetup.CreateDataAccess(this, DataAccessOptions.EnhancedQuery);
			access.Connect();
		}

		internal void Close() {
			if (access != null) {
				access.Disconnect();
				access = null;
			}
		}

		internal void TestConnection() {
			Access.TestConnection();
		}

		internal IDataAccess GetDataAccess() {
			return access;
		}

		internal StatementFactory GetStatementFactory() {
			return new StatementFactory();
		}

		internal IDataAccess Access {
			get {
				if (access == null) {
					throw ExceptionFactory.Create(500, "The connection is not open.");
				}
				return access;
			}
		}

		public string GetCatalogName() {
			return "CData";
		}

		public string GetSchemaName() {
			return "GoogleSearch";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			object value = properties.Get(FeatureChecker.tX(name));
			return value == null ? null : value.ToString();
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(FeatureChecker.tX(name), value);
		}

		public CatalogInfo[] GetCatalogs() {
			return Access.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Access.GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return Access.GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Access.GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Access.GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Access.GetProcedureParameters(catalog, schema, procedure);
		}

		public object GetDbOption(DbOptions option) {
			return SearchProviderSetup.optionBuilder.GetConfigAsObject(option, null);
		}

		public void RegisterFunction(IFunction function) {
			FunctionRegistry.k(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>
	/// A data connection of the provider (described by its name, ConnectionDefaults.a).
	/// </summary>
	internal class ConnectionDescriptor : DataConnection {
		internal readonly string Description;

		public ConnectionDescriptor(string description) {
			Description = description;
		}
	}

	/// <summary>
	/// The connection's options: CacheToLocalTimeMode (UTC parameter values stay UTC).
	/// </summary>
	internal class ConnectionOptions {
		public bool CacheToLocalTimeMode;
	}

	/// <summary>
	/// The connection's property map (V sets a value).
	/// </summary>
	internal class PropertyMap : KeyValueMap<string, object> {
		public void V(string name, object value) {
			Put(name, value);
		}
	}

	/// <summary>
	/// The provider's description: its name (a, W), the descriptor of statements prepared before a connection opens,
	/// and its product information (V).
	/// </summary>
	internal static class ConnectionDefaults {
		public const string a = "GoogleSearch";
		public const string W = "GoogleSearch";
		public const string connStr_Offline_stmt = "Offline=true";

		private static readonly Dictionary<string, string> information = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "Product", "CData ADO.NET Provider for Google Search 2022" },
			{ "Version", "22.0.8257.0" },
			{ "Datasource", "GoogleSearch" }
		};

		/// <summary>A product information value ("" when the part gives none).</summary>
		public static string V(string name) {
			string value;
			return information.TryGetValue(name, out value) ? value : "";
		}
	}

	/// <summary>
	/// The connection pool registry: the connection strings opened with UseConnectionPooling, with their builders.
	/// </summary>
	internal class ConnectionPoolManager {
		private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
		private readonly Dictionary<string, ConnectionStringResult> entries = new Dictionary<string, ConnectionStringResult>();

		public static ConnectionPoolManager j() {
			return instance;
		}

		public ConnectionStringResult r(string connectionString) {
			lock (entries) {
				ConnectionStringResult entry;
				return connectionString != null && entries.TryGetValue(connectionString, out entry) ? entry : null;
			}
		}

		internal void Add(string connectionString, DbConnectionStringBuilder builder) {
			lock (entries) {
				entries[connectionString] = new ConnectionStringResult { i = builder };
			}
		}

		public void ClearPool(string connectionString) {
			lock (entries) {
				entries.Remove(connectionString ?? "");
			}
		}

		public void ClearAll() {
			lock (entries) {
				entries.Clear();
			}
		}
	}

	/// <summary>
	/// A pool entry: the builder of its connection string.
	/// </summary>
	internal class ConnectionStringResult {
		public DbConnectionStringBuilder i;
	}

	/// <summary>
	/// Reads a connection string's name=value entries one by one.
	/// </summary>
	internal class ConnectionStringParser {
		private readonly List<LicenseToken> entries = new List<LicenseToken>();
		private int position;

		public ConnectionStringParser(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			foreach (string key in builder.Keys) {
				entries.Add(new LicenseToken { V = key, i = Convert.ToString(builder[key]) });
			}
		}

		public LicenseToken V() {
			return position < entries.Count ? entries[position++] : null;
		}
	}

	/// <summary>
	/// A connection string entry: name (V) and value (i).
	/// </summary>
	internal class LicenseToken {
		public string V;
		public string i;
	}

	/// <summary>
	/// A development command's name=value pairs (GoogleSearchConnection.Config).
	/// </summary>
	internal class ConfigQuery {
		internal readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

		public ConfigQuery(string config) {
			ConnectionStringParser reader = new ConnectionStringParser(config ?? "");
			LicenseToken entry;
			while ((entry = reader.V()) != null) {
				Pairs.Add(new KeyValuePair<string, string>(entry.V, entry.i));
			}
		}
	}

	/// <summary>
	/// The token store factory a caller sets (GoogleSearchConnection.SetTokenStoreFactory).
	/// </summary>
	internal class TokenStoreFactoryAdapter {
		internal readonly object Factory;

		public TokenStoreFactoryAdapter(object factory) {
			Factory = factory;
		}
	}

	/// <summary>
	/// A source of schema definitions that the connection keeps (SetSchemaDefinition).
	/// </summary>
	internal class SchemaSourceBase {
	}

	/// <summary>
	/// A schema definition object of the caller's, read through its ListSchemas and GetSchema methods.
	/// </summary>
	internal class ObjectSchemaDefinitionAdapter : SchemaSourceBase {
		private readonly object definition;

		public ObjectSchemaDefinitionAdapter(object definition) {
			this.definition = definition;
		}

		public EntryList<string> ListSchemaNames() {
			EntryList<string> names = new EntryList<string>();
			IEnumerable listed = definition.GetType().GetMethod("ListSchemas").Invoke(definition, null) as IEnumerable;
			if (listed != null) {
				foreach (object name in listed) {
					names.Add(Convert.ToString(name));
				}
			}
			return names;
		}

		public string ReadSchema(string name) {
			return (string)definition.GetType().GetMethod("GetSchema", new[] { typeof(string) }).Invoke(definition, new object[] { name });
		}
	}

	/// <summary>
	/// The language of the provider's messages.
	/// </summary>
	internal static class LocaleInitializer {
		internal static string Language = "en";

		public static void t(string language) {
			Language = language;
		}
	}

	/// <summary>
	/// The schema collection names.
	/// </summary>
	internal static class SchemaCollectionNames {
		public const string i = "MetaDataCollections";
		public const string ProcedureParameters = "ProcedureParameters";
	}

	/// <summary>
	/// A log file: lines appended with their level.
	/// </summary>
	internal class Logger {
		private readonly string path;

		private Logger(string path) {
			this.path = path;
		}

		public static Logger I(string path) {
			return new Logger(path);
		}

		public void N(int level, string message) {
			File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + message + Environment.NewLine);
		}
	}

	/// <summary>
	/// The provider's error (a DbException with the provider's code).
	/// </summary>
	internal class ProviderException : DbException {
		public ProviderException(string message, int code) : base(message, code) {
		}

		public ProviderException(string message, Exception inner) : base(message, inner) {
		}
	}

	/// <summary>
	/// Makes the provider's errors: P and Wrap give an error as a DbException (one that is already stays as it is).
	/// </summary>
	internal static class ExceptionFactory {
		public static DbException P(Exception ex) {
			return ex as DbException ?? new ProviderException(ex.Message, ex);
		}

		public static DbException Wrap(Exception ex) {
			return P(ex);
		}

		public static DbException Create(int code, string message) {
			return new ProviderException(message, code);
		}

		public static DbException CreateWithInner(int code, string message, Exception inner) {
			return new ProviderException(message, inner);
		}

		/// <summary>The error of a code: 240, a command without a connection.</summary>
		public static DbException FromCode(int code) {
			return new ProviderException(code == 240 ? "The command's Connection property has not been set." : "Error " + code + ".", code);
		}
	}
}
