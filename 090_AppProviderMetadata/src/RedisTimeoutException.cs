/*
 * Exception whose category string is always "Timeout", carrying the caller's message.
 */
namespace App.ProviderMetadata
{
	internal sealed class RedisTimeoutException : RedisCommandException
	{
		public RedisTimeoutException(string message)
			: base("Timeout", message)
		{
		}
	}
}
