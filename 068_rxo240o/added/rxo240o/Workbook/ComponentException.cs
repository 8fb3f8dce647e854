using System;

namespace rxo240o {
	/// <summary>
	/// The error of the workbook engines (InMemoryWorkbook, ForwardOnlyWorkbookReader) and the network classes, with its code: t() the message, q() the
	/// code (-1 when none is given); F(error) gives an error's message for another error's text.
	/// </summary>
	internal partial class ComponentException : Exception {
		private readonly int code;

		public ComponentException(string message) : this(-1, message) {
		}

		public ComponentException(Exception cause) : base(F(cause), cause) {
			code = cause is ComponentException ? ((ComponentException)cause).code : -1;
		}

		public static string F(Exception error) {
			return error == null ? "" : error.Message;
		}

		public ComponentException(int code, string message) : base(message) {
			this.code = code;
		}

		public ComponentException(int code, string message, Exception inner) : base(message, inner) {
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
