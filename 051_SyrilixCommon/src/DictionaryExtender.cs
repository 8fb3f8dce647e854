/*
 * Moves a dictionary value from one key to another. A missing old key leaves the dictionary
 * untouched.
 */
namespace Syrilix.Common
{
    using System.Collections.Generic;

    public static class DictionaryExtender
    {
        public static void RenameKey<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey oldKey, TKey newKey)
        {
            if (!dictionary.ContainsKey(oldKey))
            {
                return;
            }

            var value = dictionary[oldKey];
            dictionary.Remove(oldKey);
            // Add throws when newKey is already present. By that point oldKey has already been
            // removed.
            dictionary.Add(newKey, value);
        }
    }
}
