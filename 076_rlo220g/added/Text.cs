using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace rlo220g {
	/// <summary>A text builder: tV appends (and gives the builder back), W is the length, A removes a span.</summary>
	internal sealed class TextBuilder {
		private readonly StringBuilder text;

		public TextBuilder() {
			text = new StringBuilder();
		}

		public TextBuilder(string value) {
			text = new StringBuilder(value);
		}

		public TextBuilder tV(string value) {
			text.Append(value);
			return this;
		}

		public TextBuilder tV(TextBuilder value) {
			text.Append(value.text);
			return this;
		}

		public int W() {
			return text.Length;
		}

		public void A(int start, int end) {
			text.Remove(start, end - start);
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>Text helpers: T compares ignoring case, W and o take a part, l one character.</summary>
	internal static class TextHelper {
		public static bool T(string value, string other) {
			return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
		}

		public static string W(string value, int start) {
			return value.Substring(start);
		}

		public static string o(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string l(TextBuilder text, int index) {
			return text.ToString().Substring(index, 1);
		}
	}

	/// <summary>
	/// The part's helpers for texts, values and settings: hw tells an empty text, wO gives a default for one, wF, wS,
	/// wB and wp read a boolean or a number (wp(a, b) compares ignoring case), hh encodes for a URL, hS and G split,
	/// hu fills {0}... in, T sets where a response's errors are read.
	/// </summary>
	internal static class xa {
		public static bool hw(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static string wO(string value, string defaultValue) {
			return hw(value) ? defaultValue : value;
		}

		public static bool wF(string value, bool defaultValue) {
			if(hw(value)) {
				return defaultValue;
			}
			string text = value.Trim();
			if(text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "1" || text.Equals("yes", StringComparison.OrdinalIgnoreCase)) {
				return true;
			}
			if(text.Equals("false", StringComparison.OrdinalIgnoreCase) || text == "0" || text.Equals("no", StringComparison.OrdinalIgnoreCase)) {
				return false;
			}
			return defaultValue;
		}

		public static int wS(string value, int defaultValue) {
			int number;
			return !hw(value) && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : defaultValue;
		}

		public static long wB(string value, long defaultValue) {
			long number;
			return !hw(value) && long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : defaultValue;
		}

		/// <summary>A whole number; an empty or other text is an error.</summary>
		public static int wp(string value) {
			int number;
			if(value == null || !int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
				throw new Tn("500", "[" + value + "] is not a whole number.");
			}
			return number;
		}

		public static bool wp(string value, string other) {
			return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
		}

		public static string wV(object value) {
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static string we(bool value) {
			return value ? "true" : "false";
		}

		public static string wi(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>The keys of a map, in the order of their numbers (the batch ids InsertOperation gives).</summary>
		public static string[] wk(ObjectMap map) {
			List<string> keys = new List<string>(map.Keys);
			keys.Sort((a, b) => wS(a, 0).CompareTo(wS(b, 0)));
			return keys.ToArray();
		}

		public static KeyWalker rZ(ObjectMap map) {
			return map.o();
		}

		public static string hh(string value) {
			return value == null ? "" : Uri.EscapeDataString(value);
		}

		public static string[] hS(string value, string separator) {
			return value.Split(new string[] { separator }, StringSplitOptions.None);
		}

		/// <summary>Splits a text at a separator; trim trims the parts, removeEmpty leaves the empty ones out.</summary>
		public static string[] G(string value, bool trim, string separator, bool removeEmpty) {
			List<string> parts = new List<string>();
			foreach(string part in value.Split(new string[] { separator }, StringSplitOptions.None)) {
				string item = trim ? part.Trim() : part;
				if(!removeEmpty || item.Length > 0) {
					parts.Add(item);
				}
			}
			return parts.ToArray();
		}

		public static PIQ<string> rn(string[] values) {
			PIQ<string> list = new PIQ<string>();
			foreach(string value in values) {
				list.Add(value);
			}
			return list;
		}

		public static string rM(PIQ<string> values) {
			return string.Join(",", values);
		}

		public static string hu(string format, string[] args) {
			return string.Format(format, (object[])args);
		}

		/// <summary>A name of letters, digits and underscores (each other character becomes '_').</summary>
		public static string hn(string value) {
			StringBuilder name = new StringBuilder();
			foreach(char c in value) {
				name.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			}
			return name.ToString();
		}

		public static int hn(string value, string other) {
			return string.CompareOrdinal(value, other);
		}

		public static string qK(string value, string oldText, string newText) {
			return value == null ? null : value.Replace(oldText, newText);
		}

		public static bool qP(string value, string part, bool ignoreCase) {
			return value != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>Copies the settings of one item into another; without overwrite only the names it lacks.</summary>
		public static void qs(jcx from, jcx to, bool overwrite) {
			foreach(KeyValuePair<string, string> item in from.tw().ToArray()) {
				if(overwrite || to.yM(item.Key) == 0 || item.Key.EndsWith("#")) {
					to.qK(item.Key, item.Value);
				}
			}
		}

		public static string rq(Exception error) {
			return error.Message;
		}

		public static byte[] rF(string value) {
			return Encoding.UTF8.GetBytes(value);
		}

		/// <summary>The text's UTF-8 bytes in base64url.</summary>
		public static string hy(string value) {
			return hl(rF(value));
		}

		/// <summary>Bytes in base64url (no padding).</summary>
		public static string hl(byte[] value) {
			return Convert.ToBase64String(value).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>A text written inside a JSON string (quotes, backslashes and control characters escaped).</summary>
		public static string hJ(string value, bool quote) {
			string escaped = Newtonsoft.Json.JsonConvert.ToString(value);
			return quote ? escaped : escaped.Substring(1, escaped.Length - 2);
		}

		/// <summary>A random text of 16 base64url characters.</summary>
		public static string S() {
			return hl(YSm.PP(12));
		}

		/// <summary>
		/// Sets where a JSON response's error is read: its message paths, its code paths (two lists), the codes that
		/// mean the request was throttled, how codes compare and the format.
		/// </summary>
		public static void T(jcx settings, string[] messagePaths, string[] codePaths, string[] statusPaths, string[] throttleCodes, string match, string[] ignoredCodes, string[] ignoredMessages, string format) {
			settings.yz("errorpath#");
			settings.yz("errorcodepath#");
			settings.yz("throttlecode#");
			foreach(string path in messagePaths) {
				settings.qK("errorpath#", path);
			}
			foreach(string path in codePaths) {
				settings.qK("errorcodepath#", path);
			}
			foreach(string path in statusPaths) {
				settings.qK("errorcodepath#", path);
			}
			foreach(string code in throttleCodes) {
				settings.qK("throttlecode#", code);
			}
		}
	}

	/// <summary>
	/// A date and time: A and g read one (A: as given, or taken as UTC), Os writes it in a pattern ('…' literal, Z the
	/// offset; empty for yyyy-MM-ddTHH:mm:ss).
	/// </summary>
	internal sealed class DateTimeText {
		private readonly DateTimeOffset value;

		private DateTimeText(DateTimeOffset value) {
			this.value = value;
		}

		public static DateTimeText A(string text, bool local, bool utc) {
			DateTimeOffset parsed;
			DateTimeStyles styles = utc ? DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal;
			if(!DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, styles, out parsed)) {
				throw new Tn("500", "[" + text + "] is not a date.");
			}
			return new DateTimeText(utc ? parsed.ToUniversalTime() : parsed);
		}

		public static DateTimeText g(string text) {
			return A(text, false, false);
		}

		public string Os(string pattern) {
			if(xa.hw(pattern)) {
				pattern = "yyyy-MM-dd'T'HH:mm:ss";
			}
			return value.ToString(pattern.Replace("Z", "zzz"), CultureInfo.InvariantCulture);
		}
	}
}
