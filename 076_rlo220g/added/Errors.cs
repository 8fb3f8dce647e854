using System;

namespace rlo220g {
	/// <summary>The provider's error: a code (k) and its message (H).</summary>
	internal class Tn : Exception {
		private readonly string code;

		public Tn(string code, string message) : base(message) {
			this.code = code;
		}

		public Tn(string code, string message, Exception inner) : base(message, inner) {
			this.code = code;
		}

		public string k() {
			return code;
		}

		public string H() {
			return Message;
		}
	}

	/// <summary>The service's answer that it throttled the request (a code SheetRequestBase.D names: 429).</summary>
	internal class xT : Tn {
		public xT(string code, string message) : base(code, message) {
		}
	}

	/// <summary>A refused sign-in.</summary>
	internal class WO : Tn {
		public WO(string code, string message) : base(code, message) {
		}
	}

	/// <summary>An error raised again as the provider's (its code and message kept).</summary>
	internal class xm : Tn {
		public xm(Exception inner) : base(inner is Tn ? ((Tn)inner).k() : "500", inner.Message, inner) {
		}
	}

	/// <summary>An error of the cipher code, with a number (its HResult).</summary>
	internal class Tjn : Exception {
		public Tjn(int code, string message) : base(message) {
			HResult = code;
		}
	}

	/// <summary>Errors with a message that takes arguments ({0}...); a message given no arguments stays as it is.</summary>
	internal static class ErrorBuilder {
		public static Tn k(string code, string message, params object[] args) {
			return new Tn(code, I(message, args));
		}

		public static string I(string message, params object[] args) {
			return args == null || args.Length == 0 ? message : string.Format(message, args);
		}
	}

	/// <summary>An error about the statement (an unknown column).</summary>
	internal static class StatementErrors {
		public static Tn Y(string code, string message, params object[] args) {
			return ErrorBuilder.k(code, message, args);
		}
	}

	/// <summary>An error about the rows of a statement (a required column missing).</summary>
	internal static class RowErrors {
		public static Tn C(string code, string message, string[] args) {
			return ErrorBuilder.k(code, message, (object[])args);
		}
	}

	/// <summary>An error of an operation, in its category.</summary>
	internal static class OperationErrors {
		public static Tn Y(string category, string message, object[] args) {
			return ErrorBuilder.k(category, message, args);
		}
	}

	/// <summary>The error behind another: k unwraps the wrappers of a call made through reflection or a task.</summary>
	internal static class ErrorUnwrapper {
		public static Exception k(Exception error) {
			while((error is System.Reflection.TargetInvocationException || error is AggregateException) && error.InnerException != null) {
				error = error.InnerException;
			}
			return error;
		}
	}

	/// <summary>Translates a message for a language (MessageTranslator).</summary>
	internal interface IMessageTranslator {
		string Op(string language, string message);
	}
}

namespace EvdeFen.Sql.Platform {
	using rlo220g;

	/// <summary>
	/// Messages in the language of the current culture: C translates and formats a message, W makes an error of it;
	/// atr is the language the part has translations for (Japanese).
	/// </summary>
	internal static class LocalizedMessages {
		public const string atr = "ja";

		public static string C(IMessageTranslator translator, string message, object[] args) {
			string language = global::System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return ErrorBuilder.I(translator.Op(language, message), args);
		}

		public static Tn W(IMessageTranslator translator, string category, string message, object[] args) {
			return new Tn(category, C(translator, message, args));
		}
	}
}
