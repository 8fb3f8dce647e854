using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ew220P
{
	/// <summary>A handler whose response is read by the reader LD makes.</summary>
	internal interface IResponseReaderSource
	{
		ResponseReader LD();
	}

	/// <summary>Marks a handler that sends the request its settings describe (url, requesttype, postdata).</summary>
	internal interface d
	{
	}

	/// <summary>Marks a handler whose rows may be read page by page (OperationContext.hj).</summary>
	internal interface IPagedHandler
	{
	}

	/// <summary>
	/// The request builder: sends the HTTP request its settings N describe (url, requesttype, postdata, the user and
	/// password under the basic scheme, Timeout, ProxyServer/ProxyPort/ProxyUser/ProxyPassword) and hands the rows
	/// that its reader (LD) reads from the response to the context. With tokenxpath set, the last row carries the
	/// response's token as rows@next. A failed request is an error with the text at errorxpath.
	/// </summary>
	internal abstract class RequestBuilderBase : IOperation, IResponseReaderSource, d, IPagedHandler
	{
		public NamedValues N;

		public abstract ResponseReader LD();

		public void FB(OperationContext context) {
			ResponseReader reader = Open(context, N);
			NamedValues previous = null;
			while (reader.yi()) {
				NamedValues row = reader.yc();
				reader.yB();
				if (previous != null) {
					context.Deliver(previous);
				}
				previous = row;
			}
			if (previous != null) {
				if (!vm.ec(reader.Token)) {
					previous.pR("rows@next", reader.Token);
				}
				context.Deliver(previous);
			}
		}

		public string Fj() {
			return null;
		}

		/// <summary>Sends the request and gives the reader of its response.</summary>
		internal ResponseReader Open(OperationContext context, NamedValues settings) {
			N = settings;
			string body = Send();
			ResponseReader reader = LD();
			reader.Load(body);
			return reader;
		}

		private string Send() {
			string url = N.RT("url");
			if (vm.ec(url)) {
				throw AfS.b("500", "URL or User connection properties are required.");
			}
			if (vm.RP(N.RT("authscheme"), "apikey")) {
				throw AfS.b("500", "ApiKey authentication exchanges the key for a token at the IBM Cloud IAM service, which this build cannot reach: set User and Password.");
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = (N.RT("requesttype") ?? "get").ToUpperInvariant();
			request.Accept = "application/json";
			int timeout = vm.RE(N.RT("Timeout"), 60);
			if (timeout > 0) {
				request.Timeout = timeout * 1000;
			}
			if (!vm.ec(N.RT("ProxyServer"))) {
				WebProxy proxy = new WebProxy(N.RT("ProxyServer"), vm.RE(N.RT("ProxyPort"), 80));
				if (!vm.ec(N.RT("ProxyUser"))) {
					proxy.Credentials = new NetworkCredential(N.RT("ProxyUser"), N.RT("ProxyPassword"));
				}
				request.Proxy = proxy;
			}
			if (vm.RP(N.RT("authscheme"), "basic")) {
				string pair = N.RT("User") + ":" + N.RT("Password");
				request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(pair));
			}
			string postData = N.RT("postdata");
			if (postData != null && request.Method != "GET" && request.Method != "DELETE") {
				byte[] data = Encoding.UTF8.GetBytes(postData);
				request.ContentType = "application/json";
				request.ContentLength = data.Length;
				using (Stream stream = request.GetRequestStream()) {
					stream.Write(data, 0, data.Length);
				}
			}
			try {
				using (WebResponse response = request.GetResponse()) {
					return Read(response);
				}
			} catch (WebException ex) {
				if (ex.Response == null) {
					throw AfS.b("500", "The request to {0} failed: {1}", url, ex.Message);
				}
				using (WebResponse response = ex.Response) {
					throw Failure((int)((HttpWebResponse)response).StatusCode, Read(response));
				}
			}
		}

		private static string Read(WebResponse response) {
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
				return reader.ReadToEnd();
			}
		}

		/// <summary>The error of a failed request: the text at the error paths (errorxpath) of its JSON body, else the body.</summary>
		private ProviderError Failure(int status, string body) {
			string message = null;
			try {
				JToken document = JsonPathRules.Parse(body);
				foreach (string path in (N.RT("errorxpath") ?? "").Split(',')) {
					foreach (JToken found in JsonPathRules.Select(document, path)) {
						message = message ?? JsonParserSettings.Text(found);
					}
				}
			} catch (JsonException) {
			}
			return AfS.b(status.ToString(CultureInfo.InvariantCulture), "{0}", vm.RT(message, body));
		}
	}

	/// <summary>The handler of a free-form operation (EXECUTEOPERATION): it reads the response as RequestBuilder does.</summary>
	internal class ExecuteRequestBuilder : RequestBuilder
	{
	}

	/// <summary>
	/// Reads the rows of a response, one at a time: yi tells whether a row is there (reading it), yc gives it, yB
	/// passes it, yu writes it to a context; yp sets how many rows it reads at most.
	/// </summary>
	internal abstract class ResponseReader
	{
		protected readonly NamedValues N;
		private IEnumerator<NamedValues> rows;
		private NamedValues pending;
		private int read;
		private int max = int.MaxValue;

		/// <summary>The next page's token the response gave (tokenxpath).</summary>
		internal string Token;

		protected ResponseReader(NamedValues settings) {
			N = settings;
		}

		internal void Load(string body) {
			rows = Read(vm.ec(body) ? JValue.CreateNull() : JsonPathRules.Parse(body)).GetEnumerator();
		}

		protected abstract IEnumerable<NamedValues> Read(JToken document);

		public bool yi() {
			if (pending == null && read < max && rows.MoveNext()) {
				pending = rows.Current;
				read++;
			}
			return pending != null;
		}

		public NamedValues yc() {
			return pending;
		}

		public void yB() {
			pending = null;
		}

		public void yu(OperationContext context) {
			context.Write(pending);
			pending = null;
		}

		public void yp(int maxRows) {
			max = maxRows;
		}
	}

	/// <summary>Reads a JSON response into rows as its parser (e) says.</summary>
	internal sealed class JsonResponseReader : ResponseReader
	{
		public JsonParserSettings e;

		public JsonResponseReader(NamedValues settings, bool unused) : base(settings) {
		}

		protected override IEnumerable<NamedValues> Read(JToken document) {
			Token = e.Token(document);
			return e.Rows(document);
		}
	}

	/// <summary>
	/// Reads a response as it is: each element at aggregatepath is a row whose column aggregatename holds the element's
	/// JSON text (i: I indents it, l keeps null elements).
	/// </summary>
	internal sealed class RawResponseReader : ResponseReader
	{
		public readonly Options i = new Options();

		public RawResponseReader(NamedValues settings, bool unused) : base(settings) {
		}

		protected override IEnumerable<NamedValues> Read(JToken document) {
			string path = vm.RT(N.RT("aggregatepath"), N.RT("repeatelementxpath"));
			string name = vm.RT(N.RT("aggregatename"), "json");
			foreach (JToken found in JsonPathRules.Select(document, path)) {
				foreach (JToken element in found is JArray ? (IEnumerable<JToken>)found : new JToken[] { found }) {
					if (element.Type == JTokenType.Null && !i.KeepNulls) {
						continue;
					}
					NamedValues row = new NamedValues();
					row.pR(name, element.ToString(i.Indented ? Formatting.Indented : Formatting.None));
					yield return row;
				}
			}
		}

		internal sealed class Options
		{
			internal bool Indented;
			internal bool KeepNulls;

			public void I(bool indented) {
				Indented = indented;
			}

			public void l(bool keepNulls) {
				KeepNulls = keepNulls;
			}
		}
	}

	/// <summary>The JSON path rules shared by the readers: "/json" is the document, each further name a member (through arrays).</summary>
	internal class JsonPathRules
	{
		protected char separator = '.';

		public void f(char value) {
			separator = value;
		}

		/// <summary>Reads JSON text, leaving date-like texts as text.</summary>
		internal static JToken Parse(string text) {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text))) {
				reader.DateParseHandling = DateParseHandling.None;
				return JToken.ReadFrom(reader);
			}
		}

		/// <summary>The tokens at the path; a member asked of an array is asked of each of its elements.</summary>
		internal static List<JToken> Select(JToken document, string path) {
			List<JToken> found = new List<JToken> { document };
			string[] segments = (path ?? "").Trim('/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int s = 1; s < segments.Length; s++) {
				List<JToken> next = new List<JToken>();
				foreach (JToken token in found) {
					foreach (JToken item in token is JArray ? (IEnumerable<JToken>)token : new JToken[] { token }) {
						JToken member = item is JObject ? item[segments[s]] : null;
						if (member != null) {
							next.Add(member);
						}
					}
				}
				found = next;
			}
			return found;
		}
	}

	/// <summary>
	/// The JSON parser's settings and rows: a (repeatelementxpath) selects the rows, Q flattens objects into columns
	/// joined by the separator, l flattens that many array elements, g is the path of the next page's token, J makes
	/// column names lower case. Otherwise an object or array is kept as its JSON text (an array as a list of its items'
	/// texts when PushEachEntry is set).
	/// </summary>
	internal sealed class JsonParserSettings : JsonPathRules
	{
		private readonly bool pushEachEntry;
		private bool lowerNames;
		private bool flattenObjects;
		private int flattenArrays;
		private string tokenPath;
		private string repeatPath;

		public JsonParserSettings(NamedValues settings) {
			pushEachEntry = vm.Ry(settings.RT("PushEachEntry"), false);
		}

		public void J(bool value) {
			lowerNames = value;
		}

		public void Q(bool value) {
			flattenObjects = value;
		}

		public void l(int value) {
			flattenArrays = value;
		}

		public void g(string value) {
			tokenPath = value;
		}

		public void a(string value) {
			repeatPath = value;
		}

		internal string Token(JToken document) {
			if (vm.ec(tokenPath)) {
				return null;
			}
			List<JToken> found = Select(document, tokenPath);
			return found.Count == 0 ? null : Text(found[0]);
		}

		internal IEnumerable<NamedValues> Rows(JToken document) {
			string[] segments = (repeatPath ?? "").Trim('/').Split('/');
			string name = vm.RT(segments[segments.Length - 1], "json");
			foreach (JToken found in Select(document, repeatPath)) {
				foreach (JToken element in found is JArray ? (IEnumerable<JToken>)found : new JToken[] { found }) {
					NamedValues row = new NamedValues();
					if (element is JObject) {
						Flatten(row, "", (JObject)element);
					} else {
						Put(row, name, element);
					}
					yield return row;
				}
			}
		}

		private void Flatten(NamedValues row, string prefix, JObject value) {
			foreach (JProperty member in value.Properties()) {
				Put(row, prefix + member.Name, member.Value);
			}
		}

		private void Put(NamedValues row, string name, JToken value) {
			name = lowerNames ? name.ToLowerInvariant() : name;
			if (value is JObject && flattenObjects) {
				Flatten(row, name + separator, (JObject)value);
			} else if (value is JArray && flattenArrays > 0) {
				JArray items = (JArray)value;
				for (int index = 0; index < items.Count && index < flattenArrays; index++) {
					Put(row, name + separator + index.ToString(CultureInfo.InvariantCulture), items[index]);
				}
			} else if (value is JArray && pushEachEntry) {
				RowValues items = new RowValues();
				foreach (JToken item in (JArray)value) {
					items.Add(Text(item));
				}
				row.Set(name, items);
			} else {
				row.Set(name, Text(value));
			}
		}

		/// <summary>A value's text: a string as it is, a number or boolean in invariant form, an object or array as JSON, null as null.</summary>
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
}
