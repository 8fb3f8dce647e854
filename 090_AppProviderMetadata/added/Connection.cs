using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	/// <summary>What the part's classes ask of their connection beyond IDataConnection.</summary>
	internal interface IRedisConnection
	{
		void W(string module, string operation);
		TempTableStore iX();
		void Lg(string message, int level);
		KeyedMap<string, ColumnSet> FZ(SqlQueryStatement statement);
		RedisClient G();
	}

	/// <summary>
	/// The Redis data connection: its connection properties (from a connection string), the data-access chain of
	/// DataAccessRegistry over RedisDataAccess, and Query to run a statement through that chain.
	/// </summary>
	internal class DataConnection : IDataConnection, IRedisConnection
	{
		private readonly KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly ItemList<IFunction> functions = new ItemList<IFunction>();
		private readonly TempTableStore store = new TempTableStore();
		private IDataAccess dataAccess;

		public DataConnection(string connectionString) {
			ConnectionStringReader reader = new ConnectionStringReader(connectionString);
			ConnectionStringPair pair;
			while ((pair = reader.GetNextPair()) != null) {
				properties.Put(pair.Key.Replace(" ", ""), pair.Value);
			}
		}

		public IDataAccess DataAccess() {
			if (dataAccess == null) {
				dataAccess = DataAccessRegistry.CreateDataAccess(this, DataAccessOptions.None);
			}
			return dataAccess;
		}

		/// <summary>Parses the SQL and runs it through the data-access chain.</summary>
		public IResultSet Query(string sql, QueryParameterCollection parameters) {
			IDataStatement statement = DataAccess().CreateStatement(new SQLQuery(SqlParser.Parse(sql), 0));
			statement.SetQueryParameters(parameters ?? new QueryParameterCollection());
			return DataAccess().ExecuteQuery(statement, statement.GetQueryParameters(), 0);
		}

		public void Close() {
			if (dataAccess != null) dataAccess.Disconnect();
		}

		public string GetCatalogName() { return "EvdeFen"; }
		public string GetSchemaName() { return "Redis"; }
		public ItemList<string> ListConnectionPropertyNames() { return new ItemList<string>(properties.Keys); }
		public string GetConnectionProperty(string name) { return properties.Get(name); }
		public void SetConnectionProperty(string name, string value) { properties.Put(name, value); }
		public CatalogInfo[] GetCatalogs() { return DataAccess().GetCatalogs(); }
		public SchemaInfo[] GetSchemas(string catalog) { return DataAccess().GetSchemas(catalog); }
		public TableInfo[] GetTables(string catalog, string schema, string table) { return DataAccess().GetTables(catalog, schema, table, null); }
		public TableInfo[] GetViews(string catalog, string schema, string view) { return new TableInfo[0]; }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return DataAccess().GetColumns(catalog, schema, table, null); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return DataAccess().GetProcedures(catalog, schema, procedure); }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return DataAccess().GetProcedureParameters(catalog, schema, procedure); }
		public object GetDbOption(DbOptions option) { return DataAccessRegistry.optionBuilder.GetConfigAsObject(option); }
		public void RegisterFunction(IFunction function) { functions.Add(function); }
		public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return null; }
		public ILogger GetLogger() { return null; }

		public void W(string module, string operation) { }
		public TempTableStore iX() { return store; }
		public void Lg(string message, int level) { }
		public KeyedMap<string, ColumnSet> FZ(SqlQueryStatement statement) {
			KeyedMap<string, ColumnSet> sets = new KeyedMap<string, ColumnSet>();
			SqlTable table = statement.GetTable();
			if (table != null) sets.x(table.GetName().ToLower(), new ColumnSet(GetColumns(null, null, table.GetName())));
			return sets;
		}
		public RedisClient G() { return new RedisClient(ConnectionStringParser.G(GetConnectionProperty("DefaultColumnSize"), 2000)); }
	}

	/// <summary>A statement on the connection (RedisDataAccess.CreateStatement).</summary>
	internal sealed class RedisStatement : IDataStatement
	{
		private readonly IDataConnection connection;
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private int timeout;
		private bool passThrough;

		public RedisStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return null; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int timeout) { this.timeout = timeout; }
		public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
		public bool GetQueryPassThrough() { return passThrough; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery query) { this.query = query; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}
}
