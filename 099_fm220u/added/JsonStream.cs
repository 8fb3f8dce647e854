using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace fm220u {
	/// <summary>The JSON stream's interface (JsonStream); no file calls it through this type.</summary>
	internal interface IJsonStream {
	}

	/// <summary>The events of the JSON reader (JsonReader): q starts an element ("{", "[" or a name), R gives a value, n ends an element.</summary>
	internal interface IJsonReaderEvents {
		void q(string name);

		void R(string value);

		void n(string name);
	}

	/// <summary>Takes the rows of a JSON stream instead of its context (C: the context holds the row).</summary>
	internal interface IRowSink {
		void C(OperationContext context);
	}

	/// <summary>Hears the JSON stream's elements: e at each start (the path), T at each end (the path and value).</summary>
	internal interface IJsonElementListener {
		void e(TextBuilder path);

		void T(TextBuilder path, string value);
	}

	/// <summary>Makes a context for a stream that hands no rows to a connection (V).</summary>
	internal sealed class NullContextFactory {
		public OperationContext V() {
			return new ProviderContext(null, new ContextRecord(), new ContextRecord(), new ContextRecord(), null);
		}
	}

	/// <summary>The sizes of a path's step stack (JsonPath): its first capacity and its growth.</summary>
	internal sealed class PathStackSizes {
		internal readonly int Capacity;
		internal readonly int Growth;

		public PathStackSizes(int capacity, int growth) {
			Capacity = capacity;
			Growth = growth;
		}
	}

	/// <summary>
	/// The base of the JSON streams: H the first error of a parse, g the document's root path, adz its character set; w marks a repeat path
	/// ("/json/data/*"), s makes a path whole, e makes a map's names whole paths; m, u and P read the reader's stack
	/// (an array at an index, an array's item at an index, the name of an element or of its array); P() and B()
	/// start a parse afresh.
	/// </summary>
	internal abstract class JsonStreamBase {
		public static readonly string w = "*";
		protected internal Exception H;
		protected internal string g = "/json";
		protected internal string adz = "UTF-8";

		/// <summary>The path from the document's root ("/json/..."), without a trailing "/".</summary>
		public static string s(string path, bool removePrefix) {
			string whole = (path ?? "").Trim();
			if(!whole.StartsWith("/json", StringComparison.OrdinalIgnoreCase)) {
				whole = "/json/" + whole.TrimStart('/');
			}
			return whole.Length > 5 ? whole.TrimEnd('/') : whole;
		}

		protected internal NameMap e(NameMap map, string root, bool removePrefix) {
			if(map == null) {
				return null;
			}
			NameMap paths = new NameMap();
			foreach(KeyValuePair<string, object> entry in map) {
				paths.B(s(entry.Key, removePrefix), entry.Value);
			}
			return paths;
		}

		public static bool m(JsonReader reader, int index) {
			return index >= 0 && index < reader.J() && reader.f(index) == "[";
		}

		public static bool u(JsonReader reader, int index) {
			return index > 0 && index < reader.J() && reader.f(index - 1) == "[";
		}

		public static string P(JsonReader reader, int index, string name) {
			if(!string.IsNullOrEmpty(name)) {
				return name;
			}
			for(int i = Math.Min(index, reader.J() - 1); i >= 0; i--) {
				string step = reader.f(i);
				if(step != "[" && step != "{" && step.Length > 0) {
					return step;
				}
			}
			return "json";
		}

		protected internal void P() {
			H = null;
		}

		protected internal void B() {
		}
	}

	/// <summary>
	/// The path of a JSON stream ("/json/a/b"): k the live text, B adds a step, r drops the last, E sets the whole
	/// path, N tells whether it is a given path, x its length; y compares two paths, c tells whether a path is a
	/// repeat path, d whether a path matches a repeat path step for step.
	/// </summary>
	internal sealed class JsonPath {
		private readonly TextBuilder text = new TextBuilder();
		private readonly List<string> steps;
		private bool removePrefix;

		public JsonPath(PathStackSizes sizes) {
			steps = new List<string>(sizes.Capacity);
			Write();
		}

		public TextBuilder k() {
			return text;
		}

		public void B(string name) {
			steps.Add(name);
			Write();
		}

		public void r() {
			if(steps.Count > 0) {
				steps.RemoveAt(steps.Count - 1);
			}
			Write();
		}

		public void E(string path) {
			steps.Clear();
			steps.AddRange(JsonStreamBase.s(path, removePrefix).Substring(5).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
			Write();
		}

		public void o(bool removePrefix) {
			this.removePrefix = removePrefix;
		}

		public bool N(string path) {
			return y(text.ToString(), path);
		}

		public int x() {
			return text.k();
		}

		public override string ToString() {
			return text.ToString();
		}

		public static bool y(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool c(string path, bool removePrefix) {
			return path != null && path.IndexOf(JsonStreamBase.w, StringComparison.Ordinal) > 0;
		}

		public static bool d(string path, string pattern, bool removePrefix) {
			return path.Split('/').Length == pattern.Split('/').Length && MP.Lz(pattern, path, true);
		}

		private void Write() {
			text.G(0);
			text.vR("/json");
			foreach(string step in steps) {
				text.vR("/").vR(step);
			}
		}
	}

	/// <summary>
	/// The rows of a JSON stream being built: i opens a row at a path (Y the innermost open row's path, N whether one
	/// is open), W sets a value under a column name, o one named by its path under the row, M closes the innermost
	/// row, j all of them; C tells whether closed rows wait, h takes the next one's values and G is the layout of
	/// their columns; f sets the separator of path names, e starts afresh. v and agn are the stream's two modes.
	/// </summary>
	internal sealed class JsonRowBuilder {
		public static readonly int v = 0;
		public static readonly int agn = 1;

		private NameMap layout = new NameMap();
		private readonly List<KeyValuePair<string, RowValues>> open = new List<KeyValuePair<string, RowValues>>();
		private readonly Queue<RowValues> closed = new Queue<RowValues>();
		private string separator = "/";

		public void e() {
			layout = new NameMap();
			open.Clear();
			closed.Clear();
		}

		public void f(string separator) {
			this.separator = separator;
		}

		public void i(string path) {
			RowValues values = open.Count == 0 ? new RowValues() : new RowValues(open[open.Count - 1].Value);
			open.Add(new KeyValuePair<string, RowValues>(path, values));
		}

		public bool N() {
			return open.Count > 0;
		}

		public string Y() {
			return open.Count == 0 ? "" : open[open.Count - 1].Key;
		}

		public void W(string key, string column, string value) {
			if(open.Count == 0) {
				i(key);
			}
			object index = layout.f(column);
			if(index == null) {
				index = layout.Q();
				layout.B(column, index);
			}
			open[open.Count - 1].Value.J((int)index, value);
		}

		public void o(string path, string value) {
			string row = Y();
			string name = path.StartsWith(row + "/", StringComparison.OrdinalIgnoreCase) ? path.Substring(row.Length + 1) : path.Substring(path.LastIndexOf('/') + 1);
			W(path, name.Replace("/", separator), value);
		}

		public void M() {
			if(open.Count > 0) {
				closed.Enqueue(open[open.Count - 1].Value);
				open.RemoveAt(open.Count - 1);
			}
		}

		public void j() {
			while(open.Count > 0) {
				M();
			}
		}

		public bool C() {
			return closed.Count > 0;
		}

		public object h() {
			return closed.Dequeue();
		}

		public NameMap G() {
			return layout;
		}
	}

	/// <summary>
	/// The JSON reader of the streams: l(text) reads a document and fires the events of its handler (IJsonReaderEvents): q for
	/// "{", "[", a name (a value that is an array's item has the empty name), R for a value, n for the end of each (before the stack
	/// drops it). J is the depth of the stack, f the step at an index, G the number of items an array at an index
	/// has had; l() is the type of the last value (0 object, 1 array, 2 text, 3 number, 4 true/false, 5 null). Y
	/// takes "Name=Value" settings, b the validation flag, H starts afresh.
	/// </summary>
	internal sealed class JsonReader {
		private readonly IJsonReaderEvents handler;
		private readonly List<string> stack = new List<string>();
		private readonly List<int> counts = new List<int>();
		private readonly Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private bool validate;
		private int type;

		public JsonReader(IJsonReaderEvents handler) {
			this.handler = handler;
		}

		public void b(bool validate) {
			this.validate = validate;
		}

		public void Y(string setting) {
			int at = setting.IndexOf('=');
			settings[at < 0 ? setting : setting.Substring(0, at)] = at < 0 ? "" : setting.Substring(at + 1);
		}

		public void H() {
			settings.Clear();
			stack.Clear();
			counts.Clear();
			type = 0;
		}

		public int l() {
			return type;
		}

		public int J() {
			return stack.Count;
		}

		public string f(int index) {
			return index >= 0 && index < stack.Count ? stack[index] : "";
		}

		public int G(int index) {
			return index >= 0 && index < counts.Count ? counts[index] : 0;
		}

		public void l(char[] text, int offset, int length) {
			JsonTextReader json = new JsonTextReader(new StringReader(new string(text, offset, length)));
			json.DateParseHandling = DateParseHandling.None;
			json.FloatParseHandling = FloatParseHandling.Decimal;
			try {
				while(json.Read()) {
					switch(json.TokenType) {
						case JsonToken.StartObject:
							Count();
							Push("{");
							break;
						case JsonToken.StartArray:
							Count();
							Push("[");
							break;
						case JsonToken.PropertyName:
							Push((string)json.Value);
							break;
						case JsonToken.EndObject:
							End("}", 0);
							break;
						case JsonToken.EndArray:
							End("]", 1);
							break;
						case JsonToken.Comment:
							break;
						default:
							Value(json);
							break;
					}
				}
			} catch(JsonReaderException error) {
				throw new YL("500", "Invalid JSON: " + error.Message);
			}
		}

		private void Push(string step) {
			stack.Add(step);
			counts.Add(0);
			handler.q(step);
		}

		private void Pop() {
			stack.RemoveAt(stack.Count - 1);
			counts.RemoveAt(counts.Count - 1);
		}

		/// <summary>Counts an item of the array at the top of the stack; tells whether there is one.</summary>
		private bool Count() {
			if(stack.Count > 0 && stack[stack.Count - 1] == "[") {
				counts[counts.Count - 1]++;
				return true;
			}
			return false;
		}

		/// <summary>A value that is an item of an array gets the empty name.</summary>
		private void Item() {
			if(Count()) {
				Push("");
			}
		}

		private void Value(JsonTextReader json) {
			Item();
			switch(json.TokenType) {
				case JsonToken.String:
					type = 2;
					handler.R(JsonConvert.ToString((string)json.Value).Trim('"'));
					break;
				case JsonToken.Null:
				case JsonToken.Undefined:
					type = 5;
					handler.R(null);
					break;
				case JsonToken.Boolean:
					type = 4;
					handler.R((bool)json.Value ? "true" : "false");
					break;
				default:
					type = 3;
					handler.R(Convert.ToString(json.Value, System.Globalization.CultureInfo.InvariantCulture));
					break;
			}
			EndName();
		}

		private void End(string bracket, int closedType) {
			handler.n(bracket);
			Pop();
			type = closedType;
			EndName();
		}

		/// <summary>Ends the name (or array item) whose value just ended.</summary>
		private void EndName() {
			if(stack.Count > 0 && stack[stack.Count - 1] != "{" && stack[stack.Count - 1] != "[") {
				handler.n(stack[stack.Count - 1]);
				Pop();
			}
		}
	}

	/// <summary>
	/// A JSON schema node as JsonSchemaReader collects it: I its path, Y its name, A its reference, F its type, k its title, m its
	/// description, r its id, D its $schema, ady its required names, S its validation keywords and M its other
	/// values; its children: J properties, X items, h definitions, P dependent schemas, e allOf, u anyOf, v oneOf,
	/// g children, n contains, and w its dependent required names.
	/// </summary>
	internal sealed class JsonSchemaNode {
		public string I;
		public string Y;
		public string A;
		public string F;
		public string k;
		public string m;
		public string r;
		public string D;
		public SchemaNameList<string> ady;
		public KeyMap<string, string> S = new KeyMap<string, string>();
		public KeyMap<string, string> M = new KeyMap<string, string>();
		public SchemaNameList<JsonSchemaNode> J = new SchemaNameList<JsonSchemaNode>();
		public SchemaNameList<JsonSchemaNode> X = new SchemaNameList<JsonSchemaNode>();
		public SchemaNameList<JsonSchemaNode> h = new SchemaNameList<JsonSchemaNode>();
		public SchemaNameList<JsonSchemaNode> P = new SchemaNameList<JsonSchemaNode>();
		public SchemaNameList<JsonSchemaNode> e = new SchemaNameList<JsonSchemaNode>();
		public SchemaNameList<JsonSchemaNode> u = new SchemaNameList<JsonSchemaNode>();
		public SchemaNameList<JsonSchemaNode> v = new SchemaNameList<JsonSchemaNode>();
		public SchemaNameList<JsonSchemaNode> g = new SchemaNameList<JsonSchemaNode>();
		public SchemaNameList<JsonSchemaNode> n = new SchemaNameList<JsonSchemaNode>();
		public KeyMap<string, SchemaNameList<string>> w;
	}
}
