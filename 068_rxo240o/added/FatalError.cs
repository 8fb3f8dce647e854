using System;

namespace rxo240o {
	/// <summary>
	/// The error made for a failure after which the provider can't go on (ErrorBehaviorHelper.CreateFatal).
	/// </summary>
	internal class FatalError : hU {
		public FatalError(string code, string message, Exception cause) : base(code, message, cause) { }
	}
}
