using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace rto220B {
	/// <summary>
	/// Reads a JSON response into rows of a context. The paths are "/json/..." ("/json" is the document; a name steps
	/// into an object's property, "[n]" to the n-th item of an array, and a step into an array steps into each of its
	/// items). Each item at the repeated path (each element of the array found there, or the object itself) is a row:
	/// its values by name (an object's properties as name_property, an array of values as one comma-separated value,
	/// the first item of an array of objects as name_property), the element maps (y: a path under the repeated path to
	/// a name), the aggregates (S: a path to a name, the part of the document as XML when f("XML") was set, else as
	/// JSON) and the document maps (given to j: a path from the document to a name, on every row). Each row is written
	/// to the context's row and committed (Wx), or handed to the receiver (T) that commits it; K keeps the rows, x
	/// counts them. a reads rows without committing them; a stream (Q, then n with parts of the text, M at the end)
	/// reads the objects of a JSON array as they come.
	/// </summary>
	internal class JsonResponseReader {
		public static readonly int N = 1;

		private readonly OperationContext context;
		private readonly paJ<NamedValueItem> rows = new paJ<NamedValueItem>();
		private readonly StringBuilder stream = new StringBuilder();
		private OrderedNameMap aggregates = new OrderedNameMap();
		private OrderedNameMap elementMaps = new OrderedNameMap();
		private string aggregateFormat = "JSON";
		private string contentType;
		private string streamPath = "/json";
		private IResponseRowHandler receiver;

		public JsonResponseReader(OperationContext context) {
			this.context = context;
		}

		public void L(string contentType) {
			this.contentType = contentType;
		}

		public void S(OrderedNameMap aggregates) {
			this.aggregates = aggregates;
		}

		public void y(OrderedNameMap elementMaps) {
			this.elementMaps = elementMaps;
		}

		public void f(string format) {
			aggregateFormat = format;
		}

		/// <summary>The way names are given (N: as the document has them, the only way here).</summary>
		public void R(int naming) {
		}

		/// <summary>Options of the reader the provider's stream and its pages set; rows are read the same way with any of them.</summary>
		public void g(bool value) {
		}

		public void Q(bool value) {
		}

		public void C(bool value) {
		}

		public void w(bool value) {
		}

		public void d(int pageSize) {
		}

		public void T(IResponseRowHandler receiver) {
			this.receiver = receiver;
		}

		public int x() {
			return rows.Jc();
		}

		public paJ<NamedValueItem> K() {
			return rows;
		}

		/// <summary>Reads the rows at a path and commits them (or hands them to the receiver).</summary>
		public void j(string text, OrderedNameMap documentMaps, string path, bool commit) {
			Read(text, documentMaps, path, true);
		}

		/// <summary>Reads the rows at a path; the receiver sees each, none is committed here.</summary>
		public void a(string text, string path) {
			Read(text, null, path.StartsWith("/json") ? path : "/json" + path, false);
		}

		/// <summary>Starts a stream: its element maps and the path of its items.</summary>
		public void Q(OrderedNameMap elementMaps, string path, bool items) {
			this.elementMaps = elementMaps;
			streamPath = path;
		}

		/// <summary>Takes a part of a streamed JSON array; each whole object in it is a row.</summary>
		public void n(string text) {
			stream.Append(text);
			foreach(string item in TakeObjects(false)) {
				Emit(Row(Parse(item), streamPath, null, null), true);
			}
		}

		/// <summary>Ends a stream: what is left that is a whole object is a row.</summary>
		public void M() {
			foreach(string item in TakeObjects(true)) {
				Emit(Row(Parse(item), streamPath, null, null), true);
			}
			if(receiver != null) {
				receiver.s(rows);
			}
		}

		private void Read(string text, OrderedNameMap documentMaps, string path, bool commit) {
			if(TextHelpers.lk(text) || (contentType != null && contentType.IndexOf("json", StringComparison.OrdinalIgnoreCase) < 0 && !LooksLikeJson(text))) {
				return;
			}
			JToken document;
			try {
				document = Parse(text);
			} catch(JsonException error) {
				throw new ProviderException("500", "Invalid JSON markup: " + error.Message);
			}
			foreach(JToken item in Items(document, path)) {
				Emit(Row(item, path, document, documentMaps), commit);
			}
			if(receiver != null) {
				receiver.s(rows);
			}
		}

		private void Emit(NamedValueItem row, bool commit) {
			rows.Add(row);
			if(context == null) {
				return;
			}
			if(commit || receiver != null) {
				context.WI().WM("*");
				TextHelpers.Cx(row, context.WI(), true);
			}
			if(receiver != null) {
				receiver.k(context);
			} else if(commit) {
				context.Wx();
			}
		}

		private NamedValueItem Row(JToken item, string path, JToken document, OrderedNameMap documentMaps) {
			NamedValueItem row = new dSO();
			Flatten(item, "", row);
			foreach(System.Collections.DictionaryEntry map in elementMaps) {
				string relative = Relative((string)map.Key, path);
				if(relative != null) {
					JToken value = First(item, relative);
					if(value != null) {
						row.Jo((string)map.Value, Text(value));
					}
				}
			}
			foreach(System.Collections.DictionaryEntry map in aggregates) {
				string relative = Relative((string)map.Key, path);
				if(relative != null) {
					JToken value = First(item, relative);
					if(value != null) {
						row.Jo((string)map.Value, Aggregate(relative, value));
					}
				}
			}
			if(documentMaps != null && document != null) {
				foreach(System.Collections.DictionaryEntry map in documentMaps) {
					List<JToken> found = Items(document, (string)map.Key, false);
					if(found.Count > 0 && found[0] != null) {
						row.Jo((string)map.Value, Text(found[0]));
					}
				}
			}
			return row;
		}

		private static void Flatten(JToken item, string prefix, NamedValueItem row) {
			JObject values = item as JObject;
			if(values == null) {
				row.Jo(prefix.Length == 0 ? "value" : prefix.TrimEnd('_'), Text(item));
				return;
			}
			foreach(JProperty property in values.Properties()) {
				string name = prefix + property.Name;
				JToken value = property.Value;
				if(value is JObject) {
					Flatten(value, name + "_", row);
				} else if(value is JArray) {
					JArray array = (JArray)value;
					if(array.Count > 0 && array[0] is JObject) {
						Flatten(array[0], name + "_", row);
					} else {
						List<string> texts = new List<string>();
						foreach(JToken element in array) {
							texts.Add(Text(element));
						}
						row.Jo(name, string.Join(",", texts.ToArray()));
					}
				} else {
					row.Jo(name, Text(value));
				}
			}
		}

		private string Aggregate(string relative, JToken value) {
			if(!TextHelpers.vs(aggregateFormat, "XML")) {
				return value.ToString(Newtonsoft.Json.Formatting.None);
			}
			string[] steps = relative.Split('/');
			string name = XmlConvert.EncodeLocalName(steps[steps.Length - 1]);
			XmlDocument xml = JsonConvert.DeserializeXmlNode(new JObject(new JProperty(name, value)).ToString(Newtonsoft.Json.Formatting.None), "root");
			return xml.DocumentElement.InnerXml;
		}

		internal static JToken Parse(string text) {
			using(JsonTextReader reader = new JsonTextReader(new StringReader(text))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				return JToken.ReadFrom(reader);
			}
		}

		/// <summary>A value as text: a string or number as it is, true/false, null for null, else its JSON.</summary>
		internal static string Text(JToken value) {
			if(value == null || value.Type == JTokenType.Null) {
				return null;
			}
			if(value.Type == JTokenType.Boolean) {
				return (bool)value ? "true" : "false";
			}
			if(value is JValue) {
				return Convert.ToString(((JValue)value).Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			return value.ToString(Newtonsoft.Json.Formatting.None);
		}

		/// <summary>The items of a repeated path: the elements of the array found there, else what is found.</summary>
		private static List<JToken> Items(JToken document, string path) {
			return Items(document, path, true);
		}

		internal static List<JToken> Items(JToken document, string path, bool expand) {
			List<JToken> current = new List<JToken> { document };
			string[] steps = path.Trim('/').Split('/');
			for(int i = 1; i < steps.Length; i++) {
				current = Step(current, steps[i]);
			}
			if(!expand) {
				return current;
			}
			List<JToken> items = new List<JToken>();
			foreach(JToken token in current) {
				if(token is JArray) {
					items.AddRange(token.Children());
				} else if(token != null && token.Type != JTokenType.Null) {
					items.Add(token);
				}
			}
			return items;
		}

		private static List<JToken> Step(List<JToken> current, string step) {
			List<JToken> next = new List<JToken>();
			foreach(JToken token in current) {
				if(step.StartsWith("[") && step.EndsWith("]")) {
					int index = TextHelpers.vY(step.Substring(1, step.Length - 2), 0) - 1;
					List<JToken> children = new List<JToken>(token is JObject ? ((JObject)token).PropertyValues() : token.Children());
					if(index >= 0 && index < children.Count) {
						next.Add(children[index]);
					}
				} else if(token is JArray) {
					next.AddRange(Step(new List<JToken>(token.Children()), step));
				} else if(token is JObject && ((JObject)token)[step] != null) {
					next.Add(((JObject)token)[step]);
				}
			}
			return next;
		}

		private static JToken First(JToken item, string relative) {
			List<JToken> found = Items(item, "/json" + relative, false);
			return found.Count > 0 ? found[0] : null;
		}

		/// <summary>A map's path under the repeated path ("/user/id" for "/json/statuses/user/id"), or null.</summary>
		private static string Relative(string path, string repeated) {
			return path.StartsWith(repeated + "/", StringComparison.OrdinalIgnoreCase) ? path.Substring(repeated.Length) : null;
		}

		private static bool LooksLikeJson(string text) {
			string start = text.TrimStart();
			return start.StartsWith("{") || start.StartsWith("[");
		}

		/// <summary>Takes the whole objects at the start of the stream's text (past any '[' and ',').</summary>
		private List<string> TakeObjects(bool end) {
			List<string> items = new List<string>();
			string text = stream.ToString();
			int position = 0;
			while(true) {
				while(position < text.Length && (text[position] == '[' || text[position] == ',' || text[position] == ']' || char.IsWhiteSpace(text[position]))) {
					position++;
				}
				if(position >= text.Length || text[position] != '{') {
					break;
				}
				int close = Close(text, position);
				if(close < 0) {
					break;
				}
				items.Add(text.Substring(position, close - position + 1));
				position = close + 1;
			}
			stream.Remove(0, end ? text.Length : position);
			return items;
		}

		private static int Close(string text, int start) {
			int depth = 0;
			bool quoted = false;
			for(int i = start; i < text.Length; i++) {
				char c = text[i];
				if(quoted) {
					if(c == '\\') {
						i++;
					} else if(c == '"') {
						quoted = false;
					}
				} else if(c == '"') {
					quoted = true;
				} else if(c == '{' || c == '[') {
					depth++;
				} else if(c == '}' || c == ']') {
					depth--;
					if(depth == 0) {
						return i;
					}
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// Walks a JSON document (y parses it): c selects a path ("/json/resources/[1]/[2]", "[n]" being the n-th property
	/// or item), U tells whether a path is missing, C gives the selected value as JSON text, q its name, y() counts its
	/// properties or items.
	/// </summary>
	internal sealed class JsonPathReader : IDisposable {
		private JToken document;
		private JToken selected;

		/// <summary>Options of the reader ("ReturnRawString=False"); values come back as JSON text with any of them.</summary>
		public void x(string option) {
		}

		public void F(bool value) {
		}

		public void y(string text) {
			document = JsonResponseReader.Parse(text);
			selected = document;
		}

		public void c(string path) {
			List<JToken> found = JsonResponseReader.Items(document, path, false);
			if(found.Count == 0) {
				throw new ProviderException("500", "The path [" + path + "] is not in the document.");
			}
			selected = found[0];
		}

		public bool U(string path) {
			return document == null || JsonResponseReader.Items(document, path, false).Count == 0;
		}

		public string C() {
			return selected.ToString(Newtonsoft.Json.Formatting.None);
		}

		public int y() {
			return selected is JContainer ? ((JContainer)selected).Count : 0;
		}

		public string q() {
			return selected.Parent is JProperty ? ((JProperty)selected.Parent).Name : "";
		}

		public void Dispose() {
			document = null;
			selected = null;
		}
	}

	/// <summary>
	/// Builds a JSON document from paths (R: "/json/event/type" and the value's JSON text as it is given, so the text
	/// goes in unchanged); ToString gives the document under "/json".
	/// </summary>
	internal sealed class JsonDocumentBuilder {
		private readonly Node root = new Node();

		public void R(string path, string value) {
			Node node = root;
			string[] steps = path.Trim('/').Split('/');
			for(int i = 1; i < steps.Length; i++) {
				Node child;
				if(!node.Children.TryGetValue(steps[i], out child)) {
					child = new Node();
					node.Children.Add(steps[i], child);
					node.Order.Add(steps[i]);
				}
				node = child;
			}
			node.Value = value;
		}

		public override string ToString() {
			return root.ToString();
		}

		private sealed class Node {
			public readonly Dictionary<string, Node> Children = new Dictionary<string, Node>();
			public readonly List<string> Order = new List<string>();
			public string Value;

			public override string ToString() {
				if(Value != null) {
					return Value;
				}
				StringBuilder text = new StringBuilder("{");
				foreach(string name in Order) {
					if(text.Length > 1) {
						text.Append(',');
					}
					text.Append(JsonConvert.ToString(name)).Append(':').Append(Children[name].ToString());
				}
				return text.Append('}').ToString();
			}
		}
	}

	/// <summary>
	/// Reads an XML response into rows (d: the elements at a path; each row holds its child elements' texts by name and
	/// their attributes as name@attribute); I gives the rows.
	/// </summary>
	internal sealed class XmlResponseReader {
		private readonly paJ<NamedValueItem> rows = new paJ<NamedValueItem>();

		public XmlResponseReader(OperationContext context) {
		}

		public void d(string text, string path) {
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);
			foreach(XmlNode element in document.SelectNodes(path)) {
				NamedValueItem row = new dSO();
				foreach(XmlNode child in element.ChildNodes) {
					if(child is XmlElement) {
						row.Jo(child.Name, child.InnerText);
						foreach(XmlAttribute attribute in child.Attributes) {
							row.Jo(child.Name + "@" + attribute.Name, attribute.Value);
						}
					}
				}
				rows.Add(row);
			}
		}

		public paJ<NamedValueItem> I() {
			return rows;
		}
	}
}
