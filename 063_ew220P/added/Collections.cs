using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ew220P
{
	/// <summary>
	/// A map with object keys (the engine's KeyValueMap): N puts, l gets (null when missing), Q counts, r iterates the
	/// keys in the order they were put. A row's column map is made case-insensitive (CaseInsensitive).
	/// </summary>
	internal class ObjectMap : KeyValueMap<object, object>
	{
		private readonly List<object> order = new List<object>();

		public ObjectMap() {
		}

		public ObjectMap(IEqualityComparer<object> comparer) : base(comparer) {
		}

		public ObjectMap(ObjectMap source) : base(source.Comparer) {
			foreach (object key in source.order) {
				N(key, source.l(key));
			}
		}

		public static ObjectMap CaseInsensitive() {
			return new ObjectMap(new NameComparer());
		}

		public void N(object key, object value) {
			if (!ContainsKey(key)) {
				order.Add(key);
			}
			this[key] = value;
		}

		public object l(object key) {
			return Get(key);
		}

		public int Q() {
			return Count;
		}

		public KeySnapshotIterator r() {
			return new KeySnapshotIterator(new List<object>(order));
		}

		/// <summary>Removes the key and gives the value it had (null when there was none).</summary>
		public new object Remove(object key) {
			object value = Get(key);
			if (base.Remove(key)) {
				order.RemoveAll(k => Comparer.Equals(k, key));
			}
			return value;
		}

		private sealed class NameComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) {
				return StringComparer.OrdinalIgnoreCase.Equals(a as string ?? a?.ToString(), b as string ?? b?.ToString());
			}

			public int GetHashCode(object key) {
				return StringComparer.OrdinalIgnoreCase.GetHashCode(key as string ?? key.ToString());
			}
		}
	}

	/// <summary>An iterator over a snapshot of keys: yo tells whether one is left, yG takes it.</summary>
	internal sealed class KeySnapshotIterator
	{
		private readonly IList items;
		private int position;

		public KeySnapshotIterator(IList items) {
			this.items = items;
		}

		public bool yo() {
			return position < items.Count;
		}

		public object yG() {
			return items[position++];
		}
	}

	/// <summary>The values of a row (the engine's ItemList); I reads one by index.</summary>
	internal class RowValues : ItemList<object>
	{
		public RowValues() {
		}

		public RowValues(IEnumerable<object> values) : base(values) {
		}

		public object I(int index) {
			return index >= 0 && index < Size() ? Get(index) : null;
		}
	}

	/// <summary>A list (the engine's ItemList) with a sort by comparer, r removes an item and tells whether it was there, l inserts at an index.</summary>
	internal class SortableList<T> : ItemList<T>
	{
		public void Sort(IComparer comparer) {
			T[] items = ToArray(typeof(T));
			Array.Sort(items, comparer);
			for (int i = 0; i < items.Length; i++) {
				Set(i, items[i]);
			}
		}

		public bool r(T item) {
			return Remove(item);
		}

		public void l(int index, T item) {
			Insert(Math.Min(index, Size()), item);
		}
	}

	/// <summary>A list (the engine's ItemList): pA counts, hy reads by index, k gives an enumerator to dispose.</summary>
	internal class fpe<T> : ItemList<T>
	{
		public int pA() {
			return Size();
		}

		public T hy(int index) {
			return Get(index);
		}

		public ListEnumerator<T> k() {
			return new ListEnumerator<T>(GetEnumerator());
		}
	}

	/// <summary>An enumerator over a list's items.</summary>
	internal sealed class ListEnumerator<T> : IEnumerator<T>
	{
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

	/// <summary>A map (the engine's KeyValueMap): E puts, k gets (default when missing), l iterates the keys, H counts.</summary>
	internal class fZA<K, V> : KeyValueMap<K, V>
	{
		private readonly List<object> order = new List<object>();

		public fZA() : base((IEqualityComparer<K>)(typeof(K) == typeof(string) ? (object)StringComparer.OrdinalIgnoreCase : EqualityComparer<K>.Default)) {
		}

		public void E(K key, V value) {
			if (!ContainsKey(key)) {
				order.Add(key);
			}
			this[key] = value;
		}

		public V k(K key) {
			return Get(key);
		}

		public KeySnapshotIterator l() {
			return new KeySnapshotIterator(new List<object>(order));
		}

		public int H() {
			return Count;
		}
	}

	/// <summary>Helpers over a row's column map.</summary>
	internal static class ColumnMapHelpers
	{
		/// <summary>The column names of a column map (name to index), in column order.</summary>
		public static KeySnapshotIterator lT(ObjectMap columns) {
			List<object> names = new List<object>();
			KeySnapshotIterator keys = columns.r();
			while (keys.yo()) {
				names.Add(keys.yG());
			}
			names.Sort((a, b) => Convert.ToInt32(columns.l(a)).CompareTo(Convert.ToInt32(columns.l(b))));
			return new KeySnapshotIterator(names);
		}
	}

	/// <summary>A string builder whose yy appends and returns the builder.</summary>
	internal sealed class TextBuilder
	{
		private readonly StringBuilder text;

		public TextBuilder() {
			text = new StringBuilder();
		}

		public TextBuilder(string start) {
			text = new StringBuilder(start);
		}

		public TextBuilder yy(string value) {
			text.Append(value);
			return this;
		}

		public TextBuilder yy(char value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>Substrings: Y from an index to the end, C from start up to end (exclusive).</summary>
	internal static class SubstringHelpers
	{
		public static string Y(string value, int start) {
			return value.Substring(start);
		}

		public static string C(string value, int start, int end) {
			return value.Substring(start, end - start);
		}
	}
}
