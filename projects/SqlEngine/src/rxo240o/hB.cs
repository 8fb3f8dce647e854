using System;

namespace rxo240o {
	/// <summary>
	/// An error after which the credentials are to be asked for again (ErrorBehavior.RefreshCredential).
	/// </summary>
	public class hB : hU {
		public hB(string code, string message) : base(code, message) { }

		public hB(string code, string message, Exception cause) : base(code, message, cause) { }
	}
}
