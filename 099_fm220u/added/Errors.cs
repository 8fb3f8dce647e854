using System;

namespace fm220u {
	/// <summary>The provider's error: its code (an HTTP status or the operation's name) and message.</summary>
	internal class YL : Exception {
		public readonly string Code;

		public YL(string code, string message) : base(message) {
			Code = code;
		}
	}

	/// <summary>A message table (LocalizedMessages): e gives the text to show for a message of a kind.</summary>
	internal interface IMessageTable {
		string e(string kind, string message);
	}

	/// <summary>Errors with messages from a message table: b is the kind of an error message.</summary>
	internal static class MessageTableErrors {
		public static readonly string b = "error";

		/// <summary>The error with its code and the table's text for the message, filled with the values.</summary>
		public static YL K(IMessageTable messages, string code, string message, object[] values) {
			return new YL(code, string.Format(messages.e(b, message), values ?? new object[0]));
		}
	}

	/// <summary>Errors with a message filled with values (c).</summary>
	internal static class FormattedErrors {
		public static YL c(string code, string message, object[] values) {
			return new YL(code, string.Format(message, values ?? new object[0]));
		}
	}
}
