using System;

namespace ft220W {
	/// <summary>
	/// The part's helpers for text, numbers and flags (the rest of this class is in Types.cs): empty tests,
	/// comparisons without case, parsing with a default, paths.
	/// </summary>
	internal partial class oCm {
		/// <summary>Whether a value is null or empty text.</summary>
		public static bool Ah(object value) {
			return value == null || value is string && ((string)value).Length == 0;
		}

		/// <summary>Whether two texts are equal, case ignored (null equals only null).</summary>
		public static bool VU(object a, object b) {
			return string.Equals(a as string ?? a?.ToString(), b as string ?? b?.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether a text holds another (case ignored when ignoreCase).</summary>
		public static bool RR(string text, string part, bool ignoreCase) {
			return text != null && part != null && text.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>Where a text stands in a list, case ignored (-1 when it is not there or there is no list).</summary>
		public static int VC(string[] items, string item) {
			return items == null ? -1 : Array.FindIndex(items, x => VU(x, item));
		}

		/// <summary>Whether text starts with the prefix (case counted when caseSensitive).</summary>
		public static bool G(string text, string prefix, bool caseSensitive) {
			return text != null && prefix != null && text.StartsWith(prefix, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A number from text, or the default when it is empty or no number.</summary>
		public static int bC(object value, int defaultValue) {
			int rc;
			return value != null && int.TryParse(value.ToString().Trim(), out rc) ? rc : defaultValue;
		}

		/// <summary>A flag from text ("true"/"false", "yes"/"no", "1"/"0"), or the default.</summary>
		public static bool bH(object value, bool bIgnoreCase) {
			string text = value == null ? null : value.ToString().Trim().ToLowerInvariant();
			if (text == "true" || text == "yes" || text == "1") {
				return true;
			}
			if (text == "false" || text == "no" || text == "0") {
				return false;
			}
			return bIgnoreCase;
		}

		/// <summary>A property name as the provider keys it (lower case).</summary>
		public static string fB(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		/// <summary>An error's message.</summary>
		public static string qR(object error) {
			Exception ex = error as Exception;
			return ex != null ? ex.Message : Convert.ToString(error);
		}

		/// <summary>A new token (for "rows@next": more rows follow).</summary>
		public static string j() {
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>A path in a folder.</summary>
		public static string j(string folder, string name) {
			return System.IO.Path.Combine(folder ?? "", name);
		}
	}
}
