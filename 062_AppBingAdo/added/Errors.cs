namespace App.BingAdo {
	using System;
	using System.Data.Common;

	/// <summary>An error of the part's operations and scripts: a code (or the name of the script element) and a message; M gives the message.</summary>
	internal class MirorelException : Exception {
		private readonly string code;

		public MirorelException(string code, string message) : base(message) {
			this.code = code;
		}

		public MirorelException(string code, string message, Exception inner) : base(message, inner) {
			this.code = code;
		}

		public string GetCode() {
			return code;
		}

		public string M() {
			return Message;
		}
	}

	/// <summary>An error in a script's cache element: the element's name, the message and the element's node.</summary>
	internal sealed class CacheException : MirorelException {
		public readonly TreeNode Node;

		public CacheException(string name, string message, TreeNode node) : base(name, message) {
			Node = node;
		}
	}

	/// <summary>The base of a provider's message tables (BingErrorMessages), which ErrorCatalog reads.</summary>
	internal abstract class ErrorMessagesBase {
	}

	/// <summary>Makes the provider's errors: the message of its table (in the default category), with the arguments filled in.</summary>
	internal static class ErrorCatalog {
		public const string DefaultCategory = "default";

		public static MirorelException CreateError(BingErrorMessages messages, string code, string message, params object[] args) {
			string text = messages.ResolveMessage(DefaultCategory, message);
			return new MirorelException(code, args == null || args.Length == 0 ? text : string.Format(text, args));
		}
	}

	/// <summary>An error of the Bing provider as its ADO.NET callers see it: the part's error, with its code.</summary>
	public sealed class BingException : DbException {
		private readonly string code;

		internal BingException(string message, string code, Exception inner) : base(message, inner) {
			this.code = code;
		}

		public string Code {
			get { return code; }
		}

		/// <summary>An error from the data-access chain as the provider's exception (one already is stays as it is).</summary>
		internal static BingException From(Exception error) {
			if (error is BingException) {
				return (BingException)error;
			}
			MirorelException part = error as MirorelException;
			return new BingException(error.Message, part == null ? null : part.GetCode(), error);
		}
	}
}
