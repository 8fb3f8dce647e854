/*
 * Gives several names to the same list and map operations as extension methods; most forward
 * straight to the list's indexer, RemoveAt and Count() or the map's Put, Get, Remove, Count and
 * Keys. ItemEnumerator walks an IList and keeps its current item in a public field. JsonIterator
 * copies a key collection and walks it through DB/Di or MoveNext/Current. JsonObject is an
 * object-to-object map with short-named wrappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>The part's names for the engine's list and map operations.</summary>
	internal static class CollectionNames {
		public static T oJ<T>(this ItemList<T> list, int index) {
			return list[index];
		}

		public static T T<T>(this ItemList<T> list, int index) {
			return list[index];
		}

		public static T GetItem<T>(this ItemList<T> list, int index) {
			return list[index];
		}

		public static void F<T>(this ItemList<T> list, int index, T value) {
			list[index] = value;
		}

		public static void SetItem<T>(this ItemList<T> list, int index, T value) {
			list[index] = value;
		}

		public static void X<T>(this ItemList<T> list, int index) {
			list.RemoveAt(index);
		}

		public static void RemoveItem<T>(this ItemList<T> list, int index) {
			list.RemoveAt(index);
		}

		/// <summary>
		/// Adds the items one by one, in the order the collection enumerates them.
		/// </summary>
		public static void AddAll<T>(this ItemList<T> list, ICollection<T> items) {
			foreach (T item in items) {
				list.Add(item);
			}
		}

		public static int pE<T>(this ItemList<T> list) {
			return list.Count();
		}

		public static int k<T>(this ItemList<T> list) {
			return list.Count();
		}

		public static int GetCount<T>(this ItemList<T> list) {
			return list.Count();
		}

		public static ItemEnumerator<T> P<T>(this ItemList<T> list) {
			return new ItemEnumerator<T>(list);
		}

		public static void A<TKey, TValue>(this KeyValueMap<TKey, TValue> map, TKey key, TValue value) {
			map.Put(key, value);
		}

		public static void Set<TKey, TValue>(this KeyValueMap<TKey, TValue> map, TKey key, TValue value) {
			map.Put(key, value);
		}

		public static TValue I<TKey, TValue>(this KeyValueMap<TKey, TValue> map, TKey key) {
			return map.Get(key);
		}

		public static void C<TKey, TValue>(this KeyValueMap<TKey, TValue> map, TKey key) {
			map.Remove(key);
		}

		/// <summary>
		/// On a map, P gives the count; on a list, P gives an enumerator.
		/// </summary>
		public static int P<TKey, TValue>(this KeyValueMap<TKey, TValue> map) {
			return map.Count;
		}

		public static int GetCount<TKey, TValue>(this KeyValueMap<TKey, TValue> map) {
			return map.Count;
		}

		public static ICollection<TKey> U<TKey, TValue>(this KeyValueMap<TKey, TValue> map) {
			return map.Keys;
		}

		/// <summary>An iterator over the map's keys.</summary>
		public static JsonIterator O<TKey, TValue>(this KeyValueMap<TKey, TValue> map) {
			return new JsonIterator(map.Keys);
		}
	}

	/// <summary>
	/// An enumerator over a list, with its current item as a field (read as Current or get_Current()).
	/// </summary>
	internal sealed class ItemEnumerator<T> : IEnumerator<T> {
		private readonly IList<T> items;
		/// <summary>
		/// -1 means before the first item; Current holds default(T) until the first MoveNext that
		/// returns true.
		/// </summary>
		private int position = -1;
		public T Current;

		public ItemEnumerator(IList<T> items) {
			this.items = items;
		}

		public bool MoveNext() {
			// At the end, position and Current stay as they were, so Current still holds the last
			// item. With two items, MoveNext returns true, true, then false.
			if (position + 1 >= items.Count) {
				return false;
			}
			position++;
			Current = items[position];
			return true;
		}

		public T get_Current() {
			return Current;
		}

		T IEnumerator<T>.Current {
			get { return Current; }
		}

		object IEnumerator.Current {
			get { return Current; }
		}

		/// <summary>
		/// Current is not cleared, so it keeps its old item until the next MoveNext.
		/// </summary>
		public void Reset() {
			position = -1;
		}

		public void Dispose() {
		}
	}

	/// <summary>An iterator over the keys of a map: DB moves to the next key, Di gives it.</summary>
	internal sealed class JsonIterator : KeyEnumerator {

		private readonly IEnumerator keys;

		public JsonIterator(IEnumerable keys) {
			// The keys are copied here, so later changes to the map do not change what this
			// iterator yields.
			this.keys = new ArrayList((ICollection)keys).GetEnumerator();
		}

		public override bool DB() {
			return keys.MoveNext();
		}

		/// <summary>
		/// Only meaningful after DB has returned true; an ArrayList enumerator throws before that.
		/// </summary>
		public override object Di() {
			return keys.Current;
		}

		public bool MoveNext() {
			return DB();
		}

		public object Current() {
			return Di();
		}
	}

	/// <summary>A map of object keys to values (the part's column formats, paths and indexes).</summary>
	internal class JsonObject : KeyValueMap<object, object> {
		public JsonObject() {
		}

		/// <summary>
		/// The capacity is ignored.
		/// </summary>
		public JsonObject(int capacity) {
		}
		public object O(object key) {
			return Get(key);
		}

		public void P(object key, object value) {
			Put(key, value);
		}

		public int N() {
			return base.Count;
		}

		/// <summary>
		/// Hides the base Count property and returns the same value as N.
		/// </summary>
		public new int Count() {
			return base.Count;
		}

		public JsonIterator X() {
			return new JsonIterator(Keys);
		}
	}
}
