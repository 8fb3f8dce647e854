using System;

namespace rxo240o {
	/// <summary>
	/// The error PY.LM throws when a value can't be encoded.
	/// </summary>
	public class fl : Exception {
		public fl(string message, Exception cause) : base(message, cause) { }
	}
}
