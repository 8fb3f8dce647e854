using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ShopifyConnector {
	/// <summary>
	/// Reading JSON documents by element paths ("/json/a/b": "json" is the document, a name a property; the items of
	/// an array are elements of the array's name).
	/// </summary>
	internal static class JsonPaths {
		public static JToken Parse(string text) {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(text))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				return JToken.ReadFrom(reader);
			}
		}

		public static string[] Segments(string path) {
			return (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>The text of a value: strings as they are, null as null, anything else as its JSON.</summary>
		public static string Text(JToken token) {
			if (token == null || token.Type == JTokenType.Null) {
				return null;
			}
			return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
		}

		public static JToken Property(JToken token, string name) {
			JObject value = token as JObject;
			return value == null ? null : value.GetValue(name, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The elements at the segments (from the index on) under a token, the items of arrays each one.</summary>
		public static List<JToken> Elements(JToken token, string[] segments, int index) {
			List<JToken> found = new List<JToken>();
			Collect(token, segments, index, found);
			return found;
		}

		private static void Collect(JToken token, string[] segments, int index, List<JToken> found) {
			if (token == null) {
				return;
			}
			if (token is JArray) {
				foreach (JToken item in token) {
					Collect(item, segments, index, found);
				}
			} else if (index == segments.Length) {
				found.Add(token);
			} else {
				Collect(Property(token, segments[index]), segments, index + 1, found);
			}
		}

		/// <summary>The texts of the elements at a path of a document.</summary>
		public static List<string> Values(JToken document, string path) {
			string[] segments = Segments(path);
			List<string> values = new List<string>();
			if (segments.Length > 0) {
				foreach (JToken token in Elements(document, segments, 1)) {
					values.Add(Text(token));
				}
			}
			return values;
		}

		public static bool SamePath(string path, string other) {
			return string.Equals(string.Join("/", Segments(path)), string.Join("/", Segments(other)), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether path is other or under it.</summary>
		public static bool Within(string path, string other) {
			string a = string.Join("/", Segments(path)), b = string.Join("/", Segments(other));
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase) || a.StartsWith(b + "/", StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// Gathers the characters of a response into whole documents: a JSON value (when its outer brackets close), or
	/// each line of JSON lines.
	/// </summary>
	internal class JsonDocumentBuffer {
		private readonly StringBuilder text = new StringBuilder();
		private int depth;
		private bool inString;
		private bool escaped;
		internal bool Lines;

		public List<string> Add(char[] buffer, int offset, int count) {
			List<string> documents = new List<string>();
			for (int i = offset; i < offset + count; i++) {
				char c = buffer[i];
				if (Lines) {
					if (c == '\n') {
						Take(documents);
					} else {
						text.Append(c);
					}
					continue;
				}
				if (depth == 0 && !inString && text.Length == 0 && char.IsWhiteSpace(c)) {
					continue;
				}
				text.Append(c);
				if (inString) {
					if (escaped) {
						escaped = false;
					} else if (c == '\\') {
						escaped = true;
					} else if (c == '"') {
						inString = false;
					}
				} else if (c == '"') {
					inString = true;
				} else if (c == '{' || c == '[') {
					depth++;
				} else if (c == '}' || c == ']') {
					depth--;
					if (depth == 0) {
						Take(documents);
					}
				}
			}
			return documents;
		}

		/// <summary>What is left at the end of the response.</summary>
		public List<string> Finish() {
			List<string> documents = new List<string>();
			Take(documents);
			depth = 0;
			inString = false;
			return documents;
		}

		private void Take(List<string> documents) {
			string document = text.ToString().Trim();
			text.Length = 0;
			if (document.Length > 0) {
				documents.Add(document);
			}
		}
	}

	/// <summary>The kinds of JSON values JsonBuilder writes: Q a string, Y a number, R a boolean, g an object, aix an array.</summary>
	internal static class JsonFormatter<TFormat> {
		public const int Q = 0;
		public const int Y = 1;
		public const int R = 2;
		public const int g = 3;
		public const int aix = 4;
	}

	internal sealed class JsonFormat {
	}

	/// <summary>The kind a value takes when its column gives none: a string.</summary>
	internal static class io {
		public const int C = JsonFormatter<JsonFormat>.Q;
	}

	/// <summary>
	/// Writes a JSON document from element paths ("/json/a/b[0]/c"; "[i]name" is field name of item i of the array
	/// the path names): u sets a value of a kind, A a value as JSON text (when c(true) allowed it) or as a string.
	/// ToString is the document ("" while nothing was set).
	/// </summary>
	internal class JsonBuilder {
		private static readonly Regex Segment = new Regex("^([^\\[]*)(?:\\[(\\d+)\\])?(.*)$");
		private readonly JObject root = new JObject();
		private bool raw;
		private bool indented;

		public void u(string path, string value, int kind) {
			Put(path, Value(value, kind));
		}

		public void A(string path, string value) {
			Put(path, raw && value != null ? JsonPaths.Parse(value) : (JToken)new JValue(value));
		}

		public void c(bool allowRaw) {
			raw = allowRaw;
		}

		public void e(bool indent) {
			indented = indent;
		}

		private static JToken Value(string value, int kind) {
			switch (kind) {
				case JsonFormatter<JsonFormat>.g:
					return new JObject();
				case JsonFormatter<JsonFormat>.aix:
					return new JArray();
				case JsonFormatter<JsonFormat>.Y:
					long whole;
					decimal number;
					if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole)) {
						return new JValue(whole);
					}
					return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? new JValue(number) : new JValue(value);
				case JsonFormatter<JsonFormat>.R:
					bool flag;
					return bool.TryParse(value, out flag) ? new JValue(flag) : new JValue(value);
				default:
					return new JValue(value);
			}
		}

		private void Put(string path, JToken value) {
			string[] segments = JsonPaths.Segments(path);
			JToken current = root;
			for (int i = 1; i < segments.Length; i++) {
				Match parts = Segment.Match(segments[i]);
				string name = parts.Groups[1].Value;
				bool indexed = parts.Groups[2].Success;
				string field = parts.Groups[3].Value;
				bool last = i == segments.Length - 1;
				if (name.Length > 0) {
					JToken next = ((JObject)current)[name];
					if (last && !indexed) {
						((JObject)current)[name] = value;
						return;
					}
					if (next == null || next.Type == JTokenType.Null || (indexed && !(next is JArray))) {
						next = indexed ? (JToken)new JArray() : new JObject();
						((JObject)current)[name] = next;
					}
					current = next;
				} else if (indexed && !(current is JArray)) {
					JArray array = new JArray();
					if (current.Parent is JProperty) {
						((JProperty)current.Parent).Value = array;
					}
					current = array;
				}
				if (indexed) {
					JArray array = (JArray)current;
					int index = int.Parse(parts.Groups[2].Value, CultureInfo.InvariantCulture);
					while (array.Count <= index) {
						array.Add(new JObject());
					}
					if (field.Length == 0) {
						if (last) {
							array[index] = value;
							return;
						}
						current = array[index];
					} else {
						JObject item = array[index] as JObject;
						if (item == null) {
							item = new JObject();
							array[index] = item;
						}
						if (last) {
							item[field] = value;
							return;
						}
						JToken next = item[field];
						if (!(next is JObject)) {
							next = new JObject();
							item[field] = next;
						}
						current = next;
					}
				}
			}
		}

		public override string ToString() {
			return root.Count == 0 ? "" : root.ToString(indented ? Formatting.Indented : Formatting.None);
		}
	}

	/// <summary>
	/// Reads REST answers into rows: each element at the repeat path (F) is a row, its values named by their path under
	/// it (parts joined by "_", or the separator QY gives); an element of a sub-repeat path (n) makes a row of its own
	/// with the values of its parent; an aggregate path (Qr) gives the JSON of its element under its name.
	/// The characters of a response (t) go to rows that are handed to the operation (Z: its Complete) or pushed to the
	/// context; text read with j or d only gives rows to p (T counts them).
	/// </summary>
	internal class JsonPathParser {
		public const int afl = 1;
		private readonly IRequestContext context;
		private readonly JsonDocumentBuffer buffer = new JsonDocumentBuffer();
		private readonly ItemList<DataRecord> rows = new ItemList<DataRecord>();
		private readonly StringMap schema = new StringMap();
		private StringMap aggregates = new StringMap();
		private ItemList<string> subRepeats = new ItemList<string>();
		private string repeatPath = "/json";
		private string separator = "_";
		private IOperation operation;

		public JsonPathParser(IRequestContext context) {
			this.context = context;
		}

		/// <summary>Keep the rows read (p).</summary>
		public void P(bool keep) {
		}

		public void h(int mode) {
		}

		public void u(bool value) {
		}

		public void Ql(bool value) {
		}

		public void I(bool value) {
		}

		public void e(string contentType) {
		}

		public void QY(char separator) {
			this.separator = separator.ToString();
		}

		public void Z(IOperation operation) {
			this.operation = operation;
		}

		public void Qr(StringMap aggregates) {
			this.aggregates = aggregates;
		}

		public void n(ItemList<string> subRepeats) {
			this.subRepeats = subRepeats;
		}

		public void F(StringMap columns, string repeatPath, bool rowPerElement) {
			this.repeatPath = repeatPath;
		}

		public void t(char[] chars, int offset, int count) {
			foreach (string document in buffer.Add(chars, offset, count)) {
				Read(document, repeatPath, true);
			}
		}

		public void q() {
			foreach (string document in buffer.Finish()) {
				Read(document, repeatPath, true);
			}
		}

		/// <summary>Reads an error answer: the whole document is one row.</summary>
		public void j(string text) {
			rows.Clear();
			Read(text, "/json", false);
		}

		public void d(string text) {
			Read(text, repeatPath, false);
		}

		public int T() {
			return rows.Size();
		}

		public ItemList<DataRecord> p() {
			return rows;
		}

		private void Read(string text, string path, bool push) {
			JToken document;
			try {
				document = JsonPaths.Parse(text);
			} catch (JsonException e) {
				throw new ApiException("500", "The response is not valid JSON: " + e.Message);
			}
			string[] segments = JsonPaths.Segments(path);
			foreach (JToken element in JsonPaths.Elements(document, segments, 1)) {
				DataRecord row = new DataRecord(schema);
				List<string> subs = new List<string>();
				foreach (string sub in subRepeats) {
					if (!StringUtil.wy(sub) && JsonPaths.Within(sub, path) && !JsonPaths.SamePath(sub, path)) {
						subs.Add(sub);
					}
				}
				Flatten(element, "", row, path, subs);
				foreach (KeyValuePair<string, object> aggregate in aggregates) {
					if (JsonPaths.Within(aggregate.Key, path)) {
						string[] relative = JsonPaths.Segments(aggregate.Key);
						JToken token = element;
						for (int i = segments.Length; i < relative.Length && token != null; i++) {
							token = JsonPaths.Property(token, relative[i]);
						}
						if (token != null) {
							row.vr((string)aggregate.Value, JsonPaths.Text(token));
						}
					}
				}
				string subPath = subs.Count > 0 ? subs[0] : null;
				List<JToken> children = subPath == null ? new List<JToken>() : JsonPaths.Elements(element, JsonPaths.Segments(subPath), segments.Length);
				if (children.Count == 0) {
					Emit(row, push);
				}
				foreach (JToken child in children) {
					DataRecord subRow = new DataRecord(schema);
					StringUtil.Le(row, subRow, true);
					Flatten(child, Name(JsonPaths.Segments(subPath), segments.Length), subRow, subPath, new List<string>());
					Emit(subRow, push);
				}
			}
		}

		private string Name(string[] segments, int from) {
			return string.Join(separator, segments, from, segments.Length - from);
		}

		/// <summary>Adds the values under a token to the row (skipping the elements of sub-repeat paths).</summary>
		private void Flatten(JToken token, string name, DataRecord row, string path, List<string> skip) {
			foreach (string sub in skip) {
				if (JsonPaths.SamePath(sub, path)) {
					return;
				}
			}
			if (token is JObject) {
				foreach (JProperty property in ((JObject)token).Properties()) {
					Flatten(property.Value, name.Length == 0 ? property.Name : name + separator + property.Name, row, path + "/" + property.Name, skip);
				}
			} else if (token is JArray) {
				foreach (JToken item in token) {
					Flatten(item, name, row, path, skip);
				}
			} else {
				row.Add(name.Length == 0 ? JsonPaths.Segments(path)[JsonPaths.Segments(path).Length - 1] : name, JsonPaths.Text(token));
			}
		}

		private void Emit(DataRecord row, bool push) {
			rows.Add(row);
			if (!push || context == null) {
				return;
			}
			context.WO().SetSchema(row.GetSchema());
			context.WO().SetValues(row.GetValues());
			if (operation != null) {
				operation.Complete(context);
			} else {
				context.Wx();
			}
		}
	}

	/// <summary>The base of the event readers of GraphQL answers: o is an error met while reading (thrown at the end).</summary>
	internal abstract class iq {
		protected internal Exception o;
	}

	/// <summary>
	/// Where an event reader is: f is the path of the element it is at, c sets a value of the current row.
	/// </summary>
	internal class ElementPath {
		private readonly JsonlRequestBuilder reader;
		internal string Current = "";

		public ElementPath(JsonlRequestBuilder reader) {
			this.reader = reader;
		}

		public string f() {
			return Current;
		}

		public void c(string path, string name, string value) {
			reader.SetValue(name, value);
		}
	}

	/// <summary>
	/// Reads GraphQL answers (or JSON lines, m("jsonl")) element by element: each element fires ProcessRecord as it
	/// starts (akc: it is an element of the repeat path, A.f() its path) and FinishRecord as it ends. Each element of
	/// the repeat path (y, or the deepest of the paths u gives) is a row: its values named by their path under it
	/// (joined by "."), the values of the column paths (gg) under the row's ancestors, and the values of the shallowest
	/// path of u outside the rows. At the end of a document each row goes to the writer (e: its F) or is pushed, and
	/// the options (d) check the document for errors.
	/// </summary>
	internal class JsonlRequestBuilder : iq, iY {
		public const int r = 1;
		private readonly IRequestContext context;
		private readonly JsonDocumentBuffer buffer = new JsonDocumentBuffer();
		private readonly StringMap schema = new StringMap();
		private readonly List<DataRecord> pending = new List<DataRecord>();
		private readonly List<KeyValuePair<string, JToken>> stack = new List<KeyValuePair<string, JToken>>();
		private string repeatPath;
		private ItemList<string> paths = new ItemList<string>();
		private StringMap columns = new StringMap();
		private ResponseWriter writer;
		private QueryOptions options;
		private DataRecord row;
		protected internal ElementPath A;
		protected internal bool akc;
		protected internal bool akd;
		protected internal StringBuilder ajq = new StringBuilder();

		public JsonlRequestBuilder(IRequestContext context) {
			this.context = context;
			A = new ElementPath(this);
		}

		public void m(string format) {
			buffer.Lines = StringUtil.xy(format, "jsonl");
		}

		public void I(int mode) {
		}

		public void y(string repeatPath) {
			this.repeatPath = repeatPath;
		}

		public void u(ItemList<string> paths) {
			this.paths = paths;
		}

		public void gg(StringMap columns) {
			this.columns = columns;
		}

		public void e(ResponseWriter writer) {
			this.writer = writer;
		}

		public void d(QueryOptions options) {
			this.options = options;
		}

		public virtual void ProcessRecord(string child) {
		}

		public virtual void FinishRecord(string child) {
		}

		public void D(char[] chars, int offset, int count) {
			foreach (string document in buffer.Add(chars, offset, count)) {
				Read(document);
			}
		}

		internal void SetValue(string name, string value) {
			DataRecord target = row ?? (pending.Count > 0 ? pending[pending.Count - 1] : null);
			if (target != null) {
				target.vr(name, value);
			}
		}

		private string RowPath() {
			if (!StringUtil.wy(repeatPath)) {
				return repeatPath;
			}
			string deepest = "/json";
			foreach (string path in paths) {
				if (JsonPaths.Segments(path).Length > JsonPaths.Segments(deepest).Length) {
					deepest = path;
				}
			}
			return deepest;
		}

		private void Read(string text) {
			JToken document = JsonPaths.Parse(text);
			Element("json", document, "/json", RowPath());
			if (options != null) {
				options.Check(document);
			}
			List<DataRecord> rows = new List<DataRecord>(pending);
			pending.Clear();
			foreach (DataRecord next in rows) {
				context.WO().SetSchema(next.GetSchema());
				context.WO().SetValues(next.GetValues());
				if (writer != null) {
					writer.F(context);
				} else {
					context.Wx();
				}
			}
			if (o != null) {
				Exception error = o;
				o = null;
				throw error;
			}
		}

		private void Element(string name, JToken value, string path, string rowPath) {
			if (value is JArray) {
				if (!value.HasValues && writer != null && JsonPaths.Within(rowPath, path) && !JsonPaths.SamePath(rowPath, path)) {
					// A parent without rows still hands its cursors and pageInfo on to the paging, in a row that
					// EmptyRowHandler does not push.
					DataRecord parent = new DataRecord(schema);
					AddColumns(parent);
					parent.Add("Is_Empty_Row", "false");
					pending.Add(parent);
				}
				foreach (JToken item in value) {
					Element(name, item, path, rowPath);
				}
				return;
			}
			stack.Add(new KeyValuePair<string, JToken>(name, value));
			bool isRow = JsonPaths.SamePath(path, rowPath);
			if (isRow) {
				row = new DataRecord(schema);
			}
			Enter(path, isRow);
			ProcessRecord(name);
			if (value is JObject) {
				foreach (JProperty property in ((JObject)value).Properties()) {
					Element(property.Name, property.Value, path + "/" + property.Name, rowPath);
				}
			} else if (row != null) {
				int depth = JsonPaths.Segments(rowPath).Length;
				string[] segments = JsonPaths.Segments(path);
				row.Add(segments.Length > depth ? string.Join(".", segments, depth, segments.Length - depth) : name, JsonPaths.Text(value));
			}
			Enter(path, false);
			FinishRecord(name);
			if (isRow) {
				AddColumns(row);
				AddOuterValues(row, rowPath);
				pending.Add(row);
				row = null;
			}
			stack.RemoveAt(stack.Count - 1);
		}

		private void Enter(string path, bool repeat) {
			A.Current = path;
			ajq.Length = 0;
			ajq.Append(path);
			akc = repeat;
			akd = false;
		}

		/// <summary>The values of the column paths, read from the ancestor of the row they share the most of their path with.</summary>
		private void AddColumns(DataRecord target) {
			foreach (KeyValuePair<string, object> column in columns) {
				string[] segments = JsonPaths.Segments(column.Key);
				int shared = 0;
				while (shared < segments.Length && shared < stack.Count && StringUtil.xy(segments[shared], stack[shared].Key)) {
					shared++;
				}
				if (shared == 0) {
					continue;
				}
				foreach (JToken token in JsonPaths.Elements(stack[shared - 1].Value, segments, shared)) {
					if (!(token is JObject)) {
						target.Add((string)column.Value, JsonPaths.Text(token));
					}
				}
			}
		}

		/// <summary>The values under the shallowest of the paths above the rows, outside the elements that hold the rows.</summary>
		private void AddOuterValues(DataRecord target, string rowPath) {
			string outer = null;
			foreach (string path in paths) {
				if (JsonPaths.Within(rowPath, path) && !JsonPaths.SamePath(rowPath, path) && (outer == null || JsonPaths.Segments(path).Length < JsonPaths.Segments(outer).Length)) {
					outer = path;
				}
			}
			if (outer != null) {
				int depth = JsonPaths.Segments(outer).Length;
				Outside(stack[depth - 1].Value, "", "/" + string.Join("/", JsonPaths.Segments(outer)), rowPath, target);
			}
		}

		private void Outside(JToken token, string name, string path, string rowPath, DataRecord target) {
			if (token is JObject) {
				foreach (JProperty property in ((JObject)token).Properties()) {
					string child = path + "/" + property.Name;
					if (!JsonPaths.Within(rowPath, child)) {
						Outside(property.Value, name.Length == 0 ? property.Name : name + "." + property.Name, child, rowPath, target);
					}
				}
			} else if (token is JArray) {
				foreach (JToken item in token) {
					Outside(item, name, path, rowPath, target);
				}
			} else if (name.Length > 0) {
				target.Add(name, JsonPaths.Text(token));
			}
		}
	}

	/// <summary>The base of a GraphQL answer's reader that follows the pagination of its elements.</summary>
	internal class PagedGraphQlReaderBase : JsonlRequestBuilder {
		public PagedGraphQlReaderBase(IRequestContext context) : base(context) {
		}
	}

	/// <summary>Takes each row a reader of an answer gives (F, with the row as the context's output row).</summary>
	internal interface ResponseWriter {
		void F(IRequestContext a);
	}

	internal interface IQueryDecorator : ResponseWriter {
	}

	/// <summary>
	/// A stage of the handling of a GraphQL answer: F takes each row, Ev runs when the answer is read.
	/// </summary>
	internal abstract class QueryStage : ResponseWriter {
		public virtual void Ev(QueryContext context) {
		}

		public virtual void F(IRequestContext a) {
		}
	}

	/// <summary>
	/// Follows cursor pagination: keeps the last cursor ("nextPageToken_N") and whether more pages follow
	/// ("continuePagination_N") of each depth; when the answer is read, the deepest depth with more pages gets its
	/// cursor as the next page (QueryHelper.UpdatePaginationDepth).
	/// </summary>
	internal class PaginationDecorator : QueryStage, IQueryDecorator {
		private readonly QueryStage next;
		private readonly Dictionary<int, string> tokens = new Dictionary<int, string>();
		private readonly Dictionary<int, bool> more = new Dictionary<int, bool>();

		public PaginationDecorator(QueryStage next) {
			this.next = next;
		}

		public override void F(IRequestContext a) {
			DataRecord row = a.WO();
			for (int depth = 1; row.Wt("nextPageToken_" + depth) > 0 || row.Wt("continuePagination_" + depth) > 0; depth++) {
				int count = row.Wt("nextPageToken_" + depth);
				if (count > 0) {
					tokens[depth] = row.vW("nextPageToken_" + depth, count - 1);
				}
				more[depth] = StringUtil.xf(row.WJ("continuePagination_" + depth), false);
			}
			next.F(a);
		}

		public override void Ev(QueryContext context) {
			int deepest = 0;
			foreach (KeyValuePair<int, bool> depth in more) {
				if (depth.Value && tokens.ContainsKey(depth.Key)) {
					deepest = Math.Max(deepest, depth.Key);
				}
			}
			if (deepest > 0) {
				QueryHelper.UpdatePaginationDepth(context, tokens[deepest], deepest);
			}
			next.Ev(context);
		}
	}

	/// <summary>A value kept in a state store that can be reset.</summary>
	internal interface IStreamAdapter {
		void Reset();
	}
}
