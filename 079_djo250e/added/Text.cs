using System;
using System.Collections.Generic;
using System.Globalization;

namespace djo250e {
	/// <summary>The comparison that the connection-property tables use: ordinal, ignoring case.</summary>
	internal static class OrdinalText {
		public static int Compare(string a, string b) {
			return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>The part's text helpers (TextUtil in some files).</summary>
	internal static partial class TextUtil {
		/// <summary>True when the text is null or empty.</summary>
		public static bool jY(this string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Equal, ignoring case.</summary>
		public static bool au(this string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static string jv(this int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string jv(this long value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>The text, or the default when it is null or empty.</summary>
		public static string aT(this string value, string defaultValue) {
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		/// <summary>The text as a number, or the default when it is empty or not a number.</summary>
		public static int aS(this string value, int defaultValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>The text as a boolean (true/false, yes/no, 1/0), or the default.</summary>
		public static bool aW(this string value, bool defaultValue) {
			if (string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			switch (value.Trim().ToLowerInvariant()) {
				case "true": case "yes": case "1": case "on": return true;
				case "false": case "no": case "0": case "off": return false;
				default: return defaultValue;
			}
		}

		/// <summary>The text as a boolean, or the default (as aW).</summary>
		public static bool aO(this string value, bool defaultValue) {
			return aW(value, defaultValue);
		}

		/// <summary>A currency value's code, as the row holds it.</summary>
		public static string fX(this string value) {
			return value;
		}

		/// <summary>The text split at the separator; empty parts left out when asked.</summary>
		public static string[] Ea(this string value, bool removeEmpty, string separator) {
			if (value == null) {
				return new string[0];
			}
			return value.Split(new[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		/// <summary>Sorts the list with the comparer.</summary>
		public static void bS<T>(List<T> items, IComparer<T> comparer) {
			items.Sort(comparer);
		}

		/// <summary>A location joined to a path under it.</summary>
		public static string v(this string location, string path) {
			if (string.IsNullOrEmpty(location)) {
				return path;
			}
			return System.IO.Path.Combine(location, path ?? "");
		}

		/// <summary>A file URI's local path; other text as it is.</summary>
		public static string N(this string uri) {
			Uri parsed;
			if (uri != null && uri.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(uri, UriKind.Absolute, out parsed)) {
				return parsed.LocalPath;
			}
			return uri;
		}
		public static dynamic jp(object p0) { throw new NotSupportedException("TextUtil.jp is not here."); }
	}
}
