/*
 * Holds a key string and a value string, each set once and readonly.
 */
namespace ft220W
{
    /// <summary>
    /// Internal implementation.
    /// </summary>
    internal sealed class StringPair
	{
		public readonly string Key;
		public readonly string Value;
		public StringPair(string key, string value)
		{
			Key = key;
			Value = value;
		}
	}
}
