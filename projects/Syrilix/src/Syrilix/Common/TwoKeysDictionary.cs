/*
 * Stores values under a pair of keys by folding both into one KeyValuePair key of an inner
 * Dictionary, so lookups compare both keys.
 */
using System.Collections.Generic;

namespace Syrilix.Common
{
    /// <summary>
    /// A dictionary whose entries are found by a pair of keys.
    /// </summary>
    internal class TwoKeysDictionary<TKey1, TKey2, TValue>
    {
        private readonly Dictionary<KeyValuePair<TKey1, TKey2>, TValue> _items = new Dictionary<KeyValuePair<TKey1, TKey2>, TValue>();

        /// <summary>
        /// A missing pair throws, as the Dictionary indexer does, and Add throws on a duplicate
        /// pair.
        /// </summary>
        public TValue this[TKey1 key1, TKey2 key2] => _items[new KeyValuePair<TKey1, TKey2>(key1, key2)];

        public void Add(TKey1 key1, TKey2 key2, TValue value)
        {
            _items.Add(new KeyValuePair<TKey1, TKey2>(key1, key2), value);
        }

        public bool Contains(TKey1 key1, TKey2 key2)
        {
            return _items.ContainsKey(new KeyValuePair<TKey1, TKey2>(key1, key2));
        }
    }
}
