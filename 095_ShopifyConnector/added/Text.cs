using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ShopifyConnector {
	/// <summary>
	/// The part's string helpers (under their obfuscated and their plain names): emptiness, comparison ignoring case,
	/// parsing with a default, splitting, replacing, formatting "{0}" texts, and copying records.
	/// </summary>
	internal static class StringUtil {
		public static bool wy(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool xy(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static bool EqualsIgnoreCase(string left, string right) {
			return xy(left, right);
		}

		/// <summary>The value as a boolean, or the default when it is empty or not one.</summary>
		public static bool xf(string value, bool defaultValue) {
			bool result;
			return bool.TryParse(value == null ? null : value.Trim(), out result) ? result : defaultValue;
		}

		public static bool ToBoolean(string value, bool defaultValue) {
			return xf(value, defaultValue);
		}

		/// <summary>The value as an integer, or the default when it is empty or not one.</summary>
		public static int xq(string value, int defaultValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static double R(string value, double defaultValue) {
			double result;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>The first value unless it is empty, else the second.</summary>
		public static string xo(string value, string fallback) {
			return wy(value) ? fallback : value;
		}

		public static string FirstNonEmpty(string value, string fallback) {
			return xo(value, fallback);
		}

		public static string wf(string value) {
			return value == null ? null : value.ToLowerInvariant();
		}

		public static string wL(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string wA(bool value) {
			return value ? "true" : "false";
		}

		/// <summary>Replaces {0}, {1}, ... with the arguments.</summary>
		public static string Pv(string format, string[] args) {
			return MessageFormatter.Format(format, args);
		}

		public static string Pa(string format, params string[] args) {
			return MessageFormatter.Format(format, args);
		}

		/// <summary>Splits at each separator, keeping empty items; nothing for null.</summary>
		public static string[] Pq(string value, string separator) {
			return value == null ? new string[0] : value.Split(new[] { separator }, StringSplitOptions.None);
		}

		public static string[] Split(string value, string separator) {
			return Pq(value, separator);
		}

		public static string[] Px(string value, char separator) {
			return value == null ? new string[0] : value.Split(separator);
		}

		/// <summary>Splits at each separator, without the empty items when removeEmpty is set.</summary>
		public static string[] LG(string value, bool removeEmpty, string separator) {
			return value == null ? new string[0] : value.Split(new[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		public static string LM(string value, string pattern, string replacement) {
			return value == null ? null : Regex.Replace(value, pattern, replacement);
		}

		public static string Lo(string value, string oldText, string newText) {
			return value == null ? null : value.Replace(oldText, newText);
		}

		public static bool LV(string value, string part, bool ignoreCase) {
			return value != null && part != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		public static bool Contains(string value, string part, bool ignoreCase) {
			return LV(value, part, ignoreCase);
		}

		public static bool P(string value, string prefix, bool ignoreCase) {
			return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static bool StartsWith(string value, string prefix, bool ignoreCase) {
			return P(value, prefix, ignoreCase);
		}

		public static bool LL(string[] values, string value, bool ignoreCase) {
			foreach (string item in values) {
				if (ignoreCase ? xy(item, value) : item == value) {
					return true;
				}
			}
			return false;
		}

		public static bool InArray(string[] values, string value, bool ignoreCase) {
			return LL(values, value, ignoreCase);
		}

		public static bool ArrayContains(string[] values, string value) {
			return LL(values, value, true);
		}

		public static int xZ(string left, string right) {
			return string.CompareOrdinal(left, right);
		}

		public static string NV(Exception exception) {
			return exception == null ? null : exception.Message;
		}

		/// <summary>Waits the given milliseconds.</summary>
		public static void P(object waitOn, int milliseconds) {
			if (milliseconds > 0) {
				Thread.Sleep(milliseconds);
			}
		}

		/// <summary>A new value every time (a marker that more rows follow).</summary>
		public static string j() {
			return Guid.NewGuid().ToString("N");
		}

		public static string bA(byte[] data) {
			return Convert.ToBase64String(data);
		}

		/// <summary>Whether the value names a file on this machine.</summary>
		public static bool I(string value) {
			try {
				return !wy(value) && File.Exists(value);
			} catch (ArgumentException) {
				return false;
			}
		}

		public static void PM(ItemList<string> list, string[] values) {
			foreach (string value in values) {
				list.Add(value);
			}
		}

		/// <summary>Copies every attribute of one record into another.</summary>
		public static void Le(DataRecord from, DataRecord to, bool all) {
			foreach (string name in from.WU()) {
				for (int i = 0; i < from.Wt(name); i++) {
					to.SetAt(name, from.vW(name, i), i);
				}
			}
		}

		/// <summary>Sets where a request's response holds its errors, its retry errors and its throttle messages.</summary>
		public static void K(DataRecord request, string[] errorPaths, string[] messagePaths, string[] retryPaths, string[] throttleMessages,
				string[] a, string[] b, string[] c, string format) {
			Set(request, "errorpaths", errorPaths);
			Set(request, "errormessagepaths", messagePaths);
			Set(request, "retryerrorpaths", retryPaths);
			Set(request, "throttlemessages", throttleMessages);
			request.vr("format", format);
		}

		private static void Set(DataRecord record, string name, string[] values) {
			for (int i = 0; values != null && i < values.Length; i++) {
				record.SetAt(name, values[i], i);
			}
		}
	}

	/// <summary>Text parts: h/m take a substring from a position (to a position), q tells whether a text starts with another.</summary>
	internal static class ResourceMatcher {
		public static string h(string value, int start) {
			return value.Substring(start);
		}

		public static string m(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string T(TextBuilder value, int start, int end) {
			return value.ToString().Substring(start, end - start);
		}

		public static bool q(string value, string prefix) {
			return value != null && value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
		}

		public static bool Matches(string value, string other) {
			return StringUtil.xy(value, other);
		}
	}

	/// <summary>Whether two element paths are the same (in any case).</summary>
	internal static class xP {
		public static bool w(string path, string other) {
			return StringUtil.xy(path, other);
		}
	}

	/// <summary>Replaces {0}, {1}, ... in a text with the arguments.</summary>
	internal static class MessageFormatter {
		public static string Format(string format, object[] args) {
			if (format == null || args == null) {
				return format;
			}
			return Regex.Replace(format, "\\{(\\d+)\\}", match => {
				int index = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
				return index < args.Length ? Convert.ToString(args[index], CultureInfo.InvariantCulture) : match.Value;
			});
		}
	}

	/// <summary>A text being built: rW appends (and gives the builder back), h is the length, S a character, B cuts it.</summary>
	internal class TextBuilder {
		private readonly StringBuilder text;

		public TextBuilder() : this("") {
		}

		public TextBuilder(string value) {
			text = new StringBuilder(value);
		}

		public TextBuilder rW(object value) {
			text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			return this;
		}

		public int h() {
			return text.Length;
		}

		public char S(int index) {
			return text[index];
		}

		public void B(int length) {
			text.Length = length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>The text builder of the part's filters and JSON paths.</summary>
	internal class JsonWriter : TextBuilder {
		public JsonWriter() {
		}

		public JsonWriter(string value) : base(value) {
		}
	}

	/// <summary>
	/// A point in time: S() is now, EO() its milliseconds since 1970; e/Parse read a text, gE/Format write it with a
	/// format, Shift moves it by seconds.
	/// </summary>
	internal class DateUtil {
		private DateTimeOffset value;

		private DateUtil(DateTimeOffset value) {
			this.value = value;
		}

		public static DateUtil S() {
			return new DateUtil(DateTimeOffset.UtcNow);
		}

		public long EO() {
			return value.ToUnixTimeMilliseconds();
		}

		public static DateUtil Parse(string text) {
			return new DateUtil(DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal));
		}

		public static DateUtil e(string text, bool local, bool strict) {
			return Parse(text);
		}

		/// <summary>Writes the time in UTC with the format.</summary>
		public string gE(string format) {
			return value.ToUniversalTime().ToString(format, CultureInfo.InvariantCulture);
		}

		public string Format(string format) {
			return value.ToString(format, CultureInfo.InvariantCulture);
		}

		public void Shift(int seconds) {
			value = value.AddSeconds(seconds);
		}

		public override string ToString() {
			return value.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
		}
	}
}
