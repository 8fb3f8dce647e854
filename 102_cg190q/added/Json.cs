using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cg190q {
	/// <summary>
	/// Reads a JSON document into rows. Each element of the repeat path (v: e.g. "/json/items/"; an object there is
	/// one row) becomes a row whose columns are its fields, nested objects flattened as parent_child (o) and arrays
	/// kept as their JSON text; an aggregate path (i) keeps its node's JSON text under the aggregate's name. The element
	/// map (v) gives a path its column name; a mapped path outside the repeat path is read once and set on every row.
	/// The text comes in pieces (Y, already decoded, so the answer's content type q changes nothing) and is read when it has
	/// all come (v()); its rows are written to the context. o reads a whole text at once; t gives the rows of the last
	/// reading. oY names the format (JSON is read); oo and P take options the part's JSON reading does not use.
	/// </summary>
	internal sealed class JsonResponseReader {
		private readonly OperationContext context;
		private readonly StringBuilder text = new StringBuilder();
		private AVV aggregates = new AVV();
		private AVV elementMap = new AVV();
		private string repeatPath;
		private bool flatten = true;
		private string format = "json";
		private ASI<NamedValueRow> rows = new ASI<NamedValueRow>();

		public JsonResponseReader(OperationContext context) {
			this.context = context;
		}

		public void oo(bool value) { }
		public void P(bool value) { }
		public void oY(string value) { format = value; }
		public void o(bool value) { flatten = value; }
		public void q(string value) { }
		public void i(AVV paths) { aggregates = paths; }
		public void Y(string piece) { text.Append(piece); }
		public ASI<NamedValueRow> t() { return rows; }

		public void v(AVV map, string repeat, bool allFields) {
			elementMap = map;
			repeatPath = repeat;
		}

		/// <summary>Reads the text taken so far and writes its rows to the context.</summary>
		public void v() {
			Read(text.ToString(), "/json");
			text.Length = 0;
			foreach(NamedValueRow row in rows) {
				RowHelpers.W(row, context.OV());
				context.OD();
			}
		}

		/// <summary>Reads a whole document whose root is named root (its rows: t()).</summary>
		public void o(string document, string root) {
			repeatPath = root.TrimEnd('/') + "/";
			Read(document, root);
		}

		private void Read(string document, string root) {
			rows = new ASI<NamedValueRow>();
			if(document.Trim().Length == 0) {
				return;
			}
			if(!TextHelpers.ED(format, "json")) {
				throw new RQ("Format", nT.o("The format {0} is not read by this provider.", new object[] { format }));
			}
			JsonTextReader reader = new JsonTextReader(new StringReader(document));
			reader.DateParseHandling = DateParseHandling.None;
			reader.FloatParseHandling = FloatParseHandling.Decimal;
			JToken doc = JToken.ReadFrom(reader);
			string repeat = (repeatPath ?? root + "/").TrimEnd('/');
			NamedValueRow shared = EmptyRowFactory.M();
			foreach(KeyValuePair<string, object> entry in elementMap) {
				if(!entry.Key.StartsWith(repeat + "/", StringComparison.OrdinalIgnoreCase)) {
					JToken node = Select(doc, root, entry.Key);
					if(node != null) {
						shared.mK((string)entry.Value, Text(node));
					}
				}
			}
			JToken items = Select(doc, root, repeat);
			IEnumerable<JToken> elements = items is JArray ? (IEnumerable<JToken>)items.Children() : items != null ? new JToken[] { items } : new JToken[0];
			foreach(JToken element in elements) {
				NamedValueRow row = EmptyRowFactory.M();
				if(element is JObject) {
					Flatten((JObject)element, "", repeat, row);
				} else {
					row.mK(repeat.Substring(repeat.LastIndexOf('/') + 1), Text(element));
				}
				foreach(KeyValuePair<string, object> entry in elementMap) {
					if(entry.Key.StartsWith(repeat + "/", StringComparison.OrdinalIgnoreCase)) {
						JToken node = Select(element, repeat, entry.Key);
						if(node != null) {
							row.mK((string)entry.Value, Text(node));
						}
					}
				}
				TextHelpers.ks(shared, row, true);
				rows.Add(row);
			}
		}

		private void Flatten(JObject item, string prefix, string path, NamedValueRow row) {
			foreach(JProperty property in item.Properties()) {
				string name = prefix.Length == 0 ? property.Name : prefix + "_" + property.Name;
				string at = path + "/" + property.Name;
				object aggregate = aggregates.v(at);
				if(aggregate != null) {
					row.mK((string)aggregate, property.Value.ToString(Formatting.None));
				} else if(property.Value is JObject && flatten) {
					Flatten((JObject)property.Value, name, at, row);
				} else {
					row.mK(name, Text(property.Value));
				}
			}
		}

		/// <summary>The node at an absolute path ("/json/a/b") of a node that stands at base.</summary>
		private static JToken Select(JToken node, string basePath, string path) {
			string relative = path.TrimEnd('/');
			if(!relative.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)) {
				return null;
			}
			foreach(string name in relative.Substring(basePath.Length).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				node = node is JObject ? ((JObject)node)[name] : null;
				if(node == null) {
					return null;
				}
			}
			return node;
		}

		private static string Text(JToken node) {
			switch(node.Type) {
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.Boolean:
					return (bool)node ? "true" : "false";
				case JTokenType.Object:
				case JTokenType.Array:
					return node.ToString(Formatting.None);
				default:
					return Convert.ToString(((JValue)node).Value, CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>A reader of documents outside an operation's run: P gives the context its rows are read in.</summary>
	internal sealed class FVT {
		public OperationContext P() { return new OperationContext(EmptyRowFactory.M()); }
	}
}
