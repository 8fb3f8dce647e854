using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace bao220o {
	/// <summary>
	/// The part's list of objects (responses, rows, aggregates) on the engine's ItemList.
	/// </summary>
	internal class ObjectList : ItemList<object> {
		public int h() { return Count(); }
		public object i(int index) { return this[index]; }
		public object G(int index) { return this[index]; }
	}

	/// <summary>
	/// A typed list on the engine's ItemList.
	/// </summary>
	internal class TypedList<T> : ItemList<T> {
		public int f() { return Count(); }
		public T l(int index) { return this[index]; }
	}

	/// <summary>
	/// A typed list with its enumerator (n) as QbRequestBuilder walks it.
	/// </summary>
	internal class WalkableList<T> : ItemList<T> {
		public ListEnumerator<T> n() { return new ListEnumerator<T>(GetEnumerator()); }
	}

	/// <summary>
	/// An enumerator with the accessor names QbRequestBuilder calls.
	/// </summary>
	internal class ListEnumerator<T> : IDisposable {
		private readonly IEnumerator<T> inner;

		public ListEnumerator(IEnumerator<T> inner) { this.inner = inner; }

		public bool MoveNext() { return inner.MoveNext(); }
		public T get_Current() { return inner.Current; }
		public void Dispose() { inner.Dispose(); }
	}

	/// <summary>
	/// A map on the engine's KeyValueMap: b puts, c gets (the default when absent).
	/// </summary>
	internal class TypedMap<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void b(TKey key, TValue value) { Put(key, value); }
		public TValue c(TKey key) { return Get(key); }
	}

	/// <summary>
	/// An untyped map (column maps, connection ids): j puts, c gets, E enumerates the keys.
	/// </summary>
	internal class ObjectMap : KeyValueMap<object, object> {
		public void j(object key, object value) { Put(key, value); }
		public object c(object key) { return Get(key); }
		public KeySnapshotEnumerator E() { return new KeySnapshotEnumerator(new List<object>(Keys)); }
	}

	/// <summary>
	/// An enumerator over a snapshot of keys: yV moves, yw reads.
	/// </summary>
	internal class KeySnapshotEnumerator {
		private readonly List<object> items;
		private int position = -1;

		public KeySnapshotEnumerator(List<object> items) { this.items = items; }

		public bool yV() { return ++position < items.Count; }
		public object yw() { return items[position]; }
	}

	/// <summary>
	/// A text builder: yp appends, yO is the length, j sets the length.
	/// </summary>
	internal class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public TextBuilder yp(object value) { text.Append(value); return this; }
		public int yO() { return text.Length; }
		public void j(int length) { text.Length = length; }
		public override string ToString() { return text.ToString(); }
	}
}

namespace bao220o {
	/// <summary>
	/// The Remote Connector server's lists (users, connections) on the engine's ItemList: U adds, v and P read, G
	/// removes at a position, Y counts.
	/// </summary>
	internal class ServerItemList : ItemList<object> {
		public void U(object item) { Add(item); }
		public object v(int index) { return this[index]; }
		public object P(int index) { return this[index]; }
		public void G(int index) { RemoveAt(index); }
		public int Y() { return Count(); }
	}
}
