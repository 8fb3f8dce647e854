using System;
using System.Collections;
using System.Collections.Generic;

namespace HubSpotConnector {
	/// <summary>
	/// The part's map: the engine's KeyValueMap with the part's names for its calls (t puts, or with one argument removes
	/// and gives the removed value; C reads, or with no argument walks the keys; j counts).
	/// </summary>
	public class LookupDictionary<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public LookupDictionary() {
		}

		public void t(TKey key, TValue value) {
			this[key] = value;
		}

		public TValue t(TKey key) {
			TValue value = Get(key);
			if (key != null) {
				Remove(key);
			}
			return value;
		}

		public TValue C(TKey key) {
			return Get(key);
		}

		public bool ContainsKey(object key) {
			return key is TKey && base.ContainsKey((TKey)key);
		}

		/// <summary>The keys, as they are now (a caller may remove entries while it walks them).</summary>
		public MapEntryEnumerator C() {
			return new MapEntryEnumerator(Keys);
		}

		public int j() {
			return Count;
		}

		public void Set(TKey key, TValue value) {
			this[key] = value;
		}
	}

	/// <summary>Walks a snapshot of a map's keys: SU moves to the next one, Sf gives it.</summary>
	public partial class MapEntryEnumerator {
		private readonly List<object> keys = new List<object>();
		private int index = -1;

		public MapEntryEnumerator(IEnumerable keys) {
			foreach (object key in keys) {
				this.keys.Add(key);
			}
		}

		public bool SU() {
			index++;
			return index < keys.Count;
		}

		public object Sf() {
			return keys[index];
		}

		public bool MoveNext() {
			return SU();
		}

		public object Current {
			get { return keys[index]; }
		}

		public bool HasNext() {
			return index + 1 < keys.Count;
		}

		public object Next() {
			index++;
			return keys[index];
		}

		public object[] ToArray() {
			return keys.ToArray();
		}

		public object GetKey() {
			return keys[index];
		}
	}

	/// <summary>An enumerator over a list's items that is disposed after its walk (using blocks).</summary>
	public class ItemEnumerator<T> : IEnumerator<T> {
		private readonly IEnumerator<T> inner;

		public ItemEnumerator(IEnumerable<T> items) {
			inner = items.GetEnumerator();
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

		public bool SU() {
			return inner.MoveNext();
		}

		public T Sf() {
			return inner.Current;
		}

		public void Reset() {
			inner.Reset();
		}

		public void Dispose() {
			inner.Dispose();
		}
	}

	/// <summary>The part's names for the engine's list calls: Eh counts, IQ reads, Y walks, F adds all, Th sorts.</summary>
	public static class ItemListExtensions {
		public static int Eh<T>(this ItemList<T> list) {
			return list.Size();
		}

		public static T IQ<T>(this ItemList<T> list, int index) {
			return list.Get(index);
		}

		public static T ItemAt<T>(this ItemList<T> list, int index) {
			return list.Get(index);
		}

		/// <summary>Puts an item at a position in place of the one there.</summary>
		public static void Y<T>(this ItemList<T> list, int index, T item) {
			list[index] = item;
		}

		public static ItemEnumerator<T> Y<T>(this ItemList<T> list) {
			return new ItemEnumerator<T>(list);
		}

		public static void F<T>(this ItemList<T> list, IEnumerable<T> items) {
			foreach (T item in items) {
				list.Add(item);
			}
		}

		public static void AddRange<T>(this ItemList<T> list, IEnumerable<T> items) {
			F(list, items);
		}

		public static void Th<T>(this ItemList<T> list, IComparer<T> comparer) {
			List<T> items = new List<T>(list);
			items.Sort(comparer);
			list.Clear();
			F(list, items);
		}

		public static void z<T>(this ItemList<T> list, Comparison<T> comparison) {
			List<T> items = new List<T>(list);
			items.Sort(comparison);
			list.Clear();
			F(list, items);
		}

		public static T[] m<T>(this ItemList<T> list, Type elementType) {
			return list.ToArray(elementType);
		}
	}

	/// <summary>
	/// A list of result rows (or values) with the part's names: Add takes any row, C counts, B removes. A map of rows by
	/// number is taken where a list is (the rows added go in under the next number).
	/// </summary>
	public class RowCollection<T> : IEnumerable<T> {
		private readonly List<T> items = new List<T>();

		public RowCollection() {
		}

		public virtual void Add(object item) {
			items.Add((T)item);
		}

		public virtual int C() {
			return items.Count;
		}

		public virtual void Clear() {
			items.Clear();
		}

		public bool B(T item) {
			return items.Remove(item);
		}

		public int IndexOf(T item) {
			return items.IndexOf(item);
		}

		public T Get(int index) {
			return items[index];
		}

		public IEnumerator<T> GetEnumerator() {
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return items.GetEnumerator();
		}

		public static implicit operator RowCollection<T>(LookupDictionary<int, T> map) {
			return new MapRows(map);
		}

		private sealed class MapRows : RowCollection<T> {
			private readonly LookupDictionary<int, T> map;

			public MapRows(LookupDictionary<int, T> map) {
				this.map = map;
			}

			public override void Add(object item) {
				map.t(map.Count, (T)item);
			}

			public override int C() {
				return map.Count;
			}

			public override void Clear() {
				map.Clear();
			}
		}
	}
}

namespace HubSpotConnector {
	using System.Collections;

	/// <summary>Array and map helpers: d copies a range of bytes, Get and Put read and write a map's entry.</summary>
	internal static class ArrayUtil {
		public static void d(byte[] source, int sourceOffset, byte[] target, int targetOffset, int count) {
			System.Array.Copy(source, sourceOffset, target, targetOffset, count);
		}

		public static object Get(IDictionary map, object key) {
			return map[key];
		}

		public static void Put(IDictionary map, object key, object value) {
			map[key] = value;
		}
	}
}
