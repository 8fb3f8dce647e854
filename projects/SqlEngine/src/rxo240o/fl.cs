using System;

namespace rxo240o {
	/// <summary>
	/// The error PY.LM throws when a value can't be encoded.
	/// </summary>
	public class fl : Exception {
		public fl(string message, Exception cause) : base(message, cause) { }

		public fl(string message) : base(message) { }

		public fl(Exception cause) : base(cause.Message, cause) { }
	}
}
