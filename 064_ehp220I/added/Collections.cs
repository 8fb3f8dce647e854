using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace ehp220I
{
	/// <summary>
	/// A map with object keys (the engine's KeyValueMap), names compared without regard to case: N(key) gets (null when
	/// missing), N(key, value) puts, G counts. A row's header (column name to index) is one.
	/// </summary>
	internal class AQc : KeyValueMap<object, object>
	{
		private readonly List<object> order = new List<object>();

		public AQc() : base(new NameComparer()) {
		}

		public object N(object key) {
			return key != null && ContainsKey(key) ? this[key] : null;
		}

		public void N(object key, object value) {
			if (!ContainsKey(key)) {
				order.Add(key);
			}
			this[key] = value;
		}

		public int G() {
			return Count;
		}

		/// <summary>The keys in the order they were put.</summary>
		internal List<object> Keys() {
			return new List<object>(order);
		}

		public new bool Remove(object key) {
			order.RemoveAll(k => Comparer.Equals(k, key));
			return base.Remove(key);
		}

		public new void Clear() {
			order.Clear();
			base.Clear();
		}

		private sealed class NameComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) {
				return StringComparer.OrdinalIgnoreCase.Equals(Convert.ToString(a), Convert.ToString(b));
			}

			public int GetHashCode(object key) {
				return StringComparer.OrdinalIgnoreCase.GetHashCode(Convert.ToString(key));
			}
		}
	}

	/// <summary>The values of a row (the engine's ItemList): d reads one by index (null past the end), A counts.</summary>
	internal class AQD : ItemList<object>
	{
		public AQD() {
		}

		public AQD(IEnumerable<object> values) : base(values) {
		}

		public object d(int index) {
			return index >= 0 && index < Size() ? Get(index) : null;
		}

		public int A() {
			return Size();
		}
	}

	/// <summary>A list (the engine's ItemList): Um counts, aw reads by index, J enumerates, u gives the items as an array.</summary>
	internal class yRe<T> : ItemList<T>
	{
		public int Um() {
			return Size();
		}

		public T aw(int index) {
			return Get(index);
		}

		public AQS<T> J() {
			return new AQS<T>(GetEnumerator());
		}

		public T[] u(Type elementType) {
			return ToArray(elementType);
		}
	}

	/// <summary>
	/// A list (the engine's ItemList): x() counts, R reads by index, G takes the item out at an index, x(index) removes
	/// one, J removes an item (telling whether it was there), d inserts, Sort orders by a comparer.
	/// </summary>
	internal class AQU<T> : ItemList<T>
	{
		public int x() {
			return Size();
		}

		public T R(int index) {
			return Get(index);
		}

		public T G(int index) {
			T item = Get(index);
			RemoveAt(index);
			return item;
		}

		public void x(int index) {
			RemoveAt(index);
		}

		public bool J(T item) {
			return Remove(item);
		}

		public void d(int index, T item) {
			Insert(index, item);
		}

		public void Sort(IComparer comparer) {
			T[] items = ToArray(typeof(T));
			Array.Sort(items, comparer);
			for (int i = 0; i < items.Length; i++) {
				Set(i, items[i]);
			}
		}
	}

	/// <summary>A map (the engine's KeyValueMap), text keys compared without regard to case: V puts, R gets, c iterates the keys in order, L counts.</summary>
	internal class yzR<K, TValue> : KeyValueMap<K, TValue>
	{
		private readonly List<object> order = new List<object>();

		public yzR() : base((IEqualityComparer<K>)(typeof(K) == typeof(string) ? (object)StringComparer.OrdinalIgnoreCase : EqualityComparer<K>.Default)) {
		}

		public void V(K key, TValue value) {
			if (!ContainsKey(key)) {
				order.Add(key);
			}
			this[key] = value;
		}

		public TValue R(K key) {
			return Get(key);
		}

		public AQh c() {
			return new AQh(new List<object>(order));
		}

		public int L() {
			return Count;
		}

		public new void Clear() {
			order.Clear();
			base.Clear();
		}
	}

	/// <summary>An iterator over a snapshot of keys: pQ tells whether one is left, pI takes it.</summary>
	internal sealed class AQh
	{
		private readonly IList items;
		private int position;

		public AQh(IList items) {
			this.items = items;
		}

		public bool pQ() {
			return position < items.Count;
		}

		public object pI() {
			return items[position++];
		}
	}

	/// <summary>The keys of a header map (name to index), in column order.</summary>
	internal static class AFB
	{
		public static AQh cx(AQc header) {
			List<object> names = header.Keys();
			names.Sort((a, b) => Convert.ToInt32(header.N(a)).CompareTo(Convert.ToInt32(header.N(b))));
			return new AQh(names);
		}
	}

	/// <summary>
	/// An enumerator over a list's items, to be disposed. Its item is the field Current (get_Current reads it), since
	/// the callers read it both ways.
	/// </summary>
	internal sealed class AQS<T> : IDisposable
	{
		private readonly IEnumerator<T> inner;
		public T Current;

		public AQS(IEnumerator<T> inner) {
			this.inner = inner;
		}

		public bool MoveNext() {
			bool moved = inner.MoveNext();
			Current = moved ? inner.Current : default(T);
			return moved;
		}

		public T get_Current() {
			return Current;
		}

		public void Dispose() {
			inner.Dispose();
		}
	}

	/// <summary>A string builder whose pw appends and returns the builder: W is the length, UB inserts.</summary>
	internal sealed class AGB
	{
		private readonly StringBuilder text;

		public AGB() {
			text = new StringBuilder();
		}

		public AGB(string start) {
			text = new StringBuilder(start);
		}

		public AGB pw(object value) {
			text.Append(value);
			return this;
		}

		public int W() {
			return text.Length;
		}

		public AGB UB(int index, string value) {
			text.Insert(index, value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>Substrings (M from an index to the end, W from start up to end) and names equal without regard to case (R).</summary>
	internal static class AQz
	{
		public static string M(string value, int start) {
			return value.Substring(start);
		}

		public static string W(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static bool R(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
