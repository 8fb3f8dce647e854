using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Syrilix.Diagnostics;

namespace Syrilix.Common
{
    /// <summary>
    /// Keyed cache whose entries are created lazily through a retrieval callback, with a shared
    /// expiry and an optional item limit. Lookups, inserts and evictions of the map take a lock
    /// on this instance.
    /// </summary>
    public class Cache<TKey, TValue>
    {
        /// <summary>
        /// Share of the entries, by count, kept when the item limit is reached; the rest, least
        /// recently accessed, are dropped.
        /// </summary>
        private const double REMOVEMENT_RATIO = 0.3;
        private readonly IDictionary<TKey, SingleItemCache<TValue>> _cachedItems = new Dictionary<TKey, SingleItemCache<TValue>>();
        private readonly Func<TKey, TValue> _retrieval;
        private readonly int _maxItems;
        private readonly TimeSpan _expiration;
        private readonly Stopwatch _cleanupTimer = Stopwatch.StartNew();

        /// <summary>Creates a cache which automatically retrieves its value using the associated <paramref name="retrieval"/> callback.</summary>
        public Cache(Func<TKey, TValue> retrieval, int expiration = int.MaxValue)
        {
            // The int is read as seconds. The default int.MaxValue gives about 68 years, not
            // TimeSpan.MaxValue, so the cleanup in RemoveExpiredItems stays enabled.
            _expiration = new TimeSpan(0, 0, expiration);
            _retrieval = retrieval;
        }

        /// <summary>Creates a cache which automatically retrieves its value using the associated <paramref name="retrieval"/> callback.</summary>
        public Cache(Func<TKey, TValue> retrieval, TimeSpan expiration, int maxSize = 0)
        {
            _expiration = expiration;
            _retrieval = retrieval;
            // Zero means no limit on the number of items.
            _maxItems = maxSize;
        }

        /// <summary>Creates a cache which does not support automatic retrievals. Values must always be specified using <see cref="Set(TKey,TValue)"/>; otherwise an exception will be thrown.</summary>
        public Cache(TimeSpan expiration) : this(x => throw ErrorHandling.CreateException<NoAutomaticCacheRetrievalException>("This cache is not configured to support retrievals."), expiration, 0)
        {
        }

        /// <summary>Creates a cache which does not support automatic retrievals and does not expire its items. Values must always be specified using <see cref="Set(TKey,TValue)"/>; otherwise an exception will be thrown.</summary>
        public Cache() : this(TimeSpan.MaxValue)
        {
        }

        /// <summary>Creates a cache which does not support automatic retrievals. Values must always be specified using <see cref="Set(TKey,TValue)"/>; otherwise an exception will be thrown.</summary>
        public Cache(TimeSpan expiration, int maxItems = 0) : this(x => throw ErrorHandling.CreateException<NoAutomaticCacheRetrievalException>("This cache is not configured to support retrievals."), expiration, maxItems)
        {
        }

        public int CurrentSize => _cachedItems.Count;

        /// <summary>
        /// Forcibly expires all <em>currently cached values</em> (not: all upcoming values), so that all items are automatically re-retrieved (if supported) on next use.
        /// </summary>
        public void Reset()
        {
            // Only marks the existing entries as expired; none of them are removed from the map.
            _cachedItems.Values.ForAll(x => x.Reset());
        }

        public TValue Get(TKey key)
        {
            SingleItemCache<TValue> item;
            lock (this)
            {
                EnsureItem(key);
                // EnsureItem guarantees the key exists here, so the indexer does not throw; a missing
                // value is fetched by the entry's retrieval.
                item = _cachedItems[key];
            }
            return item.Get();
        }

        public TValue Get(TKey key, TValue defaultValue)
        {
            // An absent or expired key returns the default without calling retrieval, so this
            // overload never re-fetches.
            if (Contains(key) == false)
            {
                return defaultValue;
            }

            try
            {
                return Get(key);
            }
            catch (NoAutomaticCacheRetrievalException)
            {
                return defaultValue;
            }
        }

        public bool Contains(TKey key)
        {
            // A key that is present but expired counts as not contained.
            lock (this)
            {
                return _cachedItems.ContainsKey(key) && !_cachedItems[key].IsExpired;
            }
        }

        public bool IsExpired(TKey key)
        {
            lock (this)
            {
                return _cachedItems.ContainsKey(key) && _cachedItems[key].IsExpired;
            }
        }

        public void Set(TKey key, TValue value)
        {
            SingleItemCache<TValue> item;
            lock (this)
            {
                EnsureItem(key);
                item = _cachedItems[key];
            }
            item.Set(value);
        }

        public void Set(TKey key, TValue value, TimeSpan expiration)
        {
            SingleItemCache<TValue> item;
            lock (this)
            {
                EnsureItem(key);
                item = _cachedItems[key];
            }
            item.Set(value, expiration);
        }

        private void RemoveExpiredItems()
        {
            // A cache that never expires has no sweep at all.
            if (_expiration == TimeSpan.MaxValue)
            {
                return;
            }

            // The sweep runs at most once per expiration interval, so the cost of the scan is
            // spread over many lookups.
            if (_cleanupTimer.ElapsedMilliseconds < _expiration.TotalMilliseconds)
            {
                return;
            }

            // The list is materialized so that entries can be removed while iterating.
            foreach (var item in _cachedItems.Where(x => x.Value.IsExpired).ToList())
            {
                _cachedItems.Remove(item.Key);
            }
            _cleanupTimer.Reset();
            _cleanupTimer.Start();
        }

        private void RemoveExcessItems()
        {
            if (_maxItems == 0)
            {
                return;
            }

            if (_cachedItems.Count < _maxItems)
            {
                return;
            }

            // Number of entries to skip, i.e. keep. With 10 items this is 10 - ceil(3) = 7, so the
            // 3 oldest are removed.
            var amountToRemove = _cachedItems.Count - (int) Math.Ceiling((_cachedItems.Count*REMOVEMENT_RATIO));

            // Ordered newest first; everything after the first amountToRemove entries is removed.
            foreach (var item in _cachedItems.OrderByDescending(x => x.Value.LastAccess).Skip(amountToRemove).ToList())
            {
                _cachedItems.Remove(item);
            }
        }

        private void EnsureItem(TKey key)
        {
            lock (this)
            {
                // Expired entries are purged before the limit is checked, so they free space
                // first.
                RemoveExpiredItems();

                if (_cachedItems.ContainsKey(key))
                {
                    return;
                }

                // Trimming runs only when a new key is added, never on a hit.
                RemoveExcessItems();

                // The retrieval captures this key; invoking it is deferred until the value is
                // read.
                var itemCache = new SingleItemCache<TValue>(() => _retrieval.Invoke(key), _expiration);
                _cachedItems.Add(key, itemCache);
            }
        }
    }
}
