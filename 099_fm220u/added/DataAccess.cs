using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace fm220u {
	/// <summary>
	/// The bottom layer of the data-access chain (SurveyMonkeyConnection.DataAccess): runs a statement through the provider's select
	/// operation (which refuses other statements) page by page, and answers the schema calls and the connection test
	/// through the connection's operations. A SELECT's WHERE (but on inputs) is applied to the rows that come back by
	/// the engine's RowFilter, with what the part's evaluation (SurveyMonkeyQueryEvaluation) finds the request does not take, its LIMIT and
	/// column list; a list's rows first get the columns only their record's detail read gives where it reads them.
	/// </summary>
	internal sealed class SurveyMonkeyDataAccess : ProxyIDataAccess {
		private readonly SurveyMonkeyConnection connection;

		public SurveyMonkeyDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (SurveyMonkeyConnection)connection;
		}

		public override CatalogInfo[] GetCatalogs() {
			return connection.GetCatalogs();
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return connection.GetSchemas(catalog);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return connection.GetTables(catalog, schema, table);
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(ColumnInfo info in connection.GetColumns(catalog, schema, table)) {
				if(column == null || MP.Bg(info.GetColumnName(), column)) {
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
			SurveyMonkeyQueryEvaluation evaluation = new SurveyMonkeyQueryEvaluation();
			evaluation.SetConnection(connection);
			IQueryEvaluationResult result = evaluation.CanExecute(statement.GetQuery());
			ColumnList table = QueryHelpers.h(connection, query.GetStatement().GetTableName());
			SqlQueryStatement select = query.GetStatement() as SqlQueryStatement;
			SqlQueryStatement rowQuery = select == null ? null : RowQuery(select, table);
			ItemCollection<Record> rows = connection.Select(query, result.GetResultInfo() != ResultInfo.Complete || rowQuery != null && rowQuery.GetCriteria() != null);
			if(rowQuery != null) {
				Details(select, rowQuery, table, rows);
			}
			return select == null ? (IResultSet)new RowsResultSet(table.k(), rows) : RowFilter.Apply(new RowsResultSet(table.k(), rows), rowQuery);
		}

		public override void TestConnection() {
			connection.Run(SurveyMonkeyConnection.TestConnectionOperation, null, null, null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		/// <summary>
		/// The statement as the rows need it: its whole WHERE (also the parts the request took, which a single-record
		/// request does not send) but those on an input (a hidden column, which the rows do not hold) that its equality
		/// meets, TotalTime in the TotalTimeUnit given, * the table's columns that are not hidden.
		/// </summary>
		private static SqlQueryStatement RowQuery(SqlQueryStatement statement, ColumnList table) {
			SqlQueryStatement query = (SqlQueryStatement)statement.Clone();
			SqlConditionNode criteria = statement.GetCriteria() == null ? null : RowFilter.Without(statement.GetCriteria(), part => {
				SqlColumn left = part.GetLeft() as SqlColumn;
				ColumnInfo column = left == null ? null : table.Find(left.GetColumnName());
				return column != null && column.GetIsHidden() && RowFilter.Matches(part, name => QueryHelpers.Qn(statement.GetCriteria(), name));
			});
			string unit = QueryHelpers.Qn(statement.GetCriteria(), "TotalTimeUnit");
			if(criteria != null && (MP.Bg(unit, "minute") || MP.Bg(unit, "hour"))) {
				criteria = (SqlConditionNode)criteria.Clone();
				InUnit(criteria, MP.Bg(unit, "minute") ? 60 : 3600);
			}
			query.SetCriteria(criteria);
			SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
			foreach(SqlColumn column in query.GetColumns()) {
				if(column is SqlWildcardColumn) {
					foreach(ColumnInfo info in table.k()) {
						if(!info.GetIsHidden()) {
							columns.Add(new SqlGeneralColumn(info.GetColumnName()));
						}
					}
				} else {
					columns.Add(column);
				}
			}
			query.SetColumns(columns);
			return query;
		}

		/// <summary>
		/// Fills the rows of a list read with their record's detail (read by its Id, and the parent key a mirrored
		/// column that references one holds) where the statement reads a column the scripts give "only if queried by
		/// Id" that the row does not hold.
		/// </summary>
		private void Details(SqlQueryStatement statement, SqlQueryStatement rowQuery, ColumnList table, ItemCollection<Record> rows) {
			List<string> detailOnly = ReadColumns.Of(rowQuery).FindAll(name => table.Find(name) != null
				&& (table.Find(name).GetDescription() ?? "").Contains("Only available if resource is being queried by Id"));
			if(detailOnly.Count == 0) {
				return;
			}
			// A read by Id has had the detail already.
			RequestUrlBuilder request = new RequestUrlBuilder(statement, table, StatementType.SELECT, ServiceOperationBase.PageSize);
			request.nj();
			if(request.nR()) {
				return;
			}
			foreach(Record row in rows) {
				if(!detailOnly.Exists(name => row.vD(name) < 0)) {
					continue;
				}
				string sql = "SELECT * FROM " + statement.GetTableName() + " WHERE Id = @id";
				List<string> values = new List<string> { row.je("Id") };
				foreach(ColumnInfo column in table.k()) {
					if(MP.BD(column.GetExtraInfo("other:mirrorToOutput"), false) && !MP.bU(column.GetReference()) && row.je(column.GetColumnName()) != null) {
						sql += " AND " + column.GetColumnName() + " = @p" + values.Count;
						values.Add(row.je(column.GetColumnName()));
					}
				}
				SqlParser detail = SqlParser.Parse(sql);
				SqlCollection<SqlValueExpression> parameters = detail.GetStatement().GetParameterList();
				for(int i = 0; i < values.Count; i++) {
					parameters.Get(i).SetParameterValue(values[i]);
				}
				foreach(Record record in connection.Select(detail)) {
					record.CopyTo(row, true);
				}
			}
		}

		/// <summary>The names of the columns a statement reads (its select list, WHERE and ORDER BY).</summary>
		private sealed class ReadColumns : SqlModifier {
			private readonly List<string> names = new List<string>();

			internal static List<string> Of(SqlQueryStatement statement) {
				ReadColumns reader = new ReadColumns();
				reader.Modify(statement);
				return reader.names;
			}

			protected override SqlColumn Visit(SqlColumn column) {
				names.Add(column.GetColumnName());
				return base.Visit(column);
			}
		}

		/// <summary>Reads the condition's TotalTime (seconds in the rows) in the TotalTimeUnit its comparisons are given in.</summary>
		private static void InUnit(SqlConditionNode node, int seconds) {
			SqlCriteria criteria = node as SqlCriteria;
			if(node is SqlCondition) {
				InUnit(((SqlCondition)node).GetLeft(), seconds);
				InUnit(((SqlCondition)node).GetRight(), seconds);
			} else if(node is SqlConditionNot) {
				InUnit(((SqlConditionNot)node).GetCondition(), seconds);
			} else if(criteria != null && criteria.GetLeft() is SqlColumn && MP.Bg(((SqlColumn)criteria.GetLeft()).GetColumnName(), "TotalTime")) {
				criteria.SetLeft(new SqlOperationExpression(SqlOperationType.DIVIDE, criteria.GetLeft(), new SqlValueExpression(SqlValue.Of(seconds))));
			}
		}

		private static void Bind(SqlStatement statement, QueryParameterCollection parameters) {
			if(parameters == null) {
				return;
			}
			foreach(SqlValueExpression parameter in statement.GetParameterList()) {
				QueryParameter value = parameters.Get(parameter.GetParameterName());
				if(value != null) {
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

	/// <summary>The rows of a statement as a result set: each column's value is the row's value of that name, read as the column's type.</summary>
	internal sealed class RowsResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly ItemCollection<Record> rows;
		private int position = -1;

		public RowsResultSet(ColumnInfo[] columns, ItemCollection<Record> rows) {
			this.columns = columns;
			this.rows = rows;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.OX()));
			return position >= 0 && position < rows.OX();
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return RowFilter.Typed(rows.Fv(position).je(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return -1; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
