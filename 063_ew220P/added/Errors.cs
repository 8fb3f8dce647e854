using rxo240o;

namespace ew220P
{
	/// <summary>The provider's error (the engine's coded exception, hU): a code and a message.</summary>
	internal class ProviderError : hU
	{
		public ProviderError(string code, string message) : base(code, message) {
		}
	}

	/// <summary>A catalogue of messages: m gives the text to show for a message of a type.</summary>
	internal interface IMessageTextCatalog
	{
		string m(string type, string message);
	}

	/// <summary>Makes the provider's errors from a message catalogue.</summary>
	internal static class ErrorFactory
	{
		/// <summary>The type of a message that the catalogue may put in other words.</summary>
		public static readonly string anv = "message";

		public static ProviderError X(IMessageTextCatalog catalogue, string code, string message, object[] args) {
			string text = catalogue.m(anv, message);
			return new ProviderError(code, args == null || args.Length == 0 ? text : string.Format(text, args));
		}
	}
}
