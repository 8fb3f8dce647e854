namespace bg220w {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Text and item helpers of the operations.
	/// </summary>
	internal static class TextHelpers {
		/// <summary>Whether two texts are equal ignoring case.</summary>
		public static bool CB(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether a text is null or empty.</summary>
		public static bool oW(string text) {
			return string.IsNullOrEmpty(text);
		}

		/// <summary>A text as a flag (defaultValue when it is none).</summary>
		public static bool CA(string text, bool defaultValue) {
			bool value;
			return bool.TryParse(text, out value) ? value : defaultValue;
		}

		/// <summary>A text as a number (defaultValue when it is none).</summary>
		public static int CS(string text, int defaultValue) {
			int value;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>The text, or the other one when it is empty.</summary>
		public static string CO(string text, string other) {
			return oW(text) ? other : text;
		}

		public static string ac(string text, string oldValue, string newValue) {
			return text == null ? null : text.Replace(oldValue, newValue);
		}

		public static string[] rS(string text, string separator) {
			return text.Split(new[] { separator }, StringSplitOptions.None);
		}

		public static string rg(string text) {
			return text == null ? null : text.ToLowerInvariant();
		}

		/// <summary>Whether a text holds another (ignoring case when asked).</summary>
		public static bool ai(string text, string value, bool ignoreCase) {
			return text != null && text.IndexOf(value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>Whether a text starts with another (ignoring case when asked).</summary>
		public static bool aj(string text, string value, bool ignoreCase) {
			return text != null && text.StartsWith(value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static string rm(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string rQ(long value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string rV(object value) {
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>A date-time read from text.</summary>
		public static DateTimeValue Ce(string text, string format) {
			return DateTimeValue.Q(text);
		}

		/// <summary>A text encoded for a URL's query.</summary>
		public static string oT(string text) {
			return Uri.EscapeDataString(text);
		}

		/// <summary>A URL with its spaces encoded.</summary>
		public static string or(string url) {
			return url.Replace(" ", "%20");
		}

		public static pKY<string> Td(string[] values) {
			return new pKY<string>(values);
		}

		/// <summary>A new token that marks that another page follows.</summary>
		public static string O() {
			return Guid.NewGuid().ToString("N");
		}

		public static string Tu(byte[] data) {
			return Encoding.UTF8.GetString(data);
		}

		/// <summary>The file name of a path.</summary>
		public static string W(string path) {
			return Path.GetFileName(path);
		}

		public static string ok(byte[] data) {
			return Convert.ToBase64String(data);
		}

		public static string Tl(Exception error) {
			return error.Message;
		}

		/// <summary>Whether two names are equal ignoring case, each read from its own position.</summary>
		public static bool B(string a, int aStart, string b, int bStart) {
			return a != null && b != null && a.Length >= aStart && b.Length >= bStart && CB(a.Substring(aStart), b.Substring(bStart));
		}

		/// <summary>Copies the values of one item into another (replacing the values it holds when asked).</summary>
		public static void aZ(NamedValueItem source, NamedValueItem target, bool replace) {
			foreach (string name in source.Td()) {
				if (replace || target.Td(name) == 0) {
					object value = source.Raw(name);
					WGA list = value as WGA;
					if (list != null) {
						WGA copy = new WGA();
						foreach (object item in list) {
							copy.Add(item);
						}
						value = copy;
					}
					target.SetRaw(name, value);
				}
			}
		}

		/// <summary>
		/// Puts into an item how the response reader recognizes an error answer: the paths of its error and message,
		/// the messages that ask for a retry, how they are matched and the answer's format.
		/// </summary>
		public static void a(NamedValueItem item, string[] errorPaths, string[] errorCodes, string[] messagePaths, string[] retryMessages, string match, string retryCount, string retryDelay, string format) {
			foreach (string path in errorPaths) {
				item.nT("errorpath#", path);
			}
			foreach (string path in messagePaths) {
				item.nT("errormessagepath#", path);
			}
			foreach (string message in retryMessages) {
				item.nT("retrymessages#", message);
			}
			item.nT("retrymatch", match);
			item.nT("format", format);
		}
	}

	/// <summary>
	/// A date-time value of the operations (kept in UTC): E now; J, Q, s and L read texts (ISO forms, or seconds since
	/// 1970 for "UNIX"); rb the seconds since 1970; FH a text in a (Java-style) format; f and Qj add days, P months;
	/// Qy sets what the text gives (0: date and time, 1: date, 2: time).
	/// </summary>
	internal class DateTimeValue {
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		private DateTime value;
		private int kind;

		public DateTimeValue(DateTime value) {
			this.value = value;
		}

		public static DateTimeValue E() {
			return new DateTimeValue(DateTime.UtcNow);
		}

		/// <summary>Reads a date or date-time; throws when the text is none.</summary>
		public static DateTimeValue J(string text, bool local, bool strict) {
			DateTime parsed;
			if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed)) {
				throw new OperationException("500", "Unable to parse the date value '{0}'.", text);
			}
			return new DateTimeValue(parsed);
		}

		public static DateTimeValue Q(string text) {
			return J(text, false, true);
		}

		public static DateTimeValue s(string text, string format, bool local, bool strict, CultureInfo culture) {
			return L(text, format);
		}

		public static DateTimeValue L(string text, string format) {
			if (CB(format, "UNIX")) {
				return new DateTimeValue(Epoch.AddSeconds(double.Parse(text, CultureInfo.InvariantCulture)));
			}
			return new DateTimeValue(DateTime.ParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
		}

		public long rb() {
			return (long)(value - Epoch).TotalSeconds;
		}

		public void Qy(int valueKind) {
			kind = valueKind;
		}

		public void f(int days) {
			value = value.AddDays(days);
		}

		public void Qj(int days) {
			value = value.AddDays(days);
		}

		public void P(int months) {
			value = value.AddMonths(months);
		}

		/// <summary>The value as text in a Java-style format (SSS: milliseconds, Z: the zone, which is UTC).</summary>
		public string FH(string format) {
			StringBuilder net = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < format.Length; i++) {
				char c = format[i];
				if (c == '\'') {
					quoted = !quoted;
					net.Append(c);
				} else if (!quoted && format.Substring(i).StartsWith("SSS", StringComparison.Ordinal)) {
					net.Append("fff");
					i += 2;
				} else if (!quoted && c == 'Z') {
					net.Append("'Z'");
				} else {
					net.Append(c);
				}
			}
			return value.ToString(net.ToString(), CultureInfo.InvariantCulture);
		}

		internal DateTime Value {
			get { return value; }
		}

		public override string ToString() {
			switch (kind) {
				case 1: return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case 2: return value.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
				default: return value.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			}
		}

		private static bool CB(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// A large parameter value (a stream or a long text).
	/// </summary>
	internal class LargeParameterValue {
		internal readonly object Value;

		public LargeParameterValue(object value) {
			Value = value;
		}

		public override string ToString() {
			return Convert.ToString(Value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Message texts: i puts a value into a message.
	/// </summary>
	internal static class Bm {
		public static string i(string message, string value) {
			return string.Format(CultureInfo.InvariantCulture, message, value);
		}
	}

	/// <summary>
	/// Data type names: D the ticks a time value is counted from, Q the name of a data type code (a DbType).
	/// </summary>
	internal static class DataTypeNames {
		public const long D = 0;

		public static string Q(int dataType) {
			switch ((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean: return "boolean";
				case System.Data.DbType.Byte:
				case System.Data.DbType.SByte:
				case System.Data.DbType.Int16:
				case System.Data.DbType.Int32:
				case System.Data.DbType.UInt16:
				case System.Data.DbType.UInt32: return "integer";
				case System.Data.DbType.Int64:
				case System.Data.DbType.UInt64: return "long";
				case System.Data.DbType.Decimal:
				case System.Data.DbType.Currency:
				case System.Data.DbType.VarNumeric: return "decimal";
				case System.Data.DbType.Double:
				case System.Data.DbType.Single: return "double";
				case System.Data.DbType.Date: return "date";
				case System.Data.DbType.DateTime:
				case System.Data.DbType.DateTime2:
				case System.Data.DbType.DateTimeOffset: return "datetime";
				case System.Data.DbType.Time: return "time";
				default: return "string";
			}
		}
	}
}
