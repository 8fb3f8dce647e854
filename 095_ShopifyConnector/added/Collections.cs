using System;
using System.Collections.Generic;

namespace ShopifyConnector {
	/// <summary>
	/// The part's map on the engine's KeyValueMap: h puts, I gets (the default for a missing key), c removes, u counts,
	/// R walks the keys (MapCursor). ContainsKey takes any object, as the part's callers pass keys boxed.
	/// </summary>
	internal class Dictionary2<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void h(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue I(TKey key) {
			return Get(key);
		}

		public void c(TKey key) {
			Remove(key);
		}

		public int u() {
			return Count;
		}

		public MapCursor R() {
			return new MapCursor(new List<TKey>(Keys).ConvertAll(key => (object)key));
		}

		public MapCursor GetCursor() {
			return R();
		}

		public bool ContainsKey(object key) {
			return key is TKey && base.ContainsKey((TKey)key);
		}
	}

	/// <summary>
	/// A map of names (matched in any case) to values: y puts, X gets; the schema of a record (name to position) and
	/// the part's string maps.
	/// </summary>
	internal class StringMap : KeyValueMap<string, object> {
		public StringMap() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public void y(string key, object value) {
			Put(key, value);
		}

		public object X(string key) {
			return Get(key);
		}
	}

	/// <summary>The filters of a request builder by name; Count() counts them.</summary>
	internal class FilterMap : Dictionary2<string, QueryField> {
		public new int Count() {
			return base.Count;
		}
	}

	/// <summary>A list of nodes on the engine's ItemList: c counts, n reads one.</summary>
	internal class NodeList<T> : ItemList<T> {
		public int c() {
			return Size();
		}

		public T n(int index) {
			return Get(index);
		}
	}

	/// <summary>Walks the keys of a map: rl (or Next) moves to the next key, rN (or Key) reads it.</summary>
	internal class MapCursor {
		private readonly List<object> keys;
		private int position = -1;

		public MapCursor(List<object> keys) {
			this.keys = keys;
		}

		public bool rl() {
			return ++position < keys.Count;
		}

		public object rN() {
			return keys[position];
		}

		public bool Next() {
			return rl();
		}

		public object Key() {
			return rN();
		}
	}

	/// <summary>
	/// Walks a list: MoveNext moves, Current (or get_Current()) reads the item.
	/// </summary>
	internal class Enumerator<T> : IDisposable {
		private readonly IEnumerator<T> items;
		public T Current;

		public Enumerator(IEnumerable<T> items) {
			this.items = items.GetEnumerator();
		}

		public bool MoveNext() {
			bool moved = items.MoveNext();
			Current = moved ? items.Current : default(T);
			return moved;
		}

		public T get_Current() {
			return Current;
		}

		public void Dispose() {
			items.Dispose();
		}
	}

	/// <summary>The part's names for the engine's ItemList members.</summary>
	internal static class ItemListExtensions {
		public static int vH<T>(this ItemList<T> list) {
			return list.Size();
		}

		public static T CW<T>(this ItemList<T> list, int index) {
			return list.Get(index);
		}

		public static Enumerator<T> L<T>(this ItemList<T> list) {
			return new Enumerator<T>(list);
		}

		public static Enumerator<T> Iterate<T>(this ItemList<T> list) {
			return new Enumerator<T>(list);
		}

		public static void G<T>(this ItemList<T> list, ICollection<T> items) {
			foreach (T item in items) {
				list.Add(item);
			}
		}

		public static T[] ToArray<T>(this ItemList<T> list) {
			return list.ToArray(typeof(T));
		}
	}

	/// <summary>
	/// The values a query keeps between its pages ("statestore") and the persistent container of a bulk read: ME gets,
	/// kW puts, MH removes.
	/// </summary>
	internal class ResultSet : KeyValueMap<string, object> {
		public object ME(string key) {
			return Get(key);
		}

		public void kW(string key, object value) {
			Put(key, value);
		}

		public void MH(string key) {
			Remove(key);
		}
	}
}
