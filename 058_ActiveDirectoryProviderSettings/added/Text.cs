using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>
	/// The string helpers the part's files call: emptiness, case-insensitive compares, parsing with a default,
	/// splitting, encodings and exception texts.
	/// </summary>
	internal static class StringUtilities {
		public static bool og(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool HasValue(string value) {
			return !string.IsNullOrEmpty(value);
		}

		public static bool UX(string first, string second) {
			return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
		}

		public static bool Uv(string first, string second) {
			return UX(first, second);
		}

		public static bool EqualsIgnoreCase(string first, string second) {
			return UX(first, second);
		}

		public static bool Us(string first, string second) {
			return string.Equals(first, second);
		}

		/// <summary>The key a connection property is stored under (property names are case-insensitive).</summary>
		public static string NormalizeKey(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		public static string ToPropertyName(string name) {
			return NormalizeKey(name);
		}

		public static string oP(string key) {
			return NormalizeKey(key);
		}

		/// <summary>An identifier without the quotes or brackets around it.</summary>
		public static string NormalizeIdentifier(string name) {
			if (name != null && name.Length > 1 && (name[0] == '[' && name[name.Length - 1] == ']' || name[0] == '"' && name[name.Length - 1] == '"' || name[0] == '`' && name[name.Length - 1] == '`')) {
				return name.Substring(1, name.Length - 2);
			}
			return name;
		}

		public static string UH(string value, string defaultValue) {
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		public static int UN(string value, int defaultValue) {
			int result;
			return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static bool Uo(string value, bool defaultValue) {
			if (string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			value = value.Trim();
			if (UX(value, "true") || value == "1" || UX(value, "yes") || UX(value, "on")) {
				return true;
			}
			if (UX(value, "false") || value == "0" || UX(value, "no") || UX(value, "off")) {
				return false;
			}
			return defaultValue;
		}

		public static bool ToBoolean(string value, bool defaultValue) {
			return Uo(value, defaultValue);
		}

		public static bool fk(string value) {
			return Uo(value, false);
		}

		/// <summary>Copies every value of a row into another row (replace: clear the target first).</summary>
		public static void fk(PropertyBag source, PropertyBag target, bool replace) {
			if (replace) {
				target.Clear();
			}
			target.Ef(source);
		}

		public static string os(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string FromInt(int value) {
			return os(value);
		}

		public static string oC(bool value) {
			return value ? "true" : "false";
		}

		public static string Np(string first, string second) {
			return first + second;
		}

		public static string fH(string value, string oldValue, string newValue) {
			return value == null ? null : value.Replace(oldValue, newValue);
		}

		public static string fX(string value, string pattern, string replacement) {
			return value == null ? null : Regex.Replace(value, pattern, replacement);
		}

		public static string NQ(string format, params object[] args) {
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>Whether every character is a digit (and there is one).</summary>
		public static bool fj(string value) {
			if (string.IsNullOrEmpty(value)) {
				return false;
			}
			foreach (char ch in value) {
				if (!char.IsDigit(ch)) {
					return false;
				}
			}
			return true;
		}

		public static bool fm(char ch) {
			return char.IsLetter(ch);
		}

		public static bool StartsWith(string value, string prefix, bool caseSensitive) {
			return value != null && prefix != null && value.StartsWith(prefix, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		}

		public static bool fv(string value, string prefix, bool ignoreCase) {
			return StartsWith(value, prefix, !ignoreCase);
		}

		public static bool ff(string value, string suffix, bool ignoreCase) {
			return value != null && suffix != null && value.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>The text without the given character at its end.</summary>
		public static string NM(string value, char ch) {
			return value == null ? null : value.TrimEnd(ch);
		}

		/// <summary>Whether first, from firstOffset on, equals second from secondOffset on (ignoring case).</summary>
		public static bool j(string first, int firstOffset, string second, int secondOffset) {
			if (first == null || second == null || first.Length < firstOffset || second.Length < secondOffset) {
				return false;
			}
			return UX(first.Substring(firstOffset), second.Substring(secondOffset));
		}

		public static bool fB(string[] values, string value, bool ignoreCase) {
			foreach (string item in values) {
				if (ignoreCase ? UX(item, value) : string.Equals(item, value)) {
					return true;
				}
			}
			return false;
		}

		public static int IndexOfIgnoreCase(IList<string> values, string value) {
			for (int i = 0; i < values.Count; i++) {
				if (UX(values[i], value)) {
					return i;
				}
			}
			return -1;
		}

		public static string[] Split(string value, char separator) {
			return value == null ? new string[0] : value.Split(separator);
		}

		public static string[] NN(string value, string separator) {
			return value == null ? new string[0] : value.Split(new[] { separator }, StringSplitOptions.None);
		}

		/// <summary>The parts of a value between separators (removeEmpty: without the empty ones).</summary>
		public static string[] fQ(string value, bool removeEmpty, string separator) {
			if (value == null) {
				return new string[0];
			}
			return value.Split(new[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		/// <summary>The parts of a delimited value (trim: each part trimmed; removeEmpty: without the empty ones).</summary>
		public static string[] cJ(string value, bool removeEmpty, char separator, bool trim, bool unused) {
			List<string> parts = new List<string>();
			if (value == null) {
				return parts.ToArray();
			}
			foreach (string part in value.Split(separator)) {
				string item = trim ? part.Trim() : part;
				if (removeEmpty && item.Length == 0) {
					continue;
				}
				parts.Add(item);
			}
			return parts.ToArray();
		}

		/// <summary>Whether a path matches a pattern with * wildcards.</summary>
		public static bool NZ(string pattern, string path) {
			if (pattern == null || path == null) {
				return false;
			}
			return Regex.IsMatch(path, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
		}

		public static bool IsCausedBy(Exception exception, Type type) {
			for (Exception current = exception; current != null; current = current.InnerException) {
				if (type.IsInstanceOfType(current)) {
					return true;
				}
			}
			return false;
		}

		public static string eL(Exception exception) {
			return exception == null ? "" : exception.Message;
		}

		public static string GetExceptionMessage(Exception exception) {
			return eL(exception);
		}

		public static string eX(Exception exception) {
			return exception == null ? "" : exception.StackTrace;
		}

		public static string GetStackTrace(Exception exception) {
			return eX(exception);
		}

		/// <summary>The value of an attribute as text (UTF-8).</summary>
		public static string Bi(byte[] value) {
			return value == null ? null : Encoding.UTF8.GetString(value);
		}

		/// <summary>The bytes of an attribute's text value (UTF-8).</summary>
		public static byte[] BH(string value) {
			return value == null ? null : Encoding.UTF8.GetBytes(value);
		}

		/// <summary>A password as Active Directory takes it in unicodePwd: in quotes, UTF-16LE.</summary>
		public static byte[] ew(string password) {
			return Encoding.Unicode.GetBytes("\"" + password + "\"");
		}

		public static byte[] NY(string value, string encoding) {
			return Encoding.GetEncoding(encoding).GetBytes(value ?? "");
		}

		public static string Na(byte[] value, string encoding) {
			return Encoding.GetEncoding(encoding).GetString(value);
		}

		/// <summary>Base64 text (as bytes) decoded.</summary>
		public static byte[] BX(byte[] base64) {
			return Convert.FromBase64String(Encoding.ASCII.GetString(base64));
		}

		/// <summary>Bytes encoded as base64 text (as bytes).</summary>
		public static byte[] Nk(byte[] value, bool unused) {
			return Encoding.ASCII.GetBytes(Convert.ToBase64String(value));
		}

		public static string BL(byte[] value) {
			return Encoding.ASCII.GetString(value);
		}

		/// <summary>Hexadecimal text decoded.</summary>
		public static byte[] Bj(string hex) {
			hex = hex.Trim();
			byte[] result = new byte[hex.Length / 2];
			for (int i = 0; i < result.Length; i++) {
				result[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return result;
		}

		/// <summary>The content of a local file.</summary>
		public static byte[] g(ICommandContext context, string path) {
			return File.ReadAllBytes(path);
		}
	}

	/// <summary>Substrings and case-insensitive compares.</summary>
	internal static class SubstringUtil {
		public static bool d(string first, string second) {
			return StringUtilities.UX(first, second);
		}

		/// <summary>The text from start up to (not including) end.</summary>
		public static string P(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string V(string value, int start) {
			return value.Substring(start);
		}

		public static string F(TextBuilder buffer, int start, int end) {
			return buffer.ToString().Substring(start, end - start);
		}

		public static string U(TextBuilder buffer, int start) {
			return buffer.ToString().Substring(start);
		}
	}

	internal static class StringUtil {
		public static bool EqualsIgnoreCase(string first, string second) {
			return StringUtilities.UX(first, second);
		}

		public static bool P(string first, string second) {
			return StringUtilities.UX(first, second);
		}

		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool q(string value) {
			return string.IsNullOrEmpty(value);
		}
	}

	/// <summary>The string helpers of the JSON writer.</summary>
	internal static class JsonStringUtil {
		public static bool og(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool EqualsIgnoreCase(string first, string second) {
			return StringUtilities.UX(first, second);
		}

		public static bool fv(string value, string prefix, bool ignoreCase) {
			return StringUtilities.fv(value, prefix, ignoreCase);
		}

		/// <summary>A JSON string literal of the value.</summary>
		public static string Be(string value) {
			TextBuilder buffer = new TextBuilder();
			fU(value, true, buffer);
			return buffer.ToString();
		}

		/// <summary>Writes the value JSON-escaped (quoted: in quotes) into the buffer.</summary>
		public static void fU(string value, bool quoted, TextBuilder buffer) {
			if (quoted) {
				buffer.nh('"');
			}
			foreach (char ch in value ?? "") {
				switch (ch) {
					case '"': buffer.nh("\\\""); break;
					case '\\': buffer.nh("\\\\"); break;
					case '\n': buffer.nh("\\n"); break;
					case '\r': buffer.nh("\\r"); break;
					case '\t': buffer.nh("\\t"); break;
					case '\b': buffer.nh("\\b"); break;
					case '\f': buffer.nh("\\f"); break;
					default:
						if (ch < ' ') {
							buffer.nh("\\u" + ((int)ch).ToString("x4", CultureInfo.InvariantCulture));
						} else {
							buffer.nh(ch);
						}
						break;
				}
			}
			if (quoted) {
				buffer.nh('"');
			}
		}
	}

	/// <summary>A growing text buffer (nh appends and returns the buffer).</summary>
	internal sealed class TextBuilder {
		private readonly StringBuilder text;

		public TextBuilder() {
			text = new StringBuilder();
		}

		public TextBuilder(string value) {
			text = new StringBuilder(value ?? "");
		}

		public TextBuilder nh(object value) {
			text.Append(value);
			return this;
		}

		public TextBuilder nh(string value) {
			text.Append(value);
			return this;
		}

		public TextBuilder nh(char value) {
			text.Append(value);
			return this;
		}

		/// <summary>The length of the text.</summary>
		public int e() {
			return text.Length;
		}

		/// <summary>Sets the length of the text (0 empties it).</summary>
		public void A(int length) {
			text.Length = length;
		}

		/// <summary>Sets the length of the text.</summary>
		public void V(int length) {
			text.Length = length;
		}

		/// <summary>The character at an index.</summary>
		public char P(int index) {
			return text[index];
		}

		/// <summary>Replaces the characters from start up to (not including) end.</summary>
		public TextBuilder P(int start, int end, string value) {
			text.Remove(start, end - start).Insert(start, value);
			return this;
		}

		public TextBuilder vv(int index, string value) {
			text.Insert(index, value);
			return this;
		}

		public TextBuilder ht(char[] value, int start, int count) {
			text.Append(value, start, count);
			return this;
		}

		/// <summary>The index of a text from a position on, or -1.</summary>
		public int A(string value, int start) {
			return text.ToString().IndexOf(value, start, StringComparison.Ordinal);
		}

		public override string ToString() {
			return text.ToString();
		}
	}
}
