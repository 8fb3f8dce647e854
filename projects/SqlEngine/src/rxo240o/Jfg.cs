using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The map of part 068 (named by EvdeFen.Sql.DbOptionBuilder): y(key) reads a value (default when absent),
	/// y(key, value) stores one, X() gives the keys, p() an iterator over
	/// them, w() their number.
	/// </summary>
	public class Jfg<TKey, TValue> : Dictionary<TKey, TValue> {
		public TValue y(TKey key) {
			TValue value;
			return TryGetValue(key, out value) ? value : default(TValue);
		}

		public void y(TKey key, TValue value) {
			this[key] = value;
		}

		/// <summary>
		/// The keys of the map.
		/// </summary>
		public ICollection<TKey> X() {
			return Keys;
		}

		/// <summary>
		/// The keys of the map (the same as X()).
		/// </summary>
		public ICollection<TKey> o() {
			return Keys;
		}

		/// <summary>
		/// An iterator over a copy of the keys.
		/// </summary>
		public JZh p() {
			return new JZh(new List<TKey>(Keys));
		}

		/// <summary>
		/// The number of entries.
		/// </summary>
		public int w() {
			return Count;
		}
	}
}
