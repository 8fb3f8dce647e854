using System;
using System.Globalization;

namespace rxo240o {
	/// <summary>
	/// A table of localized messages (LocalizedMessageTable): MC(language, message) gives the message in the language, or the message
	/// as given when the table has no translation for it.
	/// </summary>
	internal interface IMessageTable {
		string MC(string language, string message);
	}

	/// <summary>
	/// Message helpers over an IMessageTable table: f is the one language the tables translate into (Japanese), t(table, message,
	/// args) formats the message in the current UI language, W(table, code, message, args) makes the error with it.
	/// </summary>
	internal static class LocalizedMessages {
		public static readonly string f = "ja";

		public static string t(IMessageTable table, string message, params object[] args) {
			string text = table == null ? message : table.MC(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, message);
			return args == null || args.Length == 0 ? text : string.Format(CultureInfo.CurrentCulture, text, args);
		}

		public static hU W(IMessageTable table, string code, string message, params object[] args) {
			return new hU(code, t(table, message, args));
		}
	}
}
