using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using EvdeFen.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SuiteCrmConnector {
	/// <summary>
	/// What the operations on SuiteCRM's v8 API (JSON:API under url + "/Api/V8", OAuth 2 bearer tokens) share: fR
	/// starts one on a request (f): its connection (S), its settings (cqg: the request's input, the connection's
	/// properties among them), the API's address (c), the table (u: the input's tablename, else the statement's) and
	/// whether labels name the tables (B: usedisplaynames, on when not set). The connection's settings are checked
	/// and the token address set (SuiteCrmAuthConfig).
	/// </summary>
	internal abstract class RequestContextBase {
		protected internal ImportRequest f;
		protected internal IDataConnection S;
		protected internal ListRecord cqg;
		protected internal string c;
		protected internal string u;
		protected internal bool B;

		protected internal void fR(ImportRequest a) {
			f = a;
			S = a.Km();
			cqg = new ListRecord(a.Input);
			SqlStatement statement = a.Kj("statement") as SqlStatement;
			u = a.Kv("tablename") ?? (statement == null ? null : statement.GetTableName());
			B = StringUtil.lM(S.GetConnectionProperty("usedisplaynames"), true);
			new SuiteCrmAuthConfig().ConfigureConnection(a, S, cqg);
			c = (S.GetConnectionProperty("url") ?? "").TrimEnd('/') + "/Api/V8";
		}
	}

	/// <summary>
	/// A request to the v8 API: its address (W), method (r), body (j.I) and the path of the answer's records (J; j
	/// names the values of the whole answer each record takes, and the element under which records are found). Send
	/// sends it with the bearer token (the OAuthAccessToken property, else one the token request gives, kept by the
	/// connection) through JsonRequestFormatter and hands each record to AddRequestItem (kept in cql); EmitAll gives
	/// the kept records as the operation's rows.
	/// </summary>
	internal abstract class RestRequestBase : RequestContextBase, IOperation {
		protected internal string W;
		protected internal string J;
		protected internal string r = "get";
		protected internal RequestSpec j = new RequestSpec();
		protected internal QueryBuilderBase cqi;
		protected internal StringList<ListRecord> cql = new StringList<ListRecord>();

		public abstract void Execute(ImportRequest request);

		public string GetText() {
			return null;
		}

		/// <summary>Starts the request and its query builder.</summary>
		protected void Start(ImportRequest request) {
			fR(request);
			cqi = new QueryBuilderFactory().Create(this);
		}

		protected void Send() {
			JsonRequestFormatter formatter = new JsonRequestFormatter();
			formatter.l = f;
			formatter.a = new HttpResponseWriter(S);
			formatter.a.RN(W);
			formatter.SetJsonHeaders();
			formatter.a.Y("Authorization", "Bearer " + Token());
			formatter.y = new HttpRequestSession(formatter.a);
			formatter.y.H(j.Body);
			try {
				formatter.y.c(r);
			} catch(ConnectorException error) {
				formatter.HandleJsonError(error);
			}
			foreach(ListRecord record in formatter.BuildJsonRequest().Read(formatter.y.N(), J, j)) {
				AddRequestItem(record);
			}
		}

		public virtual void AddRequestItem(ListRecord a) {
			cql.Add(a);
		}

		protected void EmitAll() {
			foreach(ListRecord record in cql) {
				f.Emit(record);
			}
		}

		private string Token() {
			string token = cqg.KN("oauthaccesstoken");
			SuiteCrmDataConnection data = S as SuiteCrmDataConnection;
			if(StringUtil.sk(token) && data != null) {
				token = data.Token;
			}
			if(StringUtil.sk(token)) {
				TokenReader reader = new TokenReader();
				f.Td(new OAuthTokenRequest(), cqg, reader);
				token = reader.Token;
				if(StringUtil.sk(token)) {
					throw new ConnectorException("", "The OAuth token request gave no access token.");
				}
				if(data != null) {
					data.Token = token;
				}
			}
			return token;
		}

		private sealed class TokenReader : IRecordHandler {
			public string Token;

			public void HandleResponse(ListRecord record) {
				Token = record.KN("access_token");
			}
		}
	}

	/// <summary>What a request sends and reads: its body (I), the answer's values each record takes (b: name, path) and the element records are under (J).</summary>
	internal sealed class RequestSpec {
		internal string Body;
		internal string Base;
		internal readonly ClaimCollection Values = new ClaimCollection();

		public void b(string name, string path) {
			Values.b(path, name);
		}

		public void J(string path) {
			Base = path;
		}

		public void I(string body) {
			Body = body;
		}
	}

	/// <summary>A table listing that runs its module request (RegisterModuleList) after InitializeModuleList.</summary>
	internal abstract class ListCommandBase : RequestContextBase, IOperation {
		public void Execute(ImportRequest request) {
			fR(request);
			InitializeModuleList();
			RegisterModuleList();
		}

		public string GetText() {
			return null;
		}

		public abstract void RegisterModuleList();

		public abstract void InitializeModuleList();
	}

	/// <summary>The modules of the API as tables: each record of the answer is read by LoadModuleMeta into U; each table is then a row.</summary>
	internal abstract class TableMetaBase : RestRequestBase {
		protected internal StringList<TableMetaItem> U = new StringList<TableMetaItem>();

		public override void Execute(ImportRequest request) {
			Start(request);
			InitializeModuleRequest();
			Send();
			foreach(TableMetaItem table in U) {
				f.Emit(table.Record);
			}
		}

		public abstract void InitializeModuleRequest();

		public abstract void LoadModuleMeta(ListRecord a);

		public override void AddRequestItem(ListRecord a) {
			LoadModuleMeta(a);
		}
	}

	/// <summary>A table of the listing: its name, catalog (k), schema (U) and other values (b).</summary>
	internal sealed class TableMetaItem {
		internal readonly ListRecord Record = new ListRecord();

		public TableMetaItem(string name) {
			Record.dK("TableName", name);
		}

		public void b(string name, string value) {
			Record.dK(name, value);
		}

		public void U(string schema) {
			Record.dK("BaseSchemaName", schema);
		}

		public void k(string catalog) {
			Record.dK("BaseCatalogName", catalog);
		}
	}

	/// <summary>The fields of a module as columns: each record of the answer is read by LoadFieldMeta into b; each column is then a row.</summary>
	internal abstract class FieldMetaBase : RestRequestBase {
		protected internal StringList<FieldMetaItem> b = new StringList<FieldMetaItem>();

		public override void Execute(ImportRequest request) {
			Start(request);
			InitializeFieldRequest();
			ExecuteWithErrorTolerance();
			foreach(FieldMetaItem column in b) {
				f.Emit(column.Record());
			}
		}

		public abstract void InitializeFieldRequest();

		public virtual void ExecuteWithErrorTolerance() {
			Send();
		}

		public abstract void LoadFieldMeta(ListRecord a);

		public override void AddRequestItem(ListRecord a) {
			LoadFieldMeta(a);
		}
	}

	/// <summary>A column of a module: key (A), required (m), filterable (cqv), read-only (Q), type name (D) and other values (w).</summary>
	internal sealed class FieldMetaItem {
		private readonly string name;
		private readonly ListRecord extra = new ListRecord();
		public bool A;
		public bool m;
		public bool cqv;
		public bool Q;
		public string D;

		public FieldMetaItem(string name) {
			this.name = name;
		}

		public void w(string key, string value) {
			extra.dK(key, value);
		}

		internal ListRecord Record() {
			ListRecord record = new ListRecord(extra);
			record.dK("ColumnName", name);
			record.dK("DataTypeName", D);
			record.dK("IsKey", A ? "true" : "false");
			record.dK("IsReadOnly", Q ? "true" : "false");
			record.dK("other:required", m ? "true" : "false");
			record.dK("other:filterable", cqv ? "true" : "false");
			return record;
		}
	}

	/// <summary>
	/// A SELECT read page by page: s is the page (the input's "rows@next", else the first), cre its size, E the
	/// records of this page, X the page after it (AdvancePage sets it), H whether one may follow; ApplyPagingState
	/// marks the last record with the next page (the operation is then run again for it). Records past the statement's
	/// LIMIT are not kept. L is the first page's number.
	/// </summary>
	internal abstract class PagedReaderBase : RestRequestBase {
		protected internal string s;
		protected internal int L;
		protected internal int cre;
		protected internal int E;
		protected internal bool H = true;
		protected internal PageState X = new zy();

		public override void Execute(ImportRequest request) {
			InitializePaging(request);
			InitializePagingPaths();
			Send();
			ApplyPagingState();
			EmitAll();
		}

		public virtual void InitializePaging(ImportRequest a) {
			Start(a);
			s = a.Kv("rows@next") ?? s;
		}

		public abstract void InitializePagingPaths();

		public abstract void AdvancePage(ListRecord a);

		public override void AddRequestItem(ListRecord a) {
			E++;
			SqlQueryStatement query = cqi.Statement as SqlQueryStatement;
			int limit = query == null ? -1 : query.GetLimit();
			int read = (StringUtil.lJ(s, L) - L) * cre + E;
			if(limit >= 0 && read >= limit) {
				H = false;
				if(read > limit) {
					return;
				}
			}
			cql.Add(a);
			AdvancePage(a);
		}

		protected internal virtual void ApplyPagingState() {
			int pages = cql.Size() == 0 ? -1 : StringUtil.lJ(cql.Get(cql.Size() - 1).KN("numberOfPages"), -1);
			if(pages >= 0 && StringUtil.lJ(s, L) >= pages) {
				H = false;
			}
			if(H && X.Next != null && cql.Size() > 0) {
				cql.Get(cql.Size() - 1).dK("rows@next", X.Next);
			}
		}
	}

	/// <summary>The page after the one read (Ye sets it).</summary>
	internal class PageState {
		internal string Next;

		public void Ye(string page) {
			Next = page;
		}
	}

	/// <summary>A page state that can be closed (C: no page follows).</summary>
	internal sealed class zy : PageState {
		public void C(bool done) {
			if(done) {
				Next = null;
			}
		}
	}

	/// <summary>An INSERT or UPDATE: its request (InitializeUpdateRequest) POSTed, the records of the answer its rows.</summary>
	internal abstract class UpdateRequestBase : RestRequestBase {
		public override void Execute(ImportRequest request) {
			Start(request);
			r = "post";
			cqi.k(ConnectionHelper.k(f, u));
			InitializeUpdateRequest();
			Send();
			EmitAll();
		}

		public abstract void InitializeUpdateRequest();

		public virtual string BuildUpdateBody(object a, string d) {
			return "";
		}
	}

	/// <summary>A request whose answer's meta is its row: a DELETE (of the record its query names) or a GET.</summary>
	internal abstract class MetaRequestBase : RestRequestBase {
		public override void Execute(ImportRequest request) {
			Start(request);
			cqi.k(ConnectionHelper.k(f, u));
			InitializeRequestPath();
			r = cqi.Statement.GetStatementType() == StatementType.DELETE ? "delete" : "get";
			Send();
			EmitAll();
		}

		public abstract void InitializeRequestPath();
	}

	/// <summary>
	/// Reads a statement (k) for a request (I): its kind (cqo), table (cqp) and columns (n), the WHERE's column
	/// operator value criteria joined by AND that the v8 filter takes (cqr, by the fields' names; the row filter applies
	/// the rest), the values it writes (r: with the key's equality), its select list (BuildFieldList, AddColumnField) and
	/// ORDER BY (BuildSortClause); then the request's path (V: BuildRequestUrl, with the page i of size Y). A column or
	/// ORDER BY the builder does not take is refused. x is the module's name.
	/// </summary>
	internal abstract class QueryBuilderBase {
		internal RestRequestBase Owner;
		internal SqlStatement Statement;
		protected internal StatementType cqo;
		protected internal TableInfo cqp;
		protected internal string cqq;
		protected internal ColumnInfoList n;
		protected internal LookupTable<string, FieldItem> cqr;
		protected internal string H;
		protected internal int i;
		protected internal int Y;
		private LookupTable<string, FieldItem> values;
		private string path;

		public void k(SqlStatement statement) {
			Statement = statement;
		}

		public void I() {
			cqo = Statement.GetStatementType();
			cqp = ConnectionHelper.r(Owner.f, Statement.GetTableName(), true);
			n = ConnectionHelper.I(Owner.S, Statement.GetTableName());
			cqr = new LookupTable<string, FieldItem>();
			Criteria(Statement.GetCriteria());
			values = new LookupTable<string, FieldItem>();
			if(cqo == StatementType.SELECT) {
				BuildFieldList(Statement.GetColumns());
				foreach(SqlOrderSpec order in ((SqlQueryStatement)Statement).GetOrderBy()) {
					if(!BuildSortClause(order)) {
						throw new ConnectorException("", "The ORDER BY [" + order.GetResolvedColumnName() + "] cannot be sent to SuiteCRM.");
					}
				}
			} else {
				foreach(SqlColumn column in Statement.GetColumns()) {
					FieldItem item = Item(column, ComparisonType.EQUAL, column.GetValueExpr());
					ApplyColumnPath(item);
					values.M(item.k(), item);
				}
			}
			PagedReaderBase pager = Owner as PagedReaderBase;
			if(pager != null) {
				i = StringUtil.lJ(pager.s, pager.L);
				Y = pager.cre;
			}
			path = BuildRequestUrl();
		}

		private void Criteria(SqlExpression criteria) {
			SqlCondition condition = criteria as SqlCondition;
			SqlCriteria pair = criteria as SqlCriteria;
			if(criteria == null) {
				return;
			}
			if(condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				Criteria(condition.GetLeft());
				Criteria(condition.GetRight());
			} else if(pair != null && pair.GetLeft() is SqlGeneralColumn && !(pair.GetLeft() is SqlWildcardColumn) && n.L(((SqlColumn)pair.GetLeft()).GetColumnName()) && pair.GetRight() is SqlValueExpression
				&& Sendable(pair.GetOperator(), n.r(((SqlColumn)pair.GetLeft()).GetColumnName()))) {
				FieldItem item = Item((SqlColumn)pair.GetLeft(), pair.GetOperator(), pair.GetRight());
				if(cqr.J(item.k()) == null || cqr.J(item.k()).D() != ComparisonType.EQUAL) {
					cqr.M(item.k(), item);
				}
			}
			// Any other condition (OR, NOT, IN, LIKE, IS NULL, a boolean or unfilterable field, a field's second condition after its equality) is not
			// sent: the engine's row filter applies the whole WHERE to the rows (QueryLayer), and a write's other conditions are checked on the entry read first.
		}

		/// <summary>Whether the v8 filter takes the operator (=, <>, <, <=, >, >=) on the field.</summary>
		protected virtual bool Sendable(ComparisonType op, ColumnInfo column) {
			return new[] { ComparisonType.EQUAL, ComparisonType.NOT_EQUAL, ComparisonType.BIGGER, ComparisonType.BIGGER_EQUAL, ComparisonType.SMALLER, ComparisonType.SMALLER_EQUAL }.Contains(op) && column.GetDataType() != 3 && StringUtil.lM(column.GetExtraInfo("other:filterable"), true);
		}

		private FieldItem Item(SqlColumn column, ComparisonType op, SqlExpression value) {
			ColumnInfo info = n.r(column.GetColumnName());
			lu text = new lu();
			ConnectionHelper.E(value as SqlValueExpression, text);
			return new FieldItem(info.GetExtraInfo("other:internalColumnName") ?? info.GetColumnName(), text.y, op, info);
		}

		public string V() {
			return path;
		}

		public string x() {
			return cqq;
		}

		public LookupTable<string, FieldItem> r() {
			LookupTable<string, FieldItem> written = new LookupTable<string, FieldItem>();
			foreach(KeyValuePair<string, FieldItem> value in values) {
				written.M(value.Key, value.Value);
			}
			foreach(KeyValuePair<string, FieldItem> criteria in cqr) {
				if(criteria.Value.D() == ComparisonType.EQUAL && criteria.Value.A().GetIsKey() && !written.ContainsKey(criteria.Key)) {
					written.M(criteria.Key, criteria.Value);
				}
			}
			return written;
		}

		public abstract string BuildRequestUrl();

		public virtual void BuildFieldList(SqlCollection<SqlColumn> a) {
			foreach(SqlColumn column in a) {
				if(!AddColumnField(column)) {
					throw new ConnectorException("", "The column [" + column + "] cannot be read from SuiteCRM.");
				}
			}
		}

		public virtual bool AddColumnField(SqlColumn a) {
			return false;
		}

		public virtual bool BuildSortClause(SqlOrderSpec a) {
			return false;
		}

		public virtual void ApplyColumnPath(FieldItem a) {
			a.r("/json/" + a.k());
		}
	}

	/// <summary>A field of a statement: its name (k), value's text (w), operator (D), column (A) and the path of its value in a request's body (r).</summary>
	internal sealed class FieldItem {
		private readonly string name;
		private readonly string value;
		private readonly ComparisonType op;
		private readonly ColumnInfo column;
		private string path;

		public FieldItem(string name, string value, ComparisonType op, ColumnInfo column) {
			this.name = name;
			this.value = value;
			this.op = op;
			this.column = column;
		}

		public string k() { return name; }
		public string w() { return value; }
		public ComparisonType D() { return op; }
		public ColumnInfo A() { return column; }
		public void r(string path) { this.path = path; }
		public string r() { return path; }
	}

	/// <summary>Makes the query builder of a request (CreateQueryBuilder sets J).</summary>
	internal abstract class QueryBuilderFactoryBase {
		protected internal QueryBuilderBase J;

		public abstract void CreateQueryBuilder();

		internal QueryBuilderBase Create(RestRequestBase owner) {
			CreateQueryBuilder();
			J.Owner = owner;
			return J;
		}
	}

	/// <summary>Writes a JSON document by paths ("/json/a/b": the member b of a in the document): V sets a value written as its kind says (R: JSON itself).</summary>
	internal sealed class JsonWriter {
		private readonly JObject root = new JObject();

		public void V(string path, string value, int kind) {
			string[] names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
			JObject parent = root;
			for(int index = 0; index < names.Length - 1; index++) {
				JObject child = parent[names[index]] as JObject;
				if(child == null) {
					child = new JObject();
					parent[names[index]] = child;
				}
				parent = child;
			}
			parent[names[names.Length - 1]] = Value(value, kind);
		}

		private static JToken Value(string value, int kind) {
			if(value == null) {
				return JValue.CreateNull();
			}
			if(kind == JsonFormatOptions<JsonFormatKind>.R) {
				return RequestBuilder.Parse(value);
			}
			if(kind == JsonFormatOptions<JsonFormatKind>.aja) {
				return new JRaw(value);
			}
			if(kind == JsonFormatOptions<JsonFormatKind>.g) {
				return new JValue(ValueParser.ParseBool(value));
			}
			return new JValue(value);
		}

		public override string ToString() {
			return root.ToString(Formatting.None);
		}
	}

	/// <summary>
	/// The JSON exchange of a v8 request (l: the request, a: what it sends, y: the exchange): SetJsonHeaders sets its
	/// types, BuildJsonRequest gives the reader of its answer, HandleJsonError turns a failed answer into the error
	/// the API's JSON names ("[status] [title] [detail]").
	/// </summary>
	internal abstract class JsonRequestBase {
		protected internal ImportRequest l;
		protected internal HttpResponseWriter a;
		protected internal HttpRequestSession y;

		public virtual RequestDocument BuildJsonRequest() {
			return new RequestDocumentBuilder(l);
		}

		public virtual void SetJsonHeaders() {
		}

		public virtual void HandleJsonError(Exception c) {
			ConnectorException failed = c as ConnectorException;
			string code = failed == null ? "" : failed.Code;
			ResponseParser answer = new ResponseParser();
			answer.u(y.N());
			StringBuilder message = new StringBuilder("[" + code + "]");
			foreach(string part in new[] { "/json/errors/title", "/json/errors/detail" }) {
				answer.m(part);
				if(answer.T() != 5) {
					message.Append(" [").Append(answer.D()).Append("]");
				}
			}
			throw new ConnectorException(code, answer.J("/json/errors") ? message.ToString() : c.Message, c);
		}
	}

	/// <summary>Reads the records of an answer (Read) as its options (b) say.</summary>
	internal class RequestDocument {
		protected internal readonly ImportRequest l;
		public readonly JsonParseOptions b = new JsonParseOptions();

		public RequestDocument(ImportRequest request) {
			l = request;
		}

		internal List<ListRecord> Read(string json, string repeatPath, RequestSpec spec) {
			return RequestBuilder.Records(json, repeatPath, spec.Values, b.Names, spec.Base);
		}
	}

	/// <summary>The reader of a request's answer.</summary>
	internal sealed class RequestDocumentBuilder : RequestDocument {
		public RequestDocumentBuilder(ImportRequest request) : base(request) {
		}
	}

	/// <summary>The options of an answer's reader: its format (b) and the records whose element name is kept (M: path to the name's attribute).</summary>
	internal sealed class JsonParseOptions {
		internal int Format;
		internal ClaimCollection Names;

		public void b(int format) {
			Format = format;
		}

		public void M(ClaimCollection names) {
			Names = names;
		}
	}

	/// <summary>The formats of an answer (ajh: JSON).</summary>
	internal static class JsonConstants {
		public const int ajh = 1;
	}

	/// <summary>
	/// The connection's settings for the v8 API: ConfigureConnection checks the properties DefineConnectionProperties
	/// names (I: one of its values, q: one that must be set when required, r: an optional one) and gives the settings
	/// the token address (C, as "oauthaccesstokenurl"). B is the connection, cqc its settings.
	/// </summary>
	internal abstract class ConnectionBase {
		protected internal string C;
		protected internal IDataConnection B;
		protected internal ListRecord cqc;

		public virtual void ConfigureConnection(ImportRequest a, IDataConnection c, ListRecord d) {
			B = c;
			cqc = d;
			DefineConnectionProperties();
			d.dK("oauthaccesstokenurl", C);
		}

		public abstract void DefineConnectionProperties();

		private string Value(string name) {
			return cqc.KN(name) ?? B.GetConnectionProperty(name);
		}

		protected void q(string name, bool required) {
			if(required && StringUtil.sk(Value(name))) {
				throw new ConnectorException("", "The connection property [" + name + "] is required.");
			}
		}

		protected void I(string name, bool required, string values) {
			q(name, required);
			string value = Value(name);
			if(!StringUtil.sk(value) && StringUtil.lW(StringUtil.ol(values, ','), value) < 0) {
				throw new ConnectorException("", "The connection property [" + name + "] must be one of " + values + ".");
			}
		}

		protected void r(string name) {
		}

		/// <summary>An address without its closing "/" (when trim).</summary>
		protected string P(string url, bool trim) {
			return url != null && trim ? url.TrimEnd('/') : url;
		}
	}

	/// <summary>
	/// The OAuth 2 token request: WriteTokenRequest says its grant and user; the form (with the settings'
	/// oauthclientid and oauthclientsecret) is POSTed to the settings' oauthaccesstokenurl and the answer is the row
	/// (its token also as the GetOAuthAccessToken procedure's outputs OAuthAccessToken, OAuthRefreshToken, ExpiresIn).
	/// </summary>
	internal abstract class TokenRequestBase : IOperation {
		public void Execute(ImportRequest request) {
			FormWriter form = new FormWriter();
			form.Client(request.Kv("oauthclientid"), request.Kv("oauthclientsecret"));
			WriteTokenRequest(request, form);
			HttpResponseWriter settings = new HttpResponseWriter(request.Km());
			settings.RN(request.Kv("oauthaccesstokenurl"));
			settings.Au("application/x-www-form-urlencoded");
			settings.b("application/json");
			if(form.BasicAuthorization != null) {
				settings.Y("Authorization", form.BasicAuthorization);
			}
			HttpRequestSession session = new HttpRequestSession(settings);
			session.H(form.ToString());
			session.c("POST");
			foreach(ListRecord record in RequestBuilder.Records(session.N(), "/json", new ClaimCollection(), null)) {
				record.dK("OAuthAccessToken", record.KN("access_token"));
				record.dK("OAuthRefreshToken", record.KN("refresh_token"));
				record.dK("ExpiresIn", record.KN("expires_in"));
				request.Emit(record);
			}
		}

		public string GetText() {
			return null;
		}

		public abstract void WriteTokenRequest(ImportRequest a, FormWriter c);
	}

	/// <summary>
	/// The form of a token request: the OAuth version (r: 2.0), the user (L) and password (n), the grant (YP:
	/// PASSWORD or CLIENT, the client credentials grant) and whether the client's id and secret go in a Basic
	/// authorization header (Yb) rather than in the form.
	/// </summary>
	internal sealed class FormWriter {
		private string version = "2.0";
		private string user;
		private string password;
		private string grant;
		private string clientId;
		private string clientSecret;
		private bool basic;

		public void r(string oauthVersion) { version = oauthVersion; }
		public void L(string name) { user = name; }
		public void n(string secret) { password = secret; }
		public void YP(string grantType) { grant = grantType; }
		public void Yb(bool inHeader) { basic = inHeader; }

		internal void Client(string id, string secret) {
			clientId = id;
			clientSecret = secret;
		}

		internal string BasicAuthorization {
			get { return basic ? "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(clientId + ":" + clientSecret)) : null; }
		}

		public override string ToString() {
			List<string> fields = new List<string>();
			fields.Add("grant_type=" + (StringUtil.lp(grant, "PASSWORD") ? "password" : "client_credentials"));
			if(!basic) {
				fields.Add("client_id=" + StringUtil.sF(clientId ?? ""));
				fields.Add("client_secret=" + StringUtil.sF(clientSecret ?? ""));
			}
			if(StringUtil.lp(grant, "PASSWORD")) {
				fields.Add("username=" + StringUtil.sF(user ?? ""));
				fields.Add("password=" + StringUtil.sF(password ?? ""));
			}
			return string.Join("&", fields);
		}
	}

	/// <summary>The base of the OAuth procedures: fR starts them on a request (the settings cqg, with the token address).</summary>
	internal abstract class OAuthOperationBase : RequestContextBase {
	}
}
