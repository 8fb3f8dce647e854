using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace bz220n
{
	/// <summary>The part's text and value helpers.</summary>
	internal static class pq
	{
		private static readonly Random random = new Random();

		/// <summary>Equal ignoring case (two nulls are equal).</summary>
		public static bool Np(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Null or empty.</summary>
		public static bool Lb(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The text as a flag ("true"/"false" in any case); the fallback when it is empty or no flag.</summary>
		public static bool NA(string value, bool fallback) {
			bool result;
			return !Lb(value) && bool.TryParse(value.Trim(), out result) ? result : fallback;
		}

		public static int Ng(string value, int fallback) {
			int result;
			return !Lb(value) && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		public static long NX(string value, long fallback) {
			long result;
			return !Lb(value) && long.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		/// <summary>The value, or the fallback when it is empty.</summary>
		public static string Nu(string value, string fallback) {
			return Lb(value) ? fallback : value;
		}

		/// <summary>The text with its first letter upper case ("created_at" gives "Created_at").</summary>
		public static string Lx(string value) {
			return Lb(value) ? value : char.ToUpperInvariant(value[0]) + value.Substring(1);
		}

		public static string Lu(string value) {
			return value == null ? null : value.ToLowerInvariant();
		}

		/// <summary>The parts of the text between separators, each trimmed (null for null).</summary>
		public static string[] dg(string value, string separator) {
			if (value == null) {
				return null;
			}
			string[] parts = value.Split(new string[] { separator }, StringSplitOptions.None);
			for (int i = 0; i < parts.Length; i++) {
				parts[i] = parts[i].Trim();
			}
			return parts;
		}

		/// <summary>The parts of a path between separators; empty parts left out when skipEmpty.</summary>
		public static string[] yd(string value, bool skipEmpty, string separator) {
			return value.Split(new string[] { separator }, skipEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		}

		/// <summary>A sorted copy.</summary>
		public static string[] ww(string[] values) {
			string[] sorted = (string[])values.Clone();
			Array.Sort(sorted, StringComparer.Ordinal);
			return sorted;
		}

		/// <summary>Every oldValue replaced (null stays null).</summary>
		public static string yj(string value, string oldValue, string newValue) {
			return value == null ? null : value.Replace(oldValue, newValue);
		}

		public static string dJ(string format, params object[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static bool yu(string value, string prefix, bool ignoreCase) {
			return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static bool yf(string value, string prefix, bool ignoreCase) {
			return yu(value, prefix, ignoreCase);
		}

		/// <summary>The value encoded for a URL's query.</summary>
		public static string LQ(string value) {
			return Uri.EscapeDataString(value);
		}

		public static string LC(bool value) {
			return value ? "true" : "false";
		}

		public static string LS(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>A table name in simple form: letters, digits and '_' only.</summary>
		public static string LZ(string name) {
			StringBuilder simple = new StringBuilder();
			foreach (char c in name) {
				simple.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			}
			return simple.ToString();
		}

		/// <summary>Copies the attributes of source to target (overwrite: also the ones target has).</summary>
		public static void ys(NamedValues source, NamedValues target, bool overwrite) {
			target.CopyFrom(source, overwrite);
		}

		/// <summary>Names the places of a response's success and error messages for the requests made with props.</summary>
		public static void yc(NamedValues props, string[] successPaths, string[] errorPaths) {
			props.Ag("successresultattrs", string.Join(";", successPaths));
			props.Ag("errorresultattrs", string.Join(";", errorPaths));
		}

		public static string wT(Exception error) {
			return error.Message;
		}

		/// <summary>A random number (a part of a nonce).</summary>
		public static int r() {
			lock (random) {
				return random.Next();
			}
		}

		public static byte[] wE(string value) {
			return Encoding.UTF8.GetBytes(value);
		}

		/// <summary>Base64url without padding.</summary>
		public static string Rm(byte[] value) {
			return Convert.ToBase64String(value).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		public static string Rn(string value) {
			return Rm(wE(value));
		}

		/// <summary>The text escaped for a JSON string.</summary>
		public static string dQ(string value, bool quote) {
			string escaped = Newtonsoft.Json.JsonConvert.ToString(value);
			return quote ? escaped : escaped.Substring(1, escaped.Length - 2);
		}
	}

	/// <summary>Substrings and comparisons.</summary>
	internal static class XqV
	{
		/// <summary>The text from start to end (not included).</summary>
		public static string i(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string h(string value, int start) {
			return value.Substring(start);
		}

		/// <summary>Equal ignoring case.</summary>
		public static bool x(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The character at index, as text.</summary>
		public static string c(XGB text, int index) {
			return text.E(index).ToString();
		}
	}

	/// <summary>Data types (System.Data.DbType values) and their names in the part's listings and JSON bodies.</summary>
	internal static class DbTypeNames
	{
		/// <summary>The type's name as the JSON writers read it: "bool", "integer", "long", "double", "decimal", "datetime", "date" or "string".</summary>
		public static string i(int dataType) {
			switch ((System.Data.DbType)dataType) {
				case System.Data.DbType.Boolean: return "bool";
				case System.Data.DbType.Int16:
				case System.Data.DbType.Int32: return "integer";
				case System.Data.DbType.Int64: return "long";
				case System.Data.DbType.Single:
				case System.Data.DbType.Double: return "double";
				case System.Data.DbType.Decimal: return "decimal";
				case System.Data.DbType.DateTime: return "datetime";
				case System.Data.DbType.Date: return "date";
				default: return "string";
			}
		}

		/// <summary>The type a listing's DataTypeName names (String for one it does not know).</summary>
		public static int B(string name) {
			switch ((name ?? "").ToLowerInvariant()) {
				case "bool":
				case "boolean": return (int)System.Data.DbType.Boolean;
				case "int":
				case "integer": return (int)System.Data.DbType.Int32;
				case "long": return (int)System.Data.DbType.Int64;
				case "float":
				case "double":
				case "number": return (int)System.Data.DbType.Double;
				case "decimal": return (int)System.Data.DbType.Decimal;
				case "datetime": return (int)System.Data.DbType.DateTime;
				case "date": return (int)System.Data.DbType.Date;
				default: return (int)System.Data.DbType.String;
			}
		}
	}
}

namespace bz220n
{
	/// <summary>A date and time read from text (p; an error for text that is none), k as it is, EH written in a format.</summary>
	internal sealed class mq
	{
		private readonly DateTime value;

		private mq(DateTime value) {
			this.value = value;
		}

		public static mq p(string text) {
			return new mq(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.None));
		}

		public mq k() {
			return this;
		}

		public string EH(string format) {
			return value.ToString(format, CultureInfo.InvariantCulture);
		}
	}
}
