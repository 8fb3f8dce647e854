using System;
using System.Collections;
using System.Collections.Generic;

namespace ft220W {
	/// <summary>The part's map, on the engine's KeyValueMap: A reads (default when missing), R puts, i removes, y counts, B walks the keys.</summary>
	internal class dQB<K, V> : KeyValueMap<K, V> {
		public dQB() {
		}

		public dQB(IEqualityComparer<K> comparer) : base(comparer) {
		}

		public V A(K key) {
			return Get(key);
		}

		public bool ContainsKey(object key) {
			return key is K && base.ContainsKey((K)key);
		}

		public void R(K key, V value) {
			Put(key, value);
		}

		public void i(K key) {
			Remove(key);
		}

		public int y() {
			return Count;
		}

		public dQw B() {
			return new dQw(new List<K>(Keys));
		}

		/// <summary>A copy of the map as a table (callers hand it to code that reads tables).</summary>
		public static explicit operator Hashtable(dQB<K, V> map) {
			Hashtable rc = new Hashtable();
			foreach (KeyValuePair<K, V> pair in map) {
				rc[pair.Key] = pair.Value;
			}
			return rc;
		}
	}

	/// <summary>The part's list, on the engine's ItemList: bw reads, G sets, cw counts, Q gives an array, t an enumerator, x the items as an array.</summary>
	internal class dQC<T> : ItemList<T> {
		public dQC() {
		}

		public dQC(int capacity) : base(capacity) {
		}

		public T bw(int index) {
			return Get(index);
		}

		public T A(int index) {
			return Get(index);
		}

		/// <summary>Sorts the items by the comparison.</summary>
		public void A(Comparison<T> comparison) {
			List<T> sorted = new List<T>(this);
			sorted.Sort(comparison);
			Clear();
			foreach (T item in sorted) {
				Add(item);
			}
		}

		public void G(int index, T value) {
			Set(index, value);
		}

		public int cw() {
			return Size();
		}

		public T[] Q(Type elementType) {
			return ToArray(elementType);
		}

		public T[] x() {
			T[] rc = new T[Size()];
			CopyTo(rc, 0);
			return rc;
		}

		/// <summary>Adds every item of another list.</summary>
		public void R(IEnumerable<T> items) {
			foreach (T item in items) {
				Add(item);
			}
		}

		public dQl<T> t() {
			return new dQl<T>(this);
		}
	}

	/// <summary>An enumerator over the part's lists, read through Current or get_Current().</summary>
	internal class dQl<T> : rxo240o.JZl<T> {
		public dQl(IEnumerable<T> source) : base(source) {
		}

		public T get_Current() {
			return Current;
		}
	}

	/// <summary>A walk over keys: VI moves to the next one, eZ reads it.</summary>
	internal class dQw {
		private readonly IEnumerator keys;

		public dQw(IEnumerable keys) {
			this.keys = keys.GetEnumerator();
		}

		public bool VI() {
			return keys.MoveNext();
		}

		public object eZ() {
			return keys.Current;
		}
	}

	/// <summary>The part's untyped map (case-insensitive keys): Q reads, i puts, v walks the keys, R counts or copies a table in.</summary>
	internal class dQh : Hashtable {
		public dQh() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public dQh(int capacity) : base(capacity, StringComparer.OrdinalIgnoreCase) {
		}

		public dQh(IDictionary source) : base(source, StringComparer.OrdinalIgnoreCase) {
		}

		public object Q(object key) {
			return this[key];
		}

		public void i(object key, object value) {
			this[key] = value;
		}

		public int R() {
			return Count;
		}

		public void R(Hashtable source) {
			foreach (DictionaryEntry entry in source) {
				this[entry.Key] = entry.Value;
			}
		}

		public dQw v() {
			return new dQw(new ArrayList(Keys));
		}
	}
}

namespace ft220W {
	/// <summary>A plain list: u reads by index, x counts.</summary>
	internal class dQT<T> : List<T> {
		public dQT() {
		}

		public dQT(int capacity) : base(capacity) {
		}

		public T u(int index) {
			return this[index];
		}

		public int x() {
			return Count;
		}
	}
}
