using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace App.Cryptography {
	/// <summary>
	/// The HTTP request a command's parameters describe: "url" (with "customurlparams" added to its query),
	/// "httpmethod" (GET; MERGE goes as a POST with X-HTTP-Method: MERGE, as the Table service takes it), the
	/// "header:name"/"header:value" pairs (a Cookie header's cookies go with the request's cookies), "postdata" with
	/// "contenttype", "timeout" (seconds; 0 waits as long as it takes) and the proxy
	/// ("proxyserver", "proxyport", "proxyuser", "proxypassword"; no proxy when none is set).
	/// </summary>
	internal class HttpRequestBuilder {
		private readonly ResponseParameters parameters;
		private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		private readonly List<string> cookies = new List<string>();
		private string url;

		public HttpRequestBuilder(ResponseParameters parameters) {
			this.parameters = parameters;
			url = parameters.Get("url");
		}

		public void SetUrl(string value) { url = value; }
		public void AddHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

		/// <summary>
		/// The names of the cookies to read from the response (all are read).
		/// </summary>
		public List<string> Cookies() { return cookies; }

		/// <summary>
		/// The address with the custom URL parameters (a shared access signature) added to its query.
		/// </summary>
		internal string Url() {
			string extra = parameters.Get("customurlparams");
			if (FeatureFlags.lp(extra) || url.Contains(extra)) {
				return url;
			}
			return url + (url.IndexOf('?') < 0 ? "?" : "&") + extra;
		}

		internal HttpWebRequest Build() {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url());
			string method = FeatureFlags.vJ(parameters.Get("httpmethod"), "GET").ToUpperInvariant();
			if (method == "MERGE") {
				request.Method = "POST";
				request.Headers["X-HTTP-Method"] = "MERGE";
			} else {
				request.Method = method;
			}
			int timeout = FeatureFlags.vd(parameters.Get("timeout"), 60);
			request.Timeout = timeout > 0 ? timeout * 1000 : System.Threading.Timeout.Infinite;
			request.CookieContainer = new CookieContainer();
			string proxy = parameters.Get("proxyserver");
			if (FeatureFlags.lp(proxy)) {
				request.Proxy = null;
			} else {
				WebProxy webProxy = new WebProxy(proxy, FeatureFlags.vd(parameters.Get("proxyport"), 80));
				if (!FeatureFlags.lp(parameters.Get("proxyuser"))) {
					webProxy.Credentials = new NetworkCredential(parameters.Get("proxyuser"), parameters.Get("proxypassword"));
				}
				request.Proxy = webProxy;
			}
			for (int i = 0; i < parameters.Count("header:name"); i++) {
				string name = parameters.GetAt("header:name", i);
				if (!FeatureFlags.lp(name)) {
					SetHeader(request, name, parameters.GetAt("header:value", i));
				}
			}
			foreach (KeyValuePair<string, string> header in headers) {
				SetHeader(request, header.Key, header.Value);
			}
			return request;
		}

		private static void SetHeader(HttpWebRequest request, string name, string value) {
			if (FeatureFlags.vw(name, "Cookie")) {
				foreach (string cookie in (value ?? "").Split(';')) {
					int eq = cookie.IndexOf('=');
					if (eq > 0) {
						request.CookieContainer.Add(request.RequestUri, new Cookie(cookie.Substring(0, eq).Trim(), cookie.Substring(eq + 1).Trim()));
					}
				}
			} else if (FeatureFlags.vw(name, "Accept")) {
				request.Accept = value;
			} else if (FeatureFlags.vw(name, "Content-Type")) {
				request.ContentType = value;
			} else if (FeatureFlags.vw(name, "x-ms-date")) {
				request.Headers["x-ms-date"] = value;
			} else {
				request.Headers[name] = value;
			}
		}

		internal string Body() { return parameters.Get("postdata"); }
		internal string ContentType() { return FeatureFlags.vJ(parameters.Get("contenttype"), "application/json"); }
	}

	/// <summary>
	/// Sends a request and reads its answer: the status, the body, the headers and cookies. An answer with an error
	/// status is thrown as a MirorelException with the service's error code and message.
	/// </summary>
	internal class HttpRequestSender {
		private readonly HttpRequestBuilder builder;
		private readonly JsonDictionary responseHeaders = new JsonDictionary();
		private readonly JsonDictionary responseCookies = new JsonDictionary();

		internal int Status;
		internal string Body = "";

		public HttpRequestSender(HttpRequestBuilder builder) {
			this.builder = builder;
		}

		public void Send() {
			HttpWebRequest request = builder.Build();
			string body = builder.Body();
			if (body != null) {
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				if (request.ContentType == null) {
					request.ContentType = builder.ContentType();
				}
				request.ContentLength = bytes.Length;
				using (Stream stream = request.GetRequestStream()) {
					stream.Write(bytes, 0, bytes.Length);
				}
			} else if (request.Method != "GET" && request.Method != "HEAD") {
				request.ContentLength = 0;
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)request.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw new MirorelException("HTTP", "The request to " + request.RequestUri + " failed: " + ex.Message, ex);
				}
			}
			using (response) {
				Status = (int)response.StatusCode;
				foreach (string name in response.Headers.AllKeys) {
					responseHeaders.Put(name, response.Headers[name]);
				}
				foreach (Cookie cookie in response.Cookies) {
					responseCookies.Put(cookie.Name, cookie.Value);
				}
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
					Body = reader.ReadToEnd();
				}
			}
			if (Status >= 400) {
				throw ServiceError(Status, Body);
			}
		}

		public JsonDictionary ResponseHeaders() { return responseHeaders; }
		public JsonDictionary ResponseCookies() { return responseCookies; }

		/// <summary>
		/// The service's error ({"odata.error":{"code":..,"message":{"value":..}}} or {"error":...}) as an exception.
		/// </summary>
		internal static MirorelException ServiceError(int status, string body) {
			string code = status.ToString(CultureInfo.InvariantCulture);
			string message = body;
			try {
				JObject json = JObject.Parse(body);
				JToken error = json["odata.error"] ?? json["error"];
				if (error != null) {
					code = (string)error["code"] ?? code;
					JToken text = error["message"];
					message = text is JObject ? (string)text["value"] : (string)text;
				}
			} catch (Newtonsoft.Json.JsonException) {
			}
			return new MirorelException(code, message);
		}

		/// <summary>
		/// Puts the answer's headers on a row (as odata:header_name/odata:header_value pairs) when the request asks
		/// for them ("addHeadersToOutput").
		/// </summary>
		internal void AddHeaders(ResponseParameters request, ResponseParameters row) {
			if (!FeatureFlags.vY(request.Get("addHeadersToOutput"), false)) {
				return;
			}
			foreach (string name in responseHeaders.KeyList()) {
				row.Fj("odata:header_name", name);
				row.Fj("odata:header_value", Convert.ToString(responseHeaders.Get(name)));
			}
		}
	}

	/// <summary>
	/// Reads the entities of a JSON answer: the objects of its "value" array, or the answer itself when it is one
	/// entity. A row gets each property as text; a property's type is kept under name@odata.type (from the answer's
	/// annotation, Edm.DateTime for the service's Timestamp, else from its JSON value), and in the layout of service
	/// versions up to 2014 (the "version" parameter) as properties_name and properties_name@type.
	/// </summary>
	internal static class EntityJson {
		internal static List<BatchRequestItem> Rows(string body, bool oldLayout) {
			List<BatchRequestItem> rows = new List<BatchRequestItem>();
			if (FeatureFlags.lp(body)) {
				return rows;
			}
			JToken json = Parse(body);
			JArray values = json is JObject ? json["value"] as JArray : json as JArray;
			if (values == null) {
				values = new JArray(json);
			}
			foreach (JToken value in values) {
				JObject entity = value as JObject;
				if (entity != null) {
					rows.Add(Row(entity, oldLayout));
				}
			}
			return rows;
		}

		internal static BatchRequestItem Row(JObject entity, bool oldLayout) {
			BatchRequestItem row = new BatchRequestItem();
			foreach (JProperty property in entity.Properties()) {
				if (property.Name.EndsWith("@odata.type")) {
					continue;
				}
				string text = Text(property.Value);
				string annotated = (string)entity[property.Name + "@odata.type"] ?? (property.Name == "Timestamp" ? "Edm.DateTime" : null);
				string type = annotated ?? EdmType(property.Value);
				if (oldLayout && !property.Name.StartsWith("odata.")) {
					row.Set("properties_" + property.Name, text);
					row.Set("properties_" + property.Name + "@type", type);
				} else {
					row.Set(property.Name, text);
					if (annotated != null) {
						row.Set(property.Name + "@odata.type", type);
					}
				}
			}
			return row;
		}

		private static string Text(JToken value) {
			switch (value.Type) {
				case JTokenType.Null:
					return null;
				case JTokenType.Date:
					return ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);
				case JTokenType.Boolean:
					return (bool)value ? "true" : "false";
				case JTokenType.Float:
					return ((double)value).ToString("R", CultureInfo.InvariantCulture);
				default:
					return value.Type == JTokenType.Object || value.Type == JTokenType.Array ? value.ToString(Newtonsoft.Json.Formatting.None) : (string)value;
			}
		}

		private static string EdmType(JToken value) {
			switch (value.Type) {
				case JTokenType.Integer: return "Edm.Int32";
				case JTokenType.Float: return "Edm.Double";
				case JTokenType.Boolean: return "Edm.Boolean";
				case JTokenType.Date: return "Edm.DateTime";
				default: return "Edm.String";
			}
		}

		/// <summary>
		/// Parses a JSON answer with dates kept as text.
		/// </summary>
		internal static JToken Parse(string body) {
			using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader(body))) {
				reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
				return JToken.ReadFrom(reader);
			}
		}
	}

	/// <summary>
	/// The base of the commands that send one request from their parameters (Qh) and push the rows of its answer.
	/// </summary>
	internal abstract class RequestCommand : ICommand {
		public abstract void Execute(IRequestContext context);

		/// <summary>
		/// Sends the request of parameters (to url when given) and gives the sender with its answer.
		/// </summary>
		internal static HttpRequestSender Send(ResponseParameters parameters, string url, string method) {
			HttpRequestBuilder builder = new HttpRequestBuilder(parameters);
			if (url != null) {
				builder.SetUrl(url);
			}
			if (method != null) {
				parameters.Set("httpmethod", method);
			}
			HttpRequestSender sender = new HttpRequestSender(builder);
			sender.Send();
			return sender;
		}

		/// <summary>
		/// Pushes each entity of the answer as a row (with the answer's headers when asked for).
		/// </summary>
		internal static void PushEntities(IRequestContext context, HttpRequestSender sender, bool oldLayout) {
			ResponseParameters request = context.Qh();
			foreach (BatchRequestItem row in EntityJson.Rows(sender.Body, oldLayout)) {
				sender.AddHeaders(request, row);
				context.PushRow(row);
			}
		}
	}

	/// <summary>
	/// A query's request: GET url (the "direct" url as it is; else with $filter, $select, $orderby, $top, $skip,
	/// $expand and $apply from the parameters of the same names). Its address is kept as "requesturl". An entity's
	/// address ("id") that the service does not find gives no rows.
	/// </summary>
	internal class PipelineStage : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			string url = request.Get("url");
			if (!FeatureFlags.vw(request.Get("urltype"), "direct") && !FeatureFlags.vw(request.Get("urltype"), "id")) {
				List<string> options = new List<string>();
				foreach (string name in new[] { "filter", "select", "orderby", "top", "skip", "expand", "apply" }) {
					string value = request.Get(name);
					if (!FeatureFlags.lp(value)) {
						options.Add("$" + name + "=" + Uri.EscapeDataString(value));
					}
				}
				if (options.Count > 0) {
					url += (url.IndexOf('?') < 0 ? "?" : "&") + string.Join("&", options.ToArray());
				}
			}
			request.Set("requesturl", url);
			HttpRequestSender sender;
			try {
				sender = Send(request, url, "GET");
			} catch (MirorelException ex) {
				if (FeatureFlags.vw(request.Get("urltype"), "id") && ex.Code == "ResourceNotFound") {
					return;
				}
				throw;
			}
			PushEntities(context, sender, false);
		}
	}

	/// <summary>
	/// Lists the tables: GET url; each entry of the answer (a "value" array of {"TableName": ..} or of service
	/// document entries {"name", "kind", "url"}) is pushed with its name, kind (EntitySet unless given) and href.
	/// </summary>
	internal class TableListHandler : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			HttpRequestSender sender = Send(request, null, "GET");
			foreach (BatchRequestItem entry in EntityJson.Rows(sender.Body, false)) {
				BatchRequestItem row = new BatchRequestItem();
				row.Set("name", entry.Get("name") ?? entry.Get("TableName"));
				row.Set("kind", entry.Get("kind") ?? "EntitySet");
				row.Set("title", entry.Get("title"));
				row.Set("href", entry.Get("url"));
				sender.AddHeaders(request, row);
				context.PushRow(row);
			}
		}
	}

	/// <summary>
	/// Reads rows of a table for its columns: GET url with $top as the "rowscandepth" parameter; the rows come in the
	/// layout of the "version" parameter.
	/// </summary>
	internal class ColumnSampleRequest : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			string url = request.Get("url");
			string top = request.Get("rowscandepth");
			if (!FeatureFlags.lp(top)) {
				url += (url.IndexOf('?') < 0 ? "?" : "&") + "$top=" + top;
			}
			HttpRequestSender sender = Send(request, url, "GET");
			string version = FeatureFlags.vJ(request.Get("version"), "2019");
			bool oldLayout = version.Substring(0, 4).vd(0) <= 2014 && !FeatureFlags.vw(request.Get("backend"), "CosmosDB");
			PushEntities(context, sender, oldLayout);
		}
	}

	/// <summary>
	/// Sends an entity (the "postdata" JSON) to "url" and pushes the entity the service gives back.
	/// </summary>
	internal class InsertRequestFactory : RequestCommand {
		public override void Execute(IRequestContext context) {
			HttpRequestSender sender = Send(context.Qh(), null, FeatureFlags.vJ(context.Qh().Get("httpmethod"), "POST"));
			PushEntities(context, sender, false);
		}
	}

	/// <summary>
	/// Sends the changes of an entity (the "postdata" JSON) to its address ("id") with the parameters' method.
	/// </summary>
	internal class UpdateResponseHandler : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			Send(request, request.Get("id"), FeatureFlags.vJ(request.Get("httpmethod"), "MERGE"));
		}
	}

	/// <summary>
	/// Deletes the entity at "id" (If-Match: the "etag" parameter, else any version).
	/// </summary>
	internal class DeleteRequest : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			request.Set("header:name#", "If-Match");
			request.Set("header:value#", FeatureFlags.vJ(request.Get("etag"), "*"));
			Send(request, request.Get("id"), "DELETE");
		}
	}

	/// <summary>
	/// Sends a batch (the "postdata" multipart body with the boundary batch_"batchid") to the service's $batch address
	/// and pushes a row per answer part: its "status", and "error:code"/"error:message" for a failed part.
	/// </summary>
	internal class ResponseHandler : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			string root = request.Get("url");
			int query = root.IndexOf('?');
			root = query < 0 ? root : root.Substring(0, query);
			request.Set("contenttype", "multipart/mixed; boundary=batch_" + request.Get("batchid"));
			HttpRequestSender sender = Send(request, (root.EndsWith("/") ? root : root + "/") + "$batch", "POST");
			foreach (string part in sender.Body.Split(new[] { "HTTP/1.1 " }, StringSplitOptions.None)) {
				int space = part.IndexOf(' ');
				int status;
				if (space < 0 || !int.TryParse(part.Substring(0, space), out status)) {
					continue;
				}
				BatchRequestItem row = new BatchRequestItem();
				row.Set("status", status.ToString(CultureInfo.InvariantCulture));
				if (status >= 400) {
					int json = part.IndexOf('{');
					int end = part.LastIndexOf('}');
					MirorelException error = HttpRequestSender.ServiceError(status, json < 0 || end < json ? "" : part.Substring(json, end - json + 1));
					row.Set("error:code", error.Code);
					row.Set("error:message", error.Message);
				}
				context.PushRow(row);
			}
		}
	}

	/// <summary>
	/// Reads the entities an entity's navigation property leads to: GET "sourceid" followed by
	/// "destinationentityset".
	/// </summary>
	internal class AssociationRequestHandler : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			HttpRequestSender sender = Send(request, request.Get("sourceid") + request.Get("destinationentityset"), "GET");
			PushEntities(context, sender, false);
		}
	}

	/// <summary>
	/// Creates the table of the "table" (or "tableName") input: POST {"TableName": ..} to url.
	/// </summary>
	internal class CreateTableRequest : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			JObject body = new JObject();
			body["TableName"] = FeatureFlags.vJ(request.Get("table"), request.Get("tableName"));
			request.Set("postdata", body.ToString(Newtonsoft.Json.Formatting.None));
			Send(request, null, "POST");
			context.Me("success", "true");
			context.QX();
		}
	}

	/// <summary>
	/// Drops a table: DELETE url (Tables('name')).
	/// </summary>
	internal class DropTableRequest : RequestCommand {
		public override void Execute(IRequestContext context) {
			Send(context.Qh(), null, "DELETE");
			context.Me("success", "true");
			context.QX();
		}
	}

	/// <summary>
	/// Creates an entity with typed properties: POST to url the PartitionKey, RowKey and the "propertyname",
	/// "propertytype" (Edm types) and "propertyvalue" lists.
	/// </summary>
	internal class CreateEntityRequest : RequestCommand {
		public override void Execute(IRequestContext context) {
			ResponseParameters request = context.Qh();
			JObject body = new JObject();
			body["PartitionKey"] = request.Get("partitionkey");
			body["RowKey"] = request.Get("rowkey");
			for (int i = 0; i < request.Count("propertyname"); i++) {
				EntityBody.Put(body, request.GetAt("propertyname", i), request.GetAt("propertytype", i), request.GetAt("propertyvalue", i));
			}
			request.Set("postdata", body.ToString(Newtonsoft.Json.Formatting.None));
			Send(request, null, "POST");
			context.Me("success", "true");
			context.QX();
		}
	}

	/// <summary>
	/// Writes an entity's properties as JSON with the Edm types the service needs to be told (Int64, DateTime, Guid,
	/// Binary as annotated text, a date in the service's UTC ISO 8601 form; Int32, Double and Boolean as JSON values;
	/// strings as they are).
	/// </summary>
	internal static class EntityBody {
		internal static void Put(JObject body, string name, string edmType, object value) {
			if (value == null || value == DBNull.Value) {
				return;
			}
			string type = FeatureFlags.vJ(edmType, "Edm.String");
			string text = Text(value);
			switch (type) {
				case "Edm.Int32":
					body[name] = int.Parse(text, CultureInfo.InvariantCulture);
					break;
				case "Edm.Double":
					body[name] = double.Parse(text, CultureInfo.InvariantCulture);
					break;
				case "Edm.Boolean":
					body[name] = MirorelValueParser.ParseBool(text);
					break;
				case "Edm.Int64":
				case "Edm.Guid":
				case "Edm.Binary":
				case "Edm.DateTime":
					body[name] = type == "Edm.DateTime" ? Text(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal)) : text;
					body[name + "@odata.type"] = type;
					break;
				default:
					body[name] = text;
					break;
			}
		}

		/// <summary>
		/// A value as the service's text (dates in UTC, ISO 8601; binary as Base64).
		/// </summary>
		internal static string Text(object value) {
			if (value is DateTimeValue) {
				value = ((DateTimeValue)value).Value;
			}
			if (value is DateTime) {
				return ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);
			}
			if (value is byte[]) {
				return Convert.ToBase64String((byte[])value);
			}
			if (value is bool) {
				return (bool)value ? "true" : "false";
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
