using System;
using System.Linq.Expressions;

namespace Syrilix.Common
{
    /// <summary>
    /// Serves as a single-item-cache that caches a value and ensures that it is always returned while
    /// it is considered valid and is replaced by a value from the source when the cache has timed out.
    /// </summary>
    public class SingleItemCache<T>
    {
        /// <summary>
        /// Caches one value from the retrieval function for a set time; not thread-safe, as
        /// concurrent Get calls can each call retrieval.
        /// </summary>
        private readonly Func<T> _retrieval;
        private TimeSpan _expiration;
        private T _cachedValue;
        /// <summary>
        /// MinValue marks the cache as empty, so the first Get always calls retrieval.
        /// </summary>
        private DateTime _timestamp = DateTime.MinValue;

        /// <summary>
        /// The expiration is given in whole seconds; the default int.MaxValue means about 68 years,
        /// in practice never.
        /// </summary>
        public SingleItemCache(Func<T> retrieval, int expiration = int.MaxValue)
        {
            // Sets the cache timeout (in seconds).
            _expiration = new TimeSpan(0, 0, expiration);
            _retrieval = retrieval;
        }

        /// <summary>
        /// Set when Get is called, whether or not the value came from the cache; Set does not
        /// change it.
        /// </summary>
        public DateTime LastAccess { get; private set; }

        public SingleItemCache(Func<T> retrieval, TimeSpan expiration)
        {
            // Sets the cache timeout.
            _expiration = expiration;
            _retrieval = retrieval;
        }

        /// <summary>
        /// Resets cache and gets fresh value when the value is accessed the next time.
        /// </summary>
        public void Reset()
        {
            // Only the timestamp is cleared; the old value stays until the next Get replaces it.
            _timestamp = DateTime.MinValue;
        }

        /// <summary>
        /// Gets the cached value.
        /// This method returns the cached value when the item is not expired. If the item has
        /// expired, it is obtained from the retrieval function.
        /// </summary>
        /// <returns>Cached value</returns>
        public T Get()
        {
            // if the item is not cached or expired, get it from the source
            if (IsExpired)
            {
                _cachedValue = _retrieval();
                // Timestamps use local time, so a clock change can expire the value early or keep
                // it longer.
                _timestamp = DateTime.Now;
            }

            LastAccess = DateTime.Now;
            return _cachedValue;
        }

        /// <summary>
        /// Sets a new value to the cache item and updates the timestamp.
        /// </summary>
        /// <param name="value">New value.</param>
        public void Set(T value)
        {
            _cachedValue = value;
            _timestamp = DateTime.Now;
        }

        /// <summary>
        /// Checks whether the item is expired.
        /// </summary>
        /// <returns><see langword="true" /> if it is expired, <see langword="false" /> otherwise.</returns>
        public bool IsExpired
        {
            // Expires once the age exceeds the expiration, or when nothing is cached yet.
            get { return DateTime.Now - _timestamp > _expiration || _timestamp == DateTime.MinValue; }
        }

        /// <summary>
        /// Sets a new value to the cache item and updates the timestamp and expiration.
        /// </summary>
        /// <param name="value">New value.</param> 
        /// <param name="expiration">New expiration time</param>
        public void Set(T value, TimeSpan expiration)
        {
            // The new expiration also applies to every later refresh, not only to this value.
            _expiration = expiration; 
            Set(value);
        }
    }
}
