namespace App.Sorting {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	using EvdeFen.Sql;

	/// <summary>
	/// The part's names for the engine's list (ItemList): P is the count, bW reads an item, bR removes one.
	/// </summary>
	internal static class ItemListNames {
		public static int P<T>(this ItemList<T> list) {
			return list.Count();
		}

		public static T bW<T>(this ItemList<T> list, int index) {
			return list[index];
		}

		public static void bR<T>(this ItemList<T> list, int index) {
			list.RemoveAt(index);
		}
	}

	/// <summary>
	/// The part's name for the engine's map (KeyValueMap): A puts, F reads (null when missing).
	/// </summary>
	internal class StringMap<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void A(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue F(TKey key) {
			return Get(key);
		}
	}

	/// <summary>
	/// The part's list (the schema names a schema definition lists).
	/// </summary>
	public class EntryList<T> : ItemList<T> {
	}

	/// <summary>
	/// The provider's text helpers.
	/// </summary>
	internal static class FeatureChecker {
		/// <summary>Whether the text is null or empty.</summary>
		public static bool tG(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The text split at each separator.</summary>
		public static string[] gL(string value, string separator) {
			return (value ?? "").Split(new[] { separator }, StringSplitOptions.None);
		}

		/// <summary>Whether the texts are equal, ignoring case.</summary>
		public static bool gS(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The value, or defaultValue when it is empty.</summary>
		public static string gC(string value, string defaultValue) {
			return tG(value) ? defaultValue : value;
		}

		/// <summary>The value as a boolean ("true"/"false", any case), or defaultValue.</summary>
		public static bool gg(string value, bool defaultValue) {
			bool result;
			return bool.TryParse(value, out result) ? result : defaultValue;
		}

		/// <summary>The value as a number, or defaultValue.</summary>
		public static int L(string value, int defaultValue) {
			int result;
			return int.TryParse(value, out result) ? result : defaultValue;
		}

		/// <summary>The value as a number (0 when it is not one).</summary>
		public static int tc(string value) {
			return L(value, 0);
		}

		public static string tN(int value) {
			return value.ToString();
		}

		/// <summary>A connection property's name as the property map keeps it (lower case).</summary>
		public static string tX(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		/// <summary>The text URL-encoded.</summary>
		public static string tq(string value) {
			return Uri.EscapeDataString(value ?? "");
		}

		/// <summary>The text URL-decoded.</summary>
		public static string tL(string value) {
			return Uri.UnescapeDataString(value ?? "");
		}

		/// <summary>The text with XML's special characters escaped.</summary>
		public static string tz(string value) {
			return System.Security.SecurityElement.Escape(value ?? "");
		}

		/// <summary>Whether the text starts with prefix (caseSensitive: with case).</summary>
		public static bool Je(string value, string prefix, bool caseSensitive) {
			return value != null && value.StartsWith(prefix, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether the names are equal from their offsets on, ignoring case.</summary>
		public static bool CompareNames(string a, int aOffset, string b, int bOffset) {
			return a != null && b != null && a.Length >= aOffset && b.Length >= bOffset && gS(a.Substring(aOffset), b.Substring(bOffset));
		}

		/// <summary>Whether the provider runs on the Google App Engine platform: it does not.</summary>
		public static bool B() {
			return false;
		}

		/// <summary>The platform's hook before an operation runs on App Engine (not that platform here).</summary>
		public static void kL(RequestContext context, RequestContext parent) {
		}

		/// <summary>The response text as bytes (each character one byte, as downloaded).</summary>
		public static byte[] Ot(string value) {
			return Encoding.GetEncoding("ISO-8859-1").GetBytes(value ?? "");
		}

		/// <summary>The text in the charset.</summary>
		public static byte[] kD(string value, string charset) {
			return Encoding.GetEncoding(charset).GetBytes(value ?? "");
		}

		/// <summary>Writes the data to the local file.</summary>
		public static void X(RequestContext context, byte[] data, string path) {
			File.WriteAllBytes(path, data);
		}
	}

	/// <summary>
	/// Substring helpers (D: from an index on, I: between two indexes, Y: a builder's text between two indexes,
	/// N: whether the text holds another, ignoring case).
	/// </summary>
	internal static class StringHelper {
		public static string D(string value, int start) {
			return value.Substring(Math.Max(start, 0));
		}

		public static string I(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string Y(TextBuilder builder, int start, int end) {
			return I(builder.ToString(), start, end);
		}

		public static bool N(string value, string part) {
			return value != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}

	/// <summary>
	/// A text builder: bb appends (and gives the builder back), t is the length.
	/// </summary>
	internal class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public TextBuilder bb(string value) {
			text.Append(value);
			return this;
		}

		public int t() {
			return text.Length;
		}

		public override string ToString() {
			return text.ToString();
		}
	}
}
