using System;

namespace App.Data {
	/// <summary>What an error of the provider's operations tells the public exception: its kind and SQL state.</summary>
	internal interface IServiceNowError {
		int U();

		string b();
	}

	/// <summary>
	/// An error of the provider's operations: its code ("500", "401", a module name) and message; kind 0 (other) and
	/// no SQL state.
	/// </summary>
	internal class MissingColumnException : Exception, IServiceNowError {
		public MissingColumnException(string code, string message) : base(message) {
		}

		public MissingColumnException(string code, string message, Exception innerException) : base(message, innerException) {
		}

		/// <summary>The error's message.</summary>
		public string t() {
			return Message;
		}

		public int U() {
			return 0;
		}

		public string b() {
			return "";
		}
	}

	/// <summary>A 401 answer the connection can recover from by refreshing its OAuth token.</summary>
	internal class UnauthorizedException : MissingColumnException {
		public UnauthorizedException(string code, string message) : base(code, message) {
		}
	}

	/// <summary>The service found no record for the request (404).</summary>
	internal class RecordNotFoundException : MissingColumnException {
		public RecordNotFoundException(string message) : base("404", message) {
		}
	}

	/// <summary>A stream's sink failed while the stream closed.</summary>
	internal class StreamException : System.IO.IOException {
		public StreamException(Exception innerException) : base(innerException.Message, innerException) {
		}
	}

	/// <summary>Makes the errors of the SSO flow.</summary>
	internal static class SsoErrors {
		public static MissingColumnException Q(string code, string message) {
			return new MissingColumnException(code, message);
		}
	}

	/// <summary>Makes the errors of the request's authentication.</summary>
	internal static class AuthErrors {
		public static MissingColumnException e(string code, string message) {
			return new MissingColumnException(code, message);
		}
	}
}
