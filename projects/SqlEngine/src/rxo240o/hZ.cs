using System;

namespace rxo240o {
	/// <summary>
	/// An error after which the credential file is to be read again (ErrorBehavior.RefreshCredentialFile).
	/// </summary>
	public class hZ : hU {
		public hZ(string code, string message) : base(code, message) { }

		public hZ(string code, string message, Exception cause) : base(code, message, cause) { }
	}
}
