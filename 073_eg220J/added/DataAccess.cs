using System;
using System.Collections.Generic;
using EvdeFen.Objects;
using EvdeFen.Sql;

namespace eg220J {
	/// <summary>
	/// The bottom layer of the data-access chain (CalendarProviderSetup.U): runs a statement through the operation registered for its
	/// kind (with the repeated element its table names), following the page continuation ("rows@next") the request
	/// leaves on a page's last row, and answers the
	/// schema calls and the connection test through the connection's operations.
	/// </summary>
	internal class CalendarDataAccess : ProxyIDataAccess {
		private readonly CalendarConnection connection;

		public CalendarDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (CalendarConnection)connection;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return connection.GetTables(catalog, schema, table);
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(ColumnInfo info in connection.GetColumns(catalog, schema, table)) {
				if(column == null || IC.dt(info.GetColumnName(), column)) {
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
			if(type != StatementType.SELECT && type != StatementType.INSERT && type != StatementType.UPDATE && type != StatementType.DELETE) {
				throw new ProviderException("500", "Only SELECT, INSERT, UPDATE and DELETE statements run on this provider.");
			}
			yfH<LWL> rows = new yfH<LWL>();
			LWL input = new LWL();
			string repeatXPath = connection.Table(query.GetStatement().GetTableName()).GetExtraInfo("other:repeatElementXPath");
			yfH<UnsupportedCriterion> criteriaNotSupported = null;
			while(true) {
				if(repeatXPath != null) {
					input.gd("repeatElementXPath", repeatXPath);
				}
				OperationContext context = connection.Run(type.ToString(), query, input);
				criteriaNotSupported = (yfH<UnsupportedCriterion>)context.Ky("criteriaNotSupported");
				yfH<LWL> page = context.Rows;
				foreach(LWL row in page) {
					rows.Add(row);
				}
				string next = page.gX() == 0 ? null : page.CR(page.gX() - 1).KJ("rows@next");
				if(IC.Ui(next)) {
					break;
				}
				input = new LWL();
				input.gd("rows@next", next);
			}
			if(type != StatementType.SELECT) {
				return new RowsResultSet(new ColumnInfo[0], rows, rows.gX() == 0 ? 0 : IC.U(rows.CR(0).KJ("@affectedrows"), 0));
			}
			// What the service did not take (the conditions it left, ORDER BY, OFFSET, LIMIT, the select list) is applied
			// to the rows that came back.
			SqlQueryStatement filter = (SqlQueryStatement)query.GetStatement().Clone();
			filter.SetCriteria(null);
			foreach(UnsupportedCriterion criteria in criteriaNotSupported) {
				filter.SetCriteria(filter.GetCriteria() == null ? (SqlConditionNode)criteria.L : new SqlCondition(filter.GetCriteria(), SqlLogicalOperator.And, (SqlConditionNode)criteria.L));
			}
			return RowFilter.Apply(new RowsResultSet(connection.GetColumns(null, null, query.GetStatement().GetTableName()), rows, -1), filter);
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

	/// <summary>A layer of the chain over CalendarDataAccess (CalendarProviderSetup.U); it passes every call on.</summary>
	internal class yIN : ProxyIDataAccess {
		public yIN(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The enhanced-query layer (DataAccessOptions.EnhancedQuery); it passes every call on.</summary>
	internal class LKA : ProxyIDataAccess {
		public LKA(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The normalization layer; it passes every call on.</summary>
	internal class Nj : ProxyIDataAccess {
		public Nj(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The evaluation layer; it passes every call on.</summary>
	internal class ef : ProxyIDataAccess {
		public ef(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The top layer with EnhancedQuery; it passes every call on.</summary>
	internal class LAy : ProxyIDataAccess {
		public LAy(IDataConnection connection, IDataAccess next) : base(connection, next) {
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

	/// <summary>The rows of a statement as a result set: each column's value is the row's value of that name, read as the column's type (text that does not read as it stays text).</summary>
	internal sealed class RowsResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly yfH<LWL> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowsResultSet(ColumnInfo[] columns, yfH<LWL> rows, int rowsAffected) {
			this.columns = columns;
			this.rows = rows;
			this.rowsAffected = rowsAffected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.gX()));
			return position >= 0 && position < rows.gX();
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public object GetValue(int colIndex) { return RowFilter.Typed(rows.CR(position).KJ(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType()); }
		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
