using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using EvdeFen.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SuiteCrmConnector {
	/// <summary>Receives a response's status line and its body, block by block (kind 1: the body).</summary>
	internal interface ICallbackSink {
		void OnStatusLine(int status, string description);

		void OnDataBlock(int kind, long offset, int length, byte[] data);
	}

	/// <summary>Receives each header of a response.</summary>
	internal interface IHeaderSink {
		void OnContentHeader(string name, string value);
	}

	/// <summary>Receives the characters a TextChunkWriter decodes.</summary>
	internal interface ITextWriter {
		void OnCharData(char[] chars, int offset, int length);
	}

	/// <summary>Decodes bytes, block by block (H), into characters for a writer (a character may span two blocks).</summary>
	internal sealed class TextChunkWriter {
		private readonly Decoder decoder;
		private readonly ITextWriter writer;

		public TextChunkWriter(string encoding, ITextWriter writer) {
			this.decoder = Encoding.GetEncoding(encoding == "UTF8" ? "utf-8" : encoding).GetDecoder();
			this.writer = writer;
		}

		public void H(byte[] data, int offset, int count) {
			char[] chars = new char[decoder.GetCharCount(data, offset, count)];
			int length = decoder.GetChars(data, offset, count, chars, 0);
			writer.OnCharData(chars, 0, length);
		}
	}

	/// <summary>Bytes collected (k adds, C is the count, U the UTF-8 text).</summary>
	internal sealed class ByteBuffer {
		private readonly MemoryStream bytes = new MemoryStream();

		public void k(byte[] data) {
			bytes.Write(data, 0, data.Length);
		}

		public int C() {
			return (int)bytes.Length;
		}

		public string U() {
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}

	/// <summary>
	/// What a request sends: its address (RN), the type of its body (Au), the type it accepts (b), its headers (Y), and
	/// the form fields kept for the session (fm; RS sets their text, AJ marks them sent).
	/// </summary>
	internal sealed class HttpResponseWriter {
		internal readonly IDataConnection Connection;
		internal string Url;
		internal string ContentType;
		internal string Accept;
		internal readonly List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
		private readonly StringList<string> sessionFields = new StringList<string>();
		private string sessionText;
		private bool sessionSent;

		public HttpResponseWriter(IDataConnection connection) {
			Connection = connection;
		}

		public void RN(string url) {
			Url = url;
		}

		public void Au(string contentType) {
			ContentType = contentType;
		}

		public void b(string accept) {
			Accept = accept;
		}

		public void Y(string name, string value) {
			Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public StringList<string> fm() {
			return sessionFields;
		}

		public void RS(string text) {
			sessionText = text;
		}

		public void AJ(bool sent) {
			sessionSent = sent;
		}
	}

	/// <summary>
	/// One HTTP exchange: U sets the sink of the answer, H the body, c sends it with a method and hands the status,
	/// the headers and the body to the sink (an answer of 400 or more is then an error with its status), s is the
	/// answer's content type, N its text; A ends the exchange.
	/// </summary>
	internal sealed class HttpRequestSession {
		private readonly HttpResponseWriter settings;
		private ICallbackSink sink;
		private string body;
		private string responseType;
		private readonly ByteBuffer response = new ByteBuffer();

		public HttpRequestSession(HttpResponseWriter settings) {
			this.settings = settings;
		}

		public void U(ICallbackSink sink) {
			this.sink = sink;
		}

		public void H(string body) {
			this.body = body;
		}

		public string s() {
			return responseType ?? "";
		}

		public string N() {
			return response.U();
		}

		public void c(string method) {
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(settings.Url);
			request.Method = method.ToUpperInvariant();
			if(settings.Accept != null) {
				request.Accept = settings.Accept;
			}
			foreach(KeyValuePair<string, string> header in settings.Headers) {
				request.Headers[header.Key] = header.Value;
			}
			if(body != null) {
				byte[] data = Encoding.UTF8.GetBytes(body);
				request.ContentType = settings.ContentType;
				request.ContentLength = data.Length;
				using(Stream stream = request.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			HttpWebResponse answer;
			try {
				answer = (HttpWebResponse)request.GetResponse();
			} catch(WebException error) {
				answer = error.Response as HttpWebResponse;
				if(answer == null) {
					throw new ConnectorException("", error.Message, error);
				}
			}
			using(answer) {
				int status = (int)answer.StatusCode;
				responseType = answer.ContentType;
				if(sink != null) {
					sink.OnStatusLine(status, answer.StatusDescription);
				}
				IHeaderSink headers = sink as IHeaderSink;
				if(headers != null) {
					foreach(string name in answer.Headers.AllKeys) {
						headers.OnContentHeader(name, answer.Headers[name]);
					}
				}
				using(Stream stream = answer.GetResponseStream()) {
					byte[] buffer = new byte[8192];
					long offset = 0;
					int read;
					while((read = stream.Read(buffer, 0, buffer.Length)) > 0) {
						byte[] block = new byte[read];
						Array.Copy(buffer, block, read);
						response.k(block);
						if(sink != null) {
							sink.OnDataBlock(1, offset, read, block);
						}
						offset += read;
					}
				}
				if(status >= 400) {
					throw new ConnectorException(status.ToString(CultureInfo.InvariantCulture), "[" + status + "] " + answer.StatusDescription);
				}
			}
		}

		public void A() {
			sink = null;
		}
	}

	/// <summary>
	/// Turns a JSON answer into records for a request. The answer is the element "json"; the repeat path (r) names the
	/// elements that are records ("*" each child, "%" each child whose name is kept as "pushRepeatElementName" says; an
	/// array is its items). A record holds each value under it, named by its path joined with "_" (an array's items
	/// share their name), and each value the element map names: a path from the record ("*" any child), or from the
	/// answer ("json/..."), to a name. J takes the answer's text, L gives the records to the request.
	/// </summary>
	internal sealed class RequestBuilder {
		private readonly ImportRequest request;
		private readonly StringBuilder text = new StringBuilder();
		private ClaimCollection elementMap = new ClaimCollection();
		private string repeatPath = "/json/";

		public RequestBuilder(ImportRequest request) {
			this.request = request;
		}

		/// <summary>The sub-records' path (the records of this provider have none).</summary>
		public void S(string subRepeatPath) {
		}

		/// <summary>Options of the text reader that the provider turns off (NN, F) or on (b); they change no JSON answer.</summary>
		public void NN(bool value) {
		}

		public void F(bool value) {
		}

		public void b(bool value) {
		}

		public void r(ClaimCollection elementMap, string repeatPath, bool flatten) {
			this.elementMap = elementMap ?? new ClaimCollection();
			this.repeatPath = repeatPath ?? "/json/";
		}

		/// <summary>The answer's content type (any answer is read as JSON).</summary>
		public void I(string contentType) {
		}

		public void J(char[] chars, int offset, int length) {
			text.Append(chars, offset, length);
		}

		public void L() {
			foreach(ListRecord record in Records(text.ToString(), repeatPath, elementMap, request.Kj("pushRepeatElementName") as ClaimCollection)) {
				request.Emit(record);
			}
		}

		internal static JToken Parse(string json) {
			using(JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal }) {
				return JToken.Load(reader);
			}
		}

		internal static List<ListRecord> Records(string json, string repeatPath, ClaimCollection elementMap, ClaimCollection elementNames) {
			return Records(json, repeatPath, elementMap, elementNames, null);
		}

		/// <summary>The records of an answer; with a base path, the records are found under each element it names, whose own values join them.</summary>
		internal static List<ListRecord> Records(string json, string repeatPath, ClaimCollection elementMap, ClaimCollection elementNames, string basePath) {
			List<ListRecord> records = new List<ListRecord>();
			if(json.Trim().Length == 0) {
				return records;
			}
			JToken root;
			try {
				root = Parse(json);
			} catch(JsonException error) {
				throw new ConnectorException("", "The answer is not JSON (" + error.Message + "): " + (json.Length > 200 ? json.Substring(0, 200) : json));
			}
			string nameAttribute = null;
			if(elementNames != null) {
				foreach(object path in elementNames.Keys) {
					if(Normal(Convert.ToString(path)) == Normal(repeatPath)) {
						nameAttribute = Convert.ToString(elementNames[path]);
					}
				}
			}
			List<KeyValuePair<JToken, KeyValuePair<string, JToken>>> nodes = new List<KeyValuePair<JToken, KeyValuePair<string, JToken>>>();
			if(basePath == null) {
				nodes.AddRange(Select(root, Segments(repeatPath), true).Select(n => new KeyValuePair<JToken, KeyValuePair<string, JToken>>(null, n)));
			} else {
				foreach(KeyValuePair<string, JToken> owner in Select(root, Segments(basePath), true)) {
					nodes.AddRange(Select(owner.Value, Segments(repeatPath).Skip(Segments(basePath).Length).ToArray(), true).Select(n => new KeyValuePair<JToken, KeyValuePair<string, JToken>>(owner.Value, n)));
				}
			}
			foreach(KeyValuePair<JToken, KeyValuePair<string, JToken>> each in nodes) {
				KeyValuePair<string, JToken> node = each.Value;
				ListRecord record = new ListRecord();
				Flatten(node.Value, null, record);
				if(each.Key is JObject) {
					foreach(JProperty property in ((JObject)each.Key).Properties().Where(p => p.Value is JValue && record.Count(p.Name) == 0)) {
						record.dK(property.Name, Text(property.Value));
					}
				}
				if(nameAttribute != null) {
					record.dK(nameAttribute, node.Key);
				}
				foreach(object key in elementMap.Keys) {
					string path = Convert.ToString(key).TrimStart('/');
					string name = Convert.ToString(elementMap[key]);
					bool absolute = path == "json" || path.StartsWith("json/", StringComparison.Ordinal);
					List<KeyValuePair<string, JToken>> found = Select(absolute ? root : node.Value, Segments(absolute ? path : "json/" + path), false);
					for(int i = 0; i < found.Count; i++) {
						if(i == 0) {
							record.dK(name, Text(found[i].Value));
						} else {
							record.Add(name, Text(found[i].Value));
						}
					}
				}
				records.Add(record);
			}
			return records;
		}

		private static string Normal(string path) {
			return path.Replace('%', '*').Trim('/');
		}

		private static string[] Segments(string path) {
			return path.Replace('%', '*').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();
		}

		/// <summary>The elements a path names under the answer (with their names); an array named last is its items when items is set.</summary>
		internal static List<KeyValuePair<string, JToken>> Select(JToken root, string[] segments, bool items) {
			List<KeyValuePair<string, JToken>> nodes = new List<KeyValuePair<string, JToken>> { new KeyValuePair<string, JToken>("json", root) };
			foreach(string segment in segments) {
				List<KeyValuePair<string, JToken>> next = new List<KeyValuePair<string, JToken>>();
				foreach(KeyValuePair<string, JToken> node in nodes) {
					foreach(KeyValuePair<string, JToken> each in Expand(node)) {
						if(segment == "*") {
							next.AddRange(Children(each));
						} else if(each.Value is JObject && ((JObject)each.Value)[segment] != null) {
							next.Add(new KeyValuePair<string, JToken>(segment, ((JObject)each.Value)[segment]));
						}
					}
				}
				nodes = next;
			}
			return items ? nodes.SelectMany(Expand).Where(n => n.Value.Type != JTokenType.Null).ToList() : nodes;
		}

		private static IEnumerable<KeyValuePair<string, JToken>> Expand(KeyValuePair<string, JToken> node) {
			return node.Value is JArray ? node.Value.Select(item => new KeyValuePair<string, JToken>(node.Key, item)) : new[] { node };
		}

		private static IEnumerable<KeyValuePair<string, JToken>> Children(KeyValuePair<string, JToken> node) {
			if(node.Value is JObject) {
				return ((JObject)node.Value).Properties().Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value));
			}
			return Expand(node);
		}

		private static void Flatten(JToken token, string name, ListRecord record) {
			if(token is JObject) {
				foreach(JProperty property in ((JObject)token).Properties()) {
					Flatten(property.Value, name == null ? property.Name : name + "_" + property.Name, record);
				}
			} else if(token is JArray) {
				foreach(JToken item in token) {
					Flatten(item, name, record);
				}
			} else {
				record.Add(name ?? "value", Text(token));
			}
		}

		/// <summary>The text of a value (an object or array: its JSON).</summary>
		internal static string Text(JToken token) {
			if(token == null || token.Type == JTokenType.Null) {
				return null;
			}
			JValue value = token as JValue;
			if(value == null) {
				return token.ToString(Formatting.None);
			}
			if(value.Type == JTokenType.Boolean) {
				return (bool)value ? "true" : "false";
			}
			return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Reads values of a JSON text by path ("/json/name"): u takes the text (a text that is not JSON has no values), J
	/// says whether a path is there, m moves to it; then T is its type (5: none) and D its text.
	/// </summary>
	internal sealed class ResponseParser {
		private JToken root;
		private JToken current;

		public void u(string json) {
			try {
				root = RequestBuilder.Parse(json);
			} catch(JsonException) {
				root = null;
			}
		}

		private JToken Find(string path) {
			if(root == null) {
				return null;
			}
			List<KeyValuePair<string, JToken>> found = RequestBuilder.Select(root, path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray(), false);
			return found.Count == 0 ? null : found[0].Value;
		}

		public bool J(string path) {
			return Find(path) != null;
		}

		public void m(string path) {
			current = Find(path);
		}

		public int T() {
			return current == null || current.Type == JTokenType.Null ? 5 : 1;
		}

		public string D() {
			return RequestBuilder.Text(current);
		}
	}
}
