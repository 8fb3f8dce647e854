/*
 * Exception that keeps its server error message; ParseRedirection passes it to Bd with a space,
 * needs exactly three parts, passes the third to Bd with a colon, and returns two parts or null.
 */
namespace App.ProviderMetadata
{
	internal sealed class RedirectionException : RedisCommandException
	{
		protected internal string errorMessage;

		public RedirectionException(string message)
			: base("CoreException", message)
		{
			errorMessage = message;
		}

		public string[] ParseRedirection()
		{
			string[] parts = ConnectionStringParser.Bd(errorMessage, true, " ");
			if (parts.Length == 3)
			{
				string address = parts[2];
				parts = ConnectionStringParser.Bd(address, true, ":");
				if (parts.Length == 2)
				{
					return parts;
				}
			}
			return null;
		}
	}
}
