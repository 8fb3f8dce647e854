namespace Couchbase.Provider {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// Hears a JSON text token by token: HandleString for an opening "{" or "[" and for a member's name, HandleEnd for
	/// the closing "}" or "]" and the end of a member, HandleValue for a value's text (a string with its quotes).
	/// </summary>
	internal interface IJsonHandler {
		void HandleString(string token);

		void HandleEnd(string token);

		void HandleValue(string value);
	}

	/// <summary>A text that is not JSON where JSON is read.</summary>
	internal sealed class JsonParseException : CouchbaseException {
		public JsonParseException(string message) : base("JSON", "The text is not JSON: " + message) {
		}
	}

	/// <summary>
	/// A JSON reader. Fed in pieces (g(buffer, offset, length)), it reports each token to its handler (a), v() telling the
	/// kind of the last value (2 string, 3 number, 4 true/false, 5 null). Given a whole text (J) it parses it (S) into a
	/// document to move in by paths: U goes to a path ("/json/a/b", "./[n]" the n-th child, ".." the parent), v(path)
	/// tells whether a path exists, f gives the JSON text of the current element, g() the count of its children.
	/// </summary>
	internal sealed class JsonParser {
		private sealed class Frame {
			public bool IsObject;
			public bool ExpectKey;
			public string Key;
		}

		private IJsonHandler handler;
		private readonly StringBuilder pending = new StringBuilder();
		private readonly Stack<Frame> frames = new Stack<Frame>();
		private int lastKind;
		private string text;
		private JToken root;
		private JToken current;

		public void a(IJsonHandler handler) {
			this.handler = handler;
		}

		/// <summary>Whether whitespace in values is kept (the reader keeps value text as it is).</summary>
		public void L(bool keepWhitespace) {
		}

		/// <summary>Whether S builds the document to move in.</summary>
		public void s(bool buildDocument) {
		}

		/// <summary>A setting of the reader (it keeps no content and reports brackets, as these settings ask).</summary>
		public void M(string setting) {
		}

		/// <summary>Starts over.</summary>
		public void h() {
			pending.Clear();
			frames.Clear();
			text = null;
			root = null;
			current = null;
		}

		public void J(string text) {
			this.text = text;
		}

		/// <summary>Parses the text given to J.</summary>
		public void S() {
			try {
				root = JToken.Parse(text ?? "", new JsonLoadSettings { LineInfoHandling = LineInfoHandling.Ignore });
			} catch (JsonException ex) {
				throw new JsonParseException(ex.Message);
			}
			current = root;
		}

		/// <summary>Ends the parse of the text (S has read it whole).</summary>
		public void B() {
			if (root == null) {
				throw new JsonParseException("No JSON text was parsed");
			}
		}

		public int v() {
			return lastKind;
		}

		public void U(string path) {
			JToken target = Resolve(path);
			if (target == null) {
				throw new JsonParseException("No element at " + path);
			}
			current = target;
		}

		public bool v(string path) {
			return Resolve(path) != null;
		}

		public string f() {
			return current == null ? null : current.ToString(Formatting.None);
		}

		public int g() {
			JContainer container = current as JContainer;
			return container == null ? 0 : container.Count;
		}

		private JToken Resolve(string path) {
			if (string.IsNullOrEmpty(path)) {
				return null;
			}
			JToken at;
			IEnumerable<string> steps;
			if (path.StartsWith("/json")) {
				at = root;
				steps = path.Substring(5).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			} else {
				at = current;
				steps = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			}
			foreach (string step in steps) {
				if (at == null) {
					return null;
				}
				if (step == ".") {
					continue;
				}
				if (step == "..") {
					at = at.Parent is JProperty ? at.Parent.Parent : at.Parent;
				} else if (step.StartsWith("[") && step.EndsWith("]")) {
					int index = int.Parse(step.Substring(1, step.Length - 2), CultureInfo.InvariantCulture) - 1;
					JContainer container = at as JContainer;
					List<JToken> children = container == null ? new List<JToken>() : container.Children().Select(c => c is JProperty ? ((JProperty)c).Value : c).ToList();
					at = index >= 0 && index < children.Count ? children[index] : null;
				} else {
					JObject obj = at as JObject;
					at = obj == null ? null : obj[step];
				}
			}
			return at;
		}

		/// <summary>Reads a piece of text, reporting the tokens it completes.</summary>
		public void g(char[] buffer, int offset, int length) {
			pending.Append(buffer, offset, length);
			int position = 0;
			while (true) {
				while (position < pending.Length && char.IsWhiteSpace(pending[position])) {
					position++;
				}
				if (position >= pending.Length) {
					break;
				}
				char c = pending[position];
				if (c == '{' || c == '[') {
					frames.Push(new Frame { IsObject = c == '{', ExpectKey = c == '{' });
					handler.HandleString(c.ToString());
					position++;
				} else if (c == '}' || c == ']') {
					if (frames.Count == 0) {
						throw new JsonParseException("Unexpected " + c);
					}
					frames.Pop();
					handler.HandleEnd(c.ToString());
					position++;
					AfterValue();
				} else if (c == ',' || c == ':') {
					if (c == ',' && frames.Count > 0 && frames.Peek().IsObject) {
						frames.Peek().ExpectKey = true;
					}
					position++;
				} else if (c == '"') {
					int end = StringEnd(position);
					if (end < 0) {
						break;
					}
					string token = pending.ToString(position, end - position + 1);
					position = end + 1;
					if (frames.Count > 0 && frames.Peek().IsObject && frames.Peek().ExpectKey) {
						Frame frame = frames.Peek();
						frame.ExpectKey = false;
						frame.Key = StringUtils.MM(token, true);
						handler.HandleString(frame.Key);
					} else {
						lastKind = 2;
						handler.HandleValue(token);
						AfterValue();
					}
				} else {
					int end = position;
					while (end < pending.Length && ",:]} \t\r\n".IndexOf(pending[end]) < 0) {
						end++;
					}
					if (end >= pending.Length && frames.Count > 0) {
						break;
					}
					string token = pending.ToString(position, end - position);
					position = end;
					lastKind = token == "null" ? 5 : token == "true" || token == "false" ? 4 : 3;
					if (lastKind == 3 && !double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) {
						throw new JsonParseException("Not a JSON value: " + token);
					}
					handler.HandleValue(token);
					AfterValue();
				}
			}
			pending.Remove(0, position);
		}

		private int StringEnd(int start) {
			for (int i = start + 1; i < pending.Length; i++) {
				if (pending[i] == '\\') {
					i++;
				} else if (pending[i] == '"') {
					return i;
				}
			}
			return -1;
		}

		private void AfterValue() {
			if (frames.Count > 0 && frames.Peek().IsObject && frames.Peek().Key != null) {
				Frame frame = frames.Peek();
				string key = frame.Key;
				frame.Key = null;
				handler.HandleEnd(key);
			}
		}
	}

	/// <summary>
	/// The state a JSON reader of the provider keeps: the error that stopped it (V).
	/// </summary>
	internal abstract class ParserBase {
		protected internal Exception V;
	}

	/// <summary>Whether the reader holds a value (N).</summary>
	internal sealed class ValueFlag {
		internal bool HasValue;

		public bool N() {
			return HasValue;
		}
	}

	/// <summary>
	/// Where the documents of a response sit: e the path of their root, n whether the reader is inside one, h the
	/// bookmark of a path (its part below the root).
	/// </summary>
	internal sealed class DocumentTracker {
		private readonly JsonPathParser parser;
		internal string Root = "/json";

		public DocumentTracker(JsonPathParser parser) {
			this.parser = parser;
		}

		public bool n() {
			return parser.aie.ToString().StartsWith(Root);
		}

		public string e() {
			return Root;
		}

		public string h(string path) {
			return path.Length > Root.Length ? path.Substring(Root.Length + 1) : "";
		}
	}

	/// <summary>
	/// Reads a JSON response into the item its context is writing: each value goes in under its path from the root
	/// (the names joined with the separator a sets, array items counted from the base U sets), and at the end (d) the
	/// object given to V gets the item. The path being read is aie ("/json/a/b"), the value being read aic.
	/// </summary>
	internal class JsonPathParser : ParserBase, IJsonHandler {
		private readonly QueryConnection context;
		private readonly JsonParser reader = new JsonParser();
		private readonly Stack<int> arrayCounters = new Stack<int>();
		private readonly Stack<bool> inArray = new Stack<bool>();
		private readonly Stack<int> lengths = new Stack<int>();
		private IExecutionContext target;
		private char separator = '.';
		private int indexBase;
		internal readonly PathBuilder aie = new PathBuilder();
		internal readonly PathBuilder aic = new PathBuilder();
		internal readonly DocumentTracker aib;
		internal readonly ValueFlag O = new ValueFlag();

		public JsonPathParser(QueryConnection context) {
			this.context = context;
			aib = new DocumentTracker(this);
			aie.Ml("/json");
			reader.a(this);
		}

		/// <summary>Whether the values are read as text (they are).</summary>
		public void p(bool valuesAsText) {
		}

		public void U(int indexBase) {
			this.indexBase = indexBase;
		}

		public void a(char separator) {
			this.separator = separator;
		}

		public void V(IExecutionContext target) {
			this.target = target;
		}

		/// <summary>The path the documents sit at ("$" the root).</summary>
		public void o(string root) {
			aib.Root = root == "$" || root == "/" ? "/json" : "/json" + root;
		}

		/// <summary>The content type of the response (read as JSON whatever it says).</summary>
		public void t(string contentType) {
		}

		public void i(string text) {
			if (text != null) {
				reader.g(text.ToCharArray(), 0, text.Length);
			}
		}

		public void d() {
			Operations.Notify(target, context);
		}

		public virtual void HandleString(string token) {
			if (token == "{" || token == "[") {
				if (inArray.Count > 0 && inArray.Peek()) {
					PushArrayItem();
				}
				inArray.Push(token == "[");
				arrayCounters.Push(indexBase);
				return;
			}
			lengths.Push(aie.N());
			aie.Ml("/").Ml(token);
		}

		public virtual void HandleEnd(string token) {
			if (token == "}" || token == "]") {
				inArray.Pop();
				arrayCounters.Pop();
				if (inArray.Count > 0 && inArray.Peek()) {
					aie.J(lengths.Pop());
				}
				return;
			}
			aie.J(lengths.Pop());
		}

		public void HandleValue(string value) {
			bool arrayItem = inArray.Count > 0 && inArray.Peek();
			if (arrayItem) {
				PushArrayItem();
			}
			aic.J(0);
			aic.Ml(reader.v() == 2 ? StringUtils.MM(value, true) : value);
			O.HasValue = reader.v() != 5;
			HandleRaw(value);
			if (arrayItem) {
				aie.J(lengths.Pop());
			}
		}

		private void PushArrayItem() {
			int index = arrayCounters.Pop();
			arrayCounters.Push(index + 1);
			lengths.Push(aie.N());
			aie.Ml("/").Ml(index.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>Takes a value at the current path.</summary>
		protected internal virtual void HandleRaw(string value) {
			string path = aie.ToString();
			if (!path.StartsWith(aib.e())) {
				return;
			}
			string relative = path.Length > aib.e().Length ? path.Substring(aib.e().Length + 1) : path.Substring(1);
			HandleMember(relative.Replace('/', separator), O.N() ? aic.ToString() : null);
		}

		/// <summary>Puts a value under its name into the item being written.</summary>
		protected internal virtual void HandleMember(string key, string value) {
			context.TQ(key, value);
		}
	}

	/// <summary>
	/// Reads a JSON text into items: each element at a repeated path (o, or the nested paths of e) is one item, whose
	/// values are the scalar members of the element (nested names joined with "."), or, with a path map (C), the values
	/// at the mapped paths under their mapped names; the item is written into the context and the object given to V gets
	/// it. k reads a list: each element's text goes in as "json".
	/// </summary>
	internal sealed class ExpressionWalker {
		private readonly QueryConnection context;
		private readonly StringBuilder text = new StringBuilder();
		private readonly List<string> repeated = new List<string>();
		private ColumnInfoMap paths;
		private IExecutionContext target;

		public ExpressionWalker(QueryConnection context) {
			this.context = context;
		}

		/// <summary>Whether the values are read as text (they are).</summary>
		public void F(bool valuesAsText) {
		}

		/// <summary>Whether names are kept in their case (they are).</summary>
		public void t(bool caseSensitive) {
		}

		public void V(IExecutionContext target) {
			this.target = target;
		}

		public void C(ColumnInfoMap paths) {
			this.paths = paths;
		}

		public void o(string path) {
			repeated.Clear();
			repeated.Add(Normalize(path));
		}

		public void e(ItemList<string> paths) {
			repeated.Clear();
			foreach (string path in paths) {
				repeated.Add(Normalize(path));
			}
		}

		public void i(string data) {
			text.Append(data);
		}

		public void d() {
			JToken root;
			try {
				root = JToken.Parse(text.ToString());
			} catch (JsonException ex) {
				throw new CouchbaseException("Couchbase", "Could not read the response as JSON: " + ex.Message, ex);
			}
			repeated.Sort((x, y) => x.Length.CompareTo(y.Length));
			Walk(root, "", new Dictionary<string, string>(), 0);
		}

		public void k(string list, string path) {
			JToken root;
			try {
				root = JToken.Parse(list);
			} catch (JsonException ex) {
				throw new CouchbaseException("Couchbase", "Could not read [" + list + "] as a JSON list: " + ex.Message, ex);
			}
			IEnumerable<JToken> items = root is JArray ? (IEnumerable<JToken>)root : new[] { root };
			foreach (JToken item in items) {
				context.TQ("json", TextOf(item));
				Operations.Notify(target, context);
			}
		}

		private static string Normalize(string path) {
			return path == "$" || path == "/" ? "" : path.TrimEnd('/');
		}

		private void Walk(JToken element, string path, Dictionary<string, string> values, int level) {
			Dictionary<string, string> own = new Dictionary<string, string>(values);
			if (paths != null) {
				foreach (System.Collections.DictionaryEntry entry in paths) {
					string mapped = (string)entry.Key;
					int slash = mapped.LastIndexOf('/');
					if (mapped.Substring(0, slash) == path && element is JObject && element[mapped.Substring(slash + 1)] != null) {
						own[(string)entry.Value] = TextOf(element[mapped.Substring(slash + 1)]);
					}
				}
			}
			string deeper = level < repeated.Count ? repeated[level] : null;
			if (deeper == null || (level == 0 && deeper == path)) {
				if (level == 0 && deeper == path && repeated.Count > 1) {
					Walk(element, path, values, level + 1);
					return;
				}
				if (paths == null) {
					Flatten(element, "", own);
				}
				foreach (KeyValuePair<string, string> value in own) {
					context.TQ(value.Key, value.Value);
				}
				Operations.Notify(target, context);
				return;
			}
			string[] steps = deeper.Substring(path.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			JToken child = element;
			foreach (string step in steps) {
				child = child is JObject ? child[step] : null;
			}
			if (child == null) {
				return;
			}
			foreach (JToken item in child is JArray ? (IEnumerable<JToken>)child : new[] { child }) {
				if (level + 1 < repeated.Count) {
					Walk(item, deeper, own, level + 1);
				} else {
					Dictionary<string, string> leaf = new Dictionary<string, string>(own);
					if (paths != null) {
						foreach (System.Collections.DictionaryEntry entry in paths) {
							string mapped = (string)entry.Key;
							int slash = mapped.LastIndexOf('/');
							if (mapped.Substring(0, slash) == deeper && item is JObject && item[mapped.Substring(slash + 1)] != null) {
								leaf[(string)entry.Value] = TextOf(item[mapped.Substring(slash + 1)]);
							}
						}
					} else {
						Flatten(item, "", leaf);
					}
					foreach (KeyValuePair<string, string> value in leaf) {
						context.TQ(value.Key, value.Value);
					}
					Operations.Notify(target, context);
				}
			}
		}

		private static void Flatten(JToken element, string prefix, Dictionary<string, string> values) {
			JObject obj = element as JObject;
			if (obj == null) {
				if (prefix.Length > 0) {
					values[prefix] = TextOf(element);
				}
				return;
			}
			foreach (JProperty property in obj.Properties()) {
				string name = prefix.Length == 0 ? property.Name : prefix + "." + property.Name;
				if (property.Value is JObject) {
					Flatten(property.Value, name, values);
				} else {
					values[name] = TextOf(property.Value);
				}
			}
		}

		/// <summary>A value's text: a string's own text, null for null, else its JSON text.</summary>
		internal static string TextOf(JToken token) {
			switch (token.Type) {
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.String:
					return (string)token;
				case JTokenType.Boolean:
					return (bool)token ? "true" : "false";
				default:
					return token.ToString(Formatting.None);
			}
		}
	}

	/// <summary>
	/// Builds a JSON document from values given by path ("/json/a/b[0]/c"); each value is put in as its text (a literal
	/// or an expression of the query language).
	/// </summary>
	internal sealed class JsonBuilder {
		private sealed class Node {
			public readonly List<KeyValuePair<string, Node>> Members = new List<KeyValuePair<string, Node>>();
			public readonly SortedDictionary<int, Node> Items = new SortedDictionary<int, Node>();
			public bool IsArray;
			public string Text;

			public Node Member(string name) {
				foreach (KeyValuePair<string, Node> member in Members) {
					if (member.Key == name) {
						return member.Value;
					}
				}
				Node node = new Node();
				Members.Add(new KeyValuePair<string, Node>(name, node));
				return node;
			}

			public Node Item(int index) {
				Node node;
				if (!Items.TryGetValue(index, out node)) {
					node = new Node();
					Items[index] = node;
				}
				IsArray = true;
				return node;
			}

			public void Write(StringBuilder output) {
				if (Text != null) {
					output.Append(Text);
				} else if (IsArray) {
					output.Append('[');
					int count = Items.Count == 0 ? 0 : Items.Keys.Max() + 1;
					for (int i = 0; i < count; i++) {
						output.Append(i == 0 ? "" : ",");
						Node item;
						if (Items.TryGetValue(i, out item)) {
							item.Write(output);
						} else {
							output.Append("null");
						}
					}
					output.Append(']');
				} else {
					output.Append('{');
					for (int i = 0; i < Members.Count; i++) {
						PathBuilder name = new PathBuilder();
						StringUtils.z(Members[i].Key, true, name);
						output.Append(i == 0 ? "" : ",").Append(name).Append(':');
						Members[i].Value.Write(output);
					}
					output.Append('}');
				}
			}
		}

		private readonly Node root = new Node();

		/// <summary>Whether the document is written indented (it is written on one line).</summary>
		public void i(bool indent) {
		}

		public void g(string path, string value) {
			Node node = root;
			string rest = path.StartsWith("/json") ? path.Substring(5) : path;
			foreach (string step in rest.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				int bracket = step.IndexOf('[');
				node = node.Member(bracket < 0 ? step : step.Substring(0, bracket));
				while (bracket >= 0) {
					int close = step.IndexOf(']', bracket);
					node = node.Item(int.Parse(step.Substring(bracket + 1, close - bracket - 1), CultureInfo.InvariantCulture));
					bracket = step.IndexOf('[', close);
				}
			}
			node.Text = value ?? "null";
		}

		/// <summary>Puts a value of a kind (its text as it is) at a path.</summary>
		public void W(string path, string value, FieldKind kind) {
			g(path, value);
		}

		public override string ToString() {
			StringBuilder output = new StringBuilder();
			root.Write(output);
			return output.ToString();
		}
	}
}
