using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The map of part 068 (named by EvdeFen.Sql.DbOptionBuilder): y(key) reads a value (default when absent),
	/// y(key, value) stores one.
	/// </summary>
	public class Jfg<TKey, TValue> : Dictionary<TKey, TValue> {
		public TValue y(TKey key) {
			TValue value;
			return TryGetValue(key, out value) ? value : default(TValue);
		}

		public void y(TKey key, TValue value) {
			this[key] = value;
		}
	}
}
