/*
 * Holds one static nested KeyIndex shared by all instances, plus per-instance entries.
 */
namespace App.Caching
{
	internal partial class ResourceCache
	{
		/// <summary>
		/// Private, so only this class can create instances.
		/// </summary>
		private ResourceCache()
		{
		}

		private static KeyIndex<string, KeyIndex<string, string>> cache;

		private KeyIndex<string, string> entries = new KeyIndex<string, string>();

	}
}
