/*
 * Holds a scope, key and value set once by the constructor; the private setters allow no change
 * from outside the class.
 */
namespace Syrilix.Common
{
    public class ScopedKeyValuePair
    {
        public ScopedKeyValuePair(string scope, string key, string value)
        {
            Scope = scope;
            Key = key;
            Value = value;
        }

        public string Scope { get; private set; }

        public string Key { get; private set; }

        public string Value { get; private set; }
    }
}
