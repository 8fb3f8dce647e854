using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using App.Cryptography;
using EvdeFen.Sql;

/// <summary>
/// The data connection under its readable names (the part's files name it as global::DataConnection): the connection
/// properties (names without case), the data-access chain that runs statements once it is open, and the values the
/// connection keeps (state, last result, log sink, isolation level, row limit B).
/// </summary>
internal class DataConnection : IDataConnection {
	private KeyValueMap<string, object> properties = new KeyValueMap<string, object>();
	protected internal IDataAccess access;
	protected internal ILogSink logSink;
	protected internal int isolationLevel;
	private SqlStatement lastStatement;

	internal readonly StateStore State = new StateStore();
	internal Hashtable LastResult = new Hashtable();
	internal readonly ConnectionSettings Settings = new ConnectionSettings();

	/// <summary>
	/// The most rows a query gives (-1: no limit).
	/// </summary>
	internal int B = -1;

	internal void SetProperties(KeyValueMap<string, object> values) {
		properties = values;
	}

	public string GetCatalogName() { return "CData"; }
	public string GetSchemaName() { return ProductInfo.q; }

	public global::ItemList<string> ListConnectionPropertyNames() {
		return new global::ItemList<string>(properties.Keys);
	}

	public string GetConnectionProperty(string name) {
		object value = properties.Get(FeatureFlags.lK(name));
		return value == null ? null : value.ToString();
	}

	public void SetConnectionProperty(string name, string value) {
		properties.Put(FeatureFlags.lK(name), value);
	}

	public bool GetBooleanProperty(string name, bool fallback) {
		return FeatureFlags.vY(GetConnectionProperty(name), fallback);
	}

	internal IDataAccess Access {
		get {
			if (access == null) {
				throw new MirorelException("Connection", "The connection is not open.");
			}
			return access;
		}
	}

	public bool IsOpen() { return access != null; }

	/// <summary>
	/// Builds the data-access chain and connects it.
	/// </summary>
	public void Open() {
		if (access == null) {
			access = TableDataAccess.Create(this);
			access.Connect();
		}
	}

	public void Close() {
		if (access != null) {
			access.Disconnect();
			access = null;
		}
	}

	public void TestConnection() { Access.TestConnection(); }
	public StatementFactory GetStatementFactory() { return StatementFactory.Instance; }
	public IDataAccess getFirst() { return access; }
	public SqlStatement getSqlStatement() { return lastStatement; }

	public object GetOption(DbOptions option, object fallback) {
		return ConfigSource.l.GetConfigAsObject(option, fallback);
	}

	/// <summary>
	/// Runs a statement through the data-access chain.
	/// </summary>
	internal IResultSet Execute(SQLQuery query, QueryParameterCollection parameters, int behavior) {
		SqlParser parser = query.GetQuery();
		if (parser.GetFailedParseException() != null) {
			throw new MirorelException("Parse", parser.GetFailedParseException().Message, parser.GetFailedParseException());
		}
		lastStatement = parser.GetStatement();
		IDataStatement statement = Access.CreateStatement(query);
		return Access.ExecuteQuery(statement, parameters ?? new QueryParameterCollection(), behavior);
	}

	/// <summary>
	/// The rows of a table (a local source of the rows of a batch: the connection itself).
	/// </summary>
	public App.Cryptography.ResultSet SelectTable(SqlTable table) {
		return new App.Cryptography.ResultSet(Execute(new SQLQuery(SqlParser.Parse("SELECT * FROM " + table.GetFullName('[')), (int)CommandType.Text), null, 0));
	}

	public global::DataConnection CreateLocalConnection() { return this; }

	public CatalogInfo[] GetCatalogs() { return Access.GetCatalogs(); }
	public SchemaInfo[] GetSchemas(string catalog) { return Access.GetSchemas(catalog); }
	public TableInfo[] GetTables(string catalog, string schema, string table) { return Access.GetTables(catalog, schema, table, null); }
	public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }
	public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Access.GetColumns(catalog, schema, table, null); }
	public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return Access.GetProcedures(catalog, schema, procedure); }
	public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return Access.GetProcedureParameters(catalog, schema, procedure); }
	public object GetDbOption(DbOptions option) { return ConfigSource.l.GetConfigAsObject(option); }
	public void RegisterFunction(IFunction function) { FunctionRegistry.s(function); }
	public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
	ILogger IDataConnection.GetLogger() { return null; }

	/// <summary>
	/// Where the connection's log goes (none unless set).
	/// </summary>
	public ILogSink GetLogger() { return logSink; }
}

namespace App.Cryptography {
	/// <summary>
	/// The data connection as the schema readers name it.
	/// </summary>
	internal class DataConnectionInfo : global::DataConnection {
	}

	/// <summary>
	/// The data connection under the coded names the commands and the public connection call.
	/// </summary>
	internal class DataConnection : DataConnectionInfo {
		private static TokenStoreFactoryWrapper tokenStoreFactory;

		internal static void m(TokenStoreFactoryWrapper factory) { tokenStoreFactory = factory; }

		internal bool Nz(string name, bool fallback) { return GetBooleanProperty(name, fallback); }
		internal int il(string name, int fallback) { return FeatureFlags.vd(GetConnectionProperty(name), fallback); }
		internal IDataAccess iS() { return Access; }
		internal DataConnection kB() { return this; }
		internal ResultSet s(SqlTable table) { return SelectTable(table); }

		/// <summary>
		/// Whether the connection allows what a permission (ConnectionPermissions) guards: not on a Readonly connection.
		/// </summary>
		internal bool Xg(int permission) { return !Nz("Readonly", false); }

		/// <summary>
		/// The Timeout property, in seconds (60 when not set).
		/// </summary>
		internal int uy() { return il("Timeout", 60); }

		internal bool u() { return IsOpen(); }
		internal bool ik(DbOptions option, bool fallback) { return ConfigSource.l.GetConfigAsBoolean(option, fallback); }
		internal void f(int level) { isolationLevel = level; }

		internal void y() {
			Access.SetIsolationLevel(isolationLevel);
			Access.BeginTransaction();
		}

		/// <summary>
		/// A schema definition given to the connection: its tables come from the service, so none is read from it.
		/// </summary>
		internal void XN(SchemaSourceBase definition) { }
		internal void kY(KeyValueMap<string, object> values) { SetProperties(values); }
		internal void q(ILogSink sink) { logSink = sink; }
	}

	/// <summary>
	/// The data connection of a connection (or command) of the provider (the product it is for: there is one).
	/// </summary>
	internal class ConnectionContext : DataConnection {
		public ConnectionContext(ProductInfo product) {
		}
	}

	/// <summary>
	/// The date settings of a connection (whether DateTime parameters are sent in UTC).
	/// </summary>
	internal class ConnectionSettings {
		internal bool DATETYPEASTIMESTAMP_USE_CONNECTIONTIMEZONE;
	}

	/// <summary>
	/// The provider: its data source name (q), its information values (m) and its instance (d, Instance).
	/// </summary>
	internal class ProductInfo {
		internal const string q = "AzureTables";
		internal static readonly ProductInfo d = new ProductInfo();
		internal static readonly ProductInfo Instance = d;

		private static readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "Product", "CData ADO.NET Provider for Azure Table Storage 2022" }, { "Version", "22.0.8398.0" }, { "Datasource", q }
		};

		internal static string m(string name) {
			string value;
			if (FeatureFlags.vw(name, "NodeId")) {
				return LicenseEncoder.jj();
			}
			return Values.TryGetValue(name, out value) ? value : "";
		}
	}

	/// <summary>
	/// The provider's SQL options (the engine's option builder): identifiers quoted with [ and ], no transactions.
	/// </summary>
	internal static class ConfigSource {
		internal static readonly DbOptionBuilder l = new DbOptionBuilder()
			.Config(DbOptions.IdentifierOpenQuote, "[")
			.Config(DbOptions.IdentifierCloseQuote, "]")
			.Config(DbOptions.SupportTransaction, false);
	}

	/// <summary>
	/// The language of the provider's messages.
	/// </summary>
	internal static class Localizer {
		internal static string Language = "en";

		internal static void Nh(string language) {
			Language = language;
		}
	}

	/// <summary>
	/// Where a connection writes its log: Log(level, module, message).
	/// </summary>
	internal interface ILogSink {
		void Log(int level, string module, string message);
	}

	/// <summary>
	/// A log file: W appends a line with its level.
	/// </summary>
	internal class LogWriter {
		private readonly string path;

		private LogWriter(string path) {
			this.path = path;
		}

		internal static LogWriter K(string path) {
			return new LogWriter(path);
		}

		internal void W(int level, string message) {
			File.AppendAllText(path, DateTime.Now.ToString("s") + " [" + level + "] " + message + Environment.NewLine);
		}
	}

	/// <summary>
	/// The custom functions registered for queries.
	/// </summary>
	internal static class FunctionRegistry {
		internal static readonly List<IFunction> Functions = new List<IFunction>();

		internal static void s(IFunction function) {
			lock (Functions) {
				Functions.Add(function);
			}
		}
	}

	/// <summary>
	/// The connection strings opened with UseConnectionPooling and their builders (g: the registry).
	/// </summary>
	internal class ConnectionPoolManager {
		private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();
		private readonly Dictionary<string, ConnectionResult> entries = new Dictionary<string, ConnectionResult>();

		internal static ConnectionPoolManager g() {
			return instance;
		}

		internal ConnectionResult V(string connectionString) {
			lock (entries) {
				ConnectionResult entry;
				return connectionString != null && entries.TryGetValue(connectionString, out entry) ? entry : null;
			}
		}

		internal void Add(string connectionString, System.Data.Common.DbConnectionStringBuilder builder) {
			lock (entries) {
				entries[connectionString] = new ConnectionResult { bil = builder };
			}
		}

		internal void ClearPool(string connectionString) {
			lock (entries) {
				entries.Remove(connectionString);
			}
		}

		internal void ClearAll() {
			lock (entries) {
				entries.Clear();
			}
		}
	}

	/// <summary>
	/// A pool entry: the builder of its connection string (bil).
	/// </summary>
	internal class ConnectionResult {
		internal System.Data.Common.DbConnectionStringBuilder bil;
	}

	/// <summary>
	/// The token store factory a caller gives the provider.
	/// </summary>
	internal class TokenStoreFactoryWrapper {
		internal readonly object Factory;

		public TokenStoreFactoryWrapper(object factory) {
			Factory = factory;
		}
	}

	/// <summary>
	/// A source of table definitions the connection is given (their names and each one's text).
	/// </summary>
	internal abstract class SchemaSourceBase {
	}

	/// <summary>
	/// A schema definition object of the caller's, read through its ListSchemas and GetSchema methods.
	/// </summary>
	internal class ObjectSchemaDefinition : SchemaSourceBase {
		private readonly object definition;

		public ObjectSchemaDefinition(object definition) {
			this.definition = definition;
		}

		public ItemList<string> ListSchemas() {
			ItemList<string> names = new ItemList<string>();
			IEnumerable listed = definition.GetType().GetMethod("ListSchemas").Invoke(definition, null) as IEnumerable;
			if (listed != null) {
				foreach (object name in listed) {
					names.Add(Convert.ToString(name));
				}
			}
			return names;
		}

		public string GetSchema(string table) {
			return (string)definition.GetType().GetMethod("GetSchema", new[] { typeof(string) }).Invoke(definition, new object[] { table });
		}
	}
}
