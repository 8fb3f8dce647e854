using System;
using System.Globalization;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>The base of the part's message tables (ProviderErrors, LdapErrorMessages).</summary>
	internal abstract class ErrorResourceBase {
	}

	/// <summary>
	/// The language of the provider's messages ("en" unless set; Q is the one the message tables translate to)
	/// and the formatting of a message through a message table.
	/// </summary>
	internal static class Localization {
		public const string Q = "ja";
		private static string language = "en";

		public static void SetLanguage(string value) {
			language = value;
		}

		/// <summary>A message in the current language, with its arguments put in.</summary>
		public static string A(ErrorResourceBase resources, string message, params object[] args) {
			string text = message;
			if (resources is ProviderErrors) {
				text = ((ProviderErrors)resources).Localize(language, message);
			} else if (resources is LdapErrorMessages) {
				text = ((LdapErrorMessages)resources).Localize(language, message);
			}
			return ErrorMessages.Format(text, args);
		}

		/// <summary>An error with its code (title) and its message in the current language.</summary>
		public static ConnectorException H(ErrorResourceBase resources, string title, string message, params object[] args) {
			return new ConnectorException(title, A(resources, message, args));
		}
	}

	/// <summary>The provider's errors named by a code, with formatted messages.</summary>
	internal static class ErrorMessages {
		public static string Format(string message, params object[] args) {
			return args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args);
		}

		public static string k(string message, object[] args) {
			return Format(message, args);
		}

		public static ConnectorException Create(string code, string message, object[] args) {
			return new ConnectorException(code, Format(message, args));
		}

		public static ConnectorException g(string code, string message, params object[] args) {
			return Create(code, message, args);
		}

		public static ConnectorException CreateWithCause(string code, string message, Exception cause, object[] args) {
			return new ConnectorException(code, Format(message, args), cause);
		}

		public static ConnectorException O(string code, string message, Exception cause, object[] args) {
			return CreateWithCause(code, message, cause, args);
		}

		/// <summary>Refuses an operation the cursor does not support.</summary>
		public static void NotSupported(string code, string message) {
			throw new ConnectorException(code, message);
		}
	}

	/// <summary>An error of the part's protocol readers (an enum value, a checksum), with a code where one is given.</summary>
	internal class ProtocolException : Exception {
		private readonly int code;

		public ProtocolException(string message) : base(message) {
		}

		public ProtocolException(int code, string message) : base(message) {
			this.code = code;
		}

		public int GetCode() {
			return code;
		}
	}

	/// <summary>A protocol reader's error, as the provider reports it.</summary>
	internal class ConnectorWrapperException : ConnectorException {
		public ConnectorWrapperException(Exception inner) : base(null, inner.Message, inner) {
		}
	}

	/// <summary>The connection to the server was lost (RetryingDataAccess reconnects and tries again).</summary>
	internal class ConnectionLostException : ConnectorException {
		public ConnectionLostException(string message) : base(null, message) {
		}
	}

	/// <summary>An error that carries the server's error code (q) and details (W).</summary>
	internal class ErrorInfoException : ConnectorException {
		private readonly int errorCode;

		public ErrorInfoException(int errorCode, string details, string message) : base(null, message, details) {
			this.errorCode = errorCode;
		}

		public int q() {
			return errorCode;
		}

		public string W() {
			return GetDetails();
		}
	}

	/// <summary>An LDAP operation's error, as the provider reports it.</summary>
	internal class LdapWrappedException : ConnectorException {
		public LdapWrappedException(Exception inner) : base(null, inner.Message, inner) {
		}
	}
}
