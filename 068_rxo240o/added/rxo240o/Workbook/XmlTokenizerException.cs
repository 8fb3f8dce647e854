using System;

namespace rxo240o {
	/// <summary>
	/// The error of the XML tokenizer XmlTokenizer, with its error code.
	/// </summary>
	internal class XmlTokenizerException : Exception {
		public readonly int Code;

		public XmlTokenizerException(int code, string message) : base(message) {
			Code = code;
		}
	}
}
