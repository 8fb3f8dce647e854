using System;
using System.Collections;
using System.Collections.Generic;
using rxo240o;

namespace fm220u {
	/// <summary>
	/// The part's list: the engine's ItemList under the names the part's files call (OX the count, Fv an item, Q an
	/// enumerator).
	/// </summary>
	internal class ItemCollection<T> : ItemList<T>, IList {
		public int OX() {
			return Count();
		}

		public T Fv(int index) {
			return Get(index);
		}

		public ListEnumerator<T> Q() {
			return new ListEnumerator<T>(GetEnumerator());
		}

		// The list as a plain list (ColumnMetadataWriter fills one through IList.Add).

		int IList.Add(object value) {
			Add((T)value);
			return Count() - 1;
		}

		bool IList.Contains(object value) {
			return value is T && Contains((T)value);
		}

		int IList.IndexOf(object value) {
			return value is T ? IndexOf((T)value) : -1;
		}

		void IList.Insert(int index, object value) {
			Insert(index, (T)value);
		}

		void IList.Remove(object value) {
			if(value is T) {
				Remove((T)value);
			}
		}

		object IList.this[int index] {
			get { return this[index]; }
			set { this[index] = (T)value; }
		}

		bool IList.IsFixedSize {
			get { return false; }
		}

		bool IList.IsReadOnly {
			get { return false; }
		}

		void ICollection.CopyTo(Array array, int index) {
			for(int i = 0; i < Count(); i++) {
				array.SetValue(Get(i), index + i);
			}
		}

		int ICollection.Count {
			get { return Count(); }
		}

		bool ICollection.IsSynchronized {
			get { return false; }
		}

		object ICollection.SyncRoot {
			get { return this; }
		}
	}

	/// <summary>
	/// An enumerator over a list (ItemCollection.Q): MoveNext moves on, get_Current (and the field Current) give the item.
	/// </summary>
	internal sealed class ListEnumerator<T> : IEnumerator<T> {
		private readonly IEnumerator<T> inner;

		public T Current;

		public ListEnumerator(IEnumerator<T> inner) {
			this.inner = inner;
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

		public bool MoveNext() {
			bool moved = inner.MoveNext();
			Current = moved ? inner.Current : default(T);
			return moved;
		}

		public void Reset() {
			inner.Reset();
		}

		public void Dispose() {
			inner.Dispose();
		}
	}

	/// <summary>
	/// The part's map: the engine's KeyValueMap; E puts, k gets (null when missing), k() is the count and x() walks the
	/// keys.
	/// </summary>
	internal class KeyMap<K, V> : KeyValueMap<K, V> {
		public KeyMap() {
		}

		public KeyMap(IEqualityComparer<K> comparer) : base(comparer) {
		}

		public void E(K key, V value) {
			Put(key, value);
		}

		public V k(K key) {
			return Get(key);
		}

		public int k() {
			return Count;
		}

		public KeyIterator x() {
			return new KeyIterator(new List<K>(Keys));
		}
	}

	/// <summary>
	/// Named values, names ignoring case (a record's column layout name to index, XPath-to-name maps, mirrored
	/// values): B puts, f gets (null when missing), Q() is the count and d() walks the names.
	/// </summary>
	internal class NameMap : KeyValueMap<string, object> {
		public NameMap() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public void B(string name, object value) {
			Put(name, value);
		}

		public object f(string name) {
			return Get(name);
		}

		public int Q() {
			return Count;
		}

		public KeyIterator d() {
			return new KeyIterator(new List<string>(Keys));
		}
	}

	/// <summary>A forward iterator over a map's keys: the engine's JZh, vq telling whether one is left, vM giving it.</summary>
	internal sealed class KeyIterator : JZh {
		public KeyIterator(IEnumerable source) : base(source) {
		}

		public bool vq() {
			return WD();
		}

		public object vM() {
			return We();
		}
	}

	/// <summary>A list of paths: Q() is the count, G an item.</summary>
	internal sealed class PathList : ItemList<object> {
		public int Q() {
			return Count();
		}

		public object G(int index) {
			return Get(index);
		}
	}

	/// <summary>The list of a schema node's names and children: P() is the count.</summary>
	internal sealed class SchemaNameList<T> : ItemList<T> {
		public int P() {
			return Count();
		}
	}

	/// <summary>A stack: V pushes, G gives the top (an error when empty), P pops.</summary>
	internal sealed class ItemStack<T> : ItemList<T> {
		public void V(T item) {
			Add(item);
		}

		public T G() {
			if(Count() == 0) {
				throw new InvalidOperationException("The stack is empty.");
			}
			return Get(Count() - 1);
		}

		public T P() {
			T top = G();
			RemoveAt(Count() - 1);
			return top;
		}
	}

	/// <summary>
	/// A record's values by position: G() is the count, vR(n) pads with nulls to n values, J sets one (padding up to
	/// it), vq gets one (null past the end).
	/// </summary>
	internal sealed class RowValues : ArrayList {
		public RowValues() {
		}

		public RowValues(ICollection values) : base(values) {
		}

		public int G() {
			return Count;
		}

		public void vR(int count) {
			while(Count < count) {
				Add(null);
			}
		}

		public void J(int index, object value) {
			vR(index + 1);
			this[index] = value;
		}

		public object vq(int index) {
			return index >= 0 && index < Count ? this[index] : null;
		}
	}

	/// <summary>The string builder: the engine's JZB; vR appends, k() is the length.</summary>
	internal sealed class TextBuilder : JZB {
		public TextBuilder() {
		}

		public TextBuilder(string start) {
			We(start);
		}

		public TextBuilder vR(string value) {
			We(value);
			return this;
		}

		public int k() {
			return F();
		}
	}

	/// <summary>
	/// Text helpers: l and k cut a piece (start to end), E cuts from a start, k(text, separator) splits, V compares
	/// ignoring case.
	/// </summary>
	internal static class TextHelpers {
		public static string l(TextBuilder builder, int start, int end) {
			return builder.ToString().Substring(start, end - start);
		}

		public static string k(string text, int start, int end) {
			return text.Substring(start, end - start);
		}

		public static string E(string text, int start) {
			return text.Substring(start);
		}

		public static string[] k(string text, string separator) {
			return text.Split(new string[] { separator }, StringSplitOptions.None);
		}

		public static bool V(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
