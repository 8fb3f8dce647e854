using System.Collections;
using System.Collections.Generic;

namespace rlo220g {
	/// <summary>
	/// The part's name for the engine's list (ItemList): qK is the count, nV reads an item, v sets one, F adds the
	/// items of another list, x walks it.
	/// </summary>
	internal class PIQ<T> : ItemList<T> {
		public int qK() {
			return Count();
		}

		public T nV(int index) {
			return this[index];
		}

		public void v(int index, T value) {
			this[index] = value;
		}

		public void F(PIQ<T> items) {
			foreach(T item in items) {
				Add(item);
			}
		}

		public ListWalker<T> x() {
			return new ListWalker<T>(GetEnumerator());
		}
	}

	/// <summary>
	/// A list of rows (the engine's list): k is the count, S reads an item, W is the last item.
	/// </summary>
	internal class RowList<T> : ItemList<T> {
		public int k() {
			return Count();
		}

		public T S(int index) {
			return this[index];
		}

		public T W() {
			return this[Count() - 1];
		}
	}

	/// <summary>
	/// An untyped list (spreadsheet ids or file rows).
	/// </summary>
	internal class ObjectList : ItemList<object> {
	}

	/// <summary>
	/// Walks a PIQ; the callers dispose it.
	/// </summary>
	internal sealed class ListWalker<T> : global::System.IDisposable {
		private readonly IEnumerator<T> items;

		public ListWalker(IEnumerator<T> items) {
			this.items = items;
		}

		public T Current {
			get { return items.Current; }
		}

		public bool MoveNext() {
			return items.MoveNext();
		}

		public void Dispose() {
			items.Dispose();
		}
	}

	/// <summary>
	/// Walks the keys of a map (a copy taken when it starts): tV moves on, tt reads the key.
	/// </summary>
	internal sealed class KeyWalker {
		private readonly IEnumerator keys;

		public KeyWalker(ICollection keys) {
			this.keys = new ArrayList(keys).GetEnumerator();
		}

		public bool tV() {
			return keys.MoveNext();
		}

		public object tt() {
			return keys.Current;
		}
	}

	/// <summary>
	/// The part's name for the engine's map (KeyValueMap): j puts, S reads (the default when missing), F is the
	/// count, v walks the keys.
	/// </summary>
	internal class PZl<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void j(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue S(TKey key) {
			return Get(key);
		}

		public int F() {
			return Count;
		}

		public KeyWalker v() {
			return new KeyWalker(Keys);
		}
	}

	/// <summary>
	/// An untyped map (the engine's map over objects): U puts, E reads, o walks the
	/// keys, A is the count, Contains looks for a value.
	/// </summary>
	internal class ObjectMap : KeyValueMap<string, object> {
		public void U(string key, object value) {
			Put(key, value);
		}

		public object E(string key) {
			return Get(key);
		}

		public KeyWalker o() {
			return new KeyWalker(Keys);
		}

		public int A() {
			return Count;
		}

		public new bool Contains(string value) {
			return ContainsValue(value);
		}
	}
}
