using System;

namespace bz220n
{
	/// <summary>The provider's error (the engine's hU): a code beside the message.</summary>
	internal class mo : rxo240o.hU
	{
		public mo(string code, string message) : base(code, message) {
		}

		public mo(string code, string message, Exception cause) : base(code, message, cause) {
		}
	}

	/// <summary>The service found no such record: its message.</summary>
	internal class ZG : mo
	{
		public ZG(string message) : base("404", message) {
		}
	}

	/// <summary>Gives a message of a kind its text in the provider's language.</summary>
	internal interface IMessageTranslator
	{
		string y(string kind, string message);
	}

	/// <summary>Makes the provider's errors: the message through the translator, then filled with the arguments.</summary>
	internal static class ErrorFactory
	{
		/// <summary>The kind of a message the provider gives a user.</summary>
		public const string U = "message";

		public static mo L(IMessageTranslator translator, string code, string message, params object[] args) {
			return new mo(code, Format(translator.y(U, message), args));
		}

		/// <summary>The message filled with the arguments (as it is when it takes none).</summary>
		internal static string Format(string message, object[] args) {
			return args == null || args.Length == 0 ? message : string.Format(message, args);
		}
	}

	/// <summary>Makes the errors of the sign-in code: the kind (as the code) and the message filled with the arguments.</summary>
	internal static class SignInErrors
	{
		public static mo c(string kind, string message, params object[] args) {
			return new mo(kind, ErrorFactory.Format(message, args));
		}
	}
}
