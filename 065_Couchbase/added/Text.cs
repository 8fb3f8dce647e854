namespace Couchbase.Provider {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading;

	/// <summary>
	/// A text buffer the part builds requests and statements in: Ml and Append add, N the length, J and SetLength cut
	/// it to a length.
	/// </summary>
	internal sealed class PathBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public PathBuilder Ml(string value) {
			text.Append(value);
			return this;
		}

		public PathBuilder Ml(char value) {
			text.Append(value);
			return this;
		}

		public PathBuilder Ml(object value) {
			text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			return this;
		}

		public PathBuilder Append(string value) {
			text.Append(value);
			return this;
		}

		public PathBuilder Append(char value) {
			text.Append(value);
			return this;
		}

		public int N() {
			return text.Length;
		}

		public void J(int length) {
			text.Length = length;
		}

		public void SetLength(int length) {
			text.Length = length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>
	/// The string, number and JSON text helpers the part calls.
	/// </summary>
	internal static class StringUtils {
		/// <summary>A connection property's key: lower case, without spaces.</summary>
		public static string NormalizeKey(string name) {
			return name == null ? null : name.Replace(" ", "").ToLowerInvariant();
		}

		public static bool Oj(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool nY(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static bool EqualsIgnoreCase(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static bool StartsWith(string value, string prefix, bool caseSensitive) {
			return value != null && value.StartsWith(prefix, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The value, or the default when it is null.</summary>
		public static string nI(string value, string defaultValue) {
			return value ?? defaultValue;
		}

		/// <summary>The value, or the default when it is null or empty.</summary>
		public static string DefaultIfEmpty(string value, string defaultValue) {
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		public static string mp(Exception ex) {
			return ex == null ? null : ex.Message;
		}

		public static string GetMessage(Exception ex) {
			return mp(ex);
		}

		public static bool nR(string value, bool defaultValue) {
			return ToBoolean(value, defaultValue);
		}

		public static bool no(string value, bool defaultValue) {
			return ToBoolean(value, defaultValue);
		}

		public static bool ToBoolean(string value, bool defaultValue) {
			if (value == null) {
				return defaultValue;
			}
			switch (value.Trim().ToLowerInvariant()) {
				case "true": case "yes": case "on": case "1":
					return true;
				case "false": case "no": case "off": case "0":
					return false;
				default:
					return defaultValue;
			}
		}

		public static string Oe(bool value) {
			return value ? "true" : "false";
		}

		public static string FromBoolean(bool value) {
			return value ? "true" : "false";
		}

		public static int ns(string value, int defaultValue) {
			return ToInt(value, defaultValue);
		}

		public static int ToInt(string value, int defaultValue) {
			int result;
			return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static long nc(string value, long defaultValue) {
			long result;
			return value != null && long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static double nn(string value, double defaultValue) {
			double result;
			return value != null && double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>Whether the text is a whole non-negative number (an array index, a port).</summary>
		public static bool Op(string value) {
			return !string.IsNullOrEmpty(value) && value.All(char.IsDigit);
		}

		public static bool IsNumeric(string value) {
			return Op(value);
		}

		/// <summary>Splits on a separator text.</summary>
		public static string[] Mq(string value, string separator) {
			if (value == null) {
				return new string[0];
			}
			return value.Split(new string[] { separator }, StringSplitOptions.None);
		}

		public static string[] Ms(string value, char separator) {
			return value == null ? new string[0] : value.Split(separator);
		}

		public static string[] Split(string value, char separator) {
			return Ms(value, separator);
		}

		/// <summary>Orders two names (ordinal).</summary>
		public static int MT(string left, string right) {
			return string.CompareOrdinal(left, right);
		}

		/// <summary>Sorts the items in place with the comparer, keeping the order of equal items.</summary>
		public static void ME<T>(T[] items, IComparer comparer) {
			T[] sorted = items.Select((item, index) => new KeyValuePair<int, T>(index, item))
				.OrderBy(pair => pair, Comparer<KeyValuePair<int, T>>.Create((x, y) => {
					int result = comparer.Compare(x.Value, y.Value);
					return result != 0 ? result : x.Key.CompareTo(y.Key);
				}))
				.Select(pair => pair.Value).ToArray();
			Array.Copy(sorted, items, items.Length);
		}

		/// <summary>Copies every value of one item into another.</summary>
		public static void GA(QueryOptions from, QueryOptions to, bool onlyMissing) {
			foreach (string name in from.Mx()) {
				if (!onlyMissing || to.MI(name) == null) {
					to.Rf(name, from.MI(name));
				}
			}
		}

		/// <summary>Waits on the lock for the given milliseconds.</summary>
		public static void q(object waitLock, int milliseconds) {
			lock (waitLock) {
				Monitor.Wait(waitLock, milliseconds);
			}
		}

		public static KeyIterator mU<TKey, TValue>(KeyedDictionary<TKey, TValue> map) {
			return map.V();
		}

		public static string[] k<TKey, TValue>(KeyedDictionary<TKey, TValue> map, bool inOrder) {
			return map.Keys.Select(key => Convert.ToString(key, CultureInfo.InvariantCulture)).ToArray();
		}

		public static IEnumerable<string> w<TValue>(KeyedDictionary<string, TValue> map) {
			return map.Y();
		}

		/// <summary>Name/value pairs as one list.</summary>
		public static ItemList<string> Rd(params string[] values) {
			return new ItemList<string>(values);
		}

		public static string Ow(string value) {
			return value == null ? "" : Uri.EscapeDataString(value);
		}

		/// <summary>URL-decodes the text; malformed text is refused.</summary>
		public static string OI(string value) {
			if (value == null) {
				return null;
			}
			try {
				return Uri.UnescapeDataString(value.Replace('+', ' '));
			} catch (Exception ex) {
				throw new CouchbaseException("Couchbase", "Could not decode [" + value + "]: " + ex.Message, ex);
			}
		}

		/// <summary>A JSON string literal (with its quotes); null stays null.</summary>
		public static string RO(string value) {
			if (value == null) {
				return null;
			}
			PathBuilder builder = new PathBuilder();
			z(value, true, builder);
			return builder.ToString();
		}

		/// <summary>A string literal of the query language (a JSON string in double quotes).</summary>
		public static string Mn(string value, bool quote) {
			PathBuilder builder = new PathBuilder();
			z(value ?? "", quote, builder);
			return builder.ToString();
		}

		/// <summary>Writes the text JSON-escaped, in double quotes when asked.</summary>
		public static void z(string value, bool quote, PathBuilder builder) {
			if (quote) {
				builder.Ml('"');
			}
			foreach (char c in value ?? "") {
				switch (c) {
					case '"': builder.Ml("\\\""); break;
					case '\\': builder.Ml("\\\\"); break;
					case '\n': builder.Ml("\\n"); break;
					case '\r': builder.Ml("\\r"); break;
					case '\t': builder.Ml("\\t"); break;
					case '\b': builder.Ml("\\b"); break;
					case '\f': builder.Ml("\\f"); break;
					default:
						if (c < ' ') {
							builder.Ml("\\u").Ml(((int)c).ToString("x4"));
						} else {
							builder.Ml(c);
						}
						break;
				}
			}
			if (quote) {
				builder.Ml('"');
			}
		}

		/// <summary>Writes the text of a JSON string token (quotes removed, escapes decoded).</summary>
		public static void GS(string token, bool quoted, PathBuilder builder) {
			builder.Ml(MM(token, quoted));
		}

		/// <summary>The text of a JSON string token: without its quotes and with its escapes decoded; other text as it is.</summary>
		public static string MM(string token, bool quoted) {
			if (token == null || token.Length < 2 || token[0] != '"' || token[token.Length - 1] != '"') {
				return token;
			}
			StringBuilder text = new StringBuilder();
			for (int i = 1; i < token.Length - 1; i++) {
				char c = token[i];
				if (c != '\\' || i + 1 >= token.Length - 1) {
					text.Append(c);
					continue;
				}
				char e = token[++i];
				switch (e) {
					case 'n': text.Append('\n'); break;
					case 'r': text.Append('\r'); break;
					case 't': text.Append('\t'); break;
					case 'b': text.Append('\b'); break;
					case 'f': text.Append('\f'); break;
					case 'u':
						if (i + 4 < token.Length) {
							text.Append((char)int.Parse(token.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
							i += 4;
						}
						break;
					default: text.Append(e); break;
				}
			}
			return text.ToString();
		}

		public static string RR(string token) {
			return MM(token, true);
		}

		public static string mm(byte[] data) {
			return data == null ? null : Encoding.UTF8.GetString(data);
		}

		public static byte[] Ml(string value, string encoding) {
			return Encoding.GetEncoding(encoding).GetBytes(value ?? "");
		}

		/// <summary>Base64 text of the bytes.</summary>
		public static string Ra(byte[] data) {
			return Convert.ToBase64String(data);
		}

		/// <summary>The bytes of base64 text.</summary>
		public static byte[] RB(string value) {
			return Convert.FromBase64String(value);
		}

		/// <summary>A file's text.</summary>
		public static string h(string path) {
			return File.ReadAllText(path);
		}

		/// <summary>Deletes a file when it exists.</summary>
		public static void d(string path) {
			if (File.Exists(path)) {
				File.Delete(path);
			}
		}
	}

	/// <summary>
	/// Substring and comparison helpers: J compares ignoring case, m and SubstringRange take [start, end), s and
	/// SubstringFrom take the rest from an index.
	/// </summary>
	internal static class FamilyHelpers {
		public static bool J(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static string m(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string SubstringRange(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string s(string value, int start) {
			return value.Substring(start);
		}

		public static string SubstringFrom(string value, int start) {
			return value.Substring(start);
		}
	}

	/// <summary>
	/// h the current time in milliseconds, k copies part of an array.
	/// </summary>
	internal static class ArrayUtils {
		public static long h() {
			return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
		}

		public static void k(Array source, int sourceIndex, Array target, int targetIndex, int length) {
			Array.Copy(source, sourceIndex, target, targetIndex, length);
		}
	}

	/// <summary>
	/// An exception's text for an error message.
	/// </summary>
	internal static class ExceptionFormatter {
		public static string k(Exception ex) {
			return ex == null ? "" : ex.Message;
		}
	}

	internal static class MessageFormatter {
		public static string Format(string format, params object[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}

	/// <summary>
	/// Decodes UTF-8 bytes that arrive in pieces: N takes a piece, e gives the text decoded since the last call (a
	/// character split between pieces comes out whole with the next one).
	/// </summary>
	internal sealed class Utf8Decoder {
		private readonly Decoder decoder = Encoding.UTF8.GetDecoder();
		private readonly StringBuilder pending = new StringBuilder();

		public void N(byte[] data) {
			char[] chars = new char[Encoding.UTF8.GetMaxCharCount(data.Length)];
			int count = decoder.GetChars(data, 0, data.Length, chars, 0);
			pending.Append(chars, 0, count);
		}

		public string e() {
			string text = pending.ToString();
			pending.Clear();
			return text;
		}
	}
}
