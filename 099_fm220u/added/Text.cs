using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace fm220u {
	/// <summary>
	/// The part's value helpers: comparisons ignoring case (Bg), empty tests (bU), defaults (BN, BD, h), splitting
	/// (Dk), formatting (DV, DC, br), error texts (ff), copying settings (Lu), path patterns (Lz) and JSON string
	/// escapes (Bh).
	/// </summary>
	internal static class MP {
		public static bool Bg(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool bU(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The value, or the default when it is null or empty.</summary>
		public static string BN(string value, string defaultValue) {
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		/// <summary>The value as a boolean ("true"/"false", any case), else the default.</summary>
		public static bool BD(string value, bool defaultValue) {
			bool result;
			return value != null && bool.TryParse(value.Trim(), out result) ? result : defaultValue;
		}

		/// <summary>The value as a whole number, else the default.</summary>
		public static int h(string value, int defaultValue) {
			int result;
			return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static string[] Dk(string value, string separator) {
			return (value ?? "").Split(new string[] { separator }, StringSplitOptions.None);
		}

		public static string DV(string format, params object[] values) {
			return string.Format(CultureInfo.InvariantCulture, format, values);
		}

		public static string DC(string format, string value) {
			return string.Format(CultureInfo.InvariantCulture, format, value);
		}

		public static string br(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string ff(Exception error) {
			return error == null ? null : error.Message;
		}

		/// <summary>Copies every value of the source settings into the target (replacing same-named ones when overwrite).</summary>
		public static void Lu(Record source, Record target, bool overwrite) {
			source.CopyTo(target, overwrite);
		}

		/// <summary>
		/// Whether a path matches a pattern: "*" stands for one step of the path; with ignoreCase the names compare
		/// ignoring case.
		/// </summary>
		public static bool Lz(string pattern, string path, bool ignoreCase) {
			string expression = "^" + Regex.Escape(pattern.TrimEnd('/')).Replace("\\*", "[^/]*") + "/?$";
			return Regex.IsMatch(path, expression, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
		}

		/// <summary>A JSON string's text with its escapes resolved (\n, \", \uXXXX, ...); with unescape false the text stays as it is.</summary>
		public static string Bh(string value, bool unescape) {
			if(!unescape || value == null || value.IndexOf('\\') < 0) {
				return value;
			}
			StringBuilder text = new StringBuilder(value.Length);
			for(int i = 0; i < value.Length; i++) {
				char c = value[i];
				if(c != '\\' || i + 1 >= value.Length) {
					text.Append(c);
					continue;
				}
				char escape = value[++i];
				switch(escape) {
					case 'n': text.Append('\n'); break;
					case 'r': text.Append('\r'); break;
					case 't': text.Append('\t'); break;
					case 'b': text.Append('\b'); break;
					case 'f': text.Append('\f'); break;
					case 'u':
						if(i + 4 < value.Length) {
							text.Append((char)int.Parse(value.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
							i += 4;
						}
						break;
					default: text.Append(escape); break;
				}
			}
			return text.ToString();
		}
	}
}
