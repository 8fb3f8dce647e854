// The part's JSON readers (Newtonsoft.Json): JsonRowReader turns the elements at the request's JSON paths into rows; JsonEventParser walks an
// answer as events (containers opening and closing, values at their paths) for parsers such as HomeJsonParser to build rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace bs220P {
	/// <summary>
	/// Reads an answer (its characters come through g, l ends it) into rows of the context: one per element at each
	/// JSON path (q; "/json/a/b", arrays on the way are walked), named by their fields flattened ("cells_0_value"),
	/// with the values the element map names (paths inside the element or anywhere in the answer), the aggregates (I:
	/// a path's JSON text under a name) and "json:repeatelementname", the path's last name. With a sub path (s) each
	/// of an element's sub-elements makes the row, on top of the element's own fields.
	/// </summary>
	internal partial class JsonRowReader {
		public static readonly object aga = "info";
		private OperationContext context;
		private readonly StringBuilder text = new StringBuilder();
		private CxL aggregates = new CxL();
		private CxL elements = new CxL();
		private RtV<string> paths = new RtV<string>();
		private string subPath;

		public JsonRowReader() { }
		public JsonRowReader(OperationContext context) { this.context = context; }

		// The streaming reader's switches (info mode, text and type handling, content type): this reader reads the
		// whole answer at once, so they change nothing here.
		public void O(bool value) { }
		public void W(object mode) { }
		public void D(bool value) { }
		public void C(bool value) { }
		public void M(bool value) { }
		public void V(string contentType) { }

		public void I(CxL aggregates) { this.aggregates = aggregates; }
		public void s(string subPath) { this.subPath = subPath; }

		public void q(CxL elements, RtV<string> paths, bool repeat) {
			this.elements = elements;
			this.paths = paths;
		}

		public void g(char[] chars, int start, int length) { text.Append(chars, start, length); }

		public void l() {
			if (text.Length == 0) {
				return;
			}
			JToken answer = Parse(text.ToString());
			foreach (string path in paths) {
				string name = path.Substring(path.LastIndexOf('/') + 1);
				foreach (JToken element in Elements(answer, path)) {
					List<JToken> rows = new List<JToken>();
					if (!WK.hq(subPath)) {
						rows.AddRange(Elements(element, "/" + subPath.TrimStart('/').Substring(Math.Min(subPath.TrimStart('/').Length, path.TrimStart('/').Length)).TrimStart('/')));
					}
					if (rows.Count == 0) {
						rows.Add(null);
					}
					foreach (JToken sub in rows) {
						Record row = context.PJ();
						CxL map = new CxL();
						CgM values = new CgM();
						Flatten(element, "", map, values);
						if (sub != null) {
							Flatten(sub, "", map, values);
						}
						foreach (DictionaryEntry entry in elements) {
							string at = (string)entry.Key;
							JToken node = at.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase) ? Select(element, at.Substring(path.Length)) : Select(answer, at);
							// A path the answer lacks leaves the value another path of that name gave (a list's
							// totalCount, a sheet's totalRowCount): the element map is a Hashtable, read in no set order.
							if (node is JValue || !map.ContainsKey(entry.Value)) {
								Put(map, values, (string)entry.Value, node is JValue ? Text((JValue)node) : null);
							}
						}
						foreach (DictionaryEntry entry in aggregates) {
							JToken node = Select(element, (string)entry.Key);
							Put(map, values, (string)entry.Value, node == null ? null : node.ToString(Formatting.None));
						}
						row.JF(values);
						row.Jm(map);
						row.tP("json:repeatelementname", name);
						Emit();
					}
				}
			}
		}

		internal static JToken Parse(string json) {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				return JToken.ReadFrom(reader);
			}
		}

		/// <summary>The token at a path ("/json/a/b"; the leading "json" names the answer itself), null when absent.</summary>
		internal static JToken Select(JToken root, string path) {
			JToken node = root;
			foreach (string name in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (node == root && WK.hf(name, "json")) {
					continue;
				}
				node = node is JObject ? ((JObject)node).GetValue(name, StringComparison.OrdinalIgnoreCase) : null;
				if (node == null) {
					return null;
				}
			}
			return node;
		}

		// The elements at a path: arrays on the way and at its end are walked item by item.
		private static List<JToken> Elements(JToken root, string path) {
			List<JToken> nodes = new List<JToken> { root };
			foreach (string name in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (nodes.Count == 1 && nodes[0] == root && WK.hf(name, "json")) {
					continue;
				}
				List<JToken> next = new List<JToken>();
				foreach (JToken node in nodes) {
					foreach (JToken item in node is JArray ? (IEnumerable<JToken>)node : new JToken[] { node }) {
						JToken child = item is JObject ? ((JObject)item).GetValue(name, StringComparison.OrdinalIgnoreCase) : null;
						if (child != null) {
							next.Add(child);
						}
					}
				}
				nodes = next;
			}
			List<JToken> result = new List<JToken>();
			foreach (JToken node in nodes) {
				if (node is JArray) {
					result.AddRange(node);
				} else {
					result.Add(node);
				}
			}
			return result;
		}

		private static void Flatten(JToken node, string prefix, CxL map, CgM values) {
			if (node is JObject) {
				foreach (JProperty property in ((JObject)node).Properties()) {
					Flatten(property.Value, prefix.Length == 0 ? property.Name : prefix + "_" + property.Name, map, values);
				}
			} else if (node is JArray) {
				int index = 0;
				foreach (JToken item in node) {
					Flatten(item, prefix + "_" + index++, map, values);
				}
			} else if (prefix.Length > 0) {
				Put(map, values, prefix, Text((JValue)node));
			}
		}

		private static void Put(CxL map, CgM values, string name, string value) {
			map.B(name, values.Count);
			values.Add(value);
		}

		internal static string Text(JValue value) {
			if (value.Value == null) {
				return null;
			}
			return value.Type == JTokenType.Boolean ? ((bool)value.Value ? "true" : "false") : Convert.ToString(value.Value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The parser's state: B holds an error met while building rows (thrown when the answer ends).</summary>
	internal partial class Kt {
		public Exception B;
		protected readonly StringBuilder text = new StringBuilder();

		/// <summary>Adds text of the answer.</summary>
		public void q(string value) { text.Append(value); }
	}

	/// <summary>
	/// Walks an answer (its characters come through S or q, B ends it) as events: h for each container token ("{",
	/// "}", "[", "]") while the path still names the container, Z for each value (ake) at its path, and w when an
	/// object at a path ends or an array at a path starts. The path is akf.k(I) ("/json/a/b"; array items share their
	/// array's path). akd gathers rows of named values; akm is the context the rows go to.
	/// </summary>
	internal partial class JsonEventParser : Kt {
		protected internal OperationContext akm;
		protected internal Rows akd = new Rows();
		protected internal Path akf = new Path();
		protected internal List<string> I = new List<string> { "json" };
		protected internal string ake;

		public JsonEventParser() { }
		public JsonEventParser(OperationContext context) { akm = context; }

		public virtual void h(String txt) { }
		public virtual void w(String json) { }
		protected internal virtual void Z(String path, bool textPathField) { }
		protected internal virtual void o() { }

		public void S(char[] chars, int start, int length) { text.Append(chars, start, length); }

		/// <summary>Ends the answer: walks it and throws an error met on the way.</summary>
		public new void B() {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text.ToString()))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				Stack<bool> inObject = new Stack<bool>();
				while (reader.Read()) {
					switch (reader.TokenType) {
						case JsonToken.StartObject:
							h("{");
							inObject.Push(true);
							break;
						case JsonToken.StartArray:
							w(akf.k(I));
							h("[");
							inObject.Push(false);
							break;
						case JsonToken.PropertyName:
							I.Add((string)reader.Value);
							break;
						case JsonToken.EndObject:
							h("}");
							inObject.Pop();
							w(akf.k(I));
							Leave(inObject);
							break;
						case JsonToken.EndArray:
							h("]");
							inObject.Pop();
							Leave(inObject);
							break;
						default:
							ake = reader.Value == null ? null : JsonRowReader.Text(new JValue(reader.Value));
							Z(akf.k(I), false);
							Leave(inObject);
							break;
					}
				}
			}
			if (((Kt)this).B != null) {
				throw ((Kt)this).B;
			}
			ReadRows();
		}

		// A value that was a property's ends its name on the path.
		private void Leave(Stack<bool> inObject) {
			if (inObject.Count > 0 && inObject.Peek() && I.Count > 1) {
				I.RemoveAt(I.Count - 1);
			}
		}

		/// <summary>The path of names as text.</summary>
		internal sealed class Path {
			public string k(List<string> names) { return "/" + string.Join("/", names); }
		}

		/// <summary>
		/// Rows of named values: O(path, name, value) adds to the open row, U closes it, D tells whether a closed row is
		/// waiting, Y takes it (its values; J its names' indexes), r is the character names are joined with.
		/// </summary>
		internal sealed class Rows {
			private readonly Queue<object[]> closed = new Queue<object[]>();
			private CxL names = new CxL();
			private CgM values = new CgM();
			private CxL taken = new CxL();

			public void O(bool dotted) { }
			public void g(string path) { }
			public char r() { return '.'; }

			public void O(string path, string name, string value) {
				names.B(name, values.Count);
				values.Add(value);
			}

			public void U() {
				if (values.Count > 0) {
					closed.Enqueue(new object[] { values, names });
					values = new CgM();
					names = new CxL();
				}
			}

			public bool D() { return closed.Count > 0; }

			public CgM Y() {
				object[] row = closed.Dequeue();
				taken = (CxL)row[1];
				return (CgM)row[0];
			}

			public Hashtable J() { return taken; }
		}
	}

	/// <summary>A stack (the open folders): Y pushes, O is the top, B pops, l tells whether it is empty, V empties it.</summary>
	internal partial class RowStack {
		private readonly Stack<object> items = new Stack<object>();
		public void Y(object item) { items.Push(item); }
		public object O() { return items.Peek(); }
		public object B() { return items.Pop(); }
		public bool l() { return items.Count == 0; }
		public void V() { items.Clear(); }
	}

	internal partial class WK {
		/// <summary>The paths, as a list (empty entries left out).</summary>
		public static RtV<string> sY(string[] paths) {
			RtV<string> list = new RtV<string>();
			foreach (string path in paths) {
				if (!hq(path.Trim())) {
					list.Add(path.Trim());
				}
			}
			return list;
		}

		/// <summary>Copies a row's named values (and its column values, by name) into another.</summary>
		public static void yw(Record from, Record to, bool withValues) {
			foreach (string name in from.PQ()) {
				for (int i = 0; i < from.PQ(name); i++) {
					to.eP(name, from.tL(name, i), i);
				}
			}
			foreach (object name in from.PS().Keys) {
				if (to.PQ((string)name) == 0) {
					to.tP((string)name, from.Pi((string)name));
				}
			}
		}
	}
}
