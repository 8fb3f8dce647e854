using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace App.Cryptography {
	/// <summary>
	/// The part's text helpers, as extension methods of string: empty tests, case-free comparisons, Java-style
	/// substrings (A: begin and end index), splitting, parsing with defaults, and the property-name key (lK, lq).
	/// </summary>
	internal static class FeatureFlags {
		internal static bool lp(this string value) { return string.IsNullOrEmpty(value); }
		internal static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }
		internal static bool vw(this string value, string other) { return string.Equals(value, other, StringComparison.OrdinalIgnoreCase); }
		internal static bool EqualsIgnoreCase(string value, string other) { return vw(value, other); }
		internal static bool vl(string value, string other) { return vw(value, other); }

		/// <summary>
		/// Whether value starts with prefix (ignoring case when ignoreCase).
		/// </summary>
		internal static bool vx(this string value, string prefix, bool ignoreCase) {
			return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		internal static string xv(this string format, string[] values) { return string.Format(CultureInfo.InvariantCulture, format, values); }
		internal static string xN(string format, params object[] values) { return string.Format(CultureInfo.InvariantCulture, format, values); }
		internal static string J(this string value, int start) { return value.Substring(start); }
		internal static string A(this string value, int start, int end) { return value.Substring(start, end - start); }
		internal static string vJ(this string value, string fallback) { return string.IsNullOrEmpty(value) ? fallback : value; }
		internal static string Coalesce(string value, string fallback) { return vJ(value, fallback); }
		internal static string lG(this string value) { return Uri.EscapeDataString(value); }
		internal static string ToUpper(string value) { return value == null ? null : value.ToUpperInvariant(); }

		/// <summary>
		/// The key a connection property is kept under (names compare without case).
		/// </summary>
		internal static string lK(this string name) { return name.ToLowerInvariant(); }

		internal static string lq(this string name) { return lK(name); }

		internal static bool vY(this string value, bool fallback) {
			bool result;
			if (string.IsNullOrEmpty(value)) {
				return fallback;
			}
			if (value == "1") {
				return true;
			}
			if (value == "0") {
				return false;
			}
			return bool.TryParse(value, out result) ? result : fallback;
		}

		internal static bool ToBool(string value, bool fallback) { return vY(value, fallback); }

		internal static int vd(this string value, int fallback) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		internal static int ToInt(string value, int fallback) { return vd(value, fallback); }
		internal static int lw(this string value) { return int.Parse(value, CultureInfo.InvariantCulture); }

		/// <summary>
		/// The parts of value between separators (trimmed when trim; empty parts dropped).
		/// </summary>
		internal static string[] vq(this string value, bool trim, string separator) {
			List<string> parts = new List<string>();
			foreach (string part in (value ?? "").Split(new[] { separator }, StringSplitOptions.None)) {
				string item = trim ? part.Trim() : part;
				if (item.Length > 0) {
					parts.Add(item);
				}
			}
			return parts.ToArray();
		}

		internal static string[] vo(this string value, bool trim, char separator) { return vq(value, trim, separator.ToString()); }
		internal static string[] Nq(this string value, bool trim) { return vq(value, trim, ","); }

		internal static bool ContainsIgnoreCase(string[] values, string value) {
			foreach (string item in values) {
				if (vw(item, value)) {
					return true;
				}
			}
			return false;
		}

		internal static byte[] YF(this string value) { return Encoding.UTF8.GetBytes(value); }
		internal static byte[] GetBytes(string value) { return YF(value); }
		internal static byte[] mj(this string value) { return Convert.FromBase64String(value); }
		internal static string mo(this byte[] value) { return Convert.ToBase64String(value); }
		internal static string EncodeValue(string value) { return Uri.EscapeDataString(value); }
		internal static string YH(this Exception error) { return error.Message; }
		internal static string GetMessage(Exception error) { return error.Message; }
		internal static string NewGuid() { return Guid.NewGuid().ToString(); }
		internal static string m() { return NewGuid(); }

		/// <summary>
		/// Copies the values of source into target (overwrite: also those target has).
		/// </summary>
		internal static void CopyParameters(ResponseParameters source, ResponseParameters target, bool overwrite) { source.Nv(target, overwrite); }

		/// <summary>
		/// The name with only its letters, digits and underscores (a simple table name).
		/// </summary>
		internal static string ml(this string value) {
			StringBuilder name = new StringBuilder();
			foreach (char c in value) {
				if (char.IsLetterOrDigit(c) || c == '_') {
					name.Append(c);
				}
			}
			return name.ToString();
		}
	}

	/// <summary>
	/// The same text helpers under the names other files call them by.
	/// </summary>
	internal static class StringHelper2 {
		internal static bool lp(string value) { return FeatureFlags.lp(value); }
		internal static bool vw(string value, string other) { return FeatureFlags.vw(value, other); }
		internal static string vJ(string value, string fallback) { return FeatureFlags.vJ(value, fallback); }
		internal static bool vY(string value, bool fallback) { return FeatureFlags.vY(value, fallback); }
		internal static string ml(string value) { return FeatureFlags.ml(value); }
		internal static string lG(string value) { return FeatureFlags.lG(value); }
		internal static string YH(Exception error) { return FeatureFlags.YH(error); }
		internal static byte[] YF(string value) { return FeatureFlags.YF(value); }
		internal static void Nv(ResponseParameters source, ResponseParameters target, bool overwrite) { source.Nv(target, overwrite); }

		/// <summary>
		/// Where a request's error description and error code are read in the service's answer.
		/// </summary>
		internal static void va(ResponseParameters parameters, string[] descriptionPaths, string[] codePaths) {
			parameters.FP("errordescriptionpath", string.Join(",", descriptionPaths));
			parameters.FP("errorcodepath", string.Join(",", codePaths));
		}

		/// <summary>
		/// A whole number (0 when the text is none).
		/// </summary>
		internal static int YN(string value) { return FeatureFlags.vd(value, 0); }

		internal static string mw(byte[] value) { return Convert.ToBase64String(value); }
		internal static string mC(string value) { return Uri.UnescapeDataString(value); }
	}

	internal static class StringHelper {
		internal static string J(string value, int start) { return FeatureFlags.J(value, start); }
		internal static string A(string value, int start, int end) { return FeatureFlags.A(value, start, end); }
		internal static string Substring(string value, int start, int end) { return FeatureFlags.A(value, start, end); }
		internal static string SubstringFrom(string value, int start) { return FeatureFlags.J(value, start); }
	}

	/// <summary>
	/// A string builder whose PB (Append) appends and gives itself back; x() is the length, E the position of a text,
	/// g replaces a range, q sets the length.
	/// </summary>
	internal class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		internal TextBuilder PB(object value) {
			text.Append(value);
			return this;
		}

		internal TextBuilder Append(object value) { return PB(value); }
		internal int E(string value) { return text.ToString().IndexOf(value, StringComparison.Ordinal); }

		internal void g(int start, int length, string value) {
			text.Remove(start, length);
			text.Insert(start, value);
		}

		internal void q(int length) { text.Length = length; }

		internal int x() {
			return text.Length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>
	/// The text of a batch request's body.
	/// </summary>
	internal class BatchBodyBuilder : TextBuilder {
	}
}
