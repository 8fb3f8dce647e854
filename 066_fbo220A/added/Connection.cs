namespace fbo220A {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using EvdeFen.Sql;

	/// <summary>
	/// The data connection: its properties (from a connection string: OrganizationUrl, Company, AuthScheme,
	/// AccessKey, User, OAuthAccessToken, InitiateOAuth, EndpointType, UseSandbox, Timeout, ...), the data-access
	/// chain the provider builds on it (ProviderOptions.CreateDataAccess), and its statements and schema.
	/// </summary>
	internal class BusinessCentralDataConnection : IDataConnection {
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> names = new List<string>();
		private IDataAccess access;
		private ProviderOptionsExtensionBase extension;

		public BusinessCentralDataConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			foreach (string key in builder.Keys) {
				SetConnectionProperty(key, Convert.ToString(builder[key]));
			}
		}

		internal IDataAccess Access() {
			if (access == null) {
				access = ProviderOptions.CreateDataAccess(this, DataAccessOptions.EnhancedQuery);
			}
			return access;
		}

		/// <summary>The Timeout property in seconds (60 when not set).</summary>
		internal int Timeout() {
			int seconds;
			return int.TryParse(GetConnectionProperty("Timeout"), out seconds) && seconds > 0 ? seconds : 60;
		}

		/// <summary>Runs a statement (values of its @name parameters in parameters) through the data-access chain.</summary>
		internal IResultSet Execute(string sql, QueryParameterCollection parameters) {
			SqlParser parser = new SqlParser(sql);
			if (parser.GetFailedParseException() != null) {
				throw new MR("", parser.GetFailedParseException().Message);
			}
			IDataStatement statement = Access().CreateStatement(new SQLQuery(parser, (int)CommandType.Text));
			return Access().ExecuteQuery(statement, parameters, 0);
		}

		public string GetCatalogName() {
			return "D365BusinessCentral";
		}

		public string GetSchemaName() {
			return "D365BusinessCentral";
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(names);
		}

		public string GetConnectionProperty(string name) {
			string value;
			return properties.TryGetValue(name, out value) ? value : null;
		}

		public void SetConnectionProperty(string name, string value) {
			if (!properties.ContainsKey(name)) {
				names.Add(name);
			}
			properties[name] = value;
		}

		public CatalogInfo[] GetCatalogs() {
			return Access().GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Access().GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return Access().GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return Access().GetTables(catalog, schema, view, new[] { "VIEW" });
		}

		public EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Access().GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Access().GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Access().GetProcedureParameters(catalog, schema, procedure);
		}

		/// <summary>The option of the options extension (DbOptions.ProviderOptionsExtensionClass) the connection chooses.</summary>
		public object GetDbOption(DbOptions option) {
			if (extension == null) {
				extension = (ProviderOptionsExtensionBase)Activator.CreateInstance((Type)ProviderOptions.Options.GetConfigAsObject(DbOptions.ProviderOptionsExtensionClass), true);
				extension.SetDataConnection(this);
				extension.Initialize();
			}
			return extension.GetConfig(option);
		}

		public void RegisterFunction(IFunction function) {
			throw new NotSupportedException("The D365 Business Central provider takes no functions.");
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>The metadata of a connection for the normalizations (NormalizationMetadata): its tables and columns.</summary>
	internal class NormalizationMetadata : IDataMetadata {
		private readonly BusinessCentralDataConnection connection;

		public NormalizationMetadata(BusinessCentralDataConnection connection) {
			this.connection = connection;
		}

		public EvdeFen.Sql.ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table) {
			return connection.GetColumns(catalog, schema, table);
		}

		public TableInfo[] GetTableMetadata(string catalog, string schema, string table) {
			return connection.GetTables(catalog, schema, table);
		}

		public TableInfo[] GetViewMetadata(string catalog, string schema, string table) {
			return connection.GetViews(catalog, schema, table);
		}

		public SpParameterInfo[] GetProcedureParameterMetadata(string catalog, string schema, string procedure) {
			return connection.GetProcedureParameters(catalog, schema, procedure);
		}

		public string GetDefaultCatalog() {
			return connection.GetCatalogName();
		}

		public string GetDefaultSchema() {
			return connection.GetSchemaName();
		}
	}

	/// <summary>A source of schemas (SchemaDefinitionSource reads it).</summary>
	internal interface ISchemaDefinition {
		object ListSchemas();

		string GetSchema(string schemaName);
	}

	/// <summary>The schemas of a definition: ListSchemas lists their names, GetSchema gives one.</summary>
	internal interface ISchemaSource {
		PgP<string> ListSchemas();

		string GetSchema(string schemaName);
	}

	/// <summary>A statement on the connection.</summary>
	internal class DataStatement : IDataStatement {
		private readonly BusinessCentralDataConnection connection;
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private int timeout;
		private bool passThrough;

		public DataStatement(BusinessCentralDataConnection connection, SQLQuery query) {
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

	/// <summary>The rows an operation gave, read by column; GetRowsAffected is -1 for a query.</summary>
	internal class RowResultSet : IResultSet {
		private readonly EvdeFen.Sql.ColumnInfo[] columns;
		private readonly List<ParameterSet> rows;
		private readonly int affected;
		private int at = -1;

		public RowResultSet(EvdeFen.Sql.ColumnInfo[] columns, List<ParameterSet> rows, int affected) {
			this.columns = columns;
			this.rows = rows;
			this.affected = affected;
		}

		public bool Previous() { return Absolute(at - 1); }
		public bool Next() { return Absolute(at + 1); }

		public bool Absolute(int row) {
			at = Math.Max(-1, Math.Min(row, rows.Count));
			return at >= 0 && at < rows.Count;
		}

		public void Close() { }
		public EvdeFen.Sql.ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return rows[at].Get(columns[colIndex].GetColumnName()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }

		public void AddNextPageWatcher(INextPageWatcher watcher) {
			throw new NotSupportedException("The rows of a query come back whole; the pages are read before.");
		}
	}
}
