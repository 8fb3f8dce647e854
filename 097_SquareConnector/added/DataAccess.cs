namespace SquareConnector {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using EvdeFen.Sql;

	using StatementType = EvdeFen.Sql.StatementType;

	/// <summary>
	/// The bottom of the data-access chain (ProviderSetup.CreateDataAccess): lists the tables, columns and procedures
	/// of the connection's scripts and runs a statement as the operation its table's script calls
	/// (ProviderSetup.OperationTypes), on an input of the connection's properties (with the OAuth access token as
	/// "token") and the table's script settings. A SELECT runs again for each next page ("rows@next") the rows carry
	/// (to the LIMIT only where nothing is left to apply) and gives all of the table's columns, which the top of the
	/// chain filters; an UPDATE or DELETE whose WHERE is not a key's equality alone runs once for each row that the
	/// WHERE names in the rows read first, by its keys; a stored procedure (EXEC) runs with its parameters as the input
	/// ("optype" sp: the answer's values stay in the operation's row, which the procedure's handler gives).
	/// </summary>
	internal class ScriptOperationDataAccess : ProxyIDataAccess {
		private readonly ConnectionWrapper connection;

		public ScriptOperationDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = (ConnectionWrapper)conn;
		}

		public override IDataAccess GetNext() {
			return null;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return ScriptCatalog.Of(connection).Tables.Where(info => !info.Info.GetIsHidden() && (table == null || KeywordRegistry.vX(info.Name, table)))
				.Select(info => info.Info).ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return TypeMapper.P(connection, table).Columns.Where(info => column == null || KeywordRegistry.vX(info.GetColumnName(), column)).ToArray();
		}

		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			return TypeMapper.P(connection, table).Columns.Where(info => info.GetIsKey())
				.Select((info, index) => new PrimaryKeyInfo(index + 1, "PK_" + table, info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), info.GetColumnName(), null)).ToArray();
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return ScriptCatalog.Of(connection).Procedures.Where(info => !KeywordRegistry.vh(info.Info.GetExtraInfo("other:ishidden"), false)
				&& (procedure == null || KeywordRegistry.vX(info.Info.GetProcedureName(), procedure))).Select(info => info.Info).ToArray();
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return TypeMapper.Procedure(connection, procedure).Parameters;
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

		public override CatalogInfo[] GetCatalogs() {
			return CatalogInfo.Build(new[] { connection.GetCatalogName() });
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new SquareStatement(connection, query);
		}

		public override PreparedResult PrepareQuery(IDataStatement statement) {
			return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			if (parser.GetFailedParseException() != null) {
				throw parser.GetFailedParseException();
			}
			if (parser.IsStoredProcedure()) {
				return RunProcedure(parser, commandParameters);
			}
			TableMetadata table = TypeMapper.P(connection, parser.GetStatement().GetTableName());
			StatementType type = parser.GetStatementType();
			string operation = table.Operation(type);
			if (operation == null) {
				throw ErrorFactory.s("500", "The table {0} does not support {1} statements.", table.Name, type);
			}
			if (type != StatementType.SELECT) {
				List<ResultRow> changed = new List<ResultRow>();
				foreach (SqlParser write in Writes(table, parser)) {
					changed.AddRange(Run(operation, Input(table), write, new KeyValueMap<string, object>(), new PageProvider()));
				}
				return new RowResultSet(new ColumnInfo[0], changed, changed.Count);
			}
			SqlQueryStatement select = (SqlQueryStatement)parser.GetStatement();
			int limit = select.GetCriteria() == null && select.GetOrderBy().Count == 0 && select.GetLimit() >= 0 ? select.GetLimit() + Math.Max(0, select.GetOffset()) : -1;
			List<ResultRow> rows = new List<ResultRow>();
			string next = null;
			string previous;
			do {
				previous = next;
				ResultRow input = Input(table);
				if (next != null) {
					input.Bm("rows@next", next);
				}
				PageProvider pages = new PageProvider();
				List<ResultRow> page = Run(operation, input, parser, new KeyValueMap<string, object>(), pages);
				rows.AddRange(page);
				next = pages.NextPage ?? (page.Count > 0 ? page[page.Count - 1].HX("rows@next") : null);
			} while (!KeywordRegistry.mK(next) && next != previous && (limit < 0 || rows.Count < limit));
			return new RowResultSet(table.Columns, rows, -1);
		}

		/// <summary>
		/// The statements an UPDATE or DELETE runs: itself where the service takes its whole WHERE with a key, else one
		/// for each row of the table that its WHERE names, by the row's keys.
		/// </summary>
		private IEnumerable<SqlParser> Writes(TableMetadata table, SqlParser parser) {
			QueryTranslator check = new QueryTranslator(parser.GetStatement(), table, parser.GetStatementType());
			check.tI();
			if (parser.GetStatementType() == StatementType.INSERT || check.Supported && check.FindIdValue() != null) {
				return new[] { parser };
			}
			SqlQueryStatement read = (SqlQueryStatement)SqlParser.Parse("SELECT * FROM " + table.Name).GetStatement();
			read.SetCriteria(parser.GetStatement().GetCriteria());
			IResultSet rows = RowFilter.Apply(ExecuteQuery(CreateStatement(new SQLQuery(new SqlParser(parser.GetOriginal(), read, StatementType.SELECT), 0)), null, 0), read);
			List<SqlParser> writes = new List<SqlParser>();
			while (rows.Next()) {
				SqlConditionNode keys = null;
				for (int i = 0; i < table.Columns.Length; i++) {
					if (table.Columns[i].GetIsKey() && rows.GetValue(i) != null) {
						SqlConditionNode key = new SqlCriteria(new SqlGeneralColumn(table.Columns[i].GetColumnName()), ComparisonType.EQUAL, new SqlValueExpression(SqlValueType.STRING, Convert.ToString(rows.GetValue(i))));
						keys = keys == null ? key : new SqlCondition(keys, SqlLogicalOperator.And, key);
					}
				}
				if (keys == null) {
					throw ErrorFactory.s("500", "A row of {0} that the WHERE names has no key to change it by.", table.Name);
				}
				SqlStatement write = (SqlStatement)parser.GetStatement().Clone();
				write.SetCriteria(keys);
				writes.Add(new SqlParser(parser.GetOriginal(), write, parser.GetStatementType()));
			}
			return writes;
		}

		/// <summary>A procedure's run: its EXEC arguments (@name = value, or by position) and the command's parameters are its input.</summary>
		private IResultSet RunProcedure(SqlParser parser, QueryParameterCollection commandParameters) {
			ProcedureMetadata procedure = TypeMapper.Procedure(connection, parser.GetStatement().GetTableName());
			ResultRow input = Input(null);
			input.Bm("optype", "sp");
			KeywordRegistry.Hr(procedure.Settings, input, false);
			KeyValueMap<string, object> objects = new KeyValueMap<string, object>();
			SpParameterInfo[] inputs = procedure.Parameters.Where(parameter => parameter.GetParamType() == (int)System.Data.ParameterDirection.Input).ToArray();
			int position = 0;
			foreach (SqlColumn argument in parser.GetStatement().GetColumns()) {
				string name = KeywordRegistry.mK(argument.GetColumnName()) ? (position < inputs.Length ? inputs[position].GetParameterName() : null) : argument.GetColumnName().TrimStart('@');
				position++;
				if (name != null && argument.GetValueExpr() != null) {
					input.Bm(name, argument.GetValueExpr().Evaluate().GetValueAsString(null));
				}
			}
			if (commandParameters != null) {
				foreach (QueryParameter parameter in commandParameters) {
					if (parameter == null) {
						continue;
					}
					string name = parameter.GetName().TrimStart('@');
					if (parameter.GetOriginalValue() is StreamValue) {
						objects.Put("stream:" + name, parameter.GetOriginalValue());
					} else {
						input.Bm(name, parameter.GetOriginalValue() == null ? null : parameter.GetOriginalValue().ToString());
					}
				}
			}
			List<ResultRow> rows = Run(procedure.Operation, input, parser, objects, new PageProvider());
			ColumnInfo[] outputs = procedure.Parameters.Where(parameter => parameter.GetParamType() != (int)System.Data.ParameterDirection.Input)
				.Select(parameter => new ColumnInfo(parameter.GetParameterName(), parameter.GetDataType(), 0)).ToArray();
			return new RowResultSet(outputs, rows, rows.Count);
		}

		/// <summary>The input of an operation: the connection's properties, the token and the table's script settings.</summary>
		private ResultRow Input(TableMetadata table) {
			ResultRow input = new ResultRow();
			foreach (string name in connection.ListConnectionPropertyNames()) {
				input.Bm(name, connection.GetConnectionProperty(name));
			}
			input.Bm("token", connection.GetConnectionProperty("OAuthAccessToken"));
			if (table != null) {
				KeywordRegistry.Hr(table.Settings, input, false);
				input.Bm("query:table", table.Name);
			}
			return input;
		}

		/// <summary>Runs the operation registered under key and gives the rows it gave (the last one is the connection's last result).</summary>
		private List<ResultRow> Run(string key, ResultRow input, SqlParser query, KeyValueMap<string, object> objects, PageProvider pages) {
			Type type = key == null ? null : ProviderSetup.OperationTypes.T(key);
			if (type == null) {
				throw ErrorFactory.s("500", "The operation {0} is not available.", key);
			}
			objects.Put("connection", connection);
			objects.Put("query", query);
			objects.Put("PageProvider", pages);
			RequestContext context = new RequestContext(input, objects);
			((IOperationHandler)Activator.CreateInstance(type)).Execute(context);
			if (context.Rows.Count > 0) {
				Hashtable last = new Hashtable(StringComparer.OrdinalIgnoreCase);
				ResultRow row = context.Rows[context.Rows.Count - 1];
				foreach (string name in row.An()) {
					last[name] = row.HX(name);
				}
				connection.LastResult = last;
			}
			return context.Rows;
		}

		public override void TestConnection() {
			Run("MELMETRO.SQUAREADOOPS.TESTCONNECTION", Input(null), null, new KeyValueMap<string, object>(), new PageProvider());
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
	/// The layer of the connection's temporary tables: an INSERT into "name#TEMP" keeps its rows (the operations read
	/// them as aggregate values, ocP); other statements pass on.
	/// </summary>
	internal class TempTableDataAccess : ProxyIDataAccess {
		private readonly ConnectionWrapper connection;

		public TempTableDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
			connection = (ConnectionWrapper)conn;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlXsertStatement insert = parser.GetStatement() as SqlXsertStatement;
			if (parser.GetStatementType() != StatementType.INSERT || insert == null || !KeywordRegistry.Hl(insert.GetTableName(), "#TEMP", true)) {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			}
			SqlColumn[] columns = insert.GetColumns().ToArray();
			int count = 0;
			foreach (SqlExpression[] values in insert.GetValues()) {
				ResultRow row = new ResultRow();
				for (int i = 0; i < columns.Length && i < values.Length; i++) {
					row.Bm(columns[i].GetColumnName(), values[i].Evaluate().GetValueAsString(null));
				}
				connection.vI().Add(insert.GetTableName(), row);
				count++;
			}
			return new RowResultSet(new ColumnInfo[0], new List<ResultRow>(), count);
		}
	}

	/// <summary>
	/// The enhanced-query layer: asks the provider's query evaluation (DbOptions.QueryEvaluation) which of the query's
	/// criteria the service takes (exactly); Rest gives the others, which the top of the chain applies to the rows.
	/// </summary>
	internal class EnhancedQueryDataAccess : ProxyIDataAccess {
		public EnhancedQueryDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		/// <summary>The SELECT with only the criteria the service does not take (its parameters bound).</summary>
		public static SqlQueryStatement Rest(IDataConnection connection, SQLQuery query) {
			IQueryEvaluation evaluation = (IQueryEvaluation)Activator.CreateInstance((Type)ProviderSetup.Options.GetConfigAsObject(DbOptions.QueryEvaluation));
			evaluation.SetConnection(connection);
			IQueryEvaluationResult result = evaluation.CanExecute(query);
			SqlQueryStatement select = (SqlQueryStatement)query.GetQuery().GetStatement();
			SqlQueryStatement rest = (SqlQueryStatement)select.Clone();
			if (result.GetResultInfo() == ResultInfo.Complete) {
				rest.SetCriteria(null);
			} else {
				List<object> elements = result.GetUnsupportedElements().ToList();
				rest.SetCriteria(RowFilter.Without(select.GetCriteria(), criteria => !elements.Contains(criteria)));
			}
			if (rest.GetCriteria() != null && KeywordRegistry.vX(select.GetTableName(), "Teams")) {
				rest.SetCriteria(AssignedLocations(rest.GetCriteria()));
			}
			return rest;
		}

		/// <summary>
		/// A team member's LocationId is the list of its assigned locations (JSON text, none where it is assigned to all
		/// of them): =, &lt;&gt;, IN and NOT IN on it ask whether a location is in that list or the member is assigned to all.
		/// </summary>
		private static SqlConditionNode AssignedLocations(SqlConditionNode node) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null) {
				return new SqlCondition(AssignedLocations(condition.GetLeft()), condition.GetLogicOp(), AssignedLocations(condition.GetRight()));
			}
			if (node is SqlConditionNot) {
				return new SqlConditionNot(AssignedLocations(((SqlConditionNot)node).GetCondition()));
			}
			SqlCriteria criteria = node as SqlCriteria;
			ComparisonType op = criteria == null ? ComparisonType.NONE : criteria.GetOperator();
			if (op != ComparisonType.EQUAL && op != ComparisonType.NOT_EQUAL && op != ComparisonType.IN && op != ComparisonType.NOT_IN || !KeywordRegistry.vX(criteria.GetResolvedLeftName(), "LocationId") || criteria.GetRight() is SqlColumn) {
				return node;
			}
			SqlConditionNode assigned = new SqlCriteria(new SqlGeneralColumn("AssignmentType"), ComparisonType.EQUAL, new SqlValueExpression(SqlValueType.STRING, "ALL_CURRENT_AND_FUTURE_LOCATIONS"));
			foreach (SqlExpression item in criteria.GetRight() is SqlExpressionList ? ((SqlExpressionList)criteria.GetRight()).GetExprList() : new SqlExpression[] { criteria.GetRight() }) {
				string location = System.Text.RegularExpressions.Regex.Replace(Convert.ToString(RowFilter.Evaluate(item, null)), @"[%_\\]", @"\$0");
				assigned = new SqlCondition(assigned, SqlLogicalOperator.Or, new SqlCriteria(new SqlGeneralColumn("LocationId"), ComparisonType.LIKE, null, new SqlValueExpression(SqlValueType.STRING, "%\"" + location + "\"%"), new SqlValueExpression(SqlValueType.STRING, "\\")));
			}
			return op == ComparisonType.EQUAL || op == ComparisonType.IN ? assigned : new SqlConditionNot(assigned);
		}
	}

	/// <summary>
	/// The query slicer (DbOptions.QuerySlicer): a SELECT whose criteria give a column the service takes one value
	/// per request (ColumnRulesBase) an IN list runs once per value (H values at a time), its rows one after another.
	/// </summary>
	internal class QuerySlicerDataAccess : ProxyIDataAccess {
		public QuerySlicerDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement query = parser.GetStatement();
			if (parser.GetStatementType() != StatementType.SELECT || query.GetCriteria() == null) {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			}
			ColumnRulesBase rules = (ColumnRulesBase)Activator.CreateInstance((Type)ProviderSetup.Options.GetConfigAsObject(DbOptions.QuerySlicer));
			string[] sliced = rules.Columns(query.GetTableName());
			SqlCriteria list = Criteria(query.GetCriteria()).FirstOrDefault(criteria => criteria.GetOperator() == ComparisonType.IN
				&& criteria.GetRight() is SqlExpressionList && KeywordRegistry.HO(sliced, criteria.GetResolvedLeftName(), true)
				&& (rules.H == 1 || ((SqlExpressionList)criteria.GetRight()).GetExprList().Size() > rules.H));
			// a read by key is one request (each slice would read the same row again)
			if (list == null || Criteria(query.GetCriteria()).Any(criteria => criteria.GetOperator() == ComparisonType.EQUAL && TypeMapper.P(_connObj, query.GetTableName()).j(criteria.GetResolvedLeftName())?.GetIsKey() == true)) {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			}
			List<IResultSet> results = new List<IResultSet>();
			SqlExpression[] values = ((SqlExpressionList)list.GetRight()).GetExprList().ToArray();
			for (int start = 0; start < values.Length; start += rules.H) {
				SqlConditionNode slice;
				if (rules.H == 1) {
					slice = new SqlCriteria(list.GetLeft(), ComparisonType.EQUAL, values[start]);
				} else {
					SqlCollection<SqlExpression> part = new SqlCollection<SqlExpression>();
					foreach (SqlExpression value in values.Skip(start).Take(rules.H)) {
						part.Add(value);
					}
					slice = new SqlCriteria(list.GetLeft(), ComparisonType.IN, new SqlExpressionList(part));
				}
				SqlStatement copy = (SqlStatement)query.Clone();
				copy.SetCriteria(Replace(query.GetCriteria(), list, slice));
				IDataStatement part2 = CreateStatement(new SQLQuery(new SqlParser(parser.GetOriginal(), copy, StatementType.SELECT), statement.GetQuery().GetCommandType()));
				results.Add(base.ExecuteQuery(part2, commandParameters, behavior));
			}
			return new ConcatResultSet(results);
		}

		/// <summary>The comparisons joined by AND at the top of the criteria.</summary>
		private static IEnumerable<SqlCriteria> Criteria(SqlConditionNode node) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null) {
				return condition.GetLogicOp() == SqlLogicalOperator.And ? Criteria(condition.GetLeft()).Concat(Criteria(condition.GetRight())) : new SqlCriteria[0];
			}
			return node is SqlCriteria ? new[] { (SqlCriteria)node } : new SqlCriteria[0];
		}

		private static SqlConditionNode Replace(SqlConditionNode node, SqlCriteria target, SqlConditionNode replacement) {
			if (node == target) {
				return replacement;
			}
			SqlCondition condition = node as SqlCondition;
			return condition == null ? node : new SqlCondition(Replace(condition.GetLeft(), target, replacement), condition.GetLogicOp(), Replace(condition.GetRight(), target, replacement));
		}
	}

	/// <summary>
	/// The top layer of the chain (under the location joins): puts the command's parameter values into the statement's
	/// parameters (@name) before it runs, and hands errors from below to the caller as the provider's DbException.
	/// </summary>
	internal class ParameterDataAccess : ProxyIDataAccess {
		public ParameterDataAccess(IDataConnection conn, IDataAccess next) : base(conn, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			try {
				foreach (SqlValueExpression parameter in statement.GetQuery().GetQuery().GetStatement().GetParameterList()) {
					QueryParameter value = commandParameters == null ? null : commandParameters.Get(parameter.GetParameterName());
					if (value == null) {
						throw ErrorFactory.s("500", "No value was given for the parameter {0}.", parameter.GetParameterName());
					}
					object given = value.GetOriginalValue();
					parameter.SetParameterValue(given is DateTimeValue || given is TimeValue ? given.ToString() : given);
				}
				return base.ExecuteQuery(statement, commandParameters, behavior);
			} catch (Exception ex) {
				throw ExceptionFactory.V(ex);
			}
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			try {
				return base.GetColumns(catalog, schema, table, column);
			} catch (Exception ex) {
				throw ExceptionFactory.V(ex);
			}
		}

		public override void TestConnection() {
			try {
				base.TestConnection();
			} catch (Exception ex) {
				throw ExceptionFactory.V(ex);
			}
		}
	}

	/// <summary>
	/// A layer that reads a table's rows for each row of a parent table when the query does not give the column that
	/// links them a value or list that every row must meet (tS gives the links of a table: column, parent table, parent
	/// column); tX sees the query first. As the top of the chain it applies to a SELECT's rows (all of the table's
	/// columns) what the service did not take: the criteria it did not take exactly, ORDER BY, OFFSET/LIMIT, the select
	/// list and COUNT (RowFilter).
	/// </summary>
	internal class QueryBuilderBase : ProxyIDataAccess {
		protected internal readonly IDataConnection g;

		public QueryBuilderBase(IDataConnection connection, IDataAccess dataAccess) : base(connection, dataAccess) {
			g = connection;
		}

		public virtual void tX(SQLQuery query) {
		}

		public virtual ResultList<JoinDefinition> tS(string tableName) {
			return new ResultList<JoinDefinition>();
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			tX(statement.GetQuery());
			if (parser.GetStatementType() != StatementType.SELECT) {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			}
			try {
				IResultSet rows = Joined(statement, commandParameters, behavior);
				return RowFilter.Apply(rows, EnhancedQueryDataAccess.Rest(g, statement.GetQuery()));
			} catch (Exception ex) {
				throw ExceptionFactory.V(ex);
			}
		}

		private IResultSet Joined(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement query = parser.GetStatement();
			JoinDefinition link = tS(query.GetTableName()).Fy().FirstOrDefault(join => !Names(query.GetCriteria(), join.Column));
			if (link == null) {
				return base.ExecuteQuery(statement, commandParameters, behavior);
			}
			List<IResultSet> results = new List<IResultSet>();
			foreach (string value in ParentValues(link, statement.GetQuery().GetCommandType())) {
				SqlConditionNode filter = new SqlCriteria(new SqlGeneralColumn(link.Column), ComparisonType.EQUAL, new SqlValueExpression(SqlValueType.STRING, value));
				SqlStatement copy = (SqlStatement)query.Clone();
				copy.SetCriteria(query.GetCriteria() == null ? filter : new SqlCondition(query.GetCriteria(), SqlLogicalOperator.And, filter));
				IDataStatement part = CreateStatement(new SQLQuery(new SqlParser(parser.GetOriginal(), copy, StatementType.SELECT), statement.GetQuery().GetCommandType()));
				results.Add(base.ExecuteQuery(part, commandParameters, behavior));
			}
			return new ConcatResultSet(results);
		}

		/// <summary>Whether the criteria give the column a value (=) or a list (IN) that every row must meet.</summary>
		private static bool Names(SqlConditionNode node, string column) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null) {
				return condition.GetLogicOp() == SqlLogicalOperator.And && (Names(condition.GetLeft(), column) || Names(condition.GetRight(), column));
			}
			SqlCriteria criteria = node as SqlCriteria;
			return criteria != null && (criteria.GetOperator() == ComparisonType.EQUAL || criteria.GetOperator() == ComparisonType.IN) && KeywordRegistry.vX(criteria.GetResolvedLeftName(), column);
		}

		/// <summary>The values of the parent table's column (SELECT column FROM table).</summary>
		private IEnumerable<string> ParentValues(JoinDefinition link, int commandType) {
			SqlParser parent = new SqlParser("SELECT " + link.ParentColumn + " FROM " + link.Table);
			IResultSet rows = base.ExecuteQuery(CreateStatement(new SQLQuery(parent, commandType)), null, 0);
			List<string> values = new List<string>();
			int column = Array.FindIndex(rows.GetMetadata(), info => KeywordRegistry.vX(info.GetColumnName(), link.ParentColumn));
			while (rows.Next()) {
				values.Add(Convert.ToString(rows.GetValue(column)));
			}
			rows.Close();
			return values;
		}

		/// <summary>A link of a table: its column, the parent table and the parent's column the values come from.</summary>
		internal class JoinDefinition {
			public readonly string Column;
			public readonly string Table;
			public readonly string ParentColumn;

			public JoinDefinition(string column, string table, string parentColumn) {
				Column = column;
				Table = table;
				ParentColumn = parentColumn;
			}
		}
	}

	/// <summary>
	/// A statement of the chain: its query, parameters, timeout and context variables.
	/// </summary>
	internal sealed class SquareStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly string id = Guid.NewGuid().ToString();
		private readonly KeyValueMap<string, string> variables = new KeyValueMap<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public SquareStatement(IDataConnection connection, SQLQuery query) {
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
		public string[] GetContextVariableNames() { return variables.Keys.ToArray(); }
		public string GetContextVariableValue(string variableName) { return variables.Get(variableName); }
		public void SetContextVariable(string variableName, string variableValue) { variables.Put(variableName, variableValue); }
	}

	/// <summary>
	/// The rows of a statement as a result set: each column's value is the row's value of its name, as the column's
	/// data type.
	/// </summary>
	internal sealed class RowResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<ResultRow> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowResultSet(ColumnInfo[] columns, List<ResultRow> rows, int rowsAffected) {
			this.columns = columns;
			this.rows = rows;
			this.rowsAffected = rowsAffected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.Count));
			return position >= 0 && position < rows.Count;
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }

		public object GetValue(int colIndex) {
			return TypeMapper.ConvertValue(rows[position].HX(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}

	/// <summary>
	/// Result sets read one after another (the slices of a query), with the first one's columns.
	/// </summary>
	internal sealed class ConcatResultSet : IResultSet {
		private readonly List<IResultSet> results;
		private int current;

		public ConcatResultSet(List<IResultSet> results) {
			this.results = results;
		}

		public bool Next() {
			while (current < results.Count) {
				if (results[current].Next()) {
					return true;
				}
				current++;
			}
			return false;
		}

		public bool Previous() { throw new NotSupportedException("The rows are read forward only."); }
		public bool Absolute(int row) { throw new NotSupportedException("The rows are read forward only."); }

		public void Close() {
			foreach (IResultSet result in results) {
				result.Close();
			}
		}

		public ColumnInfo[] GetMetadata() { return results.Count == 0 ? new ColumnInfo[0] : results[0].GetMetadata(); }
		public object GetValue(int colIndex) { return results[current].GetValue(colIndex); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return GetMetadata().Length; }
		public int GetRowsAffected() { return -1; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
