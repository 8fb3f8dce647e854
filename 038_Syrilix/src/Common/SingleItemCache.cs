/*
 * Holds one value with an expiration time. Get reloads the value through the retrieval function
 * once it has expired and records LastAccess. Set stores a value and restarts the clock, and Reset
 * marks the value as expired.
 */
using System;

namespace Syrilix.Common
{
	internal class SingleItemCache<T>
	{
		private readonly Func<T> _retrieval;

		private TimeSpan _expiration;

		private T _cachedValue;

		private DateTime _timestamp = DateTime.MinValue;

		public DateTime LastAccess { get; private set; }

		public SingleItemCache(Func<T> retrieval, int expiration = int.MaxValue)
		{
			// The int overload counts seconds; the default of int.MaxValue seconds is about 68
			// years.
			_expiration = new TimeSpan(0, 0, expiration);
			_retrieval = retrieval;
		}

		public SingleItemCache(Func<T> retrieval, TimeSpan expiration)
		{
			_expiration = expiration;
			_retrieval = retrieval;
		}

		public SingleItemCache(TimeSpan expiration)
		{
			_expiration = expiration;
			// Without a retrieval function, calling Get while the value is expired throws an
			// InvalidOperationException, so callers must check IsExpired or call Set first.
			_retrieval = () => throw ErrorHandling.CreateException("Automatic cache-retrievals are not configured! Make sure to check for IsExpired before calling Get.");
		}

		public void Reset()
		{
			_timestamp = DateTime.MinValue;
		}

		public T Get()
		{
			if (IsExpired)
			{
				_cachedValue = _retrieval();
				_timestamp = DateTime.Now;
			}
			LastAccess = DateTime.Now;
			return _cachedValue;
		}

		public void Set(T value)
		{
			_cachedValue = value;
			_timestamp = DateTime.Now;
		}

		public bool IsExpired
		{
			get
			{
				// Expired when more time has passed than the expiration, or when nothing is stored
				// yet. The MinValue check matters for TimeSpan.MaxValue, because no elapsed time
				// can exceed it. With 10 seconds, a value set at t is still valid at t+10s and
				// expired at t+11s.
				if (!(DateTime.Now - _timestamp > _expiration))
				{
					return _timestamp == DateTime.MinValue;
				}
				return true;
			}
		}

		public void Set(T value, TimeSpan expiration)
		{
			// The new expiration also applies to every later IsExpired check.
			_expiration = expiration;
			Set(value);
		}
	}
}
