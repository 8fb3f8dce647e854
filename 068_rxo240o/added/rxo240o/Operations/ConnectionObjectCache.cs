using System;
using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// A connection's cache of objects kept between operations (DataConnectionBase.Jd()): hQ(key) reads an entry (null when absent),
	/// iZ(key, entry) stores one, releasing the entry it replaces; w() releases and drops them all.
	/// </summary>
	internal class ConnectionObjectCache {
		private readonly Dictionary<string, ICacheEntry> entries = new Dictionary<string, ICacheEntry>(StringComparer.OrdinalIgnoreCase);

		public ICacheEntry hQ(string key) {
			lock(entries) {
				ICacheEntry entry;
				return entries.TryGetValue(key, out entry) ? entry : null;
			}
		}

		public void iZ(string key, ICacheEntry entry) {
			ICacheEntry old;
			lock(entries) {
				entries.TryGetValue(key, out old);
				entries[key] = entry;
			}
			if(old != null && !ReferenceEquals(old, entry)) {
				old.Nx();
			}
		}

		public void w() {
			List<ICacheEntry> all;
			lock(entries) {
				all = new List<ICacheEntry>(entries.Values);
				entries.Clear();
			}
			foreach(ICacheEntry entry in all) {
				entry.Nx();
			}
		}
	}
}
