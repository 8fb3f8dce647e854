namespace bg220w {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Text;

	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// Receives an answer: its headers (x) and its body in pieces (F, type 1).
	/// </summary>
	internal interface IResponseReceiver {
		void x(string name, string value);

		void F(int type, long position, int length, byte[] data);
	}

	/// <summary>
	/// Receives an answer's status code.
	/// </summary>
	internal interface IStatusReceiver {
		void Y(int code);
	}

	/// <summary>
	/// Receives decoded text.
	/// </summary>
	internal interface ITextReceiver {
		void e(char[] buffer, int offset, int count);
	}

	/// <summary>
	/// A request's settings: its URL (GH), Authorization (Z), Accept (E), body type (Qa), other headers (v) and
	/// settings ("name=value", QG); the Timeout (seconds) and proxy of the connection's properties.
	/// </summary>
	internal sealed class RequestSettings {
		internal string Url;
		internal string Authorization;
		internal string Accept;
		internal string BodyType;
		internal readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
		internal readonly KeyValueMap<string, string> Settings = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		internal readonly int Timeout;
		internal readonly string ProxyServer;
		internal readonly int ProxyPort;
		private string transportError = "";

		public RequestSettings(NamedValueItem properties) {
			Timeout = TextHelpers.CS(properties.Tl("Timeout"), 60);
			ProxyServer = properties.Tl("ProxyServer");
			ProxyPort = TextHelpers.CS(properties.Tl("ProxyPort"), 80);
		}

		public void GH(string url) {
			Url = url;
		}

		public void Z(string authorization) {
			Authorization = authorization;
		}

		public void E(string accept) {
			Accept = accept;
		}

		public void Qa(string contentType) {
			BodyType = contentType;
		}

		public void v(string name, string value) {
			Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public void QG(string setting) {
			int equals = setting.IndexOf('=');
			Settings.Put(setting.Substring(0, equals).Trim(), setting.Substring(equals + 1).Trim());
		}

		/// <summary>Why the last request got no answer ("" when it did).</summary>
		public string rr() {
			return transportError;
		}

		internal void SetTransportError(string message) {
			transportError = message ?? "";
		}
	}

	/// <summary>
	/// Sends a request (r: by method; J: GET; P: POST) with its body (m) and gives the answer to the receiver (G):
	/// headers, status and body. An answer with a status of 400 or more is an OperationException error (after its body was given);
	/// no answer at all is a NoResponseException error. B gives the status, Y the headers.
	/// </summary>
	internal sealed class HttpRequestClient {
		private readonly RequestSettings request;
		private IResponseReceiver receiver;
		private byte[] body;
		private int status;
		private WGf headers = new WGf();

		public HttpRequestClient(RequestSettings request) {
			this.request = request;
		}

		public void G(IResponseReceiver answerReceiver) {
			receiver = answerReceiver;
		}

		public void m(string requestBody) {
			body = requestBody == null ? null : Encoding.UTF8.GetBytes(requestBody);
		}

		public void m(byte[] requestBody) {
			body = requestBody;
		}

		public int B() {
			return status;
		}

		public WGf Y() {
			return headers;
		}

		public void J() {
			r("GET");
		}

		public void P() {
			r("POST");
		}

		/// <summary>Ends the exchange (the answer is read whole, nothing stays open).</summary>
		public void s() {
		}

		public void r(string method) {
			HttpWebRequest http = (HttpWebRequest)WebRequest.Create(request.Url);
			http.Method = method;
			if (request.Timeout > 0) {
				http.Timeout = request.Timeout * 1000;
			}
			if (!TextHelpers.oW(request.ProxyServer)) {
				http.Proxy = new WebProxy(request.ProxyServer, request.ProxyPort);
			}
			if (request.Accept != null) {
				http.Accept = request.Accept;
			}
			if (request.Authorization != null) {
				http.Headers[HttpRequestHeader.Authorization] = request.Authorization;
			}
			foreach (KeyValuePair<string, string> header in request.Headers) {
				if (TextHelpers.CB(header.Key, "Content-Type")) {
					http.ContentType = header.Value;
				} else if (!TextHelpers.oW(header.Key)) {
					http.Headers[header.Key] = header.Value;
				}
			}
			if (TextHelpers.CB(request.Settings.Get("AllowHTTPCompression"), "True")) {
				http.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			}
			request.SetTransportError("");
			HttpWebResponse response;
			try {
				if (body == null && method != "GET" && method != "DELETE") {
					http.ContentLength = 0;
				}
				if (body != null) {
					byte[] data = body;
					if (request.BodyType != null) {
						http.ContentType = request.BodyType;
					}
					http.ContentLength = data.Length;
					using (Stream stream = http.GetRequestStream()) {
						stream.Write(data, 0, data.Length);
					}
				}
				response = (HttpWebResponse)http.GetResponse();
			} catch (WebException ex) {
				response = ex.Response as HttpWebResponse;
				if (response == null) {
					request.SetTransportError(ex.Message);
					throw new NoResponseException("The request to " + request.Url + " failed: " + ex.Message, ex);
				}
			}
			string description = response.StatusDescription;
			using (response) {
				Read(response);
			}
			if (status >= 400) {
				throw new OperationException(status.ToString(CultureInfo.InvariantCulture), "The request to " + request.Url + " was answered " + status + " " + description + ".");
			}
		}

		private void Read(HttpWebResponse response) {
			status = (int)response.StatusCode;
			headers = new WGf();
			foreach (string name in response.Headers.AllKeys) {
				headers.y(name, response.Headers[name]);
				if (receiver != null) {
					receiver.x(name, response.Headers[name]);
				}
			}
			IStatusReceiver statusReceiver = receiver as IStatusReceiver;
			if (statusReceiver != null) {
				statusReceiver.Y(status);
			}
			using (Stream stream = response.GetResponseStream()) {
				byte[] buffer = new byte[8192];
				long position = 0;
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0) {
					byte[] piece = new byte[read];
					Array.Copy(buffer, piece, read);
					if (receiver != null) {
						receiver.F(1, position, read, piece);
					}
					position += read;
				}
			}
		}
	}

	/// <summary>
	/// The JSON body writer of SendTestCampaign (SendTestCampaignObject), as JsonBodyWriter.
	/// </summary>
	internal sealed class SendTestCampaignBodyWriter : JsonBodyWriter {
	}

	/// <summary>
	/// Keeps an answer's body: d sends the request (POST) and keeps the answer, e sends it as a GET and gives the text;
	/// Q the text, V the bytes.
	/// </summary>
	internal sealed class pm : IResponseReceiver {
		private ByteBuffer data = new ByteBuffer();

		public void d(HttpRequestClient client) {
			Send(client, "POST");
		}

		public string e(HttpRequestClient client) {
			Send(client, "GET");
			return Q();
		}

		public string Q() {
			return data.u();
		}

		public byte[] V() {
			return data.X();
		}

		public void x(string name, string value) {
		}

		public void F(int type, long position, int length, byte[] bytes) {
			if (type == 1) {
				data.Q(bytes);
			}
		}

		private void Send(HttpRequestClient client, string method) {
			data = new ByteBuffer();
			client.G(this);
			client.r(method);
		}
	}

	/// <summary>
	/// Decodes bytes (in pieces) to text for a receiver.
	/// </summary>
	internal sealed class TextDecoder {
		private readonly Decoder decoder;
		private readonly ITextReceiver receiver;

		public TextDecoder(string encoding, ITextReceiver receiver) {
			decoder = (TextHelpers.CB(encoding, "UTF8") ? Encoding.UTF8 : Encoding.GetEncoding(encoding)).GetDecoder();
			this.receiver = receiver;
		}

		public void y(byte[] data, int offset, int count) {
			char[] chars = new char[decoder.GetCharCount(data, offset, count)];
			int length = decoder.GetChars(data, offset, count, chars, 0);
			receiver.e(chars, 0, length);
		}
	}

	/// <summary>
	/// Reads a JSON answer into rows for a receiver (m; IResponseRowReceiver.u for each row as the context's current row, then g with
	/// all of them): the rows are the elements at the repeat path (l; "/json" is the document; an array's items, or
	/// the element itself when v(0)), or the items at the sub-repeat path (K) of each, with their parent's values.
	/// A row's values are named by their path under the row joined with '_' (an array's items add values to the same
	/// name), and also by their own element name when no other value has it; the mapped paths (l, Q) give the JSON
	/// there whole under their names, P the value at a document path to every row. The rows of one answer share one
	/// index. The text comes in pieces (e) and is read at the end (a); Z reads a given text.
	/// </summary>
	internal sealed class JsonResponseReader {
		public const int M = 1;

		private readonly OperationContext context;
		private readonly StringBuilder text = new StringBuilder();
		private readonly List<KeyValuePair<string, string>> mappings = new List<KeyValuePair<string, string>>();
		private readonly List<KeyValuePair<string, string>> documentValues = new List<KeyValuePair<string, string>>();
		private IResponseRowReceiver receiver;
		private string repeatPath = "/json";
		private string subRepeatPath;
		private int repeatMode = 1;
		private string contentType = "application/json";
		private pKY<NamedValueItem> rows = new pKY<NamedValueItem>();

		public JsonResponseReader(OperationContext context) {
			this.context = context;
		}

		public void m(IResponseRowReceiver rowReceiver) {
			receiver = rowReceiver;
		}

		/// <summary>Reads the document's root as one row (0) or each item of an array at the repeat path (1).</summary>
		public void v(int mode) {
			repeatMode = mode;
		}

		/// <summary>The answer's content type.</summary>
		public void b(string type) {
			contentType = type;
		}

		/// <summary>
		/// The reading options the operations set: the mode (f, M: rows as they are found), the format (LL, json) and
		/// the flags W, LW, E, Lb, Lo. This reader reads every answer whole as JSON, as those settings ask.
		/// </summary>
		public void f(int mode) {
		}

		public void LL(string format) {
		}

		public void W(bool value) {
		}

		public void LW(bool value) {
		}

		public void E(bool value) {
		}

		public void Lb(bool value) {
		}

		public void Lo(bool value) {
		}

		/// <summary>Document paths whose value every row gets (path to name).</summary>
		public void P(WGf paths) {
			AddMappings(documentValues, paths);
		}

		/// <summary>More mapped paths (path to name) whose JSON a row keeps whole.</summary>
		public void Q(WGf paths) {
			AddMappings(mappings, paths);
		}

		public void K(string path) {
			subRepeatPath = path;
		}

		/// <summary>Starts reading: the mapped paths (may be null), the repeat path.</summary>
		public void l(WGf paths, string repeat, bool reset) {
			if (paths != null) {
				AddMappings(mappings, paths);
			}
			repeatPath = repeat;
			text.Length = 0;
		}

		public void e(char[] buffer, int offset, int count) {
			text.Append(buffer, offset, count);
		}

		/// <summary>Reads the text received.</summary>
		public void a() {
			Read(text.ToString());
		}

		/// <summary>Reads a given text at a repeat path.</summary>
		public void Z(string answer, string repeat) {
			repeatPath = repeat;
			Read(answer);
		}

		/// <summary>The rows read so far.</summary>
		public pKY<NamedValueItem> x() {
			return rows;
		}

		private void Read(string answer) {
			rows = new pKY<NamedValueItem>();
			JToken document;
			try {
				document = TextHelpers.oW(answer) ? null : JToken.Parse(answer);
			} catch (JsonException) {
				throw new OperationException("500", "The answer is not JSON ({0}): {1}", contentType, answer.Length > 200 ? answer.Substring(0, 200) : answer);
			}
			WGf index = new WGf();
			foreach (JToken element in Elements(document, repeatPath, repeatMode == 0)) {
				if (TextHelpers.oW(subRepeatPath)) {
					rows.Add(Row(index, document, element, null, null));
				} else {
					string relative = Relative(subRepeatPath, repeatPath);
					foreach (JToken item in Elements(element, relative, false)) {
						rows.Add(Row(index, document, element, item, relative));
					}
				}
			}
			foreach (NamedValueItem row in rows) {
				context.Current(row);
				receiver.u(context);
			}
			receiver.g(rows);
		}

		private NamedValueItem Row(WGf index, JToken document, JToken element, JToken item, string itemPath) {
			NamedValueItem row = new NamedValueItem(index);
			Flatten(row, element, "", "", null, itemPath);
			if (item != null) {
				Flatten(row, item, itemPath.Replace('/', '_'), itemPath, null, null);
			}
			foreach (KeyValuePair<string, string> mapping in mappings) {
				// A mapped path outside the repeat path (a list's recipient_count) is read from the document.
				bool inRow = ("/" + mapping.Key.Trim('/') + "/").StartsWith("/" + repeatPath.Trim('/') + "/", StringComparison.OrdinalIgnoreCase);
				JToken value = inRow ? Select(element, Relative(mapping.Key, repeatPath)) : Select(document, Relative(mapping.Key, "/json"));
				if (value != null) {
					row.SetRaw(mapping.Value, value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None));
				}
			}
			foreach (KeyValuePair<string, string> mapping in documentValues) {
				JToken value = Select(document, Relative(mapping.Key, "/json"));
				if (value != null && value.Type != JTokenType.Null) {
					row.SetRaw(mapping.Value, value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None));
				}
			}
			return row;
		}

		/// <summary>
		/// Adds a token's values to the row under names made of the path (joined with '_'); path is the same joined
		/// with '/', element the name of the element the token is the value of; the sub-repeat path (skipPath) is left
		/// out.
		/// </summary>
		private static void Flatten(NamedValueItem row, JToken token, string name, string path, string element, string skipPath) {
			switch (token.Type) {
				case JTokenType.Object:
					foreach (JProperty property in ((JObject)token).Properties()) {
						string childPath = path.Length == 0 ? property.Name : path + "/" + property.Name;
						if (skipPath == null || !TextHelpers.CB(childPath, skipPath)) {
							Flatten(row, property.Value, name.Length == 0 ? property.Name : name + "_" + property.Name, childPath, property.Name, skipPath);
						}
					}
					break;
				case JTokenType.Array:
					foreach (JToken item in (JArray)token) {
						Flatten(row, item, name, path, element, skipPath);
					}
					break;
				case JTokenType.Null:
				case JTokenType.Undefined:
					break;
				default:
					string valueName = name.Length == 0 ? "value" : name;
					row.Append(valueName, Scalar(token));
					if (element != null && !row.Tu().ContainsKey(element)) {
						row.Tu().y(element, row.Tu().qT(valueName));
					}
					break;
			}
		}

		private static string Scalar(JToken token) {
			switch (token.Type) {
				case JTokenType.String:
					return (string)token;
				case JTokenType.Boolean:
					return (bool)token ? "true" : "false";
				case JTokenType.Date:
					return ((DateTime)token).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
				default:
					return ((JValue)token).ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>The rows at a path: an array's items, or the element itself.</summary>
		private static IEnumerable<JToken> Elements(JToken root, string path, bool whole) {
			JToken target = Select(root, Relative(path, "/json"));
			if (target == null || target.Type == JTokenType.Null) {
				return new JToken[0];
			}
			if (target.Type == JTokenType.Array && !whole) {
				return (JArray)target;
			}
			return new[] { target };
		}

		/// <summary>The token at a path of names under a root ("" is the root).</summary>
		private static JToken Select(JToken root, string path) {
			JToken current = root;
			foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				JObject obj = current as JObject;
				if (obj == null) {
					return null;
				}
				current = obj.GetValue(name, StringComparison.OrdinalIgnoreCase);
				if (current == null) {
					return null;
				}
			}
			return current;
		}

		/// <summary>A path under a base path ("/json/result/items" under "/json/result": "items").</summary>
		private static string Relative(string path, string basePath) {
			string full = "/" + (path ?? "").Trim('/');
			string root = "/" + (basePath ?? "").Trim('/');
			if (full.StartsWith(root + "/", StringComparison.OrdinalIgnoreCase) || TextHelpers.CB(full, root)) {
				return full.Substring(root.Length).Trim('/');
			}
			return full.StartsWith("/json/", StringComparison.OrdinalIgnoreCase) || TextHelpers.CB(full, "/json") ? full.Substring(5).Trim('/') : full.Trim('/');
		}

		private static void AddMappings(List<KeyValuePair<string, string>> target, WGf paths) {
			WGG keys = paths.qT();
			while (keys.qR()) {
				target.Add(new KeyValuePair<string, string>((string)keys.qp(), (string)paths.qT(keys.qp())));
			}
		}
	}

	/// <summary>
	/// Writes a JSON request body by paths ("/json/from/email", "/json/to[0]/email"): X a value of a kind (BodyValueKind: text,
	/// JSON as it is, a number or flag), L JSON as it is, y a text. D: the body is written indented.
	/// </summary>
	internal class JsonBodyWriter {
		private readonly JObject root = new JObject();
		private bool indented;

		public void D(bool indent) {
			indented = indent;
		}

		public void X(string path, string value, int kind) {
			JToken token;
			if (kind == BodyValueKind<WH>.o || value == null) {
				token = new JValue(value);
			} else {
				try {
					token = JToken.Parse(value);
				} catch (JsonException) {
					token = new JValue(value);
				}
			}
			Set(path, token);
		}

		public void L(string path, string json) {
			X(path, json, BodyValueKind<WH>.I);
		}

		public void y(string path, string value) {
			X(path, value, BodyValueKind<WH>.o);
		}

		public override string ToString() {
			return root.ToString(indented ? Formatting.Indented : Formatting.None);
		}

		private void Set(string path, JToken value) {
			string[] names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			JToken current = root;
			for (int i = names[0] == "json" ? 1 : 0; i < names.Length; i++) {
				string name = names[i];
				int position = -1;
				int bracket = name.IndexOf('[');
				if (bracket > 0) {
					position = int.Parse(name.Substring(bracket + 1, name.IndexOf(']') - bracket - 1), CultureInfo.InvariantCulture);
					name = name.Substring(0, bracket);
				}
				bool last = i == names.Length - 1;
				JObject obj = (JObject)current;
				if (position < 0) {
					if (last) {
						obj[name] = value;
					} else {
						if (!(obj[name] is JObject)) {
							obj[name] = new JObject();
						}
						current = obj[name];
					}
				} else {
					JArray array = obj[name] as JArray;
					if (array == null) {
						array = new JArray();
						obj[name] = array;
					}
					while (array.Count <= position) {
						array.Add(last ? (JToken)JValue.CreateNull() : new JObject());
					}
					if (last) {
						array[position] = value;
					} else {
						if (!(array[position] is JObject)) {
							array[position] = new JObject();
						}
						current = array[position];
					}
				}
			}
		}
	}
}
