using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using EvdeFen.Sql;

namespace SuiteCrmConnector {
	/// <summary>
	/// The provider's data connection: its connection properties (the connection string's, names without case), the
	/// session the v4 sign-in gave, and its data-access chain (Access): the query evaluation layer over the layer that
	/// runs the operations of the catalog's scripts. Tables and columns are read once per connection.
	/// </summary>
	internal sealed partial class SuiteCrmDataConnection : IDataConnection {
		private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);
		private TableInfo[] tables;
		internal string Session;
		internal string Token;
		internal readonly IDataAccess Access;

		public SuiteCrmDataConnection(string connectionString) {
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
			foreach(string key in builder.Keys) {
				properties[key] = Convert.ToString(builder[key], CultureInfo.InvariantCulture);
			}
			Access = new QueryLayer(this, new ScriptLayer(this));
		}

		public string GetCatalogName() {
			return "SuiteCRM";
		}

		public string GetSchemaName() {
			return ConnectionHelper.Catalog(this);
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
			return Access.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Access.GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return ListTables(table, "TABLE");
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return ListTables(view, "VIEW");
		}

		private TableInfo[] ListTables(string name, string type) {
			if(tables == null) {
				tables = Access.GetTables(null, null, null, null);
			}
			return Array.FindAll(tables, t => StringUtil.lp(t.GetTableType(), type) && (name == null || StringUtil.lp(t.GetTableName(), name)));
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			ColumnInfo[] found;
			if(!columns.TryGetValue(table, out found)) {
				found = Access.GetColumns(catalog, schema, table, null);
				columns[table] = found;
			}
			return found;
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Access.GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Access.GetProcedureParameters(catalog, schema, procedure);
		}

		public object GetDbOption(DbOptions option) {
			return OperationRegistry.optionBuilder.GetConfigAsObject(option);
		}

		/// <summary>The provider registers no functions of its own (the engine's stand).</summary>
		public void RegisterFunction(IFunction function) {
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		/// <summary>The provider writes no log.</summary>
		public ILogger GetLogger() {
			return null;
		}

		/// <summary>Runs a statement on the connection's chain; a REPLICATE statement (the provider's dialect, ProviderDialect) runs as a ReplicateCommand.</summary>
		internal IResultSet Execute(SqlParser parser, QueryParameterCollection parameters) {
			if(parser.GetStatement() is SqlPassThroughStatement) {
				parser = ProviderDialect.Read(parser.GetOriginal());
			}
			if(parser.GetReplicate() != null) {
				ReplicateCommand command = new ReplicateCommand();
				command.r(this);
				command.TW(parser);
				command.Initialize();
				try {
					return command.Tu(parameters);
				} finally {
					command.Release();
				}
			}
			return Access.ExecuteQuery(Access.CreateStatement(new SQLQuery(parser, 0)), parameters, 0);
		}
	}

	/// <summary>
	/// The layer that asks the v4 query evaluation (PermissionFilterEvaluator) whether a SELECT can go to SuiteCRM
	/// whole: a query whose criteria, select list or ORDER BY it cannot send whole, any v8 SELECT and any SELECT from a
	/// scripted table (sys_tables, ...), is read with the part it can send, and its rows pass the engine's row filter. An
	/// UPDATE or DELETE whose WHERE holds more than its key's equality (and any v4 DELETE) writes only when the entry read first meets the whole WHERE.
	/// </summary>
	internal sealed class QueryLayer : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public QueryLayer(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlStatement query = statement.GetQuery().GetQuery().GetStatement();
			bool scripted = ScriptLayer.IsScripted(connection, query);
			bool v4 = StringUtil.lp(ConnectionHelper.Catalog(connection), "suitecrmv4");
			if(query.GetStatementType() == StatementType.SELECT) {
				ScriptLayer.Bind(query, commandParameters);
				PermissionFilterEvaluator evaluation = new PermissionFilterEvaluator();
				evaluation.SetConnection(connection);
				if(!v4 || scripted || evaluation.CanExecute(statement.GetQuery()).GetResultInfo() != ResultInfo.Complete) {
					// All of the table's columns and pages are read (v8: with the WHERE's conditions it can send, no ORDER BY), and the engine's row filter applies the statement to them.
					SqlQueryStatement select = (SqlQueryStatement)query;
					SqlCollection<SqlColumn> columns = select.GetColumns();
					SqlCollection<SqlOrderSpec> orderBy = select.GetOrderBy();
					SqlExpression limit = select.GetLimitExpr(), offset = select.GetOffsetExpr();
					select.SetColumns(new SqlCollection<SqlColumn> { new SqlWildcardColumn() });
					select.SetOrderBy(v4 ? orderBy : new SqlCollection<SqlOrderSpec>());
					select.SetLimitExpr(null);
					select.SetOffsetExpr(null);
					IResultSet rows;
					try {
						rows = base.ExecuteQuery(statement, commandParameters, behavior);
					} finally {
						select.SetColumns(columns);
						select.SetOrderBy(orderBy);
						select.SetLimitExpr(limit);
						select.SetOffsetExpr(offset);
					}
					// A script's input (column = value through ANDs, an input the script names and its rows do not hold) was taken by the script.
					SqlConditionNode where = select.GetCriteria();
					List<string> inputs = scripted ? ScriptReader.InputsOf(ScriptLayer.Registry(connection).FindSchema(query.GetTableName() + ".rsd")) : null;
					select.SetCriteria(where == null || !scripted ? where : RowFilter.Without(where, c => c.GetOperator() == ComparisonType.EQUAL && c.GetLeft() is SqlColumn && c.GetRight() is SqlValueExpression
						&& !rows.GetMetadata().Any(m => StringUtil.lp(m.GetColumnName(), ((SqlColumn)c.GetLeft()).GetColumnName()))
						&& inputs.Any(i => StringUtil.lp(i, ((SqlColumn)c.GetLeft()).GetColumnName()))));
					try {
						return RowFilter.Apply(rows, select);
					} finally {
						select.SetCriteria(where);
					}
				}
			}
			SqlConditionNode criteria = query.GetCriteria();
			if(query.GetStatementType() == StatementType.UPDATE || query.GetStatementType() == StatementType.DELETE) {
				// The key's equality that every row must meet names the entry (none: refused before any request); the WHERE's other conditions, a second key
				// equality among them, are checked on the entry read first, and an entry that fails them is not written. A v4 DELETE reads its entry
				// first in any case: set_entry answers for an entry that was deleted or does not exist too.
				ColumnInfo[] table = connection.GetColumns(null, null, query.GetTableName());
				SqlConditionNode rest = RowFilter.Without(criteria, c => c.GetOperator() == ComparisonType.EQUAL && c.GetLeft() is SqlColumn && c.GetRight() is SqlValueExpression
					&& table.Any(m => m.GetIsKey() && StringUtil.lp(m.GetColumnName(), ((SqlColumn)c.GetLeft()).GetColumnName())));
				if(rest == criteria && v4) {
					throw new ConnectorException("", "ID is required to Update the " + query.GetTableName() + " table");
				}
				if(rest != criteria && (rest != null || !(criteria is SqlCriteria) || v4 && query.GetStatementType() == StatementType.DELETE)) {
					ScriptLayer.Bind(query, commandParameters);
					SqlSelectStatement read = new SqlSelectStatement();
					read.SetColumns(new SqlCollection<SqlColumn> { new SqlWildcardColumn() });
					read.SetTable(query.GetTable());
					read.SetCriteria(criteria);
					if(!ExecuteQuery(CreateStatement(new SQLQuery(new SqlParser(read), 0)), commandParameters, behavior).Next()) {
						return new RowSet(new ColumnInfo[0], new List<ListRecord>(), 0);
					}
				}
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The bottom layer: runs the operation a script of the connection's catalog names (SchemaRegistry, catalog by the
	/// schema property). A SELECT from a table that has a script of its own (sys_tables, sys_tablecolumns, ...) runs
	/// that script's operation, with the WHERE's column = value pairs as its input; any other statement runs the
	/// operation sys_data's script names for its method (GET, POST, MERGE, DELETE) with the statement. Tables come
	/// from sys_tables, columns from sys_tablecolumns, the connection test from sys_connect. EXEC runs a procedure's
	/// script (name.mirorel) with the values it sets and the EXEC's parameters as its input; its outputs are the
	/// result's columns.
	/// </summary>
	internal sealed class ScriptLayer : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public ScriptLayer(IDataConnection connection) : base(connection, null) {
			this.connection = connection;
		}

		internal static SchemaRegistry Registry(IDataConnection connection) {
			return SchemaRegistry.ForCatalog(ConnectionHelper.Catalog(connection));
		}

		internal static bool IsScripted(IDataConnection connection, SqlStatement statement) {
			return statement.GetTableName() != null && Registry(connection).ContainsSchema(statement.GetTableName() + ".rsd");
		}

		/// <summary>The statement's parameters take the command's values (by name, with or without @).</summary>
		internal static void Bind(SqlStatement statement, QueryParameterCollection parameters) {
			if(parameters == null) {
				return;
			}
			foreach(SqlValueExpression value in statement.GetParameterList()) {
				foreach(QueryParameter parameter in parameters) {
					if(StringUtil.lp(parameter.GetName().TrimStart('@'), value.GetParameterName().TrimStart('@'))) {
						value.SetParameterValue(parameter.GetOriginalValue());
					}
				}
			}
		}

		private List<ListRecord> Run(string script, string method, ListRecord input, SqlStatement statement) {
			string operation = ScriptReader.OperationOf(script, method);
			ListRecord settings = new ListRecord();
			foreach(string name in connection.ListConnectionPropertyNames()) {
				settings.dK(name, connection.GetConnectionProperty(name));
			}
			foreach(string name in input.Names()) {
				settings.dK(name, input.KN(name));
			}
			KeyValueMap<string, object> objects = new KeyValueMap<string, object>();
			objects.Put("connection", connection);
			objects.Put("statement", statement);
			ImportRequest request = new ImportRequest(settings, objects);
			new PagingDecorator(OperationRegistry.Create(operation)).Execute(request);
			return request.Rows;
		}

		private List<ListRecord> RunTable(string table, ListRecord input) {
			return Run(Registry(connection).FindSchema(table + ".rsd"), null, input, null);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> found = new List<TableInfo>();
			foreach(ListRecord row in RunTable("sys_tables", new ListRecord())) {
				List<string> extra = new List<string>();
				foreach(string name in row.Names()) {
					extra.Add(name);
					extra.Add(row.KN(name));
				}
				TableInfo info = new TableInfo(row.KN("BaseCatalogName") ?? connection.GetCatalogName(), row.KN("BaseSchemaName") ?? connection.GetSchemaName(), row.KN("TableName"), row.KN("TableType") ?? "TABLE", null, row.KN("Description"), false, extra);
				if(table == null || StringUtil.lp(table, info.GetTableName())) {
					found.Add(info);
				}
			}
			return found.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			SchemaRegistry registry = Registry(connection);
			if(registry.ContainsSchema(table + ".rsd")) {
				return ScriptColumns(registry.FindSchema(table + ".rsd"), table);
			}
			ListRecord input = new ListRecord();
			input.dK("tablename", table);
			List<ColumnInfo> found = new List<ColumnInfo>();
			foreach(ListRecord row in RunTable("sys_tablecolumns", input)) {
				List<string> extra = new List<string>();
				foreach(string name in row.Names()) {
					if(name.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
						extra.Add(name);
						extra.Add(row.KN(name));
					}
				}
				bool key = StringUtil.lM(row.KN("IsKey"), false);
				int size = StringUtil.lJ(row.KN("ColumnSize"), 0);
				ColumnInfo info = new ColumnInfo(found.Count, connection.GetCatalogName(), connection.GetSchemaName(), table, row.KN("ColumnName"), DataType(row.KN("DataTypeName")),
					size, StringUtil.lJ(row.KN("NumericPrecision"), 0), StringUtil.lJ(row.KN("NumericScale"), 0), false, true, false, !key,
					StringUtil.lM(row.KN("IsReadOnly"), false), key, false, row.KN("Description"), row.KN("References"), extra);
				if(column == null || StringUtil.lp(column, info.GetColumnName())) {
					found.Add(info);
				}
			}
			return found.ToArray();
		}

		private static ColumnInfo[] ScriptColumns(string script, string table) {
			return ScriptReader.ColumnsOf(script).Select((c, i) => new ColumnInfo(i, table, null, c.Key, null, DataType(c.Value), 2000)).ToArray();
		}

		/// <summary>The data type (System.Data.DbType) of a type name the scripts and operations give.</summary>
		internal static int DataType(string name) {
			switch((name ?? "").ToLowerInvariant()) {
				case "boolean": case "bool": return 3;
				case "date": return 5;
				case "datetime": return 6;
				case "decimal": return 7;
				case "double": return 8;
				case "int": case "integer": return 11;
				case "long": return 12;
				default: return 16;
			}
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new Statement(connection, query);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlStatement query = statement.GetQuery().GetQuery().GetStatement();
			Bind(query, commandParameters);
			string table = query.GetTableName();
			SchemaRegistry registry = Registry(connection);
			if(query is SqlExecStatement) {
				return Procedure(registry, query);
			}
			if(query.GetStatementType() == StatementType.SELECT) {
				ColumnInfoList tableColumns = new ColumnInfoList(connection.GetColumns(null, null, table));
				List<ListRecord> rows;
				if(IsScripted(connection, query)) {
					ListRecord input = Inputs(query.GetCriteria(), new ListRecord());
					if(StringUtil.lp(table, "sys_tablecolumns") && StringUtil.sk(input.KN("TableName"))) {
						throw new ConnectorException("", "The input [TableName] of sys_tablecolumns is required.");
					}
					rows = Run(registry.FindSchema(table + ".rsd"), null, input, query);
				} else {
					rows = Run(registry.FindSchema("sys_data.rsd"), "GET", new ListRecord(), query);
				}
				return new RowSet(Columns(query, tableColumns), rows, -1);
			}
			string method = query.GetStatementType() == StatementType.INSERT ? "POST" : query.GetStatementType() == StatementType.UPDATE ? "MERGE" : query.GetStatementType() == StatementType.DELETE ? "DELETE" : null;
			if(method == null) {
				throw new ConnectorException("", "The statement [" + statement.GetQuery().GetQuery().GetOriginal() + "] is not supported by SuiteCRM.");
			}
			List<ListRecord> written = Run(registry.FindSchema("sys_data.rsd"), method, new ListRecord(), query);
			return new RowSet(new ColumnInfo[0], written, written.Count);
		}

		private IResultSet Procedure(SchemaRegistry registry, SqlStatement exec) {
			string name = exec.GetTableName();
			string script = registry.FindSchema(name + ".mirorel");
			if(script == null) {
				throw new ConnectorException("", "The procedure [" + name + "] does not exist.");
			}
			ListRecord input = new ListRecord();
			foreach(KeyValuePair<string, string> set in ScriptReader.SetsOf(script)) {
				input.dK(set.Key, set.Value);
			}
			foreach(SqlColumn parameter in exec.GetColumns()) {
				SqlValueExpression value = parameter.GetValueExpr() as SqlValueExpression;
				input.dK(parameter.GetColumnName().TrimStart('@'), value == null ? Convert.ToString(parameter.GetValueExpr()) : value.GetParameterValueAsString());
			}
			List<ListRecord> rows = Run(script, null, input, exec);
			return new RowSet(ScriptReader.OutputsOf(script).Select((output, i) => new ColumnInfo(i, name, null, output, null, 16, 2000)).ToArray(), rows, -1);
		}

		/// <summary>The column = value pairs of a WHERE (joined by AND) as a script's input.</summary>
		private static ListRecord Inputs(SqlExpression criteria, ListRecord input) {
			SqlCondition condition = criteria as SqlCondition;
			SqlCriteria pair = criteria as SqlCriteria;
			if(condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				Inputs(condition.GetLeft(), input);
				Inputs(condition.GetRight(), input);
			} else if(pair != null && pair.GetOperator() == ComparisonType.EQUAL && pair.GetLeft() is SqlColumn && pair.GetRight() is SqlValueExpression) {
				input.dK(((SqlColumn)pair.GetLeft()).GetColumnName(), ((SqlValueExpression)pair.GetRight()).GetParameterValueAsString());
			}
			return input;
		}

		/// <summary>The result's columns: the table's columns the select list names (* names them all).</summary>
		private static ColumnInfo[] Columns(SqlStatement query, ColumnInfoList tableColumns) {
			List<ColumnInfo> result = new List<ColumnInfo>();
			foreach(SqlColumn column in query.GetColumns()) {
				if(column is SqlWildcardColumn) {
					result.AddRange(tableColumns.o());
				} else if(column is SqlGeneralColumn) {
					ColumnInfo info = tableColumns.r(column.GetColumnName());
					result.Add(!column.HasAlias() ? info : ColumnInfo.CreateFrom(info, info.GetOrdinal(), info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetTableAlias(),
						info.GetColumnName(), column.GetAlias(), info.GetDataType(), info.GetBinaryDataType(), info.GetColumnSize(), info.GetPrecision(), info.GetScale(), info.GetIsDbGenerated(),
						info.GetIsOwnedByDB(), info.GetIsHidden(), info.GetIsNullable(), info.GetIsReadonly(), info.GetIsKey(), info.GetIsAutoIncrement(), info.GetDescription(), info.GetReference()));
				} else {
					throw new ConnectorException("", "The column [" + column + "] cannot be read from SuiteCRM.");
				}
			}
			return result.ToArray();
		}

		public override void TestConnection() {
			RunTable("sys_connect", new ListRecord());
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override void Reset() {
		}

		public override CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[0];
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new SchemaInfo[0];
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		/// <summary>A statement of the connection.</summary>
		private sealed class Statement : IDataStatement {
			private readonly IDataConnection connection;
			private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
			private SQLQuery query;
			private QueryParameterCollection parameters;
			private int timeout;
			private bool passThrough;

			public Statement(IDataConnection connection, SQLQuery query) {
				this.connection = connection;
				this.query = query;
			}

			public IDataConnection GetConnection() { return connection; }
			public string GetUserStatementId() { return null; }
			public int GetTimeout() { return timeout; }
			public void SetTimeout(int timeout) { this.timeout = timeout; }
			public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
			public SQLQuery GetQuery() { return query; }
			public void SetQuery(SQLQuery query) { this.query = query; }
			public QueryParameterCollection GetQueryParameters() { return parameters; }
			public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
			public bool GetQueryPassThrough() { return passThrough; }
			public void Close() { }
			public string[] GetContextVariableNames() { return variables.Keys.ToArray(); }
			public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
			public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
		}
	}

	/// <summary>
	/// The rows an operation gave, read by the result's columns (a row's value of the column's name), as values of the
	/// column's data type; a statement that writes gives the count of the rows its operation gave.
	/// </summary>
	internal sealed class RowSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<ListRecord> rows;
		private readonly int affected;
		private int position = -1;

		public RowSet(ColumnInfo[] columns, List<ListRecord> rows, int affected) {
			this.columns = columns;
			this.rows = rows;
			this.affected = affected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.Count));
			return affected < 0 && position >= 0 && position < rows.Count;
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }

		public object GetValue(int colIndex) {
			return GetValue(colIndex, columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) {
			string text = rows[position].KN(columns[colIndex].GetColumnName());
			if(text == null || dataType == 16) {
				return text;
			}
			if(text.Length == 0) {
				return null;
			}
			try {
				switch(dataType) {
					case 3: return ValueParser.ParseBool(text);
					case 5: case 6: return DateTimeParser.x(text).Value;
					case 7: return decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
					case 8: return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
					case 11: return int.Parse(text, CultureInfo.InvariantCulture);
					case 12: return long.Parse(text, CultureInfo.InvariantCulture);
					default: return text;
				}
			} catch(FormatException) {
				return text;
			} catch(OverflowException) {
				return text;
			} catch(ConnectorException) {
				return text;
			}
		}
	}
}
