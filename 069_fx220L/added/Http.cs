using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Http;
using EvdeFen.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fx220L
{
	/// <summary>
	/// The request builder: sends the request its settings describe (url, requesttype, postdata, the token as a
	/// bearer, externalToken for another tenant's files) and hands the rows its JSON answer holds to the context. Each
	/// repeatelementxpath gives rows ("[i]": one per item of the array there); an array item that is itself an array is
	/// one row whose values are the vector "pushprefix:_"; an object's members are its columns (nested ones joined by
	/// '_'), named "pushprefix:member" when a pushprefix is set. elementpath/elementname add a value at a path (under the
	/// row's element, or from the whole answer) under a name; pushRepeatElementName adds "json:repeatElementName";
	/// "@odata.nextLink" comes as nextLink. l is the last request (its status).
	/// </summary>
	internal class JsonRequest : IOperation
	{
		internal AD l;

		public void aI(OperationContext context) {
			ValueRow settings = context.Gc();
			string body = Send(context, settings);
			foreach (ValueRow row in Rows(settings, bh.GX(body) ? JValue.CreateNull() : JsonParse(body))) {
				context.Deliver(row);
			}
		}

		public string au() {
			return null;
		}

		/// <summary>The url the request goes to.</summary>
		protected virtual string Url(ValueRow settings) {
			return settings.GV("url");
		}

		/// <summary>Changes a row before it is handed on.</summary>
		protected virtual void Read(ValueRow row, ValueRow settings) {
		}

		private string Send(OperationContext context, ValueRow settings) {
			AG request = hf.at((DataConnectionBase)context.Gc("connection"));
			request.Iq(Url(settings));
			request.VY("application/json");
			string token = bh.GO(settings.GV("externalToken"), settings.GV("token"));
			if (!bh.GX(token)) {
				request.Vf("Bearer " + token);
			}
			request.Body = settings.GV("postdata");
			request.ErrorPaths = settings.All("errorxpath");
			l = new AD(request);
			try {
				return new Aj().P(l, bh.GO(settings.GV("requesttype"), "GET").ToUpperInvariant());
			} finally {
				l.v();
			}
		}

		internal static JToken JsonParse(string text) {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text))) {
				reader.DateParseHandling = DateParseHandling.None;
				return JToken.ReadFrom(reader);
			}
		}

		private IEnumerable<ValueRow> Rows(ValueRow settings, JToken document) {
			string prefix = bh.GX(settings.GV("pushprefix")) ? "" : settings.GV("pushprefix") + ":";
			bool pushName = bh.GU(settings.GV("pushRepeatElementName"), false);
			List<string> paths = new List<string>(settings.All("repeatelementxpath"));
			paths.RemoveAll(bh.GX);
			List<string> elementPaths = settings.All("elementpath");
			List<string> elementNames = settings.All("elementname");
			JObject root = document as JObject;
			string nextLink = root != null && root["@odata.nextLink"] != null ? (string)root["@odata.nextLink"] : null;
			List<ValueRow> rows = new List<ValueRow>();
			foreach (string path in paths) {
				bool each = path.EndsWith("[i]");
				string clean = each ? path.Substring(0, path.Length - 3) : path;
				string name = clean.Substring(clean.LastIndexOf('/') + 1);
				foreach (JToken found in Select(document, clean)) {
					IEnumerable<JToken> items = (each || clean != "/json") && found is JArray ? (IEnumerable<JToken>)found : new JToken[] { found };
					foreach (JToken item in items) {
						ValueRow row = new ValueRow();
						if (item is JArray) {
							foreach (JToken cell in (JArray)item) {
								row.Tc(prefix + "_", Text(cell));
							}
						} else if (item is JObject) {
							Flatten(row, prefix, (JObject)item);
						} else {
							row.TG(prefix + name, Text(item));
						}
						if (pushName) {
							row.TG("json:repeatElementName", name);
						}
						for (int i = 0; i < elementPaths.Count && i < elementNames.Count; i++) {
							string elementPath = "/" + elementPaths[i].TrimStart('/');
							List<JToken> value = elementPath.StartsWith(clean + "/", StringComparison.OrdinalIgnoreCase)
								? Select(item, "/json" + elementPath.Substring(clean.Length))
								: Select(document, elementPath);
							if (value.Count > 0) {
								row.TG(elementNames[i], Text(value[0]));
							}
						}
						if (nextLink != null) {
							row.TG("nextLink", nextLink);
						}
						Read(row, settings);
						rows.Add(row);
					}
				}
			}
			return rows;
		}

		private static void Flatten(ValueRow row, string prefix, JObject value) {
			foreach (JProperty member in value.Properties()) {
				if (member.Value is JObject) {
					Flatten(row, prefix + member.Name + "_", (JObject)member.Value);
				} else {
					row.TG(prefix + member.Name, Text(member.Value));
				}
			}
		}

		/// <summary>The tokens at a path: "/json" is the answer, each further name a member.</summary>
		internal static List<JToken> Select(JToken document, string path) {
			List<JToken> found = new List<JToken> { document };
			string[] segments = path.Trim('/').Split('/');
			for (int s = 1; s < segments.Length; s++) {
				List<JToken> next = new List<JToken>();
				foreach (JToken token in found) {
					JToken member = token is JObject ? ((JObject)token).GetValue(segments[s], StringComparison.OrdinalIgnoreCase) : null;
					if (member != null) {
						next.Add(member);
					}
				}
				found = next;
			}
			return found;
		}

		internal static string Text(JToken value) {
			switch (value.Type) {
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.Object:
				case JTokenType.Array:
					return value.ToString(Formatting.None);
				case JTokenType.Boolean:
					return (bool)value ? "true" : "false";
				default:
					return Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// Reads the cells of a sheet without a header row: the range from OTHER:STARTROWNUMBER (or "range") to the
	/// lastColumn over maxrow rows of the sheet "sheetname"; each row also holds its cells under their column letters
	/// ("excel:a", "excel:b", ...).
	/// </summary>
	internal sealed class SheetCellsRequest : JsonRequest
	{
		protected override string Url(ValueRow settings) {
			string range = settings.GV("range");
			if (bh.GX(range)) {
				int first = bh.H(settings.GV("OTHER:STARTROWNUMBER"), 1);
				int rows = Math.Max(bh.H(settings.GV("maxrow"), 1), 1);
				range = "A" + first + ":" + bh.GO(settings.GV("lastColumn"), "Z") + (first + rows - 1);
			}
			return settings.GV("url") + settings.GV("sheetname") + "/Range(address='" + range + "')";
		}

		protected override void Read(ValueRow row, ValueRow settings) {
			int count = row.Gu("excel:_");
			for (int i = 0; i < count; i++) {
				row.TG("excel:" + CellRange.l(i + 1).ToLowerInvariant(), row.TS("excel:_", i));
			}
		}
	}

	/// <summary>The Graph service: A its base address, T the setting that turns retries off, Q and O the sign-in's scope and app; M sets the token a request carries.</summary>
	internal static class XAZ
	{
		internal static string A = "https://graph.microsoft.com/v1.0/";
		internal const string T = "RetryOnError";
		internal const string Q = "offline_access Files.ReadWrite.All Sites.Read.All User.Read";
		internal const string O = "ExcelOnline";

		/// <summary>
		/// The OAuthAccessToken the connection gives: every request carries it. The sign-in that would get one (a
		/// browser and Microsoft's sign-in service) cannot run here, so without one the request is refused.
		/// </summary>
		public static void M(OperationContext context, ValueRow settings) {
			string token = ((DataConnectionBase)context.Gc("connection")).GetConnectionProperty("OAuthAccessToken");
			if (bh.GX(token)) {
				throw new ProviderException("OAuthAccessToken", "No OAuthAccessToken was given: this build cannot run the OAuth sign-in (it needs a browser and Microsoft's sign-in service).");
			}
			settings.TG("token", token);
		}
	}

	/// <summary>The sign-in service's token addresses (M[1]: a tenant's token endpoint).</summary>
	internal static class XAG
	{
		internal static readonly string[] M = { "https://login.microsoftonline.com/{0}/oauth2/v2.0/authorize", "https://login.microsoftonline.com/{0}/oauth2/v2.0/token" };
	}

	/// <summary>
	/// A request's settings: Iq the url, VY the content type, Vf the Authorization header, the proxy and timeout of the
	/// connection; Ik the form fields that are secrets, Ip the answer's fields that are, VD and Vu whether the answer is
	/// JSON and whether it is kept.
	/// </summary>
	internal sealed class AG
	{
		internal string Url;
		internal string ContentType;
		internal string Authorization;
		internal string Body;
		internal List<string> ErrorPaths = new List<string>();
		internal int Timeout = 60;
		internal IWebProxy Proxy;
		internal string SecretFields;
		internal string SecretAnswers;
		internal bool JsonAnswer;
		internal bool KeepAnswer;

		public void Iq(string url) { Url = url; }
		public void VY(string contentType) { ContentType = contentType; }
		public void Vf(string authorization) { Authorization = authorization; }
		public void Ik(string fields) { SecretFields = fields; }
		public void Ip(string fields) { SecretAnswers = fields; }
		public void VD(bool json) { JsonAnswer = json; }
		public void Vu(bool keep) { KeepAnswer = keep; }
	}

	/// <summary>A request: its settings and form fields (s); x is the status of its answer, v lets it go.</summary>
	internal sealed class AD
	{
		internal readonly AG Settings;
		internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
		internal int Status;

		public AD(AG settings) {
			Settings = settings;
		}

		public void s(string name, string value) {
			Fields.Add(new KeyValuePair<string, string>(name, value));
		}

		public int x() {
			return Status;
		}

		public void v() {
			Fields.Clear();
		}
	}

	/// <summary>
	/// Sends a request (P) and gives its answer's text. A failed one is an error with the text at the error paths of
	/// its JSON answer (401: Zh; no answer within the Timeout: bA).
	/// </summary>
	internal sealed class Aj
	{
		public string P(AD request, string method) {
			AG settings = request.Settings;
			HttpWebRequest http = (HttpWebRequest)WebRequest.Create(settings.Url);
			http.Method = method;
			http.Accept = "application/json";
			if (settings.Timeout > 0) {
				http.Timeout = settings.Timeout * 1000;
			}
			if (settings.Proxy != null) {
				http.Proxy = settings.Proxy;
			}
			if (!bh.GX(settings.Authorization)) {
				http.Headers[HttpRequestHeader.Authorization] = settings.Authorization;
			}
			string body = settings.Body;
			if (request.Fields.Count > 0) {
				List<string> pairs = new List<string>();
				foreach (KeyValuePair<string, string> field in request.Fields) {
					pairs.Add(Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(field.Value ?? ""));
				}
				body = string.Join("&", pairs);
			}
			if (method != "GET") {
				byte[] data = Encoding.UTF8.GetBytes(body ?? "");
				http.ContentType = settings.ContentType;
				http.ContentLength = data.Length;
				using (Stream stream = http.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			try {
				using (HttpWebResponse response = (HttpWebResponse)http.GetResponse()) {
					request.Status = (int)response.StatusCode;
					return Read(response);
				}
			} catch (WebException ex) {
				if (ex.Status == WebExceptionStatus.Timeout) {
					throw new bA("The request to " + settings.Url + " got no answer within the Timeout.");
				}
				if (ex.Response == null) {
					throw new ProviderException("500", "The request to " + settings.Url + " failed: " + ex.Message);
				}
				using (HttpWebResponse response = (HttpWebResponse)ex.Response) {
					request.Status = (int)response.StatusCode;
					string message = Message(Read(response), settings.ErrorPaths);
					if (request.Status == 401) {
						throw new Zh("401", message);
					}
					throw new ProviderException(request.Status.ToString(CultureInfo.InvariantCulture), message);
				}
			}
		}

		private static string Read(WebResponse response) {
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
				return reader.ReadToEnd();
			}
		}

		private static string Message(string body, List<string> paths) {
			try {
				JToken document = JsonRequest.JsonParse(body);
				foreach (string list in paths) {
					foreach (string path in list.Split(',')) {
						List<JToken> found = JsonRequest.Select(document, path);
						if (found.Count > 0) {
							return JsonRequest.Text(found[0]);
						}
					}
				}
			} catch (JsonException) {
			}
			return body;
		}
	}

	/// <summary>Reads a JSON text: F takes options, w the text, v selects a path, e gives the selected value's text.</summary>
	internal sealed class G
	{
		private JToken document;
		private JToken selected;

		public void F(string options) {
		}

		public void w(string text) {
			document = JsonRequest.JsonParse(text);
		}

		public void v(string path) {
			List<JToken> found = JsonRequest.Select(document, path);
			selected = found.Count > 0 ? found[0] : null;
		}

		public string e() {
			return selected == null ? null : JsonRequest.Text(selected);
		}
	}

	/// <summary>The kinds of values a JSON writer writes.</summary>
	internal enum pk
	{
		String,
		Number
	}

	/// <summary>The value kinds: G a string, C a number.</summary>
	internal static class pU<T>
	{
		public static readonly pk G = pk.String;
		public static readonly pk C = pk.Number;
	}

	/// <summary>Writes a JSON object: p puts a value at a path ("json/name").</summary>
	internal sealed class XA
	{
		private readonly JObject root = new JObject();

		public void p(string path, string value, pk kind) {
			string[] segments = path.Split('/');
			JObject parent = root;
			for (int i = 1; i < segments.Length - 1; i++) {
				JObject child = parent[segments[i]] as JObject;
				if (child == null) {
					child = new JObject();
					parent[segments[i]] = child;
				}
				parent = child;
			}
			parent[segments[segments.Length - 1]] = kind == pk.Number ? JToken.Parse(value) : new JValue(value);
		}

		public override string ToString() {
			return root.ToString(Formatting.None);
		}
	}

	/// <summary>
	/// The thumbprint of the OAuthJWTCert certificate. The certificate stores (the machine's, PFX and PEM files) that
	/// sign-in reads are not read by this build: refused.
	/// </summary>
	internal static class XAs
	{
		public static string s(DataConnectionBase connection) {
			throw new ProviderException("OAuthJWTCert", "Sign-in with a JWT certificate (OAuthJWTCert) is not supported by this build.");
		}
	}

	/// <summary>The signer's certificate source.</summary>
	internal class mmf
	{
	}

	/// <summary>
	/// Signs with a certificate from a store (p: store type, store, password, subject). The certificate stores are not
	/// read by this build: refused.
	/// </summary>
	internal sealed class mmO
	{
		public mmO(mmf source, object owner) {
		}

		public void C(int algorithm) {
		}

		public void p(int storeType, string store, string password, string subject) {
			throw new ProviderException("OAuthJWTCert", "Sign-in with a JWT certificate (OAuthJWTCert) is not supported by this build.");
		}

		public void K(byte[] data) {
		}

		public void H() {
		}

		public byte[] t() {
			return null;
		}
	}

	/// <summary>The OAuth settings: puts the connection's client id and secret (client_id, client_secret) and the callback address into the row.</summary>
	internal static class pZC
	{
		public static void D(DataConnectionBase connection, ValueRow settings, string scope, string app, string callbackUrl) {
			if (bh.GX(settings.GV("client_id"))) {
				settings.TG("client_id", connection.GetConnectionProperty("OAuthClientId"));
			}
			if (bh.GX(settings.GV("client_secret"))) {
				settings.TG("client_secret", connection.GetConnectionProperty("OAuthClientSecret"));
			}
			settings.TG("scope", scope);
			settings.TG("callback_url", bh.GO(connection.GetConnectionProperty("CallbackURL"), callbackUrl));
		}
	}
}
