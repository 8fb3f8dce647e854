namespace reo220X {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using EvdeFen.Sql;

	/// <summary>
	/// The bottom of the provider's data-access chain: runs a statement as the provider's operation for its table
	/// (EmailADOFactory.Operations: sys_tables, sys_tablecolumns, Mailboxes, or the messages of a mailbox) on an
	/// input item of the connection's properties, and gives its rows back as a result set. Tables and columns come
	/// from the same operations.
	/// </summary>
	internal class EmailDataAccess : ProxyIDataAccess {
		private readonly DataConnectionBase connection;
		private TableInfo[] tables;

		public EmailDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = (DataConnectionBase)conn;
		}

		public override IDataAccess GetNext() {
			return null;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			if (tables == null) {
				List<TableInfo> found = new List<TableInfo>();
				foreach (AttributeItem row in Run("SYSTABLES", null, null)) {
					found.Add(new TableInfo("Email", "Email", row.qo("TableName"), row.qo("TableType"), null, null, false,
						new List<string> { "other:FullTableName", row.qo("FullTableName") }));
				}
				tables = found.ToArray();
			}
			List<TableInfo> matched = new List<TableInfo>();
			foreach (TableInfo info in tables) {
				if (table == null || pH.kd(table, info.GetTableName())) {
					matched.Add(info);
				}
			}
			return matched.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			AttributeItem input = new AttributeItem();
			input.LA("table", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (AttributeItem row in Run("SYSTABLECOLUMNS", null, input)) {
				if (column == null || pH.kd(column, row.qo("ColumnName"))) {
					columns.Add(new ColumnInfo(columns.Count, "Email", "Email", table, row.qo("ColumnName"), int.Parse(row.qo("DataType")), 0, 0, 0,
						false, false, false, true, false, pH.kk(row.qo("IsKey"), false), false, null, null, (IList<string>)null));
				}
			}
			return columns.ToArray();
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new EmailStatement(connection, query);
		}

		public override PreparedResult PrepareQuery(IDataStatement statement) {
			return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			string table = parser.GetStatement().GetTableName();
			AttributeItem input = new AttributeItem();
			string key = pH.kd(table, "sys_tables") ? "SYSTABLES" : pH.kd(table, "sys_tablecolumns") ? "SYSTABLECOLUMNS"
				: pH.kd(table, "Mailboxes") ? "MAILBOXES" : "MAILMESSAGES";
			foreach (SqlColumn column in parser.GetStatementType() == StatementType.SELECT ? new SqlCollection<SqlColumn>() : parser.GetStatement().GetColumns()) {
				string value = new StatementReader().eg(parser.GetStatement().GetColumns(), column.GetColumnName());
				if (value != null) {
					input.LA(column.GetColumnName(), value);
				}
			}
			if (key == "SYSTABLECOLUMNS") {
				input.LA("table", new StatementReader().ep(parser.GetStatement().GetCriteria(), "TableName"));
			}
			if (key == "MAILMESSAGES") {
				input.LA("Table", table);
			}
			SqlQueryStatement select = parser.GetStatement() as SqlQueryStatement;
			// A WHERE on the messages' text or headers reads the whole messages: the rows of a listing hold neither.
			if (key == "MAILMESSAGES" && select != null && select.GetCriteria() != null) {
				RowFilter.Matches(select.GetCriteria(), name => {
					if (pH.kd(name, "MessageBody") || pH.kd(name, "Headers")) {
						input.LA("IncludeMessage", "true");
					}
					return null;
				});
			}
			if (key == "MAILBOXES") {
				input.LA(select != null ? "Mailbox" : "Id", new StatementReader().ep(parser.GetStatement().GetCriteria(), select != null ? "Mailbox" : "Id"));
			}
			// An UPDATE or DELETE takes its row only from Id equalities that agree: other conditions (OR, ranges, other columns, NULL) are refused.
			List<object> ids = new List<object>();
			if (select == null && (RowFilter.Without(WithoutInputs(parser.GetStatement().GetCriteria()), test => {
				bool id = test.GetOperator() == ComparisonType.EQUAL && test.GetLeft() is SqlColumn && pH.kd(((SqlColumn)test.GetLeft()).GetColumnName(), "Id");
				if (id) {
					ids.Add(RowFilter.Evaluate(test.GetRight(), name => null));
				}
				return id;
			}) != null || ids.Exists(id => id == null || RowFilter.Compare(id, ids[0]) != 0))) {
				throw new ProviderException("An UPDATE or DELETE of " + table + " takes only Id = value (one value) in its WHERE.");
			}
			List<AttributeItem> rows = new List<AttributeItem>();
			// sys_tablecolumns without a TableName equality: the columns of every table.
			foreach (TableInfo info in key == "SYSTABLECOLUMNS" && input.qo("table") == null ? GetTables(null, null, null, null) : new TableInfo[1]) {
				if (info != null) {
					input.LA("table", info.GetTableName());
				}
				rows.AddRange(Run(key, parser, input));
			}
			MailQueryReader count = new MailQueryReader(false);
			count.I(parser);
			string[] sys = key == "SYSTABLES" ? new[] { "TableName", "TableType", "FullTableName" } : key == "SYSTABLECOLUMNS" ? new[] { "TableName", "ColumnName", "DataType", "IsKey" } : null;
			// Every table's rows (but a COUNT the IMAP server gave; POP lists the messages) are read as the table's columns
			// and pass the engine's row filter, without the AND-joined conditions on the operation's inputs.
			if (select != null && (key != "MAILMESSAGES" || count.U() == "" || pH.kd(connection.GetConnectionProperty("Protocol"), "POP"))) {
				SqlQueryStatement applied = (SqlQueryStatement)select.Clone();
				applied.SetCriteria(WithoutInputs(select.GetCriteria()));
				return RowFilter.Apply(new OperationResultSet(sys == null ? GetColumns(null, null, table, null) : Array.ConvertAll(sys, name => new ColumnInfo(name, (int)(name == "DataType" ? System.Data.DbType.Int32 : System.Data.DbType.String), 0)), rows, connection.D), applied);
			}
			List<string> names = new List<string>();
			if (select != null && !select.IsAsteriskQuery()) {
				foreach (SqlColumn column in select.GetColumns()) {
					names.Add(column.HasAlias() ? column.GetAlias() : column.GetColumnName());
				}
			} else if (sys != null) {
				names.AddRange(sys);
			} else {
				foreach (ColumnInfo column in GetColumns(null, null, table, null)) {
					names.Add(column.GetColumnName());
				}
			}
			// A COUNT the server gave is a number (Int32, as the engine's row filter types a COUNT).
			return new OperationResultSet(names.ConvertAll(name => new ColumnInfo(name, (int)(count.U() != "" && name == count.s() ? System.Data.DbType.Int32 : System.Data.DbType.String), 0)).ToArray(), rows, connection.D);
		}

		/// <summary>
		/// The inputs of the message operation that a WHERE sets (MailMessagesOperation reads them); the rows do not hold them.
		/// </summary>
		private static readonly string[] Inputs = { "DownloadAttachments", "IncludeMessage", "ItemsPerPage" };

		/// <summary>
		/// The criteria without their AND-joined conditions on the operation's inputs (null when nothing is left).
		/// </summary>
		private static SqlConditionNode WithoutInputs(SqlConditionNode node) {
			return RowFilter.Without(node, test => test.GetLeft() is SqlColumn && Array.Exists(Inputs, name => pH.kd(name, ((SqlColumn)test.GetLeft()).GetColumnName())));
		}

		/// <summary>
		/// Runs the operation registered under key on the connection's properties (and the input's), and gives its rows.
		/// </summary>
		private List<AttributeItem> Run(string key, SqlParser statement, AttributeItem extra) {
			AttributeItem input = new AttributeItem();
			foreach (string name in connection.ListConnectionPropertyNames()) {
				input.LA(name, connection.GetConnectionProperty(name));
			}
			if (extra != null) {
				pH.Hd(extra, input, false);
			}
			IEmailOperation operation = (IEmailOperation)Activator.CreateInstance(EmailADOFactory.Operations.Get("MELMETRO.EMAILADOOPS." + key));
			OperationRun run = new OperationRun(statement, connection, input);
			operation.rL(run);
			Hashtable last = new Hashtable(StringComparer.OrdinalIgnoreCase);
			if (run.Rows.Count > 0) {
				foreach (KeyValuePair<string, List<string>> attr in run.Rows[run.Rows.Count - 1].Attributes) {
					last[attr.Key] = attr.Value.Count > 0 ? attr.Value[0] : null;
				}
			}
			connection.LastResult = last;
			return run.Rows;
		}

		public override void TestConnection() {
			Run("TESTCONNECTION", null, null);
		}

		public override void Connect() {
			TestConnection();
		}

		public override void Disconnect() {
			tables = null;
		}

		public override void Reset() {
			tables = null;
		}

		public override int GetIsolationLevel() {
			return 0;
		}

		public override bool GetAutoCommit() {
			return true;
		}

		public override CatalogInfo[] GetCatalogs() {
			return CatalogInfo.Build(new[] { "Email" });
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo("Email", "Email", null) };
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
			if (commandParameters != null) {
				foreach (SqlValueExpression parameter in statement.GetQuery().GetQuery().GetStatement().GetParameterList()) {
					QueryParameter value = commandParameters.Get(parameter.GetParameterName());
					if (value == null) {
						throw new ProviderException("No value was given for the parameter " + parameter.GetParameterName() + ".");
					}
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The enhanced-query layer: asks the provider's query evaluation (DbOptions.QueryEvaluation, EmailQueryEvaluation) whether the
	/// source can run the query, and refuses one it cannot.
	/// </summary>
	internal class EnhancedQueryDataAccess : ProxyIDataAccess {
		private readonly IDataConnection connection;

		public EnhancedQueryDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = conn;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			IQueryEvaluation evaluation = new EmailQueryEvaluation();
			evaluation.SetConnection(connection);
			IQueryEvaluationResult result = evaluation.CanExecute(statement.GetQuery());
			if (result.GetResultInfo() != ResultInfo.Complete) {
				throw new ProviderException("The query is not supported: " + string.Join(", ", result.GetUnsupportedElements().ToArray(typeof(object))));
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The top layer: an error from below reaches the caller as the provider's DbException.
	/// </summary>
	internal class ExceptionWrappingDataAccess : ProxyIDataAccess {
		public ExceptionWrappingDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			try {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			} catch (Exception ex) {
				throw ProviderException.E(ex);
			}
		}

		public override void TestConnection() {
			try {
				base.TestConnection();
			} catch (Exception ex) {
				throw ProviderException.E(ex);
			}
		}
	}

	/// <summary>
	/// The provider's query evaluation: a query on one table, without joins, grouping or unions, runs on the
	/// source; anything else is not supported.
	/// </summary>
	internal class EmailQueryEvaluation : IQueryEvaluation {
		private IDataConnection connection;

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			SqlStatement statement = query.GetQuery().GetStatement();
			ItemList<object> unsupported = new ItemList<object>();
			SqlQueryStatement select = statement as SqlQueryStatement;
			if (statement is SqlSelectUnionStatement) {
				unsupported.Add("UNION");
			}
			if (select != null && select.IsJoinQuery()) {
				unsupported.Add("JOIN");
			}
			if (select != null && select.GetGroupBy().Size() > 0) {
				unsupported.Add("GROUP BY");
			}
			return new Result(query, unsupported);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) {
			return new Result(query, new ItemList<object>());
		}

		public IDataConnection GetConnection() {
			return connection;
		}

		public void SetConnection(IDataConnection connection) {
			this.connection = connection;
		}

		private sealed class Result : IQueryEvaluationResult {
			private readonly SQLQuery query;
			private readonly ItemList<object> unsupported;

			public Result(SQLQuery query, ItemList<object> unsupported) {
				this.query = query;
				this.unsupported = unsupported;
			}

			public ResultInfo GetResultInfo() {
				return unsupported.Size() == 0 ? ResultInfo.Complete : ResultInfo.None;
			}

			public SQLQuery GetExecutableQuery() {
				return query;
			}

			public ItemList<object> GetUnsupportedElements() {
				return unsupported;
			}

			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
				return new KeyValueMap<OperationRank, ItemList<object>>();
			}

			public KeyValueMap<object, object> GetExecutionTips() {
				return new KeyValueMap<object, object>();
			}
		}
	}

	/// <summary>
	/// A statement of the provider: its query, parameters and context variables.
	/// </summary>
	internal class EmailStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public EmailStatement(IDataConnection connection, SQLQuery query) {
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
	/// The rows an operation gave, as a result set of the named columns (a row of "@affectedrows" counts as changed
	/// rows); a value of an Int32 or DateTime column is given as one where its text reads as one (empty: NULL), else as text.
	/// limit: the most rows given (-1: all).
	/// </summary>
	internal class OperationResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<AttributeItem> rows = new List<AttributeItem>();
		private readonly int affected;
		private int position = -1;

		public OperationResultSet(ColumnInfo[] columns, List<AttributeItem> source, int limit) {
			this.columns = columns;
			foreach (AttributeItem row in source) {
				if (row.qo("@affectedrows") != null) {
					affected += int.Parse(row.qo("@affectedrows"));
				} else if (limit < 0 || rows.Count < limit) {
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
			string text = rows[position].qo(columns[colIndex].GetColumnName());
			int type = columns[colIndex].GetDataType();
			// A mail date may end with its zone's name in brackets ("+0100 (CET)"), which a date does not read.
			return RowFilter.Typed(type == (int)System.Data.DbType.DateTime && text != null ? System.Text.RegularExpressions.Regex.Replace(text, " \\([^)]*\\)$", "") : text, type);
		}
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
