namespace SquareConnector {
	using System;
	using System.Data.Common;

	/// <summary>
	/// An error of the service or of an operation, with its code (an HTTP status for the service's answers).
	/// </summary>
	internal class ConnectorException : Exception {
		public readonly string Code;

		public ConnectorException(string code, string message) : base(message) {
			Code = code;
		}
	}

	/// <summary>
	/// An operation's error that wraps another one (or gives a message of its own).
	/// </summary>
	internal class ConnectorWrapperException : Exception {
		public ConnectorWrapperException(string message) : base(message) {
		}

		public ConnectorWrapperException(Exception inner) : base(inner.Message, inner) {
		}
	}

	/// <summary>
	/// Makes the operations' errors: s gives a ConnectorException with the code and the message (its {n} places
	/// filled from args).
	/// </summary>
	internal static class ErrorFactory {
		public static ConnectorException s(string code, string message, params object[] args) {
			return new ConnectorException(code, Localizer.C(message, args));
		}
	}

	/// <summary>
	/// The provider's error that callers of the ADO.NET classes get (a DbException with the provider's code).
	/// </summary>
	internal class ProviderException : DbException {
		public ProviderException(string message, int code) : base(message, code) {
		}

		public ProviderException(string message, Exception inner) : base(message, inner) {
		}
	}

	/// <summary>
	/// Makes the provider's DbExceptions: V (and CreateException) give an error as one (a DbException stays as it is),
	/// T and CreateFromCode the error of a code (240: a command without a connection, 201: a connection not open).
	/// </summary>
	internal static class ExceptionFactory {
		public static DbException V(Exception ex) {
			return ex as DbException ?? new ProviderException(ex.Message, ex);
		}

		public static DbException CreateException(Exception ex) {
			return V(ex);
		}

		public static DbException CreateException(int code, string message, Exception inner) {
			return new ProviderException(message, inner);
		}

		public static DbException Create(int code, string message, Exception inner) {
			return CreateException(code, message, inner);
		}

		public static DbException x(int code, string message, Exception inner) {
			return CreateException(code, message, inner);
		}

		public static DbException CreateDriverException(int code, string message) {
			return new ProviderException(message, code);
		}

		public static DbException T(int code) {
			switch (code) {
				case 240: return new ProviderException("The command's Connection property has not been set.", code);
				case 201: return new ProviderException("The connection is not open.", code);
				default: return new ProviderException("Error " + code + ".", code);
			}
		}

		public static DbException CreateFromCode(int code) {
			return T(code);
		}
	}
}
