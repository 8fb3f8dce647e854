/*
 * Declares a static map of named string-to-string tables, plus one such table per instance.
 */
namespace ShopifyConnector
{
	internal partial class CacheRegistry
	{
		private static Dictionary2<string, Dictionary2<string, string>> registries;

		private Dictionary2<string, string> entries = new Dictionary2<string, string>();

		/// <summary>
		/// Being private, the constructor allows instances to be created only by code inside this
		/// class.
		/// </summary>
		private CacheRegistry()
		{
		}
	}
}
