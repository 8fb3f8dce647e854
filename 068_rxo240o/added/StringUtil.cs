using System;

namespace rxo240o {
	/// <summary>
	/// The string helpers of part 068: o(text, start) is the rest from start, X(text, start, end) the part from start
	/// up to (not including) end, X(text, separator) the pieces between separators, n(a, b) equality without regard
	/// to case.
	/// </summary>
	internal static class StringUtil {
		public static string o(string text, int start) {
			return text.Substring(start);
		}

		public static string X(string text, int start, int end) {
			return text.Substring(start, end - start);
		}

		public static string[] X(string text, string separator) {
			return text.Split(new string[] { separator }, StringSplitOptions.None);
		}

		public static bool n(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
