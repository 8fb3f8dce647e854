using System;
using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace SuiteCrmConnector {
	/// <summary>The engine's list under the names the part calls: ds counts, @if reads, w enumerates, k adds a list, n gives an array.</summary>
	internal class StringList<T> : ItemList<T> {
		public int ds() {
			return Size();
		}

		public T @if(int index) {
			return Get(index);
		}

		public StringEnumerator<T> w() {
			return new StringEnumerator<T>(GetEnumerator());
		}

		public void k(StringList<T> other) {
			foreach(T item in other) {
				Add(item);
			}
		}

		public T[] n() {
			return ToArray(typeof(T));
		}
	}

	/// <summary>An enumerator over a StringList.</summary>
	internal sealed class StringEnumerator<T> : IEnumerator<T> {
		private readonly IEnumerator<T> items;

		public StringEnumerator(IEnumerator<T> items) {
			this.items = items;
		}

		public T Current {
			get { return items.Current; }
		}

		object IEnumerator.Current {
			get { return items.Current; }
		}

		public bool MoveNext() {
			return items.MoveNext();
		}

		public void Reset() {
			items.Reset();
		}

		public void Dispose() {
			items.Dispose();
		}
	}

	/// <summary>A list that sorts (the columns a reader buffers): V() counts, V(index) reads.</summary>
	internal class ColumnList<T> : ItemList<T> {
		public int V() {
			return Size();
		}

		public T V(int index) {
			return Get(index);
		}

		public void Sort(IComparer comparer) {
			T[] items = ToArray(typeof(T));
			Array.Sort(items, comparer);
			Clear();
			foreach(T item in items) {
				Add(item);
			}
		}
	}

	/// <summary>The engine's map under the names the part calls: M puts, J gets (default when absent), o removes, q counts, g enumerates the keys.</summary>
	internal class LookupTable<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void M(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue J(TKey key) {
			return Get(key);
		}

		public void o(TKey key) {
			Remove(key);
		}

		public int q() {
			return Count;
		}

		public ClaimEnumerator g() {
			return new ClaimEnumerator(new List<TKey>(Keys).ConvertAll(k => (object)k));
		}

		public bool ContainsKey(object key) {
			return key is TKey && base.ContainsKey((TKey)key);
		}
	}

	/// <summary>A map of names to values in the order they were put: b puts, y gets, F enumerates the keys.</summary>
	internal class ClaimCollection : KeyValueMap<object, object> {
		private readonly List<object> order = new List<object>();

		public void b(object key, object value) {
			if(!ContainsKey(key)) {
				order.Add(key);
			}
			this[key] = value;
		}

		public object y(object key) {
			return Get(key);
		}

		public ClaimEnumerator F() {
			return new ClaimEnumerator(new List<object>(order));
		}
	}

	/// <summary>An enumerator over the keys of a map: mX moves on, mR is the current key.</summary>
	internal sealed class ClaimEnumerator {
		private readonly List<object> keys;
		private int position = -1;

		public ClaimEnumerator(List<object> keys) {
			this.keys = keys;
		}

		public bool mX() {
			return ++position < keys.Count;
		}

		public object mR() {
			return keys[position];
		}
	}

	/// <summary>The values of a record by position (P).</summary>
	internal sealed class qvT : ItemList<object> {
		public object P(int index) {
			return index >= 0 && index < Size() ? Get(index) : null;
		}
	}

	/// <summary>
	/// A table's columns, found by name (case ignored): L says whether there is one, r gives it (an unknown name is an
	/// error), S its name, n its data type, Of one of its extra values, E its index (-1 when absent), o all of them.
	/// </summary>
	internal sealed class ColumnInfoList {
		private readonly ColumnInfo[] columns;

		public ColumnInfoList(ColumnInfo[] columns) {
			this.columns = columns ?? new ColumnInfo[0];
		}

		public ColumnInfo[] o() {
			return columns;
		}

		public int E(string name, string table) {
			return Array.FindIndex(columns, c => StringUtil.lp(c.GetColumnName(), name) && (table == null || StringUtil.lp(c.GetTableName(), table)));
		}

		public bool L(string name) {
			return E(name, null) >= 0;
		}

		public ColumnInfo r(string name) {
			int index = E(name, null);
			if(index < 0) {
				throw new ConnectorException("", "The column [" + name + "] does not exist.");
			}
			return columns[index];
		}

		public string S(string name) {
			return r(name).GetColumnName();
		}

		public int n(string name) {
			return r(name).GetDataType();
		}

		public string Of(string name, string extraInfo) {
			return r(name).GetExtraInfo(extraInfo);
		}
	}

	/// <summary>The tables (or views) a listing found: P lists them, C counts them, J reads one.</summary>
	internal sealed class CrM {
		private readonly StringList<TableInfo> tables = new StringList<TableInfo>();

		public CrM(TableInfo[] tables) {
			foreach(TableInfo table in tables) {
				this.tables.Add(table);
			}
		}

		public StringList<TableInfo> P() {
			return tables;
		}

		public int C() {
			return tables.Size();
		}

		public TableInfo J(int index) {
			return tables.Get(index);
		}
	}
}
