using System;
using System.Globalization;

namespace ew220P
{
	/// <summary>The provider's string and setting helpers.</summary>
	internal static class vm
	{
		/// <summary>Equal without regard to case.</summary>
		public static bool RP(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Equal, case included.</summary>
		public static bool Ro(string a, string b) {
			return string.Equals(a, b, StringComparison.Ordinal);
		}

		public static bool ec(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The value, or the fallback when the value is empty.</summary>
		public static string RT(string value, string fallback) {
			return ec(value) ? fallback : value;
		}

		public static bool Ry(string value, bool defaultValue) {
			if (ec(value)) {
				return defaultValue;
			}
			string v = value.Trim();
			if (RP(v, "true") || RP(v, "yes") || v == "1") {
				return true;
			}
			if (RP(v, "false") || RP(v, "no") || v == "0") {
				return false;
			}
			return defaultValue;
		}

		public static int RE(string value, int defaultValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static string kn(string format, string arg) {
			return string.Format(CultureInfo.InvariantCulture, format, arg);
		}

		public static string ka(string format, string[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, (object[])args);
		}

		public static string Mw(string value, string oldValue, string newValue) {
			return ec(value) || ec(oldValue) ? value : value.Replace(oldValue, newValue);
		}

		public static string eD(char value) {
			return value.ToString();
		}

		public static string[] kR(string value, char separator) {
			return value.Split(separator);
		}

		/// <summary>Escapes one segment of a URL path.</summary>
		public static string ew(string segment) {
			return Uri.EscapeDataString(segment ?? "");
		}

		/// <summary>A fresh marker for a row that says another page follows.</summary>
		public static string v() {
			return Guid.NewGuid().ToString("N");
		}

		public static string nk(Exception ex) {
			return ex.Message;
		}

		/// <summary>Copies every setting of source into target (replacing those it has only when overwrite is set).</summary>
		public static void MH(NamedValues source, NamedValues target, bool overwrite) {
			if (source == null) {
				return;
			}
			foreach (string name in source.Names()) {
				if (overwrite || !target.Has(name)) {
					target.pR(name, source.Rj(name));
				}
			}
		}

		/// <summary>
		/// Sets how the request builder reports a failed request: errorPaths are the JSON paths whose text is the
		/// message, codePaths those of the code, format the response format ("json").
		/// </summary>
		public static void s(NamedValues settings, string[] errorPaths, string[] codePaths, string a, string b, string c, string d, string e, string format) {
			settings.pR("errorxpath", string.Join(",", errorPaths));
			settings.pR("errorcodexpath", string.Join(",", codePaths));
			settings.pR("errorformat", format);
		}
	}
}
