namespace Couchbase.Provider {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// The part's map, on the engine's KeyValueMap: L(key) reads (the default value for a missing key), L(key, value)
	/// sets, V a key iterator, Y the keys, s the count, d removes.
	/// </summary>
	internal class KeyedDictionary<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public TValue L(TKey key) {
			return Get(key);
		}

		public void L(TKey key, TValue value) {
			Put(key, value);
		}

		public KeyIterator V() {
			return new KeyIterator(new List<TKey>(Keys));
		}

		public IEnumerable<TKey> Y() {
			return new List<TKey>(Keys);
		}

		public int s() {
			return Count;
		}

		public void d(TKey key) {
			Remove(key);
		}
	}

	/// <summary>
	/// Walks a snapshot of a map's keys: Ml moves to the next one, MW gives it.
	/// </summary>
	internal sealed class KeyIterator {
		private readonly IList keys;
		private int position = -1;

		public KeyIterator(IList keys) {
			this.keys = keys;
		}

		public bool Ml() {
			position++;
			return position < keys.Count;
		}

		public object MW() {
			return keys[position];
		}
	}

	/// <summary>
	/// An enumerator over a list that the callers dispose (using).
	/// </summary>
	internal sealed class ListEnumerator<T> : IEnumerator<T> {
		private readonly IEnumerator<T> inner;

		public ListEnumerator(IEnumerator<T> inner) {
			this.inner = inner;
		}

		public T Current {
			get { return inner.Current; }
		}

		object IEnumerator.Current {
			get { return inner.Current; }
		}

		public bool MoveNext() {
			return inner.MoveNext();
		}

		public void Reset() {
			inner.Reset();
		}

		public void Dispose() {
			inner.Dispose();
		}
	}

	/// <summary>
	/// The part's names for the engine list's operations: Rl the count, TK an item, m sets one, U an enumerator, p the
	/// items as an array.
	/// </summary>
	internal static class ItemListExtensions {
		public static int Rl<T>(this ItemList<T> list) {
			return list.Size();
		}

		public static T TK<T>(this ItemList<T> list, int index) {
			return list.Get(index);
		}

		public static void m<T>(this ItemList<T> list, int index, T value) {
			list.Set(index, value);
		}

		public static ListEnumerator<T> U<T>(this ItemList<T> list) {
			return new ListEnumerator<T>(list.GetEnumerator());
		}

		public static T[] p<T>(this ItemList<T> list) {
			T[] items = new T[list.Size()];
			list.CopyTo(items, 0);
			return items;
		}
	}

	/// <summary>
	/// A stack of values: i pushes, Y pops, s peeks, d the count, N empties it.
	/// </summary>
	internal sealed class ValueStack<T> {
		private readonly List<T> items = new List<T>();

		public void i(T value) {
			items.Add(value);
		}

		public T Y() {
			T value = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return value;
		}

		public T s() {
			return items[items.Count - 1];
		}

		public int d() {
			return items.Count;
		}

		public void N() {
			items.Clear();
		}
	}

	/// <summary>
	/// A column's extra information (B sets one entry), handed to ColumnInfo as its Hashtable.
	/// </summary>
	internal sealed class ColumnInfoMap : Hashtable {
		public ColumnInfoMap() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public ColumnInfoMap(IDictionary entries) : this() {
			foreach (DictionaryEntry entry in entries) {
				this[entry.Key] = entry.Value;
			}
		}

		public void B(string name, string value) {
			this[name] = value;
		}
	}

	/// <summary>
	/// The values of one result row, in column order.
	/// </summary>
	internal sealed class ResultRowValues : ItemList<object> {
		public ResultRowValues() {
		}

		public ResultRowValues(IEnumerable<object> values) : base(values) {
		}
	}
}
