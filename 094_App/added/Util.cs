using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>
	/// The text helpers the provider's files call: empty checks, case-insensitive comparisons, defaults, number and
	/// truth values, joins, encodings and name keys.
	/// </summary>
	internal static class KeywordValidator {
		/// <summary>Whether the text is null or empty.</summary>
		public static bool GC(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Whether two texts are equal, ignoring case (two nulls are equal).</summary>
		public static bool Oi(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return Oi(a, b);
		}

		/// <summary>The text, or the default when it is null or empty.</summary>
		public static string ON(string value, string defaultValue) {
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		/// <summary>The truth value of a text ("true", "yes", "on", "1"), or the default when it is empty.</summary>
		public static bool Os(string value, bool defaultValue) {
			if (string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			string text = value.Trim();
			return Oi(text, "true") || Oi(text, "yes") || Oi(text, "on") || text == "1";
		}

		public static bool OF(string value, bool defaultValue) {
			return Os(value, defaultValue);
		}

		/// <summary>The number a text holds, or the default when it holds none.</summary>
		public static int OC(string value, int defaultValue) {
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static int ParseInt(string value, int defaultValue) {
			int result;
			if (string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			if (!int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
				throw new MissingColumnException("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
			}
			return result;
		}

		/// <summary>The number a text holds; a text that holds none is an error.</summary>
		public static int vt(string value) {
			int result;
			if (!int.TryParse(value == null ? null : value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
				throw new MissingColumnException("mirorel:StrFormat", "Error parsing integer value [" + value + "]");
			}
			return result;
		}

		public static string vh(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string vE(bool value) {
			return value ? "true" : "false";
		}

		public static string ValueOf(object value) {
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>A name as a key: lower case (the user's input, a record's attribute, a choice).</summary>
		public static string va(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		/// <summary>A property name as a key of the user's input: no white space, lower case.</summary>
		public static string vJ(string name) {
			return name == null ? null : RemoveWhiteSpace(name).ToLowerInvariant();
		}

		public static string GetLookupKey(string name) {
			return vJ(name);
		}

		public static string GetDisplayKey(string name) {
			return vJ(name);
		}

		private static string RemoveWhiteSpace(string text) {
			StringBuilder result = new StringBuilder(text.Length);
			foreach (char c in text) {
				if (!char.IsWhiteSpace(c)) {
					result.Append(c);
				}
			}
			return result.ToString();
		}

		/// <summary>A message with its arguments in place.</summary>
		public static string PO(string format, params object[] args) {
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static string Pw(string format, params object[] args) {
			return PO(format, args);
		}

		/// <summary>The message of an error.</summary>
		public static string ra(Exception error) {
			return error == null ? "" : error.Message;
		}

		/// <summary>Whether a list holds the text (ignoring case when asked).</summary>
		public static bool gr(string[] values, string value, bool ignoreCase) {
			foreach (string item in values) {
				if (string.Equals(item, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}

		public static bool OH(string[] values, string value) {
			return gr(values, value, false);
		}

		/// <summary>The place of a text in a list, ignoring case; -1 when it is not there.</summary>
		public static int IndexOf(string[] values, string value) {
			if (values == null) {
				return -1;
			}
			for (int i = 0; i < values.Length; i++) {
				if (Oi(values[i], value)) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>Whether the text starts with the prefix.</summary>
		public static bool gq(string value, string prefix, bool ignoreCase) {
			return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Whether the text holds the part.</summary>
		public static bool gL(string value, string part, bool ignoreCase) {
			return value != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>The text with the first occurrence of a part replaced.</summary>
		public static string gj(string value, string part, string replacement) {
			int at = value.IndexOf(part, StringComparison.Ordinal);
			return at < 0 ? value : value.Substring(0, at) + replacement + value.Substring(at + part.Length);
		}

		/// <summary>The items joined with the separator.</summary>
		public static string eH<T>(string separator, IEnumerable<T> items) {
			List<string> texts = new List<string>();
			foreach (T item in items) {
				texts.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
			}
			return string.Join(separator, texts.ToArray());
		}

		/// <summary>The text encoded for a URL query.</summary>
		public static string Gv(string value) {
			return Uri.EscapeDataString(value ?? "");
		}

		/// <summary>The text in Base64 (UTF-8).</summary>
		public static string GB(string value) {
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? ""));
		}

		/// <summary>The bytes in Base64.</summary>
		public static string GE(byte[] value) {
			return Convert.ToBase64String(value ?? new byte[0]);
		}

		/// <summary>The bytes a stream holds.</summary>
		public static byte[] D(StreamParameter input) {
			MemoryStream buffer = new MemoryStream();
			input.Stream.CopyTo(buffer);
			return buffer.ToArray();
		}

		/// <summary>The text's bytes (UTF-8).</summary>
		public static byte[] rf(string value) {
			return Encoding.UTF8.GetBytes(value ?? "");
		}

		/// <summary>The file name of a path.</summary>
		public static string v(string path) {
			return Path.GetFileName(path);
		}

		/// <summary>Whether the text names a file that exists.</summary>
		public static bool J(string path) {
			try {
				return !string.IsNullOrEmpty(path) && File.Exists(path);
			} catch (ArgumentException) {
				return false;
			}
		}

		/// <summary>Whether the text names a folder that exists.</summary>
		public static bool vy(string path) {
			try {
				return !string.IsNullOrEmpty(path) && Directory.Exists(path);
			} catch (ArgumentException) {
				return false;
			}
		}

		/// <summary>
		/// A certificate's text as the SSL components take it: a PEM block as it is, else the text read as Base64
		/// (with the line breaks of the block when asked).
		/// </summary>
		public static string z(string certificate, bool keepLineBreaks) {
			if (certificate == null || certificate.IndexOf("-----BEGIN", StringComparison.Ordinal) >= 0) {
				return certificate;
			}
			string body = certificate.Replace("\r", "").Replace("\n", "").Trim();
			return keepLineBreaks ? certificate : body;
		}

		/// <summary>A currency value ("USD;12.50" or "$12.50") as its number.</summary>
		public static string vx(string value) {
			if (string.IsNullOrEmpty(value)) {
				return value;
			}
			int cut = value.LastIndexOf(';');
			string number = cut >= 0 ? value.Substring(cut + 1) : value;
			StringBuilder digits = new StringBuilder();
			foreach (char c in number) {
				if (char.IsDigit(c) || c == '.' || c == '-') {
					digits.Append(c);
				}
			}
			return digits.ToString();
		}

		/// <summary>The names in natural order (choices2 after choices1, choices10 after choices9).</summary>
		public static string[] rI(string[] names) {
			string[] sorted = (string[])names.Clone();
			Array.Sort(sorted, CompareNatural);
			return sorted;
		}

		private static int CompareNatural(string a, string b) {
			int byLength = a.Length.CompareTo(b.Length);
			return byLength != 0 ? byLength : string.CompareOrdinal(a, b);
		}

		/// <summary>The keys of a map, sorted.</summary>
		public static string[] U(UserInputCollection values, bool ignoreCase) {
			List<string> keys = new List<string>();
			foreach (object key in values.Keys) {
				keys.Add(Convert.ToString(key));
			}
			keys.Sort(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
			return keys.ToArray();
		}

		/// <summary>The keys of a map.</summary>
		public static KeyEnumerator OG<TKey, TValue>(LookupTable<TKey, TValue> map) {
			return new KeyEnumerator(new List<TKey>(map.Keys));
		}

		public static string[] vG<TValue>(LookupTable<string, TValue> map) {
			return new List<string>(map.Keys).ToArray();
		}

		/// <summary>Sorts a list.</summary>
		public static void ez<T>(SchemaList<T> list, IComparer<T> comparer) {
			T[] items = list.ToArray(typeof(T));
			Array.Sort(items, comparer);
			list.Clear();
			foreach (T item in items) {
				list.Add(item);
			}
		}

		/// <summary>
		/// A name not yet in the list (the name, else the name with _2, _3 ... appended); it is added to the list.
		/// </summary>
		public static string L(SchemaList<string> names, string name, bool ignoreCase) {
			string candidate = name;
			for (int i = 2; Contains(names, candidate, ignoreCase); i++) {
				candidate = name + "_" + i;
			}
			names.Add(candidate);
			return candidate;
		}

		private static bool Contains(SchemaList<string> names, string name, bool ignoreCase) {
			foreach (string item in names) {
				if (string.Equals(item, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>Copies every input value into the request's values (replacing them when asked).</summary>
		public static void qq(ConnectionInfo inputs, ConnectionInfo target, bool replace) {
			foreach (string name in inputs.Names()) {
				if (replace || target.uV(name) == 0) {
					for (int i = 0; i < inputs.uV(name); i++) {
						if (i == 0) {
							target.Bl(name, inputs.Bn(name, i));
						} else {
							target.BG(name, inputs.Bn(name, i));
						}
					}
				}
			}
		}

		/// <summary>Sets where a response's error message is read (paths) and the values that mean no error.</summary>
		public static void gp(ConnectionInfo request, string[] errorPaths, string[] ignoredValues) {
			request.Bl("errorpaths", string.Join(",", errorPaths));
			request.Bl("errorignorevalues", string.Join(",", ignoredValues));
		}
	}

	/// <summary>Substrings by start and end index.</summary>
	internal static class StringSlicer {
		public static string N(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		/// <summary>The text from the index on.</summary>
		public static string Y(string value, int start) {
			return value.Substring(start);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>Messages with their arguments in place.</summary>
	internal static class MessageFormatter {
		public static string r(string format, params object[] args) {
			return KeywordValidator.PO(format, args);
		}
	}

	/// <summary>The engine's data type numbers the provider's files compare with.</summary>
	internal static class DataTypeEnum {
		public const int DT_BOOLEAN = 3;
		public const int DT_DATE = 5;
		public const int DT_DATETIME = 6;
		public const int DT_TIME = 17;
	}

	/// <summary>
	/// The data type names of the schema listings and the engine's data type numbers (v: name to number, L: number
	/// to name); m is the ticks of 1970-01-01.
	/// </summary>
	internal static class DateTimeConstants {
		public static readonly long m = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

		private static readonly string[][] Names = new string[][] {
			new[] { "1", "binary" }, new[] { "2", "tinyint" }, new[] { "3", "boolean" }, new[] { "5", "date" },
			new[] { "6", "datetime" }, new[] { "7", "decimal" }, new[] { "8", "double" }, new[] { "10", "smallint" },
			new[] { "11", "integer" }, new[] { "12", "bigint" }, new[] { "15", "float" }, new[] { "16", "string" },
			new[] { "17", "time" }
		};

		public static int v(string typeName) {
			string name = (typeName ?? "").Trim().ToLowerInvariant();
			if (name == "int" || name == "long") {
				name = name == "int" ? "integer" : "bigint";
			} else if (name == "bool" || name == "bit") {
				name = "boolean";
			} else if (name == "varchar" || name == "text") {
				name = "string";
			}
			foreach (string[] pair in Names) {
				if (pair[1] == name) {
					return int.Parse(pair[0], CultureInfo.InvariantCulture);
				}
			}
			return 16;
		}

		public static string L(int dataType) {
			string number = dataType.ToString(CultureInfo.InvariantCulture);
			foreach (string[] pair in Names) {
				if (pair[0] == number) {
					return pair[1];
				}
			}
			return "string";
		}
	}

	/// <summary>How long the metadata cache keeps what it holds, in seconds.</summary>
	internal static class TimeConstants {
		public const long DefaultCacheTimeToLive = 3600;
	}

	/// <summary>The empty buffer (a stream's last chunk).</summary>
	internal static class Buffers {
		public static readonly byte[] L = new byte[0];
	}

	/// <summary>A currency or duration value as a number.</summary>
	internal static class ValueConverter {
		public static decimal t(string value) {
			return decimal.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The language of the provider's messages (r sets it, "en" by default) and the messages of the error factories
	/// in it. E is the language the factories' translation tables are for; no connection selects it, so messages stay
	/// as written.
	/// </summary>
	internal static class LocalizationSetup {
		public const string E = "tbd";

		private static string language = "en";

		public static void r(string value) {
			language = value;
		}

		/// <summary>The message of a factory in the current language, with its arguments in place.</summary>
		public static string g(ProviderBase factory, string key, params object[] args) {
			string message = key;
			if (factory is ErrorFactory) {
				message = ((ErrorFactory)factory).LocalizeMessage(language, key);
			} else if (factory is ErrorFactory2) {
				message = ((ErrorFactory2)factory).ResolveMessage(language, key);
			}
			return KeywordValidator.PO(message, args);
		}

		/// <summary>An error of the provider's operations with its message in the current language.</summary>
		public static MissingColumnException r(ProviderBase factory, string code, string message, params object[] args) {
			return new MissingColumnException(code, g(factory, message, args));
		}
	}

	/// <summary>The base of the classes that hold the provider's messages and their translations.</summary>
	internal abstract class ProviderBase {
	}
}
