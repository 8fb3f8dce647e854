using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bz220n
{
	/// <summary>
	/// The bottom layer of the provider's data access (MagentoProviderSetup.V): it runs the operations MagentoProviderSetup registers
	/// (MELMETRO.MAGENTO2ADOOPS.*) on the connection: LISTTABLES and LISTCOLUMNS for the catalog (kept once listed),
	/// TESTCONNECTION, and SELECT, INSERT, UPDATE, DELETE and EXECUTEOPERATION (a stored procedure) for statements,
	/// the rows of a SELECT page by page (rows@next; a count's first page gives the total); an INSERT into a
	/// temporary table (name#TEMP) keeps its rows on the connection.
	/// </summary>
	internal class OperationDataAccess : ProxyIDataAccess
	{
		private const string Prefix = "MELMETRO.MAGENTO2ADOOPS.";
		private readonly MagentoConnection connection;
		private List<TableInfo> tables;
		private readonly Dictionary<string, List<EvdeFen.Sql.ColumnInfo>> columns = new Dictionary<string, List<EvdeFen.Sql.ColumnInfo>>(StringComparer.OrdinalIgnoreCase);

		public OperationDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (MagentoConnection)connection;
		}

		/// <summary>Runs the registered operation on input (with the statement as "query") and returns the rows it writes.</summary>
		internal List<NamedValues> Run(string operation, NamedValues input, SqlParser query) {
			Type type = MagentoProviderSetup.q.u(Prefix + operation);
			if (type == null) {
				throw new mo("500", "The operation [" + operation + "] is not supported.");
			}
			Dictionary<string, object> objects = new Dictionary<string, object> { { "connection", connection }, { "query", query } };
			List<NamedValues> rows = new List<NamedValues>();
			((IOperation)Activator.CreateInstance(type, true)).lz(new OperationContext(input, objects, rows.Add));
			return rows;
		}

		public override IDataAccess GetNext() {
			return null;
		}

		public override CatalogInfo[] GetCatalogs() {
			return connection.GetCatalogs();
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return connection.GetSchemas(catalog);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			if (tables == null) {
				List<TableInfo> listed = new List<TableInfo>();
				foreach (NamedValues row in Run("LISTTABLES", new NamedValues(), null)) {
					listed.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), row.Mk("TableName"), row.Mk("TableType"), null,
						row.Mk("Description"), false, Extra(row)));
				}
				tables = listed;
			}
			return tables.FindAll(t => (table == null || pq.Np(t.GetTableName(), table))
				&& (types == null || Array.Exists(types, type => pq.Np(type, t.GetTableType())))).ToArray();
		}

		public override EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			if (!columns.ContainsKey(table)) {
				NamedValues input = new NamedValues();
				input.Ag("tablename", table);
				foreach (NamedValues row in Run("LISTCOLUMNS", input, null)) {
					string owner = row.Mk("TableName");
					if (!columns.ContainsKey(owner)) {
						columns[owner] = new List<EvdeFen.Sql.ColumnInfo>();
					}
					columns[owner].Add(new EvdeFen.Sql.ColumnInfo(columns[owner].Count, connection.GetCatalogName(), connection.GetSchemaName(), owner, row.Mk("ColumnName"),
						DbTypeNames.B(row.Mk("DataTypeName")), 2000, 0, 0, false, false, false, true, false, pq.NA(row.Mk("IsKey"), false), false,
						row.Mk("Description"), null, Extra(row)));
				}
				if (!columns.ContainsKey(table)) {
					columns[table] = new List<EvdeFen.Sql.ColumnInfo>();
				}
			}
			return columns[table].FindAll(c => column == null || pq.Np(c.GetColumnName(), column)).ToArray();
		}

		/// <summary>Every attribute of a listing's row, as the extra information of its table or column.</summary>
		private static IList<string> Extra(NamedValues row) {
			List<string> extra = new List<string>();
			foreach (string name in row.Names()) {
				extra.Add(name);
				extra.Add(row.Ab(name, 0));
			}
			return extra;
		}

		public override void TestConnection() {
			Run("TESTCONNECTION", new NamedValues(), null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new Statement(connection, query);
		}

		/// <summary>Runs the statement through the operation its type names and gives its rows (or the rows it changed).</summary>
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			SqlStatement sql = query.GetStatement();
			QueryParameterCollection parameters = commandParameters ?? statement.GetQueryParameters();
			foreach (SqlValueExpression parameter in sql.GetParameterList()) {
				QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
			NamedValues input = new NamedValues();
			input.Ag("tablename", sql.GetTableName());
			string operation;
			if (query.IsStoredProcedure()) {
				operation = "EXECUTEOPERATION";
				input.Ag("operationName", sql.GetTableName());
				foreach (SqlColumn argument in sql.GetColumns()) {
					input.Ag(argument.GetColumnName().TrimStart('@'), eN.K((SqlValueExpression)argument.GetValueExpr(), new SZ()).j);
				}
			} else if (query.GetStatementType() == StatementType.INSERT && sql.GetTableName().EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase)) {
				return Keep(query.GetInsert());
			} else {
				switch (query.GetStatementType()) {
					case StatementType.SELECT:
					case StatementType.INSERT:
					case StatementType.UPDATE:
					case StatementType.DELETE:
						operation = query.GetStatementType().ToString();
						break;
					default:
						throw new mo("500", query.GetStatementType() + " statements are not supported.");
				}
			}
			List<NamedValues> rows = Run(operation, input, query);
			if (query.GetStatementType() == StatementType.SELECT) {
				bool count = false;
				foreach (SqlColumn column in sql.GetColumns()) {
					count |= column is SqlFormulaColumn && pq.Np(column.GetColumnName(), "COUNT");
				}
				// The service's total comes as the one row "count" (RequestBuilder.c()); otherwise the rows are counted.
				count &= rows.Count > 0 && rows[0].Ab("count", 0) != null && Array.TrueForAll(rows[0].Names(), n => n.StartsWith("__") || pq.Np(n, "count") || pq.Np(n, "rows@next"));
				for (string next = rows.Count == 0 ? null : rows[rows.Count - 1].Ab("rows@next", 0); next != null && !count; next = rows.Count == 0 ? null : rows[rows.Count - 1].Ab("rows@next", 0)) {
					rows[rows.Count - 1].My("rows@next");
					NamedValues page = input.Mw();
					page.Ag("rows@next", next);
					rows.AddRange(Run(operation, page, query));
				}
				return Selected(sql, rows, count);
			}
			int affected = -1;
			List<string> names = new List<string>();
			foreach (NamedValues row in rows) {
				affected = Math.Max(affected, pq.Ng(row.Ab("@affectedrows", 0), -1));
				foreach (string name in row.Names()) {
					if (name != "@affectedrows" && !names.Exists(n => pq.Np(n, name))) {
						names.Add(name);
					}
				}
			}
			List<EvdeFen.Sql.ColumnInfo> returned = names.ConvertAll(n => new EvdeFen.Sql.ColumnInfo(n, (int)System.Data.DbType.String, 2000));
			return new Rows(returned.ToArray(), names.ToArray(), rows, affected < 0 ? rows.Count : affected);
		}

		/// <summary>
		/// The rows of a SELECT, of the table's columns in their types, through the engine's row filter (the WHERE, ORDER BY,
		/// OFFSET/LIMIT, columns and COUNT the service may not have taken); the service's total for a count it answered.
		/// </summary>
		private IResultSet Selected(SqlStatement sql, List<NamedValues> rows, bool count) {
			EvdeFen.Sql.ColumnInfo[] all = GetColumns(null, null, sql.GetTableName(), null);
			if (!count) {
				return RowFilter.Apply(all, rows.ConvertAll(row => Array.ConvertAll(all, c => RowFilter.Typed(row.Ab(c.GetColumnName(), 0), c.GetDataType()))), (SqlQueryStatement)sql, -1);
			}
			List<EvdeFen.Sql.ColumnInfo> selected = new List<EvdeFen.Sql.ColumnInfo>();
			List<string> keys = new List<string>();
			foreach (SqlColumn column in sql.GetColumns()) {
				if (column is SqlWildcardColumn) {
					selected.AddRange(all);
					keys.AddRange(Array.ConvertAll(all, c => c.GetColumnName()));
				} else if (column is SqlFormulaColumn && pq.Np(column.GetColumnName(), "COUNT")) {
					selected.Add(new EvdeFen.Sql.ColumnInfo(column.HasAlias() ? column.GetAlias() : column.GetColumnName(), (int)System.Data.DbType.Int32, 10));
					keys.Add("count");
				} else {
					EvdeFen.Sql.ColumnInfo found = Array.Find(all, c => pq.Np(c.GetColumnName(), column.GetColumnName()));
					string name = column.HasAlias() ? column.GetAlias() : column.GetColumnName();
					selected.Add(found ?? new EvdeFen.Sql.ColumnInfo(name, (int)System.Data.DbType.String, 2000));
					keys.Add(column.GetColumnName());
				}
			}
			return new Rows(selected.ToArray(), keys.ToArray(), rows, -1);
		}

		/// <summary>Keeps the rows of an INSERT into a temporary table on the connection.</summary>
		private IResultSet Keep(SqlInsertStatement insert) {
			List<NamedValues> kept;
			if (!connection.lU().Tables.TryGetValue(insert.GetTableName(), out kept)) {
				kept = new List<NamedValues>();
				connection.lU().Tables[insert.GetTableName()] = kept;
			}
			foreach (SqlExpression[] values in insert.GetValues()) {
				NamedValues row = new NamedValues();
				for (int i = 0; i < values.Length; i++) {
					SqlValue value = values[i].Evaluate();
					row.Ag(insert.GetColumns().Get(i).GetColumnName(), value == null ? null : value.GetValueAsString(null));
				}
				kept.Add(row);
			}
			return new Rows(new EvdeFen.Sql.ColumnInfo[0], new string[0], new List<NamedValues>(), insert.GetValues().Size());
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

		/// <summary>The rows an operation wrote, each column read by its name in the rows (keys); GetRowsAffected is -1 for a query.</summary>
		internal sealed class Rows : IResultSet
		{
			private readonly EvdeFen.Sql.ColumnInfo[] columns;
			private readonly string[] keys;
			private readonly List<NamedValues> rows;
			private readonly int affected;
			private int position = -1;

			public Rows(EvdeFen.Sql.ColumnInfo[] columns, string[] keys, List<NamedValues> rows, int affected) {
				this.columns = columns;
				this.keys = keys;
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
			public EvdeFen.Sql.ColumnInfo[] GetMetadata() { return columns; }
			public object GetValue(int colIndex) { return RowFilter.Typed(rows[position].Ab(keys[colIndex], 0), columns[colIndex].GetDataType()); }
			public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
			public int GetColumnCount() { return columns.Length; }
			public int GetRowsAffected() { return affected; }

			public void AddNextPageWatcher(INextPageWatcher watcher) {
				throw new NotSupportedException("The rows of a Magento query are read before they are given.");
			}
		}
	}

	/// <summary>
	/// The layer of the provider's query evaluation (DbOptions.QueryEvaluation, QueryEvaluator); it passes every call on: what of a
	/// WHERE or ORDER BY the service can't take is applied to the rows by the bottom layer (OperationDataAccess, RowFilter).
	/// </summary>
	internal class QueryEvaluationDataAccess : ProxyIDataAccess
	{
		public QueryEvaluationDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The metadata layer over the bottom one (MagentoProviderSetup.V); it passes every call on.</summary>
	internal class MetadataDataAccess : ProxyIDataAccess
	{
		public MetadataDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The retrieval layer (MagentoProviderSetup.V); it passes every call on.</summary>
	internal class RetrievalDataAccess : ProxyIDataAccess
	{
		public RetrievalDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The top layer (MagentoProviderSetup.V); it passes every call on.</summary>
	internal class Up : ProxyIDataAccess
	{
		public Up(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}
}
