namespace ixmerio {
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	/// <summary>
	/// Value and text helpers the part's operations call.
	/// </summary>
	internal static class ValueHelpers {
		/// <summary>Whether a text is null or empty.</summary>
		public static bool rW(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Whether two texts are equal, letter case ignored.</summary>
		public static bool ai(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A text read as true or false, or defaultValue when it is empty or neither.</summary>
		public static bool ak(string value, bool defaultValue) {
			bool result;
			return bool.TryParse(value == null ? null : value.Trim(), out result) ? result : defaultValue;
		}

		/// <summary>The text, or defaultValue when it is null or empty.</summary>
		public static string ax(string value, string defaultValue) {
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		/// <summary>A text read as a whole number, or defaultValue.</summary>
		public static int aN(string value, int defaultValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>A text read as a number, or defaultValue.</summary>
		public static double @as(string value, double defaultValue) {
			double result;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>A text split at a separator.</summary>
		public static string[] Ec(string value, string separator) {
			return value == null ? new string[0] : value.Split(new[] { separator }, StringSplitOptions.None);
		}

		/// <summary>A text split at a separator, its parts trimmed when trim is set; empty parts left out.</summary>
		public static IEnumerable<string> EN(string value, bool trim, string separator) {
			List<string> parts = new List<string>();
			foreach (string part in Ec(value, separator)) {
				string text = trim ? part.Trim() : part;
				if (text.Length > 0) {
					parts.Add(text);
				}
			}
			return parts;
		}

		/// <summary>A text with each find replaced.</summary>
		public static string Ev(string value, string find, string replacement) {
			return value == null ? null : value.Replace(find, replacement);
		}

		/// <summary>Copies the attributes of one item to another (keepExisting: not over the names the target holds).</summary>
		public static void JT(ScriptItem source, ScriptItem target, bool keepExisting) {
			source.CopyTo(target, keepExisting);
		}

		/// <summary>An error's message.</summary>
		public static string jP(Exception error) {
			return error == null ? null : error.Message;
		}

		/// <summary>A value as text (null stays null).</summary>
		public static string nU(object value) {
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>The host of an address (the text itself when it is no absolute address).</summary>
		public static string nW(string url) {
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host : url;
		}
	}

	/// <summary>
	/// Text equality for names: equal letter case ignored, null equal to nothing.
	/// </summary>
	internal static class NameComparer {
		public static bool E(string a, string b) {
			return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// A message table that gives a message's text in a language.
	/// </summary>
	internal interface IMessageTable {
		string v(string language, string message);
	}

	/// <summary>
	/// The language messages are given in (SetLanguage sets it) and the formatting of messages through a table.
	/// p is the language of the part's message table (its texts are placeholders); no caller selects it.
	/// </summary>
	internal static class MessageLanguage {
		public static readonly string p = "xx";
		internal static string language = "en";

		public static string C(IMessageTable table, string format, params object[] args) {
			string text = table == null ? format : table.v(language, format);
			return args == null || args.Length == 0 ? text : string.Format(CultureInfo.InvariantCulture, text, args);
		}
	}

	/// <summary>
	/// Formats a message with its arguments.
	/// </summary>
	internal static class fD {
		public static string q(string format, object[] args) {
			return MessageLanguage.C(null, format, args);
		}
	}

	/// <summary>
	/// An error that carries its kind (G) and SQL state (V).
	/// </summary>
	internal class SqlStateException : Exception {
		private readonly int kind;
		private readonly string sqlState;

		public SqlStateException(string message, Exception inner, int kind, string sqlState) : base(message, inner) {
			this.kind = kind;
			this.sqlState = sqlState;
		}

		public int G() {
			return kind;
		}

		public string V() {
			return sqlState;
		}
	}

	/// <summary>
	/// An error of the part's operations: its code (w) and message (formatted with its arguments).
	/// </summary>
	internal class ws : SqlStateException {
		private readonly string code;

		public ws(string code, string message) : this(code, message, null, new object[0]) {
		}

		public ws(string code, string message, params object[] args) : this(code, message, null, args) {
		}

		public ws(string code, string message, Exception inner, params object[] args) : base(args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args), inner, 0, "") {
			this.code = code;
		}

		public string w() {
			return code;
		}
	}

	/// <summary>
	/// Makes the part's errors from a code, a message and its arguments.
	/// </summary>
	internal static class OperationErrors {
		public static ws c(string code, string message, object[] args) {
			return new ws(code, message, args);
		}
	}

	/// <summary>
	/// An error that wraps another one (its message is the other's).
	/// </summary>
	internal class WrappedException : ws {
		public WrappedException(Exception inner) : base("500", inner.Message, inner) {
		}
	}

	/// <summary>
	/// An error of a web service request (its number and message).
	/// </summary>
	internal class WebServiceException : Exception {
		public readonly int Code;

		public WebServiceException(int code, string message) : base(message) {
			Code = code;
		}
	}

	/// <summary>
	/// A date and time that the operations move and format: q() is now (UTC), G and P read a text, d is the same
	/// time in UTC, D/q/A add seconds/days/minutes, UN/UB/Ut are its hour/minute/second, D() its year, tt compares,
	/// y gives the difference in a unit (1 hours, 2 minutes, 3 seconds) and @if formats.
	/// </summary>
	internal sealed class OperationDateTime {
		private DateTime time;

		public OperationDateTime() : this(DateTime.UtcNow) {
		}

		private OperationDateTime(DateTime time) {
			this.time = time;
		}

		public static OperationDateTime q() {
			return new OperationDateTime(DateTime.UtcNow);
		}

		public static OperationDateTime G(string value) {
			return P(value, false, true);
		}

		/// <summary>
		/// Reads a date-time text (ISO 8601 or the culture-free forms): a time without a zone is taken as local time
		/// (local) or UTC (utc); a text that is none is refused.
		/// </summary>
		public static OperationDateTime P(string value, bool local, bool utc) {
			DateTime result;
			DateTimeStyles styles = local ? DateTimeStyles.AssumeLocal : utc ? DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal : DateTimeStyles.None;
			if (value == null || !DateTime.TryParse(value.Trim().Trim('\''), CultureInfo.InvariantCulture, styles, out result)) {
				throw new ws("DateTime", "The value '{0}' is not a valid date-time.", value);
			}
			return new OperationDateTime(result);
		}

		public OperationDateTime d() {
			return new OperationDateTime(time.Kind == DateTimeKind.Utc ? time : time.ToUniversalTime());
		}

		public void D(int seconds) {
			time = time.AddSeconds(seconds);
		}

		public void q(int days) {
			time = time.AddDays(days);
		}

		public void A(int minutes) {
			time = time.AddMinutes(minutes);
		}

		public int D() {
			return time.Year;
		}

		public int UN() {
			return time.Hour;
		}

		public int UB() {
			return time.Minute;
		}

		public int Ut() {
			return time.Second;
		}

		public int tt(OperationDateTime other) {
			return time.Ticks.CompareTo(other.time.Ticks);
		}

		public long y(OperationDateTime other, int unit) {
			TimeSpan difference = new TimeSpan(time.Ticks - other.time.Ticks);
			switch (unit) {
				case 1:
					return (long)difference.TotalHours;
				case 2:
					return (long)difference.TotalMinutes;
				default:
					return (long)difference.TotalSeconds;
			}
		}

		public string @if(string format) {
			return time.ToString(format, CultureInfo.InvariantCulture);
		}
	}
}
