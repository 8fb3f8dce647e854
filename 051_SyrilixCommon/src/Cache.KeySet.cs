/*
 * Tracks a set of keys with expiry by storing each one in a keyed Cache with the placeholder value
 * true, so only a key's presence and age matter.
 */
using System;

namespace Syrilix.Common
{
    public class Cache<T>
    {
        private readonly Cache<T, bool> _cache;

        public Cache()
        {
            // There is no retrieval callback and no expiry, so keys only appear through Set.
            _cache = new Cache<T, bool>();
        }

        public Cache(TimeSpan expiration)
        {
            _cache = new Cache<T, bool>(expiration);
        }

        public Cache(TimeSpan expiration, int maxItems)
        {
            _cache = new Cache<T, bool>(expiration, maxItems);
        }

        public bool Contains(T key)
        {
            return _cache.Contains(key);
        }

        public bool IsExpired(T key)
        {
            return _cache.IsExpired(key);
        }

        public void Set(T key)
        {
            _cache.Set(key, true);
        }
    }
}
