using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace djo250e {
	/// <summary>The text sink a request writes a response's characters to (JsonRowReader, GGL): lE takes characters, b ends.</summary>
	internal interface ITextSink {
		void lE(char[] buffer, int offset, int count);

		void b();
	}

	/// <summary>What takes the pages of rows a JsonRowReader pushes (GGw, GGS).</summary>
	internal interface IRowPageSink {
		void YT(jjh<NamedValues> rows);
	}

	/// <summary>
	/// The JSON-to-rows reader of the GGG operations (GGw, GGS): it takes a document's text (M, or lE from a
	/// request), and at its end (e) hands the rows to its handler (Mf) in pages (ME): each element of a repeat
	/// element (L; the root when none is given) is a row, its leaves named by their path below it joined with the
	/// path delimiter (Mj), arrays and objects that no path reaches as their JSON text. j gives the values found at
	/// the element map's paths.
	/// </summary>
	internal class JsonRowReader : ITextSink {
		/// <summary>The primitive collection mode when none is given: arrays of values as their JSON text.</summary>
		public static string Q = "aggregate";

		/// <summary>The aggregate format when none is given.</summary>
		public static string agg = "json";

		private readonly StringBuilder text = new StringBuilder();
		private readonly QxM<string, QMz<string>> results = new QxM<string, QMz<string>>();
		private IRowPageSink handler;
		private ResponseStatusChecker statusChecker;
		private int pageSize = 1000;
		private string pushPrefix = "";
		private char pathDelimiter = '_';
		private QzL elementMap = new QzL();
		private jjh<string> repeatElements = new jjh<string>();

		public JsonRowReader(OperationContext operation) {
		}

		/// <summary>Sets the handler of the rows.</summary>
		public void Mf(IRowPageSink value) {
			handler = value;
		}

		/// <summary>Sets how many rows a page holds.</summary>
		public void ME(int value) {
			pageSize = value > 0 ? value : 1000;
		}

		/// <summary>Sets the prefix of the names of the values a row holds.</summary>
		public void R(string value) {
			pushPrefix = value ?? "";
		}

		/// <summary>Sets the character that joins the parts of a value's path into its name.</summary>
		public void Mj(char value) {
			pathDelimiter = value;
		}

		/// <summary>Sets how arrays of values are pushed (JsonRowReader.Q: as their JSON text).</summary>
		public void x(string value) {
			if (!string.Equals(value, Q, StringComparison.OrdinalIgnoreCase)) {
				throw new NotSupportedException("The primitive collection mode " + value + " is not here; arrays of values come as their JSON text.");
			}
		}

		/// <summary>Sets the checker of the response's status (ResponseStatusChecker), which reads the document too.</summary>
		public void B(ResponseStatusChecker value) {
			statusChecker = value;
		}

		/// <summary>Takes the response's content type (the document is read as JSON whatever it says).</summary>
		public void a(string contentType) {
		}

		/// <summary>Sets the paths whose values j gives (path to name), the repeat elements, and whether every tag of them is read.</summary>
		public void L(QzL elementMap, jjh<string> repeatElements, bool allTags) {
			this.elementMap = elementMap;
			this.repeatElements = repeatElements;
		}

		// The reader's other settings: the values its callers give by default need no work here (O, MP, MB, P,
		// Mt and GGS's d, t, y are taken as given: every value comes as its text, parents are not indexed); any
		// other value of the rest is refused, as its reading is not here.
		public void O(bool vectorItems) { }
		public void Md(bool repeatElementOrder) { Default("pushrepeatelementorder", repeatElementOrder, false); }
		public void P(bool pushName, string attributeName) { Default("pushrepeatelementname", pushName, false); }
		public void MP(bool pushIfMissingSubRepeat) { }
		public void MM(QzL elementArrayMap) { Default("elementarraymappath", elementArrayMap.k() > 0, false); }
		public void MU(int flattenDepth) { Default("flattenrepeatelementdepth", flattenDepth != -1, false); }
		public void MO(QzL aggregateMap) { Default("aggregatepath", aggregateMap.k() > 0, false); }
		public void Mh(string aggregateFormat) { Default("aggregateformat", !string.Equals(aggregateFormat, agg, StringComparison.OrdinalIgnoreCase), false); }
		public void Ma(QzL delimitedMap) { Default("delimitedpath", delimitedMap.k() > 0, false); }
		public void MB(string fieldDelimiter) { }
		public void S(int maxArrayDepth) { Default("maxarraydepth", maxArrayDepth != -1, false); }
		public void My(bool includeZeroIndexes) { Default("includezeroindexes", includeZeroIndexes, false); }
		public void MN(jjh<string> subRepeatElements) { Default("subrepeatelement", subRepeatElements.Count > 0, false); }
		public void P(bool indexParentNodes) { }
		public void Mt(bool trimStartingParentIndexes) { }
		public void MR(bool pushEmptyArrayObjects) { Default("pushemptyarrayobjects", pushEmptyArrayObjects, false); }
		public void MC(bool pushMissingArrayElements) { Default("pushmissingarrayelements", pushMissingArrayElements, false); }
		public void d(bool value) { }
		public void t(bool value) { }
		public void y(bool value) { }

		private static void Default(string setting, bool value, bool byDefault) {
			if (value != byDefault) {
				throw new NotSupportedException("The JSON reader setting " + setting + " is not here.");
			}
		}

		public void lE(char[] buffer, int offset, int count) {
			text.Append(buffer, offset, count);
		}

		/// <summary>A request ended its response: the document is read (as e).</summary>
		public void b() {
			e();
		}

		/// <summary>Takes (part of) the document's text.</summary>
		public void M(string value) {
			text.Append(value);
		}

		/// <summary>The document ends: its rows are pushed, and the element map's values kept for j.</summary>
		public void e() {
			if (text.Length == 0) {
				return;
			}
			string document = text.ToString();
			text.Clear();
			JsonDocument parsed;
			try {
				parsed = JsonDocument.Parse(document);
			} catch (JsonException ex) {
				throw new LO(new ErrorRecord(ErrorSource.DATA_SOURCE, "The document is not valid JSON: " + ex.Message));
			}
			using (parsed) {
				JsonElement root = parsed.RootElement;
				if (statusChecker != null) {
					statusChecker.L(root);
				}
				QzQ names = TextUtil.ro(elementMap);
				while (names.Uh()) {
					string path = (string)names.UG();
					string name = (string)elementMap.x(path);
					QMz<string> values = new QMz<string>();
					foreach (JsonElement found in Find(root, path)) {
						values.Add(Text(found));
					}
					if (values.Size() > 0) {
						results.w(name, values);
					}
				}
				jjh<NamedValues> page = new jjh<NamedValues>();
				if (repeatElements.Count == 0) {
					Rows(root, "", page);
				}
				foreach (string path in repeatElements) {
					foreach (JsonElement found in Find(root, path)) {
						Rows(found, LastName(path), page);
					}
				}
				if (page.Count > 0 && handler != null) {
					handler.YT(page);
				}
			}
		}

		/// <summary>The values found at the element map's paths, by their names.</summary>
		public QxM<string, QMz<string>> j() {
			return results;
		}

		private void Rows(JsonElement element, string name, jjh<NamedValues> page) {
			if (element.ValueKind == JsonValueKind.Array) {
				foreach (JsonElement item in element.EnumerateArray()) {
					Row(item, name, page);
				}
			} else {
				Row(element, name, page);
			}
		}

		private void Row(JsonElement element, string name, jjh<NamedValues> page) {
			NamedValues row = new NamedValues();
			if (element.ValueKind == JsonValueKind.Object) {
				Leaves(element, "", row);
			} else {
				row.sY(pushPrefix + (name.Length == 0 ? "value" : name), Text(element));
			}
			page.Add(row);
			if (page.Count >= pageSize && handler != null) {
				handler.YT(new jjh<NamedValues>(page));
				page.Clear();
			}
		}

		private void Leaves(JsonElement element, string path, NamedValues row) {
			foreach (JsonProperty property in element.EnumerateObject()) {
				string name = path.Length == 0 ? property.Name : path + pathDelimiter + property.Name;
				if (property.Value.ValueKind == JsonValueKind.Object) {
					Leaves(property.Value, name, row);
				} else {
					row.sY(pushPrefix + name, Text(property.Value));
				}
			}
		}

		/// <summary>A value's text: a string as it is, null as null, anything else as its JSON text.</summary>
		internal static string Text(JsonElement element) {
			switch (element.ValueKind) {
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Null:
				case JsonValueKind.Undefined:
					return null;
				default:
					return element.GetRawText();
			}
		}

		/// <summary>
		/// The elements a path reaches: "$.a.b" or "$.a[*].b" (JSONPath) or "/json/a/b" (XPath form); an array on
		/// the way stands for each of its items.
		/// </summary>
		internal static List<JsonElement> Find(JsonElement root, string path) {
			List<JsonElement> found = new List<JsonElement> { root };
			foreach (string part in Parts(path)) {
				List<JsonElement> next = new List<JsonElement>();
				foreach (JsonElement element in found) {
					Child(element, part, next);
				}
				found = next;
			}
			return found;
		}

		private static void Child(JsonElement element, string name, List<JsonElement> into) {
			if (element.ValueKind == JsonValueKind.Array) {
				foreach (JsonElement item in element.EnumerateArray()) {
					Child(item, name, into);
				}
				return;
			}
			JsonElement child;
			if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out child)) {
				into.Add(child);
			}
		}

		private static List<string> Parts(string path) {
			List<string> parts = new List<string>();
			string trimmed = (path ?? "").Trim();
			bool xpath = trimmed.StartsWith("/");
			foreach (string part in trimmed.Split(xpath ? '/' : '.')) {
				string name = part.Replace("[*]", "").Trim();
				if (name.StartsWith("['") && name.EndsWith("']")) {
					name = name.Substring(2, name.Length - 4);
				}
				if (name.Length > 0 && name != "$") {
					parts.Add(name);
				}
			}
			if (xpath && parts.Count > 0 && parts[0] == "json") {
				parts.RemoveAt(0);
			}
			return parts;
		}

		private static string LastName(string path) {
			List<string> parts = Parts(path);
			return parts.Count == 0 ? "" : parts[parts.Count - 1];
		}
	}

	/// <summary>
	/// The checker of a response's status (GGG): the document's value at "errorcodepath" must be "successcodepath"'s
	/// (when both are given), else the value at "errormessagepath" (or the code) is the error w gives.
	/// </summary>
	internal class ResponseStatusChecker {
		private readonly string codePath;
		private readonly string successCode;
		private readonly string messagePath;
		private LO error;

		public ResponseStatusChecker(NamedValues inputs) {
			codePath = inputs.po("errorcodepath");
			successCode = inputs.po("successcodepath");
			messagePath = inputs.po("errormessagepath");
		}

		/// <summary>Reads the document's status.</summary>
		internal void L(JsonElement root) {
			if (TextUtil.jY(codePath) || TextUtil.jY(successCode)) {
				return;
			}
			List<JsonElement> codes = JsonRowReader.Find(root, codePath);
			if (codes.Count == 0 || string.Equals(JsonRowReader.Text(codes[0]), successCode, StringComparison.OrdinalIgnoreCase)) {
				return;
			}
			List<JsonElement> messages = TextUtil.jY(messagePath) ? codes : JsonRowReader.Find(root, messagePath);
			error = new LO(new ErrorRecord(ErrorSource.DATA_SOURCE, 327685, messages.Count == 0 ? JsonRowReader.Text(codes[0]) : JsonRowReader.Text(messages[0])));
		}

		/// <summary>The error the document's status gave, or null.</summary>
		public LO w() {
			return error;
		}
	}
}
