namespace App.BingAdo {
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using EvdeFen.Sql;

	/// <summary>
	/// The bottom of the data-access chain (BingAdoConfig.CreateDataAccess): lists the tables and columns of the
	/// provider's scripts and runs a statement as the operation its table's script calls for the statement's method
	/// (BingAdoConfig.RegisteredTypes), on an input of the table's script values ("XPaths1", ...) and the table's name.
	/// A SELECT runs again for each next page ("rows@next") its last row carries, until the LIMIT (with the OFFSET) is
	/// reached when no row is filtered out, sorted or counted afterwards (a COUNT the service answers reads one page: its
	/// row holds the total); each row also carries the values of its request's parameters, and holds the table's columns.
	/// </summary>
	internal class RestDataAccess : ProxyIDataAccess {
		private readonly DataConnection connection;

		public RestDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = (DataConnection)conn;
		}

		public override IDataAccess GetNext() {
			return null;
		}

		public override DbOption GetDbOption() {
			return new DbOption(BingAdoConfig.OptionBuilder);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach (TableScript script in SchemaHelper.Tables()) {
				if (!script.Info.GetIsHidden() && (table == null || KeywordParser.EqualsIgnoreCase(table, script.Info.GetTableName()))) {
					tables.Add(script.Info);
				}
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ColumnInfo info in SchemaHelper.Table(table).Columns) {
				if (column == null || KeywordParser.EqualsIgnoreCase(column, info.GetColumnName())) {
					columns.Add(info);
				}
			}
			return columns.ToArray();
		}

		public override CatalogInfo[] GetCatalogs() {
			return CatalogInfo.Build(new[] { SchemaHelper.Catalog });
		}

		public override EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new EvdeFen.Sql.SchemaInfo(SchemaHelper.Catalog, SchemaHelper.Schema, null) };
		}

		/// <summary>The licence and cache procedures of the scripts are hidden (and run operations no part holds): none is listed.</summary>
		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			return new PrimaryKeyInfo[0];
		}

		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			return new ForeignKeyInfo[0];
		}

		public override IndexInfo[] GetIndexes(string catalog, string schema, string table) {
			return new IndexInfo[0];
		}

		public override SpInfo[] GetFunctions(string catalog, string schema, string function) {
			return new SpInfo[0];
		}

		public override SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
			return new SpParameterInfo[0];
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new BingDataStatement(connection, query);
		}

		public override PreparedResult PrepareQuery(IDataStatement statement) {
			return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			if (parser.GetFailedParseException() != null) {
				throw parser.GetFailedParseException();
			}
			SqlStatement sql = parser.GetStatement();
			TableScript table = SchemaHelper.Table(sql.GetTableName());
			string method = parser.GetStatementType() == StatementType.SELECT ? "GET" : parser.GetStatementType().ToString();
			string operation;
			if (!table.Operations.TryGetValue(method, out operation)) {
				throw new MirorelException("", "The table " + table.Info.GetTableName() + " does not support " + parser.GetStatementType() + " statements.");
			}
			SqlQueryStatement select = sql as SqlQueryStatement;
			int wanted = select == null || select.GetLimit() < 0 || RowsFiltered(sql, table) || select.GetOrderBy().Count > 0 || select.IsDistinct()
				|| select.GetColumns().Get(0) is SqlFormulaColumn ? -1 : select.GetLimit() + Math.Max(select.GetOffset(), 0);
			bool counting = select != null && new BingStatement(sql).HasUnknownOffset();
			List<PropStore> rows = new List<PropStore>();
			string next = null;
			string previous;
			do {
				previous = next;
				PropStore input = new PropStore();
				KeywordParser.CopyInputs(table.Settings, input, true);
				input.Set("query:table", table.Info.GetTableName());
				input.Set("rows@next", next);
				List<PropStore> page = Run(operation, input, parser);
				rows.AddRange(page);
				next = page.Count > 0 ? page[page.Count - 1].Get("rows@next") : null;
			} while (!counting && !KeywordParser.IsEmpty(next) && next != previous && (wanted < 0 || rows.Count < wanted));
			foreach (KeyValuePair<ColumnInfo, string> parameter in BingStatement.RequestParameters(sql, table.Columns)) {
				foreach (PropStore row in rows) {
					row.Set(parameter.Key.GetColumnName(), parameter.Value);
				}
			}
			return new RowResultSet(counting ? Columns(sql, table) : table.Columns.ToArray(typeof(ColumnInfo)), rows);
		}

		/// <summary>Whether the criteria hold more than the request's parameters (the filter layer keeps only some rows).</summary>
		internal static bool RowsFiltered(SqlStatement sql, TableScript table) {
			foreach (SqlConditionNode node in BingStatement.Comparisons(sql.GetCriteria())) {
				ColumnInfo column = node is SqlCriteria ? table.Columns.Find(((SqlCriteria)node).GetResolvedLeftName()) : null;
				if (column == null || !TableScript.IsRequestParameter(column)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The columns of a count the service answers: the table's for *, else each selected one (a count by its alias); an unknown column is an error.</summary>
		private static ColumnInfo[] Columns(SqlStatement sql, TableScript table) {
			SqlQueryStatement select = sql as SqlQueryStatement;
			if (select == null || select.IsAsteriskQuery()) {
				return table.Columns.ToArray(typeof(ColumnInfo));
			}
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (SqlColumn column in select.GetColumns()) {
				if (column is SqlFormulaColumn) {
					columns.Add(new ColumnInfo(column.GetAlias(), (int)System.Data.DbType.Int64, 0));
					continue;
				}
				ColumnInfo info = table.Columns.Find(column.GetColumnName());
				if (info == null) {
					throw new MirorelException("", "The column " + column.GetColumnName() + " does not exist in the table " + table.Info.GetTableName() + ".");
				}
				columns.Add(new ColumnInfo(info.GetTableName(), null, info.GetColumnName(), column.HasAlias() ? column.GetAlias() : info.GetColumnName(), info.GetDataType(), info.GetColumnSize()));
			}
			return columns.ToArray();
		}

		/// <summary>Runs the operation registered under key on an input and gives its rows.</summary>
		private List<PropStore> Run(string key, PropStore input, SqlParser query) {
			Type type = key == null ? null : BingAdoConfig.RegisteredTypes.Get(key);
			if (type == null) {
				throw new MirorelException("", "The operation " + key + " is not available.");
			}
			KeyValueMap<string, object> objects = new KeyValueMap<string, object>();
			objects.Put("connection", connection);
			objects.Put("query", query);
			ScriptContext context = new ScriptContext(input, objects);
			((IScriptOperation)Activator.CreateInstance(type)).Execute(context);
			return context.Rows;
		}

		public override void TestConnection() {
			Run("MELMETRO.BINGADOOPS.TESTCONNECTION", new PropStore(), null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override void Reset() {
		}

		public override int GetIsolationLevel() {
			return 0;
		}

		public override bool GetAutoCommit() {
			return true;
		}

		public override void SetAutoCommit(bool commitOption) {
		}

		public override void BeginTransaction() {
		}

		public override void CommitTransaction() {
		}

		public override void RollbackTransaction() {
		}

		public override void SetIsolationLevel(int level) {
		}

		public override void CancelQuery(IDataStatement statement) {
		}
	}

	/// <summary>
	/// The filter layer: what the service does not apply. The rows that come back (of the table's columns) pass the
	/// engine's row filter with the whole SELECT: its WHERE, ORDER BY (also by alias or position), OFFSET, LIMIT, select
	/// list and COUNT; a count the service answered is given as it is.
	/// </summary>
	internal class FilterDataAccess : ProxyIDataAccess {
		public FilterDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlStatement sql = statement.GetQuery().GetQuery().GetStatement();
			IResultSet result = base.ExecuteQuery(statement, commandParameters, behavior);
			RowResultSet rows = result as RowResultSet;
			SqlQueryStatement select = sql as SqlQueryStatement;
			if (rows == null || select == null || new BingStatement(sql).HasUnknownOffset()) {
				return result;
			}
			return RowFilter.Apply(rows, select);
		}
	}

	/// <summary>
	/// The enhanced-query layer (DbOptions.QueryEvaluation): it passes every call on; an ORDER BY the service does not do
	/// is applied to the rows, with their WHERE, OFFSET and LIMIT, by the filter layer.
	/// </summary>
	internal class EnhancedDataAccess : ProxyIDataAccess {
		public EnhancedDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}
	}

	/// <summary>
	/// The top layer, which the command and connection call: puts the command's parameter values into the statement's
	/// parameters (@name) before it runs, applies the provider's FormulaAlias normalization (DbOptions.NormalizationOptions;
	/// the engine does not apply it yet: a function column without an alias, such as COUNT(*), is named by its
	/// function), and gives an error from below to the caller as the provider's BingException.
	/// </summary>
	internal class SqlDataAccess : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public SqlDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = conn;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			try {
				SqlStatement sql = statement.GetQuery().GetQuery().GetStatement();
				if (sql != null) {
					NormalizationOption normalization = NormalizationOption.BuildNormalizationOption((string[])connection.GetDbOption(DbOptions.NormalizationOptions));
					foreach (SqlColumn column in sql.GetColumns()) {
						if (column is SqlFormulaColumn && !column.HasAlias() && normalization.IsEnabled(NormalizationOptions.FormulaAlias)) {
							column.SetAlias(column.GetColumnName());
						}
					}
					foreach (SqlValueExpression parameter in sql.GetParameterList()) {
						QueryParameter value = commandParameters == null ? null : commandParameters.Get(parameter.GetParameterName());
						if (value == null) {
							throw new MirorelException("", "No value was given for the parameter " + parameter.GetParameterName() + ".");
						}
						parameter.SetParameterValue(value.GetOriginalValue());
					}
				}
				return base.ExecuteQuery(statement, commandParameters, behavior);
			} catch (Exception ex) {
				throw BingException.From(ex);
			}
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			try {
				return base.GetTables(catalog, schema, table, types);
			} catch (Exception ex) {
				throw BingException.From(ex);
			}
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			try {
				return base.GetColumns(catalog, schema, table, column);
			} catch (Exception ex) {
				throw BingException.From(ex);
			}
		}

		public override void TestConnection() {
			try {
				base.TestConnection();
			} catch (Exception ex) {
				throw BingException.From(ex);
			}
		}
	}

	/// <summary>A statement of the provider: its query, parameters and context variables.</summary>
	internal sealed class BingDataStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public BingDataStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return null; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int value) { timeout = value; }
		public void SetQueryPassThrough(bool value) { passThrough = value; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery value) { query = value; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection value) { parameters = value; }
		public bool GetQueryPassThrough() { return passThrough; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	/// <summary>
	/// The rows of an operation as a result set: each column is read from a row by its name (the rows' attributes map it
	/// to the answer's field) and given as its type (integer, date and time, flag; text otherwise).
	/// </summary>
	internal sealed class RowResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		internal readonly List<PropStore> Rows;
		private int position = -1;

		public RowResultSet(ColumnInfo[] columns, List<PropStore> rows) {
			this.columns = columns;
			Rows = rows;
		}

		public bool Previous() { return --position >= 0; }
		public bool Next() { return ++position < Rows.Count; }
		public bool Absolute(int row) { position = row; return row >= 0 && row < Rows.Count; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return -1; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }

		public object GetValue(int colIndex) {
			return GetValue(colIndex, columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) {
			ColumnInfo column = columns[colIndex];
			string text = Rows[position].Get(column.GetColumnName() ?? column.GetColumnAlias());
			if (text == null) {
				return null;
			}
			switch ((System.Data.DbType)dataType) {
				case System.Data.DbType.Int32:
					return int.Parse(text, CultureInfo.InvariantCulture);
				case System.Data.DbType.Int64:
					return long.Parse(text, CultureInfo.InvariantCulture);
				case System.Data.DbType.Boolean:
					return KeywordParser.LO(text, false);
				case System.Data.DbType.DateTime:
					return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
				default:
					return text;
			}
		}
	}
}
