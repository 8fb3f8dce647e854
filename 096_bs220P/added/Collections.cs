// The part's list, map and key-walk helpers, on the engine's ItemList<> and KeyValueMap<,>.
using System;
using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bs220P {
	// A map of objects: B(key, value) puts, B(key) reads (null when absent), g() walks the keys. A Hashtable, as
	// the rows' column maps (Record.PS) are read as one; names compare ignoring case.
	internal class CxL : Hashtable {
		public CxL() : base(StringComparer.OrdinalIgnoreCase) { }
		public void B(object key, object value) { this[key] = value; }
		public object B(object key) { return key == null ? null : this[key]; }
		public CxY g() { return new CxY(new ArrayList(Keys)); }
		public int H() { return Count; }
	}

	// A walk over keys: Jb() steps, Jo() gives the current key.
	internal class CxY {
		private readonly IEnumerator items;
		public CxY(IEnumerable items) { this.items = items.GetEnumerator(); }
		public bool Jb() { return items.MoveNext(); }
		public object Jo() { return items.Current; }
	}

	// A walk over a list's items.
	internal class CxB<T> : IDisposable {
		private readonly IEnumerator<T> items;
		public CxB(IEnumerable<T> items) { this.items = items.GetEnumerator(); }
		public T Current;
		public bool MoveNext() {
			bool moved = items.MoveNext();
			Current = moved ? items.Current : default(T);
			return moved;
		}
		public T get_Current() { return Current; }
		public void Dispose() { items.Dispose(); }
	}

	internal partial class RtV<T> : ItemList<T> {
		public int th() { return Size(); }
		public T XP(int index) { return Get(index); }
		public CxB<T> f() { return new CxB<T>(this); }
		public T[] D() { return new List<T>(this).ToArray(); }
	}

	// A row's values, by index.
	internal class CgM : ArrayList {
		public bool E() { return Count == 0; }
		public int p() { return Count; }
		public object B(int index) { return this[index]; }
	}

	internal class Cgn<T> : ItemList<T> {
	}

	internal class Rzh<K, V> : KeyValueMap<K, V> {
		public void n(K key, V value) { Put(key, value); }
		public V U(K key) { return Get(key); }
		public bool ContainsKey(object key) { return key is K && base.ContainsKey((K)key); }
		public int j() { return Count; }
		public CxY M() { return new CxY(new List<K>(Keys)); }
	}

	// A table's column definitions: q(name) finds one by name, k() gives them all.
	internal class ColumnDefinitions {
		private readonly ColumnInfo[] columns;
		public ColumnDefinitions() : this(new ColumnInfo[0]) { }
		public ColumnDefinitions(ColumnInfo[] columns) { this.columns = columns; }
		public ColumnInfo q(string name) {
			foreach (ColumnInfo column in columns) {
				if (string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)) {
					return column;
				}
			}
			return null;
		}
		public ColumnInfo[] k() { return columns; }
	}
}
