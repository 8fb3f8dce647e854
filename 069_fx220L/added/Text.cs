using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace fx220L
{
	/// <summary>The text, number and row helpers the operations call.</summary>
	internal static class bh
	{
		/// <summary>Equal ignoring case (two nulls are equal).</summary>
		public static bool GF(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Equal, case counting.</summary>
		public static bool Gr(string a, string b) {
			return string.Equals(a, b, StringComparison.Ordinal);
		}

		/// <summary>Null or empty.</summary>
		public static bool GX(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The value, or the fallback when it is null or empty.</summary>
		public static string GO(string value, string fallback) {
			return GX(value) ? fallback : value;
		}

		/// <summary>A boolean setting ("true"/"false", "yes"/"no", "1"/"0"); the default when empty or other.</summary>
		public static bool GU(string value, bool defaultValue) {
			if (GX(value)) {
				return defaultValue;
			}
			value = value.Trim();
			if (GF(value, "true") || GF(value, "yes") || value == "1") {
				return true;
			}
			if (GF(value, "false") || GF(value, "no") || value == "0") {
				return false;
			}
			return defaultValue;
		}

		/// <summary>An integer setting; the default when empty or not a number.</summary>
		public static int H(string value, int defaultValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>An integer; an error when the text is not one.</summary>
		public static int yk(string value) {
			int result;
			if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
				throw new ProviderException("500", "'" + value + "' is not an integer.");
			}
			return result;
		}

		/// <summary>Whether the text is an integer.</summary>
		public static bool WB(string value) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		}

		/// <summary>An integer code (0 when the text is not one).</summary>
		public static int WP(string value) {
			return H(value, 0);
		}

		/// <summary>A number; the default when empty or not a number.</summary>
		public static double p(string value, double defaultValue) {
			double result;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static string yP(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string yh(bool value) {
			return value ? "true" : "false";
		}

		public static string yT(object value) {
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>The message of an error.</summary>
		public static string Wr(Exception ex) {
			return ex.Message;
		}

		/// <summary>A text with its {n} slots filled.</summary>
		public static string Un(string format, params object[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static string Ub(string format, string[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>Whether the text holds the part.</summary>
		public static bool z(string value, string part, bool ignoreCase) {
			return value != null && part != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>Whether the text starts with the prefix.</summary>
		public static bool o(string value, string prefix, bool ignoreCase) {
			return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>The text with each occurrence of a part replaced.</summary>
		public static string ik(string value, string part, string replacement) {
			return value == null ? null : value.Replace(part, replacement);
		}

		/// <summary>The pieces of the text between separators (all of them).</summary>
		public static string[] UT(string value, string separator) {
			return value.Split(new string[] { separator }, StringSplitOptions.None);
		}

		/// <summary>The pieces between separators; removeEmpty leaves out empty pieces.</summary>
		public static string[] iX(string value, bool removeEmpty, string separator) {
			return value.Split(new string[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		/// <summary>The pieces between separators (at every separator, or the first only), trimmed when asked.</summary>
		public static string[] y(string value, bool every, string separator, bool trim) {
			string[] pieces = every ? UT(value, separator) : value.Split(new string[] { separator }, 2, StringSplitOptions.None);
			if (trim) {
				for (int i = 0; i < pieces.Length; i++) {
					pieces[i] = pieces[i].Trim();
				}
			}
			return pieces;
		}

		public static void UK(string[] values, IComparer comparer) {
			Array.Sort(values, comparer);
		}

		/// <summary>A column name as a simple name: letters, digits and underscores only.</summary>
		public static string Gv(string name) {
			StringBuilder simple = new StringBuilder();
			foreach (char c in name) {
				simple.Append(char.IsLetterOrDigit(c) ? c : '_');
			}
			return simple.ToString();
		}

		/// <summary>A header cell's text as a column name: line breaks become spaces.</summary>
		public static string yz(string name) {
			return name.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
		}

		/// <summary>A currency text as a number: the currency signs and group separators left out.</summary>
		public static string yo(string value) {
			StringBuilder number = new StringBuilder();
			foreach (char c in value) {
				if (char.IsDigit(c) || c == '.' || c == '-') {
					number.Append(c);
				}
			}
			return number.ToString();
		}

		/// <summary>A JSON string literal of the value (quoted when asked).</summary>
		public static string GH(string value, bool quote) {
			string text = Newtonsoft.Json.JsonConvert.ToString(value);
			return quote ? text : text.Substring(1, text.Length - 2);
		}

		public static byte[] WL(string value) {
			return Encoding.UTF8.GetBytes(value);
		}

		/// <summary>The text's UTF-8 bytes in base64url.</summary>
		public static string Gf(string value) {
			return Gj(WL(value));
		}

		/// <summary>Bytes in base64url.</summary>
		public static string Gj(byte[] value) {
			return Convert.ToBase64String(value).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>A new unique id.</summary>
		public static string b() {
			return Guid.NewGuid().ToString();
		}

		/// <summary>Copies the values of one row into another (overwriting the ones there only when asked).</summary>
		public static void io(ValueRow from, ValueRow to, bool overwrite) {
			foreach (string name in from.Names()) {
				if (overwrite || to.GV(name) == null) {
					to.Copy(from, name);
				}
			}
		}

		/// <summary>Sets where a failed request's JSON body holds its message and code, and which codes are retried.</summary>
		public static void L(ValueRow settings, string[] messagePaths, string[] codePaths, string[] retryCodePaths, string[] retryCodes, string match, string unused1, string unused2, string format) {
			settings.TG("errorxpath", string.Join(",", messagePaths));
			settings.TG("errorcodexpath", string.Join(",", codePaths));
			settings.TG("retrycodes", string.Join(",", retryCodes));
		}
	}

	/// <summary>Text helpers: n compares ignoring case, r and E take substrings (from start to the end, or up to end).</summary>
	internal static class pEl
	{
		public static bool n(string a, string b) {
			return bh.GF(a, b);
		}

		public static string r(string value, int start) {
			return value.Substring(start);
		}

		public static string E(string value, int start, int end) {
			return value.Substring(start, end - start);
		}
	}

	/// <summary>A point in time (UTC): l reads one, K is now; i adds days, ee seconds; eG compares; AJ gives Unix seconds.</summary>
	internal sealed class mh
	{
		private DateTime value;

		private mh(DateTime value) {
			this.value = value;
		}

		public static mh l(string text) {
			return new mh(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
		}

		public static mh K() {
			return new mh(DateTime.UtcNow);
		}

		/// <summary>Reads a date or time text; an error when it is not one.</summary>
		public static mh J(string text, string format) {
			DateTime result;
			if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result)) {
				throw new ProviderException("500", "'" + text + "' is not a date or time.");
			}
			return new mh(result);
		}

		public void i(int days) {
			value = value.AddDays(days);
		}

		public void ee(int seconds) {
			value = value.AddSeconds(seconds);
		}

		public int eG(mh other) {
			return value.CompareTo(other.value);
		}

		public long AJ() {
			return (long)(value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		/// <summary>The date (yyyy-MM-dd), with its time when it has one.</summary>
		public override string ToString() {
			return value.ToString(value.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A URL's parts: s the scheme, b the host, C the path.</summary>
	internal sealed class UrlParts
	{
		private readonly Uri uri;

		public UrlParts(string url) {
			uri = new Uri(url);
		}

		public string s() {
			return uri.Scheme;
		}

		public string b() {
			return uri.Host;
		}

		public string C() {
			return uri.AbsolutePath;
		}
	}

	/// <summary>
	/// A cell range in A1 form ("A1:C10"): g and d the first and last row, p and r the first and last column (from 1),
	/// U the last column's letters, K the range text, o the Graph range segment; C, A, K(n), n set them. l gives the
	/// letters of a column (from 1), v the number of a column's letters (from 1). A range built by its setters (RowRange) takes
	/// the rows' cell indices, which count from 0.
	/// </summary>
	internal sealed class CellRange
	{
		private int firstRow;
		private int lastRow;
		private int firstColumn;
		private int lastColumn;
		private readonly int columnBase = 1;

		public CellRange() {
			columnBase = 0;
		}

		public CellRange(string range) {
			string[] cells = range.Split(':');
			ReadCell(cells[0], out firstColumn, out firstRow);
			if (cells.Length > 1) {
				ReadCell(cells[1], out lastColumn, out lastRow);
			} else {
				lastColumn = firstColumn;
				lastRow = firstRow;
			}
		}

		private static void ReadCell(string cell, out int column, out int row) {
			int i = 0;
			while (i < cell.Length && char.IsLetter(cell[i])) {
				i++;
			}
			if (i == 0 && cell.Length == 0) {
				throw new ProviderException("500", "'" + cell + "' is not a cell address.");
			}
			column = i == 0 ? 0 : v(cell.Substring(0, i));
			row = i == cell.Length ? 0 : int.Parse(cell.Substring(i), CultureInfo.InvariantCulture);
		}

		public int g() { return firstRow; }
		public int d() { return lastRow; }
		public int p() { return firstColumn; }
		public int r() { return lastColumn; }
		public void C(int row) { firstRow = row; }
		public void A(int row) { lastRow = row; }
		public void K(int column) { firstColumn = column; }
		public void n(int column) { lastColumn = column; }

		public string U() {
			return lastColumn >= columnBase ? l(lastColumn + 1 - columnBase) : null;
		}

		public string K() {
			return Cell(firstColumn, firstRow) + ":" + Cell(lastColumn, lastRow);
		}

		public string o() {
			return "Range(address='" + K() + "')";
		}

		private string Cell(int column, int row) {
			return l(column + 1 - columnBase) + (row > 0 ? row.ToString(CultureInfo.InvariantCulture) : "");
		}

		public static string l(int index) {
			string letters = "";
			for (int n = index; n > 0; n = (n - 1) / 26) {
				letters = (char)('A' + (n - 1) % 26) + letters;
			}
			return letters;
		}

		public static int v(string letters) {
			int number = 0;
			foreach (char c in letters.ToUpperInvariant()) {
				number = number * 26 + (c - 'A' + 1);
			}
			return number;
		}
	}

	/// <summary>The number formats of a sheet's cells: F gives the column type a format stands for, p reads a value by its kind.</summary>
	internal static class CellNumberFormats
	{
		/// <summary>The kinds of values: d as it is, u date and time, c number.</summary>
		internal static class wt
		{
			public const string d = "general";
			public const string u = "datetime";
			public const string c = "decimal";
		}

		public static string F(string format) {
			if (bh.GX(format) || format == "@" || bh.GF(format, "General")) {
				return "string";
			}
			string f = format.ToLowerInvariant();
			if (f.IndexOf('$') >= 0 || f.IndexOf('€') >= 0 || f.IndexOf('£') >= 0) {
				return "currency";
			}
			bool date = f.IndexOf('y') >= 0 || f.IndexOf('d') >= 0;
			bool time = f.IndexOf('h') >= 0 || f.IndexOf('s') >= 0;
			if (date && time) {
				return "datetime";
			}
			if (date) {
				return "date";
			}
			if (time) {
				return "time";
			}
			if (f.IndexOf('0') >= 0 || f.IndexOf('#') >= 0) {
				return f.IndexOf('.') >= 0 || f.IndexOf('%') >= 0 ? "decimal" : "int";
			}
			return "string";
		}

		/// <summary>A cell value read as its kind: a date-time serial number as a date and time, a number in invariant form.</summary>
		public static string p(string kind, string format, string value, bool unused) {
			double number;
			if (bh.GX(value) || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
				return value;
			}
			if (kind == wt.u) {
				return DateTime.FromOADate(number).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			}
			return number.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The column type codes (System.Data.DbType numbers) the operations name.</summary>
	internal static class DataTypes
	{
		public const int VARCHAR = 16;
	}
}
