using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace App.Cryptography {
	/// <summary>
	/// The base of the provider's OData commands: the context (csa, Context), the connection (e, Connection) and the
	/// request parameters (a, Parameters) that q/Initialize takes from the context, the service's base address
	/// (csb, ServiceUrl), the request flags (csc UseIdUrl, Q SingleChangeSet, T UseSapHeaders, i SendIfMatch, U,
	/// c: $select is sent, l: the LIMIT went to the service) and the steps the commands share: the table and its
	/// columns, an entity's address, the JSON body of an entity, sending a request and giving its rows as output.
	/// </summary>
	internal class FeedQueryBase {
		protected internal IRequestContext csa;
		protected internal DataConnection e;
		protected internal ResponseParameters a;
		protected internal string csb = "";
		protected internal bool csc;
		protected internal string csf = "json";
		protected internal string csg = "";
		protected internal bool csv;
		protected internal bool Q;
		protected internal bool T;
		protected internal bool i;
		protected internal bool U;
		protected internal bool c = true;
		protected internal bool l;

		public IRequestContext Context { get { return csa; } }
		public DataConnection Connection { get { return e; } }
		public ResponseParameters Parameters { get { return a; } }
		public string ServiceUrl { get { return csb; } set { csb = value; } }
		public bool UseIdUrl { get { return csc; } set { csc = value; } }
		public bool SingleChangeSet { get { return Q; } set { Q = value; } }
		public bool UseSapHeaders { get { return T; } set { T = value; } }
		public bool SendIfMatch { get { return i; } set { i = value; } }

		/// <summary>
		/// Takes the context, its connection and a copy of its inputs as the request parameters.
		/// </summary>
		protected internal void q(IRequestContext context) {
			csa = context;
			e = (DataConnection)context.Qe("connection");
			a = context.Qv();
			context.Qh().Nv(a, true);
			csb = a.QS("url") ?? "";
		}

		public void Initialize(IRequestContext context) { q(context); }

		/// <summary>
		/// The OData version of the service ("odataversion", else the one the connection detected, else 3.0).
		/// </summary>
		protected internal double s() {
			string version = FeatureFlags.vJ(a.QS("odataversion"), e.GetConnectionProperty("_DetectedODataVersion"));
			double value;
			return double.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 3.0;
		}

		public double GetODataVersion() { return s(); }

		/// <summary>
		/// Sets the service's base address.
		/// </summary>
		protected internal void s(string url) { csb = url; }

		protected internal string b() { return e.GetConnectionProperty("DateTimeFormat"); }
		protected internal string H() { return e.GetConnectionProperty("DateFormat"); }
		protected internal string J() { return e.GetConnectionProperty("TimeFormat"); }
		public string GetDateTimeFormat() { return b(); }
		public string GetDateFormat() { return H(); }
		public string GetTimeFormat() { return J(); }

		/// <summary>
		/// The table of a statement (null when it is not known and throwIfMissing is false).
		/// </summary>
		internal static TableInfo K(DataConnection connection, IRequestContext context, ResponseParameters parameters, string schema, string table, bool throwIfMissing) {
			return SqlHelper.O(context, table, !throwIfMissing);
		}

		internal static TableInfo GetTableInfo(DataConnection connection, IRequestContext context, ResponseParameters parameters, string schema, string table, bool throwIfMissing) {
			return K(connection, context, parameters, schema, table, throwIfMissing);
		}

		/// <summary>
		/// The schema a table is in (the connection's when the statement names none).
		/// </summary>
		internal static string W(DataConnection connection, ResponseParameters parameters, SqlTable table) {
			return FeatureFlags.vJ(table.GetSchema(), connection.GetSchemaName());
		}

		/// <summary>
		/// The link of the page after a response ("pagination:type" responseheader: the request's address with each
		/// "responseheader:name" set to the value of the response header "responseheader:value"); empty on the last
		/// page.
		/// </summary>
		internal static string W(ResponseParameters response, ResponseParameters request) {
			if (!FeatureFlags.vw(request.QS("pagination:type"), "responseheader")) {
				return FeatureFlags.vJ(response.QS("meta:nextpage"), "");
			}
			string url = request.QS("requesturl") ?? "";
			List<string> query = new List<string>();
			int mark = url.IndexOf('?');
			List<string> names = new List<string>();
			for (int n = 0; n < request.Count("responseheader:name"); n++) {
				names.Add(request.GetAt("responseheader:name", n));
			}
			if (mark >= 0) {
				foreach (string part in url.Substring(mark + 1).Split('&')) {
					int eq = part.IndexOf('=');
					if (part.Length > 0 && !FeatureFlags.ContainsIgnoreCase(names.ToArray(), eq < 0 ? part : part.Substring(0, eq))) {
						query.Add(part);
					}
				}
				url = url.Substring(0, mark);
			}
			bool found = false;
			for (int n = 0; n < names.Count; n++) {
				string value = Header(response, request.GetAt("responseheader:value", n));
				if (!FeatureFlags.lp(value)) {
					query.Add(names[n] + "=" + Uri.EscapeDataString(value));
					found = true;
				}
			}
			return found ? url + "?" + string.Join("&", query.ToArray()) : "";
		}

		/// <summary>
		/// A response header of a row (the odata:header_name/odata:header_value pairs).
		/// </summary>
		internal static string Header(ResponseParameters row, string name) {
			for (int n = 0; n < row.Count("odata:header_name"); n++) {
				if (FeatureFlags.vw(row.GetAt("odata:header_name", n), name)) {
					return row.GetAt("odata:header_value", n);
				}
			}
			return null;
		}

		/// <summary>
		/// Whether a navigation's parent can't be found by key: none of its parent id columns has a value in the
		/// criteria.
		/// </summary>
		internal static bool s(ColumnInfo[] columns, DataConnection connection, SqlQueryStatement statement, bool parentIsSingle) {
			foreach (ColumnInfo column in columns) {
				if (qq(column) && !FeatureFlags.lp(SqlHelper.rB(statement.GetCriteria(), column.GetColumnName()))) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The address of a table's entity set under the service's address.
		/// </summary>
		internal static string GetEntitySetUrl(string serviceUrl, string table, IRequestContext context, bool useGmt) {
			return (serviceUrl ?? "").TrimEnd('/') + "/" + Uri.EscapeDataString(table);
		}

		/// <summary>
		/// The values of the current row of rows under the target columns of reader.
		/// </summary>
		internal static ResponseParameters g(IRequestContext context, ResultSet rows, EntityReader reader) {
			BatchRequestItem row = context.Qv();
			for (int n = 0; n < reader.k.Length; n++) {
				row.Set(reader.k[n], rows.kh(reader.e[n]));
			}
			return row;
		}

		internal static ResponseParameters CreateRowParameters(IRequestContext context, ResultSet rows, EntityReader reader) {
			return g(context, rows, reader);
		}

		/// <summary>
		/// The name the service gives a column (its internal name, else its name).
		/// </summary>
		internal static string qo(ColumnInfo column) {
			return FeatureFlags.vJ(column.GetExtraInfo("other:internalcolumnname"), column.GetColumnName());
		}

		/// <summary>
		/// Whether a column holds the key of a navigation's parent (other:parentid).
		/// </summary>
		internal static bool qq(ColumnInfo column) {
			return FeatureFlags.vY(column.GetExtraInfo("other:parentid"), false);
		}

		/// <summary>
		/// The Edm type of a data type.
		/// </summary>
		protected internal string m(int dataType) {
			return EdmTypeMapper.GetEdmTypeName(dataType);
		}

		/// <summary>
		/// The address of a table's entity set (its href, else under the service's address).
		/// </summary>
		protected internal string Href(TableInfo table) {
			string href = table.GetExtraInfo("other:TableHref");
			return FeatureFlags.lp(href) ? GetEntitySetUrl(csb, table.GetTableName(), csa, false) : href;
		}

		/// <summary>
		/// The address of the entity whose keys the criteria give ("" when a key has no value).
		/// </summary>
		protected internal string E(SqlConditionNode criteria, TableInfo table, double version) {
			List<string> keys = new List<string>();
			List<ColumnInfo> keyColumns = new List<ColumnInfo>();
			foreach (ColumnInfo column in SqlHelper.u(csa, table.GetCatalogName(), table.GetSchemaName(), table.GetTableName())) {
				if (column.GetIsKey() && !qo(column).StartsWith("EvdeFen.")) {
					keyColumns.Add(column);
				}
			}
			foreach (ColumnInfo column in keyColumns) {
				string value = SqlHelper.rB(criteria, column.GetColumnName());
				if (value == null) {
					return "";
				}
				keys.Add(Uri.EscapeUriString(KeyFormatter.Format(column.GetExtraInfo("other:internaldatatype"), value, version, keyColumns.Count > 1 ? qo(column) + "=" : "", false, null, null, null, "", true)));
			}
			return keys.Count == 0 ? "" : Href(table) + "(" + string.Join(",", keys.ToArray()) + ")";
		}

		/// <summary>
		/// The address of the entity whose keys a row gives.
		/// </summary>
		protected internal string t(NamedDictionary<string, ColumnMeta> columns, TableInfo table, double version, bool quoteAll, ResponseParameters row, string suffix) {
			List<ColumnMeta> keyColumns = new List<ColumnMeta>();
			foreach (ColumnMeta column in columns.Values) {
				if (column.d) {
					keyColumns.Add(column);
				}
			}
			List<string> keys = new List<string>();
			foreach (ColumnMeta column in keyColumns) {
				keys.Add(KeyFormatter.Format(column.A, row.QS(column.H), version, keyColumns.Count > 1 ? column.cvn + "=" : "", false, null, null, null, "", true));
			}
			return Href(table) + "(" + string.Join(",", keys.ToArray()) + ")" + suffix;
		}

		public string BuildRequestUrl(NamedDictionary<string, ColumnMeta> columns, TableInfo table, double version, bool quoteAll, ResponseParameters row, string suffix) {
			return t(columns, table, version, quoteAll, row, suffix);
		}

		/// <summary>
		/// The address of the entity of a table (by name) whose keys the parameters give.
		/// </summary>
		protected internal string h(NamedDictionary<string, ColumnMeta> columns, string tableName, double version, bool quoteAll, ResponseParameters row, string suffix) {
			TableInfo table = K(e, csa, a, null, tableName, true);
			if (columns == null) {
				columns = new NamedDictionary<string, ColumnMeta>();
				u(tableName, csa, columns, new NamedDictionary<string, string>(), new EntityKeyContext());
			}
			return t(columns, table, version, quoteAll, row, suffix);
		}

		/// <summary>
		/// The columns of a table (by lower-case name) and its keys (internal name to column name); the columns the
		/// provider adds (internal names EvdeFen.*) are left out.
		/// </summary>
		protected internal void u(string tableName, IRequestContext context, NamedDictionary<string, ColumnMeta> columns, NamedDictionary<string, string> keyColumns, EntityKeyContext keyContext) {
			TableInfo table = K(e, context, a, null, tableName, true);
			foreach (ColumnInfo info in SqlHelper.u(context, table.GetCatalogName(), table.GetSchemaName(), table.GetTableName())) {
				ColumnMeta column = ColumnMeta.Of(info);
				if (column.cvn.StartsWith("EvdeFen.")) {
					continue;
				}
				if (column.d) {
					keyColumns.R(column.cvn, column.H);
					keyContext.Keys.Add(column.H);
				}
				columns.R(column.H.ToLower(), column);
			}
		}

		public void LoadColumnMetadata(string tableName, IRequestContext context, NamedDictionary<string, ColumnMeta> columns, NamedDictionary<string, string> keyColumns, EntityKeyContext keyContext) {
			u(tableName, context, columns, keyColumns, keyContext);
		}

		/// <summary>
		/// Sends the changes of the statement as one entity: an INSERT's columns to the table's entity set (no
		/// criteria), an UPDATE's columns to the entity its keys give ("id", else from the criteria). Pushes the
		/// affected row with the values the service gives back.
		/// </summary>
		protected internal void u(IRequestContext context, NamedDictionary<string, ColumnInfo> columnsByName, ICommand handler, string entityNamespace, string entityPath, string suffix, string operation, SqlConditionNode criteria) {
			UpdateByCriteria(context, columnsByName, handler, entityNamespace, suffix, entityPath, operation, criteria);
		}

		public void UpdateByCriteria(IRequestContext context, NamedDictionary<string, ColumnInfo> columnsByName, ICommand handler, string serviceRoot, string suffix, string entityPath, string operation, SqlConditionNode criteria) {
			SqlParser parser = (SqlParser)context.Qe("query");
			SqlStatement statement = parser.GetStatement();
			TableInfo table = K(e, context, a, statement.GetTable().GetSchema(), statement.GetTableName(), true);
			foreach (ColumnInfo info in SqlHelper.u(context, table.GetCatalogName(), table.GetSchemaName(), table.GetTableName())) {
				columnsByName.R(info.GetColumnName().ToLower(), info);
			}
			JObject body = new JObject();
			foreach (SqlColumn column in statement.GetColumns()) {
				ColumnInfo info = columnsByName.y(column.GetColumnName().ToLower());
				string name = info == null ? column.GetColumnName() : qo(info);
				if (name.StartsWith("EvdeFen.") || column.GetValueExpr() == null) {
					continue;
				}
				SqlValue value = column.GetValueExpr().Evaluate();
				if (value == null || value.GetOriginalValue() == null) {
					// A merge keeps a property its body leaves out: NULL or a value from the entity's columns would change nothing.
					throw new MirorelException("Execute Operation", "The column [" + column.GetColumnName() + "] can only be set to a value: the service's merge can't set NULL or a value computed from the entity.");
				}
				EntityBody.Put(body, name, info == null ? null : info.GetExtraInfo("other:internaldatatype"), value.GetOriginalValue());
			}
			a.FP("postdata", body.ToString(Newtonsoft.Json.Formatting.None));
			a.FP("contenttype", "application/json");
			J(a);
			if (criteria == null) {
				a.FP("url", Href(table) + entityPath + suffix);
			} else {
				string id = FeatureFlags.vJ(a.QS("id"), E(criteria, table, s()) + suffix);
				a.FP("id", id);
				if (i) {
					a.Fj("header:name", "If-Match");
					a.Fj("header:value", FeatureFlags.vJ(SqlHelper.rB(criteria, "Etag"), "*"));
				}
			}
			ResponseParameters[] rows = context.Mo(handler, a);
			if (rows.Length > 0) {
				rows[0].Nv(context.GetOutput(), true);
			}
			context.Me("@affectedrows", "1");
			context.QX();
		}

		/// <summary>
		/// The JSON body of the entity the current row of rows gives (reader maps its values to the target columns).
		/// </summary>
		protected internal string j(ResultSet rows, string contentType, double version, EntityKeyContext keyContext, NamedDictionary<string, ColumnMeta> columns, NamedDictionary<string, string> keyColumns, EntityReader reader, string entityNamespace, string entityPath, string operation, bool testFileMode) {
			JObject body = new JObject();
			for (int n = 0; n < reader.k.Length; n++) {
				ColumnMeta column = columns.y(reader.k[n].ToLower());
				string name = column == null ? reader.k[n] : column.cvn;
				if (!name.StartsWith("EvdeFen.")) {
					EntityBody.Put(body, name, column == null ? null : column.A, rows.kh(reader.e[n]));
				}
			}
			return body.ToString(Newtonsoft.Json.Formatting.None);
		}

		public string BuildEntityBody(ResultSet rows, string contentType, double version, EntityKeyContext keyContext, NamedDictionary<string, ColumnMeta> columns, NamedDictionary<string, string> keyColumns, EntityReader reader, string entityPath, string operation) {
			return j(rows, contentType, version, keyContext, columns, keyColumns, reader, "", entityPath, operation, false);
		}

		/// <summary>
		/// Adds the SAP session headers (cookie and CSRF token the connection keeps) when they are used.
		/// </summary>
		protected internal void J(ResponseParameters parameters) {
			if (T) {
				parameters.Fj("header:name", "Cookie");
				parameters.Fj("header:value", e.GetConnectionProperty("_sapcookie"));
				parameters.Fj("header:name", "X-CSRF-Token");
				parameters.Fj("header:value", e.GetConnectionProperty("_sapcsrftoken"));
			}
		}

		public void ApplyHeaders(ResponseParameters parameters) { J(parameters); }

		/// <summary>
		/// Sets the table's name and the content type of its entities on the request.
		/// </summary>
		protected internal void f(ResponseParameters parameters, TableInfo table) {
			parameters.FP("tablename", table.GetTableName());
			parameters.FP("contenttype", qc(table));
		}

		/// <summary>
		/// The content type of a table's entities (other:ContentType; else JSON).
		/// </summary>
		protected internal string qc(TableInfo table) {
			string type = table.GetExtraInfo("other:ContentType");
			return FeatureFlags.lp(type) || FeatureFlags.vw(csf, "json") ? "application/json" : type;
		}

		public string GetContentType(TableInfo table) { return qc(table); }

		/// <summary>
		/// Runs a request command with the parameters; its rows go to sink (none: to the output).
		/// </summary>
		protected internal void R(ICommand command, object sink) {
			if (sink == null) {
				csa.Mh(command, a);
			} else {
				csa.ka(command, a, sink);
			}
		}

		protected internal string qk(string etag) { return etag == null ? "" : etag.Trim(); }
		public string NormalizeETag(string etag) { return qk(etag); }

		/// <summary>
		/// The query the requests of a batch add to an entity's address (the custom URL parameters).
		/// </summary>
		protected internal string V() {
			string extra = a.QS("customurlparams");
			return FeatureFlags.lp(extra) ? "" : "?" + extra;
		}

		public string GetUrlSuffix() { return V(); }

		/// <summary>
		/// What an inserted row adds to its entity set's address: nothing (the entity set takes new entities).
		/// </summary>
		protected internal string qe(ResultSet rows) { return ""; }

		/// <summary>
		/// Gives the answers of a batch as output: a row per part (the entry the part was sent for, and 1 affected
		/// row when it succeeded); a failed part stops with its error unless the batch continues on errors.
		/// </summary>
		protected internal void y(IRequestContext context, global::DataConnection connection, NamedDictionary<string, string> keyColumns, ResponseParameters[] responses, bool useIdUrl, PageInfo entries) {
			bool continueOnError = FeatureFlags.vY(a.QS("continueonerror"), false);
			for (int n = 0; n < responses.Length; n++) {
				ResponseParameters response = responses[n];
				JsonDictionary entry = entries != null && n < entries.Count ? entries[n] as JsonDictionary : null;
				if (entry != null) {
					foreach (string key in entry.KeyList()) {
						context.Me(key, Convert.ToString(entry.Get(key)));
					}
				}
				if (!FeatureFlags.lp(response.QS("error:code"))) {
					if (!continueOnError) {
						throw new MirorelException(response.QS("error:code"), response.QS("error:message"));
					}
					context.GetOutput().IsError(true);
					context.GetOutput().ErrorCode(response.QS("error:code"));
					context.GetOutput().ErrorDescription(response.QS("error:message"));
					context.Me("@affectedrows", "0");
				} else {
					context.Me("@affectedrows", "1");
				}
				context.QX();
			}
		}

		public void ProcessBatchResponse(IRequestContext context, global::DataConnection connection, NamedDictionary<string, string> keyColumns, ResponseParameters[] responses, bool useIdUrl, PageInfo entries) {
			y(context, connection, keyColumns, responses, useIdUrl, entries);
		}

		/// <summary>
		/// The service name of each column and the column it fills (the etag column EvdeFen.Etag is the entity's
		/// odata.etag).
		/// </summary>
		protected internal NamedDictionary<string, string> K(ColumnInfo[] columns, bool isNavigation, bool hasExpand) {
			NamedDictionary<string, string> mappings = new NamedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (ColumnInfo column in columns) {
				string source = qo(column);
				mappings.R(source == "EvdeFen.Etag" ? "odata.etag" : source, column.GetColumnName());
			}
			return mappings;
		}

		/// <summary>
		/// Gives a response as an output row: each mapped value under its column, and the values the criteria fixed
		/// (reflected); rows past the query's limit are left out.
		/// </summary>
		protected internal void M(ResponseParameters response, bool includeColumns, NamedDictionary<string, string> mappings, string navigationSegment, string pageToken, int responseCount, bool addLink, int rowLimit, NamedDictionary<string, string> reflected, ItemList<string> dateTimeColumns) {
			if (rowLimit > 0 && responseCount > rowLimit) {
				return;
			}
			foreach (string source in mappings.KeyList()) {
				string value = response.QS(source);
				if (value != null) {
					csa.Me(mappings.y(source), value);
				}
			}
			foreach (string name in reflected.KeyList()) {
				csa.Me(name, reflected.y(name));
			}
			csa.QX();
		}
	}

	/// <summary>
	/// A column as the OData commands describe it: H its name, cvn the service's name for it, A its Edm type,
	/// i its data type, d key, cvp read-only, K nullable, h required, T description, X schema namespace, and
	/// s/I/f its table (name, base table, entity set).
	/// </summary>
	internal class ColumnMeta {
		public string H;
		public string cvn;
		public string A;
		public int i;
		public bool d;
		public bool cvp;
		public bool K = true;
		public bool h;
		public string T;
		public string X;
		public string s;
		public string I;
		public string f;

		internal static ColumnMeta Of(ColumnInfo info) {
			ColumnMeta column = new ColumnMeta();
			column.H = info.GetColumnName();
			column.cvn = FeedQueryBase.qo(info);
			column.i = info.GetDataType();
			column.A = FeatureFlags.vJ(info.GetExtraInfo("other:internaldatatype"), EdmTypeMapper.GetEdmTypeName(info.GetDataType()));
			column.X = info.GetExtraInfo("other:schemanamespace");
			column.d = info.GetIsKey();
			return column;
		}
	}

	/// <summary>
	/// The key columns of an entity set (by name).
	/// </summary>
	internal class EntityKeyContext {
		internal readonly List<string> Keys = new List<string>();
	}

	/// <summary>
	/// The columns of a table: s (count), t (a column by position).
	/// </summary>
	internal class ColumnSet : List<ColumnInfo> {
		public ColumnSet() {
		}

		public ColumnSet(IEnumerable<ColumnInfo> columns) : base(columns) {
		}

		internal int s() { return Count; }
		internal ColumnInfo t(int index) { return this[index]; }

		/// <summary>
		/// The column of a name (ignoring case), or null.
		/// </summary>
		internal ColumnInfo Find(string name) {
			foreach (ColumnInfo column in this) {
				if (FeatureFlags.vw(column.GetColumnName(), name)) {
					return column;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Maps the rows of a source query to the columns of the table they go to: k the target columns, e the position
	/// in the source rows of the value of each.
	/// </summary>
	internal class EntityReader {
		internal readonly string[] k;
		internal readonly int[] e;

		public EntityReader(ResultSet rows, SqlCollection<SqlColumn> sourceColumns, SqlCollection<SqlColumn> targetColumns, SqlTable table, IDataConnection connection) {
			List<string> names = new List<string>();
			List<int> ordinals = new List<int>();
			if (targetColumns.Size() == 0) {
				for (int n = 0; n < rows.Names.Length; n++) {
					names.Add(rows.Names[n]);
					ordinals.Add(n);
				}
			} else {
				for (int n = 0; n < targetColumns.Size(); n++) {
					string source = n < sourceColumns.Size() && !(sourceColumns.Get(n) is SqlWildcardColumn) ? sourceColumns.Get(n).GetColumnName() : targetColumns.Get(n).GetColumnName();
					names.Add(targetColumns.Get(n).GetColumnName());
					ordinals.Add(rows.ke(source));
				}
			}
			k = names.ToArray();
			e = ordinals.ToArray();
		}

		public string[] Columns { get { return k; } }
		public int[] Ordinals { get { return e; } }
	}

	/// <summary>
	/// The base of the schema readers: the table's SQL name (qI), the schema of a listing, the CSRF token a SAP
	/// service gives, and the service's $metadata document.
	/// </summary>
	internal class ODataSchemaBase : FeedQueryBase {
		/// <summary>
		/// The SQL name of a table (the name the service gives it).
		/// </summary>
		protected internal string qI(string name) {
			return name;
		}

		/// <summary>
		/// The schema the listing's tables are in ("schemaname", else the connection's).
		/// </summary>
		internal static string s(DataConnection connection, ResponseParameters parameters) {
			return FeatureFlags.vJ(parameters.QS("schemaname"), connection.GetSchemaName());
		}

		/// <summary>
		/// Keeps the CSRF token a SAP service gives with a listing (its X-CSRF-Token header).
		/// </summary>
		internal static void s(bool useSapHeaders, DataConnection connection, ResponseParameters row) {
			string token = Header(row, "X-CSRF-Token");
			if (useSapHeaders && !FeatureFlags.lp(token)) {
				connection.SetConnectionProperty("_sapcsrftoken", token);
			}
		}

		/// <summary>
		/// Reads the service's $metadata document (the request's url).
		/// </summary>
		internal static SchemaResponse Z(IRequestContext context, ResponseParameters parameters) {
			HttpRequestSender sender = RequestCommand.Send(parameters, null, "GET");
			return SchemaResponse.Parse(sender.Body);
		}
	}

	/// <summary>
	/// Reads the $metadata document in a command (m gives what it read).
	/// </summary>
	internal class NavigationListHandler : ICommand {
		private SchemaResponse schema;

		public void Execute(IRequestContext context) {
			schema = ODataSchemaBase.Z(context, context.Qh());
		}

		internal SchemaResponse m() { return schema; }
	}

	/// <summary>
	/// The base of the column readers: the column map of the rows (ctr: jB fills it) and b, which gives a column as
	/// an output row.
	/// </summary>
	internal class ColumnReaderBase : FeedQueryBase {
		protected internal bool ctt;
		protected internal ColumnIndexMap ctr = new ColumnIndexMap();

		private static readonly string[] Names = { "ColumnName", "DataType", "IsKey", "IsReadOnly", "IsNullable", "IsRequired", "Description", "TableName",
			"BaseTableName", "other:entityset", "other:internaldatatype", "other:internalcolumnname", "other:schemanamespace" };

		protected internal void jB() {
			for (int n = 0; n < Names.Length; n++) {
				ctr.t(Names[n].ToLower(), n);
			}
		}

		protected internal void b(ColumnMeta column) {
			BatchChangeList row = new BatchChangeList();
			row.Add(column.H);
			row.Add(column.i);
			row.Add(column.d ? "true" : "false");
			row.Add(column.cvp ? "true" : "false");
			row.Add(column.K ? "true" : "false");
			row.Add(column.h ? "true" : "false");
			row.Add(column.T);
			row.Add(column.s);
			row.Add(column.I);
			row.Add(column.f);
			row.Add(column.A);
			row.Add(FeatureFlags.vJ(column.cvn, column.H));
			row.Add(column.X);
			csa.Qr().Pd(row);
			csa.QX();
		}
	}
}
