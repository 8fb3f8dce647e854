using System;
using System.Collections.Generic;
using DbType = System.Data.DbType;
using EvdeFen.Sql;

namespace ew220P
{
	/// <summary>
	/// The provider's data-access chain (ProviderSetup.f): the layer that runs a statement through the operation the command map
	/// (ProviderSetup.Q) gives for its type and hands the rows it wrote back as a result set; a SELECT's rows, typed by their
	/// columns, pass the engine's row filter for what Cloudant does not take.
	/// </summary>
	internal class OperationDataAccess : ProxyIDataAccess
	{
		private const string Commands = "MELMETRO.CLOUDANTADOOPS.";
		private readonly ProviderDataConnection connection;

		public OperationDataAccess(IDataConnection connection) : base(connection, null) {
			this.connection = (ProviderDataConnection)connection;
		}

		/// <summary>The chain for a connection: next when given, else this layer.</summary>
		public static IDataAccess X(IDataConnection connection, DataAccessOptions options, IDataAccess next) {
			return next ?? new OperationDataAccess(connection);
		}

		/// <summary>The state kept between the pages of the context's query.</summary>
		public static PageState X(OperationContext context) {
			return (PageState)context.RL("StateStore");
		}

		public override IDataAccess GetNext() {
			return null;
		}

		public override bool GetAutoCommit() {
			return true;
		}

		public override CatalogInfo[] GetCatalogs() {
			return connection.GetCatalogs();
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return connection.GetSchemas(catalog);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> tables = new List<TableInfo>();
			if (types == null || Array.Exists(types, t => vm.RP(t, "TABLE"))) {
				tables.AddRange(connection.GetTables(catalog, schema, table));
			}
			if (types == null || Array.Exists(types, t => vm.RP(t, "VIEW"))) {
				tables.AddRange(connection.GetViews(catalog, schema, table));
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ColumnInfo[] columns = connection.GetColumns(catalog, schema, table);
			return vm.ec(column) ? columns : Array.FindAll(columns, c => vm.RP(c.GetColumnName(), column));
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new Statement(connection, query);
		}

		public override void TestConnection() {
			int affected;
			connection.Run(Commands + "TESTCONNECTION", null, null, out affected);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override void Reset() {
		}

		public override void CancelQuery(IDataStatement statement) {
		}

		/// <summary>Runs the statement through the operation its type names (SELECT, INSERT, UPDATE, DELETE, CREATETABLE, DROPTABLE).</summary>
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			StatementType type = query.GetStatementType();
			string command = type == StatementType.CREATE ? "CREATETABLE" : type == StatementType.DROP ? "DROPTABLE" : type.ToString();
			if (ProviderSetup.Q.k(Commands + command) == null) {
				throw AfS.b("500", "The SQL statement '{0}' is not supported.", query.GetOriginal());
			}
			int affected;
			List<NamedValues> rows = connection.Run(Commands + command, query, null, out affected);
			if (type != StatementType.SELECT) {
				return new Rows(Names(rows), rows, affected < 0 ? rows.Count : affected);
			}
			// Under FlexibleSchema the operation writes the columns it found in the rows first, marked @isschema.
			List<NamedValues> found = rows.FindAll(r => vm.Ry(r.Rj("@isschema"), false));
			rows.RemoveAll(r => vm.Ry(r.Rj("@isschema"), false));
			SqlQueryStatement select = (SqlQueryStatement)query.GetStatement();
			foreach (SqlColumn column in select.GetColumns()) {
				// DOCUMENT(*) gives each document's JSON as it comes; what would read its fields is refused.
				if (column is SqlFormulaColumn && vm.RP(column.GetColumnName(), "document")) {
					if (select.GetCriteria() != null || select.GetOrderBy().Size() > 0 || select.GetLimit() >= 0 || select.GetOffset() > 0 || select.GetColumns().Size() > 1) {
						throw AfS.b("500", "DOCUMENT(*) is selected alone, without WHERE, ORDER BY, OFFSET or LIMIT.");
					}
					rows.RemoveAll(r => ((string)Newtonsoft.Json.Linq.JObject.Parse(r.Rj("document"))["id"] ?? "").StartsWith("_design/"));
					return new Rows(new[] { new ColumnInfo(column.GetColumnName(), (int)DbType.String, 2000) }, rows, -1);
				}
			}
			// The rows hold the table's columns; the row filter applies the WHERE, ORDER BY, OFFSET/LIMIT, select list
			// and COUNT.
			List<ColumnInfo> columns = new List<ColumnInfo>(connection.GetColumns(null, null, query.GetStatement().GetTableName()));
			foreach (NamedValues schema in found) {
				if (!vm.RP(schema.Rj("ColumnName"), "rows@next") && !columns.Exists(c => vm.RP(c.GetColumnName(), schema.Rj("ColumnName")))) {
					columns.Add(new ColumnInfo(schema.Rj("ColumnName"), DataTypes.I(schema.Rj("DataTypeName")), 2000));
				}
			}
			return RowFilter.Apply(new Rows(columns.ToArray(), rows, -1), select);
		}

		/// <summary>The columns of the rows an operation wrote (other than the page mark).</summary>
		private static ColumnInfo[] Names(List<NamedValues> rows) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			List<string> seen = new List<string>();
			foreach (NamedValues row in rows) {
				foreach (string name in row.Names()) {
					if (!vm.RP(name, "rows@next") && !seen.Exists(n => vm.RP(n, name))) {
						seen.Add(name);
						columns.Add(new ColumnInfo(name, (int)DbType.String, 2000));
					}
				}
			}
			return columns.ToArray();
		}

		/// <summary>A statement of the connection.</summary>
		private sealed class Statement : IDataStatement
		{
			private readonly IDataConnection connection;
			private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
			private SQLQuery query;
			private QueryParameterCollection parameters;
			private int timeout;
			private bool passThrough;

			public Statement(IDataConnection connection, SQLQuery query) {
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

		/// <summary>The rows an operation wrote, read by the result's columns (by their internal name when they have one).</summary>
		internal sealed class Rows : IResultSet
		{
			private readonly ColumnInfo[] columns;
			private readonly List<NamedValues> rows;
			private readonly int affected;
			private int position = -1;

			public Rows(ColumnInfo[] columns, List<NamedValues> rows, int affected) {
				this.columns = columns;
				this.rows = rows;
				this.affected = affected;
			}

			public bool Previous() { return Absolute(position - 1); }
			public bool Next() { return Absolute(position + 1); }

			public bool Absolute(int row) {
				position = Math.Max(-1, Math.Min(row, rows.Count));
				return position >= 0 && position < rows.Count;
			}

			public void Close() { }
			public ColumnInfo[] GetMetadata() { return columns; }
			public int GetColumnCount() { return columns.Length; }
			public int GetRowsAffected() { return affected; }
			public void AddNextPageWatcher(INextPageWatcher watcher) { }

			public object GetValue(int colIndex) {
				ColumnInfo column = columns[colIndex];
				object value = rows[position].Value(vm.RT(column.GetExtraInfo("other:internalname"), column.GetColumnName()));
				return value is string ? RowFilter.Typed((string)value, column.GetDataType()) : value;
			}

			public object GetValue(int colIndex, int dataType) {
				return GetValue(colIndex);
			}
		}
	}
}
