using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace rto220B {
	/// <summary>
	/// The bottom layer of the provider's data-access chain (ProviderRegistry.H): a statement runs through the part of its table's
	/// script for its method (SELECT: GET, INSERT: POST, UPDATE: MERGE, DELETE: DELETE; EXEC: the procedure's script),
	/// which runs the provider's operations (ProviderRegistry.l). A SELECT reads page after page while its rows name a next page
	/// ("rows@next"; a cursor of 0 is the last page), once for each value of an OR or IN over a key, input or filterable column (or
	/// over several such columns: each side's rows once), and its rows pass the engine's row filter (without the AND-joined =/IN on inputs, which were sent). A DELETE whose
	/// WHERE is more than its key's values deletes the keys of the rows that SELECT gives. Tables, columns and
	/// procedures come from the connection; the connection test runs the Sys_Connect script.
	/// </summary>
	internal class TwitterDataAccess : ProxyIDataAccess {
		private readonly TwitterDataConnection connection;

		public TwitterDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (TwitterDataConnection)connection;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return Array.FindAll(connection.GetTables(catalog, schema, table), info => types == null || types.Length == 0 || Array.Exists(types, type => TextHelpers.vs(type, info.GetTableType())));
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return Array.FindAll(connection.GetColumns(catalog, schema, table), info => column == null || TextHelpers.vs(info.GetColumnName(), column));
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return connection.GetProcedures(catalog, schema, procedure);
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return connection.GetProcedureParameters(catalog, schema, procedure);
		}

		public override DbOption GetDbOption() {
			return new DbOption(ProviderRegistry.Y);
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new DataStatement(connection, query);
		}

		public override void TestConnection() {
			ScriptRunner.Run(connection, "SYS_CONNECT.RSD", "GET", new dSO(), null, null, null);
		}

		public override void Connect() {
		}

		public override void Disconnect() {
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			Bind(query.GetStatement(), commandParameters ?? statement.GetQueryParameters());
			string table = query.GetStatement().GetTableName();
			StatementType type = query.GetStatementType();
			if(query.IsStoredProcedure()) {
				return Exec(table, query);
			}
			if(Scripts.Get(table + ".RSD") == null) {
				throw new ProviderException("500", "The table [" + table + "] does not exist.");
			}
			if(type == StatementType.SELECT) {
				SqlQueryStatement applied = (SqlQueryStatement)query.GetSelect().Clone();
				applied.SetCriteria(RowFilter.Without(applied.GetCriteria(), c => Sent(c, table)));
				return RowFilter.Apply(new RowsResultSet(connection, Scripts.Columns(table, !applied.IsAsteriskQuery()), Select(table, query), -1), applied);
			}
			string method = type == StatementType.INSERT ? "POST" : type == StatementType.UPDATE ? "MERGE" : type == StatementType.DELETE ? "DELETE" : null;
			if(method == null) {
				throw new ProviderException("500", "The statement " + type + " is not supported.");
			}
			List<NamedValueItem> rows = new List<NamedValueItem>();
			ColumnInfo key = Array.Find(Scripts.Columns(table, false), c => c.GetIsKey());
			List<string> keys = null;
			SqlConditionNode where = query.GetStatement().GetCriteria();
			if(type == StatementType.DELETE && where != null) {
				// The rows a WHERE on another user's list names (Following_Screen_Name) are not the account's to delete.
				RowFilter.Matches(where, name => Array.Exists(Scripts.Columns(table, true), c => TextHelpers.vs(c.GetColumnName(), name) && TextHelpers.vx(c.GetExtraInfo("other:reflectvalue"), false) && !TextHelpers.lk(c.GetReference()))
					? throw new ProviderException("500", "A DELETE changes only the authenticated account's own rows; the column [" + name + "] names another user's.") : (object)null);
			}
			if(type == StatementType.DELETE && where != null && key != null) {
				// The keys are those of the rows the WHERE reads, so a key the account does not hold is not run nor counted.
				keys = new List<string>();
				SqlParser read = SqlParser.Parse("SELECT * FROM " + table);
				read.GetSelect().SetCriteria(where);
				IResultSet found = ExecuteQuery(new DataStatement(connection, new SQLQuery(read, 0)), null, behavior);
				while(found.Next()) {
					keys.Add(Convert.ToString(found.GetValue(Array.FindIndex(found.GetMetadata(), c => TextHelpers.vs(c.GetColumnName(), key.GetColumnName())))));
				}
			}
			foreach(string value in keys ?? new List<string> { null }) {
				NamedValueItem input = new dSO();
				if(value != null) {
					input.Jo(key.GetColumnName(), value);
				}
				ScriptRunner.Run(connection, table + ".RSD", method, input, query, new PageState(), rows);
			}
			List<NamedValueItem> data = rows.FindAll(row => row.WA("@affectedrows") == null);
			int affected = rows.Count - data.Count;
			return new RowsResultSet(connection, Columns(table, data), data, affected > 0 ? affected : data.Count);
		}

		/// <summary>
		/// The rows of a SELECT, page after page (up to its OFFSET and LIMIT where it has no WHERE, ORDER BY, DISTINCT or
		/// function such as COUNT), once for
		/// each value of an OR or IN over a key, input or filterable column that every row must meet, or of each side of an OR
		/// across such columns (the value is the input, and a row lacking the column holds it; a row that another
		/// column's read gave already is given once). A row lacking an input column with a default (List_Id) holds the
		/// default, which the read used.
		/// </summary>
		private List<NamedValueItem> Select(string table, SqlParser query) {
			SqlQueryStatement select = query.GetSelect();
			int offset = Math.Max(select.GetOffset(), 0);
			int limit = select.GetLimit();
			List<NamedValueItem> rows = new List<NamedValueItem>();
			string name = null;
			List<string> names = new List<string>();
			ColumnInfo key = Array.Find(Scripts.Columns(table, false), c => c.GetIsKey());
			Dictionary<string, string> readBy = new Dictionary<string, string>();
			int index = 0;
			foreach(string value in Each(select.GetCriteria(), Scripts.Columns(table, true), names, 2, Each(select.GetCriteria(), Scripts.Columns(table, true), new List<string>(), 1, true) != null) ?? new List<string> { null }) {
				name = names.Count > 0 ? names[index++] : null;
				PageState state = new PageState();
				NamedValueItem input = new dSO();
				if(name != null) {
					input.Jo(name, value);
				}
				string previous = null;
				while(true) {
					List<NamedValueItem> page = new List<NamedValueItem>();
					try {
						ScriptRunner.Run(connection, table + ".RSD", "GET", input, query, state, page);
					} catch(ProviderException error) when(error.Message.StartsWith("HTTP protocol error. 404 ") && Array.Exists(Scripts.Columns(table, true), c => (c.GetIsKey() || TextHelpers.vx(c.GetExtraInfo("other:filterable"), false)) && (TextHelpers.vs(c.GetColumnName(), name) || StatementHelpers.uI(select.GetCriteria(), c.GetColumnName()) != null))) {
						// No row has the key or user the request names: none.
					}
					foreach(NamedValueItem row in page) {
						foreach(ColumnInfo reflected in Array.FindAll(Scripts.Columns(table, false), c => TextHelpers.vx(c.GetExtraInfo("other:reflectvalue"), false) && !TextHelpers.lk(c.GetExtraInfo("info:default")) && !TextHelpers.vs(c.GetColumnName(), name) && TextHelpers.lk(row.WA(c.GetColumnName())))) {
							row.Jo(reflected.GetColumnName(), reflected.GetExtraInfo("info:default"));
						}
						string by;
						if(name != null && key != null && readBy.TryGetValue(row.WA(key.GetColumnName()) ?? "", out by) && !TextHelpers.vs(by, name)) {
							continue;
						}
						if(name == null || row.Wc(name) == 0 || TextHelpers.vs(row.WA(name), value)) {
							if(name != null && row.Wc(name) == 0) {
								row.Jo(name, value);
							}
							if(name != null && key != null && !TextHelpers.lk(row.WA(key.GetColumnName())) && !readBy.ContainsKey(row.WA(key.GetColumnName()))) {
								readBy[row.WA(key.GetColumnName())] = name;
							}
							rows.Add(row);
						}
					}
					string next = page.Count == 0 ? null : page[page.Count - 1].WA("rows@next");
					if(TextHelpers.lk(next) || next == previous || TextHelpers.TY(next, "|")[0] == "0" || (limit >= 0 && select.GetCriteria() == null && select.GetOrderBy().Count == 0 && !select.IsDistinct() && (select.GetColumns() == null || !new List<SqlColumn>(select.GetColumns()).Exists(c => c is SqlFormulaColumn)) && rows.Count >= offset + limit)) {
						break;
					}
					input.Jo("rows@next", next);
					previous = next;
				}
			}
			return rows;
		}

		/// <summary>Whether a condition is on an input (sent, the rows do not hold it): = or IN; another comparison is refused, as is one that a column's own operators do not list.</summary>
		private static bool Sent(SqlCriteria condition, string table) {
			SqlColumn column = condition.GetLeft() as SqlColumn;
			if(column != null) {
				Takes(Scripts.Columns(table, true), column.GetColumnName(), condition.GetOperator());
			}
			if(column == null || !Array.Exists(Scripts.Columns(table, true), c => TextHelpers.vs(c.GetColumnName(), column.GetColumnName()) && TextHelpers.vx(c.GetExtraInfo("IsPseudoColumn"), false))) {
				return false;
			}
			if(condition.GetOperator() != ComparisonType.EQUAL && condition.GetOperator() != ComparisonType.IN) {
				throw new ProviderException("500", "The input [" + column.GetColumnName() + "] takes only = or IN.");
			}
			return true;
		}

		/// <summary>Refuses a comparison that the column's own operators (other:supportedoperators) do not list.</summary>
		private static void Takes(ColumnInfo[] columns, string column, ComparisonType op) {
			ColumnInfo info = Array.Find(columns, c => TextHelpers.vs(c.GetColumnName(), column) && !TextHelpers.lk(c.GetExtraInfo("other:supportedoperators")));
			if(info != null && !StatementHelpers.uB(info.GetExtraInfo("other:supportedoperators"), op)) {
				throw new ProviderException("500", "The column [" + column + "] takes only " + info.GetExtraInfo("other:supportedoperators") + ".");
			}
		}

		/// <summary>
		/// The values (at least the least given) of an OR of equalities or an IN over a key, input or filterable column that
		/// every row meets (through ANDs), or of an OR whose every side names rows so, with each value's column in names;
		/// else null. An OR of which one side names rows and another does not is refused unless such an = (named) names
		/// the rows read, since the table's default rows would miss the side's.
		/// </summary>
		private static List<string> Each(SqlConditionNode condition, ColumnInfo[] columns, List<string> names, int least, bool named) {
			SqlCondition pair = condition as SqlCondition;
			if(pair != null && pair.GetLogicOp() == SqlLogicalOperator.And) {
				return Each(pair.GetLeft() as SqlConditionNode, columns, names, least, named) ?? Each(pair.GetRight() as SqlConditionNode, columns, names, least, named);
			}
			List<string> values = new List<string>();
			string column = null;
			bool taken = condition != null && Equalities(condition, values, ref column);
			if(!taken && pair != null && pair.GetLogicOp() == SqlLogicalOperator.Or) {
				List<string> sides = new List<string>();
				List<string> left = Each(pair.GetLeft() as SqlConditionNode, columns, sides, 1, named), right = Each(pair.GetRight() as SqlConditionNode, columns, sides, 1, named);
				if(left != null && right != null) {
					names.AddRange(sides);
					left.AddRange(right);
					return left;
				}
				if((left != null || right != null) && !named) {
					throw new ProviderException("500", "An OR between a condition that names rows by a key or lookup column and one that does not is not supported: the rows the table lists by default would miss the rows the first names.");
				}
				return null;
			}
			if(!taken || values.Count < least) {
				return null;
			}
			Takes(columns, column, values.Count > 1 ? ComparisonType.IN : ComparisonType.EQUAL);
			if(!Array.Exists(columns, c => TextHelpers.vs(c.GetColumnName(), column)
				&& (c.GetIsKey() || TextHelpers.vx(c.GetExtraInfo("IsPseudoColumn"), false) || TextHelpers.vx(c.GetExtraInfo("other:reflectvalue"), false) || TextHelpers.vx(c.GetExtraInfo("other:filterable"), false)))) {
				return null;
			}
			names.AddRange(values.ConvertAll(value => column));
			return values;
		}

		/// <summary>Whether a condition is only equalities and INs over one column (joined by OR), whose values it adds.</summary>
		private static bool Equalities(SqlConditionNode condition, List<string> values, ref string column) {
			SqlCondition pair = condition as SqlCondition;
			if(pair != null) {
				return pair.GetLogicOp() == SqlLogicalOperator.Or && Equalities(pair.GetLeft() as SqlConditionNode, values, ref column) && Equalities(pair.GetRight() as SqlConditionNode, values, ref column);
			}
			SqlCriteria criteria = condition as SqlCriteria;
			SqlColumn left = criteria == null ? null : criteria.GetLeft() as SqlColumn;
			if(left == null || (column != null && !TextHelpers.vs(column, left.GetColumnName())) || criteria.GetRight() == null) {
				return false;
			}
			column = left.GetColumnName();
			SqlExpressionList list = criteria.GetRight() as SqlExpressionList;
			bool taken = criteria.GetOperator() == ComparisonType.IN && list != null || criteria.GetOperator() == ComparisonType.EQUAL && criteria.GetRight().IsEvaluatable();
			foreach(SqlExpression item in !taken ? new SqlExpression[0] : list != null ? list.GetExprList() : new[] { criteria.GetRight() }) {
				if(!values.Contains(item.Evaluate().GetValueAsString(null))) {
					values.Add(item.Evaluate().GetValueAsString(null));
				}
			}
			return taken;
		}

		/// <summary>EXEC: the procedure's script with the arguments (@name = value) and its inputs' defaults; its outputs are the columns.</summary>
		private IResultSet Exec(string procedure, SqlParser query) {
			string file = procedure + ".MIROREL";
			string script = Scripts.Get(file);
			if(script == null) {
				throw new ProviderException("500", "The procedure [" + procedure + "] does not exist.");
			}
			NamedValueItem input = new dSO();
			foreach(SqlColumn argument in query.GetStatement().GetColumns()) {
				input.Jo(argument.GetColumnName().TrimStart('@'), argument.GetValueExpr().Evaluate().GetValueAsString(null));
			}
			List<ColumnInfo> outputs = new List<ColumnInfo>();
			foreach(Match element in Regex.Matches(script, "<(input|output)\\s([^>]*?)/>")) {
				Dictionary<string, string> values = Scripts.Values(element.Groups[2].Value);
				string name = Scripts.Value(values, "name");
				if(element.Groups[1].Value == "output") {
					outputs.Add(new ColumnInfo(name, 16, 2000));
				} else if(values.ContainsKey("default") && TextHelpers.lk(input.WA(name))) {
					input.Jo(name, values["default"]);
				}
			}
			List<NamedValueItem> rows = new List<NamedValueItem>();
			ScriptRunner.Run(connection, file, "GET", input, query, new PageState(), rows);
			return new RowsResultSet(connection, outputs.Count > 0 ? outputs.ToArray() : Columns(null, rows), rows, rows.Count);
		}

		/// <summary>The columns of written rows: the table's that they have, else every name they have.</summary>
		private ColumnInfo[] Columns(string table, List<NamedValueItem> rows) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(NamedValueItem row in rows) {
				foreach(string name in row.Wp()) {
					if(name.StartsWith("@") || name.Contains("@next") || columns.Exists(column => TextHelpers.vs(column.GetColumnName(), name))) {
						continue;
					}
					ColumnInfo info = table == null ? null : Array.Find(connection.GetColumns(null, null, table), item => TextHelpers.vs(item.GetColumnName(), name));
					columns.Add(info ?? new ColumnInfo(name, 16, 2000));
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

	/// <summary>A layer of the chain between the provider's layers (passes every call on).</summary>
	internal class pIn : ProxyIDataAccess {
		public pIn(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>A layer of the chain between the provider's layers (passes every call on).</summary>
	internal class ew : ProxyIDataAccess {
		public ew(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The layer the enhanced-query chain adds (passes every call on; the bottom layer keeps the rows the conditions hold for).</summary>
	internal class EnhancedQueryDataAccess : ProxyIDataAccess {
		public EnhancedQueryDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>The top layer of the chain (passes every call on).</summary>
	internal class Yp : ProxyIDataAccess {
		public Yp(IDataConnection connection, IDataAccess next) : base(connection, next) {
		}
	}

	/// <summary>
	/// Runs a part of a table script (mirorel:script of a method, or the whole script when it has no such parts): set
	/// (a value of the settings, or of an item "item.name"; a value "[item.name | def('x')]" reads an item's value),
	/// call (runs an operation, ProviderRegistry.l, with the settings; each row it commits is the item its output names while the
	/// steps inside run), push (gives an item as a row: the one named, else the call's row), throw (an error with the
	/// code and text given). Operations no part holds (core*) are refused.
	/// </summary>
	internal static class ScriptRunner {
		private static readonly Regex Tags = new Regex("<(/?)mirorel:(\\w+)((?:\\s+[\\w:#]+\\s*=\\s*(?:\"[^\"]*\"|'[^']*'|[^\\s/>]+))*)\\s*(/?)>");
		private static readonly Regex Reference = new Regex("^\\[(\\w+)\\.([\\w:#@]+)\\s*(?:\\|\\s*def\\('([^']*)'\\))?\\]$");

		public static void Run(TwitterDataConnection connection, string file, string method, NamedValueItem settings, SqlParser query, PageState state, List<NamedValueItem> rows) {
			string script = Scripts.Get(file);
			Node root = Parse(script);
			Node body = root.Children.Find(node => node.Name == "script" && TextHelpers.vs(node.Attribute("method"), method));
			if(body == null) {
				if(root.Children.Exists(node => node.Name == "script" && node.Attribute("method") != null)) {
					throw new ProviderException("500", "The table [" + Scripts.Title(script) + "] does not support the method " + method + ".");
				}
				body = root;
			}
			Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			objects["connection"] = connection;
			objects["query"] = query;
			objects["statestore"] = state ?? new PageState();
			Dictionary<string, NamedValueItem> items = new Dictionary<string, NamedValueItem>(StringComparer.OrdinalIgnoreCase);
			Steps(body, settings, items, objects, rows ?? new List<NamedValueItem>());
		}

		private static void Steps(Node parent, NamedValueItem settings, Dictionary<string, NamedValueItem> items, Dictionary<string, object> objects, List<NamedValueItem> rows) {
			foreach(Node step in parent.Children) {
				switch(step.Name) {
					case "set":
						Set(step, settings, items);
						break;
					case "throw":
						throw new ProviderException(step.Attribute("code"), step.Attribute("desc"));
					case "push":
						if(step.Attribute("op") != null) {
							Operation(step.Attribute("op"));
						}
						string name = step.Attribute("item") ?? "#row";
						NamedValueItem item;
						if(items.TryGetValue(name, out item)) {
							NamedValueItem row = new dSO();
							TextHelpers.Cx(item, row, true);
							rows.Add(row);
						}
						break;
					case "call":
						ITwitterOperation operation = Operation(step.Attribute("op"));
						string output = step.Attribute("output") ?? step.Attribute("out") ?? "out";
						NamedValueItem input = new dSO();
						TextHelpers.Cx(settings, input, true);
						operation.tD(new OperationContext(input, objects, row => {
							items[output] = row;
							items["#row"] = row;
							Steps(step, settings, items, objects, rows);
						}));
						break;
				}
			}
		}

		private static void Set(Node step, NamedValueItem settings, Dictionary<string, NamedValueItem> items) {
			string attribute = step.Attribute("attr");
			string value = step.Attribute("value");
			Match reference = Reference.Match(value ?? "");
			if(reference.Success) {
				NamedValueItem item;
				value = items.TryGetValue(reference.Groups[1].Value, out item) ? item.WA(reference.Groups[2].Value) : null;
				if(value == null && reference.Groups[3].Success) {
					value = reference.Groups[3].Value;
				}
			}
			int dot = attribute.IndexOf('.');
			if(dot < 0) {
				settings.Jo(attribute, value);
				return;
			}
			string name = attribute.Substring(0, dot);
			NamedValueItem target;
			if(!items.TryGetValue(name, out target)) {
				target = new dSO();
				items[name] = target;
			}
			target.Jo(attribute.Substring(dot + 1), value);
		}

		/// <summary>The operation a script names ("twitteradoOperation": ProviderRegistry.l's MELMETRO.TWITTERADOOPS.OPERATION).</summary>
		private static ITwitterOperation Operation(string name) {
			const string Prefix = "twitterado";
			Type type = null;
			if(name != null && name.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)) {
				type = ProviderRegistry.l.R("MELMETRO." + Prefix.ToUpperInvariant() + "OPS." + name.Substring(Prefix.Length).ToUpperInvariant());
			}
			if(type == null) {
				throw new ProviderException("500", "The operation [" + name + "] is not supported.");
			}
			return (ITwitterOperation)Activator.CreateInstance(type);
		}

		private static Node Parse(string script) {
			Node root = new Node("root", "");
			Stack<Node> open = new Stack<Node>();
			open.Push(root);
			foreach(Match tag in Tags.Matches(script)) {
				if(tag.Groups[1].Value == "/") {
					if(open.Count > 1) {
						open.Pop();
					}
					continue;
				}
				Node node = new Node(tag.Groups[2].Value, tag.Groups[3].Value);
				if(node.Name == "info") {
					if(tag.Groups[4].Value != "/") {
						open.Push(new Node("info", ""));
					}
					continue;
				}
				if(open.Peek().Name != "info") {
					open.Peek().Children.Add(node);
				}
				if(tag.Groups[4].Value != "/") {
					open.Push(node);
				}
			}
			Node script0 = root.Children.Find(node => node.Name == "script");
			return script0 != null && script0.Attribute("method") == null ? script0 : root;
		}

		private sealed class Node {
			public readonly string Name;
			public readonly List<Node> Children = new List<Node>();
			private readonly Dictionary<string, string> attributes;

			public Node(string name, string attributes) {
				Name = name;
				this.attributes = Scripts.Values(attributes);
			}

			public string Attribute(string name) {
				return Scripts.Value(attributes, name);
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

	/// <summary>
	/// Rows as a result set: each column's value is the row's value under the column's alias or name, as the column's
	/// type (a boolean, an integer, a time by the provider's date formats, DbOptions.DateTimeConversionFormats; text
	/// that is none of these stays text).
	/// </summary>
	internal sealed class RowsResultSet : IResultSet {
		private readonly TwitterDataConnection connection;
		private readonly ColumnInfo[] columns;
		private readonly List<NamedValueItem> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowsResultSet(TwitterDataConnection connection, ColumnInfo[] columns, List<NamedValueItem> rows, int rowsAffected) {
			this.connection = connection;
			this.columns = columns;
			this.rows = rows;
			this.rowsAffected = rowsAffected;
		}

		public bool Previous() { return Absolute(position - 1); }
		public bool Next() { return Absolute(position + 1); }

		public bool Absolute(int row) {
			position = Math.Max(-1, Math.Min(row, rows.Count));
			return position >= 0 && position < rows.Count;
		}

		public void Close() { }
		public ColumnInfo[] GetMetadata() { return columns; }

		public object GetValue(int colIndex) {
			return GetValue(colIndex, columns[colIndex].GetDataType());
		}

		public object GetValue(int colIndex, int dataType) {
			NamedValueItem row = rows[position];
			string value = row.Wc(columns[colIndex].GetColumnName()) > 0 ? row.WA(columns[colIndex].GetColumnName()) : row.WA(columns[colIndex].GetColumnAlias());
			if(value == null) {
				return null;
			}
			switch(dataType) {
				case 3:
					bool flag;
					return bool.TryParse(value, out flag) ? (object)flag : value;
				case 11:
					int number;
					return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (object)number : value;
				case 12:
					long big;
					return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out big) ? (object)big : value;
				case 5:
				case 6:
					DateTime time;
					return Time(value, out time) ? (object)time : value;
				default:
					return value;
			}
		}

		/// <summary>A time by the provider's formats ("UNIXMILIS": milliseconds since 1970; zzzz: the offset, +0000).</summary>
		private bool Time(string value, out DateTime time) {
			string[] formats = connection.GetDbOption(DbOptions.DateTimeConversionFormats) as string[] ?? new string[0];
			foreach(string format in formats) {
				long milliseconds;
				if(format == "UNIXMILIS") {
					if(long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out milliseconds)) {
						time = DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime;
						return true;
					}
					continue;
				}
				DateTimeOffset parsed;
				string text = Regex.Replace(value, "([+-]\\d\\d)(\\d\\d)(?=\\s|$)", "$1:$2");
				if(DateTimeOffset.TryParseExact(text, format.Replace("zzzz", "zzz"), CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed)) {
					time = parsed.UtcDateTime;
					return true;
				}
			}
			return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time);
		}

		public int GetColumnCount() { return columns.Length; }
		public int GetRowsAffected() { return rowsAffected; }
		public void AddNextPageWatcher(INextPageWatcher watcher) { }
	}
}
