/*
 * Static text helpers for the connector: null-or-empty checks, ordinal comparisons with or without
 * case, invariant-culture parsing that falls back to a default, splitting and joining, placeholder
 * formatting, URL and JSON quoting, Base64 and file text. Many public members are one-line aliases
 * that forward to a core routine such as oE, bY, ob, bN, ml, bR or Qg, so changing a core routine
 * changes every alias that calls it. No mutable state is kept; the one shared field is the
 * invariant culture, so parsing and number text do not depend on the thread's current culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace HubSpotConnector {
	/// <summary>
	/// The part's string helpers, under the names its files call: emptiness, comparisons (with or without case),
	/// parsing with a default, splitting and joining, replacing, "{0}" formatting, URL and JSON quoting.
	/// </summary>
	internal static partial class StringHelper {
		/// <summary>
		/// Used by the parsers and number-to-text methods, so a value such as -5 reads and prints
		/// the same under any current culture.
		/// </summary>
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		/// <summary>
		/// Both choices are ordinal: characters are compared by code unit, so culture rules never
		/// make two different letters match, while OrdinalIgnoreCase still folds "i" and "I"
		/// together.
		/// </summary>
		private static StringComparison Comparison(bool ignoreCase) {
			return ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
		}

		// emptiness

		public static bool Qj(string value) {
			// Whitespace counts as content: " " is not empty here, and the same holds for the two
			// aliases below.
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The value unless it is empty, else the fallback.</summary>
		public static string ov(string value, string fallback) {
			// Only null or "" fall back; "  " is returned unchanged.
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		public static string Coalesce(string value, string fallback) {
			return ov(value, fallback);
		}

		public static string ToString(object value, string fallback) {
			// Any non-null value uses its own ToString, even if that produces an empty string
			// rather than the fallback.
			return value == null ? fallback : value.ToString();
		}

		/// <summary>The value, or an error with the message when it is empty.</summary>
		public static string RequireValue(string value, string message) {
			// An empty string is refused the same way as null.
			if (string.IsNullOrEmpty(value)) {
				throw new ApiException(null, message);
			}
			return value;
		}

		public static string SI(string value, string message) {
			return RequireValue(value, message);
		}

		// comparisons

		public static bool oE(string left, string right) {
			// Two nulls are equal, but null and "" are not.
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static bool oR(string left, string right) {
			return oE(left, right);
		}

		public static bool EqualsIgnoreCase(string left, string right) {
			return oE(left, right);
		}

		public static bool AreEqual(string left, string right) {
			return oE(left, right);
		}

		/// <summary>Equal with case (the names of a rename map differ only in case).</summary>
		public static bool oI(string left, string right) {
			// Exact ordinal match, so "Id" and "ID" are different here although oE treats them as
			// equal.
			return string.Equals(left, right, StringComparison.Ordinal);
		}

		public static bool ValueEquals(object left, object right) {
			// Uses object.Equals, so both null gives true, and a boxed int 1 does not equal a
			// boxed long 1.
			return Equals(left, right);
		}

		public static bool ValueEquals(string[] values, string value, bool ignoreCase) {
			return bY(values, value, ignoreCase);
		}

		public static int mb(string left, string right) {
			// Sign follows UTF-16 code units, so "B" sorts before "a" (66 < 97); null sorts before
			// any string.
			return string.CompareOrdinal(left, right);
		}

		/// <summary>Whether the list holds the value.</summary>
		public static bool bY(string[] values, string value, bool ignoreCase) {
			// A null list holds nothing; otherwise a linear scan stops at the first match, and a
			// null value matches a null item.
			if (values == null) {
				return false;
			}
			foreach (string item in values) {
				if (string.Equals(item, value, Comparison(ignoreCase))) {
					return true;
				}
			}
			return false;
		}

		public static bool bC(string value, string[] values, bool ignoreCase) {
			return bY(values, value, ignoreCase);
		}

		public static bool ArrayContains(string[] values, string value, bool ignoreCase) {
			return bY(values, value, ignoreCase);
		}

		public static bool op(string[] values, string value) {
			return bY(values, value, true);
		}

		public static bool oq(string value, string[] values) {
			return bY(values, value, true);
		}

		public static bool Includes(string[] values, string value) {
			return bY(values, value, true);
		}

		/// <summary>
		/// Always ignores case and accepts any sequence, not only arrays.
		/// </summary>
		public static bool InList(IEnumerable<string> values, string value) {
			if (values == null) {
				return false;
			}
			foreach (string item in values) {
				if (oE(item, value)) {
					return true;
				}
			}
			return false;
		}

		public static bool bt(string value, string part, bool ignoreCase) {
			// Null on either side gives false; an empty part matches every non-null value because
			// IndexOf("") is 0.
			return value != null && part != null && value.IndexOf(part, Comparison(ignoreCase)) >= 0;
		}

		public static bool Contains(string value, string part, bool ignoreCase) {
			return bt(value, part, ignoreCase);
		}

		public static bool bb(string value, string prefix, bool ignoreCase) {
			// As with bt, an empty prefix is found at the start of any non-null value.
			return value != null && prefix != null && value.StartsWith(prefix, Comparison(ignoreCase));
		}

		public static bool bq(string value, string suffix, bool ignoreCase) {
			return value != null && suffix != null && value.EndsWith(suffix, Comparison(ignoreCase));
		}

		// parsing

		public static bool ob(string value, bool defaultValue) {
			// Input is trimmed and the words are matched without case, but digits only as exactly
			// "1" or "0"; "2", "y" or "maybe" return the default.
			if (string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			string text = value.Trim();
			if (oE(text, "true") || oE(text, "yes") || oE(text, "on") || text == "1") {
				return true;
			}
			if (oE(text, "false") || oE(text, "no") || oE(text, "off") || text == "0") {
				return false;
			}
			return defaultValue;
		}

		public static bool oh(string value, bool defaultValue) {
			return ob(value, defaultValue);
		}

		public static bool ToBool(string value, bool defaultValue) {
			return ob(value, defaultValue);
		}

		public static bool ToBoolean(string value, bool defaultValue) {
			return ob(value, defaultValue);
		}

		public static bool ToBoolean(object value, bool defaultValue) {
			// A boxed bool becomes "True" or "False" first, which the word checks accept.
			return ob(value == null ? null : value.ToString(), defaultValue);
		}

		public static int ok(string value, int defaultValue) {
			int result;
			// Input is trimmed and read as an invariant integer with an optional sign; "1.5", ""
			// and out-of-range text such as "3000000000" all give the default.
			return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, Invariant, out result) ? result : defaultValue;
		}

		public static int jo(string value) {
			return ok(value, 0);
		}

		public static long ox(string value, long defaultValue) {
			long result;
			return value != null && long.TryParse(value.Trim(), NumberStyles.Integer, Invariant, out result) ? result : defaultValue;
		}

		public static long ToLong(object value, long defaultValue) {
			return ox(value == null ? null : value.ToString(), defaultValue);
		}

		/// <summary>Whether the value is a whole number.</summary>
		public static bool jd(string value) {
			long result;
			// True only for text that fits a long; "1.0" and "12a" are false.
			return value != null && long.TryParse(value.Trim(), NumberStyles.Integer, Invariant, out result);
		}

		// to text

		public static string jP(bool value) {
			// Lower-case words, unlike bool.ToString, which gives "True".
			return value ? "true" : "false";
		}

		public static string ToBoolString(bool value) {
			return jP(value);
		}

		public static string jm(int value) {
			return value.ToString(Invariant);
		}

		public static string jz(long value) {
			return value.ToString(Invariant);
		}

		/// <summary>A text value as it is (null stays null).</summary>
		public static string jz(string value) {
			return value;
		}

		public static string ju(long value) {
			return value.ToString(Invariant);
		}

		/// <summary>A lookup key: the name in lower case.</summary>
		public static string js(string value) {
			// Invariant lower-casing keeps keys stable across cultures; null stays null.
			return value == null ? null : value.ToLowerInvariant();
		}

		public static string jN(string value) {
			return js(value);
		}

		public static string jL(string value) {
			return value == null ? null : value.ToUpperInvariant();
		}

		public static string jX(string value) {
			return value == null ? null : value.ToLowerInvariant();
		}

		public static string NormalizeString(string value) {
			return js(value);
		}

		public static string kP(Exception error) {
			return error == null ? null : error.Message;
		}

		public static string GetMessage(Exception error) {
			return kP(error);
		}

		// splitting and joining

		/// <summary>The parts between the separators, trimmed; none for an empty value.</summary>
		public static string[] ml(string value, string separator) {
			// Null or "" yields no parts; otherwise empty parts are kept, so "a, ,b" split on ","
			// gives "a", "", "b".
			if (string.IsNullOrEmpty(value)) {
				return new string[0];
			}
			string[] parts = value.Split(new string[] { separator }, StringSplitOptions.None);
			for (int i = 0; i < parts.Length; i++) {
				parts[i] = parts[i].Trim();
			}
			return parts;
		}

		public static string[] mv(string value, char separator) {
			return ml(value, separator.ToString());
		}

		public static string[] Split(string value, bool trim, char separator) {
			return bN(value, trim, separator.ToString());
		}

		public static string[] SplitOn(string value, bool trim, string separator) {
			return bN(value, trim, separator);
		}

		public static string[] bN(string value, bool trim, string separator) {
			// Only null yields no parts: "" yields one empty part, unlike ml.
			if (value == null) {
				return new string[0];
			}
			string[] parts = value.Split(new string[] { separator }, StringSplitOptions.None);
			if (trim) {
				for (int i = 0; i < parts.Length; i++) {
					parts[i] = parts[i].Trim();
				}
			}
			return parts;
		}

		/// <summary>The parts of the text around a separator (compared with or without case).</summary>
		public static string[] B(string value, bool ignoreCase, string separator, bool trim) {
			List<string> parts = new List<string>();
			if (value == null) {
				return parts.ToArray();
			}
			int start = 0;
			int index;
			// Each match ends the current part and the search resumes after the separator; the
			// text after the last match is always added, so "a;;b" on ";" gives "a", "", "b".
			while ((index = value.IndexOf(separator, start, Comparison(ignoreCase))) >= 0) {
				parts.Add(value.Substring(start, index - start));
				start = index + separator.Length;
			}
			parts.Add(value.Substring(start));
			if (trim) {
				for (int i = 0; i < parts.Count; i++) {
					parts[i] = parts[i].Trim();
				}
			}
			return parts.ToArray();
		}

		/// <summary>The items of a list value, "[a, b]" or "a,b" (brackets and quotes dropped).</summary>
		public static string[] mj(string value, bool trim) {
			// Example with trim on: "[\"a\", \"b\"]" loses its brackets, splits into "\"a\"" and
			// "\"b\"", and the quote trim leaves "a" and "b".
			if (string.IsNullOrEmpty(value)) {
				return new string[0];
			}
			string text = value.Trim();
			if (t(text)) {
				text = g(text);
			}
			string[] parts = bN(text, trim, ",");
			for (int i = 0; i < parts.Length; i++) {
				parts[i] = parts[i].Trim('"');
			}
			return parts;
		}

		/// <summary>Whether the text is a bracketed list "[...]".</summary>
		public static bool t(string value) {
			// "[]" qualifies, and g then returns "", which bN turns into one empty item.
			return value != null && value.StartsWith("[") && value.EndsWith("]");
		}

		/// <summary>The text inside its brackets.</summary>
		public static string g(string value) {
			// Needs at least two characters, which callers ensure by testing t first.
			return value.Substring(1, value.Length - 2);
		}

		public static string mu(string separator, string[] values) {
			// A null list joins to ""; null items become empty text between separators.
			return values == null ? "" : string.Join(separator, values);
		}

		public static string mq(string separator, IEnumerable<string> values) {
			return values == null ? "" : string.Join(separator, values);
		}

		public static string Join(string separator, string[] values) {
			return mu(separator, values);
		}

		/// <summary>The one item of a list of messages.</summary>
		public static string ew(IList<string> values) {
			// No messages gives null; otherwise all are joined with ", ", so "a" and "b" give "a,
			// b".
			return values == null || values.Count == 0 ? null : string.Join(", ", values);
		}

		public static string[] kg(IEnumerable<string> values) {
			// Copies the sequence into a new array in enumeration order.
			return new List<string>(values).ToArray();
		}

		public static string[] ToArray(IEnumerable<string> values) {
			return kg(values);
		}

		public static ItemList<string> ko(string[] values) {
			return new ItemList<string>(values);
		}

		public static ItemList<string> ToItemList(string[] values) {
			return new ItemList<string>(values);
		}

		/// <summary>
		/// Adds in enumeration order; whether duplicates remain depends on the target collection.
		/// </summary>
		public static void Sm<T>(ICollection<T> target, IEnumerable<T> values) {
			foreach (T value in values) {
				target.Add(value);
			}
		}

		public static void Sg<T>(ItemList<T> items, IComparer<T> comparer) {
			items.Th(comparer);
		}

		/// <summary>The keys of a map, as text.</summary>
		public static string[] m(IDictionary map) {
			// Keys come in the map's own enumeration order, each turned to text with ToString.
			List<string> keys = new List<string>();
			foreach (object key in map.Keys) {
				keys.Add(key == null ? null : key.ToString());
			}
			return keys.ToArray();
		}

		public static string[] GetKeys(IDictionary map, bool sorted) {
			string[] keys = m(map);
			if (sorted) {
				// Sorting ignores case ordinally, so "b" and "B" sort together.
				Array.Sort(keys, StringComparer.OrdinalIgnoreCase);
			}
			return keys;
		}

		public static MapEntryEnumerator ed<TKey, TValue>(LookupDictionary<TKey, TValue> map) {
			return map.C();
		}

		// replacing and formatting

		public static string bR(string value, string oldValue, string newValue) {
			// A null value or empty oldValue returns the value unchanged, which avoids
			// string.Replace's error on an empty search text; a null newValue deletes the matches.
			return value == null || string.IsNullOrEmpty(oldValue) ? value : value.Replace(oldValue, newValue ?? "");
		}

		public static string Replace(string value, string oldValue, string newValue) {
			return bR(value, oldValue, newValue);
		}

		public static string ReplaceAll(string value, string oldValue, string newValue) {
			return bR(value, oldValue, newValue);
		}

		/// <summary>Replaces {0}, {1}, ... with the arguments.</summary>
		public static string ST(string format, string[] args) {
			// Plain text replacement rather than string.Format: other braces stay, "{0:N}" is not
			// recognised, a placeholder with no argument stays literal, and a null argument
			// deletes its placeholder. Steps run in index order, so ("{0}-{1}", "{1}", "x") gives
			// "{1}-{1}" and then "x-x".
			StringBuilder text = new StringBuilder(format ?? "");
			for (int i = 0; i < args.Length; i++) {
				text.Replace("{" + i + "}", args[i]);
			}
			return text.ToString();
		}

		public static string Sk(string format, params string[] args) {
			return ST(format, args);
		}

		// quoting

		public static string EscapeDataString(string value) {
			// Null gives ""; reserved characters are percent-encoded, so "a b&c" becomes
			// "a%20b%26c".
			return value == null ? "" : Uri.EscapeDataString(value);
		}

		public static string Qk(string value) {
			return EscapeDataString(value);
		}

		public static string QR(string value) {
			return EscapeDataString(value);
		}

		public static string QQ(string value) {
			return EscapeDataString(value);
		}

		/// <summary>The value as a JSON string literal.</summary>
		public static string Qg(string value) {
			if (value == null) {
				return "null";
			}
			StringBuilder text = new StringBuilder("\"");
			foreach (char c in value) {
				switch (c) {
					case '"': text.Append("\\\""); break;
					case '\\': text.Append("\\\\"); break;
					case '\n': text.Append("\\n"); break;
					case '\r': text.Append("\\r"); break;
					case '\t': text.Append("\\t"); break;
					case '\b': text.Append("\\b"); break;
					case '\f': text.Append("\\f"); break;
					default:
						if (c < ' ') {
							text.Append("\\u").Append(((int)c).ToString("x4"));
						} else {
							text.Append(c);
						}
						break;
				}
			}
			return text.Append('"').ToString();
		}

		public static string QuoteJson(string value) {
			return Qg(value);
		}

		// bytes and files

		public static byte[] kk(string base64) {
			// Text that is not valid Base64 makes Convert throw a FormatException.
			return Convert.FromBase64String(base64);
		}

		public static string Qz(byte[] data) {
			return data == null ? null : Convert.ToBase64String(data);
		}

		/// <summary>A file's text.</summary>
		public static string k(string path, string encoding) {
			// The encoding is looked up by name, e.g. "utf-8".
			return File.ReadAllText(path, Encoding.GetEncoding(encoding));
		}

		/// <summary>A local path from a file:// address.</summary>
		public static string k(string location) {
			return location.StartsWith("file://") ? new Uri(location).LocalPath : location;
		}

		/// <summary>Writes (or appends) text to a file.</summary>
		public static void X(string text, string path, bool append, string encoding) {
			// AppendAllText creates a missing file; WriteAllText replaces any existing content.
			if (append) {
				File.AppendAllText(path, text, Encoding.GetEncoding(encoding));
			} else {
				File.WriteAllText(path, text, Encoding.GetEncoding(encoding));
			}
		}

		/// <summary>Whether the location is a web address.</summary>
		public static bool jQ(string value) {
			return bb(value, "http://", true) || bb(value, "https://", true);
		}
	}

	/// <summary>Plain text helpers: r and EqualsIgnoreCase compare without case, F and Substring cut from a position,
	/// q cuts a length, V splits.</summary>
	internal static partial class TextHelper {
		public static bool r(string left, string right) {
			// Same ordinal ignore-case rule as StringHelper.oE: two nulls are equal.
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static bool EqualsIgnoreCase(string left, string right) {
			return r(left, right);
		}

		public static string F(string value, int start) {
			// No bounds checks: a start beyond the length makes Substring throw
			// ArgumentOutOfRangeException.
			return value.Substring(start);
		}

		public static string Substring(string value, int start) {
			return value.Substring(start);
		}

		public static string q(string value, int start, int length) {
			return value.Substring(start, length);
		}

		public static string[] V(string value, string separator) {
			// Neither trims nor drops empty parts, unlike StringHelper.ml.
			return value.Split(new string[] { separator }, StringSplitOptions.None);
		}
	}

	/// <summary>Compares names without case (0 when they are the same).</summary>
	internal static class TextCompare {
		public static int Compare(string left, string right) {
			// Negative, zero or positive by ordinal order after case folding, so "abc" and "ABC"
			// give 0.
			return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
		}
	}
}
