namespace ixmerio {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.IO;

	using EvdeFen.Sql;

	/// <summary>
	/// The provider's data connection: its properties (names in lower case), its table and procedure definition
	/// scripts (a schema definition given to it, then the Location folder, then the embedded ones), and the
	/// data-access chain statements run through (the parameter layer, the key-split layer with QuerySplitter, the script
	/// layer at the bottom).
	/// </summary>
	internal abstract class ProviderDataConnection : CData.Core.DatabaseConnection, IDataConnection {
		internal const string Catalog = "CData";
		internal const string Schema = "AuthorizeNet";
		protected KeyValueMap<string, object> properties = new KeyValueMap<string, object>();
		protected ITableDefinitionSource schemaDefinition;
		private IDataAccess access;
		private readonly EmbeddedScripts embedded = EmbeddedScripts.CreateDefault();

		/// <summary>The most rows a result gives in the trial (-1: no limit).</summary>
		internal int TrialRowsLimit = -1;

		/// <summary>The values of the last row the last statement gave.</summary>
		internal Hashtable LastResult = new Hashtable();

		protected ProviderDataConnection(CData.Core.IDatabaseDriver driver) : base(driver) {
		}

		/// <summary>The folder of the definition scripts (Location, environment variables expanded).</summary>
		public string IW() {
			string location = GetConnectionProperty("location");
			return ValueHelpers.rW(location) ? null : Environment.ExpandEnvironmentVariables(location);
		}

		/// <summary>The connection properties of a profile (null: the provider's own catalog, ConnectorPropertyCatalog).</summary>
		public static CatalogProperty[] L(string profile) {
			tP found = profile == null ? null : ProductInfo.GetProfile(profile);
			string[] records = (found == null ? new ConnectorPropertyCatalog() : found.Catalog).HQ();
			List<CatalogProperty> result = new List<CatalogProperty>();
			for (int i = 0; i + 18 < records.Length; i += 19) {
				result.Add(new CatalogProperty(records[i]));
			}
			return result.ToArray();
		}

		internal IDataAccess Access {
			get {
				if (access == null) {
					access = new ParameterLayer(this, new SplitLayer(this, new QuerySplitter(), new ScriptLayer(this)));
				}
				return access;
			}
		}

		internal void Drop() {
			access = null;
		}

		public override bool IsEntity() {
			return true;
		}

		public override IDataAccess GetDataAccess() {
			return Access;
		}

		public override CData.Core.EntitySettings Settings {
			get { return new CData.Core.EntitySettings(ValueHelpers.ak(GetConnectionProperty("convertdatetimetogmt"), false)); }
		}

		/// <summary>A definition script by file name ("TransactionList.rsd"), or null when there is none.</summary>
		internal ScriptDefinition Definition(string name) {
			string text = schemaDefinition == null ? null : schemaDefinition.OX(name);
			string folder = IW();
			if (text == null && folder != null && File.Exists(Path.Combine(folder, name))) {
				text = File.ReadAllText(Path.Combine(folder, name));
			}
			if (text == null) {
				text = embedded.GetScript(name);
			}
			return text == null ? null : ScriptDefinition.Parse(name, text);
		}

		/// <summary>The file names of the definition scripts.</summary>
		internal List<string> ScriptNames() {
			List<string> names = new List<string>();
			if (schemaDefinition != null) {
				names.AddRange(schemaDefinition.Yf());
			}
			string folder = IW();
			if (folder != null && Directory.Exists(folder)) {
				foreach (string file in Directory.GetFiles(folder)) {
					names.Add(Path.GetFileName(file));
				}
			}
			names.AddRange(embedded.GetScriptNames());
			List<string> distinct = new List<string>();
			foreach (string name in names) {
				if (!distinct.Exists(n => ValueHelpers.ai(n, name))) {
					distinct.Add(name);
				}
			}
			return distinct;
		}

		public string GetCatalogName() {
			return Catalog;
		}

		public string GetSchemaName() {
			return Schema;
		}

		public ItemList<string> ListConnectionPropertyNames() {
			return new ItemList<string>(properties.Keys);
		}

		public string GetConnectionProperty(string name) {
			object value = name == null ? null : properties.Get(name.ToLowerInvariant());
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public void SetConnectionProperty(string name, string value) {
			properties.Put(name.ToLowerInvariant(), value);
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

		public object GetDbOption(DbOptions option) {
			return YmJ.O.GetConfigAsObject(option);
		}

		public void RegisterFunction(IFunction function) {
			ProviderEngine.FunctionRegistry.Register(function);
		}

		public IFunctionResolver GetFunctionResolver(SqlStatement statement) {
			return null;
		}

		public ILogger GetLogger() {
			return null;
		}
	}

	/// <summary>
	/// A connection property of a catalog (b: its name).
	/// </summary>
	internal sealed class CatalogProperty {
		public readonly string b;

		public CatalogProperty(string name) {
			b = name;
		}
	}

	/// <summary>
	/// Where a data connection reads table definitions given to it: their names (Yf) and texts (OX).
	/// </summary>
	internal interface ITableDefinitionSource {
		nBB<string> Yf();

		string OX(string name);
	}

	/// <summary>
	/// Splits a query into queries that the source can answer one by one (null: it stays as it is).
	/// </summary>
	internal interface IQuerySplitter {
		SQLQuery[] ka(ProviderDataConnection context, SQLQuery query);
	}

	/// <summary>
	/// The statement a data-access layer runs: its query, parameters, timeout and context variables.
	/// </summary>
	internal sealed class QueryStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public QueryStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return null; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int timeout) { this.timeout = timeout; }
		public void SetQueryPassThrough(bool passThrough) { this.passThrough = passThrough; }
		public bool GetQueryPassThrough() { return passThrough; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery query) { this.query = query; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters ?? new QueryParameterCollection(); }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	/// <summary>
	/// The top layer: puts the command's parameter values into the statement's parameters (by name, @ : ? left
	/// aside; a bare ? by position) before the statement runs.
	/// </summary>
	internal sealed class ParameterLayer : ProxyIDataAccess {
		public ParameterLayer(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlStatement parsed = statement.GetQuery().GetQuery().GetStatement();
			if (parsed != null && commandParameters != null) {
				int position = 0;
				foreach (SqlValueExpression parameter in parsed.GetParameterList()) {
					string name = parameter.GetParameterName().TrimStart('@', ':', '?');
					QueryParameter value = null;
					if (name.Length == 0) {
						value = position < commandParameters.Size() ? commandParameters.Get(position) : null;
						position++;
					} else {
						foreach (QueryParameter given in commandParameters) {
							if (given != null && ValueHelpers.ai(given.GetName().TrimStart('@', ':', '?'), name)) {
								value = given;
								break;
							}
						}
					}
					if (value != null) {
						object given = value.GetOriginalValue();
						parameter.SetParameterValue(given is CData.Core.SafeDateTime ? given.ToString() : given);
					}
				}
			}
			return next.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The layer that asks the connection's splitter (QuerySplitter) for queries the source answers one by one (one per
	/// key value), runs each through the next layer, and gives their rows as one result of the original query.
	/// </summary>
	internal sealed class SplitLayer : ProxyIDataAccess {
		private readonly ProviderDataConnection connection;
		private readonly IQuerySplitter splitter;

		public SplitLayer(ProviderDataConnection connection, IQuerySplitter splitter, IDataAccess next) : base(connection, next) {
			this.connection = connection;
			this.splitter = splitter;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SQLQuery[] parts = splitter.ka(connection, statement.GetQuery());
			if (parts == null) {
				return next.ExecuteQuery(statement, commandParameters, behavior);
			}
			List<ScriptItem> items = new List<ScriptItem>();
			ColumnInfo[] columns = null;
			foreach (SQLQuery part in parts) {
				RowResultSet result = (RowResultSet)next.ExecuteQuery(next.CreateStatement(part), commandParameters, behavior);
				items.AddRange(result.Items);
				columns = result.TableColumns;
			}
			return RowResultSet.Select(statement.GetQuery().GetQuery().GetStatement(), columns ?? new ColumnInfo[0], items, connection);
		}
	}

	/// <summary>
	/// The bottom layer: runs a statement as its definition script. A query runs its table's script (TABLE.rsd)
	/// in the block of its method (GET for SELECT), again for each next page the rows carry ("rows@next"); EXEC
	/// runs the procedure's script (NAME.mirorel) on its arguments. Tables and columns, procedures and their
	/// parameters are the scripts' infos.
	/// </summary>
	internal sealed class ScriptLayer : ProxyIDataAccess {
		private readonly ProviderDataConnection connection;

		public ScriptLayer(ProviderDataConnection connection) : base(connection, null) {
			this.connection = connection;
		}

		public override IDataAccess GetNext() {
			return null;
		}

		private ScriptDefinition Table(string table) {
			ScriptDefinition definition = table == null ? null : connection.Definition(table + ".rsd");
			if (definition == null) {
				throw new ws("500", "The table {0} does not exist.", table);
			}
			return definition;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach (string name in connection.ScriptNames()) {
				if (!name.EndsWith(".rsd", StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				ScriptDefinition definition = connection.Definition(name);
				if (!definition.Hidden && (table == null || ValueHelpers.ai(table, definition.Title))) {
					tables.Add(new TableInfo(ProviderDataConnection.Catalog, ProviderDataConnection.Schema, definition.Title, "TABLE", null, definition.Description, false, null));
				}
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ScriptDefinition definition = table == null ? null : connection.Definition(table + ".rsd");
			List<ColumnInfo> columns = new List<ColumnInfo>();
			if (definition != null) {
				foreach (ColumnInfo info in Columns(definition)) {
					if (column == null || ValueHelpers.ai(column, info.GetColumnName())) {
						columns.Add(info);
					}
				}
			}
			return columns.ToArray();
		}

		/// <summary>A table script's columns: its attr items (name, xs:type, key, desc, sizes; the rest as extra info).</summary>
		internal static ColumnInfo[] Columns(ScriptDefinition definition) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ScriptItem attr in definition.Attrs) {
				List<string> extra = new List<string>();
				foreach (string name in attr.Names()) {
					extra.Add(name);
					extra.Add(attr.lt(name));
				}
				bool key = ValueHelpers.ak(attr.lt("key"), false);
				columns.Add(new ColumnInfo(columns.Count + 1, ProviderDataConnection.Catalog, ProviderDataConnection.Schema, definition.Title, attr.lt("name"), (int)RowResultSet.TypeOf(attr.lt("xs:type")),
					ValueHelpers.aN(attr.lt("columnsize"), 0), ValueHelpers.aN(attr.lt("precision") ?? attr.lt("numericprecision"), 0), ValueHelpers.aN(attr.lt("scale"), 0),
					false, false, false, !key, true, key, false, attr.lt("desc"), null, extra));
			}
			return columns.ToArray();
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			List<SpInfo> procedures = new List<SpInfo>();
			foreach (string name in connection.ScriptNames()) {
				if (!name.EndsWith(".mirorel", StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				ScriptDefinition definition = connection.Definition(name);
				if (!definition.Hidden && (procedure == null || ValueHelpers.ai(procedure, definition.Title))) {
					procedures.Add(new SpInfo(ProviderDataConnection.Catalog, ProviderDataConnection.Schema, definition.Title, "PROCEDURE", definition.Description, null));
				}
			}
			return procedures.ToArray();
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			ScriptDefinition definition = procedure == null ? null : connection.Definition(procedure + ".mirorel");
			List<SpParameterInfo> parameters = new List<SpParameterInfo>();
			if (definition != null) {
				foreach (ScriptItem input in definition.Inputs) {
					parameters.Add(new SpParameterInfo(parameters.Count + 1, definition.Title, ProviderDataConnection.Catalog, ProviderDataConnection.Schema, definition.Title, input.lt("name"), 1,
						(int)RowResultSet.TypeOf(input.lt("xs:type")), 0, 0, 0, !ValueHelpers.ak(input.lt("required"), false), ValueHelpers.ak(input.lt("required"), false), ValueHelpers.ax(input.lt("xs:type"), "string"), input.lt("desc"), null));
				}
			}
			return parameters.ToArray();
		}

		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			List<PrimaryKeyInfo> keys = new List<PrimaryKeyInfo>();
			foreach (ColumnInfo column in GetColumns(catalog, schema, table, null)) {
				if (column.GetIsKey()) {
					keys.Add(new PrimaryKeyInfo(keys.Count + 1, "PK_" + column.GetTableName(), ProviderDataConnection.Catalog, ProviderDataConnection.Schema, column.GetTableName(), column.GetColumnName(), null));
				}
			}
			return keys.ToArray();
		}

		public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			return new ForeignKeyInfo[0];
		}

		public override IndexInfo[] GetIndexes(string catalog, string schema, string table) {
			return new IndexInfo[0];
		}

		public override SpInfo[] GetFunctions(string catalog, string schema, string function) {
			return new SpInfo[0];
		}

		public override SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
			return new SpParameterInfo[0];
		}

		public override CatalogInfo[] GetCatalogs() {
			return CatalogInfo.Build(new[] { ProviderDataConnection.Catalog });
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(ProviderDataConnection.Catalog, ProviderDataConnection.Schema, null) };
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new QueryStatement(connection, query);
		}

		public override PreparedResult PrepareQuery(IDataStatement statement) {
			return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement parsed = parser.GetStatement();
			if (parsed is SqlExecStatement) {
				return Procedure(parser, (SqlExecStatement)parsed);
			}
			ScriptDefinition table = Table(parsed == null ? null : parsed.GetTableName());
			string method = Method(parser.GetStatementType());
			bool hasMethod = false;
			foreach (System.Xml.XmlElement block in ScriptDefinition.Children(table.Root, "script")) {
				hasMethod |= ValueHelpers.ai(block.GetAttribute("method"), method);
			}
			if (!hasMethod) {
				throw new ws("500", "The table {0} does not support {1} statements.", table.Title, parser.GetStatementType());
			}
			ScriptRun run = new ScriptRun(connection.Definition, connection, parser);
			List<ScriptItem> items = new List<ScriptItem>();
			ScriptItem input = new ScriptItem();
			string last = null;
			while (true) {
				List<ScriptItem> page = run.Run(table, method, input.Copy());
				items.AddRange(page);
				string next = page.Count == 0 ? null : page[page.Count - 1].lt("rows@next");
				if (ValueHelpers.rW(next) || next == last) {
					break;
				}
				last = next;
				input.ul("rows@next", next);
			}
			Remember(items);
			return RowResultSet.Select(parsed, Columns(table), items, connection);
		}

		/// <summary>Keeps the values of the last row as the connection's last result.</summary>
		private void Remember(List<ScriptItem> items) {
			Hashtable last = new Hashtable(StringComparer.OrdinalIgnoreCase);
			if (items.Count > 0) {
				foreach (string name in items[items.Count - 1].Names()) {
					last[name] = items[items.Count - 1].lt(name);
				}
			}
			connection.LastResult = last;
		}

		private static string Method(EvdeFen.Sql.StatementType type) {
			switch (type) {
				case EvdeFen.Sql.StatementType.SELECT:
					return "GET";
				case EvdeFen.Sql.StatementType.INSERT:
					return "POST";
				case EvdeFen.Sql.StatementType.UPDATE:
					return "PUT";
				case EvdeFen.Sql.StatementType.DELETE:
					return "DELETE";
			}
			return type.ToString();
		}

		/// <summary>Runs a procedure's script on its arguments (@name = value); its rows give the script's outputs.</summary>
		private IResultSet Procedure(SqlParser parser, SqlExecStatement exec) {
			string name = exec.GetTableName();
			ScriptDefinition procedure = name == null ? null : connection.Definition(name + ".mirorel");
			if (procedure == null) {
				throw new ws("500", "The procedure {0} does not exist.", name);
			}
			ScriptItem input = new ScriptItem();
			foreach (SqlColumn argument in exec.GetColumns()) {
				SqlValue value = argument.EvaluateValue();
				string text = value == null ? null : value.GetValueAsString(null);
				if (text != null) {
					input.ul(argument.GetColumnName().TrimStart('@'), text);
				}
			}
			List<ScriptItem> items = new ScriptRun(connection.Definition, connection, parser).Run(procedure, null, input);
			Remember(items);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ScriptItem output in procedure.Outputs) {
				columns.Add(new ColumnInfo(columns.Count + 1, ProviderDataConnection.Catalog, ProviderDataConnection.Schema, procedure.Title, output.lt("name"), (int)RowResultSet.TypeOf(output.lt("xs:type")), 0, 0, 0, false, false, false, true, true, false, false, output.lt("desc"), null, (IList<string>)null));
			}
			return new RowResultSet(columns.ToArray(), columns.ToArray(), items, -1);
		}

		public override void TestConnection() {
			ScriptDefinition test = connection.Definition("sys_connect.rsd");
			new ScriptRun(connection.Definition, connection, null).Run(test, null, new ScriptItem());
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override void Reset() {
		}

		public override int GetIsolationLevel() {
			return 0;
		}

		public override bool GetAutoCommit() {
			return true;
		}

		public override void SetAutoCommit(bool commitOption) {
		}

		public override void BeginTransaction() {
		}

		public override void CommitTransaction() {
		}

		public override void RollbackTransaction() {
		}

		public override void SetIsolationLevel(int level) {
		}

		public override void CancelQuery(IDataStatement statement) {
		}
	}

	/// <summary>
	/// A result over the rows a script pushed: the columns the statement selects (all for *, by name otherwise),
	/// each row's value of a column its "pxml:" value or its own (typed by the column's type), forward and back.
	/// </summary>
	internal sealed class RowResultSet : IResultSet {
		private readonly ColumnInfo[] columns;
		private readonly List<object[]> rows = new List<object[]>();
		private int index = -1;
		internal readonly ColumnInfo[] TableColumns;
		internal readonly List<ScriptItem> Items;
		internal bool Closed;

		public RowResultSet(ColumnInfo[] columns, ColumnInfo[] tableColumns, List<ScriptItem> items, int limit) {
			this.columns = columns;
			TableColumns = tableColumns;
			Items = items;
			foreach (ScriptItem item in items) {
				if (limit >= 0 && rows.Count >= limit) {
					break;
				}
				object[] values = new object[columns.Length];
				for (int i = 0; i < columns.Length; i++) {
					string name = columns[i].GetColumnName();
					values[i] = Value(item.lt("pxml:" + name) ?? item.lt(name), (DbType)columns[i].GetDataType());
				}
				rows.Add(values);
			}
		}

		/// <summary>A result over another result's rows (up to limit; -1: all).</summary>
		private RowResultSet(IResultSet source, ColumnInfo[] tableColumns, List<ScriptItem> items, int limit) {
			columns = source.GetMetadata();
			TableColumns = tableColumns;
			Items = items;
			while ((limit < 0 || rows.Count < limit) && source.Next()) {
				object[] values = new object[columns.Length];
				for (int i = 0; i < columns.Length; i++) {
					values[i] = source.GetValue(i);
				}
				rows.Add(values);
			}
		}

		/// <summary>
		/// The result of a query over a table's rows: what the service does not take (WHERE, ORDER BY, OFFSET/LIMIT,
		/// the select list, COUNT) applied by the engine's row filter (terms on the table's inputs, which the service
		/// takes and the rows do not hold, left out), up to the trial's limit.
		/// </summary>
		internal static RowResultSet Select(SqlStatement statement, ColumnInfo[] table, List<ScriptItem> items, ProviderDataConnection connection) {
			IResultSet result = new RowResultSet(table, table, items, -1);
			SqlQueryStatement query = statement as SqlQueryStatement;
			if (query != null) {
				ScriptDefinition definition = connection.Definition(statement.GetTableName() + ".rsd");
				SqlConditionNode criteria = query.GetCriteria() == null || definition == null ? query.GetCriteria() : WithoutInputs(query.GetCriteria(), definition.Inputs);
				if (criteria != query.GetCriteria()) {
					query = (SqlQueryStatement)query.Clone();
					query.SetCriteria(criteria);
				}
				result = RowFilter.Apply(result, query);
			}
			return new RowResultSet(result, table, items, connection.TrialRowsLimit > 0 ? connection.TrialRowsLimit : -1);
		}

		/// <summary>A condition without its AND-joined comparisons on the inputs (null: nothing is left).</summary>
		private static SqlConditionNode WithoutInputs(SqlConditionNode node, List<ScriptItem> inputs) {
			return RowFilter.Without(node, criteria => {
				SqlColumn column = criteria.GetLeft() as SqlColumn ?? criteria.GetRight() as SqlColumn;
				return column != null && inputs.Exists(input => ValueHelpers.ai(input.lt("name"), column.GetColumnName()));
			});
		}

		/// <summary>The type code of a script type (xs:type).</summary>
		internal static DbType TypeOf(string type) {
			switch ((type ?? "string").ToLowerInvariant()) {
				case "datetime":
					return DbType.DateTime;
				case "date":
					return DbType.Date;
				case "decimal":
					return DbType.Decimal;
				case "double":
					return DbType.Double;
				case "integer":
				case "int":
					return DbType.Int32;
				case "long":
					return DbType.Int64;
				case "boolean":
				case "bool":
					return DbType.Boolean;
			}
			return DbType.String;
		}

		/// <summary>A text as a value of a type (the text itself when it is not one).</summary>
		private static object Value(string text, DbType type) {
			if (text == null) {
				return null;
			}
			CultureInfo invariant = CultureInfo.InvariantCulture;
			try {
				switch (type) {
					case DbType.DateTime:
					case DbType.Date:
						return DateTime.Parse(text, invariant, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
					case DbType.Decimal:
						return decimal.Parse(text, NumberStyles.Float, invariant);
					case DbType.Double:
						return double.Parse(text, NumberStyles.Float, invariant);
					case DbType.Int32:
						return int.Parse(text, NumberStyles.Integer, invariant);
					case DbType.Int64:
						return long.Parse(text, NumberStyles.Integer, invariant);
					case DbType.Boolean:
						return bool.Parse(text.Trim());
				}
			} catch (FormatException) {
			} catch (OverflowException) {
			}
			return text;
		}

		public bool Previous() {
			if (index < 0) {
				return false;
			}
			index--;
			return index >= 0;
		}

		public bool Next() {
			if (index >= rows.Count) {
				return false;
			}
			index++;
			return index < rows.Count;
		}

		public bool Absolute(int row) {
			index = row - 1;
			return index >= 0 && index < rows.Count;
		}

		public void Close() {
			Closed = true;
		}

		public ColumnInfo[] GetMetadata() {
			return columns;
		}

		public object GetValue(int colIndex) {
			return rows[index][colIndex];
		}

		public object GetValue(int colIndex, int dataType) {
			return GetValue(colIndex);
		}

		public int GetColumnCount() {
			return columns.Length;
		}

		public int GetRowsAffected() {
			return -1;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher) {
		}
	}
}
