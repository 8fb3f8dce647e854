using System;
using System.Globalization;
using System.Security;
using System.Xml;

namespace rxo240o {
	/// <summary>
	/// The text helpers of the sheet and shared-string writers (SheetPane, SheetView, SharedStringHelper): L fills a format's {n} slots, V writes
	/// a number, Ja escapes text for XML content, Jw decodes the _xHHHH_ escapes of a cell's text.
	/// </summary>
	internal static class WriterTextHelpers {
		public static string L(string format, string[] values) {
			return string.Format(CultureInfo.InvariantCulture, format, values);
		}

		public static string V(int value) {
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static string Ja(string text) {
			return text == null ? "" : SecurityElement.Escape(text);
		}

		public static string Jw(string text) {
			return text == null ? null : XmlConvert.DecodeName(text);
		}
	}

	/// <summary>
	/// The character classes of the formula tokenizer (FormulaTokenizer): w blanks, o digits, X the characters of a name; G gives the
	/// operator a text starts with and Yp the error value it starts with ("" for none).
	/// </summary>
	internal static class FormulaCharClasses {
		private static readonly string[] Operators = { "<>", "<=", ">=", "=", "<", ">", "+", "-", "*", "/", "^", "&", "%" };
		private static readonly string[] Errors = { "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A", "#GETTING_DATA" };

		public static bool w(char c) {
			return char.IsWhiteSpace(c) && c != ' ';
		}

		public static bool o(char c) {
			return c >= '0' && c <= '9';
		}

		public static bool X(char c) {
			return char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '$' || c == '!' || c == ':' || c == '\\';
		}

		public static string G(string text) {
			return StartOf(text, Operators);
		}

		public static string Yp(string text) {
			return StartOf(text, Errors);
		}

		private static string StartOf(string text, string[] items) {
			foreach(string item in items) {
				if(text.StartsWith(item, StringComparison.OrdinalIgnoreCase)) {
					return item;
				}
			}
			return "";
		}
	}
}
