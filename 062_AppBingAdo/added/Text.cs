namespace App.BingAdo {
	using System;
	using System.Globalization;
	using System.Security.Cryptography;
	using System.Text;

	/// <summary>
	/// The text helpers of the part's operations: empty checks, comparisons (LU, LX: equal in any case), numbers and
	/// flags with defaults (ToInt, ToLong, LO), splitting, URL encoding, copying inputs and the error paths of a request.
	/// </summary>
	internal class KeywordParser {
		public static bool IsEmpty(string value) {
			return value == null || value.Length == 0;
		}

		public static bool Ly(string value) {
			return IsEmpty(value);
		}

		public static bool EqualsIgnoreCase(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static bool LU(string left, string right) {
			return EqualsIgnoreCase(left, right);
		}

		public static bool LX(string left, string right) {
			return EqualsIgnoreCase(left, right);
		}

		/// <summary>A flag (true/yes/1, false/no/0 in any case); the default for an empty or other value.</summary>
		public static bool LO(string value, bool defaultValue) {
			if (IsEmpty(value)) {
				return defaultValue;
			}
			string text = value.Trim().ToLowerInvariant();
			if (text == "true" || text == "yes" || text == "1") {
				return true;
			}
			if (text == "false" || text == "no" || text == "0") {
				return false;
			}
			return defaultValue;
		}

		public static int ToInt(string value, int defaultValue) {
			int result;
			return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static long ToLong(string value, long defaultValue) {
			long result;
			return value != null && long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>The parts between the separators, empty ones kept ("/json/a" gives "", "json", "a").</summary>
		public static string[] Split(string value, string separator) {
			return (value ?? "").Split(new[] { separator }, StringSplitOptions.None);
		}

		public static string Replace(string value, string oldText, string newText) {
			return value.Replace(oldText, newText);
		}

		/// <summary>The name after its prefix ("ns:images" gives "images").</summary>
		public static string Unqualify(string name) {
			int colon = name == null ? -1 : name.IndexOf(':');
			return colon < 0 ? name : name.Substring(colon + 1);
		}

		public static string UrlEncode(string value) {
			return Uri.EscapeDataString(value ?? "");
		}

		/// <summary>Copies the values of an input into an item (a value it has already is kept unless overwrite).</summary>
		public static void CopyInputs(PropStore input, PropStore item, bool overwrite) {
			if (input == null) {
				return;
			}
			foreach (string name in input.GetNames()) {
				if (overwrite || IsEmpty(item.Get(name))) {
					item.Set(name, input.Get(name));
				}
			}
		}

		/// <summary>
		/// Where a request's error answer holds its message, code and details (paths in the answer's format, an item of
		/// an array as "[]"); further lists of paths are kept the same way. HttpSession reads them when the service
		/// answers with an error status.
		/// </summary>
		public static void SetErrorPaths(PropStore request, string[] messagePaths, string[] codePaths, string[] detailPaths, string[] paths4, string[] paths5, string[] paths6, string[] paths7, string format) {
			string[][] lists = { messagePaths, codePaths, detailPaths, paths4, paths5, paths6, paths7 };
			for (int i = 0; i < lists.Length; i++) {
				if (lists[i] != null) {
					request.Set("errorpaths#" + (i + 1), string.Join(",", lists[i]));
				}
			}
			request.Set("errorformat", format);
		}
	}

	/// <summary>The part's substring and comparison helpers: K a range (start to end), s the rest from start, t equal in any case, b the bytes of a text.</summary>
	internal class StringUtil {
		public static string K(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string Substring(string value, int start, int end) {
			return K(value, start, end);
		}

		public static string s(string value, int start) {
			return value.Substring(start);
		}

		public static bool t(string left, string right) {
			return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
		}

		public static byte[] b(string value) {
			return Encoding.UTF8.GetBytes(value ?? "");
		}
	}

	/// <summary>The same helpers under the name the XML and script files use.</summary>
	internal class StringHelper : StringUtil {
	}

	/// <summary>A growing text: jH appends, J reads a character, y a part (start, length), s gives the length, SetLength cuts it.</summary>
	internal class TextBuilder {
		private readonly StringBuilder text;

		public TextBuilder() {
			text = new StringBuilder();
		}

		public TextBuilder(int capacity) {
			text = new StringBuilder(capacity);
		}

		public TextBuilder jH(string value) {
			text.Append(value);
			return this;
		}

		public TextBuilder jH(char value) {
			text.Append(value);
			return this;
		}

		public char J(int index) {
			return text[index];
		}

		public string y(int start, int length) {
			return text.ToString(start, length);
		}

		public int s() {
			return text.Length;
		}

		public void SetLength(int length) {
			text.Length = length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>Array copy (D: source, start, target, start, count).</summary>
	internal static class ArrayUtil {
		public static void D(Array source, int sourceIndex, Array target, int targetIndex, int length) {
			Array.Copy(source, sourceIndex, target, targetIndex, length);
		}
	}

	/// <summary>Random bytes from the system's cryptographic generator.</summary>
	internal static class RandomUtil {
		public static byte[] NextBytes(int count) {
			byte[] bytes = new byte[count];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>The time in milliseconds since 1970 (UTC), as file times are compared with it.</summary>
	internal static class Clock {
		public static long s() {
			return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}
	}

	/// <summary>Conversions of the password cipher: mE the bytes of a text in a charset, ms bytes as base64, mp base64 as bytes.</summary>
	internal static class ConversionHelper {
		public static byte[] mE(string text, string charset) {
			return Encoding.GetEncoding(charset).GetBytes(text);
		}

		public static string ms(byte[] bytes) {
			return Convert.ToBase64String(bytes);
		}

		public static byte[] mp(string text) {
			return Convert.FromBase64String(text);
		}
	}
}
