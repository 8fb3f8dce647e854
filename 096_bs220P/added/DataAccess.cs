using System;
using System.Collections.Generic;
using bs220P;
using EvdeFen.Sql;

namespace CData {
	/// <summary>
	/// The bottom layer of the data-access chain (ProviderRegistry.x): runs a statement through the operation ProviderRegistry.L registers for its
	/// kind (on the connection, SmartsheetDataConnection.Run) and answers the schema calls through the connection's schema operations.
	/// </summary>
	internal partial class OperationDataAccess : ProxyIDataAccess {
		private readonly SmartsheetDataConnection connection;

		public OperationDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (SmartsheetDataConnection)connection;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return connection.GetTables(catalog, schema, table);
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ColumnInfo info in connection.GetColumns(catalog, schema, table)) {
				if (column == null || WK.hf(info.GetColumnName(), column)) {
					columns.Add(info);
				}
			}
			return columns.ToArray();
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new DataStatement(connection, query);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			Bind(query.GetStatement(), commandParameters ?? statement.GetQueryParameters());
			StatementType type = query.GetStatementType();
			if ((type == StatementType.UPDATE || type == StatementType.DELETE) && !Meets(query)) {
				return new RowsResultSet(new ColumnInfo[0], new RtV<Record>(), 0);
			}
			RtV<Record> rows = connection.Run(Operation(type), query, Inputs(query.GetStatement()));
			if (query.GetStatement() is SqlExecStatement) {
				return new RowsResultSet(Outputs(rows), rows, -1);
			}
			if (type != StatementType.SELECT) {
				int affected = 0;
				foreach (Record row in rows) {
					affected += WK.hP(row.Pi("@affectedrows"), 0);
				}
				return new RowsResultSet(new ColumnInfo[0], rows, affected);
			}
			// The service's next pages: the select operation writes the next page's token (rows@next) on the row that fills
			// a page; it is run again with that token until a page writes none, or, where no condition, order, DISTINCT or
			// COUNT comes before a LIMIT, the rows it asks for are read.
			SqlQueryStatement select = (SqlQueryStatement)query.GetStatement();
			bool cut = select.GetCriteria() == null && select.GetOrderBy().Count == 0 && select.GetLimit() >= 0 && !select.IsDistinct() && !System.Linq.Enumerable.Any(select.GetColumns(), c => c is SqlFormulaColumn);
			for (int read = 0; read < rows.th() && !(cut && rows.th() >= Math.Max(0, select.GetOffset()) + select.GetLimit()); ) {
				string next = null;
				for (; read < rows.th(); read++) {
					next = WK.hq(rows.XP(read).Pi("rows@next")) ? next : rows.XP(read).Pi("rows@next");
				}
				if (next == null) {
					break;
				}
				Record page = new Record();
				page.tP("rows@next", next);
				foreach (Record row in connection.Run(Operation(type), query, page)) {
					rows.Add(row);
				}
			}
			// The service takes no condition, order or select list of a sheet's rows: the engine's RowFilter applies the
			// statement to the rows over the table's columns (a hidden one only where the select list names it).
			ColumnDefinitions table = new ColumnDefinitions(connection.GetColumns(null, null, query.GetStatement().GetTableName()));
			List<ColumnInfo> selected = new List<ColumnInfo>();
			List<string> named = new List<string>();
			foreach (SqlColumn column in query.GetStatement().GetColumns()) {
				named.Add(column.GetColumnName());
			}
			foreach (ColumnInfo info in table.k()) {
				if (!info.GetIsHidden() || named.Exists(name => WK.hf(name, info.GetColumnName()))) {
					selected.Add(info);
				}
			}
			return RowFilter.Apply(new RowsResultSet(selected.ToArray(), rows, -1), select);
		}

		// Whether the row an UPDATE or DELETE names by its RowId (an equality every row must meet, RestRequest) meets the rest of
		// its WHERE: where there is more than that one equality, the row is read first by a SELECT with the whole WHERE
		// (without a RowId, RestRequest refuses the statement).
		private bool Meets(SqlParser query) {
			SqlConditionNode criteria = query.GetStatement().GetCriteria();
			SqlConditionNode rest = criteria == null ? null : RowFilter.Without(criteria, c => c.GetOperator() == ComparisonType.EQUAL && c.GetLeft() is SqlColumn && WK.hf(((SqlColumn)c.GetLeft()).GetColumnName(), "RowId"));
			if (rest == criteria || (rest == null && criteria is SqlCriteria)) {
				return true;
			}
			SqlParser select = SqlParser.Parse("SELECT RowId FROM t");
			select.GetStatement().SetTable(query.GetStatement().GetTable());
			select.GetStatement().SetCriteria(criteria);
			return ExecuteQuery(CreateStatement(new SQLQuery(select, 0)), null, 0).Next();
		}

		public override void TestConnection() {
			connection.Run("TESTCONNECTION", null, null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		// A procedure's inputs: its name (operationName) and its arguments (@name = value).
		private static Record Inputs(SqlStatement statement) {
			if (!(statement is SqlExecStatement)) {
				return null;
			}
			Record inputs = new Record();
			inputs.tP("operationName", statement.GetTableName());
			foreach (SqlColumn argument in statement.GetColumns()) {
				SqlValue value = argument.GetValueExpr() == null ? null : argument.GetValueExpr().Evaluate();
				if (value != null && value.GetValueAsString(null) != null) {
					inputs.tP(argument.GetColumnName().TrimStart('@'), value.GetValueAsString(null));
				}
			}
			return inputs;
		}

		// A procedure's outputs: the names its rows hold (not the reader's own json: names), in the order first given.
		private static ColumnInfo[] Outputs(RtV<Record> rows) {
			List<string> names = new List<string>();
			foreach (Record row in rows) {
				foreach (string name in row.PQ()) {
					if (!names.Contains(name) && !name.StartsWith("json:")) {
						names.Add(name);
					}
				}
			}
			return names.ConvertAll(name => new ColumnInfo(name, (int)System.Data.DbType.String, 2000)).ToArray();
		}

		// The name ProviderRegistry.L registers the statement's operation under.
		private static string Operation(StatementType type) {
			switch (type) {
				case StatementType.CREATE: return "CREATETABLE";
				case StatementType.DROP: return "DROPTABLE";
				case StatementType.EXEC:
				case StatementType.CALL:
				case StatementType.SP: return "EXECUTEOPERATION";
				default: return type.ToString();
			}
		}

		private static void Bind(SqlStatement statement, QueryParameterCollection parameters) {
			if (parameters == null) {
				return;
			}
			foreach (SqlValueExpression parameter in statement.GetParameterList()) {
				QueryParameter value = parameters.Get(parameter.GetParameterName());
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
		}
	}

	/// <summary>A statement of the chain: the query, its parameters and timeout.</summary>
	internal sealed class DataStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly string id = Guid.NewGuid().ToString();
		private readonly KeyValueMap<string, string> variables = new KeyValueMap<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters;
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
		public string GetContextVariableValue(string variableName) { return variables.Get(variableName); }
		public void SetContextVariable(string variableName, string variableValue) { variables.Put(variableName, variableValue); }
	}

	/// <summary>The rows of a statement as a result set: each column's value is the row's value of that name, as the column's type.</summary>
	internal sealed class RowsResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly RtV<Record> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowsResultSet(ColumnInfo[] columns, RtV<Record> rows, int rowsAffected) {
			this.columns = columns;
			this.rows = rows;
			this.rowsAffected = rowsAffected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.th()));
			return position >= 0 && position < rows.th();
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return RowFilter.Typed(rows.XP(position).Pi(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
