using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace djo250e {
	/// <summary>The provider's error: an error record's message (or a module's message).</summary>
	internal partial class LO : Exception {
		public LO(ErrorRecord record) : base(record.Message()) {
		}

		public LO(string module, string message) : base(message) {
		}

		public LO(string message, Exception inner) : base(message, inner) {
		}

		/// <summary>Whether the error stops a metadata listing (true unless set otherwise).</summary>
		internal bool FatalForMetadata { get; private set; } = true;

		/// <summary>Sets whether the error stops a metadata listing.</summary>
		public LO SetFatalForMetadata(bool fatal) {
			FatalForMetadata = fatal;
			return this;
		}
	}

	/// <summary>An error that is not the provider's, wrapped as one.</summary>
	internal partial class TO : LO {
		public TO(Exception inner) : base(inner.Message, inner) {
		}
	}

	/// <summary>Makes the provider's errors.</summary>
	internal partial class yw {
		/// <summary>The error of an error record.</summary>
		public static LO N(ErrorRecord record) {
			return new LO(record);
		}

		/// <summary>An error as the provider's: itself when it is one, else wrapped.</summary>
		public static LO P(Exception ex) {
			return ex as LO ?? new TO(ex);
		}
	}

	/// <summary>Names and their values, in the order they were set (case ignored).</summary>
	internal partial class QzL {
		private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> keys = new List<string>();
		private readonly NamedValues row;

		public QzL() {
		}

		/// <summary>The names of a row (Clear clears the row).</summary>
		internal QzL(NamedValues row) {
			this.row = row;
		}

		/// <summary>Removes every name (and the row's values, when the names are a row's).</summary>
		public void Clear() {
			values.Clear();
			keys.Clear();
			if (row != null) {
				foreach (string name in new List<string>(row.Names)) {
					row.pf(name);
				}
			}
		}

		/// <summary>Sets a name's value.</summary>
		public void e(string key, object value) {
			if (!values.ContainsKey(key)) {
				keys.Add(key);
			}
			values[key] = value;
		}

		/// <summary>How many names hold a value.</summary>
		public int k() {
			return keys.Count;
		}

		public bool ContainsKey(string key) {
			return values.ContainsKey(key);
		}

		/// <summary>A name's value, or null.</summary>
		public object x(string key) {
			object value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>The names, in the order they were set.</summary>
		internal IList<string> Keys() {
			return keys;
		}
	}

	/// <summary>A walk over keys: Uh moves to the next, UG gives it.</summary>
	internal partial class QzQ {
		private readonly IEnumerator<string> keys;

		public QzQ(IEnumerable<string> keys) {
			this.keys = new List<string>(keys).GetEnumerator();
		}

		public bool Uh() {
			return keys.MoveNext();
		}

		public object UG() {
			return keys.Current;
		}
	}

	internal partial class QMz<T> {
		/// <summary>The item at an index.</summary>
		public T d(int index) {
			return Get(index);
		}
	}

	internal partial class jjh<T> {
		public jjh() {
		}

		public jjh(IEnumerable<T> items) : base(items) {
		}

		/// <summary>The walk over the items.</summary>
		public QzT<T> k() {
			return new QzT<T>(this);
		}

		/// <summary>The items as an array.</summary>
		public T[] g() {
			return ToArray();
		}
	}

	/// <summary>What an operation keeps between its calls (the iterators' state), by key.</summary>
	internal partial class OperationStateStore {
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>A kept value, or null.</summary>
		public object oQ(string key) {
			object value;
			return values.TryGetValue(key, out value) ? value : null;
		}
	}

	internal static partial class TextUtil {
		/// <summary>Copies the values of one set into another (replacing the ones it has).</summary>
		public static void HB(this NamedValues from, NamedValues to, bool onlyMissing) {
			foreach (string name in from.Names) {
				for (int i = 0; i < from.pG(name); i++) {
					if (!onlyMissing || to.pG(name) == 0) {
						to.ID(name, from.sT(name, i), i);
					}
				}
			}
		}

		/// <summary>Copies the values of a set onto the row a context builds.</summary>
		public static void HB(NamedValues from, OperationContext to, bool onlyMissing) {
			to.pQ(from);
		}

		/// <summary>The walk over a map's names.</summary>
		public static QzQ ro(QzL map) {
			return new QzQ(map.Keys());
		}

		/// <summary>The names sorted (ordinal, or ignoring case).</summary>
		public static string[] bl(string[] names, bool ordinal) {
			string[] sorted = (string[])names.Clone();
			Array.Sort(sorted, ordinal ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
			return sorted;
		}

		/// <summary>The text with each occurrence of a part replaced.</summary>
		public static string Ez(string text, string part, string replacement) {
			return text == null ? null : text.Replace(part, replacement);
		}

		/// <summary>The text split at the separator.</summary>
		public static string[] JT(string text, string separator) {
			return Ea(text, false, separator);
		}

		/// <summary>The text split at the separator; empty parts left out when asked; parts trimmed when asked.</summary>
		public static string[] O(string text, bool removeEmpty, string separator, bool trim) {
			List<string> parts = new List<string>();
			foreach (string part in Ea(text, false, separator)) {
				string value = trim ? part.Trim() : part;
				if (!removeEmpty || value.Length > 0) {
					parts.Add(value);
				}
			}
			return parts.ToArray();
		}

		/// <summary>True when the text is a whole number.</summary>
		public static bool rg(string text) {
			long value;
			return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>A column's name as it is shown: as the path gives it.</summary>
		public static string jd(string text) {
			return text;
		}
	}

	internal partial class QzS {
		/// <summary>The text from an index on.</summary>
		public static string i(string text, int start) {
			return text.Substring(start);
		}

		/// <summary>The text from a start index up to (not including) an end index.</summary>
		public static string v(string text, int start, int end) {
			return text.Substring(start, end - start);
		}
	}

	/// <summary>A text builder: mE appends.</summary>
	internal partial class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public TextBuilder mE(string value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>The local path separator.</summary>
	internal partial class QME {
		public static string v() {
			return Path.DirectorySeparatorChar.ToString();
		}
	}

	/// <summary>The type detector's settings.</summary>
	internal partial class TB {
		/// <summary>Whether the platform's date parsing is used.</summary>
		public bool S { get; set; }

		/// <summary>The settings by default.</summary>
		public static TB v() {
			return new TB();
		}
	}

	/// <summary>
	/// Finds a column's type from its values: boolean, integer, long or double while every value is one
	/// (integer widening to long and double), else string; k gives the longest value's length.
	/// </summary>
	internal partial class TC {
		private readonly Dictionary<string, string> types = new Dictionary<string, string>();
		private readonly Dictionary<string, int> sizes = new Dictionary<string, int>();

		public TC(TB settings) {
		}

		/// <summary>Sets a column's type.</summary>
		public void B(string column, string type) {
			types[column] = type;
		}

		/// <summary>A column's type so far ("string" before any value).</summary>
		public string P(string column) {
			string type;
			return types.TryGetValue(column, out type) ? type : "string";
		}

		/// <summary>Takes a value of a column and gives the column's type.</summary>
		public string P(string column, string value) {
			if (value == null) {
				return P(column);
			}
			int size;
			sizes.TryGetValue(column, out size);
			sizes[column] = Math.Max(size, value.Length);
			string found = Detect(value);
			string type;
			if (!types.TryGetValue(column, out type) || type == found) {
				type = found;
			} else if (Rank(type) > 0 && Rank(found) > 0) {
				type = Rank(type) > Rank(found) ? type : found;
			} else {
				type = "string";
			}
			types[column] = type;
			return type;
		}

		/// <summary>The length of a column's longest value.</summary>
		public int k(string column) {
			int size;
			return sizes.TryGetValue(column, out size) ? size : 0;
		}

		private static string Detect(string value) {
			if (value == "true" || value == "false") {
				return "boolean";
			}
			int whole;
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole)) {
				return "integer";
			}
			long big;
			if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out big)) {
				return "long";
			}
			double real;
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out real)) {
				return "double";
			}
			DateTime when;
			if (System.Text.RegularExpressions.Regex.IsMatch(value, "^\\d{4}-\\d{2}-\\d{2}([T ]\\d{2}:\\d{2}(:\\d{2}(\\.\\d+)?)?(Z|[+-]\\d{2}:?\\d{2})?)?$") && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out when)) {
				return value.Length == 10 ? "date" : "datetime";
			}
			return "string";
		}

		private static int Rank(string type) {
			return type == "integer" ? 1 : type == "long" ? 2 : type == "double" ? 3 : 0;
		}
	}

	internal partial class yMI {
		/// <summary>True when the URI is a local path (no scheme).</summary>
		public static bool O(string uri) {
			return !string.IsNullOrEmpty(uri) && !uri.Contains("://");
		}

		/// <summary>The JSON file of a table in the folder the context's URI names, or null.</summary>
		public static string P(OperationContext context, string table) {
			return M(context, context.QQ(), "JSON", table);
		}

		/// <summary>The file of a table (with one of the extensions) in the folder the URI names, or null.</summary>
		public static string M(OperationContext context, NamedValues inputs, string extensions, string table) {
			string folder = inputs.po("uri");
			if (TextUtil.jY(table) || !Directory.Exists(folder)) {
				return null;
			}
			foreach (string extension in TextUtil.Ea(extensions, true, ",")) {
				string file = Path.Combine(folder, table + "." + extension.ToLowerInvariant());
				if (File.Exists(file)) {
					return file;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives a request the connection's settings: the request's inputs already hold the connection's
		/// properties (they are the operation's inputs), so nothing is added.
		/// </summary>
		public static void J(OperationContext context, NamedValues request, ID connection) {
		}
	}

	internal partial class rQ {
		/// <summary>The key of an operation's iterator: its table's name.</summary>
		public static string Md(OperationContext context, NamedValues inputs) {
			return inputs.po("tablename") ?? "";
		}
	}

	internal partial class NamedValues {
		/// <summary>The names, each with its ordinal.</summary>
		public QzL QZ() {
			QzL ordinals = new QzL(this);
			for (int i = 0; i < Names.Count; i++) {
				ordinals.e(Names[i], i);
			}
			return ordinals;
		}
	}
}
