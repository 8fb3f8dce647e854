using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace rto220B {
	/// <summary>
	/// The bottom layer of the provider's data-access chain (dYB.H): a statement runs through the part of its table's
	/// script for its method (SELECT: GET, INSERT: POST, UPDATE: MERGE, DELETE: DELETE; EXEC: the procedure's script),
	/// which runs the provider's operations (dYB.l). A SELECT reads page after page while its rows name a next page
	/// ("rows@next"; a cursor of 0 is the last page), keeps the rows its conditions hold for (those on columns the rows
	/// have) and applies OFFSET and LIMIT. Tables, columns and procedures come from the connection; the connection test
	/// runs the Sys_Connect script.
	/// </summary>
	internal class pIc : ProxyIDataAccess {
		private readonly qe connection;

		public pIc(IDataConnection connection, IDataAccess next) : base(connection, next) {
			this.connection = (qe)connection;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			return Array.FindAll(connection.GetTables(catalog, schema, table), info => types == null || types.Length == 0 || Array.Exists(types, type => GO.vs(type, info.GetTableType())));
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			return Array.FindAll(connection.GetColumns(catalog, schema, table), info => column == null || GO.vs(info.GetColumnName(), column));
		}

		public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return connection.GetProcedures(catalog, schema, procedure);
		}

		public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return connection.GetProcedureParameters(catalog, schema, procedure);
		}

		public override DbOption GetDbOption() {
			return new DbOption(dYB.Y);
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
				throw new TB("500", "The table [" + table + "] does not exist.");
			}
			if(type == StatementType.SELECT) {
				return new RowsResultSet(connection, Selected(table, query), Select(table, query), -1);
			}
			string method = type == StatementType.INSERT ? "POST" : type == StatementType.UPDATE ? "MERGE" : type == StatementType.DELETE ? "DELETE" : null;
			if(method == null) {
				throw new TB("500", "The statement " + type + " is not supported.");
			}
			List<dSB> rows = new List<dSB>();
			ScriptRunner.Run(connection, table + ".RSD", method, new dSO(), query, new ZV(), rows);
			List<dSB> data = rows.FindAll(row => row.WA("@affectedrows") == null);
			int affected = rows.Count - data.Count;
			return new RowsResultSet(connection, Columns(table, data), data, affected > 0 ? affected : data.Count);
		}

		/// <summary>The rows of a SELECT, page after page, kept by its conditions, cut by its OFFSET and LIMIT.</summary>
		private List<dSB> Select(string table, SqlParser query) {
			SqlQueryStatement select = query.GetSelect();
			int offset = Math.Max(select.GetOffset(), 0);
			int limit = select.GetLimit();
			List<dSB> rows = new List<dSB>();
			ZV state = new ZV();
			dSB input = new dSO();
			string previous = null;
			while(true) {
				List<dSB> page = new List<dSB>();
				ScriptRunner.Run(connection, table + ".RSD", "GET", input, query, state, page);
				foreach(dSB row in page) {
					if(query.GetStatement().GetCriteria() == null || Matches(query.GetStatement().GetCriteria(), row)) {
						rows.Add(row);
					}
				}
				string next = page.Count == 0 ? null : page[page.Count - 1].WA("rows@next");
				if(GO.lk(next) || next == previous || GO.TY(next, "|")[0] == "0" || (limit >= 0 && rows.Count >= offset + limit)) {
					break;
				}
				input.Jo("rows@next", next);
				previous = next;
			}
			List<dSB> cut = new List<dSB>();
			for(int i = offset; i < rows.Count && (limit < 0 || cut.Count < limit); i++) {
				cut.Add(rows[i]);
			}
			return cut;
		}

		/// <summary>EXEC: the procedure's script with the arguments (@name = value) and its inputs' defaults; its outputs are the columns.</summary>
		private IResultSet Exec(string procedure, SqlParser query) {
			string file = procedure + ".MIROREL";
			string script = Scripts.Get(file);
			if(script == null) {
				throw new TB("500", "The procedure [" + procedure + "] does not exist.");
			}
			dSB input = new dSO();
			foreach(SqlColumn argument in query.GetStatement().GetColumns()) {
				input.Jo(argument.GetColumnName().TrimStart('@'), argument.GetValueExpr().Evaluate().GetValueAsString(null));
			}
			List<ColumnInfo> outputs = new List<ColumnInfo>();
			foreach(Match element in Regex.Matches(script, "<(input|output)\\s([^>]*?)/>")) {
				Dictionary<string, string> values = Scripts.Values(element.Groups[2].Value);
				string name = Scripts.Value(values, "name");
				if(element.Groups[1].Value == "output") {
					outputs.Add(new ColumnInfo(name, 16, 2000));
				} else if(values.ContainsKey("default") && GO.lk(input.WA(name))) {
					input.Jo(name, values["default"]);
				}
			}
			List<dSB> rows = new List<dSB>();
			ScriptRunner.Run(connection, file, "GET", input, query, new ZV(), rows);
			return new RowsResultSet(connection, outputs.Count > 0 ? outputs.ToArray() : Columns(null, rows), rows, rows.Count);
		}

		/// <summary>The columns a SELECT gives: the table's for *, else each column named (with its alias).</summary>
		private ColumnInfo[] Selected(string table, SqlParser query) {
			ColumnInfo[] known = Scripts.Columns(table, true);
			List<ColumnInfo> selected = new List<ColumnInfo>();
			foreach(SqlColumn column in query.GetStatement().GetColumns()) {
				if(column is SqlWildcardColumn) {
					selected.AddRange(connection.GetColumns(null, null, table));
					continue;
				}
				ColumnInfo info = Array.Find(known, item => GO.vs(item.GetColumnName(), column.GetColumnName()));
				string name = info == null ? column.GetColumnName() : info.GetColumnName();
				selected.Add(new ColumnInfo(name, GO.vD(column.GetAlias(), name), info == null ? 16 : info.GetDataType(), info == null ? 2000 : info.GetColumnSize()));
			}
			return selected.ToArray();
		}

		/// <summary>The columns of written rows: the table's that they have, else every name they have.</summary>
		private ColumnInfo[] Columns(string table, List<dSB> rows) {
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(dSB row in rows) {
				foreach(string name in row.Wp()) {
					if(name.StartsWith("@") || name.Contains("@next") || columns.Exists(column => GO.vs(column.GetColumnName(), name))) {
						continue;
					}
					ColumnInfo info = table == null ? null : Array.Find(connection.GetColumns(null, null, table), item => GO.vs(item.GetColumnName(), name));
					columns.Add(info ?? new ColumnInfo(name, 16, 2000));
				}
			}
			return columns.ToArray();
		}

		/// <summary>
		/// Whether a row meets a condition: comparisons of a column with values (as numbers when both are numbers, else
		/// as text), IN, IS [NOT] NULL, LIKE, AND, OR and NOT; a condition on a column the row does not have holds.
		/// </summary>
		private static bool Matches(SqlConditionNode condition, dSB row) {
			SqlCondition pair = condition as SqlCondition;
			if(pair != null) {
				bool left = Matches(pair.GetLeft() as SqlConditionNode, row);
				bool right = Matches(pair.GetRight() as SqlConditionNode, row);
				return pair.GetLogicOp() == SqlLogicalOperator.Or ? left || right : left && right;
			}
			if(condition is SqlConditionNot) {
				return !Matches(((SqlConditionNot)condition).GetCondition(), row);
			}
			SqlCriteria criteria = condition as SqlCriteria;
			SqlColumn column = criteria == null ? null : criteria.GetLeft() as SqlColumn;
			if(column == null || row.Wc(column.GetColumnName()) == 0) {
				return true;
			}
			string value = row.WA(column.GetColumnName());
			ComparisonType op = criteria.GetOperator();
			if(op == ComparisonType.IS || op == ComparisonType.IS_NOT) {
				return (value == null) == (op == ComparisonType.IS);
			}
			if(op == ComparisonType.IN || op == ComparisonType.NOT_IN) {
				bool found = false;
				SqlExpressionList list = criteria.GetRight() as SqlExpressionList;
				if(list != null) {
					foreach(SqlExpression item in list.GetExprList()) {
						found = found || Compare(value, item.Evaluate().GetValueAsString(null)) == 0;
					}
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
				case ComparisonType.LIKE: return Regex.IsMatch(value, "^" + Regex.Escape(other).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				default: return true;
			}
		}

		private static int Compare(string value, string other) {
			decimal a, b;
			if(value != null && other != null && decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && decimal.TryParse(other, NumberStyles.Float, CultureInfo.InvariantCulture, out b)) {
				return a.CompareTo(b);
			}
			return string.Compare(value, other, StringComparison.OrdinalIgnoreCase);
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
	internal class dpS : ProxyIDataAccess {
		public dpS(IDataConnection connection, IDataAccess next) : base(connection, next) {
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
	/// call (runs an operation, dYB.l, with the settings; each row it commits is the item its output names while the
	/// steps inside run), push (gives an item as a row: the one named, else the call's row), throw (an error with the
	/// code and text given). Operations no part holds (core*) are refused.
	/// </summary>
	internal static class ScriptRunner {
		private static readonly Regex Tags = new Regex("<(/?)mirorel:(\\w+)((?:\\s+[\\w:#]+\\s*=\\s*(?:\"[^\"]*\"|'[^']*'|[^\\s/>]+))*)\\s*(/?)>");
		private static readonly Regex Reference = new Regex("^\\[(\\w+)\\.([\\w:#@]+)\\s*(?:\\|\\s*def\\('([^']*)'\\))?\\]$");

		public static void Run(qe connection, string file, string method, dSB settings, SqlParser query, ZV state, List<dSB> rows) {
			string script = Scripts.Get(file);
			Node root = Parse(script);
			Node body = root.Children.Find(node => node.Name == "script" && GO.vs(node.Attribute("method"), method));
			if(body == null) {
				if(root.Children.Exists(node => node.Name == "script" && node.Attribute("method") != null)) {
					throw new TB("500", "The table [" + Scripts.Title(script) + "] does not support the method " + method + ".");
				}
				body = root;
			}
			Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			objects["connection"] = connection;
			objects["query"] = query;
			objects["statestore"] = state ?? new ZV();
			Dictionary<string, dSB> items = new Dictionary<string, dSB>(StringComparer.OrdinalIgnoreCase);
			Steps(body, settings, items, objects, rows ?? new List<dSB>());
		}

		private static void Steps(Node parent, dSB settings, Dictionary<string, dSB> items, Dictionary<string, object> objects, List<dSB> rows) {
			foreach(Node step in parent.Children) {
				switch(step.Name) {
					case "set":
						Set(step, settings, items);
						break;
					case "throw":
						throw new TB(step.Attribute("code"), step.Attribute("desc"));
					case "push":
						if(step.Attribute("op") != null) {
							Operation(step.Attribute("op"));
						}
						string name = step.Attribute("item") ?? "#row";
						dSB item;
						if(items.TryGetValue(name, out item)) {
							dSB row = new dSO();
							GO.Cx(item, row, true);
							rows.Add(row);
						}
						break;
					case "call":
						Um operation = Operation(step.Attribute("op"));
						string output = step.Attribute("output") ?? step.Attribute("out") ?? "out";
						dSB input = new dSO();
						GO.Cx(settings, input, true);
						operation.tD(new dFT(input, objects, row => {
							items[output] = row;
							items["#row"] = row;
							Steps(step, settings, items, objects, rows);
						}));
						break;
				}
			}
		}

		private static void Set(Node step, dSB settings, Dictionary<string, dSB> items) {
			string attribute = step.Attribute("attr");
			string value = step.Attribute("value");
			Match reference = Reference.Match(value ?? "");
			if(reference.Success) {
				dSB item;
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
			dSB target;
			if(!items.TryGetValue(name, out target)) {
				target = new dSO();
				items[name] = target;
			}
			target.Jo(attribute.Substring(dot + 1), value);
		}

		/// <summary>The operation a script names ("twitteradoOperation": dYB.l's MELMETRO.TWITTERADOOPS.OPERATION).</summary>
		private static Um Operation(string name) {
			const string Prefix = "twitterado";
			Type type = null;
			if(name != null && name.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)) {
				type = dYB.l.R("MELMETRO." + Prefix.ToUpperInvariant() + "OPS." + name.Substring(Prefix.Length).ToUpperInvariant());
			}
			if(type == null) {
				throw new TB("500", "The operation [" + name + "] is not supported.");
			}
			return (Um)Activator.CreateInstance(type);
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
		private readonly qe connection;
		private readonly ColumnInfo[] columns;
		private readonly List<dSB> rows;
		private readonly int rowsAffected;
		private int position = -1;

		public RowsResultSet(qe connection, ColumnInfo[] columns, List<dSB> rows, int rowsAffected) {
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
			dSB row = rows[position];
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
