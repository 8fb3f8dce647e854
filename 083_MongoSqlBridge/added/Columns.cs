using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>
	/// A path into a document: its first name (Path, I), the rest as a child chain (Children, dqy), the row
	/// position its value goes to (Index, X) and its alias (y). A selector of several paths has no name and
	/// holds one chain per path.
	/// </summary>
	internal sealed class ColumnSelector {
		public string Path;
		public ItemList<ColumnSelector> Children = new ItemList<ColumnSelector>();
		public int Index;
		public string y;
		private bool terminal;

		public string I {
			get { return Path; }
			set { Path = value; }
		}

		public ItemList<ColumnSelector> dqy {
			get { return Children; }
		}

		public int X {
			get { return Index; }
			set { Index = value; }
		}

		/// <summary>Whether the path ends here.</summary>
		public bool IsTerminal {
			get { return terminal || Children.Size() == 0; }
		}

		public bool d {
			get { return IsTerminal; }
			set { terminal = value; }
		}

		/// <summary>The row position of the path with the alias (-1 when none).</summary>
		public int h(string alias) {
			if (Path == null) {
				foreach (ColumnSelector chain in Children) {
					if (StringHelper.lH(chain.y, alias)) {
						return chain.Index;
					}
				}
				return -1;
			}
			return StringHelper.lH(y, alias) ? Index : -1;
		}

		/// <summary>The chain of one path, split at the separator.</summary>
		private static ColumnSelector Chain(string path, string alias, char separator, int index) {
			string[] names = path == "$ROOT" ? new[] { path } : path.Split(separator);
			ColumnSelector head = null;
			ColumnSelector last = null;
			foreach (string name in names) {
				ColumnSelector node = new ColumnSelector { Path = name, Index = index, y = alias };
				if (head == null) {
					head = node;
				} else {
					last.Children.Add(node);
				}
				last = node;
			}
			return head;
		}

		/// <summary>One selector for the paths (dotted): the path's chain, or a selector holding one chain a path.</summary>
		public static ColumnSelector r(string[] paths, string[] aliases) {
			return m(paths, aliases, ",", '.');
		}

		public static ColumnSelector Create(string[] paths, string[] aliases) {
			return r(paths, aliases);
		}

		/// <summary>One selector for the paths, split at the separator.</summary>
		public static ColumnSelector m(string[] paths, string[] aliases, string delimiter, char separator) {
			if (paths.Length == 1) {
				return Chain(paths[0], aliases[0], separator, 0);
			}
			ColumnSelector group = new ColumnSelector();
			for (int i = 0; i < paths.Length; i++) {
				group.Children.Add(Chain(paths[i], aliases[i], separator, i));
			}
			return group;
		}

		public static ColumnSelector CreateNested(string[] paths, string[] aliases, string delimiter, char separator) {
			return m(paths, aliases, delimiter, separator);
		}

		/// <summary>A selector a path (dotted), each with its row position.</summary>
		public static ColumnSelector[] CreateMany(string[] paths, string[] aliases) {
			ColumnSelector[] selectors = new ColumnSelector[paths.Length];
			for (int i = 0; i < paths.Length; i++) {
				selectors[i] = Chain(paths[i], aliases[i], '.', i);
			}
			return selectors;
		}

		public static ColumnSelector[] O(string[] paths, string[] aliases) {
			return CreateMany(paths, aliases);
		}

		/// <summary>One selector for the statement's columns, split at the separator.</summary>
		public static ColumnSelector l(SqlCollection<SqlColumn> columns, char separator) {
			string[] paths = new string[columns.Size()];
			string[] aliases = new string[columns.Size()];
			for (int i = 0; i < paths.Length; i++) {
				paths[i] = columns.Get(i).GetColumnName();
				aliases[i] = columns.Get(i).GetAlias();
			}
			ColumnSelector group = new ColumnSelector();
			for (int i = 0; i < paths.Length; i++) {
				group.Children.Add(Chain(paths[i], aliases[i], separator, i));
			}
			return group;
		}

		/// <summary>Whether the name holds the separator (a nested path).</summary>
		public static bool G(string name, char separator) {
			return name != null && name.IndexOf(separator) >= 0;
		}

		/// <summary>The chain's names joined by the text.</summary>
		public static string c(ColumnSelector selector, string joiner) {
			StringBuilder sb = new StringBuilder();
			for (ColumnSelector node = selector; node != null; node = node.Children.Size() > 0 ? node.Children.Get(0) : null) {
				if (sb.Length > 0) {
					sb.Append(joiner);
				}
				sb.Append(node.Path);
			}
			return sb.ToString();
		}
	}

	/// <summary>Values of documents along selectors.</summary>
	internal static class RowHelpers {
		/// <summary>The element at the chain's end, a group's first chain's (null when the document has none).</summary>
		public static ResponseElement Find(ResponseElement document, ColumnSelector selector) {
			if (document == null || selector == null) {
				return null;
			}
			if (selector.Path == "$ROOT") {
				return document;
			}
			if (selector.Path == null) {
				return Find(document, selector.Children.Get(0));
			}
			ResponseElement element = document.Find(selector.Path);
			if (element == null || selector.Children.Size() == 0) {
				return element;
			}
			return Find(element, selector.Children.Get(0));
		}

		public static ResponseElement v(ResponseElement document, ColumnSelector selector) {
			return Find(document, selector);
		}

		/// <summary>
		/// Puts the values of the selector's paths into the row at their positions: a document or an array as
		/// its JSON text, an ObjectId as its hex text.
		/// </summary>
		public static void FillValue(object[] row, ResponseElement document, ColumnSelector selector, string typeDetection, int flattenArrays, bool flattenObjects) {
			if (selector.Path == null) {
				foreach (ColumnSelector chain in selector.Children) {
					FillValue(row, document, chain, typeDetection, flattenArrays, flattenObjects);
				}
				return;
			}
			ResponseElement element = Find(document, selector);
			row[selector.Index] = element == null ? null : ValueOf(element);
		}

		public static void G(object[] row, ResponseElement document, ColumnSelector selector, string typeDetection, int flattenArrays, bool flattenObjects) {
			FillValue(row, document, selector, typeDetection, flattenArrays, flattenObjects);
		}

		/// <summary>The value of the element as a row holds it.</summary>
		public static object ValueOf(ResponseElement element) {
			if (element.Type == 3 || element.Type == 4) {
				return ToJson(element, null);
			}
			return element.Value;
		}

		/// <summary>The element as JSON.</summary>
		public static string ToJson(ResponseElement element, object settings) {
			StringBuilder sb = new StringBuilder();
			WriteJson(sb, element);
			return sb.ToString();
		}

		private static void WriteJson(StringBuilder sb, ResponseElement element) {
			switch (element.Type) {
			case 3:
			case 4: {
				bool array = element.Type == 4;
				sb.Append(array ? '[' : '{');
				for (int i = 0; i < element.ChildCount(); i++) {
					if (i > 0) {
						sb.Append(", ");
					}
					ResponseElement child = element.GetChild(i);
					if (!array) {
						WriteString(sb, child.Name);
						sb.Append(": ");
					}
					WriteJson(sb, child);
				}
				sb.Append(array ? ']' : '}');
				break;
			}
			case 7:
				sb.Append("{\"$oid\": ");
				WriteString(sb, (string)element.Value);
				sb.Append('}');
				break;
			case 9:
				sb.Append("{\"$date\": ");
				WriteString(sb, ((DateTime)element.Value).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
				sb.Append('}');
				break;
			default:
				object value = element.Value;
				if (value == null) {
					sb.Append("null");
				} else if (value is bool) {
					sb.Append((bool)value ? "true" : "false");
				} else if (value is string) {
					WriteString(sb, (string)value);
				} else if (value is byte[]) {
					WriteString(sb, Convert.ToBase64String((byte[])value));
				} else {
					sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				}
				break;
			}
		}

		private static void WriteString(StringBuilder sb, string text) {
			sb.Append('"');
			foreach (char c in text ?? "") {
				switch (c) {
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') {
						sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					} else {
						sb.Append(c);
					}
					break;
				}
			}
			sb.Append('"');
		}
	}

	/// <summary>The kind of a table.</summary>
	internal enum CollectionKind {
		NotFound,
		Collection,
		View,
		ArrayObject,
		CUBE,
		CUSTOM,
		UNSUPPORTED
	}

	/// <summary>Checks of reply values, names of functions and tables.</summary>
	internal static class ColumnBinder {
		/// <summary>The aggregate functions.</summary>
		public static readonly string[] L = { "COUNT", "SUM", "AVG", "MIN", "MAX", "COUNT_DISTINCT", "COUNT_BIG" };
		/// <summary>The function that selects the whole document.</summary>
		public static readonly string[] C = { "DOCUMENT" };

		public static void AssertEqual<T>(T value, T expected, string name) {
			if (!Same(value, expected)) {
				throw new ArgumentException("Unexpected value of " + name + ": " + value + ".");
			}
		}

		public static T AssertNotNull<T>(T value, string name) {
			if (value == null) {
				throw new ArgumentException("The " + name + " is missing.");
			}
			return value;
		}

		public static T W<T>(T value, string name) {
			return AssertNotNull(value, name);
		}

		public static void AssertOneOf<T>(T value, string name, T[] options) {
			foreach (T option in options) {
				if (Same(value, option)) {
					return;
				}
			}
			throw new ArgumentException("Unexpected value of " + name + ": " + value + ".");
		}

		private static bool Same(object a, object b) {
			if (Equals(a, b)) {
				return true;
			}
			if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string)) {
				try {
					return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
				} catch (Exception) {
					return false;
				}
			}
			return false;
		}

		/// <summary>A new ObjectId (its hex text).</summary>
		public static string F() {
			byte[] id = new byte[12];
			int seconds = (int)(DateTime.UtcNow - BsonWriter.Epoch).TotalSeconds;
			id[0] = (byte)(seconds >> 24);
			id[1] = (byte)(seconds >> 16);
			id[2] = (byte)(seconds >> 8);
			id[3] = (byte)seconds;
			byte[] random = Guid.NewGuid().ToByteArray();
			Array.Copy(random, 0, id, 4, 8);
			StringBuilder hex = new StringBuilder();
			foreach (byte b in id) {
				hex.Append(b.ToString("x2", CultureInfo.InvariantCulture));
			}
			return hex.ToString();
		}

		/// <summary>The database a statement's table is in: its schema, else the connection's database.</summary>
		public static string GetCollectionName(SqlTable table, CommandContext context) {
			return table.GetSchema() ?? context.Database;
		}

		public static string r(SqlTable table, CommandContext context) {
			return GetCollectionName(table, context);
		}

		/// <summary>Refuses when the server is older than the feature.</summary>
		public static void RequireFeature(ServerFeature feature, CommandContext context) {
			if (context.ServerVersion.CompareTo(feature) < 0) {
				throw new NotSupportedException("The MongoDB server version " + context.ServerVersion + " does not support this request (needs " + feature + ").");
			}
		}

		/// <summary>Whether a column of the statement is one of the functions.</summary>
		public static bool k(SqlQueryStatement statement, string[] functions) {
			foreach (SqlColumn column in statement.GetColumns()) {
				if (column is SqlFormulaColumn && Array.Exists(functions, f => StringHelper.lH(f, column.GetColumnName()))) {
					return true;
				}
			}
			return false;
		}

		/// <summary>Whether every column of the statement is a plain column.</summary>
		public static bool h(SqlQueryStatement statement) {
			foreach (SqlColumn column in statement.GetColumns()) {
				if (!(column is SqlGeneralColumn) || column is SqlFormulaColumn) {
					return false;
				}
			}
			return true;
		}

		/// <summary>The kind of a native table type ("Collection", "View", "ArrayObject").</summary>
		public static CollectionKind k(string nativeTableType) {
			if (StringHelper.lH("Collection", nativeTableType)) {
				return CollectionKind.Collection;
			}
			if (StringHelper.lH("View", nativeTableType)) {
				return CollectionKind.CUSTOM;
			}
			if (StringHelper.lH("ArrayObject", nativeTableType)) {
				return CollectionKind.CUBE;
			}
			return CollectionKind.UNSUPPORTED;
		}

		/// <summary>The kind of the table: a collection, a view, an array of a collection ("collection.array"), or none.</summary>
		public static CollectionKind c(IDataConnection connection, string schema, string table) {
			foreach (TableInfo info in connection.GetTables(null, schema, null)) {
				if (info.GetTableName() == table) {
					return CollectionKind.Collection;
				}
			}
			foreach (TableInfo info in connection.GetViews(null, schema, null)) {
				if (info.GetTableName() == table) {
					return CollectionKind.View;
				}
			}
			int dot = table.IndexOf('.');
			if (dot > 0) {
				string collection = table.Substring(0, dot);
				foreach (TableInfo info in connection.GetTables(null, schema, null)) {
					if (info.GetTableName() == collection) {
						return CollectionKind.ArrayObject;
					}
				}
			}
			return CollectionKind.NotFound;
		}
	}

	/// <summary>Columns by name.</summary>
	internal sealed class ColumnCatalog {
		private readonly ItemList<ColumnInfo> columns = new ItemList<ColumnInfo>();

		public ColumnCatalog() {
		}

		public ColumnCatalog(ColumnInfo[] columns) {
			foreach (ColumnInfo column in columns) {
				this.columns.Add(column);
			}
		}

		public void r(ColumnInfo column) {
			columns.Add(column);
		}

		/// <summary>The column with the name (case-insensitive), else NotFoundException.</summary>
		public ColumnInfo c(string name) {
			foreach (ColumnInfo column in columns) {
				if (StringHelper.lH(column.GetColumnName(), name)) {
					return column;
				}
			}
			throw new NotFoundException("getColumn", "The column '" + name + "' doesn't exist.");
		}

		public ColumnInfo[] v() {
			return columns.ToArray(typeof(ColumnInfo));
		}
	}
}
