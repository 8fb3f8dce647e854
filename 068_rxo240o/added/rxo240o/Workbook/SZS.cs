using System;

namespace rxo240o {
	/// <summary>
	/// The error of the workbook engines (NhS, NhC), with its code: t() the message, q() the code.
	/// </summary>
	internal class SZS : Exception {
		private readonly int code;

		public SZS(int code, string message) : base(message) {
			this.code = code;
		}

		public SZS(int code, string message, Exception inner) : base(message, inner) {
			this.code = code;
		}

		public string t() {
			return Message;
		}

		public int q() {
			return code;
		}
	}
}
