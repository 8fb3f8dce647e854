using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace fx220L
{
	/// <summary>
	/// The data connection the operations see (N): the connection properties (names ignore case), the values it keeps
	/// between queries (State, FileState), its own tables (mh) and the data-access chain (Access) that lists schemas,
	/// tables and columns. Its catalog is "EvdeFen"; its schema, the first the service lists.
	/// </summary>
	internal abstract class DataConnectionBase : IDataConnection
	{
		protected KeyValueMap<string, string> properties = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		internal readonly ConnectionValues State = new ConnectionValues();
		internal readonly ConnectionValues FileState = new ConnectionValues();
		private readonly hG tables = new hG();
		protected IDataAccess access;
		private string schema;

		internal IDataAccess Access {
			get {
				if (access == null) {
					throw new ProviderException("500", "The connection is not open.");
				}
				return access;
			}
		}

		/// <summary>The connection properties as an operation's input.</summary>
		internal ValueRow Settings() {
			ValueRow settings = new ValueRow();
			foreach (KeyValuePair<string, string> property in properties) {
				settings.TG(property.Key, property.Value);
			}
			return settings;
		}

		public bool IY(string name, bool defaultValue) {
			return bh.GU(GetConnectionProperty(name), defaultValue);
		}

		public int Ik(string name, int defaultValue) {
			return bh.H(GetConnectionProperty(name), defaultValue);
		}

		/// <summary>The check of a stored procedure's constraint: the connection sets none on its procedures.</summary>
		public void F(string constraintType, string operationName) {
		}

		public hG mh() {
			return tables;
		}

		public string GetCatalogName() {
			return "EvdeFen";
		}

		public string GetSchemaName() {
			if (schema == null) {
				SchemaInfo[] schemas = GetSchemas(null);
				schema = schemas.Length > 0 ? schemas[0].GetSchemaName() : "";
			}
			return schema;
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			return properties.Get(name);
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(name, value);
		}

		public CatalogInfo[] GetCatalogs() {
			return Access.GetCatalogs();
		}

		public SchemaInfo[] GetSchemas(string catalog) {
			return Access.GetSchemas(catalog);
		}

		public TableInfo[] GetTables(string catalog, string schema, string table) {
			return Access.GetTables(catalog, schema, table, null);
		}

		public TableInfo[] GetViews(string catalog, string schema, string view) {
			return new TableInfo[0];
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return Access.GetColumns(catalog, schema, table, null);
		}

		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return Access.GetProcedures(catalog, schema, procedure);
		}

		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return Access.GetProcedureParameters(catalog, schema, procedure);
		}

		public abstract object GetDbOption(DbOptions option);

		public abstract void RegisterFunction(IFunction function);

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>
	/// The bottom layer of the data-access chain: runs the part's operations page by page (each page a new run with
	/// the page token as rows@next) and gives their rows back. Schemas are the drives (DriveItemListOperation), tables
	/// the sheets of the workbooks (SheetTableListOperation), columns a sheet's (SheetColumnListOperation); SELECT, INSERT and DELETE run
	/// SelectRowsOperation, InsertRowsOperation and DeleteRowsOperation (a DELETE only after SelectRowsOperation finds a row its WHERE names), a stored procedure ExecProcedureOperation. An INSERT into a
	/// "#TEMP" table keeps its rows in the connection's own tables, for an INSERT or DELETE from that table.
	/// </summary>
	internal sealed class SheetDataAccess : ProxyIDataAccess
	{
		private readonly DataConnectionBase connection;

		public SheetDataAccess(DataConnectionBase connection) : base(connection, null) {
			this.connection = connection;
		}

		internal List<ValueRow> Run(Func<IOperation> operation, SqlParser query, ValueRow extra, out int affected) {
			ValueRow input = connection.Settings();
			if (extra != null) {
				bh.io(extra, input, true);
			}
			List<ValueRow> rows = new List<ValueRow>();
			affected = -1;
			string next = "";
			while (true) {
				input.TG("rows@next", next);
				QueryPageProvider pages = new QueryPageProvider();
				OperationContext context = new OperationContext(connection, query, input, pages);
				operation().aI(context);
				rows.AddRange(context.Output);
				if (context.RowsAffected >= 0) {
					affected = Math.Max(affected, 0) + context.RowsAffected;
				}
				if (bh.GX(pages.Next) || pages.Next == next) {
					return rows;
				}
				next = pages.Next;
			}
		}

		private List<ValueRow> Run(Func<IOperation> operation, ValueRow extra) {
			int affected;
			return Run(operation, null, extra, out affected);
		}

		public override IDataAccess GetNext() {
			return null;
		}

		public override bool GetAutoCommit() {
			return true;
		}

		public override CatalogInfo[] GetCatalogs() {
			return new CatalogInfo[] { new CatalogInfo(connection.GetCatalogName(), null) };
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			List<SchemaInfo> schemas = new List<SchemaInfo>();
			foreach (ValueRow row in Run(() => new DriveItemListOperation(), null)) {
				schemas.Add(new SchemaInfo(row.GV("BaseCatalogName"), row.GV("BaseSchemaName"), Extra(row, "BaseCatalogName", "BaseSchemaName")));
			}
			return schemas.ToArray();
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			ValueRow input = new ValueRow();
			input.TG("schemaname", bh.GO(schema, connection.GetSchemaName()));
			input.TG("TableType", types == null ? null : string.Join(",", types));
			List<TableInfo> tables = new List<TableInfo>();
			foreach (ValueRow row in Run(() => new SheetTableListOperation(), input)) {
				if (bh.GX(table) || bh.GF(table, row.GV("TableName"))) {
					tables.Add(new TableInfo(row.GV("BaseCatalogName"), row.GV("BaseSchemaName"), row.GV("TableName"), row.GV("TableType"), null, null, false,
						Extra(row, "BaseCatalogName", "BaseSchemaName", "TableName", "TableType")));
				}
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ValueRow input = new ValueRow();
			input.TG("TableName", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ValueRow row in Run(() => new SheetColumnListOperation(), input)) {
				if (bh.GX(column) || bh.GF(column, row.GV("ColumnName"))) {
					columns.Add(new ColumnInfo(columns.Count, catalog, row.GV("BaseSchemaName"), row.GV("TableName"), row.GV("ColumnName"), TypeCode(row.GV("DataTypeName")),
						2000, 0, 0, false, false, false, true, bh.GU(row.GV("IsReadOnly"), false), bh.GU(row.GV("IsKey"), false), false, row.GV("Description"), null,
						Extra(row, "ColumnName", "TableName", "BaseSchemaName", "IsKey", "IsReadOnly", "Description")));
				}
			}
			return columns.ToArray();
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return new SpInfo[0];
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return new SpParameterInfo[0];
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new Statement(connection, query);
		}

		public override void TestConnection() {
			GetSchemas(null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override void Reset() {
		}

		public override void SetAutoCommit(bool commitOption) {
		}

		public override void SetIsolationLevel(int level) {
		}

		public override void CancelQuery(IDataStatement statement) {
		}

		/// <summary>Runs the statement (its @parameters given their values) through the operation of its kind.</summary>
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			ValueRow input = new ValueRow();
			if (commandParameters != null) {
				foreach (QueryParameter parameter in commandParameters) {
					input.TG(parameter.GetName().TrimStart('@'), parameter.GetValueAsString(null));
					foreach (SqlValueExpression value in query.GetStatement().GetParameterList()) {
						if (bh.GF(value.GetParameterName(), parameter.GetName())) {
							value.SetParameterValue(parameter.GetOriginalValue());
						}
					}
				}
			}
			int affected;
			List<ValueRow> rows;
			switch (query.GetStatementType()) {
				case StatementType.SELECT:
					rows = Run(() => new SelectRowsOperation(), query, input, out affected);
					return Select(query, rows);
				case StatementType.INSERT:
					if (query.GetStatement().GetTableName().EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase)) {
						return Keep(query);
					}
					rows = Run(() => new InsertRowsOperation(), query, input, out affected);
					return new Rows(new ColumnInfo[] { new ColumnInfo("Id", 11, 7) }, rows, affected < 0 ? rows.Count : affected);
				case StatementType.DELETE:
					if (query.GetDelete() != null && query.GetDelete().GetSelect() == null && query.GetStatement().GetCriteria() != null
						&& !Meets(query, Run(() => new SelectRowsOperation(), query, input, out affected))) {
						return new Rows(new ColumnInfo[0], new List<ValueRow>(), 0);
					}
					rows = Run(() => new DeleteRowsOperation(), query, input, out affected);
					return new Rows(new ColumnInfo[0], new List<ValueRow>(), affected);
				case StatementType.SP:
				case StatementType.EXEC:
				case StatementType.CALL:
					input.TG("operationName", query.GetCallable() != null ? query.GetCallable().GetSPName() : query.GetStatement().GetTableName());
					rows = Run(() => new ExecProcedureOperation(), query, input, out affected);
					return new Rows(Names(rows), rows, affected);
				default:
					throw new ProviderException("500", "The statement '" + query.GetOriginal() + "' is not supported.");
			}
		}

		/// <summary>The rows of an INSERT into a "#TEMP" table, kept in the connection's own tables.</summary>
		private IResultSet Keep(SqlParser query) {
			ValueRow row = new ValueRow();
			foreach (SqlColumn column in query.GetInsert().GetColumns()) {
				row.TG(column.GetColumnName(), column.EvaluateValue().GetValueAsString(null));
			}
			connection.mh().r(query.GetStatement().GetTableName(), row);
			return new Rows(new ColumnInfo[0], new List<ValueRow>(), 1);
		}

		/// <summary>A SELECT's rows, typed by the table's columns, through the engine's row filter (WHERE, ORDER BY, OFFSET/LIMIT, the select list, COUNT).</summary>
		private IResultSet Select(SqlParser query, List<ValueRow> rows) {
			SqlStatement select = query.GetStatement();
			ColumnInfo[] table = connection.GetColumns(null, null, select.GetTableName());
			return RowFilter.Apply(table, rows.ConvertAll(r => Array.ConvertAll(table, c => RowFilter.Typed(r.GV(c.GetColumnName()), c.GetDataType()))), (SqlQueryStatement)select, -1);
		}

		/// <summary>
		/// Whether a row of the table (read first, typed by its columns) meets the whole WHERE of a DELETE: one whose Id
		/// names the header, an empty row or a row past the last changes nothing and sends no request.
		/// </summary>
		private bool Meets(SqlParser query, List<ValueRow> rows) {
			ColumnInfo[] table = connection.GetColumns(null, null, query.GetStatement().GetTableName());
			return rows.Exists(r => RowFilter.Matches(query.GetStatement().GetCriteria(), name => {
				ColumnInfo column = Array.Find(table, c => bh.GF(c.GetColumnName(), name));
				if (column == null) {
					throw new ProviderException("500", "The column [" + name + "] does not exist.");
				}
				return RowFilter.Typed(r.GV(column.GetColumnName()), column.GetDataType());
			}));
		}

		/// <summary>The type code (System.Data.DbType number) of a column's type name.</summary>
		private static int TypeCode(string name) {
			switch ((name ?? "").ToLowerInvariant()) {
				case "int": return 11;
				case "decimal": return 7;
				case "double": return 8;
				case "boolean": return 3;
				case "date": return 5;
				case "datetime": return 6;
				case "time": return 17;
				default: return 16;
			}
		}

		/// <summary>A row's other values as an extra-info list (name, value, ...).</summary>
		private static IList<string> Extra(ValueRow row, params string[] leave) {
			List<string> extra = new List<string>();
			foreach (string name in row.Names()) {
				if (Array.FindIndex(leave, n => bh.GF(n, name)) < 0) {
					extra.Add(name);
					extra.Add(row.GV(name));
				}
			}
			return extra;
		}

		private static ColumnInfo[] Names(List<ValueRow> rows) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ValueRow row in rows) {
				foreach (string name in row.Names()) {
					if (!columns.Exists(c => bh.GF(c.GetColumnName(), name))) {
						columns.Add(new ColumnInfo(name, 16, 2000));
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

		/// <summary>The rows an operation wrote, read by the result's column names, typed by its columns.</summary>
		internal sealed class Rows : IResultSet
		{
			private readonly ColumnInfo[] columns;
			private readonly List<ValueRow> rows;
			private readonly int affected;
			private int position = -1;

			public Rows(ColumnInfo[] columns, List<ValueRow> rows, int affected) {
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
				return RowFilter.Typed(rows[position].GV(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType());
			}

			public object GetValue(int colIndex, int dataType) {
				return GetValue(colIndex);
			}
		}
	}
}
