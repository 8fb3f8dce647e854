namespace SquareConnector {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using EvdeFen.Sql;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// An operation: a statement's handler (ProviderSetup.OperationTypes), a step it runs, or a procedure's handler.
	/// </summary>
	internal interface IOperationHandler {
		void Execute(RequestContext context);
	}

	/// <summary>
	/// Receives each row of a service's answer (the context's current row) from ResponseHandlerAdapter.
	/// </summary>
	internal interface IRequestHandler {
		void HandleResponse(RequestContext context);
	}

	/// <summary>
	/// Receives each row an operation run for it (RequestContext.vR) gives (nd); nL is the key of its result pages,
	/// which the provider's handlers do not use.
	/// </summary>
	internal interface IResponseHandler {
		void nd(ResultRow row);

		string nL();
	}

	/// <summary>
	/// The run of an operation: its input settings (Hc; Hv reads one, Hd counts a name's values, uz reads one of
	/// them), the objects it works on (Hy: "connection", "query", "PageProvider"), its current output row (Hm; BJ sets a
	/// value of it) and AJ, which gives the current row: to the operation the context runs for (vR, nd), to the rows it
	/// collects (the statement's run, BQ). Hu runs a step on the context; Hz makes a new row.
	/// </summary>
	internal class RequestContext {
		private readonly ResultRow input;
		private readonly KeyValueMap<string, object> objects;
		private readonly RequestContext parent;
		private readonly IResponseHandler responseHandler;
		private ResultRow current = new ResultRow();
		internal readonly List<ResultRow> Rows = new List<ResultRow>();

		public RequestContext(ResultRow input, KeyValueMap<string, object> objects) {
			this.input = input;
			this.objects = objects;
		}

		private RequestContext(RequestContext parent, ResultRow input, IResponseHandler responseHandler) : this(input, parent.objects) {
			this.parent = parent;
			this.responseHandler = responseHandler;
		}

		public ResultRow Hc() {
			return input;
		}

		public string Hv(string name) {
			return input.HX(name);
		}

		public int Hd(string name) {
			return input.Hd(name);
		}

		public string uz(string name, int index) {
			return input.uz(name, index);
		}

		public object Hy(string name) {
			return objects.Get(name);
		}

		public ResultRow Hm() {
			return current;
		}

		public ResultRow Hz() {
			return new ResultRow();
		}

		public void BJ(string name, string value) {
			current.Bm(name, value);
		}

		internal void SetCurrentRow(ResultRow row) {
			current = row;
		}

		/// <summary>Gives the current row and starts a new one.</summary>
		public void AJ() {
			ResultRow row = current;
			current = new ResultRow();
			if (responseHandler != null) {
				parent.SetCurrentRow(row);
				responseHandler.nd(row);
			} else {
				Rows.Add(row);
			}
		}

		/// <summary>Runs the operation on the settings; each row it gives goes to the handler.</summary>
		public void vR(IOperationHandler operation, ResultRow settings, IResponseHandler handler) {
			operation.Execute(new RequestContext(this, settings, handler));
		}

		/// <summary>Runs the operation on the settings and gives the rows it gave.</summary>
		public ResultRow[] BQ(IOperationHandler operation, ResultRow settings) {
			RequestContext run = new RequestContext(this, settings, null);
			operation.Execute(run);
			return run.Rows.ToArray();
		}

		public void Hu(IOperationHandler step) {
			step.Execute(this);
		}
	}

	/// <summary>
	/// Keeps the token of the next page of a statement's rows (gz) when the rows of a page carry none.
	/// </summary>
	internal class PageProvider {
		internal string NextPage;

		public void gz(string token) {
			NextPage = token;
		}
	}

	/// <summary>
	/// A step that runs a handler again on the same context, marked as its second pass (tX tells a settings row that
	/// has the mark).
	/// </summary>
	internal class ConditionalStep : IOperationHandler {
		private const string Mark = "conditionalstep:entered";
		private readonly IOperationHandler handler;
		private readonly bool enter;

		public ConditionalStep(IOperationHandler handler, bool enter) {
			this.handler = handler;
			this.enter = enter;
		}

		public static bool tX(ResultRow settings) {
			return KeywordRegistry.vh(settings.HX(Mark), false);
		}

		public void Execute(RequestContext context) {
			context.Hc().Bm(Mark, enter ? "true" : "false");
			handler.Execute(context);
		}
	}

	/// <summary>
	/// The base of the statements' handlers: Prepare reads the context (its settings, connection, statement, table and
	/// the translator of the statement); the service's addresses (BaseUrl, BuildUrl, BaseUrlV1: the Square Connect API,
	/// its sandbox with UseSandbox, by the connection's Schema v1 or v2), the kinds of table, and the request body of an
	/// INSERT or UPDATE (BuildBody: each column's value at its path, other:insertPath, other:OutputName, other:xpath or
	/// other:internalName, else its name in lower case; a catalog table's values go into its object, an UPDATE's into the
	/// object as the service holds it).
	/// </summary>
	internal abstract class SquareQueryBase {
		private const string ServiceHost = "https://connect.squareup.com/";
		private const string SandboxHost = "https://connect.squareupsandbox.com/";

		protected internal RequestContext RequestContext;
		protected internal ResultRow RequestSettings;
		protected internal ConnectionWrapper Connection;
		protected internal SqlParser SqlQuery;
		protected internal QueryTranslator QueryState;
		protected internal TableMetadata ColumnMetadata;
		protected internal string TableName;
		protected internal string ApiVersion;
		protected internal string LocationIdValue;

		protected void Prepare(RequestContext context) {
			RequestContext = context;
			RequestSettings = context.Hc();
			Connection = (ConnectionWrapper)context.Hy("connection");
			SqlQuery = context.Hy("query") as SqlParser;
			ApiVersion = Version(Connection);
			LocationIdValue = ResolveSessionId();
			if (SqlQuery != null && SqlQuery.GetStatement() != null && SqlQuery.GetStatement().GetTable() != null) {
				TableName = SqlQuery.GetStatement().GetTableName();
				ColumnMetadata = TypeMapper.P(Connection, TableName);
				QueryState = new QueryTranslator(SqlQuery.GetStatement(), ColumnMetadata, SqlQuery.GetStatementType());
			}
		}

		/// <summary>The connection's API version (Schema: v1 when not set).</summary>
		internal static string Version(ConnectionWrapper connection) {
			return KeywordRegistry.vC(connection.GetConnectionProperty("Schema"), "v1").ToLowerInvariant();
		}

		/// <summary>The service's address of an API version ("https://connect.squareup.com/v2/").</summary>
		internal static string ServiceUrl(ConnectionWrapper connection, string version) {
			return (KeywordRegistry.vh(connection.GetConnectionProperty("UseSandbox"), false) ? SandboxHost : ServiceHost) + version + "/";
		}

		protected string BaseUrlV1 {
			get { return ServiceUrl(Connection, "v1"); }
		}

		/// <summary>The base of the requests: v2's, or v1's with the location.</summary>
		protected string BaseUrl() {
			return KeywordRegistry.vX(ApiVersion, "v1") ? BaseUrlV1 + LocationIdValue + "/" : ServiceUrl(Connection, "v2");
		}

		/// <summary>The base of a table's requests (v2's Locations are read from "locations", v1's from "me/locations").</summary>
		protected string BuildUrl(string table) {
			if (KeywordRegistry.vX(table, "Locations")) {
				return KeywordRegistry.vX(ApiVersion, "v1") ? BaseUrlV1 : ServiceUrl(Connection, "v2") + "locations";
			}
			return BaseUrl();
		}

		/// <summary>The connection's LocationId.</summary>
		protected string ResolveSessionId() {
			return Connection.GetConnectionProperty("LocationId");
		}

		/// <summary>Whether the table's rows belong to a location.</summary>
		protected bool UsesLocationFilter {
			get { return ColumnMetadata != null && ColumnMetadata.j("LocationId") != null; }
		}

		/// <summary>Whether the location of the table's rows is the request's (v1 reads a location's rows by its address).</summary>
		protected bool IsLocationsResource {
			get { return UsesLocationFilter && KeywordRegistry.vX(ApiVersion, "v1"); }
		}

		protected bool IsInventoryResource {
			get { return KeywordRegistry.vX(TableName, "InventoryChanges"); }
		}

		protected bool IsOrdersResource {
			get { return KeywordRegistry.vX(TableName, "Orders"); }
		}

		protected bool IsOrderItemsResource {
			get { return KeywordRegistry.vX(TableName, "OrderItems"); }
		}

		protected bool IsTeamsResource {
			get { return KeywordRegistry.vX(TableName, "Teams"); }
		}

		/// <summary>
		/// Adds the element map of the table's columns to the settings: each column's path in a row (outputAttribute,
		/// else pathAttribute, else other:internalName, else its name in lower case) and, for an aggregate column, the
		/// path whose JSON text it takes. The paths are relative to the row element (repeatXpath).
		/// </summary>
		protected void MapElements(string outputAttribute, string pathAttribute, string repeatXpath) {
			foreach (ColumnInfo column in ColumnMetadata.Y()) {
				string aggregate = column.GetExtraInfo("other:aggregate");
				if (!KeywordRegistry.mK(aggregate)) {
					RequestSettings.Add("aggregatexpaths", aggregate.Trim('/'));
					RequestSettings.Add("aggregatenames", column.GetColumnName());
				} else {
					RequestSettings.Add("elementmap:path", ColumnPath(column, outputAttribute, pathAttribute));
					RequestSettings.Add("elementmap:name", column.GetColumnName());
				}
			}
		}

		private static string ColumnPath(ColumnInfo column, params string[] attributes) {
			foreach (string attribute in attributes.Concat(new[] { "other:internalName" })) {
				if (!KeywordRegistry.mK(column.GetExtraInfo(attribute))) {
					return column.GetExtraInfo(attribute);
				}
			}
			return column.GetColumnName().ToLowerInvariant();
		}

		/// <summary>The JSON body of the statement's columns (see the class).</summary>
		protected string BuildBody() {
			JsonBuilder body = new JsonBuilder();
			string prefix = "/json/";
			string catalogObject = RequestSettings.HX("catalogObjectName");
			body.Y(true);
			if (!KeywordRegistry.mK(catalogObject)) {
				body.i("/json/idempotency_key", KeywordRegistry.U(), FieldTypes<FieldType>.A);
				if (SqlQuery.GetStatementType() == StatementType.UPDATE) {
					body.x("/json/object", CatalogObject(QueryState.FindIdValue()));
				}
				body.i("/json/object/type", catalogObject, FieldTypes<FieldType>.A);
				body.i("/json/object/id", KeywordRegistry.vC(QueryState.FindIdValue(), "#" + KeywordRegistry.U()), FieldTypes<FieldType>.A);
				prefix = "/json/object/";
			} else if (KeywordRegistry.vX(TableName, "Refunds")) {
				// the service refuses a refund without its idempotency key
				body.i("/json/idempotency_key", KeywordRegistry.U(), FieldTypes<FieldType>.A);
			}
			foreach (SqlColumn column in SqlQuery.GetStatement().GetColumns()) {
				if (column.GetValueExpr() == null) {
					continue;
				}
				ColumnInfo info = ColumnMetadata.j(column.GetColumnName());
				string value = column.GetValueExpr().Evaluate().GetValueAsString(null);
				if (info != null && !KeywordRegistry.mK(info.GetExtraInfo("other:aggregate"))) {
					body.x(prefix + info.GetExtraInfo("other:aggregate").Trim('/'), value);
				} else if (info != null) {
					body.i(prefix + ColumnPath(info, "other:insertPath", "other:OutputName", "other:xpath"), value, TypeMapper.ok(info.GetDataType(), FieldTypes<FieldType>.A));
				} else {
					body.i(prefix + column.GetColumnName().ToLowerInvariant(), value, FieldTypes<FieldType>.A);
				}
			}
			return body.ToString();
		}

		/// <summary>
		/// The catalog object as the service holds it (its JSON), which an UPDATE sends back with its version and the SET
		/// list's values: the service replaces the whole object and refuses one without its current version.
		/// </summary>
		private string CatalogObject(string id) {
			ResultRow settings = new ResultRow();
			KeywordRegistry.Hr(RequestSettings, settings, false);
			settings.Bm("url", BaseUrl() + "catalog/object/" + Uri.EscapeDataString(id ?? ""));
			settings.Bm("requesttype", "GET");
			settings.Bm("repeatElementXpath", "/json");
			settings.Add("elementmap:path", "/json/object");
			settings.Add("elementmap:name", "object");
			ResultRow found = RequestContext.BQ(new ApiRequestRunner(), settings).FirstOrDefault();
			if (found == null || KeywordRegistry.mK(found.HX("object"))) {
				throw ErrorFactory.s("404", "The catalog object {0} does not exist.", id);
			}
			return found.HX("object");
		}

		/// <summary>A modifier option's price: its amount and its currency.</summary>
		protected string BuildPayload(string amount, string currency) {
			JsonBuilder body = new JsonBuilder();
			body.i("/json/price_money/amount", amount, FieldTypes<FieldType>.K);
			body.i("/json/price_money/currency_code", currency, FieldTypes<FieldType>.A);
			return body.ToString();
		}

		/// <summary>
		/// The service checks whether a discount needs a staff member's PIN (PinRequired); the part holds no rule of its
		/// own for it, so the value goes to the service as it is given.
		/// </summary>
		protected void ValidatePinRequired() {
		}

		/// <summary>Fills the row's key columns it lacks from the statement's criteria (Id = value).</summary>
		protected void ApplyKeys(ResultRow row) {
			foreach (ColumnInfo column in ColumnMetadata.Y().Where(info => info.GetIsKey())) {
				if (KeywordRegistry.mK(row.HX(column.GetColumnName())) && SqlQuery.GetStatement().GetCriteria() != null) {
					row.Bm(column.GetColumnName(), TypeMapper.oq(SqlQuery.GetStatement().GetCriteria(), column.GetColumnName()));
				}
			}
		}

		public string nL() {
			return null;
		}
	}

	/// <summary>
	/// Deletes the rows a DELETE's criteria name (its Id) through the table's delete path; a card is disabled (its
	/// path ends in /disable, which the service takes as a POST). The answer as a whole is the deleted row.
	/// </summary>
	internal class SquareDeleteHandler : SquareQueryBase, IOperationHandler, IResponseHandler {
		public void Execute(RequestContext context) {
			Prepare(context);
			QueryState.tI();
			string url = BaseUrl() + QueryState.Y();
			RequestSettings.Bm("url", url);
			RequestSettings.Bm("requesttype", url.EndsWith("/disable", StringComparison.Ordinal) ? "POST" : "DELETE");
			RequestSettings.Bm("xpath", "/json");
			RequestSettings.Bm("repeatElementXpath", "/json");
			RequestContext.vR(new ApiRequestRunner(), RequestSettings, this);
		}

		public void nd(ResultRow row) {
			ApplyKeys(row);
			RequestContext.AJ();
		}
	}

	/// <summary>
	/// Runs a stored procedure's operation (its operationName) through the part's handler of it, with the address its
	/// requests start from (BASE_API_URL: v2's, with the location for transactions and orders; v1's with the location).
	/// The OAuth procedures, ApplyFeeToItem and VoidTransaction have no handler in the part and are refused.
	/// </summary>
	internal class SquareOperationRouter : IOperationHandler {
		private static readonly Dictionary<string, Type> handlers = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase) {
			{ "AddItemImage", typeof(CatalogObjectCommand) },
			{ "CaptureTransaction", typeof(CaptureTransactionCommand) },
			{ "Charge", typeof(CreatePaymentHandler) },
			{ "CreateCatalogImage", typeof(UploadCatalogImageHandler) },
			{ "CreateOrder", typeof(CreateOrderHandler) },
			{ "RemoveFeeFromItem", typeof(ItemFeeDeleteCommand) }
		};

		private static readonly string[] locationOperations = { "CaptureTransaction", "Charge", "CreateOrder" };

		public void Execute(RequestContext context) {
			string operation = context.Hv("operationName");
			Type handler;
			if (operation == null || !handlers.TryGetValue(operation, out handler)) {
				throw ErrorFactory.s("500", "The operation {0} is not available.", operation);
			}
			ConnectionWrapper connection = (ConnectionWrapper)context.Hy("connection");
			string location = connection.GetConnectionProperty("LocationId");
			string version = SquareQueryBase.Version(connection);
			string baseUrl = SquareQueryBase.ServiceUrl(connection, version);
			if (KeywordRegistry.vX(version, "v1")) {
				baseUrl += location + "/";
			} else if (KeywordRegistry.HO(locationOperations, operation, true)) {
				baseUrl += "locations/" + location + "/";
			}
			context.Hc().Bm("BASE_API_URL", baseUrl);
			((IOperationHandler)Activator.CreateInstance(handler)).Execute(context);
		}
	}

	/// <summary>
	/// The rows of an aggregate value an operation takes: a temporary table of the connection ("name#TEMP") or JSON
	/// text (an object or an array of objects, each a row of its values).
	/// </summary>
	internal static class ocP {
		public static ResultRow[] c(ConnectionSettings2 tables, string value, string name, string prefix, bool first, bool second) {
			if (KeywordRegistry.Hl(value, "#TEMP", true)) {
				return tables.Rows(value) ?? new ResultRow[0];
			}
			string text = value.Trim();
			if (!text.StartsWith("[", StringComparison.Ordinal) && !text.StartsWith("{", StringComparison.Ordinal)) {
				throw ErrorFactory.s("500", "The value of {0} is neither a temporary table (name#TEMP) nor JSON.", name);
			}
			JToken parsed;
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None }) {
				parsed = JToken.ReadFrom(reader);
			}
			List<ResultRow> rows = new List<ResultRow>();
			foreach (JObject item in (parsed is JArray ? (IEnumerable<JToken>)parsed.Children() : new[] { parsed }).OfType<JObject>()) {
				ResultRow row = new ResultRow();
				foreach (JProperty property in item.Properties()) {
					row.Bm(property.Name, property.Value is JValue ? Convert.ToString(((JValue)property.Value).Value, System.Globalization.CultureInfo.InvariantCulture) : property.Value.ToString(Formatting.None));
				}
				rows.Add(row);
			}
			return rows.ToArray();
		}
	}
}
