/*
 * Memoizes a three-argument retrieval by packing the second and third keys into a KeyValuePair and
 * storing results in the two-key cache, keyed on the first key and that pair.
 */
using System.Collections.Generic;

namespace Syrilix.Common
{
    public class Cache<TKey1, TKey2, TKey3, TValue>
    {
        private readonly Cache<TKey1, KeyValuePair<TKey2, TKey3>, TValue> _cache;

        public Cache(System.Func<TKey1, TKey2, TKey3, TValue> retrieval)
        {
            _cache = new Cache<TKey1, KeyValuePair<TKey2, TKey3>, TValue>((key1, keyValuePair) => retrieval(key1, keyValuePair.Key, keyValuePair.Value));
        }

        public TValue Get(TKey1 key1, TKey2 key2, TKey3 key3)
        {
            return _cache.Get(key1, new KeyValuePair<TKey2, TKey3>(key2, key3));
        }
    }
}
