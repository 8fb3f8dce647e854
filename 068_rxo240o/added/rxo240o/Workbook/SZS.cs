using System;

namespace rxo240o {
	/// <summary>
	/// The error of the workbook engines (InMemoryWorkbook, ForwardOnlyWorkbookReader) and the network classes, with its code: t() the message, q() the
	/// code (-1 when none is given); F(error) gives an error's message for another error's text.
	/// </summary>
	internal partial class SZS : Exception {
		private readonly int code;

		public SZS(string message) : this(-1, message) {
		}

		public SZS(Exception cause) : base(F(cause), cause) {
			code = cause is SZS ? ((SZS)cause).code : -1;
		}

		public static string F(Exception error) {
			return error == null ? "" : error.Message;
		}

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
