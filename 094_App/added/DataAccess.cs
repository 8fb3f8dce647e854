using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>
	/// The bottom of the data-access chain: runs a statement as the operation DriverConfiguration registers for it
	/// ("MELMETRO.SERVICENOWADOOPS." + SELECT, INSERT, UPDATE, DELETE, GETDELETED, EXECUTEOPERATION, LISTTABLES,
	/// LISTCOLUMNS, TESTCONNECTION) in a context of the connection, the parsed query and a store the statement's
	/// operations share, again for each page token the operation leaves there ("tokenlist", as rows@next), and gives
	/// the rows back as a result set.
	/// </summary>
	internal class Uen : ProxyIDataAccess {
		private const string Prefix = "MELMETRO.SERVICENOWADOOPS.";
		private readonly NativeDataConnection connection;

		public Uen(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = (NativeDataConnection)conn;
		}

		public override IDataAccess GetNext() {
			return null;
		}

		/// <summary>Runs an operation on an input; its rows.</summary>
		private List<ConnectionInfo> Run(string key, SqlParser query, ConnectionInfo input) {
			Type type = DriverConfiguration.operationTypes.h(key);
			if (type == null) {
				throw ErrorFactory2.CreateException("500", "The SQL statement '{0}' is not supported.", query == null ? key : query.GetOriginal());
			}
			Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			objects["connection"] = connection;
			objects["query"] = query;
			objects["logger"] = connection.GetLogger();
			Uhy store = new Uhy();
			objects["statementstore"] = store;
			List<ConnectionInfo> rows = new List<ConnectionInfo>();
			RunOnce(type, objects, input, rows);
			PageTokenList tokens = store.OB("tokenlist") as PageTokenList;
			if (tokens != null) {
				foreach (string token in tokens) {
					ConnectionInfo page = new ConnectionInfo();
					KeywordValidator.qq(input, page, true);
					page.Bl(URx.F, token);
					RunOnce(type, objects, page, rows);
				}
			}
			Hashtable last = new Hashtable(StringComparer.OrdinalIgnoreCase);
			if (rows.Count > 0) {
				ConnectionInfo row = rows[rows.Count - 1];
				foreach (string name in row.Names()) {
					last[name] = row.uO(name);
				}
			}
			connection.LastResult = last;
			return rows;
		}

		private static void RunOnce(Type type, Dictionary<string, object> objects, ConnectionInfo input, List<ConnectionInfo> rows) {
			IRecordSink operation = (IRecordSink)Activator.CreateInstance(type);
			operation.AK(new ListingContext(objects, input, rows.Add));
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			ConnectionInfo input = new ConnectionInfo();
			if (types != null) {
				input.Bl("TableTypes", string.Join(",", types));
			}
			List<TableInfo> tables = new List<TableInfo>();
			foreach (ConnectionInfo row in Run(Prefix + "LISTTABLES", null, input)) {
				string name = row.uO("TableName");
				if (table == null || KeywordValidator.Oi(table, name)) {
					tables.Add(new TableInfo(KeywordValidator.ON(row.uO("BaseCatalogName"), connection.GetCatalogName()),
						KeywordValidator.ON(row.uO("BaseSchemaName"), connection.GetSchemaName()), name, row.uO("TableType"), null,
						row.uO("Description"), KeywordValidator.Os(row.uO("IsHidden"), false), ExtraInfo(row)));
				}
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ConnectionInfo input = new ConnectionInfo();
			input.Bl("tableName", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ConnectionInfo row in Run(Prefix + "LISTCOLUMNS", null, input)) {
				string name = row.uO("ColumnName");
				if (column == null || KeywordValidator.Oi(column, name)) {
					columns.Add(new ColumnInfo(columns.Count, KeywordValidator.ON(row.uO("BaseCatalogName"), connection.GetCatalogName()),
						KeywordValidator.ON(row.uO("BaseSchemaName"), connection.GetSchemaName()), table, table, name, name,
						DateTimeConstants.v(row.uO("DataTypeName")), KeywordValidator.OC(row.uO("ColumnSize"), 0),
						KeywordValidator.OC(row.uO("NumericPrecision"), 0), KeywordValidator.OC(row.uO("NumericScale"), 0), false, false,
						false, true, KeywordValidator.Os(row.uO("IsReadOnly"), false), KeywordValidator.Os(row.uO("IsKey"), false), false,
						row.uO("Description"), row.uO("References"), ExtraInfo(row)));
				}
			}
			return columns.ToArray();
		}

		/// <summary>A listing row's other values (other:..., References, IsPseudoColumn ...) as extra info.</summary>
		private static IList<string> ExtraInfo(ConnectionInfo row) {
			List<string> extra = new List<string>();
			foreach (string name in row.Names()) {
				if (row.uO(name) != null) {
					extra.Add(name);
					extra.Add(row.uO(name));
				}
			}
			return extra;
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new ServiceNowStatement(connection, query);
		}

		public override PreparedResult PrepareQuery(IDataStatement statement) {
			return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement sql = parser.GetStatement();
			StatementType type = parser.GetStatementType();
			ConnectionInfo input = new ConnectionInfo();
			string key = type.ToString();
			if (type == StatementType.EXEC) {
				key = "EXECUTEOPERATION";
				SqlExecStatement exec = (SqlExecStatement)sql;
				foreach (SqlColumn argument in exec.GetColumns()) {
					input.Bl(argument.GetColumnName().TrimStart('@'), argument.EvaluateValue().GetValueAsString(null));
				}
				input.Bl("operationName", exec.GetTableName());
			}
			List<ConnectionInfo> rows = Run(Prefix + key, parser, input);
			if (type != StatementType.SELECT) {
				int affected = rows.Count > 0 ? KeywordValidator.OC(rows[0].uO("@affectedrows"), 0) : 0;
				return new ServiceNowResultSet(Columns(rows), rows.Count > 0 && rows[0].uV("@affectedrows") > 0 ? rows.GetRange(1, rows.Count - 1) : rows, -1, affected);
			}
			SqlQueryStatement select = (SqlQueryStatement)sql;
			int limit = -1;
			if (select.GetLimitExpr() != null) {
				limit = select.GetLimitExpr().Evaluate().GetValueAsInt(-1);
			}
			if (connection.j >= 0 && (limit < 0 || connection.j < limit)) {
				limit = connection.j;
			}
			return new ServiceNowResultSet(SelectColumns(select), rows, limit, 0);
		}

		/// <summary>The columns a SELECT gives: the table's (*), else each selected column (an aggregate by its alias, a count, sum or average as a number).</summary>
		private ColumnInfo[] SelectColumns(SqlQueryStatement select) {
			string table = select.GetTableName();
			ColumnInfo[] all = connection.GetColumns(null, null, table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (SqlColumn column in select.GetColumns()) {
				if (column is SqlWildcardColumn) {
					columns.AddRange(all);
				} else if (column is SqlFormulaColumn) {
					string name = KeywordValidator.ON(column.GetAlias(), column.GetColumnName().ToLowerInvariant());
					columns.Add(new ColumnInfo(table, table, name, name, KeywordValidator.Oi(column.GetColumnName(), "count") ? 11 : KeywordValidator.gr(new[] { "sum", "avg" }, column.GetColumnName(), true) ? 7 : 16, 0));
				} else {
					ColumnInfo info = new TableInfo2(all).c(column.GetColumnName());
					if (info == null) {
						throw ErrorFactory2.CreateException("500", "Column '" + column.GetColumnName() + "' is not recognized!");
					}
					columns.Add(new ColumnInfo(columns.Count, info.GetCatalogName(), info.GetSchemaName(), table, table, info.GetColumnName(),
						KeywordValidator.ON(column.GetAlias(), info.GetColumnName()), info.GetDataType(), info.GetColumnSize(), info.GetPrecision(),
						info.GetScale(), false, false, false, true, info.GetIsReadonly(), info.GetIsKey(), false, info.GetDescription(), info.GetReference(),
						InfoUtilities.CloneExtraInfo(info)));
				}
			}
			return columns.ToArray();
		}

		/// <summary>The columns of rows an operation wrote (every value name, as text).</summary>
		private static ColumnInfo[] Columns(List<ConnectionInfo> rows) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			List<string> names = new List<string>();
			foreach (ConnectionInfo row in rows) {
				foreach (string name in row.Names()) {
					if (!name.StartsWith("@", StringComparison.Ordinal) && !names.Contains(name)) {
						names.Add(name);
						columns.Add(new ColumnInfo(name, 16, 0));
					}
				}
			}
			return columns.ToArray();
		}

		public override void TestConnection() {
			Run(Prefix + "TESTCONNECTION", null, new ConnectionInfo());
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

	/// <summary>The operations layer: a statement's parameters must all have values before it runs.</summary>
	internal class UeG : ProxyIDataAccess {
		public UeG(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			foreach (SqlValueExpression parameter in statement.GetQuery().GetQuery().GetStatement().GetParameterList()) {
				if (commandParameters == null || commandParameters.Get(parameter.GetParameterName()) == null) {
					throw ErrorFactory2.CreateException("500", "No value was given for the parameter {0}.", parameter.GetParameterName());
				}
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The query-evaluation layer: asks the provider's query evaluation (DbOptions.QueryEvaluation) which parts of a
	/// query the service runs; when it does not run its criteria, order, aggregates, offset or DISTINCT, all columns are read
	/// with what the service takes of the WHERE, without ORDER BY, OFFSET and LIMIT, and the engine's row filter
	/// applies the whole statement to them (a LIMIT alone is applied to the rows the service gives).
	/// </summary>
	internal class Ubz : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public Ubz(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = conn;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			if (statement.GetQuery().GetQuery().GetStatementType() == StatementType.SELECT) {
				IQueryEvaluation evaluation = (IQueryEvaluation)Activator.CreateInstance((Type)DriverConfiguration.optionBuilder.GetConfigAsObject(DbOptions.QueryEvaluation));
				evaluation.SetConnection(connection);
				IQueryEvaluationResult result = evaluation.CanExecute(statement.GetQuery());
				int untaken = 0;
				foreach (KeyValuePair<OperationRank, ItemList<object>> operation in result.GetUnsupportedOperations()) {
					if (operation.Key != OperationRank.Limit) {
						untaken += operation.Value.Count();
					}
				}
				if (untaken > 0) {
					SqlQueryStatement select = statement.GetQuery().GetQuery().GetSelect();
					SqlCollection<SqlColumn> columns = select.GetColumns();
					SqlCollection<SqlOrderSpec> order = new SqlCollection<SqlOrderSpec>();
					order.AddAll(select.GetOrderBy());
					SqlExpression offset = select.GetOffsetExpr(), limit = select.GetLimitExpr();
					select.SetColumns(new SqlCollection<SqlColumn> { new SqlWildcardColumn() });
					select.GetOrderBy().Clear();
					select.SetOffsetExpr(null);
					select.SetLimitExpr(null);
					IResultSet rows;
					try {
						rows = base.ExecuteQuery(statement, commandParameters, behavior);
					} finally {
						select.SetColumns(columns);
						select.GetOrderBy().AddAll(order);
						select.SetOffsetExpr(offset);
						select.SetLimitExpr(limit);
					}
					return RowFilter.Apply(rows, select);
				}
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>The enhanced-query layer: the service runs the queries the evaluation let through whole, so they pass on.</summary>
	internal class hRe : ProxyIDataAccess {
		public hRe(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}
	}

	/// <summary>
	/// The single sign-on layer: when the connection signs in through SSO (UseSSO), the session token the last answer
	/// carries is kept after each statement, by the SSO service's session capture.
	/// </summary>
	internal class Cq : ProxyIDataAccess {
		private readonly NativeDataConnection connection;
		private readonly OktaAuthProvider sso;

		public Cq(IDataConnection conn, IDataAccess next, OktaAuthProvider sso) : base(conn, next) {
			connection = (NativeDataConnection)conn;
			this.sso = sso;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			IResultSet result = base.ExecuteQuery(statement, commandParameters, behavior);
			IRecordSink capture = connection.qR("UseSSO", false) ? sso.CreateSessionCapture() : sso.CreateNoSessionCapture();
			if (capture != null) {
				Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				objects["connection"] = connection;
				capture.AK(new ListingContext(objects, new ConnectionInfo(), delegate (ConnectionInfo row) { }));
			}
			return result;
		}
	}

	/// <summary>The top layer: an error from below reaches the caller as the provider's ServiceNowException.</summary>
	internal class Mx : ProxyIDataAccess {
		public Mx(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			try {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			} catch (System.Data.Common.DbException) {
				throw;
			} catch (Exception ex) {
				throw ErrorFactory.ToServiceNowException(ex);
			}
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			try {
				return base.GetTables(catalog, schema, table, types);
			} catch (System.Data.Common.DbException) {
				throw;
			} catch (Exception ex) {
				throw ErrorFactory.ToServiceNowException(ex);
			}
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			try {
				return base.GetColumns(catalog, schema, table, column);
			} catch (System.Data.Common.DbException) {
				throw;
			} catch (Exception ex) {
				throw ErrorFactory.ToServiceNowException(ex);
			}
		}

		public override void TestConnection() {
			try {
				base.TestConnection();
			} catch (System.Data.Common.DbException) {
				throw;
			} catch (Exception ex) {
				throw ErrorFactory.ToServiceNowException(ex);
			}
		}
	}

	/// <summary>A statement of the provider: its query, parameters and context variables.</summary>
	internal class ServiceNowStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public ServiceNowStatement(IDataConnection connection, SQLQuery query) {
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
	/// The rows of a statement as a result set of its columns: each column reads the row's value of its name (the
	/// selected name of a column given an alias), converted to the column's type; limit: the most rows given (-1: all).
	/// </summary>
	internal class ServiceNowResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<ConnectionInfo> rows = new List<ConnectionInfo>();
		private readonly int affected;
		private int position = -1;

		public ServiceNowResultSet(ColumnInfo[] columns, List<ConnectionInfo> source, int limit, int affected) {
			this.columns = columns;
			this.affected = affected;
			foreach (ConnectionInfo row in source) {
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
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }

		public object GetValue(int colIndex) {
			return GetValue(colIndex, columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) {
			ConnectionInfo row = rows[position];
			string text = row.uO(columns[colIndex].GetColumnName());
			if (text == null && columns[colIndex].GetColumnAlias() != null) {
				text = row.uO(columns[colIndex].GetColumnAlias());
			}
			if (string.IsNullOrEmpty(text)) {
				return null;
			}
			switch (dataType) {
				case 3: return KeywordValidator.Os(text, false);
				case 2:
				case 10:
				case 11: return int.Parse(text, CultureInfo.InvariantCulture);
				case 12: return long.Parse(text, CultureInfo.InvariantCulture);
				case 7: return decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
				case 8:
				case 15: return double.Parse(text, CultureInfo.InvariantCulture);
				case 5:
				case 6: return DateTime.Parse(text, CultureInfo.InvariantCulture);
				default: return text;
			}
		}
	}
}
