using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace fx220L
{
	/// <summary>
	/// A map with object keys (the engine's KeyValueMap), keys compared ignoring case when they are texts: y puts,
	/// cG gets (null when missing), r counts, n iterates the keys in the order they were put.
	/// </summary>
	internal class pEs : KeyValueMap<object, object>
	{
		private readonly List<object> order = new List<object>();

		public pEs() : base(new NameComparer()) {
		}

		public void y(object key, object value) {
			if (!ContainsKey(key)) {
				order.Add(key);
			}
			this[key] = value;
		}

		public object cG(object key) {
			return Get(key);
		}

		public int r() {
			return Count;
		}

		public pED n() {
			return new pED(new List<object>(order));
		}

		public new void Remove(object key) {
			if (base.Remove(key)) {
				order.RemoveAll(k => Comparer.Equals(k, key));
			}
		}

		private sealed class NameComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) {
				return a is string && b is string ? StringComparer.OrdinalIgnoreCase.Equals(a, b) : object.Equals(a, b);
			}

			public int GetHashCode(object key) {
				return key is string ? StringComparer.OrdinalIgnoreCase.GetHashCode(key) : key.GetHashCode();
			}
		}
	}

	/// <summary>An iterator over a snapshot of keys: cS tells whether one is left, cf takes it.</summary>
	internal sealed class pED
	{
		private readonly IList items;
		private int position;

		public pED(IList items) {
			this.items = items;
		}

		public bool cS() {
			return position < items.Count;
		}

		public object cf() {
			return items[position++];
		}
	}

	/// <summary>A string builder: cG appends and returns the builder, A is the length, Tw inserts.</summary>
	internal sealed class pEZ
	{
		private readonly StringBuilder text = new StringBuilder();

		public pEZ cG(object value) {
			text.Append(value);
			return this;
		}

		public int A() {
			return text.Length;
		}

		public pEZ Tw(int index, string value) {
			text.Insert(index, value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>A list (the engine's ItemList): y counts, b reads by index, x removes at an index, Reverse turns it round.</summary>
	internal class pET<T> : ItemList<T>
	{
		public int y() {
			return Size();
		}

		public T b(int index) {
			return Get(index);
		}

		public void x(int index) {
			RemoveAt(index);
		}

		public void Add(object item) {
			base.Add((T)item);
		}

		public void Reverse() {
			T[] items = ToArray(typeof(T));
			Array.Reverse(items);
			for (int i = 0; i < items.Length; i++) {
				Set(i, items[i]);
			}
		}
	}

	/// <summary>A list (the engine's ItemList): TR counts, BG reads by index, x gives an enumerator to dispose.</summary>
	internal class AYU<T> : ItemList<T>
	{
		public int TR() {
			return Size();
		}

		public T BG(int index) {
			return Get(index);
		}

		public pEN<T> x() {
			return new pEN<T>(GetEnumerator());
		}
	}

	/// <summary>An enumerator over a list's items (get_Current reads the item).</summary>
	internal sealed class pEN<T> : IDisposable
	{
		private readonly IEnumerator<T> inner;

		public pEN(IEnumerator<T> inner) {
			this.inner = inner;
		}

		public bool MoveNext() {
			return inner.MoveNext();
		}

		public T get_Current() {
			return inner.Current;
		}

		public void Dispose() {
			inner.Dispose();
		}
	}

	/// <summary>A list of objects (the engine's ItemList): t counts, K reads by index.</summary>
	internal class pEm : ItemList<object>
	{
		public int t() {
			return Size();
		}

		public object K(int index) {
			return Get(index);
		}
	}

	/// <summary>A map kept in key order (the engine's KeyValueMap): qI puts, Xk gets, H counts.</summary>
	internal abstract class AZf<K, V> : KeyValueMap<K, V>
	{
		public abstract new IEnumerable<K> Keys { get; }

		public void qI(K key, V value) {
			Put(key, value);
		}

		public V Xk(K key) {
			return Get(key);
		}

		public int H() {
			return Count;
		}
	}

	/// <summary>The map kept in key order.</summary>
	internal sealed class AZs<K, V> : AZf<K, V>
	{
		public override IEnumerable<K> Keys {
			get {
				List<K> keys = new List<K>(((Dictionary<K, V>)this).Keys);
				keys.Sort();
				return keys;
			}
		}
	}

	/// <summary>A map kept in the order keys were put (the engine's KeyValueMap), text keys ignoring case: p puts, t gets, U counts, b iterates the keys.</summary>
	internal sealed class AZm<K, V> : KeyValueMap<K, V>
	{
		private readonly List<object> order = new List<object>();

		public AZm() : base((IEqualityComparer<K>)(typeof(K) == typeof(string) ? (object)StringComparer.OrdinalIgnoreCase : EqualityComparer<K>.Default)) {
		}

		public void p(K key, V value) {
			if (!ContainsKey(key)) {
				order.Add(key);
			}
			this[key] = value;
		}

		public V t(K key) {
			return Get(key);
		}

		public bool ContainsKey(object key) {
			return key is K && base.ContainsKey((K)key);
		}

		public int U() {
			return Count;
		}

		public pED b() {
			return new pED(new List<object>(order));
		}
	}
}
