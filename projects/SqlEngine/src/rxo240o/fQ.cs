using System;

namespace rxo240o {
	/// <summary>
	/// An error after which the OAuth token is to be refreshed (DriverException.Refine gives it ErrorBehavior.RefreshOAuth).
	/// </summary>
	public class fQ : hU {
		public fQ(string code, string message) : base(code, message) { }

		public fQ(string code, string message, Exception cause) : base(code, message, cause) { }
	}
}
