namespace App.Sorting {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Security.Cryptography;
	using System.Text;
	using System.Xml;

	using EvdeFen.Sql;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// The base of the operations on Google's data feeds (documents, spreadsheets, maps): the HTTP methods (Q GET,
	/// E POST, l PUT, csb DELETE), the request helpers (N, g, m, r, k: a request with a body, the authorization, the
	/// GData version and headers; an error answer throws GoogleSheetsException) and the OAuth authorization (X).
	/// </summary>
	internal class HttpMethods {
		public static string Q = "GET";
		public static string E = "POST";
		public static string l = "PUT";
		public static string csb = "DELETE";

		protected internal RequestContext ahm;

		public void Execute(RequestContext context) {
			((IRequestHandler)this).Process(context);
		}

		public void Process(RequestContext context) {
			((IRequestHandler)this).Execute(context);
		}

		/// <summary>
		/// The authorization for a scope: the OAuth access token given (input or connection property
		/// OAuthAccessToken). The OAuth sign-in itself is not rebuilt, so without a token the operation stops.
		/// </summary>
		protected internal string X(RequestContext context, string scope) {
			string token = context.ES("oauthaccesstoken");
			if (FeatureChecker.tG(token) && context.Connection != null) {
				token = context.Connection.GetConnectionProperty("OAuthAccessToken");
			}
			if (FeatureChecker.tG(token)) {
				throw new GoogleApiException("An OAuth access token (OAuthAccessToken) must be given for the " + scope + " scope; the OAuth sign-in is not supported.");
			}
			return "Bearer " + token;
		}

		protected internal string N(string method, string body, string authorization, string url, string version) {
			return g(method, body, authorization, url, null, version);
		}

		protected internal string m(string method, string body, string authorization, string url, HeaderCollection headers) {
			return g(method, body, authorization, url, headers, null);
		}

		protected internal string r(string method, string body, string authorization, string url) {
			return g(method, body, authorization, url, null, null);
		}

		protected internal string g(string method, string body, string authorization, string url, HeaderCollection headers, string version) {
			return Encoding.UTF8.GetString(Send(method, body, authorization, url, headers, version));
		}

		/// <summary>Sends the request; the answer's bytes go to the sink (one block, kind 1).</summary>
		protected internal void k(string method, string body, string authorization, string url, string version, IWriterSink sink) {
			byte[] data = Send(method, body, authorization, url, null, version);
			sink.WriteBlock(1, 0, data.Length, data);
		}

		private static byte[] Send(string method, string body, string authorization, string url, HeaderCollection headers, string version) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = method;
			if (authorization != null) {
				request.Headers["Authorization"] = authorization;
			}
			if (version != null) {
				request.Headers["GData-Version"] = version;
			}
			if (headers != null) {
				foreach (KeyValuePair<string, string> header in headers.Items) {
					request.Headers[header.Key] = header.Value;
				}
			}
			try {
				if (!string.IsNullOrEmpty(body)) {
					byte[] content = Encoding.UTF8.GetBytes(body);
					request.ContentType = body.StartsWith("<") ? "application/atom+xml" : "application/json";
					using (Stream stream = request.GetRequestStream()) {
						stream.Write(content, 0, content.Length);
					}
				}
				using (WebResponse response = request.GetResponse()) {
					return ReadAll(response.GetResponseStream());
				}
			} catch (WebException ex) {
				HttpWebResponse response = ex.Response as HttpWebResponse;
				if (response == null) {
					throw new GoogleSheetsException("500", ex.Message);
				}
				throw new GoogleSheetsException(((int)response.StatusCode).ToString(), Encoding.UTF8.GetString(ReadAll(response.GetResponseStream())));
			}
		}

		private static byte[] ReadAll(Stream stream) {
			MemoryStream buffer = new MemoryStream();
			stream.CopyTo(buffer);
			return buffer.ToArray();
		}

		/// <summary>A date as the feeds write it (ISO 8601, UTC); text that is no date stays as it is.</summary>
		protected internal string B(string date) {
			DateTime value;
			if (FeatureChecker.tG(date) || !DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out value)) {
				return date;
			}
			return value.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
		}

		/// <summary>Closes the row being written, with its title.</summary>
		protected internal void t(string title, string description) {
			ahm.ua(title, description);
		}
	}

	/// <summary>
	/// The base of the spreadsheet operations: the scope (e) and feeds address (R) of the spreadsheets service, the
	/// lookup of a worksheet's feeds by spreadsheet name and sheet name (h: its worksheets feed, D: its cells feed,
	/// L: its list feed; D keeps its row count p, column count K and edit link ctk), and the entries they send.
	/// </summary>
	internal class SheetsServiceBase : HttpMethods {
		public static string e = "wise";
		public static string R = "https://spreadsheets.google.com/feeds/";

		protected internal string p;
		protected internal string K;
		protected internal string ctk;

		/// <summary>The worksheets feed of the spreadsheet named "name" (or the given "feedlink"); "" when none.</summary>
		protected internal string h(RequestContext context, string authorization) {
			if (!FeatureChecker.tG(context.ES("feedlink"))) {
				return context.ES("feedlink");
			}
			FeedReader reader = new FeedReader(context, N(Q, null, authorization, R + "spreadsheets/private/full?title-exact=true&title=" + FeatureChecker.tq(context.ES("name")), "3.0"));
			return reader.L("/feed/entry") == 0 ? "" : reader.j("/feed/entry[1]/content", "src");
		}

		/// <summary>The cells feed of the worksheet "sheetname" (its size and edit link kept); "" when none.</summary>
		protected internal string D(RequestContext context, string authorization) {
			return Worksheet(context, authorization, "http://schemas.google.com/spreadsheets/2006#cellsfeed");
		}

		/// <summary>The list feed of the worksheet "sheetname"; "" when none.</summary>
		protected internal string L(RequestContext context, string authorization) {
			return Worksheet(context, authorization, "http://schemas.google.com/spreadsheets/2006#listfeed");
		}

		private string Worksheet(RequestContext context, string authorization, string rel) {
			string worksheets = h(context, authorization);
			if (FeatureChecker.tG(worksheets)) {
				return "";
			}
			string sheet = FeatureChecker.gC(context.ES("sheetname"), "sheet1");
			FeedReader reader = new FeedReader(context, N(Q, null, authorization, worksheets, "3.0"));
			for (int i = 1; i <= reader.L("/feed/entry"); i++) {
				if (FeatureChecker.gS(reader.j("/feed/entry[" + i + "]/title", null), sheet)) {
					p = reader.j("/feed/entry[" + i + "]/gs:rowCount", null);
					K = reader.j("/feed/entry[" + i + "]/gs:colCount", null);
					ctk = reader.j("/feed/entry[" + i + "]/link[@rel='edit']", "href");
					return reader.j("/feed/entry[" + i + "]/link[@rel='" + rel + "']", "href");
				}
			}
			return "";
		}

		/// <summary>A worksheet entry (title, row and column counts).</summary>
		protected internal string Y(string title, string rowCount, string colCount) {
			return "<entry xmlns='http://www.w3.org/2005/Atom' xmlns:gs='http://schemas.google.com/spreadsheets/2006'><title>" + FeatureChecker.tz(title)
				+ "</title><gs:rowCount>" + FeatureChecker.tz(rowCount) + "</gs:rowCount><gs:colCount>" + FeatureChecker.tz(colCount) + "</gs:colCount></entry>";
		}

		/// <summary>A cell entry: the cell's address and its new value.</summary>
		protected internal string h(string cellUrl, string column, string row, string value) {
			return "<entry xmlns='http://www.w3.org/2005/Atom' xmlns:gs='http://schemas.google.com/spreadsheets/2006'><id>" + FeatureChecker.tz(cellUrl)
				+ "</id><link rel='edit' type='application/atom+xml' href='" + FeatureChecker.tz(cellUrl) + "'/><gs:cell row='" + FeatureChecker.tz(row)
				+ "' col='" + FeatureChecker.tz(column) + "' inputValue='" + FeatureChecker.tz(value) + "'/></entry>";
		}

		/// <summary>A batch feed updating each cell (col, row, value) of the cells feed.</summary>
		protected internal string V(string cellsUrl, ParameterList cells) {
			StringBuilder feed = new StringBuilder("<feed xmlns='http://www.w3.org/2005/Atom' xmlns:batch='http://schemas.google.com/gdata/batch' xmlns:gs='http://schemas.google.com/spreadsheets/2006'><id>" + FeatureChecker.tz(cellsUrl) + "</id>");
			foreach (HeaderCollection cell in cells) {
				string address = "R" + cell.Get("row") + "C" + cell.Get("col");
				string url = cellsUrl + "/" + address;
				feed.Append("<entry><batch:id>" + address + "</batch:id><batch:operation type='update'/><id>" + FeatureChecker.tz(url)
					+ "</id><link rel='edit' type='application/atom+xml' href='" + FeatureChecker.tz(url) + "'/><gs:cell row='" + FeatureChecker.tz(cell.Get("row"))
					+ "' col='" + FeatureChecker.tz(cell.Get("col")) + "' inputValue='" + FeatureChecker.tz(cell.Get("value")) + "'/></entry>");
			}
			return feed.Append("</feed>").ToString();
		}
	}

	/// <summary>
	/// Name/value pairs (request headers, a cell's col/row/value): V sets one.
	/// </summary>
	internal class HeaderCollection {
		internal readonly List<KeyValuePair<string, string>> Items = new List<KeyValuePair<string, string>>();

		public void V(string name, string value) {
			Items.RemoveAll(item => string.Equals(item.Key, name, StringComparison.OrdinalIgnoreCase));
			Items.Add(new KeyValuePair<string, string>(name, value));
		}

		public string Get(string name) {
			foreach (KeyValuePair<string, string> item in Items) {
				if (string.Equals(item.Key, name, StringComparison.OrdinalIgnoreCase)) {
					return item.Value;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// A list of name/value sets (the cells of a batch).
	/// </summary>
	internal class ParameterList : ItemList<HeaderCollection> {
	}

	/// <summary>
	/// Reads an Atom feed (or any XML answer) by path: the root's children (V, O), a node's text or attribute (j, m),
	/// how many nodes a path finds (L), the root's name (q); V(field, path, attribute) adds each found value to the
	/// row being written. The default namespace is dropped, so paths name Atom elements without a prefix.
	/// </summary>
	internal class FeedReader {
		private readonly RequestContext context;
		private readonly XmlDocument document = new XmlDocument();
		private readonly XmlNamespaceManager names;

		public FeedReader(RequestContext context, string response) {
			this.context = context;
			document.LoadXml(System.Text.RegularExpressions.Regex.Replace(response, "\\sxmlns=(['\"])[^'\"]*\\1", ""));
			names = new XmlNamespaceManager(document.NameTable);
			foreach (XmlAttribute attribute in document.DocumentElement.Attributes) {
				if (attribute.Prefix == "xmlns") {
					names.AddNamespace(attribute.LocalName, attribute.Value);
				}
			}
		}

		/// <summary>How many child elements the root has.</summary>
		public int V() {
			return document.DocumentElement.ChildNodes.Count;
		}

		/// <summary>The name of the root's child at index.</summary>
		public string O(int index) {
			return document.DocumentElement.ChildNodes[index].LocalName;
		}

		/// <summary>The root's name.</summary>
		public string q() {
			return document.DocumentElement.LocalName;
		}

		/// <summary>How many nodes the path finds.</summary>
		public int L(string path) {
			return document.SelectNodes(path, names).Count;
		}

		/// <summary>Reads nothing (the reader reads by path, with no position to move).</summary>
		public string j(string path) {
			return "";
		}

		/// <summary>The text of the node at path, or its attribute ("name" or "@name"); "" when there is none.</summary>
		public string j(string path, string attribute) {
			XmlNode node = document.SelectSingleNode(path, names);
			if (node == null) {
				return "";
			}
			if (attribute == null) {
				return node.InnerText;
			}
			XmlAttribute found = node.Attributes == null ? null : node.Attributes[attribute.TrimStart('@')];
			return found == null ? "" : found.Value;
		}

		/// <summary>The attribute (in the namespace, when one is given) of the node at path; "" when there is none.</summary>
		public string m(string path, string attribute, string namespaceUri) {
			XmlNode node = document.SelectSingleNode(path, names);
			if (node == null || node.Attributes == null) {
				return "";
			}
			XmlAttribute found = namespaceUri == null ? node.Attributes[attribute] : node.Attributes[attribute.Substring(attribute.IndexOf(':') + 1), namespaceUri];
			return found == null ? "" : found.Value;
		}

		/// <summary>Adds the attribute of each node the path finds to the row's field.</summary>
		public void V(string field, string path, string attribute) {
			foreach (XmlNode node in document.SelectNodes(path, names)) {
				XmlAttribute found = node.Attributes == null ? null : node.Attributes[attribute.TrimStart('@')];
				if (found != null) {
					context.Eo().vR(field, found.Value);
				}
			}
		}
	}

	/// <summary>
	/// A plain web request's settings (the operation's input) and its address (EI).
	/// </summary>
	internal class HttpRequest {
		internal readonly FeedEntry Settings;
		internal string Url;

		public HttpRequest(FeedEntry settings) {
			Settings = settings;
		}

		public void EI(string url) {
			Url = url;
		}
	}

	/// <summary>
	/// The scope of a request (V: the request is done).
	/// </summary>
	internal class RequestScope {
		internal readonly HttpRequest Request;

		public RequestScope(HttpRequest request) {
			Request = request;
		}

		public void V() {
		}
	}

	/// <summary>
	/// Sends a scope's request (h) and gives the answer's text.
	/// </summary>
	internal class HttpTransport : HttpMethods {
		public string h(RequestScope scope, string method) {
			return r(method, null, null, scope.Request.Url);
		}
	}

	/// <summary>
	/// Reads a JSON text by path ("/json/a/[2]/b": member names, 1-based array positions): r moves to a path,
	/// J gives the value there, i how many items it holds.
	/// </summary>
	internal class QueryClient {
		private JToken root;
		private JToken current;

		public void t(bool cache) {
		}

		public void U(string option) {
		}

		public void e(string json) {
			root = JToken.Parse(json);
			current = root;
		}

		public void r(string path) {
			JToken token = root;
			foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (part == "json") {
					continue;
				}
				if (part.StartsWith("[")) {
					token = token is JArray ? token[int.Parse(part.Trim('[', ']')) - 1] : null;
				} else {
					token = token is JObject ? token[part] : null;
				}
				if (token == null) {
					throw new GoogleSheetsException("500", "The path " + path + " is not in the answer.");
				}
			}
			current = token;
		}

		public string J() {
			return current == null || current is JContainer ? "" : current.ToString();
		}

		public int i() {
			return current is JContainer ? ((JContainer)current).Count : 0;
		}
	}

	/// <summary>
	/// The bytes of an answer as they come (A adds, D gives the text so far).
	/// </summary>
	internal class ResponseBuffer {
		private readonly MemoryStream data = new MemoryStream();

		public void A(byte[] block) {
			data.Write(block, 0, block.Length);
		}

		public string D() {
			return Encoding.UTF8.GetString(data.ToArray());
		}
	}

	/// <summary>
	/// Writes an XML answer's repeated elements as rows: each element at the repeat path (j) gives a row of its
	/// mapped nodes (paths, "element@attribute") and its child elements (names in "xml:repeatelementorder"); the
	/// processor (C) closes each row. h takes the answer's text, G writes the rows.
	/// </summary>
	internal class ResponseWriter {
		private readonly RequestContext context;
		private IRowProcessor processor;
		private HeaderCollection paths = new HeaderCollection();
		private string repeat;
		private string text = "";

		public ResponseWriter(RequestContext context) {
			this.context = context;
		}

		public void C(IRowProcessor processor) {
			this.processor = processor;
		}

		public void X(bool value) {
		}

		public void m(bool value) {
		}

		public void V(bool value) {
		}

		public void j(HeaderCollection paths, string repeatPath, bool value) {
			this.paths = paths;
			repeat = repeatPath;
		}

		public void h(string answer) {
			text = answer;
		}

		public void G() {
			FeedReader reader = new FeedReader(context, text);
			XmlDocument document = new XmlDocument();
			document.LoadXml(System.Text.RegularExpressions.Regex.Replace(text, "\\sxmlns=(['\"])[^'\"]*\\1", ""));
			string path = repeat.Length == 0 ? "/*" : repeat;
			int count = reader.L(path);
			for (int i = 1; i <= count; i++) {
				XmlNode element = document.SelectNodes(path)[i - 1];
				FeedEntry row = context.Eo();
				foreach (KeyValuePair<string, string> mapped in paths.Items) {
					string[] parts = mapped.Key.Substring(repeat.Length).Split('@');
					string child = parts[0].TrimStart('/');
					XmlNode node = child.Length == 0 ? element : element.SelectSingleNode(child.Substring(child.IndexOf('/') + 1));
					if (node != null) {
						XmlAttribute attribute = parts.Length > 1 && node.Attributes != null ? node.Attributes[parts[1]] : null;
						row.vJ(mapped.Value, parts.Length > 1 ? (attribute == null ? null : attribute.Value) : node.InnerText);
					}
				}
				foreach (XmlNode child in element.ChildNodes) {
					if (child.NodeType == XmlNodeType.Element) {
						row.vR("xml:repeatelementorder", child.Name);
						row.vJ(child.Name, child.InnerText);
					}
				}
				processor.ProcessQueryEntry(context);
			}
		}
	}

	/// <summary>Closes each row a ResponseWriter writes.</summary>
	internal interface IRowProcessor {
		void ProcessQueryEntry(RequestContext context);
	}

	/// <summary>Receives a result's rows.</summary>
	internal interface IResultHandler {
		void HandleResultSet(EntryList<FeedEntry> results);
	}

	/// <summary>Receives an answer's bytes block by block (kind 1: data).</summary>
	internal interface IWriterSink {
		void WriteBlock(int kind, long position, int length, byte[] data);
	}

	/// <summary>
	/// Text encodings: kD (text to bytes in a charset), by (bytes to Base64), bj (Base64 to bytes), gS (names equal,
	/// ignoring case).
	/// </summary>
	internal static class EncodingHelper {
		public static byte[] kD(string value, string charset) {
			return Encoding.GetEncoding(charset).GetBytes(value);
		}

		public static string by(byte[] data) {
			return Convert.ToBase64String(data);
		}

		public static byte[] bj(string value) {
			return Convert.FromBase64String(value);
		}

		public static bool gS(string a, string b) {
			return FeatureChecker.gS(a, b);
		}
	}

	/// <summary>
	/// AES over a whole input: F or L sets the key (bytes, or text in UTF-8), h(data) the input, e the mode
	/// (0 CBC, 1 ECB), V the padding (0 PKCS7, 1 none); O encrypts, A decrypts, h() gives the output.
	/// </summary>
	internal class CipherEngine {
		private byte[] key;
		private byte[] input;
		private byte[] output;
		private int mode;
		private int padding;

		public void F(byte[] data, int offset, int length) {
			key = new byte[length];
			Array.Copy(data, offset, key, 0, length);
		}

		public void L(string value) {
			key = Encoding.UTF8.GetBytes(value);
		}

		public void e(int value) {
			mode = value;
		}

		public void V(int value) {
			padding = value;
		}

		public void h(byte[] data) {
			input = data;
		}

		public byte[] h() {
			return output;
		}

		public void O() {
			using (Aes aes = Create()) {
				output = aes.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
			}
		}

		public void A() {
			using (Aes aes = Create()) {
				output = aes.CreateDecryptor().TransformFinalBlock(input, 0, input.Length);
			}
		}

		private Aes Create() {
			Aes aes = Aes.Create();
			aes.Key = key;
			aes.IV = new byte[16];
			aes.Mode = mode == 1 ? CipherMode.ECB : CipherMode.CBC;
			aes.Padding = padding == 1 ? PaddingMode.None : PaddingMode.PKCS7;
			return aes;
		}
	}

	/// <summary>
	/// A digest (or, with L(true), an HMAC keyed with the data) of the data (O) by the algorithm (w: SHA1, SHA256,
	/// SHA384, SHA512); V computes, U gives it.
	/// </summary>
	internal class MacEngine {
		private bool hmac;
		private string algorithm;
		private byte[] data;
		private byte[] result;

		public void L(bool value) {
			hmac = value;
		}

		public void w(string name) {
			algorithm = name;
		}

		public void O(byte[] value) {
			data = value;
		}

		public void V() {
			using (HashAlgorithm hash = hmac ? (HashAlgorithm)HMAC.Create("HMAC" + algorithm) : HashAlgorithm.Create(algorithm)) {
				if (hash == null) {
					throw new CryptographicException("The algorithm " + algorithm + " is not known.");
				}
				if (hmac) {
					((HMAC)hash).Key = data;
				}
				result = hash.ComputeHash(data);
			}
		}

		public byte[] U() {
			return result;
		}
	}

	/// <summary>
	/// An error of the cryptographic helpers.
	/// </summary>
	internal class CryptoException : Exception {
		public CryptoException(Exception inner) : base(inner.Message, inner) {
		}
	}

	/// <summary>
	/// The password cipher's state (it keeps none between calls).
	/// </summary>
	internal class StateContainer {
	}
}
