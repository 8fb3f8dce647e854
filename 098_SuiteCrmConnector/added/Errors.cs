using System;
using System.Globalization;

namespace SuiteCrmConnector {
	/// <summary>An error of the provider, with its code (the category or the service's error code).</summary>
	internal class ConnectorException : Exception {
		public readonly string Code;

		public ConnectorException(string code, string message) : base(message) {
			Code = code;
		}

		public ConnectorException(string code, string message, Exception inner) : base(message, inner) {
			Code = code;
		}
	}

	/// <summary>An error the service reported about a request's values.</summary>
	internal class ValidationException : ConnectorException {
		public ValidationException(string message) : base("", message) {
		}
	}

	/// <summary>The base of a catalog of error texts (ErrorMessageCatalog).</summary>
	internal abstract class ErrorCatalogBase {
	}

	/// <summary>
	/// Makes the provider's errors (n): the text, as the catalog gives it for the provider's language r, formatted
	/// with its arguments.
	/// </summary>
	internal static class ErrorFormatter {
		/// <summary>The language of the provider's texts.</summary>
		public static readonly string r = "en";

		public static ConnectorException n(ErrorCatalogBase catalog, string code, string message, object[] args) {
			ErrorMessageCatalog messages = catalog as ErrorMessageCatalog;
			string text = messages == null ? message : messages.ResolveMessage(r, message);
			return new ConnectorException(code, string.Format(CultureInfo.InvariantCulture, text, args));
		}
	}

	/// <summary>The error of a cache table that another run holds locked.</summary>
	internal sealed class TableLockedException : Exception {
		public TableLockedException(string message) : base(message) {
		}
	}
}
