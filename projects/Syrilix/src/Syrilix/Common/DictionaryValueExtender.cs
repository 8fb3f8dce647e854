using System;
using System.Collections.Generic;
using System.Globalization;

namespace Syrilix.Common
{
    /// <summary>
    /// Reading and changing values of setting dictionaries.
    /// </summary>
    public static class DictionaryValueExtender
    {
        /// <summary>
        /// Throws when the key is missing.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            if (!dictionary.TryGetValue(key, out var value))
            {
                throw ErrorHandling.CreateException("The value '{0}' is missing.", key);
            }

            return value;
        }

        /// <summary>
        /// Returns the default value when the key is missing.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            return dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Converts the text of the value to T (invariant culture); throws when the key is missing.
        /// </summary>
        public static T GetValue<T>(this IDictionary<string, string> dictionary, string key)
        {
            var value = dictionary.GetValue<string, string>(key);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a copy (same key comparer) in which the key holds the given value; the
        /// dictionary itself stays unchanged.
        /// </summary>
        public static IDictionary<TKey, TValue> ChangeValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            var comparer = (dictionary as Dictionary<TKey, TValue>)?.Comparer ?? EqualityComparer<TKey>.Default;
            var copy = new Dictionary<TKey, TValue>(dictionary, comparer);
            copy[key] = value;
            return copy;
        }
    }
}
