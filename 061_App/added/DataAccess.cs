using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace App.Cryptography {
	/// <summary>
	/// The data-access chain of a connection: the metadata cache over the layer that runs the operations.
	/// </summary>
	internal static class TableDataAccess {
		internal static IDataAccess Create(global::DataConnection connection) {
			return new MetadataCacheAccess(connection, new TableOperations(connection));
		}
	}

	/// <summary>
	/// Keeps the tables and the columns of each table the layer below lists, for as long as the connection is open
	/// (each statement asks for them); every other call passes on.
	/// </summary>
	internal class MetadataCacheAccess : ProxyIDataAccess {
		private TableInfo[] tables;
		private readonly Dictionary<string, ColumnInfo[]> columns = new Dictionary<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);

		public MetadataCacheAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			if (tables == null) {
				tables = next.GetTables(catalog, schema, null, types);
			}
			List<TableInfo> found = new List<TableInfo>();
			foreach (TableInfo info in tables) {
				if (table == null || FeatureFlags.vw(info.GetTableName(), table)) {
					found.Add(info);
				}
			}
			return found.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ColumnInfo[] all;
			if (!columns.TryGetValue(table, out all)) {
				all = next.GetColumns(catalog, schema, table, null);
				columns[table] = all;
			}
			List<ColumnInfo> found = new List<ColumnInfo>();
			foreach (ColumnInfo info in all) {
				if (column == null || FeatureFlags.vw(info.GetColumnName(), column)) {
					found.Add(info);
				}
			}
			return found.ToArray();
		}

		public override void Disconnect() {
			tables = null;
			columns.Clear();
			next.Disconnect();
		}
	}

	/// <summary>
	/// The bottom layer of the chain: it runs the operations the provider registers, as the system scripts of
	/// ScriptRegistry name them: a statement's table goes through sys_data (GET azureadoSelect, POST azureadoInsert,
	/// MERGE azureadoUpdate, DELETE azureadoDelete), the tables through sys_tables (the Tables property, else
	/// azureadoListTables), the columns through sys_tablecolumns (azureadoListColumns), the test through sys_connect
	/// (azureadoTestConnection) and a procedure through its script (CreateTable, DropTable, CreateEntityWithTypes:
	/// azureadoExecuteOperation with the script's operation). A query's pages are read until none is left; the
	/// last row an operation gives is the connection's last result.
	/// </summary>
	internal class TableOperations : ProxyIDataAccess {
		internal static readonly Dictionary<string, Type> Operations = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase) {
			{ "azureadoSelect", typeof(QueryEntitiesCommand) },
			{ "azureadoInsert", typeof(EntityListCommand) },
			{ "azureadoUpdate", typeof(SchemaReadCommand) },
			{ "azureadoDelete", typeof(TableReadCommand) },
			{ "azureadoListTables", typeof(ListTablesCommand) },
			{ "azureadoListColumns", typeof(TableColumnDiscovery) },
			{ "azureadoTestConnection", typeof(TestConnectionCommand) },
			{ "azureadoExecuteOperation", typeof(TableOperationCommand) }
		};

		private readonly global::DataConnection connection;

		public TableOperations(global::DataConnection connection) : base(connection, null) {
			this.connection = connection;
		}

		/// <summary>
		/// Runs a registered operation with its inputs (the statement as "query") and gives the rows it pushes.
		/// </summary>
		internal List<ResponseParameters> Run(string operation, ResponseParameters input, SqlParser query) {
			Type type;
			if (operation == null || !Operations.TryGetValue(operation, out type)) {
				throw new MirorelException(operation, "The operation [" + operation + "] is not supported.");
			}
			LinkPageProvider pages = new LinkPageProvider();
			KeyValueMap<string, object> objects = new KeyValueMap<string, object>();
			objects.Put("connection", connection);
			objects.Put("query", query);
			objects.Put("statestore", connection.State);
			objects.Put("pageprovider", pages);
			List<ResponseParameters> rows = new List<ResponseParameters>();
			ResponseParameters current = input;
			while (true) {
				pages.Next = null;
				ICommand command = (ICommand)Activator.CreateInstance(type);
				command.Execute(new RequestContext(objects, current, rows.Add));
				if (FeatureFlags.lp(pages.Next)) {
					connection.LastResult = LastResult(rows);
					return rows;
				}
				current = new InputParameters();
				input.Nv(current, true);
				current.Set("rows@next", pages.Next);
			}
		}

		/// <summary>
		/// The values of the last row an operation gave (the connection's last result).
		/// </summary>
		private static System.Collections.Hashtable LastResult(List<ResponseParameters> rows) {
			System.Collections.Hashtable values = new System.Collections.Hashtable();
			if (rows.Count > 0) {
				foreach (string name in rows[rows.Count - 1].Qz("*")) {
					values[name] = rows[rows.Count - 1].QS(name);
				}
			}
			return values;
		}

		private static string Script(string name) {
			string script = ScriptRegistry.GetDefault().FindScript(name);
			if (script == null) {
				throw new MirorelException(name, "The script [" + name + "] is not known.");
			}
			return script;
		}

		public override CatalogInfo[] GetCatalogs() {
			return new[] { new CatalogInfo(connection.GetCatalogName(), null) };
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(connection.GetCatalogName(), connection.GetSchemaName(), null) };
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			string script = Script("sys_tables.rsd");
			string listed = connection.GetConnectionProperty(ScriptCalls.Check(script));
			List<ResponseParameters> rows = new List<ResponseParameters>();
			if (!FeatureFlags.lp(listed)) {
				foreach (string name in listed.vq(true, ",")) {
					BatchRequestItem row = new BatchRequestItem();
					row.Set("TableName", name);
					rows.Add(row);
				}
			} else {
				rows = Run(ScriptCalls.Op(script, null), new InputParameters(), null);
			}
			List<TableInfo> tables = new List<TableInfo>();
			foreach (ResponseParameters row in rows) {
				string name = row.QS("TableName");
				if (table == null || FeatureFlags.vw(name, table)) {
					tables.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), name, FeatureFlags.vJ(row.QS("TableType"), "TABLE"), null,
						row.QS("Description"), false, Extra(row, "other:")));
				}
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			InputParameters input = new InputParameters();
			input.Set("tablename", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ResponseParameters row in Run(ScriptCalls.Op(Script("sys_tablecolumns.rsd"), null), input, null)) {
				string name = row.QS("ColumnName");
				if (column == null || FeatureFlags.vw(name, column)) {
					columns.Add(new ColumnInfo(columns.Count, connection.GetCatalogName(), connection.GetSchemaName(), table, name, FeatureFlags.vd(row.QS("DataType"), 16), 0, 0, 0,
						false, false, false, FeatureFlags.vY(row.QS("IsNullable"), true), FeatureFlags.vY(row.QS("IsReadOnly"), false), FeatureFlags.vY(row.QS("IsKey"), false), false,
						row.QS("Description"), null, Extra(row, "other:")));
				}
			}
			return columns.ToArray();
		}

		/// <summary>
		/// The procedures: the scripts of the registry that are not hidden (.mirorel), by their titles.
		/// </summary>
		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			List<SpInfo> procedures = new List<SpInfo>();
			foreach (string name in ScriptRegistry.GetDefault().GetScriptNames()) {
				string script = Script(name);
				string title = ScriptCalls.Title(script);
				if (name.EndsWith(".MIROREL") && !script.Contains("other:ishidden=\"true\"") && (procedure == null || FeatureFlags.vw(title, procedure))) {
					procedures.Add(new SpInfo(connection.GetCatalogName(), connection.GetSchemaName(), title, "PROCEDURE", ScriptCalls.Description(script), null));
				}
			}
			return procedures.ToArray();
		}

		/// <summary>
		/// A procedure's parameters: the inputs of its script.
		/// </summary>
		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			List<SpParameterInfo> parameters = new List<SpParameterInfo>();
			foreach (string[] input in ScriptCalls.Inputs(Script(procedure + ".mirorel"))) {
				parameters.Add(new SpParameterInfo(parameters.Count + 1, procedure, connection.GetCatalogName(), connection.GetSchemaName(), procedure, input[0], 1, 16, 0, 0, 0,
					input[1] != "true", input[1] == "true", "VARCHAR", input[2], null));
			}
			return parameters.ToArray();
		}

		public override void TestConnection() {
			Run(ScriptCalls.Op(Script("sys_connect.rsd"), null), new InputParameters(), null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override void Reset() {
		}

		public override bool GetAutoCommit() {
			return true;
		}

		public override void SetIsolationLevel(int level) {
		}

		public override void BeginTransaction() {
			throw new MirorelException("Transaction", "The Table service runs no transactions.");
		}

		public override void CancelQuery(IDataStatement statement) {
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new ConnectionCommand(connection, query);
		}

		/// <summary>
		/// Runs a statement: SELECT, INSERT, UPDATE and DELETE through sys_data's operations, EXEC through its
		/// procedure's script (its inputs: the EXEC's named values and the command's parameters). A query's rows go
		/// through the engine's RowFilter for its select list, ORDER BY, OFFSET and LIMIT; a change gives the rows it changed.
		/// </summary>
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement sql = parser.GetStatement();
			SetParameters(sql, parameters);
			InputParameters input = new InputParameters();
			if (parser.GetStatementType() == StatementType.EXEC) {
				string script = Script(sql.GetTableName() + ".mirorel");
				foreach (SqlColumn column in sql.GetColumns()) {
					SqlValue value = column.GetValueExpr() == null ? null : column.GetValueExpr().Evaluate();
					input.Set(column.GetColumnName().TrimStart('@'), value == null || value.GetOriginalValue() == null ? null : EntityBody.Text(value.GetOriginalValue()));
				}
				if (parameters != null) {
					foreach (QueryParameter parameter in parameters) {
						if (parameter != null && parameter.GetOriginalValue() != null) {
							input.Set(parameter.GetName().TrimStart('@'), EntityBody.Text(parameter.GetOriginalValue()));
						}
					}
				}
				foreach (KeyValuePair<string, string> set in ScriptCalls.Sets(script)) {
					input.Set(set.Key.StartsWith("_input.") ? set.Key.Substring(7) : set.Key, set.Value);
				}
				return RowResultSet.Of(Run(ScriptCalls.Op(script, null), input, parser));
			}
			string method;
			switch (parser.GetStatementType()) {
				case StatementType.SELECT: method = "GET"; break;
				case StatementType.INSERT: method = "POST"; break;
				case StatementType.UPDATE: method = "MERGE"; break;
				case StatementType.DELETE: method = "DELETE"; break;
				default: throw new MirorelException("Statement", "Statements of type " + parser.GetStatementType() + " are not supported.");
			}
			input.Set("table", sql.GetTableName());
			// A change goes to the entity its keys give; the rest of its WHERE is checked on that entity, read first.
			SqlConditionNode where = method == "MERGE" || method == "DELETE" ? sql.GetCriteria() : null;
			if (SqlHelper.rB(where, "PartitionKey") != null && SqlHelper.rB(where, "RowKey") != null && !QueryOptionsBuilder.OnlyKeys(where)) {
				SqlParser read = SqlParser.Parse("SELECT * FROM " + sql.GetTable().GetFullName('[', ']'));
				read.GetSelect().SetCriteria(where);
				if (!ExecuteQuery(CreateStatement(new SQLQuery(read, (int)System.Data.CommandType.Text)), null, behavior).Next()) {
					return new RowResultSet(new ColumnInfo[0], new List<ResponseParameters>(), 0);
				}
			}
			List<ResponseParameters> rows;
			try {
				rows = Run(ScriptCalls.Op(Script("sys_data.rsd"), method), input, parser);
			} catch (MirorelException ex) {
				// The service has no entity at the address the keys give: the change names no row.
				if ((method == "MERGE" || method == "DELETE") && ex.Code == "ResourceNotFound") {
					return new RowResultSet(new ColumnInfo[0], new List<ResponseParameters>(), 0);
				}
				throw;
			}
			if (method != "GET") {
				int affected = 0;
				foreach (ResponseParameters row in rows) {
					affected += FeatureFlags.vd(row.QS("@affectedrows"), 0);
				}
				return new RowResultSet(new ColumnInfo[0], new List<ResponseParameters>(), affected);
			}
			// The service took the WHERE clause (as $filter or the entity's address) but for what $filter can't send (LIKE,
			// IS NULL, ...); the engine's row filter applies that and the rest.
			SqlQueryStatement rest = (SqlQueryStatement)parser.GetSelect().Clone();
			QueryOptionsBuilder options = new QueryOptionsBuilder();
			options.J(new ColumnSet(connection.GetColumns(null, null, sql.GetTableName())));
			rest.SetCriteria(options.Rest(rest.GetCriteria()));
			return RowFilter.Apply(new RowResultSet(options.B.ToArray(), rows, -1), rest);
		}

		/// <summary>
		/// Gives the statement's parameters (@name or name) their values.
		/// </summary>
		private static void SetParameters(SqlStatement sql, QueryParameterCollection parameters) {
			if (parameters == null) {
				return;
			}
			foreach (SqlValueExpression parameter in sql.GetParameterList()) {
				QueryParameter value = parameters.Get(parameter.GetParameterName().TrimStart('@', ':'));
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
		}

		/// <summary>
		/// The values of a row whose names start with prefix, as extra information (name, value, ...).
		/// </summary>
		private static IList<string> Extra(ResponseParameters row, string prefix) {
			List<string> extra = new List<string>();
			foreach (string name in row.Qz(prefix + "*")) {
				extra.Add(name);
				extra.Add(row.QS(name));
			}
			return extra;
		}
	}

	/// <summary>
	/// The rows an operation pushed, read by column (text read as the column's data type); GetRowsAffected is -1 for a
	/// query.
	/// </summary>
	internal class RowResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<ResponseParameters> rows;
		private readonly int affected;
		private int at = -1;

		public RowResultSet(ColumnInfo[] columns, List<ResponseParameters> rows, int affected) {
			this.columns = columns;
			this.rows = rows;
			this.affected = affected;
		}

		/// <summary>
		/// The rows of a procedure, with a text column for each value they give.
		/// </summary>
		internal static RowResultSet Of(List<ResponseParameters> rows) {
			List<string> names = new List<string>();
			foreach (ResponseParameters row in rows) {
				foreach (string name in row.Qz("*")) {
					if (!names.Contains(name)) {
						names.Add(name);
					}
				}
			}
			ColumnInfo[] columns = new ColumnInfo[names.Count];
			for (int n = 0; n < columns.Length; n++) {
				columns[n] = new ColumnInfo(names[n], 16, 0);
			}
			return new RowResultSet(columns, rows, -1);
		}

		public bool Previous() { return Absolute(at - 1); }
		public bool Next() { return Absolute(at + 1); }

		public bool Absolute(int row) {
			at = Math.Max(-1, Math.Min(row, rows.Count));
			return at >= 0 && at < rows.Count;
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }

		public object GetValue(int colIndex) {
			return SqlHelper.ToValue(rows[at].QS(columns[colIndex].GetColumnName()), columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) { return GetValue(colIndex); }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }

		public void AddNextPageWatcher(INextPageWatcher watcher) {
			throw new NotSupportedException("The rows of a query are read in full.");
		}
	}

	/// <summary>
	/// Reads what a system script calls: the operation of a method's section (Op), the values it sets (Sets), the
	/// connection property it checks first (Check), its title, description and inputs.
	/// </summary>
	internal static class ScriptCalls {
		internal static string Op(string script, string method) {
			if (method != null) {
				int start = script.IndexOf("method=\"" + method + "\"", StringComparison.OrdinalIgnoreCase);
				if (start < 0) {
					throw new MirorelException(method, "The script has no " + method + " section.");
				}
				script = script.Substring(start);
			}
			Match op = Regex.Match(script, "op=\"([^\"]+)\"");
			return op.Success ? op.Groups[1].Value : null;
		}

		internal static List<KeyValuePair<string, string>> Sets(string script) {
			List<KeyValuePair<string, string>> sets = new List<KeyValuePair<string, string>>();
			foreach (Match set in Regex.Matches(script, "<mirorel:set attr=\"([^\"]+)\" value=\"([^\"]*)\"")) {
				sets.Add(new KeyValuePair<string, string>(set.Groups[1].Value, set.Groups[2].Value));
			}
			return sets;
		}

		internal static string Check(string script) {
			Match check = Regex.Match(script, "<mirorel:check attr=\"_connection\\.([^\"]+)\"");
			return check.Success ? check.Groups[1].Value : null;
		}

		internal static string Title(string script) {
			return Regex.Match(script, "title=\"([^\"]+)\"").Groups[1].Value;
		}

		internal static string Description(string script) {
			return Regex.Match(script, "<mirorel:info[^>]*(?:description|desc)=\"([^\"]*)\"").Groups[1].Value;
		}

		/// <summary>
		/// The inputs of a script: name, "true" when required, description.
		/// </summary>
		internal static List<string[]> Inputs(string script) {
			List<string[]> inputs = new List<string[]>();
			foreach (Match input in Regex.Matches(script, "<input\\s+name=\"([^\"]+)\"([^>]*)>")) {
				string attributes = input.Groups[2].Value;
				bool required = Regex.IsMatch(attributes, "required\\s*=\\s*['\"]true['\"]", RegexOptions.IgnoreCase);
				inputs.Add(new[] { input.Groups[1].Value.TrimEnd('#'), required ? "true" : "false", Regex.Match(attributes, "desc=\"([^\"]*)\"").Groups[1].Value });
			}
			return inputs;
		}
	}
}
