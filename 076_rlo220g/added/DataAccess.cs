using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace rlo220g {
	/// <summary>
	/// The provider's data-access layer over its connection (the bottom of the chain): a statement runs through the
	/// operation its table's script names for it (a sheet's: SYS_DATA's), a SELECT on Sheets split by SpreadsheetQuerySplitter first and a
	/// SELECT on a sheet read a page at a time (while its rows say "rows@next"); EXEC runs a procedure's script. The
	/// rows read are typed by their columns and the engine's row filter applies the SELECT to them (WHERE, ORDER BY,
	/// OFFSET/LIMIT, the select list, COUNT; not an equality on a script's input). A DELETE with a WHERE on a sheet
	/// reads the rows first and deletes those that meet it, one by one. Tables and columns come from the connection.
	/// </summary>
	internal class GoogleSheetsDataAccess : ProxyIDataAccess {
		private readonly GoogleSheetsConnection connection;

		public GoogleSheetsDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (GoogleSheetsConnection)connection;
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
				ColumnInfo[] table = connection.GetColumns(null, null, query.GetStatement().GetTableName());
				return RowFilter.Apply(table, Typed(table, Select(connection, query)), Rows(query.GetSelect()), -1);
			}
			if(type == StatementType.EXEC) {
				return Exec(query);
			}
			string method = type == StatementType.INSERT ? "POST" : type == StatementType.UPDATE ? "MERGE" : type == StatementType.DELETE ? "DELETE" : null;
			RowList<jcx> rows = new RowList<jcx>();
			int affected = 0;
			foreach(SqlParser each in type == StatementType.DELETE && query.GetStatement().GetCriteria() != null && !Scripts.Tables().Exists(name => xa.wp(name, query.GetStatement().GetTableName())) ? Deletes(query) : new List<SqlParser> { query }) {
				jlb context = Run(connection, each, method, null, null);
				RowList<jcx> done = connection.pu().Results ?? context.Rows;
				connection.pu().Results = null;
				foreach(jcx row in done) {
					rows.Add(row);
				}
				affected += context.AffectedRows >= 0 ? context.AffectedRows : done.Count();
			}
			return new RowsResultSet(Columns(rows), rows, affected);
		}

		/// <summary>The rows of a SELECT: each statement SpreadsheetQuerySplitter splits it into (or itself) read page by page (the row filter applies the rest).</summary>
		internal static RowList<jcx> Select(GoogleSheetsConnection connection, SqlParser query) {
			RowList<jcx> rows = new RowList<jcx>();
			SQLQuery[] parts = new SpreadsheetQuerySplitter().pL(connection, new SQLQuery(query, 0)) ?? new SQLQuery[] { new SQLQuery(query, 0) };
			foreach(SQLQuery part in parts) {
				StateStore state = new StateStore();
				jcx input = new jcx();
				while(true) {
					RowList<jcx> page = Run(connection, part.GetQuery(), "GET", input, state).Rows;
					foreach(jcx row in page) {
						rows.Add(row);
					}
					if(page.k() == 0 || xa.hw(page.W().yG("rows@next"))) {
						break;
					}
					input.qK("rows@next", "1");
				}
			}
			return rows;
		}

		/// <summary>The SELECT as the rows need it: without its AND-joined equalities on an input of the table's script (Folders' Query), which the operation took and the rows do not hold.</summary>
		private static SqlQueryStatement Rows(SqlQueryStatement select) {
			SqlQueryStatement rows = (SqlQueryStatement)select.Clone();
			rows.SetCriteria(select.GetCriteria() == null ? null : RowFilter.Without(select.GetCriteria(), criteria => criteria.GetOperator() == ComparisonType.EQUAL && criteria.GetLeft() is SqlGeneralColumn
				&& Scripts.Inputs(select.GetTableName() + ".RSD").Any(input => xa.wp(Scripts.Value(input, "name"), ((SqlGeneralColumn)criteria.GetLeft()).GetColumnName()))));
			return rows;
		}

		/// <summary>The rows as values of the table's columns, each read as its column's type (a value the row lacks, or an empty cell, is NULL).</summary>
		private static List<object[]> Typed(ColumnInfo[] table, RowList<jcx> rows) {
			List<object[]> typed = new List<object[]>();
			foreach(jcx row in rows) {
				typed.Add(Array.ConvertAll(table, column => RowFilter.Typed(xa.hw(row.yG(column.GetColumnName())) ? null : row.yG(column.GetColumnName()), column.GetDataType())));
			}
			return typed;
		}

		/// <summary>
		/// A DELETE with a WHERE: the rows that meet the whole WHERE are read first (a key that names no row read, as the
		/// header or an empty row, deletes nothing), and each is deleted by its key ("key = @id"), the highest row first
		/// (so the rows above keep their numbers).
		/// </summary>
		private List<SqlParser> Deletes(SqlParser query) {
			string table = "[" + query.GetStatement().GetTableName().Replace("]", "]]") + "]", key = "[" + xa.wO(connection.GetConnectionProperty("primaryKeyIdentifier"), "id") + "]";
			ColumnInfo[] columns = connection.GetColumns(null, null, query.GetStatement().GetTableName());
			SqlQueryStatement select = SqlParser.Parse("SELECT " + key + " FROM " + table).GetSelect();
			select.SetCriteria(query.GetStatement().GetCriteria());
			IResultSet read = RowFilter.Apply(columns, Typed(columns, Select(connection, SqlParser.Parse("SELECT * FROM " + table))), select, -1);
			List<long> ids = new List<long>();
			while(read.Next()) {
				ids.Add(Convert.ToInt64(read.GetValue(0), CultureInfo.InvariantCulture));
			}
			ids.Sort((a, b) => b.CompareTo(a));
			return ids.ConvertAll(id => {
				SqlParser delete = SqlParser.Parse("DELETE FROM " + table + " WHERE " + key + " = @id");
				foreach(SqlValueExpression parameter in delete.GetStatement().GetParameterList()) {
					parameter.SetParameterValue(id);
				}
				return delete;
			});
		}

		/// <summary>Runs the operation the table's script names for the method.</summary>
		private static jlb Run(GoogleSheetsConnection connection, SqlParser query, string method, jcx input, StateStore state) {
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
			if(ScriptStore.R().Y(key) == null) {
				throw new Tn("500", "The procedure [" + query.GetStatement().GetTableName() + "] does not exist.");
			}
			jcx settings = new jcx();
			foreach(SqlColumn argument in query.GetStatement().GetColumns()) {
				SqlValue value = argument.GetValueExpr().Evaluate();
				settings.qK(argument.GetColumnName().TrimStart('@'), value.GetValueAsString(null));
			}
			Scripts.Defaults(key, settings);
			string operation = Scripts.Operation(key, "GET", settings);
			RowList<jcx> rows = connection.Run(operation, settings, null, null).Rows;
			return new RowsResultSet(Columns(rows), rows, rows.k());
		}

		/// <summary>The columns of result rows: every name they have, in order.</summary>
		private static ColumnInfo[] Columns(RowList<jcx> rows) {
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
		private readonly RowList<jcx> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowsResultSet(ColumnInfo[] columns, RowList<jcx> rows, int rowsAffected) {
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
