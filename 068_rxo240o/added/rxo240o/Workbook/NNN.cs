using System;

namespace rxo240o {
	/// <summary>
	/// The error of the XML tokenizer NNY, with its error code.
	/// </summary>
	internal class NNN : Exception {
		public readonly int Code;

		public NNN(int code, string message) : base(message) {
			Code = code;
		}
	}
}
