using System;
using System.Data.Common;
using System.Globalization;

namespace fx220L
{
	/// <summary>The provider's error: its code (an HTTP status or the name of the setting at fault) and message.</summary>
	internal class ProviderException : DbException
	{
		internal readonly string Code;

		public ProviderException(string code, string message) : base(message) {
			Code = code;
		}

		public ProviderException(string code, string message, Exception inner) : base(message, inner) {
			Code = code;
		}
	}

	/// <summary>An error of an operation, its message made from a text with {n} slots.</summary>
	internal static class OperationErrors
	{
		public static ProviderException r(string code, string format, object[] args) {
			return new ProviderException(code, string.Format(CultureInfo.InvariantCulture, format, args));
		}
	}

	/// <summary>An error of the sign-in code, its message made from a text with {n} slots.</summary>
	internal static class SignInErrors
	{
		public static ProviderException b(string code, string format, object[] args) {
			return OperationErrors.r(code, format, args);
		}
	}

	/// <summary>An error of a batch's result table.</summary>
	internal sealed class Tq : ProviderException
	{
		public Tq(string message) : base("", message) {
		}
	}

	/// <summary>The message of an error.</summary>
	internal static class pNi
	{
		public static string b(Exception ex) {
			return ex.Message;
		}
	}
}

namespace EvdeFen.Http
{
	/// <summary>A request the service refused for its credentials (401/403 with no other reason): not to be passed over.</summary>
	internal sealed class Zh : fx220L.ProviderException
	{
		public Zh(string code, string message) : base(code, message) {
		}
	}

	/// <summary>A request that got no answer within the Timeout: not to be passed over.</summary>
	internal sealed class bA : fx220L.ProviderException
	{
		public bA(string message) : base("408", message) {
		}
	}
}

namespace EvdeFen.XPath
{
}
