using System;

namespace ehp220I
{
	/// <summary>The provider's error: a code (L) and a message (N).</summary>
	internal class Nc : Exception
	{
		private readonly string code;

		public Nc(string code, string message) : base(message) {
			this.code = code;
		}

		public Nc(string code, string message, Exception cause) : base(message, cause) {
			this.code = code;
		}

		public string L() {
			return code;
		}

		public string N() {
			return Message;
		}
	}

	/// <summary>An error that another error caused (a metadata or statement failure), with the cause's message.</summary>
	internal class Fl : Nc
	{
		public Fl(Exception cause) : base("500", FS.rP(cause), cause) {
		}

		public Fl(string message) : base("500", message) {
		}
	}

	/// <summary>An error raised while a request runner (ConnectionRequestRunner) ran its requests.</summary>
	internal sealed class FN : Nc
	{
		public FN(Exception cause) : base(cause is Nc ? ((Nc)cause).L() : "500", FS.rP(cause), cause) {
		}
	}

	/// <summary>A catalogue of messages: O gives the text to show for a message of a kind.</summary>
	internal interface yQ
	{
		string O(string kind, string text);
	}

	/// <summary>Makes the provider's errors from a message catalogue.</summary>
	internal static class ErrorFactory
	{
		/// <summary>The kind of a message that the catalogue may put in other words.</summary>
		public static readonly string art = "message";

		public static Nc E(yQ catalogue, string code, string message, object[] args) {
			string text = catalogue.O(art, message);
			return new Nc(code, args == null || args.Length == 0 ? text : string.Format(text, args));
		}
	}

	/// <summary>An exception's message.</summary>
	internal static class AGO
	{
		public static string V(Exception exception) {
			return FS.rP(exception);
		}
	}
}
