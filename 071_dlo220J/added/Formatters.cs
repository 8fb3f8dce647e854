using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace dlo220J {
	/// <summary>
	/// A formatter of the script language ("[attr | name(parameters)]"): GetInfo describes it, Format turns the
	/// values of an attribute into its text.
	/// </summary>
	internal interface IFormatter {
		string GetInfo();

		string Format(string[] values, string[] parms);
	}

	/// <summary>
	/// The base of the formatters that format an attribute's value: the attribute must exist; its first value is
	/// formatted (an attribute with no value formats as "").
	/// </summary>
	internal abstract class AttributeFormatterBase {
		public abstract string Format(string value, string[] parms);

		public string Format(string[] values, string[] parms) {
			if(values == null) {
				throw new FormatterException(Utility.GetFormatterName(this), "The attribute must exist.");
			}
			return Format(values.Length > 0 ? values[0] : "", parms ?? new string[0]);
		}
	}

	/// <summary>
	/// The base of the formatters that also run without the attribute (a missing attribute formats as null).
	/// </summary>
	internal abstract class OptionalAttributeFormatterBase {
		public abstract string Format(string value, string[] parms);

		public string Format(string[] values, string[] parms) {
			return Format(values == null || values.Length == 0 ? null : values[0], parms ?? new string[0]);
		}
	}

	/// <summary>
	/// The formatter that Prw is another name of. Which formatter of the script language it stands for is in no
	/// part, so it formats nothing: the value comes back as it is.
	/// </summary>
	internal class PHG : AttributeFormatterBase, IFormatter {
		public string GetInfo() {
			return "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "()]' desc='Returns the attribute value.'>"
				+ "<output desc='The attribute value.'/>"
				+ "</mirorel:info>";
		}

		public override string Format(string value, string[] parms) {
			return value;
		}
	}

	/// <summary>The formatters' conversions.</summary>
	internal static class Utility {
		public static bool IsEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The name a formatter is known by: its class name in lower case.</summary>
		public static string GetFormatterName(object formatter) {
			return formatter.GetType().Name.ToLowerInvariant();
		}

		public static string ToString(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static int ToInt(string value, int fallback) {
			int number;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : fallback;
		}

		public static double ToDouble(string value, double fallback) {
			double number;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : fallback;
		}

		public static bool ToBoolean(string value, bool fallback) {
			return TextHelpers.Lg(value, fallback);
		}

		public static string HtmlDecode(string value) {
			return WebUtility.HtmlDecode(value);
		}

		public static string HtmlEncode(string value, bool escapeSpaces) {
			string encoded = WebUtility.HtmlEncode(value);
			return escapeSpaces ? encoded.Replace(" ", "&nbsp;") : encoded;
		}

		public static string GetPathRoot(string path) {
			return Path.GetPathRoot(path);
		}

		/// <summary>A regular expression for a BASIC-style pattern: "*" any text, "?" one character, the rest as it is.</summary>
		public static string MakeBASICRegExp(string pattern) {
			return Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".");
		}

		/// <summary>Hex digits of bytes, in lower case (upper case when asked).</summary>
		public static string ToHexString(byte[] data) {
			return ToHexString(data, false);
		}

		public static string ToHexString(byte[] data, bool upperCase) {
			StringBuilder text = new StringBuilder(data.Length * 2);
			foreach(byte value in data) {
				text.Append(value.ToString(upperCase ? "X2" : "x2", CultureInfo.InvariantCulture));
			}
			return text.ToString();
		}

		/// <summary>The base-64 form of a text's UTF-8 bytes.</summary>
		public static string ToBase64(string value) {
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
		}
	}

	/// <summary>Java-style substrings (from start to end, or to the end).</summary>
	internal static class StringUtil {
		public static string Substring(string value, int start) {
			return value.Substring(start);
		}

		public static string Substring(string value, int start, int end) {
			return value.Substring(start, end - start);
		}
	}

	/// <summary>Pattern matches of the script language.</summary>
	internal static class XML {
		/// <summary>Whether a value matches a BASIC-style pattern ("*", "?"), ignoring case.</summary>
		public static bool MatchCondition(string value, string pattern) {
			return value != null && pattern != null
				&& Regex.IsMatch(value, "^" + Utility.MakeBASICRegExp(pattern) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}
	}

	/// <summary>A path: GetFullPath gives its full form.</summary>
	internal sealed class PathUtility {
		private readonly string path;

		public PathUtility(string path) {
			this.path = path;
		}

		public string GetFullPath() {
			return Path.GetFullPath(path);
		}
	}
}
