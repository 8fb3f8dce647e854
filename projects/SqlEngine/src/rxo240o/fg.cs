using System;

namespace rxo240o {
	/// <summary>
	/// An error after which the request may be sent again (ErrorBehavior.Retry): y() is the wait in
	/// milliseconds, r() the most requests to make, c() the retry setting that matched; -1 means unset.
	/// </summary>
	public class fg : hU {
		private readonly int retryWaitTimeMs;
		private readonly int maximumRequests;
		private readonly fN retryConfig;

		public fg(string code, string message, int retryWaitTimeMs, int maximumRequests, fN retryConfig, Exception cause)
			: base(code, message, cause) {
			this.retryWaitTimeMs = retryWaitTimeMs;
			this.maximumRequests = maximumRequests;
			this.retryConfig = retryConfig;
		}

		public fg(string code, string message) : this(code, message, -1, -1, null, null) { }

		public fg(string code, string message, Exception cause) : this(code, message, -1, -1, null, cause) { }

		public int y() {
			return retryWaitTimeMs;
		}

		public int r() {
			return maximumRequests;
		}

		public fN c() {
			return retryConfig;
		}
	}
}
