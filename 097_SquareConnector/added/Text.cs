namespace SquareConnector {
	using System;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;

	/// <summary>
	/// The part's text and name helpers. Names compare ignoring case (vX, Matches); a property's key (mc, mI,
	/// GetLookupKey, GetStorageKey) is its name without spaces, in lower case.
	/// </summary>
	internal static class KeywordRegistry {
		/// <summary>Whether the text is null or empty.</summary>
		public static bool mK(string text) {
			return string.IsNullOrEmpty(text);
		}

		public static bool vX(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool Matches(string a, string b) {
			return vX(a, b);
		}

		/// <summary>The text, or defaultValue when it is null or empty.</summary>
		public static string vC(string text, string defaultValue) {
			return mK(text) ? defaultValue : text;
		}

		/// <summary>A boolean text ("true", "false"), or defaultValue when it is none.</summary>
		public static bool vh(string text, bool defaultValue) {
			bool value;
			return bool.TryParse(text, out value) ? value : defaultValue;
		}

		public static string mr(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string mc(string name) {
			return name == null ? null : name.Replace(" ", "").ToLowerInvariant();
		}

		public static string mI(string name) {
			return mc(name);
		}

		public static string GetLookupKey(string name) {
			return mc(name);
		}

		public static string GetStorageKey(string name) {
			return mc(name);
		}

		/// <summary>The parts of text between the separators.</summary>
		public static string[] oU(string text, string separator) {
			return text.Split(new[] { separator }, StringSplitOptions.None);
		}

		/// <summary>Whether text starts with prefix.</summary>
		public static bool r(string text, string prefix, bool ignoreCase) {
			return text != null && text.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>A file name's extension (with its dot).</summary>
		public static string r(string fileName) {
			return Path.GetExtension(fileName);
		}

		/// <summary>Whether text ends with suffix.</summary>
		public static bool Hl(string text, string suffix, bool ignoreCase) {
			return text != null && text.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static bool Contains(string text, string part, bool ignoreCase) {
			return text != null && text.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>Whether a's text from aStart equals b's from bStart, ignoring case.</summary>
		public static bool EqualsIgnoreCase(string a, int aStart, string b, int bStart) {
			return a != null && b != null && a.Length >= aStart && b.Length >= bStart && vX(a.Substring(aStart), b.Substring(bStart));
		}

		/// <summary>Whether the list holds value.</summary>
		public static bool HO(string[] values, string value, bool ignoreCase) {
			return values.Any(item => string.Equals(item, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
		}

		public static string Hy(string text, string oldText, string newText) {
			return text == null ? null : text.Replace(oldText, newText);
		}

		/// <summary>A new unique key (the idempotency key of a request).</summary>
		public static string U() {
			return Guid.NewGuid().ToString();
		}

		/// <summary>A path's file name.</summary>
		public static string Y(string path) {
			return Path.GetFileName(path);
		}

		public static byte[] Yl(string text) {
			return Encoding.UTF8.GetBytes(text);
		}

		public static string Yt(Exception ex) {
			return ex.Message;
		}

		/// <summary>The bytes of a stream value, read to its end.</summary>
		public static byte[] l(StreamValue value) {
			using (MemoryStream copy = new MemoryStream()) {
				value.Stream.CopyTo(copy);
				return copy.ToArray();
			}
		}

		/// <summary>Copies the entries of source into target.</summary>
		public static void Hr(ResultRow source, ResultRow target, bool onlyMissing) {
			foreach (string name in source.An()) {
				if (!onlyMissing || target.HX(name) == null) {
					target.Bm(name, source.HX(name));
				}
			}
		}
	}

	/// <summary>
	/// The part of a text from start up to (not including) end.
	/// </summary>
	internal static class cuL {
		public static string l(string text, int start, int end) {
			return text.Substring(start, end - start);
		}
	}

	/// <summary>
	/// The provider's messages (in English: the part ships no translations); the arguments fill the {n} places.
	/// </summary>
	internal static class Localizer {
		public static string C(string text, params object[] args) {
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}

		public static string Format(string text, object[] args) {
			return C(text, args);
		}

		public static string Localize(string text, object[] args) {
			return C(text, args);
		}
	}

	/// <summary>
	/// The language of the provider's messages.
	/// </summary>
	internal static class LocaleSetup {
		internal static string Language = "en";

		public static void C(string language) {
			Language = language;
		}
	}

	/// <summary>
	/// A date-time value (UTC): read from text (b, i), now (e, x), days added (E), compared (k) and written (gm: ""
	/// writes RFC 3339, as the service takes it). mi and SetDataType mark it as a date-time, a date or a time.
	/// </summary>
	internal class DateTimeValue {
		private DateTime value;
		private System.Data.DbType dataType = System.Data.DbType.DateTime;

		public DateTimeValue(DateTime value) {
			this.value = value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value;
		}

		public static DateTimeValue b(string text, bool local, bool strict) {
			return new DateTimeValue(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal));
		}

		public static DateTimeValue i(string text) {
			return b(text, false, true);
		}

		public static DateTimeValue e() {
			return new DateTimeValue(DateTime.UtcNow);
		}

		public static DateTimeValue x() {
			return e();
		}

		public void E(int days) {
			value = value.AddDays(days);
		}

		public int k(DateTimeValue other) {
			return value.CompareTo(other.value);
		}

		public string gm(string format) {
			return value.ToString(KeywordRegistry.mK(format) ? "yyyy-MM-dd'T'HH:mm:ss'Z'" : format, CultureInfo.InvariantCulture);
		}

		/// <summary>0: a date-time, 1: a date, 2: a time.</summary>
		public void mi(int mode) {
			dataType = mode == 1 ? System.Data.DbType.Date : mode == 2 ? System.Data.DbType.Time : System.Data.DbType.DateTime;
		}

		public void SetDataType(System.Data.DbType type) {
			dataType = type;
		}

		public override string ToString() {
			switch (dataType) {
				case System.Data.DbType.Date: return gm("yyyy-MM-dd");
				case System.Data.DbType.Time: return gm("HH:mm:ss");
				default: return gm("");
			}
		}
	}

	/// <summary>
	/// A time of day (SquareCommand: a TimeSpan parameter when the provider takes times as such).
	/// </summary>
	internal class TimeValue {
		private readonly TimeSpan value;

		private TimeValue(TimeSpan value) {
			this.value = value;
		}

		public static TimeValue Create(int hours, int minutes, int seconds, int nanoseconds) {
			return new TimeValue(new TimeSpan(0, hours, minutes, seconds).Add(TimeSpan.FromTicks(nanoseconds / 100)));
		}

		public override string ToString() {
			return value.ToString("hh\\:mm\\:ss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The date a time of day is sent on (a TimeSpan parameter becomes a date-time of this day plus the span).
	/// </summary>
	internal static class TimeConstants {
		public static readonly long BaseTicks = new DateTime(1970, 1, 1).Ticks;
		public static readonly long i = BaseTicks;
	}

	/// <summary>
	/// A decimal value with its scale, precision and sign (SquareDataReader.GetBigDecimal).
	/// </summary>
	internal class BigDecimalValue {
		private readonly decimal value;

		public BigDecimalValue(decimal value) {
			this.value = value;
		}

		public int GetScale() {
			return (decimal.GetBits(value)[3] >> 16) & 0xFF;
		}

		public int GetPrecision() {
			return Math.Abs(value).ToString(CultureInfo.InvariantCulture).Replace(".", "").TrimStart('0').Length;
		}

		public bool IsPositive() {
			return value > 0;
		}

		public override string ToString() {
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A stream a parameter or an operation input gives (read as a whole when sent).
	/// </summary>
	internal class StreamValue {
		public readonly Stream Stream;

		public StreamValue(Stream stream) {
			Stream = stream;
		}
	}

	/// <summary>
	/// Opens a local file as a stream value (UploadCatalogImageHandler's ImageFile).
	/// </summary>
	internal static class Bs {
		public static object f(RequestContext context, string path, int mode) {
			return new StreamValue(new MemoryStream(File.ReadAllBytes(path)));
		}
	}

	/// <summary>
	/// The kinds of access an operation tells the connection it makes (ConnectionWrapper.V): n, a local file is read.
	/// </summary>
	internal static class fB {
		public const int n = 1;
	}
}
