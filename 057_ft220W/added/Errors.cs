using System;

namespace ft220W {
	/// <summary>
	/// An error of a script or an operation: its code (u), its message (F) and what follows the message, such as where
	/// in a script it arose (B).
	/// </summary>
	internal class ENT : Exception {
		private readonly string code;
		private readonly string text;
		private readonly string details;

		protected ENT() {
		}

		public ENT(string code, string message) : this(code, message, (string)null) {
		}

		public ENT(string code, string message, string details) : base(message + details) {
			this.code = code;
			text = message;
			this.details = details;
		}

		public ENT(string code, string message, Exception inner) : base(message, inner) {
			this.code = code;
			text = message;
		}

		public string u() {
			return code;
		}

		public string F() {
			return text;
		}

		public string B() {
			return details;
		}
	}
}

namespace ft220W {
	/// <summary>Texts with their values put in ({0}, {1}, ...): the values are one object or an array of them.</summary>
	internal static class oNa {
		public static string A(string format, object[] values) {
			return values == null || values.Length == 0 ? format : string.Format(format, values);
		}

		public static string A(string format, int first, string second) {
			return string.Format(format, first, second);
		}

		/// <summary>The values of a call: an array as it is, a single value as an array of one.</summary>
		internal static object[] Values(object values) {
			return values as object[] ?? new[] { values };
		}
	}

	/// <summary>The provider's errors with a code: C makes one, R gives the text alone.</summary>
	internal static class oNz {
		public static Exception C(string code, string format, object values) {
			return new ENT(code, oNa.A(format, oNa.Values(values)));
		}

		public static Exception C(string format, object values) {
			return C("", format, values);
		}

		public static string R(string format) {
			return format;
		}

		public static string R(string format, object values) {
			return oNa.A(format, oNa.Values(values));
		}
	}

	/// <summary>The script engine's errors with a code.</summary>
	internal static class ScriptErrors {
		public static Exception E(string code, string message, object[] values) {
			return new ENT(code, oNa.A(message, values));
		}
	}
}

namespace ft220W {
	/// <summary>
	/// The language of the messages: E sets the connection's language; ddk is the language whose texts the message
	/// tables (ProviderMessages, ErrorFactory) hold (none yet: their texts are "TBD"), so m and k give a message as its caller wrote it.
	/// </summary>
	internal partial class oCT {
		public static readonly string ddk = null;
		private static string language = "en";

		public static void E(string name) {
			language = name;
		}

		/// <summary>A provider message: the table's text in the language when it has one, its values filled in.</summary>
		public static string m(ProviderMessages messages, string key, object[] args) {
			return oNa.A(messages.N(language, key), args);
		}

		/// <summary>An error of a script or an operation with its code.</summary>
		public static ENT k(ErrorFactory messages, string code, string message, object[] args) {
			return new ENT(code, oNa.A(messages.N(language, message), args));
		}
	}
}

namespace ft220W {
	/// <summary>An error of the service that the user can act on (a wrong ID), with its message.</summary>
	internal partial class ToR : Exception {
		public ToR(string message) : base(message) {
		}
	}
}
