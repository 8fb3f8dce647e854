using System;

namespace rxo240o {
	/// <summary>
	/// The error for a key that is not found (ErrorBehavior.KeyNotFound; ErrorBehaviorHelper.GetKeyNotFound makes it
	/// from another exception through PY.GZ).
	/// </summary>
	internal class KeyNotFoundError : hU {
		public KeyNotFoundError(string code, string message, Exception cause) : base(code, message, cause) { }
	}
}
