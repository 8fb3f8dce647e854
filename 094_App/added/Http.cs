using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using EvdeFen.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.Data {
	/// <summary>
	/// An HTTP request's settings: its URL (Vt), the redirects it follows (uh; 0: none), its Authorization header
	/// (uF; null: none), its authentication scheme (z), its headers (rF), the stream its answer is written to (kB)
	/// and the time it may take (the input's Timeout, seconds).
	/// </summary>
	internal class hG {
		internal string Url;
		internal int Redirects = 10;
		internal string Authorization;
		internal string AuthScheme;
		internal readonly UserInputCollection Headers = new UserInputCollection();
		internal StreamParameter Target;
		internal readonly int Timeout;
		internal readonly ILogger Logger;

		public hG(ConnectionInfo state, ILogger logger) {
			Timeout = KeywordValidator.OC(state.uO("timeout"), 60);
			Logger = logger;
			for (int i = 0; i < state.uV("header:name"); i++) {
				Headers.w(state.Bn("header:name", i), state.Bn("header:value", i));
			}
			StringBuilder cookies = new StringBuilder();
			for (int i = 0; i < state.uV("cookiename"); i++) {
				cookies.Append(cookies.Length > 0 ? "; " : "").Append(state.Bn("cookiename", i)).Append('=').Append(state.Bn("cookievalue", i));
			}
			if (cookies.Length > 0) {
				Headers.w("Cookie", cookies.ToString());
			}
		}

		public void Vt(string url) {
			Url = url;
		}

		public void uh(int redirects) {
			Redirects = redirects;
		}

		public void uF(string authorization) {
			Authorization = authorization;
		}

		public void z(string scheme) {
			AuthScheme = scheme;
		}

		public UserInputCollection rF() {
			return Headers;
		}

		public void kB(StreamParameter target) {
			Target = target;
		}
	}

	/// <summary>
	/// An HTTP exchange: the request (its body h, its form fields U and files w) and, once it ran (b, or hF.x), the
	/// answer's status (o), headers and cookies (h). An answer with a status of 400 or more is an error.
	/// </summary>
	internal class Ud {
		private readonly hG request;
		private string body;
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private string fileField;
		private string fileName;
		private byte[] fileData;
		private hF target;
		private int status;
		internal readonly List<KeyValuePair<string, string>> ResponseHeaders = new List<KeyValuePair<string, string>>();
		private readonly UserInputCollection cookies = new UserInputCollection();

		public Ud(hG request) {
			this.request = request;
		}

		internal hG Request {
			get { return request; }
		}

		public void h(string value) {
			body = value;
		}

		public void U(string name, string value) {
			fields.Add(new KeyValuePair<string, string>(name, value));
		}

		public void U(hF value) {
			target = value;
		}

		public void w(string name, string file, byte[] data) {
			fileField = name;
			fileName = file;
			fileData = data;
		}

		public int o() {
			return status;
		}

		/// <summary>The cookies the answer set (name to "value; attributes").</summary>
		public UserInputCollection h() {
			return cookies;
		}

		/// <summary>Sends the request (GET, or POST when it has a body).</summary>
		public void b() {
			Run(body != null || fields.Count > 0 || fileData != null ? "POST" : "GET");
		}

		/// <summary>Sends the request with a method; the answer goes to the target (a stream when the request names one).</summary>
		internal void Run(string method) {
			HttpWebRequest web = (HttpWebRequest)WebRequest.Create(request.Url);
			web.Method = method.ToUpperInvariant() == "UPLOAD" ? "POST" : method.ToUpperInvariant();
			web.Timeout = request.Timeout > 0 ? request.Timeout * 1000 : System.Threading.Timeout.Infinite;
			web.AllowAutoRedirect = request.Redirects > 0;
			web.Accept = "application/json";
			if (request.Authorization != null) {
				web.Headers[HttpRequestHeader.Authorization] = request.Authorization;
			}
			foreach (System.Collections.DictionaryEntry header in request.Headers) {
				web.Headers[(string)header.Key] = (string)header.Value;
			}
			byte[] content = Content(web);
			if (content != null) {
				web.ContentLength = content.Length;
				using (Stream stream = web.GetRequestStream()) {
					stream.Write(content, 0, content.Length);
				}
			} else if (web.Method == "POST" || web.Method == "PUT" || web.Method == "PATCH") {
				web.ContentLength = 0;
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)web.GetResponse();
			} catch (WebException e) {
				response = e.Response as HttpWebResponse;
				if (response == null) {
					throw new MissingColumnException("500", e.Message, e);
				}
			}
			using (response) {
				status = (int)response.StatusCode;
				foreach (string name in response.Headers.AllKeys) {
					ResponseHeaders.Add(new KeyValuePair<string, string>(name, response.Headers[name]));
					if (KeywordValidator.Oi(name, "Set-Cookie")) {
						string cookie = response.Headers[name];
						int at = cookie.IndexOf('=');
						if (at > 0) {
							cookies.w(cookie.Substring(0, at), cookie.Substring(at + 1));
						}
					}
				}
				MemoryStream data = new MemoryStream();
				using (Stream stream = response.GetResponseStream()) {
					stream.CopyTo(data);
				}
				if (request.Target != null && status < 400) {
					request.Target.EE(data.ToArray());
				} else if (target != null) {
					target.Data = data.ToArray();
				}
				if (status >= 400) {
					throw new MissingColumnException(status.ToString(CultureInfo.InvariantCulture), "HTTP " + status + " " + response.StatusDescription);
				}
			}
		}

		private byte[] Content(HttpWebRequest web) {
			if (fileData != null) {
				string boundary = "----" + Guid.NewGuid().ToString("N");
				web.ContentType = "multipart/form-data; boundary=" + boundary;
				MemoryStream content = new MemoryStream();
				foreach (KeyValuePair<string, string> field in fields) {
					Write(content, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
				}
				Write(content, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName
					+ "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
				content.Write(fileData, 0, fileData.Length);
				Write(content, "\r\n--" + boundary + "--\r\n");
				return content.ToArray();
			}
			if (fields.Count > 0) {
				web.ContentType = "application/x-www-form-urlencoded";
				List<string> pairs = new List<string>();
				foreach (KeyValuePair<string, string> field in fields) {
					pairs.Add(Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(field.Value ?? ""));
				}
				return Encoding.UTF8.GetBytes(string.Join("&", pairs.ToArray()));
			}
			if (body != null) {
				web.ContentType = body.StartsWith("{", StringComparison.Ordinal) || body.StartsWith("[", StringComparison.Ordinal) ? "application/json" : "application/x-www-form-urlencoded";
				return Encoding.UTF8.GetBytes(body);
			}
			return null;
		}

		private static void Write(Stream stream, string text) {
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	/// <summary>The body of an HTTP answer: x runs an exchange with a method, t runs a GET and gives the text; e the bytes, P the text.</summary>
	internal class hF {
		internal byte[] Data = new byte[0];

		public void x(Ud exchange, string method) {
			exchange.U(this);
			exchange.Run(method);
		}

		public string t(Ud exchange) {
			x(exchange, "GET");
			return P();
		}

		public byte[] e() {
			return Data;
		}

		public string P() {
			return Encoding.UTF8.GetString(Data);
		}
	}

	/// <summary>
	/// How a request reads its answer: the JSON paths whose elements are its records (U; a path ending in "/*" makes
	/// each member a record).
	/// </summary>
	internal class iAh {
		public readonly List<string> U = new List<string>();
		internal readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		internal string[] ErrorPaths = new string[0];
	}

	/// <summary>
	/// The reading settings a request makes from its context (Q: the reader's options); pq takes the error paths of
	/// the context's input, pH the operation's own result paths (its "OpSettings").
	/// </summary>
	internal class iAq : iAh {
		private readonly IListingContext context;
		public readonly JsonOptions Q = new JsonOptions();

		public iAq(IListingContext context, bool takeSettings) {
			this.context = context;
			if (takeSettings) {
				pq();
				pH();
			}
		}

		public void pq() {
			string paths = context.EC("errorpaths");
			if (!KeywordValidator.GC(paths)) {
				ErrorPaths = paths.Split(',');
			}
		}

		public void pH() {
			iAy operation = context.EZ("OpSettings") as iAy;
			if (operation != null) {
				if (operation.Path != null && !U.Contains(operation.Path)) {
					U.Add(operation.Path);
				}
				foreach (KeyValuePair<string, string> pair in operation.Names) {
					Names[pair.Key] = pair.Value;
				}
			}
		}

		/// <summary>The JSON reader's options: e whether values are flattened, g the request, U the aggregate paths and names.</summary>
		internal class JsonOptions {
			internal bool Flatten = true;
			internal JsonRequestBase Request;
			internal UserInputCollection Aggregates = new UserInputCollection();

			public void e(bool value) {
				Flatten = value;
			}

			public void g(JsonRequestBase request) {
				Request = request;
			}

			public void U(UserInputCollection aggregates) {
				Aggregates = aggregates;
			}
		}
	}

	/// <summary>An operation's result settings: D the path of its record, t a result name and the path it is read from.</summary>
	internal class iAy {
		internal string Path;
		internal readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void D(string path) {
			Path = path;
		}

		public void t(string name, string path) {
			Names[name] = path;
		}
	}

	/// <summary>
	/// A REST request of an operation: its context (x), its HTTP request (n) and exchange (y), the answer (dce).
	/// AK runs the request the context's input describes (url, requesttype, postdata); each record of the JSON answer
	/// is written as a row of the context. pB sets the authentication, pV the reading settings, Z takes each answer
	/// header, pA an error.
	/// </summary>
	internal abstract class JsonRequestBase : IRecordSink {
		protected internal IListingContext x;
		protected internal hG n;
		protected internal Ud y;
		protected internal hF dce = new hF();
		private readonly iAh settings;

		protected JsonRequestBase() {
		}

		protected JsonRequestBase(IListingContext context, iAh settings) {
			x = context;
			this.settings = settings;
		}

		public virtual void AK(IListingContext context) {
			x = context;
			e(context.EC("postdata"), context.EC("url"));
			v(KeywordValidator.ON(context.EC("requesttype"), "GET"));
		}

		/// <summary>An error of the request (base: it is thrown).</summary>
		public virtual void pA(Exception error) {
			throw error;
		}

		public abstract void pB();

		public abstract iAh pV();

		public abstract void Z(string name, string value);

		/// <summary>Starts a request to a URL.</summary>
		public void t(string url) {
			n = new hG(x.uW(), (ILogger)x.EZ("logger"));
			n.Vt(url);
			y = new Ud(n);
		}

		/// <summary>Starts a request to a URL with a body (none when empty).</summary>
		public void e(string body, string url) {
			t(url);
			if (!KeywordValidator.GC(body)) {
				y.h(body);
			}
		}

		/// <summary>Sends the request with a method and writes the records of its answer.</summary>
		public void v(string method) {
			pB();
			iAh reading = settings ?? pV();
			try {
				dce.x(y, method);
			} catch (MissingColumnException error) {
				pA(new MissingColumnException(error.t(), ErrorText(reading, error.Message), error));
				return;
			} finally {
				NativeDataConnection connection = x.EZ("connection") as NativeDataConnection;
				if (connection != null) {
					connection.gs().AA("LastResponse", y);
				}
			}
			foreach (KeyValuePair<string, string> header in y.ResponseHeaders) {
				Z(header.Key, header.Value);
			}
			JToken root;
			try {
				root = ParseAnswer();
			} catch (JsonException error) {
				pA(new MissingColumnException("500", KeywordValidator.PO("{0} Expected json, but could not parse the response.", "Invalid JSON markup."), error));
				return;
			}
			if (root == null) {
				return;
			}
			UserInputCollection index = new UserInputCollection();
			foreach (string path in reading.U) {
				foreach (JToken record in Records(root, path)) {
					ConnectionInfo row = new ConnectionInfo(index, new RecordValues());
					Flatten(row, "", record);
					foreach (KeyValuePair<string, string> name in reading.Names) {
						JToken value = Select(root, name.Value);
						if (value != null) {
							row.Bl(name.Key, Text(value));
						}
					}
					x.uq().uG(row.uG());
					x.uq().uE(row.uE());
					x.us();
				}
			}
		}

		private JToken ParseAnswer() {
			string text = dce.P();
			if (string.IsNullOrWhiteSpace(text)) {
				return null;
			}
			return new JObject(new JProperty("json", JToken.Parse(text)));
		}

		/// <summary>The message of an error answer: the texts at the error paths, else the HTTP status.</summary>
		private string ErrorText(iAh reading, string status) {
			try {
				JToken root = ParseAnswer();
				List<string> texts = new List<string>();
				string[] paths = reading.ErrorPaths.Length > 0 ? reading.ErrorPaths : (x.EC("errorpaths") ?? "").Split(',');
				foreach (string path in paths) {
					JToken value = root == null || path.Length == 0 ? null : Select(root, path);
					if (value != null && !KeywordValidator.GC(Text(value))) {
						texts.Add(Text(value));
					}
				}
				return texts.Count > 0 ? string.Join(": ", texts.ToArray()) : status;
			} catch (JsonException) {
				return status;
			}
		}

		private static JToken Select(JToken root, string path) {
			JToken current = root;
			foreach (string part in path.Trim('/').Split('/')) {
				current = current is JObject ? ((JObject)current)[part] : null;
				if (current == null) {
					return null;
				}
			}
			return current;
		}

		/// <summary>The records at a path: an array's elements, an object itself, or each member for "/*".</summary>
		private static IEnumerable<JToken> Records(JToken root, string path) {
			bool members = path.EndsWith("/*", StringComparison.Ordinal);
			JToken at = Select(root, members ? path.Substring(0, path.Length - 2) : path);
			List<JToken> records = new List<JToken>();
			if (at is JArray) {
				records.AddRange(at.Children());
			} else if (members && at is JObject) {
				foreach (JProperty member in ((JObject)at).Properties()) {
					records.Add(member.Value);
				}
			} else if (at is JObject) {
				records.Add(at);
			}
			return records;
		}

		/// <summary>
		/// Writes a JSON value as named values: an object's members by name (nested ones joined with "_"), an
		/// array's items by name, the first plainly and the next ones numbered (name1, name2 ...).
		/// </summary>
		private static void Flatten(ConnectionInfo row, string name, JToken value) {
			if (value is JObject) {
				foreach (JProperty member in ((JObject)value).Properties()) {
					Flatten(row, name.Length == 0 ? member.Name : name + "_" + member.Name, member.Value);
				}
			} else if (value is JArray) {
				int i = 0;
				foreach (JToken item in value.Children()) {
					string itemName = i == 0 ? name : name + i;
					Flatten(row, itemName, item);
					i++;
				}
			} else if (name.Length > 0) {
				row.Bl(name, Text(value));
			}
		}

		private static string Text(JToken value) {
			if (value.Type == JTokenType.Null) {
				return null;
			}
			if (value.Type == JTokenType.Boolean) {
				return (bool)value ? "true" : "false";
			}
			if (value is JValue) {
				return Convert.ToString(((JValue)value).Value, CultureInfo.InvariantCulture);
			}
			return value.ToString(Newtonsoft.Json.Formatting.None);
		}
	}

	/// <summary>A JSON document a request sends: e sets the value at a path ("/json/a/b"), of a kind of iM.</summary>
	internal class TF {
		private readonly JObject root = new JObject();

		public void e(string path, string value, int kind) {
			string[] parts = path.Trim('/').Split('/');
			JObject current = root;
			for (int i = 1; i < parts.Length - 1; i++) {
				JObject next = current[parts[i]] as JObject;
				if (next == null) {
					next = new JObject();
					current[parts[i]] = next;
				}
				current = next;
			}
			JToken token;
			if (kind == iM<Tb>.k && value != null) {
				try {
					token = JToken.Parse(value);
				} catch (JsonException) {
					token = new JValue(value);
				}
			} else {
				token = new JValue(value);
			}
			current[parts[parts.Length - 1]] = token;
		}

		public override string ToString() {
			return root.ToString(Newtonsoft.Json.Formatting.None);
		}
	}

	/// <summary>Writes the records of an XML document (a deleted record's payload) as rows of a context.</summary>
	internal class Ty {
		private readonly IListingContext context;

		public Ty(IListingContext context) {
			this.context = context;
		}

		/// <summary>Writes each element at the path ("/name": any element of that name) with its child elements as values.</summary>
		public void S(string xml, string path) {
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			foreach (XmlNode record in document.SelectNodes("//" + path.Trim('/'))) {
				foreach (XmlNode field in record.ChildNodes) {
					if (field.NodeType == XmlNodeType.Element) {
						context.Vu(field.Name, field.InnerText);
					}
				}
				context.us();
			}
		}
	}

	/// <summary>A URL and its query parameters: g tells whether one is there or adds one, a replaces one.</summary>
	internal class UrlBuilder {
		private readonly string path;
		private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
		private bool encode = true;

		public UrlBuilder(string url) {
			int at = url.IndexOf('?');
			path = at < 0 ? url : url.Substring(0, at);
			if (at >= 0) {
				foreach (string pair in url.Substring(at + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
					int eq = pair.IndexOf('=');
					parameters.Add(new KeyValuePair<string, string>(eq < 0 ? pair : pair.Substring(0, eq), eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1))));
				}
			}
		}

		/// <summary>Whether the values are encoded when the URL is written.</summary>
		public void a(bool value) {
			encode = value;
		}

		public bool g(string name) {
			return parameters.Exists(pair => pair.Key == name);
		}

		public void g(string name, string value) {
			parameters.Add(new KeyValuePair<string, string>(name, value));
		}

		public void a(string name, string value) {
			parameters.RemoveAll(pair => pair.Key == name);
			g(name, value);
		}

		public override string ToString() {
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, string> pair in parameters) {
				pairs.Add(pair.Key + "=" + (encode ? Uri.EscapeDataString(pair.Value ?? "") : pair.Value));
			}
			return pairs.Count == 0 ? path : path + "?" + string.Join("&", pairs.ToArray());
		}
	}

	/// <summary>A stream a caller gives an operation (a file's content): EE writes bytes, EZ closes it.</summary>
	internal class StreamParameter {
		internal readonly Stream Stream;

		public StreamParameter(Stream stream) {
			Stream = stream;
		}

		public void EE(byte[] data) {
			Stream.Write(data, 0, data.Length);
		}

		public void EZ() {
			Stream.Close();
		}
	}

	/// <summary>The local files operations read and write (mode 2: binary).</summary>
	internal static class zG {
		public static void k(IListingContext context, string text, string file, int mode, bool append) {
			if (append) {
				File.AppendAllText(file, text);
			} else {
				File.WriteAllText(file, text);
			}
		}

		public static object t(IListingContext context, string file, int mode) {
			return File.ReadAllBytes(file);
		}

		public static object x(IListingContext context, string file, int mode, bool append) {
			return new StreamParameter(new FileStream(file, append ? FileMode.Append : FileMode.Create, FileAccess.Write));
		}
	}

	/// <summary>A local file's path: S makes its folder.</summary>
	internal class hOh {
		private readonly string path;

		public hOh(string path) {
			this.path = path;
		}

		public void S() {
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(folder)) {
				Directory.CreateDirectory(folder);
			}
		}
	}

	/// <summary>The constraints an operation reports it runs under (the connection logs them).</summary>
	internal static class dd {
		public const string blr = "LocalFile";
		public const string l = "Schema";
	}

	/// <summary>Reads what the connection's last answer set: its headers and cookies.</summary>
	internal static class iLC {
		public static void g(IListingContext context, ConnectionInfo values) {
			NativeDataConnection connection = (NativeDataConnection)context.EZ("connection");
			Ud last = connection.gs().OB("LastResponse") as Ud;
			if (last == null) {
				return;
			}
			foreach (KeyValuePair<string, string> header in last.ResponseHeaders) {
				values.BG("header:name", header.Key);
				values.BG("header:value", header.Value);
			}
			foreach (System.Collections.DictionaryEntry cookie in last.h()) {
				string value = (string)cookie.Value;
				int cut = value.IndexOf(';');
				values.BG("cookiename", (string)cookie.Key);
				values.BG("cookievalue", cut < 0 ? value : value.Substring(0, cut));
			}
		}
	}
}

namespace App.Data {
	/// <summary>The TLS versions a connection's requests may use.</summary>
	internal sealed class SslContext {
		internal readonly SecurityProtocolType Protocols;

		public SslContext(SecurityProtocolType protocols) {
			Protocols = protocols;
		}
	}

	/// <summary>The TLS versions every connection uses (W).</summary>
	internal static class SslDefaults {
		public static readonly SslContext W = new SslContext(SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls);
	}
}
