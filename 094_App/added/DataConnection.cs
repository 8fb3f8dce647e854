using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>What a connection gives the parts that work for it: its logger.</summary>
	internal abstract class ConnectionContext {
		public abstract ILogger GetLogger();
	}

	/// <summary>
	/// The provider's data connection (the engine's IDataConnection): the user's connection properties (keyed by
	/// their name without spaces, lower case), the data-access chain DriverConfiguration makes, the metadata cache,
	/// a store of objects kept between statements (tokens, cookies) and the log.
	/// </summary>
	internal class NativeDataConnection : ConnectionContext, IDataConnection {
		private static TokenStoreFactoryAdapter tokenStoreFactory;

		private readonly string productName;
		private UserInputCollection properties = new UserInputCollection();
		private readonly Uhy store = new Uhy();
		private IDataAccess access;
		private CachingMetadataStore metadata;
		private ILogger logger;
		private DataConnectionObserver observer;
		private SchemaProviderBase schemaDefinition;
		private bool open;
		private int isolationLevel;

		/// <summary>Options the connection reads (whether date-times are given in UTC).</summary>
		internal ConnectionOptions bgk {
			get { return new ConnectionOptions { p = qC(DbOptions.ReportsGMTTime, false) }; }
		}

		/// <summary>The most rows a statement gives (TrialVersionRowsLimit; -1: no limit).</summary>
		internal int j = -1;

		internal Hashtable LastResult = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public NativeDataConnection(string productName) {
			this.productName = productName;
		}

		/// <summary>Sets the token store factory of all connections.</summary>
		public static void t(TokenStoreFactoryAdapter factory) {
			tokenStoreFactory = factory;
		}

		/// <summary>Takes the user's connection properties.</summary>
		public void a(UserInputCollection values) {
			properties = values ?? new UserInputCollection();
			logger = null;
		}

		/// <summary>Sets who watches the log (null: nobody).</summary>
		public void m(DataConnectionObserver value) {
			observer = value;
		}

		/// <summary>Sets a schema definition the caller gives (null: none).</summary>
		public void Er(SchemaProviderBase definition) {
			schemaDefinition = definition;
		}

		/// <summary>The data-access chain the connection's statements run through.</summary>
		internal IDataAccess Access {
			get {
				if (access == null) {
					access = DriverConfiguration.CreateDataAccess(this, DataAccessOptions.EnhancedQuery);
				}
				return access;
			}
		}

		internal StatementFactory GetStatementFactory() {
			return new StatementFactory();
		}

		/// <summary>Whether the connection is open.</summary>
		public bool g() {
			return open;
		}

		internal void Open() {
			Access.Connect();
			open = true;
		}

		internal void Close() {
			if (open && access != null) {
				access.Disconnect();
			}
			open = false;
		}

		internal void TestConnection() {
			Access.TestConnection();
		}

		/// <summary>The time a request may take, in seconds (Timeout, 60 by default).</summary>
		public int gb() {
			return qp("timeout", 60);
		}

		/// <summary>The objects the connection keeps between statements.</summary>
		public Uhy gs() {
			return store;
		}

		/// <summary>The isolation level a transaction starts with.</summary>
		public void z(int level) {
			isolationLevel = level;
		}

		/// <summary>Starts a transaction.</summary>
		public void i() {
			Access.SetIsolationLevel(isolationLevel);
			Access.BeginTransaction();
		}

		/// <summary>The batch runner of a statement.</summary>
		public IBatchOperationMgr El(SqlStatement statement) {
			return new BatchController(this);
		}

		/// <summary>Logs that an operation runs under a constraint (the stored procedure or local file it uses).</summary>
		public void Y(string constraintType, string name) {
			WriteLog(3, LogResources.Connection, "Running " + name + " (" + constraintType + ").");
		}

		public string GetCatalogName() {
			return "CData";
		}

		public string GetSchemaName() {
			return productName;
		}

		public ItemList<string> ListConnectionPropertyNames() {
			ItemList<string> names = new ItemList<string>();
			foreach (object key in properties.Keys) {
				names.Add(Convert.ToString(key, CultureInfo.InvariantCulture));
			}
			return names;
		}

		public string GetConnectionProperty(string name) {
			object value = properties.w(KeywordValidator.vJ(name));
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public void SetConnectionProperty(string name, string value) {
			properties.w(KeywordValidator.vJ(name), value);
		}

		/// <summary>The connection string of the properties (the key of the connection's metadata cache).</summary>
		public string GetConnectionString() {
			ConnectionStringComposer composer = new ConnectionStringComposer();
			List<string> names = new List<string>();
			foreach (object key in properties.Keys) {
				names.Add((string)key);
			}
			names.Sort(StringComparer.Ordinal);
			foreach (string name in names) {
				composer.g(name, GetConnectionProperty(name));
			}
			return composer.g();
		}

		/// <summary>A property's truth value.</summary>
		public bool qR(string name, bool defaultValue) {
			return KeywordValidator.Os(GetConnectionProperty(name), defaultValue);
		}

		/// <summary>A property's number.</summary>
		public int qp(string name, int defaultValue) {
			return KeywordValidator.OC(GetConnectionProperty(name), defaultValue);
		}

		public object GetDbOption(DbOptions option) {
			return DriverConfiguration.optionBuilder.GetConfigAsObject(option);
		}

		/// <summary>An option's truth value.</summary>
		public bool qC(DbOptions option, bool defaultValue) {
			return DriverConfiguration.optionBuilder.GetConfigAsBoolean(option, defaultValue);
		}

		public bool GetBooleanOption(DbOptions option, bool defaultValue) {
			return qC(option, defaultValue);
		}

		/// <summary>An option's texts.</summary>
		public string[] Eu(DbOptions option) {
			return DriverConfiguration.optionBuilder.GetConfigAsStringArray(option);
		}

		/// <summary>The name the connection's log messages carry.</summary>
		public string GetLogContext() {
			return productName;
		}

		public override ILogger GetLogger() {
			if (logger == null && !KeywordValidator.GC(GetConnectionProperty("logfile"))) {
				logger = new FileLogger(GetConnectionProperty("logfile"), qp("verbosity", 1));
			}
			return logger;
		}

		public void WriteLog(int level, ILogModule module, string message) {
			ILogger log = GetLogger();
			if (log != null) {
				log.Log(level, module, message);
			}
			if (observer != null) {
				observer.Notify(message);
			}
		}

		private CachingMetadataStore Metadata {
			get {
				if (metadata == null) {
					metadata = new CachingMetadataStore(this);
				}
				return metadata;
			}
		}

		public CatalogInfo[] GetCatalogs() {
			return Access.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Access.GetSchemas(catalog);
		}

		/// <summary>The tables (from the metadata cache once listed).</summary>
		public TableInfo[] GetTables(string catalog, string schema, string table) {
			TableInfo[] all;
			try {
				all = Metadata.GetCachedTables(catalog, schema, null, null);
			} catch (CacheExpiredException) {
				all = null;
			}
			if (all == null) {
				all = Access.GetTables(catalog, schema, null, null);
				Metadata.SetCachedTables(catalog, schema, null, null, all);
			}
			List<TableInfo> result = new List<TableInfo>();
			foreach (TableInfo info in all) {
				if (table == null || KeywordValidator.Oi(table, info.GetTableName())) {
					result.Add(info);
				}
			}
			return result.ToArray();
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			List<TableInfo> result = new List<TableInfo>();
			foreach (TableInfo info in GetTables(catalog, schema, view)) {
				if (KeywordValidator.Oi(info.GetTableType(), "VIEW")) {
					result.Add(info);
				}
			}
			return result.ToArray();
		}

		/// <summary>The columns of a table (from the metadata cache once listed).</summary>
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			ColumnInfo[] columns;
			try {
				columns = Metadata.GetCachedColumns(catalog, schema, table);
			} catch (CacheExpiredException) {
				columns = null;
			}
			if (columns == null) {
				columns = Access.GetColumns(catalog, schema, table, null);
				Metadata.SetCachedColumns(catalog, schema, table, columns);
			}
			return columns;
		}

		/// <summary>The tables as a catalog to look them up by name (with their columns when asked).</summary>
		public TableCatalog r(string catalog, string schema, string table, bool withColumns) {
			return new TableCatalog(GetTables(catalog, schema, table));
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Access.GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Access.GetProcedureParameters(catalog, schema, procedure);
		}

		public void RegisterFunction(IFunction function) {
			FunctionRegistry.U(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}
	}

	/// <summary>The data connection the public connection makes (named for the product).</summary>
	internal class ConnectionSession : NativeDataConnection {
		public ConnectionSession(string productName) : base(productName) {
		}
	}
}
