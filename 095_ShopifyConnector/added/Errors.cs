using System;

namespace ShopifyConnector {
	/// <summary>An error of the provider: a code (the state) and a message, formatted with its arguments.</summary>
	internal class ApiException : Exception {
		private readonly string code;

		public ApiException(string code, string message, params object[] args)
			: base(args == null || args.Length == 0 ? message : MessageFormatter.Format(message, args)) {
			this.code = code;
		}

		protected ApiException(string code, string message, Exception inner) : base(message, inner) {
			this.code = code;
		}

		public string GetCode() {
			return code;
		}
	}

	/// <summary>Another error passed on as the provider's (its message kept).</summary>
	internal class ApiWrapperException : ApiException {
		public ApiWrapperException(string message) : base("500", message) {
		}

		public ApiWrapperException(Exception inner) : base("500", inner.Message, inner) {
		}
	}

	/// <summary>
	/// The service refused for now (too many calls): c sets how long to wait before trying again (milliseconds), e how
	/// many times to try.
	/// </summary>
	internal class ThrottleException : ApiException {
		private int waitMilliseconds;
		private int retries;

		public ThrottleException(string message) : base("429", message) {
		}

		public ThrottleException(Exception inner) : base("429", inner.Message, inner) {
		}

		public void c(int milliseconds) {
			waitMilliseconds = milliseconds;
		}

		public void e(int count) {
			retries = count;
		}

		public int GetWaitMilliseconds() {
			return waitMilliseconds;
		}
	}

	/// <summary>What a statement asked for is not there.</summary>
	internal class NotFoundException : ApiException {
		public NotFoundException(string message) : base("404", message) {
		}
	}

	/// <summary>The base of the part's message tables (ShopifyExceptionFactory, ConnectorErrorHelper).</summary>
	internal abstract class MessageTableBase {
	}

	/// <summary>
	/// Makes the provider's errors (s): the code and the message formatted with its arguments. The part's message
	/// tables map no message to another text, so the message stays as it is. arv is the kind of text they map.
	/// </summary>
	internal static class ErrorFactory {
		public const string arv = "Message";

		public static ApiException s(MessageTableBase messages, string code, string message, object[] args) {
			return new ApiException(code, message, args);
		}
	}

	/// <summary>The error behind a wrapper (o): the innermost cause.</summary>
	internal static class ium {
		public static Exception o(Exception error) {
			while (error.InnerException != null) {
				error = error.InnerException;
			}
			return error;
		}
	}
}
