namespace SquareConnector {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.IO;

	using EvdeFen.Sql;

	/// <summary>
	/// The data connection: the connection properties (keys as KeywordRegistry.mc makes them), the data-access chain
	/// ProviderSetup builds and the connection's temporary tables. The catalog is CData, the schema Square.
	/// </summary>
	internal class ConnectionWrapper : IDataConnection {
		private static TokenStoreFactoryAdapter tokenStoreFactory;
		private KeyValueMap<string, string> properties = new KeyValueMap<string, string>();
		private readonly ConnectionSettings2 temporaryTables = new ConnectionSettings2();
		private IDataAccess access;
		private SchemaDefinitionBase schemaDefinition;
		private ConnectionLogHandler logHandler;
		private int isolationLevel;

		/// <summary>The most rows a reader gives (-1: no limit): MaxRows, or the trial limit an OEM key sets.</summary>
		internal int bnb = -1;

		/// <summary>The connection's date-time options (bos, LocalTimeStamp: UTC values are sent as UTC).</summary>
		internal readonly ConnectionOptions bnd = new ConnectionOptions();

		internal Hashtable LastResult = new Hashtable();

		internal static void j(TokenStoreFactoryAdapter factory) {
			tokenStoreFactory = factory;
		}

		/// <summary>The connection properties in the order a property grid shows them.</summary>
		internal static PropertyEntry[] GetPropertyEntries(string platform) {
			List<PropertyEntry> entries = new List<PropertyEntry>();
			foreach (string name in new SquareProviderSettings().GetKeys()) {
				entries.Add(new PropertyEntry(name.Replace(" ", "")));
			}
			return entries.ToArray();
		}

		/// <summary>Takes the connection's properties.</summary>
		internal void l(SettingsDictionary values) {
			properties = new KeyValueMap<string, string>();
			foreach (KeyValuePair<string, object> pair in values) {
				properties.Put(KeywordRegistry.mc(pair.Key), pair.Value == null ? null : Convert.ToString(pair.Value));
			}
			bnb = dn("MaxRows", -1) <= 0 ? -1 : dn("MaxRows", -1);
		}

		internal void O(ConnectionLogHandler handler) {
			logHandler = handler;
		}

		internal void uu(SchemaDefinitionBase definition) {
			schemaDefinition = definition;
		}

		internal ConnectionOptions Properties {
			get { return bnd; }
		}

		/// <summary>Whether the connection is open.</summary>
		internal bool W() {
			return access != null;
		}

		internal bool IsInitComplete() {
			return W();
		}

		/// <summary>The Timeout property, in seconds (60 when not set).</summary>
		internal int DC() {
			return dn("Timeout", 60);
		}

		/// <summary>A number property, or defaultValue.</summary>
		internal int dn(string name, int defaultValue) {
			int value;
			return int.TryParse(GetConnectionProperty(name), out value) ? value : defaultValue;
		}

		internal bool dF(DbOptions option, bool defaultValue) {
			return ProviderSetup.Options.GetConfigAsBoolean(option, defaultValue);
		}

		internal bool GetBoolean(DbOptions option, bool defaultValue) {
			return dF(option, defaultValue);
		}

		internal string[] GetDateFormats() {
			return ProviderSetup.Options.GetConfigAsStringArray(DbOptions.DbDateFormatsToTry, null);
		}

		internal ReaderOptions GetReaderOptions() {
			return new ReaderOptions(bnb);
		}

		internal StatementFactory GetStatementFactory() {
			return new StatementFactory();
		}

		internal IBatchOperationMgr uc(SqlStatement statement) {
			return new BatchOperationAdapter(this);
		}

		/// <summary>The temporary tables of the connection (rows inserted into "name#TEMP").</summary>
		internal ConnectionSettings2 vI() {
			return temporaryTables;
		}

		/// <summary>An operation tells the connection the kind of access it makes (fB); the connection allows each.</summary>
		internal void V(int accessKind, string operation) {
		}

		internal void Y(int level) {
			isolationLevel = level;
		}

		internal void C() {
			Access.SetIsolationLevel(isolationLevel);
			Access.BeginTransaction();
		}

		internal void Open() {
			if (access == null) {
				access = ProviderSetup.CreateDataAccess(this, DataAccessOptions.EnhancedQuery);
				access.Connect();
			}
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

		/// <summary>The top of the data-access chain (its layers are walked with GetNext).</summary>
		internal IDataAccess GetManager() {
			return access;
		}

		internal IDataAccess Access {
			get {
				if (access == null) {
					throw ExceptionFactory.T(201);
				}
				return access;
			}
		}

		public string GetCatalogName() {
			return "CData";
		}

		public string GetSchemaName() {
			return ConnectionConstants.N;
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			return properties.Get(KeywordRegistry.mc(name));
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(KeywordRegistry.mc(name), value);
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
			return ProviderSetup.Options.GetConfigAsObject(option, null);
		}

		public void RegisterFunction(IFunction function) {
			FunctionRegistry.h(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>
	/// The provider's data connection (named by ConnectionConstants.s).
	/// </summary>
	internal class DataConnectionImpl : ConnectionWrapper {
		internal readonly string Name;

		public DataConnectionImpl(string name) {
			Name = name;
		}
	}

	/// <summary>
	/// The connection's date-time option: bos (LocalTimeStamp), whether a parameter's local time is sent as UTC.
	/// </summary>
	internal class ConnectionOptions {
		public bool bos = true;

		public bool LocalTimeStamp {
			get { return bos; }
		}
	}

	/// <summary>
	/// A reader's options: the most rows it gives (-1: all).
	/// </summary>
	internal class ReaderOptions {
		public readonly int MaxRows;

		public ReaderOptions(int maxRows) {
			MaxRows = maxRows;
		}
	}

	/// <summary>
	/// The connection's temporary tables: the rows inserted into "name#TEMP", by name (ignoring case).
	/// </summary>
	internal class ConnectionSettings2 {
		private readonly KeyValueMap<string, List<ResultRow>> tables = new KeyValueMap<string, List<ResultRow>>(StringComparer.OrdinalIgnoreCase);

		public void Add(string table, ResultRow row) {
			if (!tables.Contains(table)) {
				tables.Put(table, new List<ResultRow>());
			}
			tables.Get(table).Add(row);
		}

		/// <summary>The table's rows (null when there is no such table).</summary>
		public ResultRow[] Rows(string table) {
			List<ResultRow> rows = tables.Get(table);
			return rows == null ? null : rows.ToArray();
		}
	}

	/// <summary>
	/// A connection property of the property grid (its name).
	/// </summary>
	internal class PropertyEntry {
		public readonly string Name;

		public PropertyEntry(string name) {
			Name = name;
		}
	}

	/// <summary>
	/// Receives the data connection's trace messages.
	/// </summary>
	internal delegate void ConnectionLogHandler(string message);

	/// <summary>
	/// The provider's names: s the data connection's, N the data source's; GetProductInfo gives the product's
	/// information ("" for what the part does not give).
	/// </summary>
	internal static class ConnectionConstants {
		public const string s = "Square";
		public const string N = "Square";
		public const string DefaultProvider = "Square";

		private static readonly Dictionary<string, string> information = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "Product", "CData ADO.NET Provider for Square 2023" },
			{ "Version", "23.0.8771.0" },
			{ "Datasource", "Square" }
		};

		public static string GetProductInfo(string name) {
			string value;
			return information.TryGetValue(name, out value) ? value : "";
		}
	}

	/// <summary>
	/// The connection pool registry: the connection strings opened with UseConnectionPooling, with their builders.
	/// </summary>
	internal class ConnectionPoolManager {
		private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
		private readonly Dictionary<string, ConnectionLookupResult> entries = new Dictionary<string, ConnectionLookupResult>();

		public static ConnectionPoolManager G() {
			return instance;
		}

		public ConnectionLookupResult l(string connectionString) {
			lock (entries) {
				ConnectionLookupResult entry;
				return connectionString != null && entries.TryGetValue(connectionString, out entry) ? entry : null;
			}
		}

		internal void Add(string connectionString, DbConnectionStringBuilder builder) {
			lock (entries) {
				entries[connectionString ?? ""] = new ConnectionLookupResult(builder);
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
	/// A pool entry: the builder of its connection string (brz).
	/// </summary>
	internal class ConnectionLookupResult {
		public readonly DbConnectionStringBuilder brz;

		public ConnectionLookupResult(DbConnectionStringBuilder builder) {
			brz = builder;
		}
	}

	/// <summary>
	/// Reads a connection string's name=value entries one by one (U: the next, null at the end).
	/// </summary>
	internal class ConnectionStringParser {
		private readonly List<ConnectionStringPair> entries = new List<ConnectionStringPair>();
		private int position;

		public ConnectionStringParser(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
			foreach (string key in builder.Keys) {
				entries.Add(new ConnectionStringPair(key, Convert.ToString(builder[key])));
			}
		}

		public ConnectionStringPair U() {
			return position < entries.Count ? entries[position++] : null;
		}
	}

	/// <summary>
	/// A connection string entry: its name (S, q) and value (f).
	/// </summary>
	internal class ConnectionStringPair {
		public readonly string S;
		public readonly string f;

		public ConnectionStringPair(string name, string value) {
			S = name;
			f = value;
		}

		public string q {
			get { return S; }
		}
	}

	/// <summary>
	/// Writes name=value entries as a connection string (U adds one, T gives the string).
	/// </summary>
	internal class ConnectionStringComposer {
		private readonly DbConnectionStringBuilder builder = new DbConnectionStringBuilder();

		public void U(string name, string value) {
			builder[name] = value;
		}

		public string T() {
			return builder.ConnectionString;
		}
	}

	/// <summary>
	/// A development command's name=value pairs (SquareConnection.Config).
	/// </summary>
	internal class ConfigParser {
		internal readonly List<ConnectionStringPair> Pairs = new List<ConnectionStringPair>();

		public ConfigParser(string config) {
			ConnectionStringParser reader = new ConnectionStringParser(config);
			for (ConnectionStringPair pair = reader.U(); pair != null; pair = reader.U()) {
				Pairs.Add(pair);
			}
		}
	}

	/// <summary>
	/// The token store factory a caller sets (SquareConnection.SetTokenStoreFactory).
	/// </summary>
	internal class TokenStoreFactoryAdapter {
		internal readonly object Factory;

		public TokenStoreFactoryAdapter(object factory) {
			Factory = factory;
		}
	}

	/// <summary>
	/// A source of schema definitions the connection keeps (SetSchemaDefinition).
	/// </summary>
	internal abstract class SchemaDefinitionBase {
	}

	/// <summary>
	/// A schema definition object of the caller's (an object with ListSchemas and GetSchema methods).
	/// </summary>
	internal class SchemaDefinitionObjectAdapter : SchemaDefinitionBase {
		internal readonly object Definition;

		public SchemaDefinitionObjectAdapter(object definition) {
			Definition = definition;
		}
	}

	/// <summary>
	/// The schema collection names.
	/// </summary>
	internal static class SchemaCollections {
		public const string Y = "MetaDataCollections";
		public const string ProcedureParameters = "ProcedureParameters";
	}

	/// <summary>
	/// A log file: lines appended with their level.
	/// </summary>
	internal class ProviderLogger {
		private readonly string path;

		private ProviderLogger(string path) {
			this.path = path;
		}

		public static ProviderLogger N(string path) {
			return new ProviderLogger(path);
		}

		public void f(int level, string message) {
			File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + message + Environment.NewLine);
		}
	}

	/// <summary>
	/// The functions registered for the provider's statements (SquareConnection.RegisterFunction).
	/// </summary>
	internal static class FunctionRegistry {
		internal static readonly List<IFunction> Functions = new List<IFunction>();

		public static void h(IFunction function) {
			lock (Functions) {
				Functions.Add(function);
			}
		}
	}
}
