using System;
using System.Globalization;

namespace dlo220J {
	/// <summary>An error of the provider: its code (an HTTP status, or the part that failed) and message (o).</summary>
	internal class ProviderException : Exception {
		public readonly string Code;

		public ProviderException(string code, string message) : base(message) {
			Code = code;
		}

		public ProviderException(string code, string message, Exception inner) : base(message, inner) {
			Code = code;
		}

		public string o() {
			return Message;
		}
	}

	/// <summary>An error reading or writing the files a message attaches.</summary>
	internal class AttachmentFileException : ProviderException {
		public AttachmentFileException(string message) : base("", message) {
		}
	}

	/// <summary>Errors with a code (k).</summary>
	internal static class CodedErrors {
		public static ProviderException k(string code, string message) {
			return new ProviderException(code, message);
		}
	}

	/// <summary>Errors of a mail table (k names the table).</summary>
	internal static class MailTableErrors {
		public static ProviderException k(string table, string message) {
			return new ProviderException(table, message);
		}
	}

	/// <summary>Errors with a code and a message with arguments (f).</summary>
	internal static class FormattedErrors {
		public static ProviderException f(string code, string message, params object[] arguments) {
			return new ProviderException(code, string.Format(CultureInfo.InvariantCulture, message, arguments));
		}
	}

	/// <summary>A message catalogue: ct gives a message in a language (the message itself when it has none).</summary>
	internal interface ITranslationCatalog {
		string ct(string locale, string key);
	}

	/// <summary>Errors whose message comes from a catalogue (K) in the language of the messages (V).</summary>
	internal static class CatalogErrors {
		public static readonly string V = "en";

		public static ProviderException K(ITranslationCatalog catalogue, string operation, string message, params object[] arguments) {
			string text = catalogue.ct(V, message);
			return new ProviderException(operation, arguments == null || arguments.Length == 0 ? text : string.Format(CultureInfo.InvariantCulture, text, arguments));
		}
	}

	/// <summary>An error of the TLS code's key derivation.</summary>
	internal class KeyDerivationException : Exception {
		public KeyDerivationException(Exception inner) : base(inner.Message, inner) {
		}
	}

	/// <summary>An error of a formatter (its name and what went wrong).</summary>
	internal class FormatterException : Exception {
		public readonly string FormatterName;

		public FormatterException(string formatterName, string message) : base(formatterName + ": " + message) {
			FormatterName = formatterName;
		}

		public FormatterException(string formatterName, string message, Exception inner) : base(formatterName + ": " + message, inner) {
			FormatterName = formatterName;
		}
	}
}
