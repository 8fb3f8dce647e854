using System;
using System.Collections;
using System.Collections.Generic;

namespace App.Cryptography {
	/// <summary>
	/// The engine's list with the short names the part's files call: Fr (count), Mj (item at), Mh (as an array),
	/// n (an enumerator), YY (a copy) and Ys (the items as text).
	/// </summary>
	internal class ItemList<T> : global::ItemList<T> {
		public ItemList() {
		}

		public ItemList(IEnumerable<T> items) : base(items) {
		}

		internal int Fr() {
			return Size();
		}

		internal T Mj(int index) {
			return Get(index);
		}

		internal T[] Mh(Type elementType) {
			return ToArray(elementType);
		}

		internal ItemEnumerator<T> n() {
			return new ItemEnumerator<T>(GetEnumerator());
		}

		internal ItemList<T> YY() {
			return new ItemList<T>(this);
		}

		internal string[] Ys() {
			string[] texts = new string[Size()];
			for (int i = 0; i < texts.Length; i++) {
				texts[i] = Convert.ToString(Get(i));
			}
			return texts;
		}
	}

	/// <summary>
	/// A list of values (the names of the tables a listing already gave).
	/// </summary>
	internal class IValueList<T> : ItemList<T> {
	}

	internal sealed class ItemEnumerator<T> : IEnumerator<T> {
		private readonly IEnumerator<T> inner;

		public ItemEnumerator(IEnumerator<T> inner) {
			this.inner = inner;
		}

		public T Current { get { return inner.Current; } }
		object IEnumerator.Current { get { return inner.Current; } }
		public bool MoveNext() { return inner.MoveNext(); }
		public void Reset() { inner.Reset(); }
		public void Dispose() { inner.Dispose(); }
	}

	/// <summary>
	/// Walks a snapshot of a map's keys: Pe/HasNext (whether one is left), PB/Next (the next one).
	/// </summary>
	internal sealed class KeyEnumerator {
		private readonly List<object> keys = new List<object>();
		private int position;

		public KeyEnumerator(IEnumerable keys) {
			foreach (object key in keys) {
				this.keys.Add(key);
			}
		}

		internal bool Pe() { return position < keys.Count; }
		internal object PB() { return keys[position++]; }
		public bool HasNext() { return Pe(); }
		public object Next() { return PB(); }
	}

	/// <summary>
	/// The engine's map with the short names the part's files call: R (put), y (get), A and Keys (the keys),
	/// n (the count).
	/// </summary>
	internal class NamedDictionary<K, V> : KeyValueMap<K, V> {
		public NamedDictionary() {
		}

		public NamedDictionary(IEqualityComparer<K> comparer) : base(comparer) {
		}

		internal void R(K key, V value) { Put(key, value); }
		internal V y(K key) { return Get(key); }
		internal int n() { return Count; }
		internal KeyEnumerator A() { return new KeyEnumerator(base.Keys); }
		public new KeyEnumerator Keys() { return A(); }
		internal IEnumerable<K> KeyList() { return base.Keys; }
	}

	/// <summary>
	/// The values of a JSON object or of a response row by name (names compare without case): t puts, H gets.
	/// </summary>
	internal class JsonDictionary : NamedDictionary<string, object> {
		public JsonDictionary() : base(StringComparer.OrdinalIgnoreCase) {
		}

		internal void t(string key, object value) { Put(key, value); }
		internal object H(string key) { return Get(key); }
	}

	/// <summary>
	/// A result's column map: a column's name (lower case) and its position in a row.
	/// </summary>
	internal class ColumnIndexMap : Hashtable {
		internal void t(string name, object index) { this[name] = index; }
	}

	/// <summary>
	/// A row of values by position (ColumnIndexMap names them).
	/// </summary>
	internal class BatchChangeList : List<object> {
	}

	/// <summary>
	/// A list of entries: the key entries of a batch (one per row sent) or a sync target's type definitions.
	/// </summary>
	internal class PageInfo : List<object> {
	}
}
