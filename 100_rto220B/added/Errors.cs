using System;
using System.Globalization;

namespace rto220B {
	/// <summary>An error of the provider: a code (as its callers give it: "500", "Core", an HTTP status) and a text.</summary>
	internal class ProviderException : Exception {
		private readonly string code;

		public ProviderException(string code, string message) : base(message) {
			this.code = code;
		}

		public ProviderException(string message, Exception inner) : base(message, inner) {
			this.code = inner is ProviderException ? ((ProviderException)inner).code : "";
		}

		/// <summary>The error's code.</summary>
		public string j() {
			return code;
		}
	}

	/// <summary>The error an operation ends with: a text, or another error kept inside (with its text).</summary>
	internal class OperationException : ProviderException {
		public OperationException(string message) : base("", message) {
		}

		public OperationException(Exception inner) : base(TextHelpers.JA(inner), inner) {
		}
	}

	/// <summary>A table of messages in another language: E gives a message's text for a language code.</summary>
	internal abstract class MessageTranslationTable {
	}

	/// <summary>
	/// Builds errors (c) from a message table: the text in the language the process runs in (x is the language the
	/// tables hold; other languages keep the English text), with the arguments put in.
	/// </summary>
	internal static class MessageTableErrors {
		public static readonly string x = "ja";

		public static ProviderException c(MessageTranslationTable table, string code, string message, object[] args) {
			string text = message;
			ErrorMessages messages = table as ErrorMessages;
			if(messages != null) {
				text = messages.E(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, message);
			}
			if(args != null && args.Length > 0) {
				text = string.Format(text, args);
			}
			return new ProviderException(code, text);
		}
	}

	/// <summary>Builds an error with a formatted text (u).</summary>
	internal static class FormattedErrors {
		public static ProviderException u(string code, string message, object[] args) {
			return new ProviderException(code, string.Format(message, args));
		}
	}

	/// <summary>The text of an error (y).</summary>
	internal static class ErrorText {
		public static string y(Exception error) {
			return TextHelpers.JA(error);
		}
	}
}
