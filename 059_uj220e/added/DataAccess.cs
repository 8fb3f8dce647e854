using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace uj220e {
	/// <summary>
	/// The bottom layer of the data-access chain (OperationRegistry.N): runs a statement through the operation OperationRegistry registers for its
	/// kind and answers the schema calls and the connection test through the connection's operations.
	/// </summary>
	internal class OperationLayer : ProxyIDataAccess {
		private readonly ProviderConnection connection;

		public OperationLayer(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (ProviderConnection)connection;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return connection.GetTables(catalog, schema, table);
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(ColumnInfo info in connection.GetColumns(catalog, schema, table)) {
				if(column == null || TextHelpers.uA(info.GetColumnName(), column)) {
					columns.Add(info);
				}
			}
			return columns.ToArray();
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new ChainStatement(connection, query);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			Bind(query.GetStatement(), commandParameters ?? statement.GetQueryParameters());
			StatementType type = query.GetStatementType();
			TableColumns table = HandlerHelpers.YY(connection, query.GetStatement().GetTableName());
			SqlConditionNode rest = RowFilter.Without(query.GetStatement().GetCriteria(), criteria => Taken(criteria, table));
			bool parent = false, write = type == StatementType.UPDATE || type == StatementType.DELETE;
			EvdeFen.Sql.QueryFormatter.Walk(rest, column => parent |= Parent(table.R(column.GetColumnName() ?? "")));
			if(rest != null && parent || write && RowFilter.Without(query.GetStatement().GetCriteria(), criteria => Taken(criteria, table) && table.R(((SqlColumn)criteria.GetLeft()).GetColumnName()).GetIsKey()) == query.GetStatement().GetCriteria()) {
				throw new ProviderException("400", "Asana takes " + (write ? "the row of an UPDATE or DELETE only from key = value conditions joined by AND; " + (query.GetStatement().GetCriteria() ?? (object)"a statement without them") : "a parent id only from column = value conditions joined by AND; " + rest) + " can not be sent.");
			}
			// The mirrors (a parent id a path takes from an equality every row meets, each row's value): one parent a query.
			List<KeyValuePair<string, string>> mirrors = new List<KeyValuePair<string, string>>();
			RowFilter.Without(query.GetStatement().GetCriteria(), criteria => {
				ColumnInfo mirror = Taken(criteria, table) ? table.R(((SqlColumn)criteria.GetLeft()).GetColumnName()) : null;
				if(mirror != null && TextHelpers.ux(mirror.GetExtraInfo("other:mirror"), false)) {
					InputValue value = new InputValue();
					HandlerHelpers.YG((SqlValueExpression)criteria.GetRight(), value);
					mirrors.Add(new KeyValuePair<string, string>(mirror.GetColumnName(), (string)value.Q));
				}
				return false;
			});
			if(mirrors.Exists(mirror => !TextHelpers.uA(mirror.Key, mirrors[0].Key))) {
				throw new ProviderException("400", "Asana takes one parent id a query; " + mirrors[0].Key + " and " + mirrors.Find(mirror => !TextHelpers.uA(mirror.Key, mirrors[0].Key)).Key + " can not both be sent.");
			}
			// The rest of an UPDATE's or DELETE's WHERE (and the table's own view) is checked on the rows read first.
			if(write) {
				SqlParser read = SqlParser.Parse("SELECT * FROM " + query.GetStatement().GetTableName());
				read.GetStatement().SetCriteria(query.GetStatement().GetCriteria());
				if(!ExecuteQuery(CreateStatement(new SQLQuery(read, 0)), null, behavior).Next()) {
					return new RowsResultSet(type == StatementType.DELETE ? new ColumnInfo[0] : table.Columns, new RMp<NamedValues>(), 0);
				}
			}
			// A read with a parent id goes by the parent's path (a key's own path would not hold the parent); the key is
			// checked on the rows.
			SqlConditionNode where = query.GetStatement().GetCriteria();
			if(type == StatementType.SELECT && mirrors.Count > 0) {
				query.GetStatement().SetCriteria(RowFilter.Without(where, criteria => Taken(criteria, table) && table.R(((SqlColumn)criteria.GetLeft()).GetColumnName()).GetIsKey() && !TextHelpers.ux(table.R(((SqlColumn)criteria.GetLeft()).GetColumnName()).GetExtraInfo("other:mirror"), false)));
			}
			PipelineItem item;
			try {
				item = connection.Run(type.ToString(), query, null);
			} finally {
				query.GetStatement().SetCriteria(where);
			}
			if(type != StatementType.SELECT) {
				return new RowsResultSet(type == StatementType.DELETE ? new ColumnInfo[0] : table.Columns, item.Rows, item.AffectedRows >= 0 ? item.AffectedRows : item.Rows.CL());
			}
			// The rows hold the table's columns (a mirror is each row's value); the engine's row filter applies the whole
			// statement to them.
			foreach(KeyValuePair<string, string> mirror in mirrors) {
				foreach(NamedValues row in item.Rows) {
					row.Cj(mirror.Key, mirror.Value);
				}
			}
			return RowFilter.Apply(new RowsResultSet(table.Columns, item.Rows, -1), (SqlQueryStatement)query.GetStatement());
		}

		/// <summary>Whether the column is a parent id a path or parameter takes (filterable, a mirror or a reference).</summary>
		private static bool Parent(ColumnInfo column) {
			return column != null && TextHelpers.ux(column.GetExtraInfo("other:filterable"), false) && (TextHelpers.ux(column.GetExtraInfo("other:mirror"), false) || !TextHelpers.Qk(column.GetReference()));
		}

		/// <summary>Whether the request builder takes the condition: column = value on a filterable column (AsanaQueryFormatter).</summary>
		private static bool Taken(SqlCriteria criteria, TableColumns table) {
			SqlColumn column = criteria.GetLeft() as SqlColumn;
			return criteria.GetOperator() == ComparisonType.EQUAL && column != null && column.GetExpr() == column && !(column is SqlFormulaColumn)
				&& criteria.GetRight() is SqlValueExpression && column.GetColumnName() != null && table.R(column.GetColumnName()) != null
				&& TextHelpers.ux(table.R(column.GetColumnName()).GetExtraInfo("other:filterable"), false);
		}

		public override void TestConnection() {
			connection.Run("TESTCONNECTION", null, null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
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

	/// <summary>The layer of the chain over OperationLayer (DataAccessChain.R); it passes every call on.</summary>
	internal class PassThroughLayer : ProxyIDataAccess {
		public PassThroughLayer(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>A statement of the chain: the query, its parameters and timeout.</summary>
	internal sealed class ChainStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly string id = Guid.NewGuid().ToString();
		private readonly KeyValueMap<string, string> variables = new KeyValueMap<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters;
		private int timeout;
		private bool passThrough;

		public ChainStatement(IDataConnection connection, SQLQuery query) {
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

	/// <summary>The rows of a statement as a result set: each column's value is the row's value of that name, typed as the column.</summary>
	internal sealed class RowsResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly RMp<NamedValues> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowsResultSet(ColumnInfo[] columns, RMp<NamedValues> rows, int rowsAffected) {
			this.columns = columns;
			this.rows = rows;
			this.rowsAffected = rowsAffected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.CL()));
			return position >= 0 && position < rows.CL();
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return RowFilter.Typed(rows.Vj(position).ji(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
