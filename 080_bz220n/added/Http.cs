using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace bz220n
{
	/// <summary>
	/// A request to the service from settings: requesttype (GET, POST, PUT, DELETE; POST when they name none, as the
	/// store's actions are), postdata (the body), and the authorization header (the settings' authorization, else
	/// "Bearer " and their token; UU sets it); HK sets the URL.
	/// </summary>
	internal class ServiceRequest
	{
		internal string Url;
		internal string Method;
		internal string Body;
		internal string Authorization;
		internal string ContentType = "application/json";
		internal string Accept = "application/json";
		internal int Timeout = 60;

		public ServiceRequest(NamedValues settings) {
			Method = pq.Nu(settings.Ab("requesttype", 0), "POST").ToUpperInvariant();
			Body = settings.Ab("postdata", 0);
			Authorization = settings.Ab("authorization", 0);
			if (pq.Lb(Authorization) && !pq.Lb(settings.Ab("token", 0))) {
				Authorization = "Bearer " + settings.Ab("token", 0);
			}
			Timeout = pq.Ng(settings.Ab("timeout", 0), Timeout);
		}

		public void HK(string url) {
			Url = url;
		}

		public void UU(string authorization) {
			Authorization = authorization;
		}
	}

	/// <summary>One call of a request: Run sends it and keeps the answer's status, content type and body.</summary>
	internal class HttpExchange
	{
		private readonly ServiceRequest request;
		internal int Status;
		internal string ContentType;
		internal string Body;

		public HttpExchange(ServiceRequest request) {
			this.request = request;
		}

		internal void Run() {
			HttpWebRequest http = (HttpWebRequest)WebRequest.Create(request.Url);
			http.Method = request.Method;
			http.Accept = request.Accept;
			if (request.Timeout > 0) {
				http.Timeout = request.Timeout * 1000;
			}
			if (!pq.Lb(request.Authorization)) {
				http.Headers[HttpRequestHeader.Authorization] = request.Authorization;
			}
			if (request.Body != null && request.Method != "GET" || request.Method == "POST" || request.Method == "PUT") {
				byte[] body = Encoding.UTF8.GetBytes(request.Body ?? "");
				http.ContentType = request.ContentType;
				http.ContentLength = body.Length;
				using (Stream stream = http.GetRequestStream()) {
					stream.Write(body, 0, body.Length);
				}
			}
			HttpWebResponse response;
			try {
				response = (HttpWebResponse)http.GetResponse();
			} catch (WebException error) {
				response = error.Response as HttpWebResponse;
				if (response == null) {
					throw new mo("500", error.Message, error);
				}
			}
			using (response) {
				Status = (int)response.StatusCode;
				ContentType = response.ContentType;
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
					Body = reader.ReadToEnd();
				}
			}
		}
	}

	/// <summary>Runs calls: q sends one and gives the body of its answer (an error with the service's message when it failed).</summary>
	internal class HttpRequestSender
	{
		public string q(HttpExchange call) {
			call.Run();
			if (call.Status >= 400) {
				throw new mo(call.Status.ToString(), HttpOperation.Message(call.Body, null));
			}
			return call.Body;
		}
	}

	/// <summary>The status of an answer (w) and its content type (N).</summary>
	internal sealed class ResponseStatus
	{
		private readonly int status;
		private readonly string contentType;

		public ResponseStatus(int status, string contentType) {
			this.status = status;
			this.contentType = contentType;
		}

		public int w() {
			return status;
		}

		public string N() {
			return contentType;
		}
	}

	/// <summary>The body of an answer (y).</summary>
	internal sealed class ResponseText
	{
		private readonly string text;

		public ResponseText(string text) {
			this.text = text;
		}

		public string y() {
			return text;
		}
	}

	/// <summary>The content type (UX) and accepted type (d) of the requests an operation sends.</summary>
	internal sealed class RequestHeaders
	{
		internal string ContentType = "application/json";
		internal string Accept = "application/json";

		public void UX(string contentType) {
			ContentType = contentType;
		}

		public void d(string accept) {
			Accept = accept;
		}
	}

	/// <summary>
	/// The HTTP operation: sends the request its input describes (url, requesttype, postdata, authorization or token)
	/// and reads the answer with the reader UR gives (A); the rows a JSON reader reads come to o, which writes them.
	/// An answer with an error status goes to UJ. v is the context, W the answer's status, u its body, cqg the
	/// request's content types (UP sets them).
	/// </summary>
	internal class HttpOperation : IOperation, IResponseRowHandler
	{
		protected internal OperationContext v;
		protected internal ResponseReader A;
		protected internal ResponseStatus W;
		protected internal ResponseText u;
		protected internal RequestHeaders cqg;

		public virtual void lz(OperationContext context) {
			v = context;
			cqg = new RequestHeaders();
			UP();
			ServiceRequest request = new ServiceRequest(context.MH());
			request.HK(context.MC("url"));
			request.ContentType = cqg.ContentType;
			request.Accept = cqg.Accept;
			HttpExchange call = new HttpExchange(request);
			call.Run();
			W = new ResponseStatus(call.Status, call.ContentType);
			u = new ResponseText(call.Body);
			if (call.Status >= 400) {
				UJ(new mo(call.Status.ToString(), call.Body));
				return;
			}
			A = UR();
			A.C = u;
			A.UJ();
		}

		public virtual string tR() {
			return null;
		}

		/// <summary>The reader of the answer: the JSON reader, its rows coming to this operation.</summary>
		public virtual ResponseReader UR() {
			JsonResponseReader parser = new JsonResponseReader(v, false);
			parser.i.e(this);
			parser.UF();
			return parser;
		}

		/// <summary>An answer with an error status: an error with the service's message.</summary>
		public virtual void UJ(Exception error) {
			throw new mo(W.w().ToString(), Message(u.y(), v.MH()));
		}

		/// <summary>Sets the request's content types.</summary>
		public virtual void UP() {
		}

		/// <summary>Each row the reader reads: written.</summary>
		public virtual void o(OperationContext context) {
			context.MJ();
		}

		public virtual void w(afe<NamedValues> rows) {
		}

		/// <summary>
		/// The message of an error answer: the text at the places the settings name (errorresultattrs, then
		/// successresultattrs; else /json/message) with its %1, %name parameters filled; else the answer as it is.
		/// </summary>
		internal static string Message(string body, NamedValues settings) {
			JToken root;
			try {
				root = JsonRowReader.Parse(body);
			} catch (JsonException) {
				return body;
			}
			List<string> paths = new List<string>();
			if (settings != null) {
				paths.AddRange(pq.dg(pq.Nu(settings.Ab("errorresultattrs", 0), ""), ";"));
				paths.AddRange(pq.dg(pq.Nu(settings.Ab("successresultattrs", 0), ""), ";"));
			}
			paths.Add("/json/message");
			foreach (string path in paths) {
				JToken message = pq.Lb(path) ? null : JsonRowReader.Select(root, path);
				if (message is JValue && message.Type != JTokenType.Null) {
					string text = message.ToString();
					JToken parameters = root is JObject ? root["parameters"] : null;
					if (parameters is JArray) {
						for (int i = 0; i < ((JArray)parameters).Count; i++) {
							text = text.Replace("%" + (i + 1), parameters[i].ToString());
						}
					} else if (parameters is JObject) {
						foreach (JProperty parameter in ((JObject)parameters).Properties()) {
							text = text.Replace("%" + parameter.Name, parameter.Value.ToString());
						}
					}
					return text;
				}
			}
			return body;
		}
	}

	/// <summary>The reader of an answer: UJ reads its body (C) in the context (x).</summary>
	internal abstract class ResponseReader
	{
		protected internal OperationContext x;
		protected internal ResponseText C;

		protected ResponseReader(OperationContext context) {
			x = context;
		}

		public abstract void UJ();
	}

	/// <summary>A reader that writes the answer as one value.</summary>
	internal abstract class SingleValueReader : ResponseReader
	{
		protected SingleValueReader(OperationContext context) : base(context) {
		}
	}

	/// <summary>
	/// The JSON reader of an answer: the rows at the input's repeatElementXPath (i reads them), with the values h names
	/// (path, then the name they get) from elsewhere in the answer; UF makes it ready.
	/// </summary>
	internal class JsonResponseReader : ResponseReader
	{
		internal JsonRowReader i;
		internal Xqq h = new Xqq();

		public JsonResponseReader(OperationContext context, bool strict) : base(context) {
			i = new JsonRowReader(context);
		}

		public void UF() {
			i.h = h;
		}

		public override void UJ() {
			i.p(C.y(), x.MC("repeatElementXPath"));
		}
	}

	/// <summary>
	/// Reads the rows of a JSON text: each element at the path (/json is the text's root; an array's items are each a
	/// row) becomes a row of its values by name: an object's values under their names, a nested object's as
	/// name_child, the items of an array under the array's name (an object item k > 0 as name_k_child), so that a
	/// value the row has several times is one name with several values. The context's input names aggregates
	/// (aggregatepath#n, aggregatename#n): the element at that path is kept as its JSON text under that name; h
	/// names values from elsewhere in the text. The rows (p()) go to the handler (e): w with all of them, then o for
	/// each as the context's row. For a count (the input's isCountQuery) the text gives one row: the values h names.
	/// The path is /json when none is given.
	/// </summary>
	internal class JsonRowReader
	{
		/// <summary>The mode of a paged answer's reader.</summary>
		public const int acl = 1;

		private readonly OperationContext context;
		private IResponseRowHandler handler;
		private int mode;
		private afe<NamedValues> rows = new afe<NamedValues>();
		internal Xqq h = new Xqq();

		public JsonRowReader(OperationContext context) {
			this.context = context;
		}

		public void e(IResponseRowHandler handler) {
			this.handler = handler;
		}

		public void G(int mode) {
			this.mode = mode;
		}

		public afe<NamedValues> p() {
			return rows;
		}

		public void p(string json, string path) {
			rows = new afe<NamedValues>();
			path = path ?? "/json";
			if (!pq.Lb(json) && !pq.Lb(json.Trim())) {
				JToken root = Parse(json);
				List<JToken> elements = new List<JToken>();
				JToken found = Select(root, path);
				if (found is JArray) {
					elements.AddRange(found.Children());
				} else if (found != null) {
					elements.Add(found);
				}
				string repeat = "/" + string.Join("/", pq.yd(path, true, "/"));
				if (pq.NA(context.MC("isCountQuery"), false)) {
					elements = new List<JToken> { new JObject() };
				}
				foreach (JToken element in elements) {
					NamedValues row = new NamedValues();
					if (element is JObject) {
						Flatten((JObject)element, "", row);
					} else if (element.Type != JTokenType.Null) {
						row.Add(repeat.Substring(repeat.LastIndexOf('/') + 1), Text(element));
					}
					row.Hv(element.ToString(Formatting.None));
					AddAggregates(element, repeat, row);
					foreach (object name in h.Keys) {
						JToken value = Select(root, "/json/" + pq.yj((string)name, "json/", ""));
						if (value != null) {
							row.Ag((string)h.K(name), Text(value));
						}
					}
					rows.Add(row);
				}
			}
			if (handler != null) {
				handler.w(rows);
				foreach (NamedValues row in new List<NamedValues>(rows)) {
					context.MU(row);
					handler.o(context);
				}
			}
		}

		private void AddAggregates(JToken element, string repeat, NamedValues row) {
			NamedValues input = context.MH();
			for (int n = 1; input.Ab("aggregatepath#" + n, 0) != null; n++) {
				string path = input.Ab("aggregatepath#" + n, 0);
				if (path.StartsWith(repeat, StringComparison.OrdinalIgnoreCase)) {
					path = path.Substring(repeat.Length);
				}
				JToken value = element;
				foreach (string step in pq.yd(path, true, "/")) {
					value = value is JObject ? value[step] : null;
				}
				if (value != null && element != value) {
					row.Ag(input.Ab("aggregatename#" + n, 0), Text(value));
				}
			}
		}

		private static void Flatten(JObject element, string prefix, NamedValues row) {
			foreach (JProperty property in element.Properties()) {
				Flatten(property.Value, prefix + property.Name, row);
			}
		}

		private static void Flatten(JToken value, string name, NamedValues row) {
			if (value is JObject) {
				Flatten((JObject)value, name + "_", row);
			} else if (value is JArray) {
				int index = 0;
				foreach (JToken item in value.Children()) {
					if (item is JObject) {
						Flatten((JObject)item, name + "_" + (index > 0 ? index + "_" : ""), row);
					} else {
						Flatten(item, name, row);
					}
					index++;
				}
			} else if (value.Type != JTokenType.Null) {
				row.Add(name, Text(value));
			}
		}

		/// <summary>A value as text: a string, number or flag as itself, an object or array as its JSON.</summary>
		internal static string Text(JToken value) {
			if (value is JValue) {
				object plain = ((JValue)value).Value;
				return plain == null ? null : plain is bool ? ((bool)plain ? "true" : "false") : Convert.ToString(plain, System.Globalization.CultureInfo.InvariantCulture);
			}
			return value.ToString(Formatting.None);
		}

		/// <summary>The JSON text read as it is (dates stay text).</summary>
		internal static JToken Parse(string json) {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				return JToken.ReadFrom(reader);
			}
		}

		/// <summary>The element at path (/json is the root; a step over an array goes into each of its items).</summary>
		internal static JToken Select(JToken root, string path) {
			List<JToken> current = new List<JToken> { root };
			string[] steps = pq.yd(path, true, "/");
			for (int i = steps.Length > 0 && steps[0] == "json" ? 1 : 0; i < steps.Length; i++) {
				List<JToken> next = new List<JToken>();
				foreach (JToken token in current) {
					foreach (JToken item in token is JArray ? (IEnumerable<JToken>)token.Children() : new JToken[] { token }) {
						JToken child = item is JObject ? item[steps[i]] : null;
						if (child is JArray && token is JArray) {
							next.AddRange(child.Children());
						} else if (child != null) {
							next.Add(child);
						}
					}
				}
				current = next;
			}
			if (current.Count == 1) {
				return current[0];
			}
			return current.Count == 0 ? null : new JArray(current);
		}
	}

	/// <summary>The kinds of value a JSON writer (JsonPathWriter, JsonTreeWriter) writes: aha text, s a number or flag, J an array, M an object.</summary>
	internal static class Xe<T>
	{
		public const int aha = 1;
		public const int s = 2;
		public const int J = 3;
		public const int M = 4;
	}

	/// <summary>The kind of item the JSON writers write (Xe).</summary>
	internal sealed class Xi
	{
	}

	/// <summary>Writes a JSON text by paths: w(/json/a/b[0]/c, value, kind) sets the value (the root is /json).</summary>
	internal class JsonPathWriter
	{
		private readonly JObject root = new JObject();
		private bool indented;

		public void w(string path, string value, int kind) {
			Put(root, pq.yd(path, true, "/"), Value(value, kind));
		}

		public void i(bool indented) {
			this.indented = indented;
		}

		public override string ToString() {
			return root.ToString(indented ? Formatting.Indented : Formatting.None);
		}

		/// <summary>The value as a JSON token of its kind (Xe), True and False as true and false; text that is not JSON of that kind stays text.</summary>
		internal static JToken Value(string value, int kind) {
			if (value == null) {
				return JValue.CreateNull();
			}
			if (kind != Xe<Xi>.aha) {
				try {
					JToken token = JsonRowReader.Parse(value == bool.TrueString || value == bool.FalseString ? value.ToLowerInvariant() : value);
					if (kind == Xe<Xi>.s ? token is JValue : kind == Xe<Xi>.J ? token is JArray : token is JObject) {
						return token;
					}
				} catch (JsonException) {
				}
			}
			return new JValue(value);
		}

		/// <summary>Sets value at the steps (after the root's "json"; a step name[k] is item k of array name).</summary>
		internal static void Put(JObject root, string[] steps, JToken value) {
			JToken current = root;
			for (int i = steps.Length > 0 && steps[0] == "json" ? 1 : 0; i < steps.Length; i++) {
				string name = steps[i];
				int index = -1;
				int bracket = name.IndexOf('[');
				if (bracket > 0 && name.EndsWith("]")) {
					index = int.Parse(name.Substring(bracket + 1, name.Length - bracket - 2));
					name = name.Substring(0, bracket);
				}
				bool last = i == steps.Length - 1;
				JObject parent = (JObject)current;
				if (index < 0) {
					if (last) {
						parent[name] = value;
					} else {
						if (!(parent[name] is JObject)) {
							parent[name] = new JObject();
						}
						current = parent[name];
					}
				} else {
					if (!(parent[name] is JArray)) {
						parent[name] = new JArray();
					}
					JArray array = (JArray)parent[name];
					while (array.Count <= index) {
						array.Add(last ? (JToken)JValue.CreateNull() : new JObject());
					}
					if (last) {
						array[index] = value;
					} else {
						if (!(array[index] is JObject)) {
							array[index] = new JObject();
						}
						current = array[index];
					}
				}
			}
		}
	}

	/// <summary>
	/// A node of a JSON tree (JsonTreeReader reads one, JsonTreeWriter changes and writes it): Q its name, h its path (/json/a/b[0]/c), j
	/// its value as text (null for an object or array), d its children (an object's values, an array's items).
	/// </summary>
	internal class JsonNode
	{
		public string Q;
		public string h;
		public string j;
		public int u = -1;
		public Xqp<JsonNode> d = new Xqp<JsonNode>();
		internal JToken Token;
	}

	/// <summary>Reads a JSON text as a tree of nodes (JsonNode).</summary>
	internal class JsonTreeReader
	{
		/// <summary>The tree of json (its root named name at path); empty for no text.</summary>
		public Xqp<JsonNode> S(string path, string name, string json, bool strict) {
			Xqp<JsonNode> tree = new Xqp<JsonNode>();
			if (!pq.Lb(json)) {
				tree.Add(Node(JsonRowReader.Parse(json), name, path));
			}
			return tree;
		}

		private static JsonNode Node(JToken token, string name, string path) {
			JsonNode node = new JsonNode();
			node.Q = name;
			node.h = path;
			if (token is JObject) {
				node.Token = new JObject();
				foreach (JProperty property in ((JObject)token).Properties()) {
					node.d.Add(Node(property.Value, property.Name, path + "/" + property.Name));
				}
			} else if (token is JArray) {
				node.Token = new JArray();
				int index = 0;
				foreach (JToken item in token.Children()) {
					node.d.Add(Node(item, name, path + "[" + index++ + "]"));
				}
			} else {
				node.Token = token;
				node.j = JsonRowReader.Text(token);
			}
			return node;
		}
	}

	/// <summary>Changes JSON trees (JsonNode) and writes them.</summary>
	internal static class JsonTreeWriter
	{
		/// <summary>Takes the node at path out of the tree.</summary>
		public static void e(Xqp<JsonNode> tree, string path) {
			for (int i = tree.c() - 1; i >= 0; i--) {
				if (Same(tree.L(i).h, path)) {
					tree.RemoveAt(i);
				} else {
					e(tree.L(i).d, path);
				}
			}
		}

		/// <summary>Adds a node with a JSON value of a kind (Xe: J an array, M an object) at the steps.</summary>
		public static void g(Xqp<JsonNode> nodes, string[] steps, string dataType, string value, int kind, bool a, bool b, bool c) {
			nodes.Add(new JsonNode { Q = steps[steps.Length - 1], h = "/" + string.Join("/", steps), j = value, Token = JsonPathWriter.Value(value, kind) });
		}

		/// <summary>Adds a node with a value of the data type (DbTypeNames names: a number or flag is written as one) at the steps.</summary>
		public static void h(Xqp<JsonNode> nodes, string[] steps, string dataType, string value, bool a, bool b, bool c) {
			bool plain = dataType == "string" || dataType == "datetime" || dataType == "date";
			nodes.Add(new JsonNode { Q = steps[steps.Length - 1], h = "/" + string.Join("/", steps), j = value, Token = JsonPathWriter.Value(value, plain ? Xe<Xi>.aha : Xe<Xi>.s) });
		}

		/// <summary>Puts the nodes into the tree's root (in place of a node at the same path).</summary>
		public static void r(Xqp<JsonNode> tree, Xqp<JsonNode> nodes, int level) {
			if (tree.c() == 0) {
				tree.Add(new JsonNode { Q = "json", h = "/json", Token = new JObject() });
			}
			foreach (JsonNode node in nodes) {
				if (!Replace(tree, node)) {
					tree.L(0).d.Add(node);
				}
			}
		}

		private static bool Replace(Xqp<JsonNode> tree, JsonNode node) {
			for (int i = 0; i < tree.c(); i++) {
				if (Same(tree.L(i).h, node.h)) {
					tree.Set(i, node);
					return true;
				}
				if (Replace(tree.L(i).d, node)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>The tree as JSON text: each value at its node's path.</summary>
		public static string Y(Xqp<JsonNode> tree, bool indented, bool a) {
			JObject root = new JObject();
			foreach (JsonNode node in tree) {
				Write(root, node);
			}
			return root.ToString(indented ? Formatting.Indented : Formatting.None);
		}

		private static void Write(JObject root, JsonNode node) {
			string[] steps = pq.yd(node.h, true, "/");
			if (node.d.c() > 0) {
				foreach (JsonNode child in node.d) {
					Write(root, child);
				}
			} else if (steps.Length > 1 || node.Token is JValue) {
				JsonPathWriter.Put(root, steps, node.Token == null ? JValue.CreateNull() : node.Token.DeepClone());
			}
		}

		private static bool Same(string a, string b) {
			return string.Join("/", pq.yd(a, true, "/")) == string.Join("/", pq.yd(b, true, "/"));
		}
	}
}
