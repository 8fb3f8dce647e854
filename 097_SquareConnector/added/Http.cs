namespace SquareConnector {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Text;
	using System.Text.RegularExpressions;

	using EvdeFen.Sql;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>Receives an answer's headers (HttpRequestSender.e).</summary>
	internal interface IParserCallback {
		void OnHeader(string name, string value);
	}

	/// <summary>Receives an answer's body in pieces (kind 1: body bytes).</summary>
	internal interface IParserSink {
		void OnChunk(int kind, long position, int length, byte[] data);
	}

	/// <summary>Receives the characters a StreamWriter decodes.</summary>
	internal interface IWriterSink {
		void WriteChars(char[] chars, int offset, int count);
	}

	/// <summary>
	/// A request to the service: its address (vz), headers (gv Accept, gB Authorization, gX Content-Type, z any other;
	/// "Timeout" is the timeout in seconds, else the settings' Timeout, 60 when not set). The provider keeps no log
	/// of its requests, so the log it is given stays unused.
	/// </summary>
	internal class HttpRequest {
		internal readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
		internal string Url;
		internal string Accept;
		internal string Authorization;
		internal string ContentType;
		internal int TimeoutSeconds;

		public HttpRequest(ResultRow settings, ILogger logger) {
			if (!int.TryParse(settings.HX("Timeout"), out TimeoutSeconds) || TimeoutSeconds <= 0) {
				TimeoutSeconds = 60;
			}
		}

		public void vz(string url) {
			Url = url;
		}

		public void gv(string accept) {
			Accept = accept;
		}

		public void gB(string authorization) {
			Authorization = authorization;
		}

		public void gX(string contentType) {
			ContentType = contentType;
		}

		public void z(string name, string value) {
			if (KeywordRegistry.vX(name, "Timeout")) {
				TimeoutSeconds = int.Parse(value);
			} else {
				Headers.Add(new KeyValuePair<string, string>(name, value));
			}
		}
	}

	/// <summary>
	/// Sends a request (I: with the method) and reads its answer: the headers go to the registered callback, the body
	/// to its sink (and is kept, Text); F gives the headers, t the status. An answer with an error status is a
	/// ConnectorException with the status and the service's error details.
	/// </summary>
	internal class HttpRequestSender {
		private readonly HttpRequest request;
		private object callbacks;
		private byte[] body;
		private int status;
		private string text = "";
		private readonly SettingsDictionary headers = new SettingsDictionary();

		public HttpRequestSender(HttpRequest request) {
			this.request = request;
		}

		public void e(object callbacks) {
			this.callbacks = callbacks;
		}

		public void c(string body) {
			this.body = body == null ? null : Encoding.UTF8.GetBytes(body);
		}

		public void m(byte[] body) {
			this.body = body;
		}

		public SettingsDictionary F() {
			return headers;
		}

		public int t() {
			return status;
		}

		public string Text() {
			return text;
		}

		public void o() {
			body = null;
		}

		public void I(string method) {
			HttpWebRequest web = (HttpWebRequest)WebRequest.Create(request.Url);
			web.Method = method;
			web.Timeout = request.TimeoutSeconds * 1000;
			if (request.Accept != null) {
				web.Accept = request.Accept;
			}
			if (request.Authorization != null) {
				web.Headers[HttpRequestHeader.Authorization] = request.Authorization;
			}
			foreach (KeyValuePair<string, string> header in request.Headers) {
				if (KeywordRegistry.vX(header.Key, "Accept")) {
					web.Accept = header.Value;
				} else {
					web.Headers[header.Key] = header.Value;
				}
			}
			if (method == "POST" || method == "PUT") {
				byte[] content = body ?? new byte[0];
				web.ContentType = request.ContentType;
				web.ContentLength = content.Length;
				using (Stream output = web.GetRequestStream()) {
					output.Write(content, 0, content.Length);
				}
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)web.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw new ConnectorException("500", ex.Message);
				}
			}
			using (response) {
				status = (int)response.StatusCode;
				foreach (string name in response.Headers.AllKeys) {
					headers.a(name.ToLowerInvariant(), response.Headers[name]);
					IParserCallback callback = callbacks as IParserCallback;
					if (callback != null) {
						callback.OnHeader(name, response.Headers[name]);
					}
				}
				byte[] data;
				using (Stream input = response.GetResponseStream())
				using (MemoryStream copy = new MemoryStream()) {
					input.CopyTo(copy);
					data = copy.ToArray();
				}
				text = Encoding.UTF8.GetString(data);
				if (status >= 400) {
					throw new ConnectorException(KeywordRegistry.mr(status), "The service answered " + status + ": " + ErrorDetail(text));
				}
				IParserSink sink = callbacks as IParserSink;
				if (sink != null && data.Length > 0) {
					sink.OnChunk(1, 0, data.Length, data);
				}
			}
		}

		/// <summary>The details of the service's errors ({"errors":[{"detail":...}]}), else the answer as it is.</summary>
		private static string ErrorDetail(string answer) {
			try {
				JArray errors = JObject.Parse(answer)["errors"] as JArray;
				if (errors != null && errors.Count > 0) {
					return string.Join(" ", errors.Select(error => (string)error["detail"] ?? (string)error["code"]).ToArray());
				}
			} catch (JsonException) {
			}
			return answer;
		}
	}

	/// <summary>
	/// Sends a request as a POST and gives its answer's text (UploadCatalogImageHandler).
	/// </summary>
	internal class JsonSerializer {
		public string D(HttpRequestSender sender) {
			try {
				sender.I("POST");
				return sender.Text();
			} finally {
				sender.o();
			}
		}
	}

	/// <summary>
	/// Decodes bytes (C) in the named encoding and hands the characters to the sink.
	/// </summary>
	internal class StreamWriter {
		private readonly Decoder decoder;
		private readonly IWriterSink sink;

		public StreamWriter(string encoding, IWriterSink sink) {
			decoder = (KeywordRegistry.vX(encoding, "UTF8") ? Encoding.UTF8 : Encoding.GetEncoding(encoding)).GetDecoder();
			this.sink = sink;
		}

		public void C(byte[] data, int offset, int count) {
			char[] chars = new char[decoder.GetCharCount(data, offset, count)];
			int written = decoder.GetChars(data, offset, count, chars, 0);
			sink.WriteChars(chars, 0, written);
		}
	}

	/// <summary>
	/// Keeps the bytes of an answer (a appends) and gives them as text (M).
	/// </summary>
	internal class BufferWriter {
		private readonly MemoryStream bytes = new MemoryStream();

		public void a(byte[] data) {
			bytes.Write(data, 0, data.Length);
		}

		public string M() {
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}

	/// <summary>
	/// Collects the parts of a multipart body (M appends bytes, Y gives them).
	/// </summary>
	internal class MultipartWriter {
		private readonly MemoryStream bytes = new MemoryStream();

		public void M(byte[] data, int offset, int count) {
			bytes.Write(data, offset, count);
		}

		public byte[] Y() {
			return bytes.ToArray();
		}
	}

	/// <summary>
	/// Builds a JSON body by paths ("/json/a/b[0]/c"): i writes a value of a kind (FieldTypes), x writes JSON text
	/// (parsed when Y(true) was set, else as text).
	/// </summary>
	internal class JsonBuilder {
		private readonly JObject root = new JObject();
		private bool rawJson;

		public void Y(bool raw) {
			rawJson = raw;
		}

		public void i(string path, string value, int kind) {
			Put(path, value == null ? JValue.CreateNull() : Value(value, kind));
		}

		public void x(string path, string json) {
			Put(path, rawJson ? JToken.Parse(json) : new JValue(json));
		}

		private static JToken Value(string value, int kind) {
			switch (kind) {
				case FieldTypes<FieldType>.K:
					decimal number;
					return decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)
						? (number == decimal.Truncate(number) && Math.Abs(number) < long.MaxValue ? new JValue((long)number) : new JValue(number)) : new JValue(value);
				case FieldTypes<FieldType>.x:
					bool flag;
					return bool.TryParse(value, out flag) ? new JValue(flag) : new JValue(value);
				case FieldTypes<FieldType>.c:
				case FieldTypes<FieldType>.apb:
					return JToken.Parse(value);
				default:
					return new JValue(value);
			}
		}

		/// <summary>Puts the value at the path (its objects and array items made as needed); an object at the root is merged into it.</summary>
		private void Put(string path, JToken value) {
			string[] steps = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
			if (steps.Length == 0) {
				root.Merge(value);
				return;
			}
			JContainer parent = root;
			for (int n = 0; n < steps.Length; n++) {
				Match step = Regex.Match(steps[n], "^(.*?)(?:\\[(\\d+)\\])?$");
				string name = step.Groups[1].Value;
				bool last = n == steps.Length - 1;
				JToken child = ((JObject)parent)[name];
				if (step.Groups[2].Success) {
					JArray array = child as JArray;
					if (array == null) {
						array = new JArray();
						((JObject)parent)[name] = array;
					}
					int index = int.Parse(step.Groups[2].Value);
					while (array.Count <= index) {
						array.Add(last ? (JToken)JValue.CreateNull() : new JObject());
					}
					if (last) {
						array[index] = value;
					} else {
						parent = (JContainer)array[index];
					}
				} else if (last) {
					((JObject)parent)[name] = value;
				} else {
					if (!(child is JObject)) {
						child = new JObject();
						((JObject)parent)[name] = child;
					}
					parent = (JContainer)child;
				}
			}
		}

		public override string ToString() {
			return root.ToString(Formatting.None);
		}
	}

	/// <summary>
	/// Reads a JSON answer into rows and hands each to the handler (through the context's current row). The answer's
	/// text comes in pieces (l) between b(elementMap, repeat, ...) and b(), or whole (W). A row is an element at the
	/// repeat path (each item of the SubRepeatElement under it when one is set: its names prefixed with the sub
	/// element's name; each item under each element of a list the repeat path goes through): its values by their paths
	/// joined with "_", the element map's paths (relative to the element, to the item under the sub element's name, or
	/// from the root when they start with /json) under their names, the aggregate map's paths (a list or object as JSON text).
	/// </summary>
	internal class ResponseHandlerAdapter {
		private readonly RequestContext context;
		private IRequestHandler handler;
		private readonly StringBuilder text = new StringBuilder();
		private SettingsDictionary elementMap = new SettingsDictionary();
		private SettingsDictionary aggregateMap = new SettingsDictionary();
		private string repeatPath = "/json";
		private string subRepeat;
		private string format = "json";
		private bool dispatch = true;
		private readonly ResultList<ResultRow> rows = new ResultList<ResultRow>();

		public ResponseHandlerAdapter(RequestContext context) {
			this.context = context;
		}

		public void BL(IRequestHandler handler) {
			this.handler = handler;
		}

		/// <summary>Whether the rows go to the handler (else they are only kept, X).</summary>
		public void x(bool dispatch) {
			this.dispatch = dispatch;
		}

		/// <summary>The answer's format: JSON (the only one the service gives).</summary>
		public void BF(string format) {
			this.format = format;
		}

		/// <summary>An option of the reader the service's JSON answers need no setting for.</summary>
		public void Bg(bool value) {
		}

		/// <summary>An option of the reader the service's JSON answers need no setting for.</summary>
		public void r(bool value) {
		}

		/// <summary>The answer's content type (an answer that is not JSON is refused when read).</summary>
		public void k(string contentType) {
			if (contentType != null && contentType.IndexOf("json", StringComparison.OrdinalIgnoreCase) < 0) {
				format = contentType;
			}
		}

		public void h(string subRepeat) {
			this.subRepeat = subRepeat;
		}

		public void By(SettingsDictionary aggregates) {
			aggregateMap = aggregates;
		}

		public void b(SettingsDictionary elements, string repeat, bool start) {
			elementMap = elements;
			repeatPath = repeat;
			text.Clear();
		}

		public void l(char[] chars, int offset, int count) {
			text.Append(chars, offset, count);
		}

		public void b() {
			Read(text.ToString());
		}

		public void W(string answer, string repeat) {
			repeatPath = repeat;
			Read(answer);
		}

		public ResultList<ResultRow> X() {
			return rows;
		}

		private void Read(string answer) {
			if (string.IsNullOrWhiteSpace(answer)) {
				return;
			}
			if (!KeywordRegistry.vX(format, "json")) {
				throw ErrorFactory.s("500", "The service's answer is not JSON ({0}).", format);
			}
			JToken root;
			using (JsonTextReader reader = new JsonTextReader(new StringReader(answer)) { DateParseHandling = DateParseHandling.None }) {
				root = JToken.ReadFrom(reader);
			}
			// a repeat path through a list (each order's discounts) repeats the items under each of the list's elements
			string repeat = repeatPath, inner = null;
			string[] steps = repeatPath.Trim('/').Split('/');
			for (int n = 2; KeywordRegistry.mK(subRepeat) && inner == null && n < steps.Length; n++) {
				if (Select(root, root, "/" + string.Join("/", steps, 0, n)) is JArray) {
					repeat = "/" + string.Join("/", steps, 0, n);
					inner = string.Join("/", steps, n, steps.Length - n);
				}
			}
			foreach (JToken element in Items(Select(root, root, repeat))) {
				if (inner != null) {
					foreach (JToken item in Items(Select(root, element, inner))) {
						rows.Add(Row(root, element, item, ""));
					}
				} else if (KeywordRegistry.mK(subRepeat)) {
					rows.Add(Row(root, element, element, ""));
				} else {
					string prefix = subRepeat.TrimEnd('/').Substring(subRepeat.TrimEnd('/').LastIndexOf('/') + 1) + "_";
					foreach (JToken item in Items(Select(root, element, RelativeTo(repeatPath, subRepeat)))) {
						rows.Add(Row(root, element, item, prefix));
					}
				}
			}
			if (!dispatch) {
				return;
			}
			foreach (ResultRow row in rows.Fy().ToArray()) {
				context.SetCurrentRow(row);
				handler.HandleResponse(context);
			}
		}

		private static string RelativeTo(string parent, string path) {
			string trimmed = parent.TrimEnd('/');
			return path.StartsWith(trimmed + "/", StringComparison.OrdinalIgnoreCase) ? path.Substring(trimmed.Length + 1) : path;
		}

		private static IEnumerable<JToken> Items(JToken token) {
			if (token == null || token.Type == JTokenType.Null) {
				return new JToken[0];
			}
			return token is JArray ? (IEnumerable<JToken>)token : new[] { token };
		}

		/// <summary>The token at a path: from the root when it starts with /json, else from the element.</summary>
		private static JToken Select(JToken root, JToken element, string path) {
			string[] steps = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			JToken current = element;
			int first = 0;
			if (path.StartsWith("/json", StringComparison.OrdinalIgnoreCase)) {
				current = root;
				first = 1;
			}
			for (int n = first; n < steps.Length && current != null; n++) {
				current = current is JObject ? current[steps[n]] : null;
			}
			return current;
		}

		/// <summary>
		/// The token at a path of a row's item: under a sub element, a path under its name is the item's, another the
		/// element's; an item of a list on the repeat path gives the element's where it does not hold the path.
		/// </summary>
		private static JToken Select(JToken root, JToken element, JToken item, string prefix, string path) {
			string sub = prefix.TrimEnd('_') + "/";
			if (prefix.Length == 0 || path.StartsWith("/json", StringComparison.OrdinalIgnoreCase)) {
				return Select(root, item, path) ?? Select(root, element, path);
			}
			return path.TrimStart('/').StartsWith(sub, StringComparison.OrdinalIgnoreCase) ? Select(root, item, path.TrimStart('/').Substring(sub.Length)) : Select(root, element, path);
		}

		private ResultRow Row(JToken root, JToken element, JToken item, string prefix) {
			ResultRow row = new ResultRow();
			Flatten(item, prefix.TrimEnd('_'), row);
			foreach (KeyValuePair<string, object> entry in elementMap) {
				JToken value = Select(root, element, item, prefix, entry.Key);
				if (value != null) {
					row.Bm(Convert.ToString(entry.Value), Text(value));
				}
			}
			foreach (KeyValuePair<string, object> entry in aggregateMap) {
				JToken value = Select(root, element, item, prefix, entry.Key);
				if (value != null) {
					row.Bm(Convert.ToString(entry.Value), Text(value));
				}
			}
			return row;
		}

		private static void Flatten(JToken token, string name, ResultRow row) {
			JObject item = token as JObject;
			if (item == null) {
				if (name.Length > 0) {
					row.Add(name, Text(token));
				}
				return;
			}
			foreach (JProperty property in item.Properties()) {
				Flatten(property.Value, name.Length == 0 ? property.Name : name + "_" + property.Name, row);
			}
		}

		/// <summary>A value's text: a scalar as the answer writes it, an object or array as JSON.</summary>
		private static string Text(JToken value) {
			if (value.Type == JTokenType.Null) {
				return null;
			}
			if (value.Type == JTokenType.Boolean) {
				return (bool)value ? "true" : "false";
			}
			JValue scalar = value as JValue;
			return scalar != null ? Convert.ToString(scalar.Value, System.Globalization.CultureInfo.InvariantCulture) : value.ToString(Formatting.None);
		}
	}
}
