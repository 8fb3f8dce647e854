using System;
using System.Globalization;
using System.Text;

namespace rqo220f {
	/// <summary>A text being written: Iu appends (and returns the text for the next append), c gives its length.</summary>
	internal class TextBuffer {
		private readonly StringBuilder text;

		public TextBuffer() {
			text = new StringBuilder();
		}

		public TextBuffer(int capacity) {
			text = new StringBuilder(capacity);
		}

		public TextBuffer(string value) {
			text = new StringBuilder(value);
		}

		public TextBuffer Iu(object value) {
			text.Append(value);
			return this;
		}

		public int c() {
			return text.Length;
		}

		/// <summary>Sets the length (0 empties the text).</summary>
		public void P(int length) {
			text.Length = length;
		}

		/// <summary>Removes the characters from start up to end (not included).</summary>
		public void P(int start, int end) {
			text.Remove(start, end - start);
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>Text helpers: P compares ignoring case, T and f give a part of a text, X the end of a written text.</summary>
	internal static class TextHelpers {
		public static bool P(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The text from start up to end (not included).</summary>
		public static string T(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string f(string value, int start) {
			return value.Substring(start);
		}

		public static string X(TextBuffer value, int start) {
			return value.ToString().Substring(start);
		}
	}

	/// <summary>Number and boolean readers of attribute values.</summary>
	internal static class AttributeValueReader {
		/// <summary>A number (a value that is not one throws).</summary>
		public static double e(string value) {
			return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public static int S(string value) {
			return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public static bool Y(string value) {
			return StringUtil.Ku(value, false);
		}
	}

	/// <summary>A date as text in the given format.</summary>
	internal static class DateText {
		public static string L(DateTime value, string format) {
			return value.ToString(format, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>The name and the value of an HTTP header line ("Name: value").</summary>
	internal static class HeaderLine {
		public static string c(string line) {
			int colon = line.IndexOf(':');
			return colon < 0 ? line : line.Substring(0, colon);
		}

		public static string O(string line) {
			int colon = line.IndexOf(':');
			return colon < 0 ? "" : line.Substring(colon + 1).TrimStart();
		}
	}
}
