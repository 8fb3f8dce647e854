using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace rlo220g {
	/// <summary>
	/// The provider's data-access layer over its connection (the bottom of the chain): a statement runs through the
	/// operation its table's script names for it (a sheet's: SYS_DATA's), a SELECT on Sheets split by YjY first and a
	/// SELECT on a sheet read a page at a time (while its rows say "rows@next"); EXEC runs a procedure's script. The
	/// conditions and the LIMIT/OFFSET the operations leave to the rows once they are read are applied here. Tables
	/// and columns come from the connection.
	/// </summary>
	internal class GoogleSheetsDataAccess : ProxyIDataAccess {
		private readonly Vc connection;

		public GoogleSheetsDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (Vc)connection;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return connection.GetTables(catalog, schema, table);
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return Array.FindAll(connection.GetColumns(catalog, schema, table), info => column == null || xa.wp(info.GetColumnName(), column));
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return connection.GetProcedures(catalog, schema, procedure);
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new DataStatement(connection, query);
		}

		public override void TestConnection() {
			connection.Run(Scripts.Operation("SYS_CONNECT.RSD", "GET", new jcx()), null, null, null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			Bind(query.GetStatement(), commandParameters ?? statement.GetQueryParameters());
			StatementType type = query.GetStatementType();
			if(type == StatementType.SELECT) {
				return new RowsResultSet(Selected(connection, query), Select(connection, query), -1);
			}
			if(type == StatementType.EXEC) {
				return Exec(query);
			}
			string method = type == StatementType.INSERT ? "POST" : type == StatementType.UPDATE ? "MERGE" : type == StatementType.DELETE ? "DELETE" : null;
			jlb context = Run(connection, query, method, null, null);
			jrS<jcx> rows = connection.pu().Results ?? context.Rows;
			connection.pu().Results = null;
			return new RowsResultSet(Columns(rows), rows, context.AffectedRows >= 0 ? context.AffectedRows : rows.Count());
		}

		/// <summary>The rows of a SELECT: each statement YjY splits it into (or itself) read page by page, then filtered and cut.</summary>
		internal static jrS<jcx> Select(Vc connection, SqlParser query) {
			jrS<jcx> rows = new jrS<jcx>();
			SQLQuery[] parts = new YjY().pL(connection, new SQLQuery(query, 0)) ?? new SQLQuery[] { new SQLQuery(query, 0) };
			foreach(SQLQuery part in parts) {
				Zg state = new Zg();
				jcx input = new jcx();
				while(true) {
					jrS<jcx> page = Run(connection, part.GetQuery(), "GET", input, state).Rows;
					foreach(jcx row in page) {
						if(query.GetStatement().GetCriteria() == null || Matches(query.GetStatement().GetCriteria(), row)) {
							rows.Add(row);
						}
					}
					if(page.k() == 0 || xa.hw(page.W().yG("rows@next"))) {
						break;
					}
					input.qK("rows@next", "1");
				}
			}
			SqlQueryStatement select = query.GetSelect();
			bool sheet = !Scripts.Tables().Exists(name => xa.wp(name, query.GetStatement().GetTableName()));
			if(sheet && connection.wf("ShowEmptyRows", false)) {
				return rows;
			}
			jrS<jcx> cut = new jrS<jcx>();
			for(int i = Math.Max(select.GetOffset(), 0); i < rows.k() && (select.GetLimit() < 0 || cut.k() < select.GetLimit()); i++) {
				cut.Add(rows.S(i));
			}
			return cut;
		}

		/// <summary>Runs the operation the table's script names for the method.</summary>
		private static jlb Run(Vc connection, SqlParser query, string method, jcx input, Zg state) {
			string table = query.GetStatement().GetTableName();
			bool script = Scripts.Tables().Exists(name => xa.wp(name, table));
			jcx settings = new jcx();
			if(input != null) {
				settings.tX(input);
			}
			string operation = method == null ? null : Scripts.Operation(script ? table + ".RSD" : "SYS_DATA.RSD", method, settings);
			if(operation == null) {
				throw new Tn("500", "The table [" + table + "] does not support " + query.GetStatementType() + ".");
			}
			return connection.Run(operation, settings, query, state);
		}

		/// <summary>EXEC: runs a procedure's script with the arguments (@name = value), its inputs' defaults, and the values it sets.</summary>
		private IResultSet Exec(SqlParser query) {
			string key = query.GetStatement().GetTableName() + ".MIROREL";
			if(Tgn.R().Y(key) == null) {
				throw new Tn("500", "The procedure [" + query.GetStatement().GetTableName() + "] does not exist.");
			}
			jcx settings = new jcx();
			foreach(SqlColumn argument in query.GetStatement().GetColumns()) {
				SqlValue value = argument.GetValueExpr().Evaluate();
				settings.qK(argument.GetColumnName().TrimStart('@'), value.GetValueAsString(null));
			}
			Scripts.Defaults(key, settings);
			string operation = Scripts.Operation(key, "GET", settings);
			jrS<jcx> rows = connection.Run(operation, settings, null, null).Rows;
			return new RowsResultSet(Columns(rows), rows, rows.k());
		}

		/// <summary>The columns a SELECT gives: the table's for *, else each column (a formula under its alias).</summary>
		private static ColumnInfo[] Selected(Vc connection, SqlParser query) {
			ColumnInfo[] table = connection.GetColumns(null, null, query.GetStatement().GetTableName());
			List<ColumnInfo> selected = new List<ColumnInfo>();
			foreach(SqlColumn column in query.GetStatement().GetColumns()) {
				if(column is SqlWildcardColumn) {
					selected.AddRange(table);
					continue;
				}
				ColumnInfo info = Array.Find(table, item => xa.wp(item.GetColumnName(), column.GetColumnName()));
				string name = column is SqlFormulaColumn || info == null ? xa.wO(column.GetAlias(), column.GetColumnName()) : info.GetColumnName();
				selected.Add(new ColumnInfo(name, xa.wO(column.GetAlias(), name), info == null ? 16 : info.GetDataType(), 255));
			}
			return selected.ToArray();
		}

		/// <summary>The columns of result rows: every name they have, in order.</summary>
		private static ColumnInfo[] Columns(jrS<jcx> rows) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(jcx row in rows) {
				foreach(string name in row.yz()) {
					if(!name.StartsWith("__") && !columns.Exists(column => xa.wp(column.GetColumnName(), name))) {
						columns.Add(new ColumnInfo(name, 16, 255));
					}
				}
			}
			return columns.ToArray();
		}

		/// <summary>
		/// Whether a row meets a condition: comparisons of a column with values (as numbers when both are numbers, else
		/// as text), IN, IS [NOT] NULL, LIKE, AND, OR and NOT; a condition on no column of the row holds.
		/// </summary>
		private static bool Matches(SqlConditionNode condition, jcx row) {
			SqlCondition pair = condition as SqlCondition;
			if(pair != null) {
				return pair.GetLogicOp() == SqlLogicalOperator.Or ? Matches(pair.GetLeft(), row) || Matches(pair.GetRight(), row) : Matches(pair.GetLeft(), row) && Matches(pair.GetRight(), row);
			}
			if(condition is SqlConditionNot) {
				return !Matches(((SqlConditionNot)condition).GetCondition(), row);
			}
			SqlCriteria criteria = condition as SqlCriteria;
			SqlGeneralColumn column = criteria == null ? null : criteria.GetLeft() as SqlGeneralColumn;
			if(column == null || row.yM(column.GetColumnName()) == 0) {
				return true;
			}
			string value = row.yG(column.GetColumnName());
			ComparisonType op = criteria.GetOperator();
			if(op == ComparisonType.IS || op == ComparisonType.IS_NOT) {
				return (value == null) == (op == ComparisonType.IS);
			}
			if(op == ComparisonType.IN || op == ComparisonType.NOT_IN) {
				bool found = false;
				SqlExpressionList list = criteria.GetRight() as SqlExpressionList;
				foreach(SqlExpression item in list == null ? new SqlCollection<SqlExpression>() : list.GetExprList()) {
					found = found || Compare(value, item.Evaluate().GetValueAsString(null)) == 0;
				}
				return found == (op == ComparisonType.IN);
			}
			string other = criteria.GetRight() == null ? null : criteria.GetRight().Evaluate().GetValueAsString(null);
			if(value == null || other == null) {
				return false;
			}
			switch(op) {
				case ComparisonType.EQUAL: return Compare(value, other) == 0;
				case ComparisonType.NOT_EQUAL: return Compare(value, other) != 0;
				case ComparisonType.BIGGER: return Compare(value, other) > 0;
				case ComparisonType.BIGGER_EQUAL: return Compare(value, other) >= 0;
				case ComparisonType.SMALLER: return Compare(value, other) < 0;
				case ComparisonType.SMALLER_EQUAL: return Compare(value, other) <= 0;
				case ComparisonType.LIKE: return System.Text.RegularExpressions.Regex.IsMatch(value, "^" + System.Text.RegularExpressions.Regex.Escape(other).Replace("%", ".*").Replace("_", ".") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
				default: return true;
			}
		}

		private static int Compare(string value, string other) {
			double a, b;
			if(value != null && other != null && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && double.TryParse(other, NumberStyles.Float, CultureInfo.InvariantCulture, out b)) {
				return a.CompareTo(b);
			}
			return string.CompareOrdinal(value, other);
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

	/// <summary>Rows as a result set: each column's value is the row's value under the column's alias or name.</summary>
	internal sealed class RowsResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly jrS<jcx> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowsResultSet(ColumnInfo[] columns, jrS<jcx> rows, int rowsAffected) {
			this.columns = columns;
			this.rows = rows;
			this.rowsAffected = rowsAffected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.k()));
			return position >= 0 && position < rows.k();
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }

		public object GetValue(int colIndex) {
			jcx row = rows.S(position);
			return row.yM(columns[colIndex].GetColumnAlias()) > 0 ? row.yG(columns[colIndex].GetColumnAlias()) : row.yG(columns[colIndex].GetColumnName());
		}

		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
