using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fm220u {
	/// <summary>
	/// Reads a JSON answer into the context's records. With a reader of the whole answer (yE) the answer becomes one
	/// record whose names are the values' paths (names joined by the separator yC sets, array items as "[i]"), and
	/// the reader gets it. Otherwise each element at the repeat path (l) becomes a row, its values named by their
	/// path under the element ("a/b"); an array at one of the sub-repeat paths (Z) makes a row per item (with the
	/// element's values), values at the paging paths go into every row under their names, and the aggregate paths
	/// (yS) put the JSON text of their value into the row. The rows share one layout and are handed on through the
	/// context (jS, jT). The text comes whole (l(text)) or in pieces (r) ended by K.
	/// </summary>
	internal sealed class JsonRowReader {
		/// <summary>The reader's JSON mode (P).</summary>
		public static readonly int aak = 1;

		private readonly OperationContext context;
		private readonly NameMap layout = new NameMap();
		private readonly StringBuilder pending = new StringBuilder();
		private NameMap pagingPaths = new NameMap();
		private NameMap aggregatePaths = new NameMap();
		private readonly List<string> subRepeatPaths = new List<string>();
		private string repeatPath = "/json";
		private string separator = "/";
		private IAnswerReader reader;

		// Settings the callers give (the mode, the element order, raw values, the depth, the content type and the
		// flags E, x, yF and l's third value): this reader reads every JSON answer the same way under each of them.
		private int mode = aak;
		private bool pushElementOrder;
		private bool rawValues;
		private bool flagE;
		private bool flagX;
		private bool flagF;
		private int depth = -1;
		private string contentType = "application/json";

		public JsonRowReader(OperationContext context) {
			this.context = context;
		}

		public void P(int mode) {
			this.mode = mode;
		}

		public void yg(bool pushElementOrder) {
			this.pushElementOrder = pushElementOrder;
		}

		public void i(bool rawValues) {
			this.rawValues = rawValues;
		}

		public void E(bool value) {
			flagE = value;
		}

		public void x(bool value) {
			flagX = value;
		}

		public void yF(bool value) {
			flagF = value;
		}

		public void yO(int depth) {
			this.depth = depth;
		}

		public void B(string contentType) {
			this.contentType = contentType;
		}

		public void yC(char separator) {
			this.separator = separator.ToString();
		}

		public void yE(IAnswerReader reader) {
			this.reader = reader;
		}

		public void yS(NameMap aggregates) {
			aggregatePaths = aggregates;
		}

		public void Z(ItemCollection<string> paths) {
			subRepeatPaths.Clear();
			foreach(string path in paths) {
				subRepeatPaths.Add(Relative(path));
			}
		}

		public void l(NameMap paging, string repeatElementPath, bool flag) {
			pagingPaths = paging;
			repeatPath = repeatElementPath ?? "/json";
		}

		public void r(char[] text, int offset, int length) {
			pending.Append(text, offset, length);
		}

		public void K() {
			l(pending.ToString());
			pending.Length = 0;
		}

		/// <summary>Reads a whole answer; an empty one gives nothing.</summary>
		public void l(string text) {
			if(string.IsNullOrWhiteSpace(text)) {
				return;
			}
			JToken root;
			try {
				JsonTextReader json = new JsonTextReader(new StringReader(text));
				json.DateParseHandling = DateParseHandling.None;
				json.FloatParseHandling = FloatParseHandling.Decimal;
				root = JToken.ReadFrom(json);
			} catch(JsonException error) {
				throw FormattedErrors.c("500", "{0} Expected json, but could not parse the response.", new object[] { error.Message });
			}
			if(reader != null) {
				RowValues values = new RowValues();
				Flatten(root, "", values, false);
				Hand(values);
				reader.C(context);
				return;
			}
			List<KeyValuePair<string, string>> paging = new List<KeyValuePair<string, string>>();
			foreach(KeyValuePair<string, object> path in pagingPaths) {
				JToken value = Select(root, Relative(path.Key));
				if(value != null && value.Type != JTokenType.Null) {
					paging.Add(new KeyValuePair<string, string>((string)path.Value, Text(value)));
				}
			}
			// All rows are read before the first is handed on, so the layout they share is whole by then.
			List<RowValues> rows = new List<RowValues>();
			foreach(JToken element in Elements(root, repeatPath)) {
				foreach(RowValues values in Rows(element, "")) {
					foreach(KeyValuePair<string, object> path in aggregatePaths) {
						JToken value = Select(element, Under(Relative(path.Key), Relative(repeatPath)));
						if(value != null) {
							Set(values, (string)path.Value, value.ToString(Formatting.None));
						}
					}
					foreach(KeyValuePair<string, string> value in paging) {
						Set(values, value.Key, value.Value);
					}
					rows.Add(values);
				}
			}
			foreach(RowValues values in rows) {
				Hand(values);
				context.jT();
			}
		}

		/// <summary>The part of a path under a parent path (the whole path when it is not under it).</summary>
		private static string Under(string path, string parent) {
			string prefix = parent.TrimEnd('/');
			return prefix.Length > 0 && path.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase) ? path.Substring(prefix.Length + 1) : path;
		}

		private void Hand(RowValues values) {
			Record record = context.jS();
			record.vg(true);
			record.vU(layout);
			record.vL(values);
		}

		/// <summary>The rows of an element: its values, times the items of each sub-repeat array under it.</summary>
		private List<RowValues> Rows(JToken node, string prefix) {
			RowValues values = new RowValues();
			List<KeyValuePair<string, JArray>> repeats = new List<KeyValuePair<string, JArray>>();
			if(node is JObject) {
				foreach(JProperty property in ((JObject)node).Properties()) {
					string path = prefix + property.Name;
					if(property.Value is JArray && IsSubRepeat(path)) {
						repeats.Add(new KeyValuePair<string, JArray>(path, (JArray)property.Value));
					} else {
						Flatten(property.Value, path, values, true);
					}
				}
			} else {
				Flatten(node, prefix.TrimEnd('/'), values, true);
			}
			List<RowValues> rows = new List<RowValues> { values };
			foreach(KeyValuePair<string, JArray> repeat in repeats) {
				List<RowValues> expanded = new List<RowValues>();
				foreach(RowValues row in rows) {
					if(repeat.Value.Count == 0) {
						expanded.Add(row);
						continue;
					}
					foreach(JToken child in repeat.Value) {
						foreach(RowValues childRow in Rows(child, repeat.Key + "/")) {
							RowValues merged = new RowValues(row);
							for(int i = 0; i < childRow.Count; i++) {
								if(childRow[i] != null) {
									merged.J(i, childRow[i]);
								}
							}
							expanded.Add(merged);
						}
					}
				}
				rows = expanded;
			}
			return rows;
		}

		private bool IsSubRepeat(string path) {
			string full = (Relative(repeatPath).TrimEnd('/') + "/" + path).TrimStart('/');
			return subRepeatPaths.Exists(p => MP.Bg(p.Trim('/'), full));
		}

		/// <summary>
		/// Puts a value and the values under it into the row. In rows objects are walked ("a/b"), an array of objects
		/// by its first item (under the array's name: "summary/answered") and another array is kept as its JSON text;
		/// for a whole answer every array item is walked ("a[0]").
		/// </summary>
		private void Flatten(JToken node, string path, RowValues values, bool rows) {
			if(node is JObject) {
				foreach(JProperty property in ((JObject)node).Properties()) {
					Flatten(property.Value, path.Length == 0 ? property.Name : path + separator + property.Name, values, rows);
				}
			} else if(node is JArray) {
				JArray array = (JArray)node;
				if(rows) {
					if(array.Count > 0 && array[0] is JObject) {
						Flatten(array[0], path, values, rows);
					} else {
						Set(values, path, node.ToString(Formatting.None));
					}
					return;
				}
				for(int i = 0; i < array.Count; i++) {
					Flatten(array[i], path + "[" + i + "]", values, rows);
				}
			} else if(path.Length > 0) {
				Set(values, path, Text(node));
			}
		}

		private void Set(RowValues values, string name, string value) {
			object index = layout.f(name);
			if(index == null) {
				index = layout.Q();
				layout.B(name, index);
			}
			values.J((int)index, value);
		}

		private static string Text(JToken value) {
			JValue plain = value as JValue;
			if(plain == null) {
				return value.ToString(Formatting.None);
			}
			if(plain.Value == null) {
				return null;
			}
			if(plain.Value is bool) {
				return (bool)plain.Value ? "true" : "false";
			}
			return Convert.ToString(plain.Value, CultureInfo.InvariantCulture);
		}

		/// <summary>A path without its "/json" root ("/json/data/" gives "data/").</summary>
		private static string Relative(string path) {
			string relative = (path ?? "").Trim();
			if(relative.StartsWith("/json", StringComparison.OrdinalIgnoreCase)) {
				relative = relative.Substring(5);
			}
			return relative.TrimStart('/');
		}

		private static JToken Select(JToken root, string path) {
			JToken node = root;
			foreach(string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				JObject parent = node as JObject;
				node = parent == null ? null : parent.GetValue(name, StringComparison.OrdinalIgnoreCase);
				if(node == null) {
					return null;
				}
			}
			return node;
		}

		/// <summary>The elements at a path: the items of an array there, or the object itself.</summary>
		private static IEnumerable<JToken> Elements(JToken root, string path) {
			JToken node = Select(root, Relative(path));
			if(node is JArray) {
				return (JArray)node;
			}
			return node is JObject ? new JToken[] { node } : new JToken[0];
		}
	}
}
