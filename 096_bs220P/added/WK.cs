// The part's value helpers that its files call on WK (the string tests are in Types.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace bs220P {
	internal partial class WK {
		public static string hM(int value) { return value.ToString(); }
		public static bool hM(string value, bool defaultValue) { return hB(value, defaultValue); }
		public static string hV(string value) { return value == null ? "" : Uri.EscapeDataString(value); }
		public static string hB(string value) { return value == null ? null : value.ToLowerInvariant(); }
		public static string l(string fileName) { return Path.GetExtension(fileName); }

		// A name of letters, digits and underscores only.
		public static string Fn(string name) {
			if (name == null) {
				return null;
			}
			StringBuilder text = new StringBuilder(name.Length);
			foreach (char c in name) {
				// Each character that is not a Unicode letter, digit or underscore becomes an
				// underscore, so the length is kept: a-b c gives a_b_c.
				text.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			}
			return text.ToString();
		}

		// The name, numbered when the list already holds it; the name given back is added to the list.
		public static string R(RtV<string> used, string name, bool ignoreCase) {
			string result = name;
			// The number is appended to the original name, not to the last try. With col and col1
			// already listed, col becomes col2, which is then added so no later call returns it.
			for (int n = 1; Holds(used, result, ignoreCase); n++) {
				result = name + n;
			}
			used.Add(result);
			return result;
		}

		private static bool Holds(RtV<string> used, string name, bool ignoreCase) {
			foreach (string item in used) {
				if (string.Equals(item, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}

		public static string R(string fileName, string folder) { return Path.Combine(folder, fileName); }

		// The text escaped for a JSON string, in quotes when quoted is true.
		public static string jj(string value, bool quoted) {
			StringBuilder text = new StringBuilder();
			// A null value throws here, as foreach over a null string does.
			foreach (char c in value) {
				switch (c) {
					case '"': text.Append("\\\""); break;
					case '\\': text.Append("\\\\"); break;
					case '\n': text.Append("\\n"); break;
					case '\r': text.Append("\\r"); break;
					case '\t': text.Append("\\t"); break;
					default:
						if (c < ' ') {
							text.Append("\\u").Append(((int)c).ToString("x4"));
						} else {
							text.Append(c);
						}
						break;
				}
			}
			// quoted only adds the outer quotes; the escaping is the same either way.
			return quoted ? "\"" + text + "\"" : text.ToString();
		}

		public static byte[] su(string value) { return Encoding.UTF8.GetBytes(value); }
		public static string Fq(string value) { return FV(su(value)); }
		// Base64url without padding.
		public static string FV(byte[] value) { return Convert.ToBase64String(value).TrimEnd('=').Replace('+', '-').Replace('/', '_'); }
		public static string Fa(byte[] value) { return Convert.ToBase64String(value); }
		public static long hS(string value, long defaultValue) { long result; return long.TryParse(value, out result) ? result : defaultValue; }

		// A random url-safe piece of text.
		public static string x() {
			// 32 random bytes make 44 base64 characters with one padding sign, so the result is 43
			// characters long.
			byte[] bytes = new byte[32];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
				random.GetBytes(bytes);
			}
			return FV(bytes);
		}

		public static bool x(string path) { return File.Exists(path); }
		public static string jD(string format, string[] values) { return string.Format(format, values); }
		/// <summary>
		/// A null value throws instead of giving an empty array, unlike jP in Types.cs.
		/// </summary>
		public static string[] jS(string value, char separator) { return value.Split(separator); }

		public static string[] z(CxL map) {
			List<string> keys = new List<string>();
			foreach (object key in map.Keys) {
				// Each key must be a string, or the cast throws; keys come out in the map's
				// enumeration order.
				keys.Add((string)key);
			}
			return keys.ToArray();
		}
	}
}
