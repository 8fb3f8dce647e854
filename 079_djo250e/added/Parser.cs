using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using EvdeFen.Sql;

namespace djo250e {
	/// <summary>What takes the rows a document parser finds (GGV, TableDiscoveryOperation, ColumnMetadataOperation, AdlsGen2PathLister): YI gets the context whose row is filled.</summary>
	internal interface IRowSink {
		void YI(OperationContext context);
	}

	/// <summary>
	/// The base of the document readers (JsonDocumentParser, KQ): the kinds of token a parser reports (V: a value), the name that
	/// stands for an unnamed array item in a path (h), the XPath form of a JSONPath (x), the response's content
	/// type (g) and the error a callback met (a).
	/// </summary>
	internal class DocumentReaderBase {
		/// <summary>The kind of a token that is a value (string, number, boolean or null).</summary>
		public const int V = 1;

		/// <summary>The name of an item of an array inside an array.</summary>
		public const string h = "[]";

		/// <summary>The content type of the response.</summary>
		protected internal string contentType;

		/// <summary>Takes the response's content type.</summary>
		public void g(object value) {
			contentType = value as string;
		}

		/// <summary>
		/// The XPath form of a JSONPath: "$.a.b" or "$.a[*].b" or "$['a.b']" as "/json/a/b" (a path already in that
		/// form, or "/", stays; the root is "/json").
		/// </summary>
		public static string x(string path) {
			string text = (path ?? "").Trim();
			if (text.StartsWith("/json")) {
				return text;
			}
			StringBuilder result = new StringBuilder("/json");
			if (text.StartsWith("/")) {
				foreach (string part in text.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
					result.Append('/').Append(part);
				}
				return result.ToString();
			}
			int index = text.StartsWith("$") ? 1 : 0;
			while (index < text.Length) {
				char c = text[index];
				if (c == '.') {
					index++;
				} else if (c == '[') {
					int end = text.IndexOf(']', index);
					if (end < 0) {
						end = text.Length;
					}
					string part = text.Substring(index + 1, end - index - 1).Trim('\'', '"');
					if (part != "*") {
						result.Append('/').Append(part);
					}
					index = end + 1;
				} else {
					int end = text.IndexOfAny(new[] { '.', '[' }, index);
					if (end < 0) {
						end = text.Length;
					}
					result.Append('/').Append(text.Substring(index, end - index));
					index = end;
				}
			}
			return result.ToString();
		}

		public dynamic a { get; set; }
	}

	/// <summary>
	/// The stack of the tokens a parser is in (JsonDocumentParser's ala): r gives how many, Ps the token at an index ("" outside),
	/// f the kind of the token being read (1 object, 2 array, 3 string, 4 number or boolean, 5 null).
	/// </summary>
	internal class ala {
		private readonly List<string> tokens = new List<string>();

		internal int Kind { get; set; }

		public int r() {
			return tokens.Count;
		}

		public string Ps(int index) {
			return index >= 0 && index < tokens.Count ? tokens[index] : "";
		}

		public int f() {
			return Kind;
		}

		internal void Push(string token) {
			tokens.Add(token);
		}

		internal void Pop() {
			tokens.RemoveAt(tokens.Count - 1);
		}

		internal void Clear() {
			tokens.Clear();
			Kind = 0;
		}
	}

	/// <summary>
	/// The row a parser is in (JsonDocumentParser's akp): d opens it at a path (t gives the path, i tells whether one is open), RR
	/// closes it; N, u and P keep values found outside it for it (R gives their names with their index, w the
	/// values).
	/// </summary>
	internal class akp {
		private string path;
		private readonly QzL names = new QzL();
		private readonly ValueList values = new ValueList();

		public void d(string value) {
			path = value;
		}

		public void RR() {
			path = null;
			names.Clear();
			values.Clear();
		}

		public bool i() {
			return path != null;
		}

		public string t() {
			return path ?? "";
		}

		public void N(string valuePath, string name, string value) {
			names.e(name, values.y());
			values.Add(value);
		}

		public void u(string valuePath, string value) {
			N(valuePath, valuePath, value);
		}

		public void P(string valuePath, string name, string ignored, string value) {
			N(valuePath, name, value);
		}

		public QzL R() {
			return names;
		}

		public ValueList w() {
			return values;
		}
	}

	/// <summary>A list of values: Add, Clear, y (how many), S (the value at an index).</summary>
	internal class ValueList {
		private readonly List<object> items = new List<object>();

		public void Add(object value) {
			items.Add(value);
		}

		public void Clear() {
			items.Clear();
		}

		public int y() {
			return items.Count;
		}

		public object S(int index) {
			return items[index];
		}
	}

	/// <summary>A text sink that hands a response on to a parser (used when several documents are read).</summary>
	internal class KL : ITextSink {
		private readonly ITextSink target;

		public KL(object target) {
			this.target = target as ITextSink;
		}

		public void lE(char[] buffer, int offset, int count) {
			if (target == null) {
				throw new NotSupportedException("The JSONROWS transformer (KQ) is not here.");
			}
			target.lE(buffer, offset, count);
		}

		public void b() {
			if (target != null) {
				target.b();
			}
		}
	}

	/// <summary>
	/// The JSON document parser: it takes a document's text (lE, or R(text)) and at its end (b) walks it, YG starting
	/// each reading with the repeat elements, Tr called as each token starts (a value's name, "{" or "["; the name
	/// of an array's item is the array's), Tf with a value's text, TQ as a token ends (a value's text, "}" or "]")
	/// and YQ as a named value ends. Through them ala holds the tokens it is in, aks the path of names ("/json/a/b";
	/// array items add none), u the kind of the named value (V for a value), d and L whether it is an object or an
	/// array, j its text. Its subclasses (KA, RowEmitRule, Kj) find rows and tables from them; an error one of them keeps
	/// (a) ends the walk. X ends the reading. akz is the context rows are built in, alb the one that takes them.
	/// </summary>
	internal class JsonDocumentParser : DocumentReaderBase, ITextSink {
		/// <summary>How values of arrays are pushed: delimited (akb) or each as an entry (V).</summary>
		public new const int V = 1;
		public const int akb = 0;

		protected internal TextBuilder aks = new TextBuilder();
		protected internal ala ala = new ala();
		protected internal akp akp = new akp();
		protected internal readonly StringBuilder text = new StringBuilder();
		private ResponseStatusChecker errorPath;

		public JsonDocumentParser(OperationContext options) {
			akz = options;
		}

		public JsonDocumentParser(params object[] args) {
		}

		/// <summary>The context rows are built in.</summary>
		public OperationContext akz { get; }

		/// <summary>What takes the rows.</summary>
		public IRowSink alb { get; private set; }

		/// <summary>The paths rows were found at.</summary>
		public jjh<string> x { get; set; } = new jjh<string>();

		/// <summary>The repeat elements: the paths whose items are rows.</summary>
		protected internal jjh<string> repeatElements = new jjh<string>();

		/// <summary>The kind of the named value being read (V: a value).</summary>
		public int u { get; set; }

		/// <summary>Whether the named value being read is an object.</summary>
		public bool d { get; set; }

		/// <summary>Whether the named value being read is an array.</summary>
		public bool L { get; set; }

		/// <summary>The text of the value being read (null for an object, an array or null).</summary>
		public string j { get; set; }

		/// <summary>Whether names of repeat elements are mapped (N).</summary>
		public bool Y { get; set; }

		/// <summary>Whether path characters in names are escaped.</summary>
		public bool k { get; set; }

		protected internal QzL repeatNames = new QzL();
		protected internal bool allTags;
		protected internal char pathDelimiter = '.';
		protected internal int flattenRowLimit;
		protected internal readonly QxM<string, string> columnPaths = new QxM<string, string>();

		public void H(IRowSink value) { alb = value; }
		public void F(bool value) { allTags = value; }
		public void c(char value) { pathDelimiter = value; }
		public void O(int value) { flattenRowLimit = value; }
		public void Yf(bool value) { k = value; }

		// The reader's other settings, as GGV, TableDiscoveryOperation and ColumnMetadataOperation give them: every value comes as its text (P, y, be, bR),
		// the document's status is ResponseStatusChecker's (Yh, e) and the content type is not asked for (N); the column namings and
		// the formats that the row reader (JsonRowReader) does not have are refused (g, v, bA).
		public void P(int pushMode) { }
		public void N(string acceptContentType) { }
		public void y(string valueDelimiter) { }
		public void be(bool pushOuterValueRow) { }
		public void bR(bool pushRowsForNullRepeat) { }
		public void Yh(QzL elementMap) { }
		public void e(string errorMessagePath) { }
		public void g(string qualifyColumns) { Refuse("qualifycolumns " + qualifyColumns, !string.Equals(qualifyColumns, "none", StringComparison.OrdinalIgnoreCase)); }
		public void v(int dropPrefixCount) { Refuse("dropprefixcount " + dropPrefixCount, dropPrefixCount != 0); }
		public void bA(string format) { Refuse("JSONFormat " + format, !string.Equals(format, "JSON", StringComparison.OrdinalIgnoreCase)); }

		private static void Refuse(string setting, bool refused) {
			if (refused) {
				throw new NotSupportedException("The JSON reader setting " + setting + " is not here.");
			}
		}

		/// <summary>Sets the names of repeat elements by their paths.</summary>
		public void N(QzL value) {
			repeatNames = value;
			Y = value.k() > 0;
		}

		/// <summary>Sets the checker of the document's status.</summary>
		public void bH(ResponseStatusChecker value) {
			errorPath = value;
		}

		/// <summary>Sets the repeat elements.</summary>
		public virtual void YG(jjh<string> paths) {
			repeatElements = paths;
		}

		public virtual void Tf(string value) { }

		/// <summary>A token starts: it goes on the stack, and a name (not an array's item) on the path.</summary>
		public virtual void Tr(string name) {
			bool item = ala.Ps(ala.r() - 1) == "[";
			ala.Push(name);
			if (name != "{" && name != "[" && !item) {
				aks.mE("/").mE(name);
			}
		}

		public virtual void TQ(string value) { }

		protected internal virtual void YQ(string value) { }

		/// <summary>Starts a new reading: no text, tokens or error.</summary>
		public void R() {
			text.Clear();
			ala.Clear();
			aks.O(0);
			akp.RR();
			a = null;
		}

		/// <summary>Reads a document given as text.</summary>
		public void R(string value) {
			text.Append(value);
			b();
		}

		public void lE(char[] buffer, int offset, int count) {
			text.Append(buffer, offset, count);
		}

		/// <summary>The document's text has all come: it is walked (an error a callback met is thrown).</summary>
		public void b() {
			if (text.Length == 0) {
				return;
			}
			JsonDocument document;
			try {
				document = JsonDocument.Parse(text.ToString());
			} catch (JsonException ex) {
				throw new LO(new ErrorRecord(ErrorSource.DATA_SOURCE, "The document is not valid JSON: " + ex.Message));
			}
			using (document) {
				if (errorPath != null) {
					errorPath.L(document.RootElement);
				}
				YG(repeatElements);
				Walk(document.RootElement, "json");
			}
			if (a != null) {
				throw yw.P((Exception)a);
			}
		}

		/// <summary>The reading ends (KA pushes its rows here).</summary>
		public virtual void X() {
		}

		private void Walk(JsonElement element, string name) {
			int length = aks.x();
			JsonValueKind kind = element.ValueKind;
			d = kind == JsonValueKind.Object;
			L = kind == JsonValueKind.Array;
			u = d || L ? 0 : DocumentReaderBase.V;
			j = d || L ? null : JsonRowReader.Text(element);
			ala.Kind = KindOf(kind);
			Tr(name);
			if (a != null) {
				return;
			}
			if (d) {
				d = false;
				Tr("{");
				foreach (JsonProperty property in element.EnumerateObject()) {
					Walk(property.Value, property.Name);
					if (a != null) {
						return;
					}
				}
				ala.Kind = 1;
				TQ("}");
				ala.Pop();
			} else if (L) {
				L = false;
				Tr("[");
				foreach (JsonElement item in element.EnumerateArray()) {
					Walk(item, name);
					if (a != null) {
						return;
					}
				}
				ala.Kind = 2;
				TQ("]");
				ala.Pop();
			} else {
				Tf(j);
				TQ(j ?? "");
			}
			YQ(j);
			j = null;
			ala.Pop();
			aks.O(length);
		}

		private static int KindOf(JsonValueKind kind) {
			switch (kind) {
				case JsonValueKind.Object: return 1;
				case JsonValueKind.Array: return 2;
				case JsonValueKind.String: return 3;
				case JsonValueKind.Null: return 5;
				default: return 4;
			}
		}

		public dynamic H(object p0, object p1) { throw new NotSupportedException("JsonDocumentParser.H is not here."); }

		/// <summary>Takes a setting ColumnMetadataOperation gives (false).</summary>
		public void q(bool value) { }

		/// <summary>The path of each column the rows were read with (by the column's name).</summary>
		public QxM<string, string> p() {
			return columnPaths;
		}
	}

	/// <summary>
	/// The row reader of the GET operation's parser (GGF): the items of its repeat elements (YG; when none is given,
	/// those the reading found, x) are its rows, read when the reading ends (X) by JsonRowReader from the document's text,
	/// each handed to alb in akz (or pushed by akz). While reading, the row an item of a repeat element opens is
	/// akp's (so an array inside it is no row of its own).
	/// </summary>
	internal class KA : JsonDocumentParser, Gz {
		private int rowDepth;

		public KA(OperationContext options) : base(options) {
		}

		/// <summary>The names of repeat elements by their paths.</summary>
		public QzL ake {
			get { return repeatNames; }
		}

		/// <summary>How deep rows inside rows are read (0: none).</summary>
		public int ama {
			get { return flattenRowLimit; }
		}

		/// <summary>Whether every tag of the repeat elements is read.</summary>
		public bool akf {
			get { return allTags; }
		}

		// The settings GGV gives GGF (data model, object sorting, key column, parent table, error message): the
		// rows are read as the document gives them, so they are taken as given.
		public void a(string dataModel) { }
		public void O(bool value) { }
		public void R(bool value) { }
		public void i(bool sortObjects) { }
		public void t(bool innermostAggregate) { }
		public void v(bool pushKeyColumn) { }
		public void S(string keyColumnName) { }
		public void t(string keyColumnTableDelimiter) { }
		public void i(string parentTablePath) { }
		public void L(bool errorMessageGiven) { }

		dynamic Gz.N(object parentTableName) {
			return null;
		}

		/// <summary>Takes the row paths a previous page found (each page is read whole here).</summary>
		public void L(GK value) {
		}

		/// <summary>The row paths found, kept for the next page.</summary>
		public GK g() {
			return new GK();
		}

		public override void Tr(string s) {
			base.Tr(s);
			if (s == "{" && !akp.i() && ala.Ps(ala.r() - 3) == "[" && IsRowPath(aks.ToString())) {
				akp.d(aks.ToString());
				rowDepth = ala.r();
			}
		}

		public override void TQ(string value) {
			base.TQ(value);
			if (value == "}" && akp.i() && ala.r() == rowDepth) {
				akp.RR();
			}
		}

		private bool IsRowPath(string path) {
			if (repeatElements.Count == 0) {
				return x.Contains(path);
			}
			foreach (string element in repeatElements) {
				if (DocumentReaderBase.x(element) == path) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The reading ends: the rows of the repeat elements (or of the paths found; the document when none) are
		/// pushed, each with the columns of the rows before it in their order; each column's path is kept (p). When
		/// the rows' taker stops the reading (through GGD.R, which ends it again), no more rows are pushed.
		/// </summary>
		public override void X() {
			if (reading) {
				stopped = true;
				return;
			}
			if (text.Length == 0) {
				return;
			}
			jjh<string> paths = new jjh<string>();
			foreach (string path in repeatElements.Count > 0 ? repeatElements : x) {
				paths.Add(DocumentReaderBase.x(path));
			}
			if (paths.Count == 0) {
				paths.Add("/json");
			}
			reading = true;
			stopped = false;
			try {
				foreach (string path in paths) {
					JsonRowReader reader = new JsonRowReader(akz);
					reader.Mj(pathDelimiter);
					reader.L(new QzL(), new jjh<string> { path }, allTags);
					reader.Mf(new Rows(this, path));
					reader.M(text.ToString());
					reader.e();
				}
			} finally {
				reading = false;
			}
		}

		private bool reading;
		private bool stopped;
		private readonly List<string> columns = new List<string>();

		/// <summary>Hands each row JsonRowReader reads to alb in akz (or pushes it).</summary>
		private sealed class Rows : IRowPageSink {
			private readonly KA parser;
			private readonly string path;

			public Rows(KA parser, string path) {
				this.parser = parser;
				this.path = path;
			}

			public void YT(jjh<NamedValues> rows) {
				foreach (NamedValues row in rows) {
					if (parser.stopped) {
						return;
					}
					foreach (string name in row.Names) {
						if (!parser.columns.Contains(name)) {
							parser.columns.Add(name);
							parser.columnPaths.w(name, path + "/" + name.Replace(parser.pathDelimiter, '/'));
						}
					}
					parser.akz.pf("*");
					foreach (string name in parser.columns) {
						parser.akz.sY(name, row.po(name));
					}
					if (parser.alb != null) {
						parser.alb.YI(parser.akz);
					} else {
						parser.akz.Qb();
					}
				}
			}
		}
	}

	internal partial class jjh<T> {
		/// <summary>How many items.</summary>
		public int Yn() {
			return Count;
		}

		/// <summary>The item at an index.</summary>
		public T oV(int index) {
			return this[index];
		}

		/// <summary>Whether there are no items.</summary>
		public bool M() {
			return Count == 0;
		}

		/// <summary>The items as an array (of the type given).</summary>
		public T[] P(Type type) {
			return ToArray();
		}
	}
}
