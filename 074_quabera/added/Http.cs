using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace quabera {
	/// <summary>
	/// A request to the service: its URL (rO), the JSON paths of the error message and code (IE), content type (Ih),
	/// authentication scheme (u), Authorization header (n) and the response's charset (p).
	/// </summary>
	internal sealed class ServiceRequest {
		public string Url;
		public string ContentType;
		public string AuthScheme;
		public string Authorization;
		public xZY<string, string[]> ErrorPaths = new xZY<string, string[]>();

		public void rO(string a) { Url = a; }
		public void IE(xZY<string, string[]> a) { ErrorPaths = a; }
		public void Ih(string a) { ContentType = a; }
		public void u(string a) { AuthScheme = a; }
		public void n(string a) { Authorization = a; }
		public string p() { return "UTF-8"; }
	}

	/// <summary>Takes the response's headers (i) and body bytes (l, kind 1).</summary>
	internal interface IResponseDataReceiver {
		void i(string name, string value);
		void l(int kind, long offset, int length, byte[] data);
	}

	/// <summary>Takes the response's status (h).</summary>
	internal interface IResponseStatusReceiver {
		void h(int status, string description);
	}

	/// <summary>Takes decoded text.</summary>
	internal interface ITextReceiver {
		void d(char[] chars, int offset, int count);
	}

	/// <summary>Takes the response text.</summary>
	internal interface IResponseTextReceiver {
		void K(char[] chars, int offset, int count);
	}

	/// <summary>Hears a response's end: xp with its status, first bytes and error; ia with its content type.</summary>
	internal interface IResponseEndListener {
		void xp(int status, byte[] data, Tw error);
		void ia(string contentType);
	}

	/// <summary>
	/// Sends a request over HttpWebRequest: v sets the body, k the listener, W sends with a method and passes the
	/// status, headers and body to the listener; an answer of 400 or more ends in a Tw with the message and code read
	/// at the request's error paths. K is the status.
	/// </summary>
	internal sealed class WebRequestSender {
		private readonly ServiceRequest request;
		private object listener;
		private string body;
		private int status;

		public WebRequestSender(ServiceRequest a) { request = a; }
		public void k(object a) { listener = a; }
		public void v(string a) { body = a; }
		public int K() { return status; }
		public void o() { }

		public void W(string method) {
			HttpWebRequest http = (HttpWebRequest)WebRequest.Create(request.Url);
			http.Method = method;
			if(!CT.jF(request.Authorization)) {
				http.Headers[HttpRequestHeader.Authorization] = request.Authorization;
			}
			http.Accept = "application/json";
			if(body != null) {
				byte[] data = Encoding.UTF8.GetBytes(body);
				http.ContentType = CT.OH(request.ContentType, "application/json");
				http.ContentLength = data.Length;
				using(Stream s = http.GetRequestStream()) {
					s.Write(data, 0, data.Length);
				}
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)http.GetResponse();
			} catch(WebException e) {
				if(e.Response == null) {
					throw;
				}
				response = (HttpWebResponse)e.Response;
			}
			using(response) {
				status = (int)response.StatusCode;
				if(listener is IResponseStatusReceiver) {
					((IResponseStatusReceiver)listener).h(status, response.StatusDescription);
				}
				byte[] data;
				using(Stream s = response.GetResponseStream()) {
					MemoryStream m = new MemoryStream();
					s.CopyTo(m);
					data = m.ToArray();
				}
				IResponseDataReceiver headers = listener as IResponseDataReceiver;
				if(headers != null) {
					foreach(string name in response.Headers.AllKeys) {
						headers.i(name, response.Headers[name]);
					}
					headers.l(1, 0, data.Length, data);
				}
				if(status >= 400) {
					throw Error(Encoding.UTF8.GetString(data));
				}
			}
		}

		private Tw Error(string text) {
			string message = null;
			string code = "" + status;
			try {
				JToken root = JToken.Parse(text);
				message = Read(root, "errormessagepath");
				code = CT.OH(Read(root, "errorcodepath"), code);
			} catch(Exception) {
			}
			return new Tw(code, CT.OH(message, "The service answered " + status + ": " + text));
		}

		private string Read(JToken root, string pathName) {
			string[] paths = request.ErrorPaths.T(pathName);
			if(paths == null) {
				return null;
			}
			foreach(string path in paths) {
				List<JToken> found = JsonResponseParser.Select(root, path);
				if(found.Count > 0 && found[0] is JValue) {
					return found[0].ToString();
				}
			}
			return null;
		}
	}

	/// <summary>Decodes bytes in a charset and passes the text on (D).</summary>
	internal sealed class CharsetDecoder {
		private readonly Decoder decoder;
		private readonly ITextReceiver target;

		public CharsetDecoder(string charset, ITextReceiver a) {
			decoder = Encoding.GetEncoding(charset).GetDecoder();
			target = a;
		}

		public void D(byte[] data, int offset, int count) {
			char[] chars = new char[decoder.GetCharCount(data, offset, count)];
			int n = decoder.GetChars(data, offset, count, chars, 0);
			target.d(chars, 0, n);
		}
	}

	/// <summary>A byte buffer: I the length, v appends, D the bytes.</summary>
	internal sealed class ByteBuffer {
		private readonly MemoryStream data = new MemoryStream();
		public int I() { return (int)data.Length; }
		public void v(byte[] a) { data.Write(a, 0, a.Length); }
		public byte[] D() { return data.ToArray(); }
	}

	/// <summary>Sends a request on its own, the method given where a parser takes a response path (m).</summary>
	internal sealed class xe {
		public void m(WebRequestSender request, string method) {
			request.W(method);
		}
	}

	/// <summary>
	/// Sends a request through WinHttpResponseEventListener and hands the response text to its parser: e sends a
	/// GET, y a POST (of the body o sets, or a PATCH for an update), j() a DELETE; j(listener) sets what hears the end.
	/// </summary>
	internal sealed class RequestSender : IResponseTextReceiver {
		private readonly ServiceRequest request;
		private readonly JsonResponseParser parser;
		private readonly StringBuilder text = new StringBuilder();
		private IResponseEndListener listener;
		private string body;

		public RequestSender(ServiceRequest a, JsonResponseParser b) {
			request = a;
			parser = b;
		}

		public void j(IResponseEndListener a) { listener = a; }
		public void o(string a) { body = a; }
		public void e() { Send("GET"); }
		public void y() { Send("POST"); }
		public void j() { Send("DELETE"); }
		public void S(string method) { Send(method); }

		public void K(char[] chars, int offset, int count) {
			text.Append(chars, offset, count);
		}

		private void Send(string method) {
			text.Length = 0;
			WinHttpResponseEventListener l = new WinHttpResponseEventListener(request, this);
			if(body != null) {
				l.request.v(body);
			}
			l.SetResponseEvent(listener);
			l.Execute(method);
			if(parser != null && text.Length > 0) {
				parser.Parse(text.ToString());
			}
		}
	}

	/// <summary>
	/// Reads a JSON response into rows: each element that one of the paths (w; "/json/a/b", "*" for every member, an
	/// array gives its elements) reaches is a row, its members flattened with dots ("metadata.source.id", an array's
	/// items by index; an object or array also as its JSON text), plus the values the column map (lN) reads at root
	/// paths under their names. y is the most rows; each row goes to the taker (j).
	/// </summary>
	internal sealed class JsonResponseParser {
		private readonly OperationContext resultSet;
		private IRowReceiver taker;
		private int maxRows;
		private xdd<string> paths = new xdd<string>();
		private ColumnValueMap columnMap;

		public JsonResponseParser(OperationContext a) { resultSet = a; }
		public void j(IRowReceiver a) { taker = a; }
		public void y(int a) { maxRows = a; }
		public void w(xdd<string> a) { paths = a; }
		public void lN(ColumnValueMap a) { columnMap = a; }

		public void Parse(string text) {
			// Dates stay as the service wrote them.
			JToken root = JToken.ReadFrom(new Newtonsoft.Json.JsonTextReader(new StringReader(text)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None });
			QFu extra = new QFu();
			if(columnMap != null) {
				KeyIterator keys = columnMap.H();
				while(keys.gE()) {
					string path = (string)keys.ga();
					List<JToken> found = Select(root, "/" + path.TrimStart('/'));
					extra.Vh((string)columnMap.T(path), found.Count > 0 ? Text(found[0]) : null);
				}
			}
			int count = 0;
			foreach(string path in paths) {
				foreach(JToken item in Select(root, path)) {
					if(maxRows >= 0 && count >= maxRows) {
						return;
					}
					QFu row = new QFu();
					Flatten(item, "", row);
					foreach(string name in extra.MO()) {
						row.Vh(name, extra.Mp(name));
					}
					count++;
					taker.Z(new OperationContext(row));
				}
			}
		}

		/// <summary>The tokens a path reaches ("/json" is the root).</summary>
		internal static List<JToken> Select(JToken root, string path) {
			List<JToken> current = new List<JToken> { root };
			string[] steps = path.Trim('/').Split('/');
			for(int i = 1; i < steps.Length; i++) {
				List<JToken> next = new List<JToken>();
				foreach(JToken t in current) {
					foreach(JToken m in Members(t, steps[i])) {
						if(m is JArray) {
							next.AddRange(m.Children());
						} else {
							next.Add(m);
						}
					}
				}
				current = next;
			}
			return current;
		}

		private static IEnumerable<JToken> Members(JToken t, string name) {
			JObject o = t as JObject;
			if(o == null) {
				yield break;
			}
			foreach(JProperty p in o.Properties()) {
				if(name == "*" || p.Name == name) {
					yield return p.Value;
				}
			}
		}

		private static void Flatten(JToken t, string prefix, QFu row) {
			if(t is JObject) {
				foreach(JProperty p in ((JObject)t).Properties()) {
					Add(p.Value, prefix + p.Name, row);
				}
			} else if(t is JArray) {
				int i = 0;
				foreach(JToken item in t.Children()) {
					Add(item, prefix + i, row);
					i++;
				}
			}
		}

		private static void Add(JToken value, string name, QFu row) {
			row.Vh(name, Text(value));
			Flatten(value, name + ".", row);
		}

		private static string Text(JToken t) {
			if(t is JValue) {
				object v = ((JValue)t).Value;
				return v == null ? null : (v is bool ? v.ToString().ToLowerInvariant() : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
			}
			return t.ToString(Newtonsoft.Json.Formatting.None);
		}
	}

	/// <summary>How a value is written into a JSON body: as text (Y), or as JSON text (m), a number (N) or a bool (B).</summary>
	internal sealed class BodyValueKind {
		public static readonly BodyValueKind Text = new BodyValueKind();
		public static readonly BodyValueKind Raw = new BodyValueKind();
		public static readonly BodyValueKind Number = new BodyValueKind();
		public static readonly BodyValueKind Boolean = new BodyValueKind();
	}

	/// <summary>The value kinds under the part's names.</summary>
	internal static class Qu<T> {
		public static readonly BodyValueKind Y = BodyValueKind.Text;
		public static readonly BodyValueKind m = BodyValueKind.Raw;
	}

	/// <summary>
	/// A JSON body built by paths ("/json/a/b[0]/c"; S sets a value there, making the objects and arrays on the way);
	/// h empties it.
	/// </summary>
	internal sealed class JsonBodyBuilder {
		private JObject root = new JObject();

		public void h() { root = new JObject(); }
		public override string ToString() { return root.ToString(Newtonsoft.Json.Formatting.None); }

		public void S(string path, string value, BodyValueKind kind) {
			string[] steps = path.Trim('/').Split('/');
			JToken node = root;
			for(int i = 1; i < steps.Length; i++) {
				bool last = i == steps.Length - 1;
				string name = steps[i];
				int index = -1;
				int bracket = name.IndexOf('[');
				if(bracket >= 0) {
					index = int.Parse(name.Substring(bracket + 1, name.IndexOf(']') - bracket - 1));
					name = name.Substring(0, bracket);
				}
				JObject o = (JObject)node;
				if(index < 0) {
					if(last) {
						o[name] = Value(value, kind);
						return;
					}
					if(!(o[name] is JObject)) {
						o[name] = new JObject();
					}
					node = o[name];
				} else {
					if(!(o[name] is JArray)) {
						o[name] = new JArray();
					}
					JArray a = (JArray)o[name];
					if(last && kind == BodyValueKind.Raw && value != null) {
						foreach(JToken item in JArray.Parse("[" + value + "]")) {
							a.Add(item);
						}
						return;
					}
					while(a.Count <= index) {
						a.Add(last ? (JToken)JValue.CreateNull() : new JObject());
					}
					if(last) {
						a[index] = Value(value, kind);
						return;
					}
					if(!(a[index] is JObject)) {
						a[index] = new JObject();
					}
					node = a[index];
				}
			}
		}

		private static JToken Value(string value, BodyValueKind kind) {
			if(value == null) {
				return JValue.CreateNull();
			}
			if(kind == BodyValueKind.Raw) {
				return JToken.Parse(value);
			}
			if(kind == BodyValueKind.Number && value.Length > 0) {
				return JToken.Parse(value);
			}
			if(kind == BodyValueKind.Boolean && value.Length > 0) {
				return new JValue(CT.Oa(value, false));
			}
			return new JValue(value);
		}
	}
}
