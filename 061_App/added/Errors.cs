using System;
using System.Data.Common;
using System.Globalization;

namespace App.Cryptography {
	/// <summary>
	/// The provider's error: the code the service or the operation gives (Code) and its message (L).
	/// </summary>
	internal class MirorelException : DbException {
		internal readonly string Code;

		public MirorelException(string code, string message) : base(message) {
			Code = code;
		}

		public MirorelException(string code, string message, Exception inner) : base(message, inner) {
			Code = code;
		}

		internal string L() {
			return Message;
		}
	}

	/// <summary>
	/// An error of an operation on the service's data.
	/// </summary>
	internal class DataAccessException : MirorelException {
		public DataAccessException(string message) : base("DataAccess", message) {
		}

		public DataAccessException(Exception inner) : base("DataAccess", inner.Message, inner) {
		}
	}

	/// <summary>
	/// The entity a request addresses does not exist.
	/// </summary>
	internal class ODataRequestException : MirorelException {
		public ODataRequestException(string message) : base("OData", message) {
		}
	}

	/// <summary>
	/// A sign-in error.
	/// </summary>
	internal class AuthException : MirorelException {
		public AuthException(string code, string message) : base(code, message) {
		}
	}

	/// <summary>
	/// The error of an operation (its message formatted with the arguments).
	/// </summary>
	internal static class OperationError {
		internal static MirorelException A(string operation, string format, object[] arguments) {
			return new MirorelException(operation, string.Format(CultureInfo.InvariantCulture, format, arguments));
		}
	}

	internal static class OperationErrorFactory {
		internal static MirorelException Create(string operation, string format, object[] arguments) {
			return OperationError.A(operation, format, arguments);
		}

		internal static MirorelException u(string operation, string format, params object[] arguments) {
			return OperationError.A(operation, format, arguments);
		}
	}

	internal static class ExceptionFactory {
		internal static MirorelException n(string source, string format, object[] arguments) {
			return OperationError.A(source, format, arguments);
		}
	}

	internal static class ExceptionFormatter {
		internal static string Format(Exception error) {
			return error.Message;
		}

		internal static string J(Exception error) {
			return Format(error);
		}
	}

	/// <summary>
	/// Formats the provider's messages (H: an operation's error).
	/// </summary>
	internal static class MessageFormatter {
		internal static string parseLanguage(string format, string argument) {
			return string.Format(CultureInfo.InvariantCulture, format, argument);
		}

		internal static MirorelException H(string operation, string format, object[] arguments) {
			return OperationError.A(operation, format, arguments);
		}
	}

	/// <summary>
	/// The ADO.NET errors of the public classes (a DbException as it is; others wrapped).
	/// </summary>
	internal static class ErrorFactory {
		internal static DbException W(Exception error) {
			DbException db = error as DbException;
			return db ?? new MirorelException("500", error.Message, error);
		}

		internal static DbException buildException(Exception error) {
			return W(error);
		}

		internal static DbException buildException(int code) {
			return new MirorelException(code.ToString(CultureInfo.InvariantCulture), code == 240 ? "The command has no connection." : "Error " + code + ".");
		}

		internal static DbException buildException(int code, string message) {
			return new MirorelException(code.ToString(CultureInfo.InvariantCulture), message);
		}

		internal static DbException buildException(int code, string message, Exception inner) {
			return new MirorelException(code.ToString(CultureInfo.InvariantCulture), message, inner);
		}
	}
}
