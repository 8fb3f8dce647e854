using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using EvdeFen.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dlo220J {
	/// <summary>
	/// The settings of one request to the service: its URL (SF), content type (cz), accepted types (ch), the
	/// authentication scheme (cg: "NONE" adds none of its own) and Authorization header (cp), the paths where an error
	/// response gives its message and code (WO) and the timeout (milliseconds).
	/// </summary>
	internal sealed class RequestSettings {
		internal string Url;
		internal string ContentType;
		internal string Accept;
		internal string AuthScheme;
		internal string Authorization;
		internal PJY<string, string[]> ErrorPaths = new PJY<string, string[]>();
		internal int Timeout;

		public RequestSettings(int timeout) {
			Timeout = timeout;
		}

		public void SF(string url) {
			Url = url;
		}

		public void cz(string contentType) {
			ContentType = contentType;
		}

		public void ch(string accept) {
			Accept = accept;
		}

		public void cg(string scheme) {
			AuthScheme = scheme;
		}

		public void cp(string authorization) {
			Authorization = authorization;
		}

		public void WO(PJY<string, string[]> errorPaths) {
			ErrorPaths = errorPaths;
		}
	}

	/// <summary>
	/// Sends a request (through System.Net's WebRequest) and hands the response to its reader: J sends a GET, C the
	/// body (f) with the method of the statement the reader's context runs (DELETE for a DELETE, POST otherwise and to a
	/// trash path). A status of 400 or more is an error, read by the error handler (I) when there is one.
	/// </summary>
	internal sealed class HttpRequestSender {
		private readonly RequestSettings request;
		private readonly JsonResponseReader reader;
		private string body;
		private TYv errors;

		public HttpRequestSender(RequestSettings request, JsonResponseReader reader) {
			this.request = request;
			this.reader = reader;
		}

		public void f(string requestBody) {
			body = requestBody;
		}

		public void I(TYv handler) {
			errors = handler;
		}

		public void J() {
			Send("GET", null);
		}

		public void C() {
			SqlParser statement = reader.Context().Bi("statement") as SqlParser;
			Send(statement != null && statement.GetStatementType() == StatementType.DELETE && !request.Url.EndsWith("/trash", StringComparison.Ordinal) ? "DELETE" : "POST", body);
		}

		private void Send(string method, string content) {
			WebRequest web = WebRequest.Create(request.Url);
			web.Method = method;
			if(request.Authorization != null) {
				web.Headers["Authorization"] = request.Authorization;
			}
			if(request.Accept != null && web is HttpWebRequest) {
				((HttpWebRequest)web).Accept = request.Accept;
			}
			if(request.Timeout > 0) {
				web.Timeout = request.Timeout;
			}
			if(content != null) {
				byte[] data = Encoding.UTF8.GetBytes(content);
				web.ContentType = request.ContentType;
				web.ContentLength = data.Length;
				using(Stream stream = web.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			WebResponse response;
			try {
				response = web.GetResponse();
			} catch(WebException ex) {
				if(ex.Response == null) {
					throw new ProviderException("500", ex.Message, ex);
				}
				response = ex.Response;
			}
			string text;
			int status;
			using(response) {
				HttpWebResponse http = response as HttpWebResponse;
				status = http == null ? 200 : (int)http.StatusCode;
				using(StreamReader stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
					text = stream.ReadToEnd();
				}
			}
			if(status >= 400) {
				throw (errors ?? new TYv()).K(status, text, request.ErrorPaths);
			}
			reader.Read(text);
		}
	}

	/// <summary>
	/// Reads an error response: the message and code at the request's error paths ("errormessagepath",
	/// "errorcodepath"), else the HTTP status.
	/// </summary>
	internal sealed class TYv {
		public ProviderException K(int status, string text, PJY<string, string[]> errorPaths) {
			string message = null;
			string code = null;
			JToken document = JsonResponseReader.Parse(text, false);
			if(document != null) {
				message = First(document, errorPaths.e("errormessagepath"));
				code = First(document, errorPaths.e("errorcodepath"));
			}
			return new ProviderException(TextHelpers.Lc(code, status.ToString(CultureInfo.InvariantCulture)),
				TextHelpers.Lc(message, "The service answered with HTTP status " + status + "."));
		}

		private static string First(JToken document, string[] paths) {
			if(paths != null) {
				foreach(string path in paths) {
					string value = JsonResponseReader.Text(JsonResponseReader.Select(document, path));
					if(!TextHelpers.jB(value)) {
						return value;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Reads a JSON response into rows of its context: each element at the repeated path (o; "/json" is the document)
	/// becomes the context's output row, its values named by their dotted paths ("payload.headers.0.name"); the
	/// row goes to the reader's handler (I) when it has one, else it is written (BX). An empty response reads as an
	/// empty object.
	/// </summary>
	internal class JsonResponseReader {
		/// <summary>The JSON format (the only one the reader takes).</summary>
		public static readonly int ahu = 1;

		protected readonly OperationContext context;
		protected IResponseRowHandler handler;
		protected string repeat = "/json";
		protected int format = ahu;
		protected string nextPagePath;
		protected bool joinArrays;
		protected NameValueMap added = new NameValueMap();

		public JsonResponseReader(OperationContext context) {
			this.context = context;
		}

		public OperationContext Context() {
			return context;
		}

		public void I(IResponseRowHandler rowHandler) {
			handler = rowHandler;
		}

		public void o(string repeatPath) {
			repeat = repeatPath;
		}

		internal void Read(string text) {
			JToken document = Parse(text, true);
			if(nextPagePath != null) {
				context.NextPage = Text(Select(document, nextPagePath));
			}
			JToken elements = Select(document, repeat);
			if(elements == null || elements.Type == JTokenType.Null) {
				return;
			}
			foreach(JToken element in elements is JArray ? (JArray)elements : new JArray(elements)) {
				NamedValueItem row = context.Ba();
				row.hU(null);
				Flatten(element, "", row);
				foreach(string path in added.Names()) {
					string name = (string)added.N(path);
					// A path may start with the repeated element's own name ("history.messagesAdded" under /json/history).
					string own = repeat.Substring(repeat.LastIndexOf('/') + 1) + ".";
					JToken value = path.StartsWith("/", StringComparison.Ordinal) ? Select(document, path) : Relative(element, path.StartsWith(own, StringComparison.OrdinalIgnoreCase) ? path.Substring(own.Length) : path);
					if(value != null && value.Type != JTokenType.Null) {
						row.Uc(name, value is JValue ? Text(value) : value.ToString(Formatting.None));
					}
				}
				if(handler != null) {
					handler.cL(context);
				} else {
					context.BX();
				}
			}
		}

		private void Flatten(JToken token, string name, NamedValueItem row) {
			if(token is JObject) {
				foreach(JProperty property in ((JObject)token).Properties()) {
					Flatten(property.Value, name.Length == 0 ? property.Name : name + "." + property.Name, row);
				}
			} else if(token is JArray) {
				JArray array = (JArray)token;
				bool plain = true;
				foreach(JToken item in array) {
					plain &= item is JValue;
				}
				if(plain) {
					if(joinArrays) {
						string[] texts = new string[array.Count];
						for(int index = 0; index < texts.Length; index++) {
							texts[index] = Text(array[index]);
						}
						row.Uc(name, string.Join(",", texts));
					} else {
						foreach(JToken item in array) {
							row.Add(name, Text(item));
						}
					}
				} else {
					for(int index = 0; index < array.Count; index++) {
						Flatten(array[index], name + "." + index, row);
					}
				}
			} else if(token.Type != JTokenType.Null) {
				row.Add(name.Length == 0 ? "value" : name, Text(token));
			}
		}

		/// <summary>The document of a response (an empty one for no text); null for text that is no JSON, when allowed.</summary>
		internal static JToken Parse(string text, bool required) {
			if(string.IsNullOrWhiteSpace(text)) {
				return new JObject();
			}
			try {
				using(JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None }) {
					return JToken.ReadFrom(reader);
				}
			} catch(JsonException ex) {
				if(required) {
					throw new ProviderException("500", "The service's answer is no JSON: " + ex.Message, ex);
				}
				return null;
			}
		}

		/// <summary>The token at a path such as "/json/messages" ("/json" is the document; names ignore case).</summary>
		internal static JToken Select(JToken document, string path) {
			JToken token = document;
			string[] steps = path.Trim('/').Split('/');
			for(int index = 1; index < steps.Length && token != null; index++) {
				token = Child(token, steps[index]);
			}
			return token;
		}

		private static JToken Relative(JToken element, string path) {
			JToken token = element;
			foreach(string step in path.Split('.')) {
				if(token == null) {
					break;
				}
				token = Child(token, step);
			}
			return token;
		}

		private static JToken Child(JToken token, string name) {
			int index;
			if(token is JArray && int.TryParse(name, out index)) {
				return index < ((JArray)token).Count ? ((JArray)token)[index] : null;
			}
			return token is JObject ? ((JObject)token).GetValue(name, StringComparison.OrdinalIgnoreCase) : null;
		}

		/// <summary>A value's text (true/false for booleans, invariant numbers); null for no value.</summary>
		internal static string Text(JToken token) {
			if(token == null || token.Type == JTokenType.Null) {
				return null;
			}
			if(token.Type == JTokenType.Boolean) {
				return (bool)token ? "true" : "false";
			}
			return token is JValue ? Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture) : token.ToString(Formatting.None);
		}
	}

	/// <summary>
	/// A response reader with more settings: the format (e), the path of the next page's token (P, kept in the
	/// context's NextPage), arrays of plain values joined with commas (r), and values copied into each row (ch: a
	/// path from "/json" is the document's, any other is the element's, its JSON text when it is no plain value).
	/// </summary>
	internal sealed class TA : JsonResponseReader {
		public TA(OperationContext context) : base(context) {
		}

		public void e(int readFormat) {
			format = readFormat;
		}

		public void P(string path) {
			nextPagePath = path;
		}

		public void r(bool join) {
			joinArrays = join;
		}

		public void ch(NameValueMap values) {
			added = values;
		}
	}

	/// <summary>The kind of a value the JSON writer (JsonDocumentWriter) writes (see TN).</summary>
	internal sealed class TX {
		public readonly Type ValueType;

		public TX(Type valueType) {
			ValueType = valueType;
		}
	}

	/// <summary>The kinds of values of the JSON writer (v: text, b: boolean, n: number, a: array of the comma separated values).</summary>
	internal static class TN<T> {
		public static readonly TX v = new TX(typeof(string));
		public static readonly TX b = new TX(typeof(bool));
		public static readonly TX n = new TX(typeof(long));
		public static readonly TX a = new TX(typeof(string[]));

		/// <summary>The kind of a column's value: its boolean or integer type, a list of ids (a field ending in Ids, as action.addLabelIds) as an array, else text.</summary>
		public static TX k(ColumnInfo column) {
			int type = column.GetDataType();
			return type == 3 ? b : type == 11 || type == 12 ? n : TextHelpers.Lc(column.GetExtraInfo("other:internalname"), column.GetColumnName()).EndsWith("Ids", StringComparison.Ordinal) ? a : v;
		}
	}

	/// <summary>Writes a JSON document: u sets the value at a path such as "/json/raw".</summary>
	internal sealed class JsonDocumentWriter {
		private readonly JObject document = new JObject();

		public void u(string path, string value, TX kind) {
			string[] steps = path.Trim('/').Split('/');
			JObject target = document;
			for(int index = 1; index < steps.Length - 1; index++) {
				JObject child = target[steps[index]] as JObject;
				if(child == null) {
					child = new JObject();
					target[steps[index]] = child;
				}
				target = child;
			}
			target[steps[steps.Length - 1]] = value == null || kind.ValueType == typeof(string) ? new JValue(value) : kind.ValueType == typeof(string[]) ? (JToken)new JArray(Array.ConvertAll(value.Split(','), id => id.Trim())) : new JValue(RowFilter.Typed(value, (int)(kind.ValueType == typeof(bool) ? System.Data.DbType.Boolean : System.Data.DbType.Int64)));
		}

		public override string ToString() {
			return document.ToString(Formatting.None);
		}
	}
}
