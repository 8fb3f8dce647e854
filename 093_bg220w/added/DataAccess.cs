namespace bg220w {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.Text.RegularExpressions;

	using bg220w.cz;
	using EvdeFen.Sql;

	internal partial class XXD {
		/// <summary>The scripts of a set (upper-case file name to script); null for a set there is none of.</summary>
		internal static pzA<string, string> Scripts(string set) {
			return L.ag(set);
		}
	}

	/// <summary>
	/// A table or procedure script (XXD): its title, columns (attr), inputs and outputs, the attributes it sets
	/// (mirorel:set) and the operation it runs for each method (GET, POST, MERGE, DELETE; "" for one it runs
	/// whatever the method).
	/// </summary>
	internal sealed class TableScript {
		internal string Title;
		internal string Description;
		internal bool Hidden;
		internal readonly List<ColumnInfo> Columns = new List<ColumnInfo>();
		internal readonly List<SpParameterInfo> Inputs = new List<SpParameterInfo>();
		internal readonly List<string> Outputs = new List<string>();
		internal readonly List<KeyValuePair<string, string>> Sets = new List<KeyValuePair<string, string>>();
		internal readonly KeyValueMap<string, string> Operations = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Reads a script's elements and their attributes (the scripts use the prefixes xs and other without declaring
		/// them and repeat some attributes, so they are read as tags: the first value of an attribute counts).
		/// </summary>
		internal static TableScript Parse(string script, string catalog, string schema) {
			TableScript table = new TableScript();
			Stack<string> methods = new Stack<string>();
			foreach (Match tag in Regex.Matches(script, "<(/?)([\\w:]+)((?:\\s+[\\w:#]+\\s*=\\s*\"[^\"]*\")*)\\s*(/?)>")) {
				string element = tag.Groups[2].Value;
				if (tag.Groups[1].Value == "/") {
					if (element == "mirorel:script") {
						methods.Pop();
					}
					continue;
				}
				KeyValueMap<string, string> attributes = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
				List<string> otherAttributes = new List<string>();
				foreach (Match attribute in Regex.Matches(tag.Groups[3].Value, "([\\w:#]+)\\s*=\\s*\"([^\"]*)\"")) {
					string name = attribute.Groups[1].Value;
					if (!attributes.ContainsKey(name)) {
						attributes.Put(name, attribute.Groups[2].Value);
						if (name.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
							otherAttributes.Add(name);
						}
					}
				}
				switch (element) {
					case "mirorel:script":
						if (tag.Groups[4].Value != "/") {
							methods.Push(attributes.Get("method") ?? "");
						}
						break;
					case "mirorel:info":
						table.Title = attributes.Get("title");
						table.Description = attributes.Get("description");
						table.Hidden = TextHelpers.CA(attributes.Get("other:ishidden"), false) || TextHelpers.CA(attributes.Get("other:isinternal"), false);
						break;
					case "attr":
						table.Columns.Add(Column(attributes, otherAttributes, table.Columns.Count + 1, catalog, schema, table.Title));
						break;
					case "input":
						table.Inputs.Add(Parameter(attributes, otherAttributes, table.Inputs.Count + 1, catalog, schema, table.Title));
						break;
					case "output":
						table.Outputs.Add(attributes.Get("name"));
						break;
					case "mirorel:set":
						table.Sets.Add(new KeyValuePair<string, string>(attributes.Get("attr"), attributes.Get("value")));
						break;
					case "mirorel:call":
					case "mirorel:push":
						string op = attributes.Get("op");
						string method = methods.Count > 0 ? methods.Peek() : "";
						if (!TextHelpers.oW(op) && !table.Operations.ContainsKey(method)) {
							table.Operations.Put(method, op);
						}
						break;
				}
			}
			return table;
		}

		/// <summary>The operation of a method (the script's own one when it has none for the method).</summary>
		internal string Operation(string method) {
			return Operations.Get(method) ?? Operations.Get("");
		}

		/// <summary>The data type code (a DbType) of a script type name.</summary>
		internal static int DataType(string type) {
			switch ((type ?? "").ToLowerInvariant()) {
				case "int":
				case "integer": return (int)DbType.Int32;
				case "long": return (int)DbType.Int64;
				case "bool":
				case "boolean": return (int)DbType.Boolean;
				case "date": return (int)DbType.Date;
				case "datetime":
				case "timestamp": return (int)DbType.DateTime;
				case "time": return (int)DbType.Time;
				case "decimal": return (int)DbType.Decimal;
				case "double":
				case "float": return (int)DbType.Double;
				default: return (int)DbType.String;
			}
		}

		private static ColumnInfo Column(KeyValueMap<string, string> attributes, List<string> other, int ordinal, string catalog, string schema, string table) {
			string type = TextHelpers.CO(attributes.Get("xs:type"), "string");
			return new ColumnInfo(ordinal, catalog, schema, table, attributes.Get("name"), DataType(type), TextHelpers.CS(attributes.Get("columnsize"), type == "string" ? 2000 : 0), 0, 0,
				false, false, false, TextHelpers.CA(attributes.Get("IsNullable"), true), TextHelpers.CA(attributes.Get("readonly"), false), TextHelpers.CA(attributes.Get("key"), false), false,
				TextHelpers.CO(attributes.Get("desc"), attributes.Get("description")), null, ExtraInfo(attributes, other, type));
		}

		private static SpParameterInfo Parameter(KeyValueMap<string, string> attributes, List<string> other, int ordinal, string catalog, string schema, string procedure) {
			string type = TextHelpers.CO(attributes.Get("xs:type"), "string");
			return new SpParameterInfo(ordinal, procedure, catalog, schema, procedure, attributes.Get("name"), (int)ParameterDirection.Input, DataType(type), 0, 0, 0, true,
				TextHelpers.CA(attributes.Get("required"), false), type, TextHelpers.CO(attributes.Get("desc"), attributes.Get("description")), ExtraInfo(attributes, other, type));
		}

		/// <summary>The element's other:* attributes (and the script type as DataTypeName), as name/value pairs.</summary>
		private static IList<string> ExtraInfo(KeyValueMap<string, string> attributes, List<string> other, string type) {
			List<string> info = new List<string> { "DataTypeName", type };
			foreach (string name in other) {
				info.Add(name);
				info.Add(attributes.Get(name));
			}
			return info;
		}
	}

	/// <summary>
	/// A statement of the chain: its query, parameters and context variables.
	/// </summary>
	internal sealed class SendGridStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public SendGridStatement(IDataConnection connection, SQLQuery query) {
			this.connection = connection;
			this.query = query;
		}

		public IDataConnection GetConnection() { return connection; }
		public string GetUserStatementId() { return null; }
		public int GetTimeout() { return timeout; }
		public void SetTimeout(int seconds) { timeout = seconds; }
		public void SetQueryPassThrough(bool value) { passThrough = value; }
		public SQLQuery GetQuery() { return query; }
		public void SetQuery(SQLQuery value) { query = value; }
		public QueryParameterCollection GetQueryParameters() { return parameters; }
		public void SetQueryParameters(QueryParameterCollection value) { parameters = value; }
		public bool GetQueryPassThrough() { return passThrough; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	/// <summary>
	/// The layer that puts the command's parameter values (@name) into the statement before it runs.
	/// </summary>
	internal sealed class ParameterLayer : ProxyIDataAccess {
		public ParameterLayer(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlStatement sql = statement.GetQuery().GetQuery().GetStatement();
			if (sql != null && commandParameters != null) {
				foreach (SqlValueExpression parameter in sql.GetParameterList()) {
					QueryParameter value = commandParameters.Get(parameter.GetParameterName());
					if (value != null) {
						object given = value.GetOriginalValue();
						parameter.SetParameterValue(given is DateTimeValue || given is LargeParameterValue ? given.ToString() : given);
					}
				}
			}
			return base.ExecuteQuery(statement, commandParameters, behavior);
		}
	}

	/// <summary>
	/// The bottom of the data-access chain: the tables and procedures are the scripts of the connection's schema
	/// (XXD; "Legacy" or NMC) and those the ListTables operation adds; a statement runs as the operation its table's
	/// script names for it (GET, POST, MERGE, DELETE; a procedure's own), on an input of the script's attributes, the
	/// statement's values and the connection's properties, again for each next page ("rows@next") the rows carry; the
	/// rows come back as a result set over the table's columns (read by their other:outputname).
	/// </summary>
	internal sealed class SendGridDataAccess : ProxyIDataAccess {
		private static readonly Dictionary<string, Func<ISendGridOperation>> Registered = new Dictionary<string, Func<ISendGridOperation>>(StringComparer.OrdinalIgnoreCase) {
			{ "sendgridadoSelect", () => new SendGridSelectObject() },
			{ "sendgridadoInsert", () => new SendGridInsertObject() },
			{ "sendgridadoUpdate", () => new SendGridUpdateObject() },
			{ "sendgridadoDelete", () => new SendGridDeleteObject() },
			{ "sendgridadoTestConnection", () => new SendGridTestConnectionObject() },
			{ "sendgridadoExecuteOperation", () => new SendGridExecuteObject() },
			{ "sendgridadoListTables", () => new ListTablesObject() },
			{ "sendgridadoListColumns", () => new ListColumnsObject() }
		};

		private static readonly TableKeyColumns Keys = new TableKeyColumns();

		private readonly DataConnectionBase connection;
		private readonly KeyValueMap<string, ColumnInfo[]> columnCache = new KeyValueMap<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);

		public SendGridDataAccess(DataConnectionBase connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		/// <summary>The chain of a data connection: relations, parameters, scripts.</summary>
		internal static IDataAccess CreateChain(DataConnectionBase connection) {
			return new TableForeignKeys(connection, new ParameterLayer(connection, new SendGridDataAccess(connection, null)));
		}

		public override IDataAccess GetNext() {
			return null;
		}

		private string Catalog {
			get { return connection.GetCatalogName(); }
		}

		private string Schema {
			get { return connection.GetSchemaName(); }
		}

		/// <summary>The scripts of the connection's schema (with the schema definitions given to it).</summary>
		private KeyValueMap<string, string> Scripts() {
			KeyValueMap<string, string> scripts = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<string, string> script in XXD.Scripts(ScriptSets.Of(Schema))) {
				scripts.Put(script.Key, script.Value);
			}
			if (connection.SchemaOverride != null) {
				foreach (string name in connection.SchemaOverride.BH()) {
					scripts.Put(name.ToUpperInvariant() + ".RSD", connection.SchemaOverride.ox(name));
				}
			}
			return scripts;
		}

		private TableScript Script(string fileName) {
			string text = Scripts().Get(fileName);
			return text == null ? null : TableScript.Parse(text, Catalog, Schema);
		}

		/// <summary>A table's script, or the one the ListTables operation gives its row for; an error when it has none.</summary>
		private TableScript Table(string name) {
			TableScript script = Script(name + ".RSD");
			if (script != null) {
				return script;
			}
			foreach (NamedValueItem row in ListedTables(name)) {
				TableScript listed = new TableScript { Title = row.Tl("TableName") };
				listed.Sets.Add(new KeyValuePair<string, string>("XPathByID", row.Tl("XPathById")));
				listed.Sets.Add(new KeyValuePair<string, string>("XPath", row.Tl("XPath")));
				listed.Sets.Add(new KeyValuePair<string, string>("SearchTable", row.Tl("SearchTable")));
				listed.Operations.Put("GET", "sendgridadoSelect");
				listed.Operations.Put("POST", "sendgridadoInsert");
				listed.Operations.Put("MERGE", "sendgridadoUpdate");
				listed.Operations.Put("DELETE", "sendgridadoDelete");
				return listed;
			}
			throw new OperationException("500", "The table {0} does not exist.", name);
		}

		private List<NamedValueItem> ListedTables(string name) {
			NamedValueItem input = new NamedValueItem();
			input.nT("tablename", name);
			return Run("sendgridadoListTables", input, null, false, -1);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> tables = new List<TableInfo>();
			foreach (KeyValuePair<string, string> script in Scripts()) {
				if (script.Key.EndsWith(".RSD", StringComparison.OrdinalIgnoreCase) && !script.Key.StartsWith("SYS_", StringComparison.OrdinalIgnoreCase)) {
					TableScript parsed = TableScript.Parse(script.Value, Catalog, Schema);
					if (table == null || TextHelpers.CB(table, parsed.Title)) {
						tables.Add(new TableInfo(Catalog, Schema, parsed.Title, "TABLE", null, parsed.Description, false, null));
					}
				}
			}
			foreach (NamedValueItem row in ListedTables(table)) {
				tables.Add(new TableInfo(Catalog, Schema, row.Tl("TableName"), row.Tl("TableType"), null, null, false, null));
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ColumnInfo[] columns = columnCache.Get(table);
			if (columns == null) {
				TableScript script = Table(table);
				columns = script.Columns.Count > 0 ? script.Columns.ToArray() : ListedColumns(script.Title);
				columnCache.Put(table, columns);
			}
			return column == null ? columns : Array.FindAll(columns, info => TextHelpers.CB(info.GetColumnName(), column));
		}

		/// <summary>The columns the ListColumns operation gives for a table.</summary>
		private ColumnInfo[] ListedColumns(string table) {
			NamedValueItem input = new NamedValueItem();
			input.nT("tablename", table);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (NamedValueItem row in Run("sendgridadoListColumns", input, null, false, -1)) {
				List<string> extra = new List<string> { "DataTypeName", row.Tl("DataTypeName") };
				foreach (string name in row.Td()) {
					if (name.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
						extra.Add(name);
						extra.Add(row.Tl(name));
					}
				}
				columns.Add(new ColumnInfo(columns.Count + 1, Catalog, Schema, table, row.Tl("ColumnName"), TableScript.DataType(row.Tl("DataTypeName")), 0, 0, 0,
					false, false, TextHelpers.CA(row.Tl("IsPseudoColumn"), false), true, false, TextHelpers.CA(row.Tl("IsKey"), false), false, null, null, extra));
			}
			return columns.ToArray();
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			List<SpInfo> procedures = new List<SpInfo>();
			foreach (KeyValuePair<string, string> script in Scripts()) {
				if (script.Key.EndsWith(".MIROREL", StringComparison.OrdinalIgnoreCase)) {
					TableScript parsed = TableScript.Parse(script.Value, Catalog, Schema);
					if (!parsed.Hidden && (procedure == null || TextHelpers.CB(procedure, parsed.Title))) {
						procedures.Add(new SpInfo(Catalog, Schema, parsed.Title, "PROCEDURE", parsed.Description, null));
					}
				}
			}
			return procedures.ToArray();
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			TableScript script = procedure == null ? null : Script(procedure + ".MIROREL");
			return script == null ? new SpParameterInfo[0] : script.Inputs.ToArray();
		}

		public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			List<PrimaryKeyInfo> keys = new List<PrimaryKeyInfo>();
			string[] declared = Keys.Keys(table);
			foreach (ColumnInfo column in GetColumns(catalog, schema, table, null)) {
				if (declared == null ? column.GetIsKey() : Array.Exists(declared, key => TextHelpers.CB(key, column.GetColumnName()))) {
					keys.Add(new PrimaryKeyInfo(keys.Count + 1, "PK_" + table, Catalog, Schema, table, column.GetColumnName(), null));
				}
			}
			return keys.ToArray();
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new SendGridStatement(connection, query);
		}

		public override PreparedResult PrepareQuery(IDataStatement statement) {
			return new PreparedResult(new MetaInfo[0], new SpParameterInfo[0]);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			connection.WriteLog("Executing: " + parser.GetOriginal());
			if (parser.IsStoredProcedure()) {
				return Procedure(parser, commandParameters);
			}
			EvdeFen.Sql.StatementType type = parser.GetStatementType();
			string method;
			switch (type) {
				case EvdeFen.Sql.StatementType.SELECT: method = "GET"; break;
				case EvdeFen.Sql.StatementType.INSERT: method = "POST"; break;
				case EvdeFen.Sql.StatementType.UPDATE: method = "MERGE"; break;
				case EvdeFen.Sql.StatementType.DELETE: method = "DELETE"; break;
				default: throw new OperationException("500", "'{0}' statements are not supported.", type);
			}
			string tableName = parser.GetStatement().GetTableName();
			TableScript table = Table(tableName);
			string operation = table.Operation(method);
			if (operation == null) {
				throw new OperationException("500", "The table {0} does not support {1} statements.", tableName, type);
			}
			if (type != EvdeFen.Sql.StatementType.SELECT) {
				connection.L(type.ToString().ToLowerInvariant(), tableName);
				// An UPDATE or DELETE goes to one address: its WHERE may hold only agreeing = on the key (or a column of the address) joined by AND.
				pzA<string, string> paths = TableSettingsMap.y.ag(tableName.ToLowerInvariant());
				string path = (paths == null ? null : paths.ag("TablePath" + (type == EvdeFen.Sql.StatementType.UPDATE ? "Update" : "Delete"))) ?? "";
				TableColumns keys = new TableColumns(tableName, GetColumns(Catalog, Schema, tableName, null));
				Dictionary<string, string> named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (RowFilter.Without(parser.GetStatement().GetCriteria(), test => {
					ColumnInfo column = test.GetLeft() is SqlColumn ? keys.Find(((SqlColumn)test.GetLeft()).GetColumnName()) : null;
					bool key = test.GetOperator() == ComparisonType.EQUAL && column != null && (column.GetIsKey() || path.IndexOf("{" + TextHelpers.CO(column.GetExtraInfo("other:urlname"), column.GetColumnName()) + "}", StringComparison.OrdinalIgnoreCase) >= 0) && test.GetRight().IsEvaluatable();
					string value = key ? test.GetRight().Evaluate().GetValueAsString(null) : null, other;
					if (key && named.TryGetValue(column.GetColumnName(), out other) && other != value) {
						throw new OperationException("500", "An UPDATE or DELETE of {0} names no row: its WHERE gives {1} two values.", tableName, column.GetColumnName());
					}
					if (key) {
						named[column.GetColumnName()] = value;
					}
					return key;
				}) != null) {
					throw new OperationException("500", "An UPDATE or DELETE of {0} takes only = on its key joined by AND.", tableName);
				}
			}
			NamedValueItem input = new NamedValueItem();
			foreach (KeyValuePair<string, string> set in table.Sets) {
				input.nT(set.Key, set.Value);
			}
			int limit = type == EvdeFen.Sql.StatementType.SELECT ? Limit(parser) : -1;
			SqlQueryStatement select = parser.GetStatement() as SqlQueryStatement;
			SqlConditionNode criteria = select == null ? null : RowCriteria(select.GetCriteria(), new TableColumns(tableName, GetColumns(Catalog, Schema, tableName, null)));
			List<NamedValueItem> rows = Run(operation, input, parser, type == EvdeFen.Sql.StatementType.SELECT, FirstRows(select, criteria) && limit >= 0 ? limit + Math.Max(0, select.GetOffset()) : -1);
			ColumnInfo[] columns = GetColumns(Catalog, Schema, tableName, null);
			if (type != EvdeFen.Sql.StatementType.SELECT) {
				int affected = 0;
				List<NamedValueItem> keys = new List<NamedValueItem>();
				foreach (NamedValueItem row in rows) {
					if (row.Td("@affectedrows") > 0) {
						affected += TextHelpers.CS(row.Tl("@affectedrows"), 0);
					} else {
						keys.Add(row);
					}
				}
				return new RowResultSet(columns, keys, -1, affected);
			}
			if (select != null) {
				// The address takes only some conditions: the WHERE (but its inputs), ORDER BY, OFFSET/LIMIT (else
				// MaxRows), the column list and COUNT are applied to the rows that came back.
				SqlQueryStatement applied = (SqlQueryStatement)select.Clone();
				applied.SetCriteria(criteria);
				applied.SetLimitExpr(limit >= 0 ? new SqlValueExpression(SqlValueType.NUMBER, limit.ToString(CultureInfo.InvariantCulture)) : null);
				return RowFilter.Apply(new RowResultSet(columns, rows, -1, 0), applied);
			}
			return new RowResultSet(columns, rows, limit, 0);
		}

		/// <summary>
		/// The conditions the rows can be tested on: one AND-joined = or IN on a pseudo column (an input the service takes,
		/// which the rows do not carry) is left out; any other condition on one is refused, as is one other than an
		/// AND-joined = or range on the date of a table that reads a default date range without one.
		/// </summary>
		private static SqlConditionNode RowCriteria(SqlConditionNode node, TableColumns table) {
			pzA<string, string> info = TableSettingsMap.y.ag(table.Name.ToLowerInvariant());
			bool defaults = info != null && (info.ag("StartEndDateDefaults") != null || info.ag("StartEndTimeDefaults") != null);
			Predicate<string> pseudo = name => table.Find(name) != null && table.Find(name).GetIsHidden();
			Predicate<string> ranged = name => defaults && table.Find(name) != null && !TextHelpers.oW(table.Find(name).GetExtraInfo("other:lturlname"));
			// A column of the address that the rows do not carry (a Recipients list id, put into the rows from its =).
			Predicate<string> mirrored = name => table.Find(name) != null && !table.Find(name).GetIsKey() && TextHelpers.CA(table.Find(name).GetExtraInfo("other:mirrortooutput"), false)
				&& (info == null ? "" : info.ag("TablePathSelect") ?? "").IndexOf("{" + TextHelpers.CO(table.Find(name).GetExtraInfo("other:urlname"), name) + "}", StringComparison.OrdinalIgnoreCase) >= 0;
			int inputs = 0;
			SqlConditionNode rest = RowFilter.Without(node, test => test.GetLeft() is SqlColumn && pseudo(((SqlColumn)test.GetLeft()).GetColumnName())
				&& (test.GetOperator() == ComparisonType.EQUAL || test.GetOperator() == ComparisonType.IN) && ++inputs > 0);
			if (inputs > 1) {
				throw new OperationException("500", "The inputs of {0} are taken from one = or IN only.", table.Name);
			}
			SqlConditionNode untaken = RowFilter.Without(rest, test => test.GetLeft() is SqlColumn && (ranged(((SqlColumn)test.GetLeft()).GetColumnName())
				&& (test.GetOperator() == ComparisonType.EQUAL || TV.fm(test.GetOperator()) && test.GetOperator() != ComparisonType.IN) || mirrored(((SqlColumn)test.GetLeft()).GetColumnName()) && test.GetOperator() == ComparisonType.EQUAL));
			if (untaken != null) {
				RowFilter.Matches(untaken, name => { if (pseudo(name) || ranged(name)) throw new OperationException("500", "The input {0} is taken only from = or IN (a date from = or a range) joined by AND.", name); return null; });
				RowFilter.Matches(untaken, name => { if (mirrored(name)) throw new OperationException("500", "The input {0} is taken only from = joined by AND.", name); return null; });
			}
			return rest;
		}

		/// <summary>
		/// Runs a procedure: its script's operation on the script's attributes and the given arguments; the result's
		/// columns are the script's outputs (the rows' values when it declares none).
		/// </summary>
		private IResultSet Procedure(SqlParser parser, QueryParameterCollection commandParameters) {
			string name = parser.GetStatement().GetTableName();
			TableScript script = Script(name + ".MIROREL");
			if (script == null) {
				throw new OperationException("500", "The procedure {0} does not exist.", name);
			}
			NamedValueItem input = new NamedValueItem();
			foreach (KeyValuePair<string, string> set in script.Sets) {
				input.nT(set.Key, set.Value);
			}
			int position = 0;
			foreach (SqlColumn argument in parser.GetStatement().GetColumns()) {
				string argumentName = TextHelpers.oW(argument.GetColumnName()) && position < script.Inputs.Count ? script.Inputs[position].GetParameterName() : argument.GetColumnName().TrimStart('@');
				input.nT(argumentName, argument.GetValueExpr().Evaluate().GetValueAsString(null));
				position++;
			}
			if (commandParameters != null) {
				foreach (QueryParameter parameter in commandParameters) {
					string parameterName = parameter.GetName().TrimStart('@', '?', ':');
					if (input.Td(parameterName) == 0 && parameter.GetOriginalValue() != null) {
						input.nT(parameterName, parameter.GetValueAsString(null));
					}
				}
			}
			List<NamedValueItem> rows = Run(script.Operation(""), input, parser, false, -1);
			List<string> names = new List<string>(script.Outputs);
			foreach (NamedValueItem row in script.Outputs.Count == 0 ? rows : new List<NamedValueItem>()) {
				foreach (string column in row.Td()) {
					if (!names.Exists(known => TextHelpers.CB(known, column))) {
						names.Add(column);
					}
				}
			}
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (string column in names) {
				columns.Add(new ColumnInfo(columns.Count + 1, null, null, name, null, column, column, (int)DbType.String, 2000, 0, 0, false, false, false, true, true, false, false, null, null, (IList<string>)null));
			}
			return new RowResultSet(columns.ToArray(), rows, -1, 0);
		}

		/// <summary>
		/// Runs an operation on an input (with the connection, the query, the page and state objects in its
		/// context); when asked, again for each next page until the rows reach the limit.
		/// </summary>
		private List<NamedValueItem> Run(string operation, NamedValueItem input, SqlParser query, bool pages, int limit) {
			Func<ISendGridOperation> create;
			if (operation == null || !Registered.TryGetValue(operation, out create)) {
				throw new OperationException("500", "The operation {0} is not available.", operation);
			}
			KeyValueMap<string, object> objects = new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
			StatementPages pageProvider = new StatementPages();
			objects.Put("connection", connection);
			objects.Put("query", query);
			objects.Put("pageprovider", pageProvider);
			objects.Put("statestore", new StatementState());
			List<NamedValueItem> rows = new List<NamedValueItem>();
			string next = null;
			do {
				NamedValueItem pageInput = new NamedValueItem();
				TextHelpers.aZ(input, pageInput, true);
				if (next != null) {
					pageInput.nT("rows@next", next);
				}
				pageProvider.FV(null);
				int before = rows.Count;
				create().jF(new OperationContext(pageInput, objects, rows.Add));
				// a row that only carries its page's own "rows@next" (copied from the input) names no next page
				string carried = rows.Count > before ? rows[rows.Count - 1].Tl("rows@next") : null;
				next = pageProvider.NextPage ?? (carried != pageInput.Tl("rows@next") ? carried : null);
			} while (pages && !TextHelpers.oW(next) && (limit < 0 || rows.Count < limit));
			if (rows.Count > 0) {
				Hashtable last = new Hashtable(StringComparer.OrdinalIgnoreCase);
				foreach (string name in rows[rows.Count - 1].Td()) {
					last[name] = rows[rows.Count - 1].Tl(name);
				}
				connection.LastResult = last;
			}
			return rows;
		}

		/// <summary>Whether the service's first rows are those a SELECT gives (no WHERE left for the rows, no ORDER BY, DISTINCT or COUNT).</summary>
		internal static bool FirstRows(SqlQueryStatement select, SqlConditionNode criteria) {
			return select != null && criteria == null && select.GetOrderBy().Count == 0 && !select.IsDistinct() && !((List<SqlColumn>)select.GetColumns()).Exists(column => column is SqlFormulaColumn);
		}

		/// <summary>The most rows a SELECT gives: its LIMIT, else the MaxRows property (-1: all).</summary>
		private int Limit(SqlParser parser) {
			SqlQueryStatement select = parser.GetStatement() as SqlQueryStatement;
			int limit = select == null ? -1 : select.GetLimit();
			int maxRows = connection.GetConnectionPropertyInt("MaxRows", -1);
			return limit >= 0 ? limit : (maxRows > 0 ? maxRows : -1);
		}

		public override void TestConnection() {
			TableScript script = Script("SYS_CONNECT.RSD");
			Run(script.Operation(""), new NamedValueItem(), null, false, -1);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
			columnCache.Clear();
		}

		public override void Reset() {
		}

		public override int GetIsolationLevel() {
			return 0;
		}

		public override bool GetAutoCommit() {
			return true;
		}

		public override CatalogInfo[] GetCatalogs() {
			return CatalogInfo.Build(new[] { Catalog });
		}

		public override SchemaInfo[] GetSchemas(string catalog) {
			return new[] { new SchemaInfo(Catalog, Schema, null) };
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
	/// The rows of an operation as a result set over columns: a column's value is the row's value under the
	/// column's other:outputname (its name when it has none; '/' read as '_'), several values joined with ',', read
	/// as the column's type (dates also as seconds since 1970); limit: the most rows given (-1: all).
	/// </summary>
	internal sealed class RowResultSet : IResultSet {
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private readonly ColumnInfo[] columns;
		private readonly List<NamedValueItem> rows;
		private readonly int affected;
		private int position = -1;

		public RowResultSet(ColumnInfo[] columns, List<NamedValueItem> rows, int limit, int affected) {
			this.columns = columns;
			this.rows = limit >= 0 && rows.Count > limit ? rows.GetRange(0, limit) : rows;
			this.affected = affected;
		}

		public bool Previous() { return --position >= 0; }
		public bool Next() { return ++position < rows.Count; }
		public bool Absolute(int row) { position = row; return row >= 0 && row < rows.Count; }
		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }
		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return affected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }

		public object GetValue(int colIndex, int dataType) {
			return GetValue(colIndex);
		}

		public object GetValue(int colIndex) {
			ColumnInfo column = columns[colIndex];
			string name = TextHelpers.CO(column.GetExtraInfo("other:outputname"), column.GetColumnName());
			NamedValueItem row = rows[position];
			object value = row.Raw(name) ?? row.Raw(name.Replace('/', '_'));
			WGA values = value as WGA;
			string text = values == null ? (string)value : string.Join(",", Array.ConvertAll(values.ToArray(typeof(object)), item => Convert.ToString(item, CultureInfo.InvariantCulture)));
			return text == null ? null : Typed(text, (DbType)column.GetDataType());
		}

		private static object Typed(string text, DbType type) {
			try {
				switch (type) {
					case DbType.Int32: return int.Parse(text, CultureInfo.InvariantCulture);
					case DbType.Int64: return long.Parse(text, CultureInfo.InvariantCulture);
					case DbType.Boolean: return bool.Parse(text);
					case DbType.Decimal: return decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
					case DbType.Double: return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
					case DbType.Date:
					case DbType.DateTime:
						long seconds;
						if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds)) {
							return Epoch.AddSeconds(seconds);
						}
						return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
					default: return text;
				}
			} catch (FormatException) {
				return text;
			} catch (OverflowException) {
				return text;
			}
		}
	}
}
