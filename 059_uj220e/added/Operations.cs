using System;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Asana.Sql;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace uj220e {
	/// <summary>
	/// The service request of the handlers (QueryHandler.OC): sends the settings' request (address from the request settings
	/// "OpSettings", method from "requestType" or the operation, body from "body", the OAuth token as a bearer) and hands
	/// the answer to its steps (ErrorAnswerReader: errors, AnswerRowReader: rows), and of a GET each next page the answer names.
	/// </summary>
	internal sealed class ServiceRequest : SteppedRequestBase {
		internal const string BaseUrl = "https://app.asana.com/api/1.0/";

		public override void Da(PipelineItem item) {
			RequestSettings operation = (RequestSettings)item.jG("OpSettings");
			NamedValues settings = item.jj();
			string method = (settings.ji("requestType") ?? operation.Operation ?? "GET").ToUpperInvariant();
			RequestHeaders request = new RequestHeaders(settings);
			if(!TextHelpers.Qk(settings.ji("OAuthAccessToken"))) {
				request.Z("Bearer " + settings.ji("OAuthAccessToken"));
			}
			request.ue("application/json");
			request.g("application/json");
			// A GET answer's next_page (its uri) is read in turn until the service gives none.
			for(string url = operation.Url ?? settings.ji("url"); url != null; ) {
				request.jy(url);
				HttpExchange exchange = new HttpExchange(request);
				if(settings.ji("body") != null) {
					exchange.E(TextHelpers.Cr(settings.ji("body")));
				}
				string answer = new ExchangeSender().J(exchange, method);
				foreach(AnswerReaderBase step in steps) {
					step.Run(item, settings, exchange.g(), answer);
				}
				JObject page = method == "GET" && answer.TrimStart().StartsWith("{") ? JObject.Parse(answer) : null;
				url = page != null && page["next_page"] is JObject ? (string)page["next_page"]["uri"] : null;
			}
		}
	}

	/// <summary>An error answer (status 400 and above) is thrown with the message at the first error path that has one.</summary>
	internal sealed class ErrorAnswerReader : AnswerReaderBase {
		public override void Run(PipelineItem item, NamedValues settings, int status, string body) {
			if(status < 400) {
				return;
			}
			string message = null;
			try {
				JToken answer = JToken.Parse(body);
				foreach(string path in TextHelpers.fW(settings.ji("ErrorMessagePaths") ?? "", ",")) {
					JToken node = answer;
					foreach(string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
						if(TextHelpers.uA(name, "json") || node == null) {
							continue;
						}
						node = name.StartsWith("[") ? (node is JArray && ((JArray)node).Count >= int.Parse(name.Trim('[', ']')) ? node[int.Parse(name.Trim('[', ']')) - 1] : null) : (node is JObject ? node[name] : null);
					}
					if(node is JValue && !TextHelpers.Qk(Convert.ToString(((JValue)node).Value))) {
						message = Convert.ToString(((JValue)node).Value);
						break;
					}
				}
			} catch(Newtonsoft.Json.JsonException) {
			}
			throw new ProviderException(status.ToString(), message ?? body);
		}
	}

	/// <summary>The rows of an answer: each element at the settings' "repeatElementXPath", read by its paths (JsonRowBuilder).</summary>
	internal sealed class AnswerRowReader : AnswerReaderBase {
		public override void Run(PipelineItem item, NamedValues settings, int status, string body) {
			string path = settings.ji("repeatElementXPath");
			if(TextHelpers.Qk(path) || TextHelpers.Qk(body)) {
				return;
			}
			foreach(JToken element in JsonRowBuilder.Elements(body, path)) {
				JsonRowBuilder.Flatten(element, "", item.jG());
				item.jU();
			}
		}
	}

	/// <summary>The Asana sign-in settings: OAuth 2 with the connection's token.</summary>
	internal sealed class AsanaOAuthSettings : OAuthConnectionBase {
		public AsanaOAuthSettings() {
			cmo = OAuthSignInKind.OAuth;
		}
	}

	/// <summary>
	/// The Asana request builder: the statement's filters go to an AsanaQueryFormatter (only what it takes is handled)
	/// and OB gives its resource path, with the connection's default workspace (H) and project (M).
	/// </summary>
	internal sealed class AsanaRequestBuilder : RequestBuilderBase {
		private readonly AsanaQueryFormatter formatter = new AsanaQueryFormatter();

		public void H(string workspaceId) {
			formatter.setWorkspaceId(workspaceId);
		}

		public void M(string projectId) {
			formatter.setProjectId(projectId);
		}

		public override bool ar(ComparisonType comparison, InputValue leftValue, InputValue rightValue, bool negated) {
			return formatter.AreOperationsSupported(comparison, new ConditionValue(leftValue.d, (string)leftValue.Q), new ConditionValue(null, (string)rightValue.Q), negated);
		}

		public override string OB() {
			formatter.SetStatement(c, w, cmy, l);
			// A write's path takes a parent id from a WHERE equality by its column's name, or from an INSERT's values,
			// before any default.
			foreach(Placeholder placeholder in new List<Placeholder>(w == StatementType.SELECT ? new Placeholder[0] : formatter.placeholders.Values)) {
				formatter.placeholders[placeholder.Column.GetColumnName()] = formatter.placeholders.Get(placeholder.Column.GetColumnName()) ?? placeholder;
			}
			foreach(SqlColumn column in w == StatementType.INSERT ? c.GetColumns() : new SqlCollection<SqlColumn>()) {
				InputValue value = new InputValue();
				if(column.GetValueExpr() is SqlValueExpression && l.R(column.GetColumnName()) != null) {
					HandlerHelpers.YG((SqlValueExpression)column.GetValueExpr(), value);
				}
				if(value.Q != null) {
					formatter.placeholders.Add(column.GetColumnName(), new Placeholder(column.GetColumnName(), (string)value.Q, ComparisonType.EQUAL, l.R(column.GetColumnName())));
				}
			}
			return formatter.GetQuery();
		}
	}

	/// <summary>The value of a column in an answer row: by its internal name, else its aggregate path.</summary>
	internal static class AnswerRowWriter {
		public static void Write(PipelineItem item, TableColumns table, NamedValues result) {
			foreach(ColumnInfo column in table.Columns) {
				string name = column.GetExtraInfo("other:internalname");
				if(TextHelpers.Qk(name) && !TextHelpers.Qk(column.GetExtraInfo("other:aggregate"))) {
					name = column.GetExtraInfo("other:aggregate").TrimStart('/');
				}
				item.VL(column.GetColumnName(), TextHelpers.Qk(name) ? null : result.ji(name));
			}
			item.jU();
		}
	}

	/// <summary>SELECT: a GET of the statement's resource path; each element of /json/data is a row.</summary>
	internal sealed class SelectHandler : QueryHandler, IPipelineOperation, IRowReceiver {
		public void Da(PipelineItem config) {
			Ox(config);
			cmv.K();
			x = ServiceRequest.BaseUrl + cmv.d();
			L.jy(x);
			L.R("GET");
			I.Cj("repeatElementXPath", "/json/data");
			u(a, I, this, L);
		}

		public string De() {
			return "";
		}

		public void DL(NamedValues result) {
			AnswerRowWriter.Write(N, r, result);
		}
	}

	/// <summary>INSERT (POST) and UPDATE (PUT): the statement's values as the JSON body (QueryHandler.A); the answer's row comes back.</summary>
	internal abstract class UpsertHandler : UpsertHandlerBase {
		protected abstract string Operation { get; }

		protected abstract string Method { get; }

		public override void OC() {
			a = new ServiceRequest();
			cmw = new AsanaOAuthSettings();
			cmv = new AsanaRequestBuilder();
		}

		public override void b() {
			cmv.K();
			x = ServiceRequest.BaseUrl + cmv.d();
			I.Cj("body", A(Operation));
			I.Cj("requestType", Method);
			I.Cj("repeatElementXPath", "/json/data");
			L.jy(x);
			L.R(Method);
			foreach(NamedValues row in R(a, I, L)) {
				AnswerRowWriter.Write(N, r, row);
			}
		}
	}

	internal sealed class InsertHandler : UpsertHandler {
		protected override string Operation { get { return "insert"; } }

		protected override string Method { get { return "POST"; } }
	}

	internal sealed class UpdateHandler : UpsertHandler {
		protected override string Operation { get { return "update"; } }

		protected override string Method { get { return "PUT"; } }
	}

	/// <summary>DELETE: a DELETE of the statement's resource path; a member or item goes by a POST of the remove action.</summary>
	internal sealed class DeleteHandler : DeleteHandlerBase {
		public override void Ok() {
			cmv.K();
			((PushHandlerBase)this).x = ServiceRequest.BaseUrl + cmv.d();
			W = true;
			JsonPathBuilder body = new JsonPathBuilder();
			// The remove action takes the member from the WHERE's equalities, under the column's insert name.
			RowFilter.Without(((PushHandlerBase)this).x.Contains("/remove") ? cmv.c.GetCriteria() : null, criteria => {
				ColumnInfo column = criteria.GetOperator() == ComparisonType.EQUAL && criteria.GetLeft() is SqlColumn && criteria.GetRight() is SqlValueExpression ? cmv.l.R(((SqlColumn)criteria.GetLeft()).GetColumnName()) : null;
				InputValue value = new InputValue();
				if(column != null && !TextHelpers.ux(column.GetExtraInfo("other:urlparam"), false) && !TextHelpers.Qk(column.GetExtraInfo("other:insert"))) {
					HandlerHelpers.YG((SqlValueExpression)criteria.GetRight(), value);
					body.t("/json/data/" + column.GetExtraInfo("other:insert"), (string)value.Q, JsonValueKindCodes<JsonValueKinds>.afu);
					I.Cj("body", body.ToString());
					I.Cj("requestType", "POST");
				}
				return false;
			});
			if(((PushHandlerBase)this).x.Contains("/remove") && I.ji("body") == null) {
				throw new ProviderException("400", "Asana removes a member or item only by its column = value condition joined by AND; " + cmv.c.GetCriteria() + " gives none.");
			}
		}
	}

	/// <summary>The table definitions (ScriptCatalog's .RSD scripts): tables by title, internal ones under the name QueryHandler.R gives.</summary>
	internal static class TableDefinitions {
		/// <summary>The attributes of the script's info element (the first of a repeated name counts).</summary>
		internal static KeyValueMap<string, string> Info(string script) {
			return Attributes(System.Text.RegularExpressions.Regex.Match(script, "<mirorel:info\\b[^>]*>").Value);
		}

		/// <summary>The attributes of each attr element of the script.</summary>
		internal static List<KeyValueMap<string, string>> Columns(string script) {
			List<KeyValueMap<string, string>> columns = new List<KeyValueMap<string, string>>();
			foreach(System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(script, "<attr\\b[^>]*>")) {
				columns.Add(Attributes(match.Value));
			}
			return columns;
		}

		/// <summary>An element's attributes, values trimmed (some definitions write a field name with a trailing space).</summary>
		private static KeyValueMap<string, string> Attributes(string element) {
			KeyValueMap<string, string> attributes = new KeyValueMap<string, string>();
			foreach(System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(element, "([\\w:]+)\\s*=\\s*\"([^\"]*)\"")) {
				if(!attributes.ContainsKey(match.Groups[1].Value)) {
					attributes.Put(match.Groups[1].Value, System.Net.WebUtility.HtmlDecode(match.Groups[2].Value).Trim());
				}
			}
			return attributes;
		}

		/// <summary>The script of a table (its internal definition for the tables QueryHandler.R names), null when unknown.</summary>
		internal static string Script(string table) {
			ScriptCatalog catalog = ScriptCatalog.GetDefault();
			return new QueryHandler().R.Contains((table ?? "").ToLowerInvariant()) ? catalog.GetScript(table + "Internal.rsd") : catalog.GetScript(table + ".rsd");
		}

		internal static int DataType(string type) {
			switch(type) {
				case "boolean": return (int)System.Data.DbType.Boolean;
				case "date": return (int)System.Data.DbType.Date;
				case "datetime": return (int)System.Data.DbType.DateTime;
				case "double": return (int)System.Data.DbType.Double;
				case "integer": return (int)System.Data.DbType.Int32;
				default: return (int)System.Data.DbType.String;
			}
		}
	}

	/// <summary>LISTTABLES: a row (TableName, Description) per table definition.</summary>
	internal sealed class ListTablesHandler : IPipelineOperation {
		public void Da(PipelineItem item) {
			RMp<string> internalTables = new QueryHandler().R;
			foreach(string name in ScriptCatalog.GetDefault().GetNames()) {
				if(!name.EndsWith(".RSD")) {
					continue;
				}
				KeyValueMap<string, string> info = TableDefinitions.Info(ScriptCatalog.GetDefault().GetScript(name));
				string title = info.Get("title");
				if(TextHelpers.ux(info.Get("other:isinternal"), false)) {
					title = title.EndsWith("Internal") ? title.Substring(0, title.Length - "Internal".Length) : null;
					if(title == null || !internalTables.Contains(title.ToLowerInvariant())) {
						continue;
					}
				}
				item.VL("TableName", title);
				item.VL("Description", info.Get("desc"));
				item.jU();
			}
		}

		public string De() {
			return "";
		}
	}

	/// <summary>LISTCOLUMNS: a row per attr of the table's definition (other: attributes as its extra info).</summary>
	internal sealed class ListColumnsHandler : IPipelineOperation {
		public void Da(PipelineItem item) {
			string table = item.jC("TableName");
			string script = TableDefinitions.Script(table);
			if(script == null) {
				return;
			}
			foreach(KeyValueMap<string, string> attr in TableDefinitions.Columns(script)) {
				List<string> extraInfo = new List<string>();
				foreach(KeyValuePair<string, string> attribute in attr) {
					if(attribute.Key.StartsWith("other:")) {
						extraInfo.Add(attribute.Key);
						extraInfo.Add(attribute.Value);
					}
				}
				item.VL("TableName", table);
				item.VL("ColumnName", attr.Get("name"));
				item.VL("DataType", TableDefinitions.DataType(attr.Get("xs:type")).ToString());
				item.VL("IsKey", attr.Get("key"));
				item.VL("IsReadOnly", attr.Get("readonly"));
				item.VL("Description", attr.Get("desc"));
				item.VL("References", attr.Get("references"));
				item.VL("ExtraInfo", string.Join("\n", extraInfo.ToArray()));
				item.jU();
			}
		}

		public string De() {
			return "";
		}
	}

	/// <summary>TESTCONNECTION: a GET of the signed-in user (users/me); an error answer is thrown.</summary>
	internal sealed class TestConnectionHandler : IPipelineOperation {
		public void Da(PipelineItem item) {
			ServiceRequest request = new ServiceRequest();
			request.b(typeof(ErrorAnswerReader), AnswerReaderBase.AnswerPhase.Response);
			RequestSettings operation = new RequestSettings();
			operation.jy(ServiceRequest.BaseUrl + "users/me");
			operation.R("GET");
			item.Vi("OpSettings", operation);
			NamedValues settings = item.jL();
			TextHelpers.QJ(item.jj(), settings, false);
			item.VQ(request, settings);
		}

		public string De() {
			return "";
		}
	}

	/// <summary>EXECUTEOPERATION: the stored procedure the item names (operationName); UploadAttachment runs AttachmentUploadOperation, others are refused.</summary>
	internal sealed class ExecuteOperationHandler : IPipelineOperation {
		public void Da(PipelineItem item) {
			if(!TextHelpers.uA(item.jC("operationName"), "UploadAttachment")) {
				throw new ProviderException("500", "The stored procedure " + item.jC("operationName") + " is not supported.");
			}
			new AttachmentUploadOperation().Da(item);
		}

		public string De() {
			return "";
		}
	}

	/// <summary>The query slicer the provider's options name (DbOptions.QuerySlicer); no layer of the part's chain slices queries.</summary>
	internal sealed class ProviderQuerySlicer {
	}
}
