/*
 * Caches values per pair of keys by wrapping the pair in a KeyValuePair and passing every call to
 * the single-key Cache, so expiry, size limit and retrieval behave as they do there.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Common
{
    public class Cache<TKey1, TKey2, TValue>
    {
        private readonly Cache<KeyValuePair<TKey1, TKey2>, TValue> _cache;

        public Cache(Func<TKey1, TKey2, TValue> retrieval)
        {
            // The int argument selects the overload that takes the expiration in seconds, so
            // results stay cached for int.MaxValue seconds with no item limit.
            _cache = new Cache<KeyValuePair<TKey1, TKey2>, TValue>(key => retrieval(key.Key, key.Value), int.MaxValue);
        }

        public Cache(TimeSpan expiration, int maxItems)
        {
            _cache = new Cache<KeyValuePair<TKey1, TKey2>, TValue>(expiration, maxItems);
        }

        public TValue Get(TKey1 key1, TKey2 key2)
        {
            return _cache.Get(new KeyValuePair<TKey1, TKey2>(key1, key2));
        }

        /// <summary>
        /// Yields defaultValue when the pair is absent or expired, even if a retrieval callback
        /// exists.
        /// </summary>
        public TValue Get(TKey1 key1, TKey2 key2, TValue defaultValue)
        {
            return _cache.Get(new KeyValuePair<TKey1, TKey2>(key1, key2), defaultValue);
        }

        public bool Contains(TKey1 key1, TKey2 key2)
        {
            return _cache.Contains(new KeyValuePair<TKey1, TKey2>(key1, key2));
        }

        public bool IsExpired(TKey1 key1, TKey2 key2)
        {
            return _cache.IsExpired(new KeyValuePair<TKey1, TKey2>(key1, key2));
        }

        public void Set(TKey1 key1, TKey2 key2, TValue value)
        {
            _cache.Set(new KeyValuePair<TKey1, TKey2>(key1, key2), value);
        }
    }
}
