/*
 * Scope, key and value strings set once by the constructor; none of them is validated, so any of
 * them may be null.
 */
namespace Syrilix.Common
{
	internal class ScopedKeyValuePair
	{
		public string Scope { get; private set; }

		public string Key { get; private set; }

		public string Value { get; private set; }

		public ScopedKeyValuePair(string scope, string key, string value)
		{
			Scope = scope;
			Key = key;
			Value = value;
		}
	}
}
