using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>The connection's date-time option (K: local values are sent as UTC).</summary>
	internal sealed class DateTimeSettings {
		internal bool K = true;
	}

	/// <summary>
	/// The provider's data connection: its properties (names compared without case), the data-access chain it opens
	/// (ProviderConfiguration.CreateDataAccess: Lh), the statements it makes (LL), and the options of the engine.
	/// </summary>
	internal class CapabilityConnection : IDataConnection {
		private readonly ContextCache contextCache = new ContextCache();

		/// <summary>The identifier settings of the connection.</summary>
		internal readonly IdentifierSettings Settings = new IdentifierSettings();

		/// <summary>Objects kept for the connection's life (the JSON views).</summary>
		internal ContextCache GetContextCache() {
			return contextCache;
		}

		/// <summary>The function resolver the query evaluator uses.</summary>
		internal IFunctionResolver Hg() {
			return GetFunctionResolver(null);
		}

		/// <summary>Whether the engine option of a capability is on.</summary>
		internal bool wt(string capability) {
			DbOptions option;
			return Enum.TryParse(capability, true, out option) && tZ(option, false);
		}

		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private IDataAccess access;
		private int isolationLevel;

		/// <summary>The most rows a reader gives (-1: no limit).</summary>
		internal int RowLimit = -1;

		internal readonly DateTimeSettings L = new DateTimeSettings();

		internal static void SetTokenStoreFactory(TokenStoreFactoryAdapter factory) {
		}

		/// <summary>Takes the connection's properties.</summary>
		internal void SetProperties(KeyValueMap<string, object> values) {
			properties.Clear();
			foreach (KeyValuePair<string, object> pair in values) {
				properties[pair.Key] = pair.Value == null ? null : Convert.ToString(pair.Value);
			}
		}

		internal void SetEventSink(ConnectionEventSink sink) {
		}

		internal void SetSchemaProvider(object provider) {
		}

		/// <summary>Opens the data-access chain.</summary>
		internal void Open() {
			if (access == null) {
				access = ProviderConfiguration.CreateDataAccess(this, DataAccessOptions.EnhancedQuery);
				access.Connect();
			}
		}

		internal void Close() {
			if (access != null) {
				access.Disconnect();
				access = null;
			}
		}

		internal bool IsOpen() {
			return access != null;
		}

		internal bool O() {
			return IsOpen();
		}

		/// <summary>The top of the data-access chain (its layers are walked with GetNext).</summary>
		internal IDataAccess Lh() {
			if (access == null) {
				throw ProviderErrors.CreateErrorWithMessage(500, "The connection is not open.");
			}
			return access;
		}

		internal IDataAccess LB() {
			return Lh();
		}

		internal StatementFactory LL() {
			return new StatementFactory();
		}

		/// <summary>The reader settings of the connection (none beyond the row limit).</summary>
		internal object Ov() {
			return RowLimit;
		}

		/// <summary>Whether the licence grants an edition feature: it grants none.</summary>
		internal bool Oq(ConnectionFlags feature) {
			return false;
		}

		/// <summary>A true/false property, or defaultValue.</summary>
		internal bool tn(string name, bool defaultValue) {
			string value = GetConnectionProperty(name);
			bool result;
			return bool.TryParse(value, out result) ? result : defaultValue;
		}

		internal int GetIntProperty(string name, int defaultValue) {
			int result;
			return int.TryParse(GetConnectionProperty(name), out result) ? result : defaultValue;
		}

		internal bool tZ(DbOptions option, bool defaultValue) {
			return ProviderConfiguration.OptionBuilder.GetConfigAsBoolean(option, defaultValue);
		}

		internal bool SupportsOption(DbOptions option, bool defaultValue) {
			return tZ(option, defaultValue);
		}

		internal string tS(DbOptions option, string defaultValue) {
			return ProviderConfiguration.OptionBuilder.GetConfigAsString(option, defaultValue);
		}

		internal int GetConnectionTimeout() {
			return GetIntProperty("Timeout", 60);
		}

		internal void Log(string message) {
			string logFile = GetConnectionProperty("Logfile");
			if (!string.IsNullOrEmpty(logFile) && Oq(ConnectionFlags.F)) {
				LogWriter.Open(logFile).P(2, message);
			}
		}

		internal void SetIsolationLevel(int level) {
			isolationLevel = level;
		}

		internal void StartTransaction() {
			Lh().SetIsolationLevel(isolationLevel);
			Lh().BeginTransaction();
		}

		internal void CommitTransaction() {
			Lh().CommitTransaction();
		}

		internal void RollbackTransaction() {
			Lh().RollbackTransaction();
		}

		public string GetCatalogName() {
			return "CData";
		}

		public string GetSchemaName() {
			return "ActiveDirectory";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			string value;
			return properties.TryGetValue(name, out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) {
			properties[name] = value;
		}

		public CatalogInfo[] GetCatalogs() {
			return Lh().GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Lh().GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return Lh().GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Lh().GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Lh().GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Lh().GetProcedureParameters(catalog, schema, procedure);
		}

		public object GetDbOption(DbOptions option) {
			return ProviderConfiguration.OptionBuilder.GetConfigAsObject(option, null);
		}

		public void RegisterFunction(IFunction function) {
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>The data connection of an ActiveDirectoryConnection, named by the edition it serves.</summary>
	internal class ConnectionWrapper : CapabilityConnection {
		internal readonly string Edition;

		public ConnectionWrapper(string edition) {
			Edition = edition;
		}
	}

	/// <summary>Makes a command's statement.</summary>
	internal class StatementFactory {
		public CDataStatement pw(CapabilityConnection connection, int commandType, string commandText) {
			if (commandType == (int)CommandType.StoredProcedure) {
				return new ProcedureStatement(connection, commandType, commandText);
			}
			return new CDataStatement(connection, commandType, commandText);
		}
	}

	/// <summary>A stored procedure's statement: the command text names the procedure (run as EXEC); its parameters
	/// come from the data connection (A).</summary>
	internal sealed class ProcedureStatement : CDataStatement {
		private readonly string procedure;

		public ProcedureStatement(CapabilityConnection connection, int commandType, string commandText) : base(connection, commandType, "EXEC " + commandText) {
			procedure = commandText;
		}

		internal ProcedureParameters A() {
			return new ProcedureParameters(e().GetProcedureParameters(null, null, procedure));
		}
	}

	/// <summary>The parameters of a stored procedure (A: all of them; N: the index-th).</summary>
	internal sealed class ProcedureParameters {
		internal sealed class ParameterList : ItemList<SpParameterInfo> {
			public ParameterList(SpParameterInfo[] parameters) : base(parameters) {
			}

			internal int pE() {
				return Count();
			}
		}

		private readonly ParameterList parameters;

		public ProcedureParameters(SpParameterInfo[] parameters) {
			this.parameters = new ParameterList(parameters ?? new SpParameterInfo[0]);
		}

		internal ParameterList A() {
			return parameters;
		}

		internal SpParameterInfo N(int index) {
			return parameters.Get(index);
		}
	}

	/// <summary>
	/// A command's statement: its SQL parsed once and run through the data connection's data-access chain. iS gives
	/// what it needs before running: 2, the connection opened; 4, the licence checked.
	/// </summary>
	internal class CDataStatement {
		private CapabilityConnection connection;
		private readonly int commandType;
		private SqlParser parser;
		private int timeout;
		private int behavior;
		private IDataStatement statement;

		public CDataStatement(CapabilityConnection connection, int commandType, string commandText) {
			this.connection = connection;
			this.commandType = commandType;
			parser = new SqlParser(commandText ?? "");
		}

		internal void g(int value) {
			timeout = value;
		}

		internal int s() {
			return timeout;
		}

		internal void F(int value) {
			timeout = value;
		}

		internal CapabilityConnection e() {
			return connection;
		}

		internal void k(CapabilityConnection value) {
			connection = value;
		}

		internal void e(int value) {
			behavior = value;
		}

		internal SqlParser N() {
			return parser;
		}

		internal void ML(SqlParser value) {
			parser = value;
		}

		/// <summary>Forgets the chain's statement made before the connection was (re)opened.</summary>
		internal void iK() {
			statement = null;
		}

		internal int iS() {
			return 2 | 4;
		}

		/// <summary>The statement's table (its alias names the reader's table); null when the SQL did not parse.</summary>
		internal SqlTable eG() {
			return parser.GetStatement() == null ? null : parser.GetStatement().GetTable();
		}

		/// <summary>Whether the statement runs a stored procedure.</summary>
		internal bool R() {
			return parser.IsStoredProcedure();
		}

		/// <summary>The outside DbConnection the statement runs on (none).</summary>
		internal global::System.Data.Common.DbConnection A() {
			return null;
		}

		/// <summary>Checks the SQL parsed.</summary>
		internal void @in() {
			if (parser.GetFailedParseException() != null) {
				throw ProviderErrors.WrapException(parser.GetFailedParseException());
			}
		}

		internal void iD() {
			if (statement != null && connection.IsOpen()) {
				connection.Lh().CancelQuery(statement);
			}
		}

		internal IResultSet Mf(QueryParameterCollection parameters) {
			@in();
			IDataAccess chain = connection.Lh();
			statement = chain.CreateStatement(new SQLQuery(parser, commandType));
			statement.SetTimeout(timeout);
			return chain.ExecuteQuery(statement, parameters, behavior);
		}

		internal void iE() {
			if (statement != null) {
				statement.Close();
				statement = null;
			}
		}
	}

	/// <summary>A statement of the data-access chain.</summary>
	internal sealed class DataStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly string id = Guid.NewGuid().ToString();
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public DataStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return id; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int timeout) { this.timeout = timeout; }
		public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery query) { this.query = query; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
		public bool GetQueryPassThrough() { return passThrough; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	/// <summary>Rows held in memory, read forward and back.</summary>
	internal sealed class RowResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<object[]> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowResultSet(ColumnInfo[] columns, List<object[]> rows, int rowsAffected) {
			this.columns = columns;
			this.rows = rows;
			this.rowsAffected = rowsAffected;
		}

		public bool Previous() { return --position >= 0; }
		public bool Next() { return ++position < rows.Count; }
		public bool Absolute(int row) { position = row; return row >= 0 && row < rows.Count; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return rows[position][colIndex]; }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}

	/// <summary>The columns of a table, found by position or by name (without case); the table's extra information
	/// (its objectClass) stands on each column.</summary>

	/// <summary>The connections kept for reuse by connection string: this provider keeps none.</summary>
	internal sealed class ConnectionPoolManager {
		private static readonly ConnectionPoolManager instance = new ConnectionPoolManager();

		internal static ConnectionPoolManager GetInstance() {
			return instance;
		}

		internal CachedConnectionEntry Find(string connectionString) {
			return null;
		}

		internal void ClearPool(string connectionString) {
		}

		internal void ClearAll() {
		}
	}

	/// <summary>The names of the schema collections (GetSchema).</summary>
	internal static class SchemaCollections {
		internal const string MetaDataCollections = "MetaDataCollections";
		internal const string s = "ProcedureParameters";
	}

	/// <summary>The name of a result that names no table.</summary>
	internal static class DefaultAliases {
		internal const string B = "Table";

		/// <summary>The scale a decimal value gets when its type gives none.</summary>
		internal static int GetDefaultScale(int dataType) {
			return dataType == 7 ? 4 : 0;
		}
	}
}

namespace ActiveDirectoryProvider.Settings {
	/// <summary>A configuration string ("name=value;name=value").</summary>
	internal sealed class ConfigurationString {
		internal readonly string Text;
		internal readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();

		public ConfigurationString(string text) {
			Text = text ?? "";
			foreach (string part in Text.Split(';')) {
				int eq = part.IndexOf('=');
				if (eq > 0) {
					Pairs.Add(new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
				}
			}
		}
	}

	/// <summary>The functions registered on connections (ActiveDirectoryConnection.RegisterFunction).</summary>
	internal static class FunctionRegistry {
		private static readonly List<IFunction> functions = new List<IFunction>();

		internal static void Register(IFunction function) {
			lock (functions) {
				functions.Add(function);
			}
		}
	}
}

namespace ActiveDirectoryProvider.Settings {
	/// <summary>The columns of a table, found by position or by name (without case); the table's extra information
	/// (its objectClass) stands on each column.</summary>
	internal class TableMetadata {
		private readonly ColumnInfo[] columns;

		public TableMetadata(ColumnInfo[] columns) {
			this.columns = columns ?? new ColumnInfo[0];
		}

		/// <summary>How many columns.</summary>
		public int j() {
			return columns.Length;
		}

		/// <summary>Whether there are no columns.</summary>
		public bool d() {
			return columns.Length == 0;
		}

		public bool d(string name) {
			return Find(name) != null;
		}

		public ColumnInfo N(int index) {
			return columns[index];
		}

		public string b(int index) {
			return columns[index].GetColumnName();
		}

		/// <summary>The column of a name; an unknown name throws the part's ConnectorException (which its callers catch).</summary>
		public ColumnInfo H(string name) {
			ColumnInfo column = Find(name);
			if (column == null) {
				throw new ConnectorException("", "Unknown column " + name);
			}
			return column;
		}

		/// <summary>The table of the index-th column.</summary>
		public string P(int index) {
			return columns.Length > index ? columns[index].GetTableName() : null;
		}

		public string wy(int index, string info) {
			return columns.Length > index ? columns[index].GetExtraInfo(info) : null;
		}

		public string wy(string name, string info) {
			ColumnInfo column = Find(name);
			return column == null ? null : column.GetExtraInfo(info);
		}

		private ColumnInfo Find(string name) {
			foreach (ColumnInfo column in columns) {
				if (string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
					return column;
				}
			}
			return null;
		}
	}
}
