/*
 * Caches one custom TimeZoneInfo per offset. A lock-free lookup comes first, then a second lookup
 * under the lock, so concurrent callers create only one zone per key.
 */
namespace ft220W
{
    using System;

    /// <summary>
    /// Internal implementation.
    /// </summary>
    internal sealed class TimeZoneCache
    {
        private dQB<int, TimeZoneInfo> cache;
		public TimeZoneCache()
		{
			cache = new dQB<int, TimeZoneInfo>();
		}

        public TimeZoneInfo GetTimeZone(int offset)
        {
            TimeZoneInfo zone = cache.A(offset);
            if (zone != null)
            {
                return zone;
            }
			lock (cache)
			{
				zone = cache.A(offset);
				if (zone != null)
				{
					return zone;
				}
				int hoursMinutes = offset;
				// The offset is read as hhmm: 530 gives 5 * 3600 + 30 * 60 = 19800 s, and -130
				// gives -5400, since division truncates toward zero.
				int seconds = hoursMinutes / 100 * 3600 + hoursMinutes % 100 * 60;
				string name = "UTC " + hoursMinutes;
				zone = TimeZoneInfo.CreateCustomTimeZone(name, TimeSpan.FromSeconds(seconds), name, name);
				cache.R(offset, zone);
			}
			return zone;
        }
    }
}
