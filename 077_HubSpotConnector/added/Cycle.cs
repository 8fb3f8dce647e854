// The cycle the part's registered operations run in, written from their callers: the bottom layer of the data
// access (CoreDataAccess) runs LISTTABLES, LISTCOLUMNS and SELECT of the connection's schema; an operation is
// configured from its context (ConnectorBase), a table's columns are listed from its metadata request
// (MetadataTableBase) and a SELECT is sent page by page (PagedSelectBase). Requests go through the part's HTTP request operation
// (PagedQueryExecutor, JSON rows) in Runtime.cs.
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace HubSpotConnector {
	/// <summary>
	/// The bottom layer of the data access: it answers the catalog and runs statements through the operations
	/// HubSpotFactory registers for the connection's schema (LISTTABLES, LISTCOLUMNS and SELECT).
	/// </summary>
	public partial class CoreDataAccess {
		private DataConnection Connection {
			get { return (DataConnection)_connObj; }
		}

		/// <summary>The operation registered under the schema's prefix (the V3 one where HubSpotV4 has none).</summary>
		private object Operation(string name) {
			string schema = StringHelper.ov(Connection.GetConnectionProperty("schema"), "HubSpotV3");
			string prefix = StringHelper.oE(schema, "HubSpot") ? "MELMETRO.HUBSPOTADOOPS." : StringHelper.oE(schema, "HubSpotV4") ? "MELMETRO.HUBSPOTV4ADOOPS." : "MELMETRO.HUBSPOTV3ADOOPS.";
			Type type;
			if (!HubSpotFactory.operationTypes.TryGetValue(prefix + name, out type) && !HubSpotFactory.operationTypes.TryGetValue("MELMETRO.HUBSPOTV3ADOOPS." + name, out type)) {
				throw new NotSupportedException("The schema " + schema + " has no " + name + " operation.");
			}
			return Activator.CreateInstance(type);
		}

		/// <summary>The operation, where it stands on the base that runs here (the legacy schema's operations do not).</summary>
		private static object Written(object operation, Type type) {
			if (!type.IsInstanceOfType(operation)) {
				throw new NotSupportedException("Running " + operation.GetType().Name + " (an operation of the legacy HubSpot schema) is not in this part: only the HubSpotV3 and HubSpotV4 operations run here.");
			}
			return operation;
		}

		/// <summary>
		/// A context for an operation: the connection and the statement as objects, the input item, and the settings
		/// (the connection's properties, with its access token as "token").
		/// </summary>
		private ActionContext Context(ResultRow input, SqlParser query) {
			ResultRow settings = new ResultRow();
			foreach (KeyValuePair<string, object> property in Connection.ConnectionProperties) {
				if (property.Value is string) {
					settings.KK(property.Key, (string)property.Value);
				}
			}
			settings.KK("token", Connection.GetConnectionProperty("OAuthAccessToken"));
			ActionContext context = new ActionContext(Connection, input, settings);
			context.Rb("query", query);
			return context;
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			ResultRow input = new ResultRow();
			input.KK("types", types == null ? "" : string.Join(",", types));
			ActionContext context = Context(input, null);
			((HubSpotSchemaReader2)Written(Operation("LISTTABLES"), typeof(HubSpotSchemaReader2))).BuildSchema(context);
			List<TableInfo> tables = new List<TableInfo>();
			foreach (ResultRow row in context.Output()) {
				if (table == null || StringHelper.oE(table, row.Oc("TableName"))) {
					tables.Add(new TableInfo(row.Oc("BaseCatalogName"), row.Oc("BaseSchemaName"), row.Oc("TableName"), row.Oc("TableType"), null, row.Oc("Description"), false, Extra(row)));
				}
			}
			return tables.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ResultRow input = new ResultRow();
			input.KK("tablename", table);
			ActionContext context = Context(input, null);
			((MetadataTableBase)Written(Operation("LISTCOLUMNS"), typeof(MetadataTableBase))).Execute(context);
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach (ResultRow row in context.Output()) {
				if (column == null || StringHelper.oE(column, row.Oc("ColumnName"))) {
					columns.Add(Column(columns.Count, row));
				}
			}
			return columns.ToArray();
		}

		/// <summary>A column from a row of the column listing (its other attributes are its extra information).</summary>
		private static ColumnInfo Column(int ordinal, ResultRow row) {
			System.Data.DbType type;
			string typeName = row.Oc("DataTypeName");
			if (StringHelper.oE(typeName, "long")) {
				type = System.Data.DbType.Int64;
			} else if (!Enum.TryParse(typeName, true, out type)) {
				type = System.Data.DbType.String;
			}
			return new ColumnInfo(ordinal, row.Oc("BaseCatalogName"), row.Oc("BaseSchemaName"), row.Oc("TableName"), row.Oc("ColumnName"), (int)type,
				StringHelper.ok(row.Oc("ColumnSize"), 0), 0, 0, false, false, false, true, StringHelper.ob(row.Oc("IsReadOnly"), false),
				StringHelper.ob(row.Oc("IsKey"), false), false, row.Oc("Description"), null, Extra(row));
		}

		private static IList<string> Extra(ResultRow row) {
			List<string> extra = new List<string>();
			foreach (string name in row.WS()) {
				extra.Add(name);
				extra.Add(row.Oc(name));
			}
			return extra;
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new DataStatement(Connection, query);
		}

		/// <summary>
		/// A SELECT runs through the schema's SELECT operation; its rows give the columns the statement names (all of
		/// the table's for "*"). A plain list request (the operation's method "get") sends no ORDER BY or LIMIT, and it
		/// and a search (method "post") send no WHERE where their request builder left a condition out: the engine's row
		/// filter applies these (the ORDER BY where the search did not sort; the OFFSET where a condition was left out,
		/// else it went as the first page's cursor) and the column list to their rows. Other statements run through
		/// operations that are not in this part.
		/// </summary>
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlParser parser = statement.GetQuery().GetQuery();
			SqlStatement sql = parser.GetStatement();
			foreach (SqlValueExpression parameter in sql.GetParameterList()) {
				QueryParameter value = parameters == null ? null : parameters.Get(parameter.GetParameterName());
				if (value != null) {
					parameter.SetParameterValue(value.GetOriginalValue());
				}
			}
			if (parser.GetStatementType() != StatementType.SELECT) {
				throw new NotSupportedException("The " + parser.GetStatementType() + " operations of the HubSpot schemas are not in this part.");
			}
			ActionContext context = Context(new ResultRow(), parser);
			PagedSelectBase operation = (PagedSelectBase)Written(Operation("SELECT"), typeof(PagedSelectBase));
			operation.Execute(context);
			List<ColumnInfo> columns = new List<ColumnInfo>(((PropertyGroup)operation.b).j());
			bool listed = StringHelper.oE((string)operation.K, "get") || StringHelper.oE((string)operation.K, "post");
			if (!listed && parser.GetSelect() != null && !parser.GetSelect().IsAsteriskQuery()) {
				List<ColumnInfo> named = new List<ColumnInfo>();
				foreach (SqlColumn column in sql.GetColumns()) {
					ColumnInfo info = columns.Find(c => StringHelper.oE(c.GetColumnName(), column.GetColumnName()));
					// An aggregate's row holds its value under its alias (its name where it has none); a count is a whole number.
					string name = StringHelper.Qj(column.GetAlias()) ? column.GetColumnName() : column.GetAlias();
					named.Add(info ?? new ColumnInfo(name, StringHelper.oE(column.GetColumnName(), "count") ? (int)System.Data.DbType.Int64 : 0, 0));
				}
				columns = named;
			}
			List<object[]> rows = new List<object[]>();
			foreach (ResultRow row in context.Output()) {
				object[] values = new object[columns.Count];
				for (int i = 0; i < values.Length; i++) {
					values[i] = RowFilter.Typed(row.Oc(columns[i].GetColumnName()), columns[i].GetDataType());
				}
				rows.Add(values);
			}
			if (listed) {
				SqlQueryStatement select = parser.GetSelect();
				SqlExpression offset = select.GetOffsetExpr();
				SqlConditionNode where = select.GetCriteria();
				SqlCollection<SqlOrderSpec> order = select.GetOrderBy();
				if (((QueryTranslator)operation.t).GetUnsupportedItems().Eh() == 0) {
					select.SetOffsetExpr(null);
					select.SetCriteria(null);
				}
				if (StringHelper.oE((string)operation.K, "post") && !((HubSpotQueryBuilder)operation.t).IsSortRejected()) {
					select.SetOrderBy(null);
				}
				try {
					return RowFilter.Apply(columns.ToArray(), rows, select, -1);
				} finally {
					select.SetOffsetExpr(offset);
					select.SetCriteria(where);
					select.SetOrderBy(order);
				}
			}
			return new RowResultSet(columns.ToArray(), rows, -1);
		}
	}

	/// <summary>A statement of the connection: its query, parameters and context variables.</summary>
	internal sealed class DataStatement : IDataStatement {
		private readonly IDataConnection connection;
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private int timeout;
		private bool passThrough;

		public DataStatement(IDataConnection connection, SQLQuery query) {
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
		public void SetQueryParameters(QueryParameterCollection parameters) { this.parameters = parameters; }
		public void Close() { }
		public string[] GetContextVariableNames() { return new List<string>(variables.Keys).ToArray(); }
		public string GetContextVariableValue(string variableName) { string value; return variables.TryGetValue(variableName, out value) ? value : null; }
		public void SetContextVariable(string variableName, string variableValue) { variables[variableName] = variableValue; }
	}

	partial class DataConnection {
		/// <summary>The connection's data access (HubSpotFactory's chain), made once.</summary>
		internal IDataAccess DataAccess() {
			if (dataAccess == null) {
				dataAccess = HubSpotFactory.CreateDataAccess(this, DataAccessOptions.None);
			}
			return dataAccess;
		}

		/// <summary>The tables of a catalog and schema, as the data access lists them.</summary>
		public SchemaTables F(string catalog, string schema, string table, bool refresh) {
			return new SchemaTables(DataAccess().GetTables(catalog, schema, table, null));
		}

		public bool GO(string name, bool defaultValue) {
			return GetBoolProperty(name, defaultValue);
		}

		public bool GetOptionalPropertyBool(string name, bool defaultValue) {
			return GetBoolProperty(name, defaultValue);
		}

		/// <summary>Values the connection keeps between its operations (the account's portal, ...).</summary>
		public global::ConnectionProperties Wj() {
			if (connectionSettings == null) {
				connectionSettings = new global::ConnectionProperties();
			}
			return connectionSettings;
		}

		/// <summary>The schema (the "Schema" property, HubSpotV3 when it is not set).</summary>
		public string Br(bool open) {
			return StringHelper.ov(GetConnectionProperty("schema"), "HubSpotV3");
		}

		/// <summary>The connection names no catalog.</summary>
		public string BB(bool open) {
			return null;
		}
	}

	/// <summary>
	/// A request of the part's REST handler: its method (t), address (IJ), access token (OF; the settings carry the
	/// one the request is signed with) and repeat elements (V), as the item the HTTP request operation reads.
	/// </summary>
	partial class HttpRequestBuilder2 {
		internal readonly ResultRow Request = new ResultRow();

		public HttpRequestBuilder2(ActionContext context) {
		}

		public void t(string method) {
			Request.KK("requesttype", method);
		}

		public void IJ(string url) {
			Request.KK("url", url);
		}

		public void OF(string token) {
		}

		public void V(string path) {
			Request.KI("repeatelement", path.TrimEnd('/'));
		}
	}

	/// <summary>The tables of a schema, found by name (t) without regard to case.</summary>
	public partial class SchemaTables {
		private readonly List<TableInfo> tables = new List<TableInfo>();

		public SchemaTables() {
		}

		public SchemaTables(TableInfo[] tables) {
			this.tables.AddRange(tables);
		}

		public TableInfo t(string name) {
			return tables.Find(table => StringHelper.oE(table.GetTableName(), name));
		}

		public void Add(TableInfo table) {
			tables.Add(table);
		}

		public int Size() {
			return tables.Count;
		}

		public TableInfo ItemAt(int index) {
			return tables[index];
		}

		public TableInfo[] F() {
			return tables.ToArray();
		}
	}

	partial class ActionContext {
		/// <summary>The rows the operation handed on.</summary>
		internal ResultRow[] Output() {
			return rows.ToArray();
		}

		/// <summary>The row being written.</summary>
		public dynamic WM() {
			return output;
		}

		/// <summary>Runs a request of the REST handler (its settings name the request) and hands its rows to the reader.</summary>
		public void CustomJSON(IRequestHandler handler, ResultRow settings, IDefinitionReader reader) {
			GZ(handler, settings, reader, null);
		}

		/// <summary>
		/// A request of the REST handler as the HTTP request operation reads it: its repeat elements
		/// ("repeatelementxpath") and named paths ("elementname", "elementpath") under that operation's names.
		/// </summary>
		internal static ResultRow AsHttpRequest(ResultRow settings) {
			ResultRow request = new ResultRow();
			foreach (string name in settings.WS()) {
				string target = StringHelper.oE(name, "repeatelementxpath") ? "repeatelement" : StringHelper.oE(name, "elementname") ? "staticnames" : StringHelper.oE(name, "elementpath") ? "staticxpaths" : name;
				for (int i = 0; i < settings.OJ(name); i++) {
					request.KI(target, settings.KR(name, i));
				}
			}
			return request;
		}

		public void SetProperty(string name, string value) {
			RJ(name, value);
		}

		public void IterateResults() {
			WI();
		}
	}

	partial class ColumnLookup {
		/// <summary>The table of that name in the connection's schema; an unknown table is refused (the callers' two flags are always set).</summary>
		public static TableInfo m(IDataConnection connection, string catalog, string schema, string table, bool flag1, bool flag2) {
			TableInfo[] tables = ((DataConnection)connection).DataAccess().GetTables(catalog, schema, table, null);
			if (tables.Length == 0) {
				throw ErrorFactory2.CreateFormatError("Table [{0}] not found.", new object[] { table });
			}
			return tables[0];
		}

		/// <summary>The columns of a table, as the connection's data access lists them.</summary>
		public static PropertyGroup A(ActionContext context, string table) {
			PropertyGroup columns = new PropertyGroup();
			foreach (ColumnInfo column in ((DataConnection)context.OU("connection")).DataAccess().GetColumns(null, null, table, null)) {
				columns.Add(column);
			}
			return columns;
		}

		/// <summary>Object tables (TABLE) are listed unless only other types are asked for.</summary>
		public static bool IncludeAPITables(ActionContext context) {
			return IsListed(context, "TABLE");
		}

		/// <summary>Custom-group tables are views: listed unless only other types are asked for.</summary>
		public static bool IncludeCustomTables(ActionContext context) {
			return IsListed(context, "VIEW");
		}

		private static bool IsListed(ActionContext context, string type) {
			string types = context.Dl("types");
			return StringHelper.Qj(types) || Array.Exists(types.Split(','), item => StringHelper.oE(item.Trim(), type));
		}

		/// <summary>The value a criteria gives a column ("column = value", under AND or OR), or null.</summary>
		public static string n(SqlExpression criteria, string column) {
			SqlCondition condition = criteria as SqlCondition;
			if (condition != null) {
				return n(condition.GetLeft(), column) ?? n(condition.GetRight(), column);
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			if (comparison != null && comparison.GetLeft() is SqlColumn && StringHelper.oE(((SqlColumn)comparison.GetLeft()).GetColumnName(), column)
				&& comparison.GetRight() is SqlValueExpression) {
				SqlValueExpression value = (SqlValueExpression)comparison.GetRight();
				return value.IsParameter() ? value.GetParameterValueAsString() : value.GetValue().GetValueAsString(null);
			}
			return null;
		}

		/// <summary>A value the connection keeps (rH reads it, vb sets it).</summary>
		public static object rH(global::ConnectionProperties properties, string name) {
			return properties.k(name);
		}

		public static void vb(global::ConnectionProperties properties, string name, object value) {
			properties.o(name, value);
		}

		/// <summary>Whether the statement was already filtered on its way down (none is marked so here).</summary>
		public static bool k(DataConnection connection, IDataStatement statement) {
			return false;
		}

		/// <summary>Whether the operation runs inside a batch of the connection (none is, here).</summary>
		public static bool tm(ActionContext context) {
			return false;
		}

		/// <summary>The names of the row's attributes against the table's columns: each column found among them, by name.</summary>
		public static void X(ConnectionProperties names, PropertyGroup columns, SqlStatement statement, ConnectionProperties map) {
			foreach (ColumnInfo column in columns.j()) {
				object index = names.k(column.GetColumnName());
				if (index != null) {
					map.o(column.GetColumnName(), index);
				}
			}
		}

		/// <summary>Pads the row's values so that every mapped column has one.</summary>
		public static void F(ConnectionProperties names, ValueList values, ConnectionProperties map) {
			if (values.C() < names.e()) {
				values.L(names.e());
			}
		}
	}

	/// <summary>A condition of the statement on a column: its name (B, H), its value (u, r) or values (t); its table (s) is not read back.</summary>
	partial class ColumnCondition {
		private string columnName;
		private string value;
		private ItemList<string> values;

		public void B(string name) { columnName = name; }
		public string H() { return columnName; }
		public string GetColumnName() { return columnName; }
		public void u(string text) { value = text; }
		public string r() { return value; }
		public string GetValue() { return value; }
		public void t(ItemList<string> items) { values = items; }
		public ItemList<string> GetValues() { return values; }
		public void s(SqlTable columnTable) { }
	}

	partial class PropertyGroup {
		/// <summary>The columns, in their order.</summary>
		public ColumnInfo[] j() {
			return items.ToArray();
		}
	}

	partial class SystemTableChecker {
		/// <summary>Whether the table is one of the provider's system tables (sys_...).</summary>
		public static bool C(SqlTable table) {
			return table.GetName() != null && table.GetName().StartsWith("sys_", StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>Text built piece by piece (Tf appends, r gives the length).</summary>
	partial class JoinBuilder {
		private readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

		public JoinBuilder Tf(string value) {
			text.Append(value);
			return this;
		}

		public JoinBuilder Tf(JoinBuilder value) {
			text.Append(value.ToString());
			return this;
		}

		public int r() {
			return text.Length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	partial class Clock {
		/// <summary>The time in milliseconds.</summary>
		public static long X() {
			return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
		}
	}

	partial class StringHelper {
		/// <summary>An error of a wait that the callers catch: an interrupted wait ends, any other error goes on.</summary>
		public static void ku(Exception error) {
			if (!(error is System.Threading.ThreadInterruptedException)) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		/// <summary>Copies the attributes of one item to another (over its own unless asked to keep them).</summary>
		public static void qC(ResultRow from, ResultRow to, bool keepExisting) {
			foreach (string name in from.WS()) {
				if (keepExisting && to.OJ(name) > 0) {
					continue;
				}
				to.Remove(name);
				for (int i = 0; i < from.OJ(name); i++) {
					to.KI(name, from.KR(name, i));
				}
			}
		}

		/// <summary>A name not yet among the used ones (a number appended where it is), recorded as used when asked.</summary>
		public static string H(HashSet<string> used, string name, bool record) {
			string unique = name;
			for (int i = 1; used.Contains(unique); i++) {
				unique = name + i;
			}
			if (record) {
				used.Add(unique);
			}
			return unique;
		}

		/// <summary>Whether the list holds the value (without regard to case when asked).</summary>
		public static bool Contains(string[] list, string value, bool ignoreCase) {
			return Array.Exists(list, item => string.Equals(item, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
		}

		/// <summary>A name made a column or table name: the first letter upper case, other signs than letters and digits "_".</summary>
		public static string Qw(string name) {
			if (Qj(name)) {
				return name;
			}
			char[] letters = name.ToCharArray();
			for (int i = 0; i < letters.Length; i++) {
				if (!char.IsLetterOrDigit(letters[i])) {
					letters[i] = '_';
				}
			}
			letters[0] = char.ToUpperInvariant(letters[0]);
			return new string(letters);
		}

		/// <summary>
		/// The paths a response's error message and code are read from. The part's HTTP runner reads the message of a
		/// JSON error body itself, so the settings keep nothing of them.
		/// </summary>
		public static void L(ResultRow settings, string[] messagePaths, params object[] codePaths) {
		}
	}

	/// <summary>
	/// What an operation asks its request for: the method (K on the operation), the address (IJ), the body (B), the
	/// repeat elements (V), named fixed paths (L: a name and a path, relative to the repeat elements unless it starts
	/// with "/"), other settings (o with a name and a value) and the fields asked for (o()).
	/// </summary>
	public partial class RequestSpec {
		internal string Url;
		internal string Body;
		internal readonly List<string> RepeatPaths = new List<string>();
		internal readonly List<KeyValuePair<string, string>> Paths = new List<KeyValuePair<string, string>>();
		internal readonly ResultRow Other = new ResultRow();
		private readonly FieldList fields = new FieldList();

		public RequestSpec() {
		}

		internal string Method;

		public void IJ(string url) {
			Url = url;
		}

		public void SetUrl(string url) {
			Url = url;
		}

		public void SetBody(string body) {
			Body = body;
		}

		public void SetMethod(string method) {
			Method = method;
		}

		/// <summary>The element the answer's rows are read at.</summary>
		public void SetInsertPath(string path) {
			V(path);
		}

		public void AddColumn(string name, string path) {
			L(name, path);
		}

		public void B(string body) {
			Body = body;
		}

		public void V(string path) {
			foreach (string item in path.Split(',')) {
				if (!RepeatPaths.Contains(item.Trim())) {
					RepeatPaths.Add(item.Trim());
				}
			}
		}

		public void L(string name, string path) {
			Paths.Add(new KeyValuePair<string, string>(name, path));
		}

		public void o(string name, string value) {
			Other.KK(name, value);
		}

		public FieldList o() {
			return fields;
		}

		/// <summary>
		/// The request item for the HTTP request operation: the outermost repeat elements (an element below another
		/// is read as part of it), and each relative path under every repeat element.
		/// </summary>
		internal ResultRow ToRequest(string url, string method) {
			ResultRow request = new ResultRow();
			foreach (string name in Other.WS()) {
				request.KK(name, Other.Oc(name));
			}
			request.KK("url", url);
			request.KK("requesttype", StringHelper.ov(method, "GET").ToUpperInvariant());
			if (!StringHelper.Qj(Body)) {
				request.KK("postdata", Body);
			}
			foreach (string path in RepeatPaths) {
				string below = path.TrimEnd('/') + "/";
				if (!RepeatPaths.Exists(other => other.TrimEnd('/') != path.TrimEnd('/') && below.StartsWith(other.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase))) {
					request.KI("repeatelement", path.TrimEnd('/'));
				}
			}
			foreach (KeyValuePair<string, string> path in Paths) {
				if (path.Value.StartsWith("/")) {
					request.KI("staticxpaths", path.Value);
					request.KI("staticnames", path.Key);
					continue;
				}
				foreach (string repeat in RepeatPaths) {
					request.KI("staticxpaths", repeat.TrimEnd('/') + "/" + path.Value.Replace('.', '/'));
					request.KI("staticnames", path.Key);
				}
			}
			return request;
		}

		/// <summary>The fields a request asks for, by name.</summary>
		public sealed class FieldList : List<string> {
			public void t(string name) {
				Add(name);
			}
		}
	}

	partial class ConnectorBase {
		/// <summary>
		/// Takes the operation's context: the connection (n, Connection), the context (dgu), its settings (e), the
		/// statement (B) and its table's name (dgv, else the input's "tablename"), and a new request (F).
		/// </summary>
		public virtual void Configure(ActionContext context) {
			dgu = context;
			n = (DataConnection)context.OU("connection");
			Connection = n;
			e = context.WE();
			if (Settings == null) {
				Settings = new ResultRow();
			}
			SqlParser parser = context.OU("query") as SqlParser;
			B = parser;
			dgv = parser != null && parser.GetStatement() != null ? parser.GetStatement().GetTableName() : context.Dl("tablename");
			F = new RequestSpec();
			RequestSpec = new RequestSpec();
		}

		public virtual void LoadTableAndMetadata() {
		}

		/// <summary>Sends the request an operation describes (with the request settings it adds) and hands the rows of its answer to the reader.</summary>
		public void ExecuteRequest(IRequestHandler handler, ResultRow settings, IDefinitionReader reader, RequestSpec request) {
			ResultRow item = request.ToRequest(request.Url, request.Method);
			StringHelper.qC(settings, item, true);
			((ActionContext)dgu).GZ(handler, item, reader, null);
		}

		/// <summary>Sends a request of the REST handler in the operation's context and gives the rows of its answer.</summary>
		public ResultRow[] C(IRequestHandler handler, ResultRow settings, HttpRequestBuilder2 request) {
			return ((ActionContext)dgu).ExecuteAll(handler, request.Request, settings);
		}
	}

	/// <summary>
	/// Lists a table's columns (LISTCOLUMNS): Initialize takes the context, ConfigureTable finds the table and the
	/// address of its columns' request (dgx, with the repeat elements on F), LoadMetadata sends it and hands each
	/// row to AddSourceColumn, and AddStandardColumns writes the columns out. t says whether the request is sent; J
	/// holds the columns the operation adds itself.
	/// </summary>
	internal partial class MetadataTableBase : ConnectorBase {
		public new bool t;
		public ItemList<ColumnDescriptor> J;

		public MetadataTableBase() {
		}

		public void Execute(ActionContext context) {
			Initialize(context);
			ConfigureTable();
			if (t) {
				LoadMetadata();
			}
			AddStandardColumns();
		}

		public virtual void Initialize(ActionContext context) {
			Configure(context);
			t = true;
			J = new ItemList<ColumnDescriptor>();
		}

		public virtual void ConfigureTable() {
		}

		public virtual void LoadMetadata() {
			RequestSpec request = (RequestSpec)F;
			foreach (ResultRow row in dgu.ExecuteAll(new PagedQueryExecutor(), request.ToRequest((string)dgx, "GET"), e)) {
				AddSourceColumn(row);
			}
		}

		public virtual void AddSourceColumn(ResultRow row) {
		}

		public virtual void AddStandardColumns() {
		}

		public virtual ColumnDescriptor ApplyColumnOverrides(ResultRow row, ColumnDescriptor column) {
			return column;
		}

		/// <summary>The internal files (by table) that give a table's columns; the base names none.</summary>
		public virtual ConnectionProperties GetPropertiesFiles() {
			return new ConnectionProperties();
		}
	}

	/// <summary>Asks for the next page: EZ with the page's offset.</summary>
	public sealed class PageRequest {
		internal bool Asked;
		internal string Offset;

		public void EZ(string offset) {
			Asked = true;
			Offset = offset;
		}
	}

	/// <summary>
	/// Runs a SELECT (the registered SELECT operation): ConfigureRequest takes the context and loads the table (dgw)
	/// and its columns (b); for each page a request builder is made (CreateRequestBuilder, t) and set up, Prepare
	/// runs, the builder builds the request, each column is handed to ProcessColumn and ResolveRequestUrl sets the
	/// address, method and body; the page's rows go to ProcessRecord, which writes them out, and the last one to
	/// ReadNextPage, which asks for the next page (C.EZ with its offset, kept in V; "0" is the first page). W false ends the query; F is
	/// the number of rows of the page, Y the page size asked for and O a full page's size; L is the map of the
	/// rows' names and o the columns found among them.
	/// </summary>
	public partial class PagedSelectBase : ConnectorBase {
		public string V = "0";
		public bool W = true;
		public new int F;
		public int O;
		public int Y;
		public new PageRequest C = new PageRequest();
		public ConnectionProperties L;
		public ConnectionProperties o = new ConnectionProperties();
		public bool IsListTable;
		public bool IsListMembershipTable;
		public bool IsAssociationTable;

		public PagedSelectBase() {
		}

		public void Execute(ActionContext context) {
			ConfigureRequest(context);
			AttachCompletionHandler();
			for (bool firstPage = true; ; firstPage = false) {
				string offset = V;
				base.F = new RequestSpec();
				CreateRequestBuilder();
				QueryTranslator builder = (QueryTranslator)t;
				builder.SetStatementKind(StatementType.SELECT);
				builder.SetStatement(((SqlParser)B).GetStatement());
				builder.SetAlias((string)dgv);
				builder.SetTable(dgw);
				builder.SetMapper((PropertyGroup)b);
				Prepare();
				if (!firstPage) {
					V = offset;
				}
				builder.SetPriority(Y);
				builder.SetSeparator(V);
				builder.Dispatch();
				foreach (ColumnInfo column in ((PropertyGroup)b).j()) {
					ProcessColumn(column);
				}
				ResolveRequestUrl();
				if (!W) {
					return;
				}
				ResultRow[] rows = dgu.ExecuteAll(new PagedQueryExecutor(), ((RequestSpec)base.F).ToRequest((string)dgx, (string)K), e);
				F = rows.Length;
				foreach (ResultRow row in rows) {
					ProcessRecord(L == null ? row : Aligned(row));
				}
				C = new PageRequest();
				if (rows.Length > 0) {
					ReadNextPage(rows[rows.Length - 1]);
				}
				if (!C.Asked || StringHelper.Qj(C.Offset) || C.Offset == offset) {
					return;
				}
				V = C.Offset;
			}
		}

		public virtual void ConfigureRequest(ActionContext context) {
			Configure(context);
			LoadTableAndMetadata();
		}

		/// <summary>The table (dgw) and its columns (b); whether it lists lists or list memberships.</summary>
		public override void LoadTableAndMetadata() {
			dgw = ColumnLookup.m((IDataConnection)n, (string)n.GetCatalogName(), (string)n.GetSchemaName(), (string)dgv, true, true);
			b = ColumnLookup.A(dgu, (string)dgv);
			IsListTable = StringHelper.oE(dgw.GetTableName(), "Lists");
			IsListMembershipTable = StringHelper.oE(dgw.GetTableName(), "ListMemberships");
		}

		public virtual void CreateRequestBuilder() {
			t = new HubSpotQueryBuilder();
		}

		protected internal virtual void Prepare() {
		}

		public virtual void ProcessColumn(ColumnInfo column) {
		}

		public virtual void ResolveRequestUrl() {
		}

		protected internal virtual void AttachCompletionHandler() {
		}

		/// <summary>
		/// A row laid out as the first row of the query (L): its names in their places there, then its others; the
		/// operation builds the map of the names on the first row and reads the later ones by it.
		/// </summary>
		private ResultRow Aligned(ResultRow row) {
			ResultRow aligned = new ResultRow();
			List<KeyValuePair<string, object>> names = new List<KeyValuePair<string, object>>(L);
			names.Sort((a, b) => ((int)a.Value).CompareTo((int)b.Value));
			foreach (KeyValuePair<string, object> name in names) {
				aligned.KK(name.Key, row.Oc(name.Key));
			}
			foreach (string name in row.WS()) {
				if (L.k(name) == null) {
					aligned.KK(name, row.Oc(name));
				}
			}
			return aligned;
		}

		/// <summary>Writes the row out: each of the table's columns with the row's value of that name.</summary>
		public virtual void ProcessRecord(ResultRow row) {
			ConnectionProperties names = (ConnectionProperties)row.Wb();
			if (L == null) {
				L = names;
			}
			ValueList values = (ValueList)row.WD();
			foreach (ColumnInfo column in ((PropertyGroup)b).j()) {
				object index = names.k(column.GetColumnName());
				if (index != null && (int)index < values.C()) {
					dgu.RJ(column.GetColumnName(), values.H((int)index) as string);
				}
			}
			dgu.WI();
		}

		public virtual void ReadNextPage(ResultRow row) {
		}

		public virtual void ProcessTypeRecord(ResultRow row) {
		}

		/// <summary>The HubSpot UI address of a record, as the part's batch connector builds it from the settings.</summary>
		public string BuildRecordUrl(ResultRow row) {
			return Links().BuildRecordUrl(row);
		}

		/// <summary>The account's UI domain and portal id in the settings, as the part's batch connector finds them.</summary>
		public void LoadPortalDetails(DataConnection connection, ActionContext context, ResultRow settings) {
			Links().LoadPortalDetails(connection, context, settings);
		}

		private RecordLinks Links() {
			RecordLinks links = new RecordLinks();
			links.Configure(dgu);
			links.e = e;
			links.dgv = dgv;
			return links;
		}

		/// <summary>The part's batch connector, for the record links it builds.</summary>
		private sealed class RecordLinks : HubSpotBatchConnector {
		}
	}
}
