namespace App.Sorting {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using EvdeFen.Sql;

	/// <summary>
	/// The bottom of the data-access chain: runs a statement as the operation SearchProviderSetup registers for it
	/// ("MELMETRO.GOOGLESEARCHADOOPS." + SELECT or TESTCONNECTION), on an input of the connection's properties, again
	/// for each next page ("rows@next") the operation's rows carry, and gives the rows back as a result set. Tables
	/// and columns are the provider's (SearchTables).
	/// </summary>
	internal class OperationDataAccess : ProxyIDataAccess {
		private readonly DataConnection connection;

		public OperationDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = (DataConnection)conn;
		}

		public override IDataAccess GetNext() {
			return null;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> matched = new List<TableInfo>();
			foreach (SearchTable info in SearchTables.Tables) {
				if (table == null || FeatureChecker.gS(table, info.Info.GetTableName())) {
					matched.Add(info.Info);
				}
			}
			return matched.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ColumnInfo info in DataTypeMapper.L(connection, table).I()) {
				if (column == null || FeatureChecker.gS(column, info.GetColumnName())) {
					columns.Add(info);
				}
			}
			return columns.ToArray();
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new SearchStatement(connection, query);
		}

		public override PreparedResult PrepareQuery(IDataStatement statement) {
			return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SearchTable table = DataTypeMapper.L(connection, parser.GetStatement().GetTableName());
			SqlQueryStatement select = parser.GetStatement() as SqlQueryStatement;
			SqlColumn total = select == null ? null : new List<SqlColumn>(select.GetColumns()).Find(c => c is SqlFormulaColumn && FeatureChecker.gS(c.GetColumnName(), "totalresults"));
			// TotalResults is the service's estimate for the search: no result column or condition on one goes with it
			if (total != null && (SearchQueryBuilder.RowConditions(select, table) != null || new List<SqlColumn>(select.GetColumns()).Exists(c => c != total && (c is SqlFormulaColumn || c is SqlWildcardColumn || !SearchQueryBuilder.IsFilter(c, table))))) {
				throw new GoogleSheetsException("500", "TotalResults() is the service's estimate for the search: it takes only the search filters' columns and conditions beside it.");
			}
			List<FeedEntry> rows = Run(parser.GetStatementType().ToString(), parser, table);
			if (total != null && rows.Count == 0) {
				// a search with no items: its total is 0
				rows.Add(new FeedEntry());
				rows[0].vJ(total.GetAlias() ?? total.GetColumnName(), "0");
			}
			SearchQueryBuilder.Inputs(parser.GetStatement().GetCriteria(), table, rows);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			List<string> keys = new List<string>();
			if (select != null && total == null) {
				// the rows of every page, typed, with what the service did not take (a condition on a result column,
				// ORDER BY, OFFSET/LIMIT, the select list, COUNT) applied by the engine's row filter
				SqlQueryStatement rest = (SqlQueryStatement)select.Clone();
				rest.SetCriteria(SearchQueryBuilder.RowConditions(select, table));
				ColumnInfo[] all = table.I();
				return RowFilter.Apply(all, rows.ConvertAll(row => Array.ConvertAll(all, c => RowFilter.Typed(row.EG(c.GetColumnName()), c.GetDataType()))), rest, -1);
			}
			if (select != null && !select.IsAsteriskQuery()) {
				foreach (SqlColumn column in select.GetColumns()) {
					if (column is SqlFormulaColumn) {
						// TotalResults: its row holds the value under the column's alias (else its name)
						columns.Add(new ColumnInfo(column.GetAlias() ?? column.GetColumnName(), (int)System.Data.DbType.Int64, 0));
						keys.Add(column.GetAlias() ?? column.GetColumnName());
					} else {
						ColumnInfo info = DataTypeMapper.V(column.GetColumnName(), table);
						columns.Add(new ColumnInfo(info.GetColumnName(), column.GetAlias(), info.GetDataType(), info.GetColumnSize()));
						keys.Add(info.GetColumnName());
					}
				}
			} else {
				foreach (ColumnInfo info in table.I()) {
					columns.Add(info);
					keys.Add(info.GetColumnName());
				}
			}
			return new SearchResultSet(columns.ToArray(), keys.ToArray(), rows, connection.bcw);
		}

		/// <summary>
		/// Runs the operation registered under key on the connection's properties, once per page.
		/// </summary>
		private List<FeedEntry> Run(string key, SqlParser statement, SearchTable table) {
			Type type = SearchProviderSetup.commandTypes.F("MELMETRO.GOOGLESEARCHADOOPS." + key);
			if (type == null) {
				throw new GoogleSheetsException("500", "The provider does not support " + key + " statements.");
			}
			FeedEntry input = new FeedEntry();
			List<FeedEntry> rows = new List<FeedEntry>();
			string next;
			do {
				RequestContext context = new RequestContext(connection, statement, table, input);
				((IRequestHandler)Activator.CreateInstance(type)).Execute(context);
				rows.AddRange(context.Rows);
				next = context.Rows.Count > 0 ? context.Rows[context.Rows.Count - 1].EG("rows@next") : null;
				input = new FeedEntry();
				input.vJ("rows@next", next);
			} while (!FeatureChecker.tG(next));
			Hashtable last = new Hashtable(StringComparer.OrdinalIgnoreCase);
			if (rows.Count > 0) {
				foreach (string name in rows[rows.Count - 1].EZ()) {
					last[name] = rows[rows.Count - 1].EG(name);
				}
			}
			connection.LastResult = last;
			return rows;
		}

		public override void TestConnection() {
			Run("TESTCONNECTION", null, null);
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

		public override CatalogInfo[] GetCatalogs() {
			return CatalogInfo.Build(new[] { connection.GetCatalogName() });
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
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

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		public override SpInfo[] GetFunctions(string catalog, string schema, string function) {
			return new SpInfo[0];
		}

		public override SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
			return new SpParameterInfo[0];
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
	/// The layer that puts the command's parameter values into the statement's parameters (@name) before it runs.
	/// </summary>
	internal class ParameterDataAccess : ProxyIDataAccess {
		public ParameterDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			foreach (SqlValueExpression parameter in statement.GetQuery().GetQuery().GetStatement().GetParameterList()) {
				QueryParameter value = commandParameters == null ? null : commandParameters.Get(parameter.GetParameterName());
				if (value == null) {
					throw new GoogleSheetsException("500", "No value was given for the parameter " + parameter.GetParameterName() + ".");
				}
				object given = value.GetOriginalValue();
				parameter.SetParameterValue(given is DateTimeValue || given is LobValue ? given.ToString() : given);
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The enhanced-query layer: asks the provider's query evaluation (DbOptions.QueryEvaluation) whether the service
	/// runs the whole query, and refuses a function it does not take (the conditions it does not take are applied to
	/// the rows below, in OperationDataAccess).
	/// </summary>
	internal class QueryEvaluationDataAccess : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public QueryEvaluationDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = conn;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			IQueryEvaluation evaluation = (IQueryEvaluation)Activator.CreateInstance((Type)SearchProviderSetup.optionBuilder.GetConfigAsObject(DbOptions.QueryEvaluation));
			evaluation.SetConnection(connection);
			IQueryEvaluationResult result = evaluation.CanExecute(statement.GetQuery());
			if (result.GetResultInfo() != ResultInfo.Complete) {
				List<string> elements = new List<string>();
				foreach (object element in result.GetUnsupportedElements()) {
					if (element is SqlColumn) elements.Add(Convert.ToString(element));
				}
				if (elements.Count > 0) throw new GoogleSheetsException("500", "The query is not supported by the service: " + string.Join(", ", elements.ToArray()));
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The top layer: an error from below reaches the caller as the provider's DbException.
	/// </summary>
	internal class ErrorDataAccess : ProxyIDataAccess {
		public ErrorDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			try {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			} catch (Exception ex) {
				throw ExceptionFactory.P(ex);
			}
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			try {
				return base.GetColumns(catalog, schema, table, column);
			} catch (Exception ex) {
				throw ExceptionFactory.P(ex);
			}
		}

		public override void TestConnection() {
			try {
				base.TestConnection();
			} catch (Exception ex) {
				throw ExceptionFactory.P(ex);
			}
		}
	}

	/// <summary>
	/// A statement of the provider: its query, parameters and context variables.
	/// </summary>
	internal class SearchStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public SearchStatement(IDataConnection connection, SQLQuery query) {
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
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	/// <summary>
	/// The rows an operation gave, as a result set of the columns (values typed by the columns; keys: the row field each column reads);
	/// limit: the most rows given (-1: all).
	/// </summary>
	internal class SearchResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly string[] keys;
		private readonly List<FeedEntry> rows = new List<FeedEntry>();
		private int position = -1;

		public SearchResultSet(ColumnInfo[] columns, string[] keys, List<FeedEntry> source, int limit) {
			this.columns = columns;
			this.keys = keys;
			foreach (FeedEntry row in source) {
				if (limit < 0 || rows.Count < limit) {
					rows.Add(row);
				}
			}
		}

		public bool Previous() { return --position >= 0; }
		public bool Next() { return ++position < rows.Count; }
		public bool Absolute(int row) { position = row; return row >= 0 && row < rows.Count; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }

		public object GetValue(int colIndex) {
			return RowFilter.Typed(rows[position].EG(keys[colIndex]), columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return 0; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
