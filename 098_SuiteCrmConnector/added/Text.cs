using System;
using System.Globalization;
using System.Text;

namespace SuiteCrmConnector {
	/// <summary>
	/// The text helpers the part's files call: comparisons that ignore case (lp, NN, NV, li, lN), values read from
	/// settings with a fallback (lM, lJ, lb), the escaping of a request's values (lx for JSON, sF and sw for a form or a
	/// URL), and small conversions.
	/// </summary>
	internal static class StringUtil {
		/// <summary>Whether a text is null or empty.</summary>
		public static bool sk(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Whether two texts are equal, case ignored (two nulls are equal).</summary>
		public static bool lp(string first, string second) {
			return string.Equals(first, second, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether a text starts with a prefix (case ignored when ignoreCase).</summary>
		public static bool NN(string value, string prefix, bool ignoreCase) {
			return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Whether a text ends with a suffix (case ignored when ignoreCase).</summary>
		public static bool NV(string value, string suffix, bool ignoreCase) {
			return value != null && value.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Whether a text contains another, case ignored.</summary>
		public static bool li(string value, string part) {
			return value != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>Whether a text contains another, case ignored.</summary>
		public static bool lN(string value, string part) {
			return li(value, part);
		}

		/// <summary>A boolean setting ("true"/"false", "yes"/"no", "1"/"0"); the fallback when it is empty or none of these.</summary>
		public static bool lM(string value, bool fallback) {
			if(sk(value)) {
				return fallback;
			}
			try {
				return ValueParser.ParseBool(value);
			} catch(ConnectorException) {
				return fallback;
			}
		}

		/// <summary>An integer setting; the fallback when it is empty or not a number.</summary>
		public static int lJ(string value, int fallback) {
			int result;
			return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		/// <summary>The text, or the fallback when it is null.</summary>
		public static string lb(string value, string fallback) {
			return value ?? fallback;
		}

		/// <summary>The text of a value (null stays null).</summary>
		public static string on(object value) {
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>A text formatted with its arguments.</summary>
		public static string oQ(string format, string[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>The message of an error.</summary>
		public static string EX(Exception error) {
			return error == null ? null : error.Message;
		}

		/// <summary>A text escaped for a JSON string (quotes, backslashes and control characters); unicode escapes non-ASCII characters too.</summary>
		public static string lx(string value, bool unicode) {
			if(value == null) {
				return null;
			}
			StringBuilder escaped = new StringBuilder(value.Length);
			foreach(char c in value) {
				switch(c) {
					case '"': escaped.Append("\\\""); break;
					case '\\': escaped.Append("\\\\"); break;
					case '\n': escaped.Append("\\n"); break;
					case '\r': escaped.Append("\\r"); break;
					case '\t': escaped.Append("\\t"); break;
					default:
						if(c < ' ' || unicode && c > '~') {
							escaped.Append("\\u").Append(((int)c).ToString("x4"));
						} else {
							escaped.Append(c);
						}
						break;
				}
			}
			return escaped.ToString();
		}

		/// <summary>A value escaped for a form field (null stays null).</summary>
		public static string sF(string value) {
			return value == null ? null : Uri.EscapeDataString(value);
		}

		/// <summary>A value escaped for a URL's query (null stays null).</summary>
		public static string sw(string value) {
			return sF(value);
		}

		/// <summary>The text of an integer.</summary>
		public static string sh(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>A new unique id.</summary>
		public static string k() {
			return Guid.NewGuid().ToString();
		}

		/// <summary>A boolean value as the service writes it ("true" or "false").</summary>
		public static string sR(string value) {
			return ValueParser.ParseBool(value) ? "true" : "false";
		}

		/// <summary>A table name as the service's database names it (lower case).</summary>
		public static string st(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		/// <summary>A value read from a response, trimmed when trim is set.</summary>
		public static string lK(string value, bool trim) {
			return value != null && trim ? value.Trim() : value;
		}

		/// <summary>A text with every occurrence of a part replaced.</summary>
		public static string NT(string value, string part, string replacement) {
			return value == null ? null : value.Replace(part, replacement);
		}

		/// <summary>The index of a text in a list (case ignored), or -1.</summary>
		public static int lW(string[] values, string value) {
			return Array.FindIndex(values, v => lp(v, value));
		}

		/// <summary>A text split at a separator, each part trimmed.</summary>
		public static string[] ol(string value, char separator) {
			string[] parts = value.Split(separator);
			for(int i = 0; i < parts.Length; i++) {
				parts[i] = parts[i].Trim();
			}
			return parts;
		}

		/// <summary>A text with each "{name}" replaced by the value of that name.</summary>
		public static string Mb(string template, ClaimCollection values) {
			foreach(object name in values.Keys) {
				template = template.Replace("{" + name + "}", Convert.ToString(values[name]));
			}
			return template;
		}

		/// <summary>A name made unique among the used ones (a number is added when it is taken); the name is then taken.</summary>
		public static string P(StringList<string> used, string name, bool ignoreCase) {
			string unique = name;
			for(int n = 1; Taken(used, unique, ignoreCase); n++) {
				unique = name + n.ToString(CultureInfo.InvariantCulture);
			}
			used.Add(unique);
			return unique;
		}

		private static bool Taken(StringList<string> used, string name, bool ignoreCase) {
			foreach(string other in used) {
				if(string.Equals(other, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>Parts of a text: y from a start to an end, C from a start to the end.</summary>
	internal static class StringSlicer {
		public static string y(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string C(string value, int start) {
			return value.Substring(start);
		}
	}

	/// <summary>
	/// A text being built (a request body or a query): mf appends, dQ inserts, U removes a range, b cuts to a length, w
	/// is the length.
	/// </summary>
	internal class JsonBuilder {
		private readonly StringBuilder text;

		public JsonBuilder() {
			text = new StringBuilder();
		}

		public JsonBuilder(string start) {
			text = new StringBuilder(start);
		}

		public JsonBuilder mf(object value) {
			text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			return this;
		}

		public JsonBuilder dQ(int index, string value) {
			text.Insert(index, value);
			return this;
		}

		public JsonBuilder U(int start, int end) {
			text.Remove(start, end - start);
			return this;
		}

		public void b(int length) {
			text.Length = length;
		}

		public int w() {
			return text.Length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>The text of an error (t): its message.</summary>
	internal static class qxy {
		public static string t(Exception error) {
			return error.Message;
		}
	}

	/// <summary>A log or error text formatted with its arguments (M).</summary>
	internal static class GA {
		public static string M(string format, object[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}

	/// <summary>The errors of a statement's run: P(format, args) gives the text, P(category, format, args) the error.</summary>
	internal static class Gy {
		public static string P(string format, object[] args) {
			return GA.M(format, args);
		}

		public static ConnectorException P(string category, string format, object[] args) {
			return new ConnectorException(category, GA.M(format, args));
		}
	}

	/// <summary>The clock in milliseconds (I).</summary>
	internal static class qvu {
		public static long I() {
			return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
		}
	}

	/// <summary>The categories of the log lines a schema reader writes.</summary>
	internal enum LogCategory {
		/// <summary>Metadata reads.</summary>
		u
	}
}
