using System;
using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// A connection's cache of objects kept between operations (RA.Jd()): hQ(key) reads an entry (null when absent),
	/// iZ(key, entry) stores one, releasing the entry it replaces; w() releases and drops them all.
	/// </summary>
	internal class ZN {
		private readonly Dictionary<string, Ah> entries = new Dictionary<string, Ah>(StringComparer.OrdinalIgnoreCase);

		public Ah hQ(string key) {
			lock(entries) {
				Ah entry;
				return entries.TryGetValue(key, out entry) ? entry : null;
			}
		}

		public void iZ(string key, Ah entry) {
			Ah old;
			lock(entries) {
				entries.TryGetValue(key, out old);
				entries[key] = entry;
			}
			if(old != null && !ReferenceEquals(old, entry)) {
				old.Nx();
			}
		}

		public void w() {
			List<Ah> all;
			lock(entries) {
				all = new List<Ah>(entries.Values);
				entries.Clear();
			}
			foreach(Ah entry in all) {
				entry.Nx();
			}
		}
	}
}
