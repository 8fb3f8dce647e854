using System;

namespace rxo240o {
	/// <summary>
	/// The exception base of part 068: a code (j()) beside the message (L()), and an optional cause.
	/// </summary>
	public class hU : Exception {
		private readonly string code;

		public hU(string code, string message) : base(message) {
			this.code = code;
		}

		public hU(string code, string message, Exception cause) : base(message, cause) {
			this.code = code;
		}

		/// <summary>The message is format filled with args.</summary>
		public hU(string code, string format, params object[] args) : base(string.Format(format, args)) {
			this.code = code;
		}

		/// <summary>The error code given when the exception was made.</summary>
		public string j() {
			return code;
		}

		/// <summary>The message given when the exception was made.</summary>
		public string L() {
			return base.Message;
		}
	}
}
