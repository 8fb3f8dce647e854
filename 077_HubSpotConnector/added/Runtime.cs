using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using EvdeFen.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HubSpotConnector {
	/// <summary>
	/// The context an operation runs in: named objects ("connection", "query", ...), the input item whose attributes
	/// the operation reads (Dl the first value, Rc one by position, DQ how many), the operation's settings (WE,
	/// GetSettings) and the output: RJ sets an attribute of the current output row, WI hands that row on.
	/// Ua/ExecuteAll run a handler on a request item and give its rows (a REST handler's through the HTTP request
	/// operation); Execute/fZ/GZ hand each row to a reader.
	/// </summary>
	public partial class ActionContext {
		private readonly Dictionary<string, object> objects;
		private readonly ResultRow input;
		private readonly ResultRow settings;
		private readonly List<ResultRow> rows = new List<ResultRow>();
		private ResultRow output = new ResultRow();

		public ActionContext(IDataConnection connection, ResultRow input, ResultRow settings)
			: this(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), input, settings) {
			objects["connection"] = connection;
		}

		/// <summary>A context with no objects, input or settings (the part's response contexts derive from it).</summary>
		protected ActionContext() : this(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), null, null) {
		}

		private ActionContext(Dictionary<string, object> objects, ResultRow input, ResultRow settings) {
			this.objects = objects;
			this.input = input ?? new ResultRow();
			this.settings = settings ?? new ResultRow();
		}

		public object OU(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		public object GetObject(string name) {
			return OU(name);
		}

		public void Rb(string name, object value) {
			objects[name] = value;
		}

		public string Dl(string name) {
			return input.Oc(name);
		}

		public int DQ(string name) {
			return input.OJ(name);
		}

		public string Rc(string name, int index) {
			return input.KR(name, index);
		}

		public void RJ(string name, string value) {
			output.KK(name, value);
		}

		/// <summary>Hands the current output row on and starts a new one.</summary>
		public void WI() {
			rows.Add(output);
			output = new ResultRow();
		}

		public ResultRow WE() {
			return settings;
		}

		public ResultRow GetSettings() {
			return settings;
		}

		/// <summary>A new, empty item for a request's settings.</summary>
		public ResultRow WK() {
			return new ResultRow();
		}

		public ResultRow[] Ua(IRequestHandler handler, ResultRow request, ResultRow requestSettings) {
			// The REST handler's requests are sent by the HTTP request operation.
			bool rest = handler is RestRequestBase;
			ActionContext child = new ActionContext(objects, rest ? AsHttpRequest(request) : request, requestSettings ?? settings);
			PagedQueryExecutor executor = rest ? new PagedQueryExecutor() : handler as PagedQueryExecutor;
			if (executor == null) {
				throw new NotSupportedException("Running the operation " + handler.GetType().Name + " from a context is not in this part: only the HTTP request operation (PagedQueryExecutor) and the REST handler's requests run here.");
			}
			executor.ExecuteRequest(child);
			return child.rows.ToArray();
		}

		public ResultRow[] ExecuteAll(IRequestHandler handler, ResultRow request, ResultRow requestSettings) {
			return Ua(handler, request, requestSettings);
		}

		public void GZ(IRequestHandler handler, ResultRow request, IDefinitionReader reader, ResultRow requestSettings) {
			ResultRow[] result = Ua(handler, request, requestSettings);
			// The readers name their one row callback differently; it is their public method that takes one row.
			MethodInfo callback = null;
			foreach (MethodInfo method in reader.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
				ParameterInfo[] parameters = method.GetParameters();
				if (method.ReturnType == typeof(void) && parameters.Length == 1 && parameters[0].ParameterType == typeof(ResultRow)) {
					if (callback != null) {
						throw new NotSupportedException("The reader " + reader.GetType().Name + " has more than one row callback; handing rows to it is not in this part.");
					}
					callback = method;
				}
			}
			if (callback == null) {
				throw new NotSupportedException("The reader " + reader.GetType().Name + " takes no rows.");
			}
			foreach (ResultRow row in result) {
				callback.Invoke(reader, new object[] { row });
			}
		}

		public void fZ(IRequestHandler handler, ResultRow request, IDefinitionReader reader) {
			GZ(handler, request, reader, null);
		}

		public void Execute(IRequestHandler handler, ResultRow request, IDefinitionReader reader) {
			GZ(handler, request, reader, null);
		}
	}

	partial class ColumnLookup {
		/// <summary>What a request logs to: its context's connection (the requests are not logged here).</summary>
		internal static object tD(ActionContext context) {
			return context.OU("connection");
		}
	}

	/// <summary>Receives a response: its headers, then its body in chunks (kind 1).</summary>
	public partial interface IHttpEventSink {
		void OnResponseHeader(string name, string value);

		void OnDataChunk(int kind, long offset, int length, byte[] data);
	}

	/// <summary>Receives each string value of a JSON body as it is read, the reader's path and value set.</summary>
	public partial interface IJsonEventSink {
		void OnStringValue(string text);
	}

	/// <summary>A request: address (IJ), Authorization header (OF), content type (Ou), statuses that are tried once more (Iw).</summary>
	public partial class HttpRequestBuilder {
		internal string Url;
		internal string Authorization;
		internal string ContentType;
		internal int[] RetryStatuses = new int[0];

		/// <summary>settings: the operation's settings; log: where requests would be logged (they are not here).</summary>
		public HttpRequestBuilder(ResultRow settings, object log) {
		}

		public void IJ(string url) {
			Url = url;
		}

		public void OF(string authorization) {
			Authorization = authorization;
		}

		public void Ou(string contentType) {
			ContentType = contentType;
		}

		public void Iw(int[] statuses) {
			RetryStatuses = statuses;
		}
	}

	/// <summary>
	/// Sends a built request (X with the method) and hands the response's headers and body to the sink (s); a status
	/// of 400 or more is thrown as an ApiException with the service's message. m() gives the status, s() releases.
	/// </summary>
	public partial class HttpRequestRunner {
		private readonly HttpRequestBuilder builder;
		private IHttpEventSink sink;
		private string body;
		private int status;

		public HttpRequestRunner(HttpRequestBuilder builder) {
			this.builder = builder;
		}

		public void s(IHttpEventSink sink) {
			this.sink = sink;
		}

		public void m(string postData) {
			body = postData;
		}

		public int m() {
			return status;
		}

		public void s() {
			sink = null;
		}

		public void X(string method) {
			for (int attempt = 0; ; attempt++) {
				byte[] data;
				WebHeaderCollection headers;
				Send(method, out data, out headers);
				if (status >= 400 && attempt == 0 && Array.IndexOf(builder.RetryStatuses, status) >= 0) {
					continue;
				}
				if (status >= 400) {
					throw new ApiException(status.ToString(), ErrorMessage(Encoding.UTF8.GetString(data)));
				}
				if (sink != null) {
					foreach (string name in headers.AllKeys) {
						sink.OnResponseHeader(name, headers[name]);
					}
					sink.OnDataChunk(1, 0, data.Length, data);
				}
				return;
			}
		}

		private void Send(string method, out byte[] data, out WebHeaderCollection headers) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(builder.Url);
			request.Method = method;
			if (!string.IsNullOrEmpty(builder.Authorization)) {
				request.Headers[HttpRequestHeader.Authorization] = builder.Authorization;
			}
			if (!string.IsNullOrEmpty(body)) {
				byte[] content = Encoding.UTF8.GetBytes(body);
				request.ContentType = builder.ContentType;
				using (Stream stream = request.GetRequestStream()) {
					stream.Write(content, 0, content.Length);
				}
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)request.GetResponse();
			} catch (WebException error) {
				response = error.Response as HttpWebResponse;
				if (response == null) {
					throw new ApiException("0", error.Message, error);
				}
			}
			using (response) {
				MemoryStream buffer = new MemoryStream();
				using (Stream stream = response.GetResponseStream()) {
					stream.CopyTo(buffer);
				}
				status = (int)response.StatusCode;
				headers = response.Headers;
				data = buffer.ToArray();
			}
		}

		/// <summary>The "message" of a JSON error body, else the body as it came.</summary>
		private static string ErrorMessage(string text) {
			try {
				JObject error = JObject.Parse(text);
				if (error["message"] != null) {
					return (string)error["message"];
				}
			} catch (JsonException) {
			}
			return text;
		}
	}

	/// <summary>A response body gathered from chunks (Y, w); X gives the text gathered so far and empties the buffer.</summary>
	public partial class BodyBuffer {
		private readonly MemoryStream data = new MemoryStream();
		private Encoding encoding = Encoding.UTF8;

		public void Y(byte[] chunk) {
			data.Write(chunk, 0, chunk.Length);
		}

		public void w(byte[] chunk, int offset, int length) {
			data.Write(chunk, offset, length);
		}

		public string X() {
			string text = Encoding.UTF8.GetString(data.ToArray());
			data.SetLength(0);
			return text;
		}

		public void t(string encodingName) {
			encoding = Encoding.GetEncoding(encodingName);
		}

		public string A() {
			return encoding.GetString(data.ToArray());
		}

		public byte[] r() {
			return data.ToArray();
		}
	}

	/// <summary>The sign-in details of a request: the OAuth version (n) and the token, from the operation's settings.</summary>
	public partial class MetadataItem {
		internal ResultRow Settings;
		internal string Version;
		internal string Token;

		public static MetadataItem Ln(ResultRow settings) {
			MetadataItem item = new MetadataItem();
			item.Settings = settings;
			return item;
		}

		public void n(string version) {
			Version = version;
		}

		/// <summary>Takes the access token the settings carry ("token").</summary>
		public void LA(ActionContext context) {
			Token = Settings == null ? null : Settings.Oc("token");
		}
	}

	/// <summary>Signs a request: an OAuth 2.0 bearer token (null when there is none).</summary>
	public partial class OAuthSigner {
		public static string w(MetadataItem item, string method, string url) {
			return StringHelper.Qj(item.Token) ? null : "Bearer " + item.Token;
		}
	}

	/// <summary>The values read at one path of a body (w gives one by position).</summary>
	public sealed class PathValueList : List<string> {
		public string w(int index) {
			return index < Count ? this[index] : null;
		}
	}

	/// <summary>The values of a body's fixed paths by their names (C reads one name's values).</summary>
	public sealed class PathValues : Dictionary<string, PathValueList> {
		public PathValues() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public PathValueList C(string name) {
			return this[name];
		}
	}

	/// <summary>
	/// Reads a JSON body ("/json" is its root) into rows: each element at a repeat path is a row, its values named by
	/// their path below the element with "_" between the names ("properties/email" gives "properties_email"), or by
	/// the name a fixed path gives. Values at fixed paths outside the elements (paging, totals) go into k() and into
	/// each row. The rows are handed to the context (RJ, WI); e() counts them. While an element is read, G holds the
	/// row's values, aiu its columns, aiy the path and aiw the value of each string, which goes to OnStringValue.
	/// </summary>
	public partial class JsonRowReader {
		public static readonly int h = 0;
		protected internal ValueList G;
		protected internal ConnectionProperties aiu;
		protected internal StringBuilder aiy = new StringBuilder();
		protected internal StringBuilder aiw = new StringBuilder();
		protected internal bool aji;
		private readonly ActionContext context;
		private readonly StringBuilder body = new StringBuilder();
		private readonly PathValues documentValues = new PathValues();
		private ConnectionProperties fixedPaths = new ConnectionProperties();
		private ItemList<string> repeatPaths = new ItemList<string>();
		private int rowCount;

		public JsonRowReader(ActionContext context) {
			this.context = context;
		}

		/// <summary>The fixed paths (path to name) and the repeat paths.</summary>
		public void m(ConnectionProperties staticPaths, ItemList<string> repeatElements, bool unused) {
			fixedPaths = staticPaths;
			repeatPaths = repeatElements;
		}

		// Reading options the part sets that this reader does not vary by: single values (Jd), aggregate paths and
		// their format (JJ, Jq), sub-repeat paths (X, Jm), the mode (d), flags (JH, m, s) and the content type (q).
		public void Jd(bool value) { }
		public void JH(bool value) { }
		public void m(bool value) { }
		public void s(bool value) { }
		public void s(bool value, string repeatElementName) { }
		public void JJ(ConnectionProperties aggregatePaths) { }
		public void Jq(string format) { }
		public void d(int mode) { }
		public void X(ItemList<string> subRepeatPaths) { }
		public void Jm(bool value) { }
		public void q(string contentType) { }

		/// <summary>A piece of the body.</summary>
		public void t(string text) {
			body.Append(text);
		}

		/// <summary>A string value has been read (aiy, aiw set).</summary>
		protected internal void hJ(string text) {
		}

		public int e() {
			return rowCount;
		}

		public PathValues k() {
			return documentValues;
		}

		/// <summary>Reads the body gathered and hands its rows on.</summary>
		public void X() {
			string text = body.ToString();
			body.Length = 0;
			if (text.Trim().Length == 0) {
				return;
			}
			JToken root;
			try {
				JsonTextReader reader = new JsonTextReader(new StringReader(text));
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				root = JToken.ReadFrom(reader);
			} catch (JsonException error) {
				throw new ApiException("json", "The response is not JSON: " + error.Message, error);
			}
			foreach (KeyValuePair<string, object> path in fixedPaths) {
				if (Below(path.Key) == null) {
					foreach (JToken token in Select(root, path.Key)) {
						PathValueList values;
						if (!documentValues.TryGetValue((string)path.Value, out values)) {
							documentValues[(string)path.Value] = values = new PathValueList();
						}
						values.Add(Text(token));
					}
				}
			}
			foreach (string repeatPath in repeatPaths) {
				foreach (JToken element in Select(root, repeatPath)) {
					G = new ValueList();
					aiu = new ConnectionProperties();
					aji = true;
					Read(element, repeatPath.TrimEnd('/'), "");
					aji = false;
					Push();
				}
			}
		}

		/// <summary>The repeat path a fixed path lies below, or null.</summary>
		private string Below(string path) {
			foreach (string repeatPath in repeatPaths) {
				if (path.StartsWith(repeatPath.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase)) {
					return repeatPath;
				}
			}
			return null;
		}

		private void Read(JToken token, string path, string column) {
			if (token is JObject) {
				foreach (JProperty property in ((JObject)token).Properties()) {
					Read(property.Value, path + "/" + property.Name, column.Length == 0 ? property.Name : column + "_" + property.Name);
				}
				return;
			}
			if (token is JArray) {
				foreach (JToken item in (JArray)token) {
					Read(item, path, column);
				}
				return;
			}
			string value = Text(token);
			string name = fixedPaths.k(path) as string ?? column;
			Put(name, value);
			if (token.Type == JTokenType.String && this is IJsonEventSink) {
				aiy.Length = 0;
				aiy.Append(path);
				aiw.Length = 0;
				aiw.Append(value);
				((IJsonEventSink)this).OnStringValue(value);
			}
		}

		private void Put(string name, string value) {
			object index = aiu.k(name);
			if (index == null) {
				aiu.o(name, G.C());
				G.Add(value);
			} else if (G.H((int)index) is ValueList) {
				((ValueList)G.H((int)index)).Add(value);
			} else {
				ValueList values = new ValueList();
				values.Add(G.H((int)index));
				values.Add(value);
				G.B((int)index, values);
			}
		}

		private void Push() {
			foreach (KeyValuePair<string, object> column in aiu) {
				object value = G.H((int)column.Value);
				if (value is ValueList) {
					foreach (object item in (ValueList)value) {
						context.RJ(column.Key + "#", (string)item);
					}
				} else {
					context.RJ(column.Key, (string)value);
				}
			}
			foreach (KeyValuePair<string, PathValueList> value in documentValues) {
				if (aiu.k(value.Key) == null) {
					context.RJ(value.Key, value.Value.w(0));
				}
			}
			context.WI();
			rowCount++;
		}

		/// <summary>The tokens at a path ("/json/a/*/b"): arrays on the way stand for each of their items.</summary>
		private static List<JToken> Select(JToken root, string path) {
			List<JToken> current = new List<JToken> { root };
			string rest = path.StartsWith("/json") ? path.Substring(5) : path;
			foreach (string segment in rest.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				List<JToken> next = new List<JToken>();
				foreach (JToken token in Items(current)) {
					JObject obj = token as JObject;
					if (obj == null) {
						continue;
					}
					if (segment == "*") {
						foreach (JProperty property in obj.Properties()) {
							next.Add(property.Value);
						}
					} else if (obj[segment] != null) {
						next.Add(obj[segment]);
					}
				}
				current = next;
			}
			return Items(current);
		}

		private static List<JToken> Items(List<JToken> tokens) {
			List<JToken> items = new List<JToken>();
			foreach (JToken token in tokens) {
				if (token is JArray) {
					items.AddRange((JArray)token);
				} else {
					items.Add(token);
				}
			}
			return items;
		}

		private static string Text(JToken token) {
			if (token.Type == JTokenType.Null) {
				return null;
			}
			if (token is JValue) {
				return token.Type == JTokenType.Boolean ? ((bool)token ? "true" : "false") : Convert.ToString(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			return token.ToString(Formatting.None);
		}
	}
}

namespace HubSpotConnector {
	/// <summary>What a search request asks for: a count, a maximum, the ids only, the selected properties, ...</summary>
	public enum CountMode {
		Default,
		Write,
		Read,
		Update,
		Upsert,
		ResolvePropertiesOnly,
		IDOnly,
		AllAscendWithPropertiesSpecified,
		Total
	}

	/// <summary>A table's columns, found by name (t) without regard to case.</summary>
	public partial class PropertyGroup {
		public void Add(ColumnInfo column) {
			items.Add(column);
		}

		public int Size() {
			return items.Count;
		}

		/// <summary>The column of that name, or null.</summary>
		public ColumnInfo t(string name) {
			foreach (ColumnInfo column in items) {
				if (string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
					return column;
				}
			}
			return null;
		}
	}

	/// <summary>One side of a comparison: a column (t, with C the name it is sent under) or a value (C; d for a list).</summary>
	public partial class ColumnReference {
		public string C;
		public ColumnInfo t;
		public ItemList<string> d;

		public string US() {
			return C;
		}

		/// <summary>The list's values.</summary>
		public ItemList<string> UD() {
			return d;
		}

		public new ColumnInfo Ub() {
			return t;
		}
	}

	partial class ColumnLookup {
		/// <summary>
		/// Resolves "column op value" (or "column IN (values)"): the column from the table's columns (its name to send is
		/// its nameInfo extra info where it has one), the value as text. False for anything else.
		/// </summary>
		internal static bool p(SqlCriteria criteria, ColumnReference left, ColumnReference right, PropertyGroup columns, ComparisonType op, string nameInfo) {
			SqlColumn column = criteria.GetLeft() as SqlColumn;
			ColumnInfo info = column == null || columns == null ? null : columns.t(column.GetColumnName());
			if (info == null) {
				return false;
			}
			if (criteria.GetRight() is SqlValueExpression) {
				right.C = ValueText((SqlValueExpression)criteria.GetRight());
			} else if (criteria.GetRight() is SqlExpressionList) {
				right.d = new ItemList<string>();
				foreach (SqlExpression item in ((SqlExpressionList)criteria.GetRight()).GetExprList()) {
					if (!(item is SqlValueExpression)) {
						return false;
					}
					right.d.Add(ValueText((SqlValueExpression)item));
				}
			} else if (criteria.GetRight() != null) {
				return false;
			}
			left.t = info;
			left.C = StringHelper.ov(nameInfo == null ? null : info.GetExtraInfo(nameInfo), info.GetColumnName());
			return true;
		}

		/// <summary>Whether a column's or table's operator list ("=,IN,...": signs or names, by ",") holds the operator.</summary>
		internal static bool rt(string operators, ComparisonType op) {
			foreach (string item in (operators ?? "").Split(',')) {
				string name = item.Trim();
				if (name.Equals(SqlCriteria.GetOperatorAsString(op), StringComparison.OrdinalIgnoreCase) || name.Equals(SqlCriteria.GetOperatorAsEnglishString(op), StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The column of that name ("alias.name" or "name") among the table's columns, or null.</summary>
		internal static ColumnInfo X(string tableAlias, string columnName, PropertyGroup columns) {
			string prefix = tableAlias + ".";
			if (tableAlias != null && columnName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
				columnName = columnName.Substring(prefix.Length);
			}
			return columns.t(columnName);
		}

		private static string ValueText(SqlValueExpression value) {
			return value.IsParameter() ? value.GetParameterValueAsString() : value.GetValue().GetValueAsString(null);
		}
	}
}
