using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace ft220W {
	/// <summary>
	/// The bottom layer of the data-access chain: it runs the operations that the part's table scripts (Tzm.G, one
	/// "TABLE.RSD" per table) register. Its tables and columns are the scripts' titles and attrs; a SELECT runs the
	/// table's GET operation (actcrmadoSelect): it signs in as CommonUtils and AuthorizationConfig do (POST
	/// {Url}/act.web.api/authorize, Basic credentials and the Act-Database-Name header; the answer is the session
	/// token, kept in the "_session" property), then reads the table's pages from {Url}/act.web.api/api/{table}
	/// ($top, $skip; PageSize rows a page, 5000 when not set) and gives each attr the value at its other:fieldname.
	/// </summary>
	internal class ActDataAccess : ProxyIDataAccess {
		private static readonly Regex Attr = new Regex("<attr\\s([^>]*?)/?>");
		private static readonly Regex Property = new Regex("([\\w:]+)\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)')");
		private readonly oXN connection;

		public ActDataAccess(oXN connection) : base(connection, null) {
			this.connection = connection;
		}

		/// <summary>The table scripts by upper-cased name (ACTIVITIES.RSD, ...); the SYS_ scripts are the provider's own.</summary>
		private static IEnumerable<KeyValuePair<string, string>> Scripts() {
			foreach (KeyValuePair<string, string> script in Tzm.G.A("ACTCRM")) {
				if (script.Key.EndsWith(".RSD", StringComparison.Ordinal) && !script.Key.StartsWith("SYS_", StringComparison.Ordinal)) {
					yield return script;
				}
			}
		}

		private static Dictionary<string, string> Properties(string text) {
			Dictionary<string, string> rc = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (Match match in Property.Matches(text)) {
				rc[match.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value);
			}
			return rc;
		}

		/// <summary>A table's title as its script gives it.</summary>
		private static string Title(string script) {
			Match info = Regex.Match(script, "<mirorel:info\\s([^>]*)>");
			string title;
			return Properties(info.Groups[1].Value).TryGetValue("title", out title) ? title : null;
		}

		/// <summary>The script of a table; a table with none is refused as the script runtime refuses a missing script.</summary>
		private static string Script(string table) {
			foreach (KeyValuePair<string, string> script in Scripts()) {
				if (string.Equals(Title(script.Value), table, StringComparison.OrdinalIgnoreCase)) {
					return script.Value;
				}
			}
			throw new ENT("mirorel:parse", "The file '" + table + ".rsd' does not exist.");
		}

		public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
			List<TableInfo> rc = new List<TableInfo>();
			foreach (KeyValuePair<string, string> script in Scripts()) {
				string title = Title(script.Value);
				if (table == null || string.Equals(table, title, StringComparison.OrdinalIgnoreCase)) {
					rc.Add(new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), title, "TABLE", null, null, false, null));
				}
			}
			return rc.ToArray();
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			List<ColumnInfo> rc = new List<ColumnInfo>();
			foreach (Match attr in Attr.Matches(Script(table))) {
				Dictionary<string, string> properties = Properties(attr.Groups[1].Value);
				string name = properties["name"];
				if (column != null && !string.Equals(column, name, StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				List<string> extra = new List<string>();
				foreach (KeyValuePair<string, string> property in properties) {
					if (property.Key.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
						extra.Add(property.Key.ToUpperInvariant());
						extra.Add(property.Value);
					}
				}
				string value;
				rc.Add(new ColumnInfo(rc.Count, connection.GetCatalogName(), connection.GetSchemaName(), table, name, (int)TypeOf(properties.TryGetValue("xs:type", out value) ? value : null), 0, 0, 0, 0, false, false, false, true,
					properties.TryGetValue("readonly", out value) && value == "true", properties.TryGetValue("key", out value) && value == "true", false, properties.TryGetValue("description", out value) ? value : null, null, extra));
			}
			return rc.ToArray();
		}

		private static DbType TypeOf(string name) {
			switch (name) {
				case "int":
				case "integer": return DbType.Int32;
				case "long": return DbType.Int64;
				case "decimal": return DbType.Decimal;
				case "bool":
				case "boolean": return DbType.Boolean;
				case "datetime": return DbType.DateTime;
				default: return DbType.String;
			}
		}

		public override IDataStatement CreateStatement(SQLQuery query) {
			return new ActStatement(connection, query);
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int timeout) {
			SqlStatement sql = statement.GetQuery().GetQuery().GetStatement();
			string table = sql.GetTableName();
			string script = Script(table);
			if (sql.GetStatementType() != EvdeFen.Sql.StatementType.SELECT) {
				throw new NotSupportedException(sql.GetStatementType() + " on the Act! CRM tables (their POST, MERGE and DELETE operations) is not part of this build.");
			}
			Match get = Regex.Match(script, "<mirorel:script method=\"GET\">\\s*<mirorel:(?:call|push) op=\"(\\w+)\"");
			if (!get.Success || get.Groups[1].Value != "actcrmadoSelect") {
				throw ScriptErrors.E("", "SQL Operation not supported", new object[] { sql.GetStatementType().ToString() });
			}
			if (script.Contains("references=\"")) {
				// A table of a parent's children (ContactActivities, ...) is read through its parent (RestrictionDataAccess's relations).
				throw new NotSupportedException("The rows of " + table + " are read through its parent table's relation, which is not part of this build.");
			}
			ColumnInfo[] all = GetColumns(null, null, table, null);
			List<object[]> rows = new List<object[]>();
			foreach (JObject item in Select(table)) {
				rows.Add(Array.ConvertAll(all, column => Value(item, column)));
			}
			// The WHERE clause (with the parameters' values), ORDER BY, OFFSET/LIMIT, column list and COUNT by the engine's row filter.
			foreach (SqlValueExpression parameter in sql.GetParameterList()) {
				QueryParameter given = parameters == null ? null : parameters.Get(parameter.GetParameterName()) ?? parameters.Get(parameter.GetParameterName().TrimStart('@', ':'));
				if (given != null) {
					parameter.SetParameterValue(given.GetOriginalValue());
				}
			}
			return RowFilter.Apply(all, rows, (SqlQueryStatement)sql, -1);
		}

		/// <summary>The value of an attr: its other:fieldname as a path ("attachment_displayName" is attachment.displayName).</summary>
		private static object Value(JObject item, ColumnInfo column) {
			string field = column.GetExtraInfo("OTHER:FIELDNAME");
			if (field == null) {
				return null;
			}
			JToken token = item.GetValue(field, StringComparison.OrdinalIgnoreCase);
			if (token == null) {
				token = item;
				foreach (string part in field.Split('_')) {
					JObject parent = token as JObject;
					token = parent == null ? null : parent.GetValue(part, StringComparison.OrdinalIgnoreCase);
				}
			}
			if (token == null || token.Type == JTokenType.Null) {
				return null;
			}
			if (token is JContainer) {
				return token.ToString(Newtonsoft.Json.Formatting.None);
			}
			switch ((DbType)column.GetDataType()) {
				case DbType.Int32: return token.Value<int>();
				case DbType.Int64: return token.Value<long>();
				case DbType.Decimal: return token.Value<decimal>();
				case DbType.Boolean: return token.Value<bool>();
				case DbType.DateTime: return token.Value<DateTime>();
				default: return token.Value<string>();
			}
		}

		/// <summary>The base of the service: Url (its trailing slash dropped), the cloud's api when ActCloudName is set, then act.web.api.</summary>
		private string BaseUrl() {
			string url = Required("Url");
			if (url.EndsWith("/")) {
				url = url.Substring(0, url.Length - 1);
			}
			if (!oCm.Ah(connection.GetConnectionProperty("ActCloudName"))) {
				url = url + "/" + connection.GetConnectionProperty("ActCloudName") + "-api";
			}
			return url + "/act.web.api";
		}

		private string Required(string name) {
			string value = connection.GetConnectionProperty(name);
			if (oCm.Ah(value)) {
				throw ScriptErrors.E("500", "The connection property {0} is required", new object[] { name });
			}
			return value;
		}

		/// <summary>
		/// actcrmadoSelect: the table's rows, page by page, until a page comes back short. A page refused with 401 and
		/// no text means the session ended: a new one is asked for and the page asked again (ConnectionAction).
		/// </summary>
		private IEnumerable<JObject> Select(string table) {
			// The properties that CommonUtils.ApplySettings requires, in its order.
			Required("User");
			Required("Password");
			string baseUrl = BaseUrl();
			Required("ActDatabase");
			string token = connection.GetConnectionProperty("_session");
			if (oCm.Ah(token)) {
				token = SignIn(baseUrl);
			}
			int pageSize = oCm.bC(connection.GetConnectionProperty("PageSize"), 5000);
			for (int skip = 0; ; skip += pageSize) {
				string url = baseUrl + "/api/" + table.ToLowerInvariant() + "?$top=" + pageSize + "&$skip=" + skip;
				string text = Answer(Request(url, "GET", "Bearer " + token));
				if (text == null) {
					token = SignIn(baseUrl);
					text = Answer(Request(url, "GET", "Bearer " + token));
				}
				JArray items = JArray.Parse(text);
				foreach (JToken item in items) {
					yield return (JObject)item;
				}
				if (items.Count < pageSize) {
					yield break;
				}
			}
		}

		/// <summary>
		/// Signs in (CommonUtils.RequestToken, AuthorizationConfig): the answer is the session token, kept in the
		/// "_session" property. A sign-in refused with 401 and no text is refused as wrong credentials.
		/// </summary>
		private string SignIn(string baseUrl) {
			string credentials = connection.GetConnectionProperty("User") + ":" + connection.GetConnectionProperty("Password");
			HttpWebRequest authorize = Request(baseUrl + "/authorize", "POST", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
			authorize.Headers["Act-Database-Name"] = connection.GetConnectionProperty("ActDatabase");
			authorize.ContentLength = 0;
			string token;
			try {
				token = Answer(authorize);
				if (token == null) {
					throw ScriptErrors.E("500", "Please check your credentials again.", new object[0]);
				}
			} catch (Exception ex) {
				throw ScriptErrors.E("401", ex.Message, new object[0]);
			}
			connection.SetConnectionProperty("_session", token);
			return token;
		}

		/// <summary>A request of the service as ConnectionAction sets it up (JSON, no redirects followed).</summary>
		private HttpWebRequest Request(string url, string method, string authorization) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			request.Accept = "application/json";
			request.ContentType = "application/json";
			request.AllowAutoRedirect = false;
			request.Timeout = connection.VI() * 1000;
			request.Headers["Authorization"] = authorization;
			return request;
		}

		/// <summary>
		/// The text of an answer, or null for 401 with no text (the session ended). The other error answers are
		/// refused as ConnectionAction refuses them: a redirect as wrong credentials, a wrong ID as such, the rest
		/// with the service's exceptionMessage (or the status).
		/// </summary>
		private static string Answer(HttpWebRequest request) {
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)request.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw;
				}
			}
			int status = (int)response.StatusCode;
			string description = response.StatusDescription;
			string text;
			using (response)
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
				text = reader.ReadToEnd();
			}
			if (status >= 200 && status < 300) {
				return text;
			}
			if (status == 302) {
				throw ScriptErrors.E("500", "Please check your credentials again.", new object[0]);
			}
			if ((status == 500 && oCm.RR(text, "ID must be", true)) || (status == 400 && oCm.RR(text, "not valid for Guid", true))) {
				throw new ToR("Please specify a valid ID");
			}
			if (status == 401 && oCm.Ah(text)) {
				return null;
			}
			string message = null;
			try {
				message = (string)JObject.Parse(text)["exceptionMessage"];
			} catch (Newtonsoft.Json.JsonException) {
			}
			throw new ENT(status.ToString(), message ?? description);
		}
	}

	/// <summary>A statement on the data connection, as the bottom layer runs it.</summary>
	internal sealed class ActStatement : IDataStatement {
		private readonly IDataConnection connection;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>();
		private SQLQuery query;
		private QueryParameterCollection parameters = new QueryParameterCollection();
		private int timeout;
		private bool passThrough;

		public ActStatement(IDataConnection connection, SQLQuery query) {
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

		public string GetContextVariableValue(string variableName) {
			string value;
			return variables.TryGetValue(variableName, out value) ? value : null;
		}

		public void SetContextVariable(string variableName, string variableValue) {
			variables[variableName] = variableValue;
		}
	}
}
