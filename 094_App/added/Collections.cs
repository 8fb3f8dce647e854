using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>The engine's list under the names the part calls: Bl counts, c enumerates.</summary>
	internal class SchemaList<T> : ItemList<T> {
		public int Bl() {
			return Size();
		}

		public ColumnEnumerator<T> c() {
			return new ColumnEnumerator<T>(GetEnumerator());
		}
	}

	/// <summary>An enumerator over a SchemaList (disposable, for using blocks).</summary>
	internal sealed class ColumnEnumerator<T> : IEnumerator<T> {
		private readonly IEnumerator<T> items;

		public ColumnEnumerator(IEnumerator<T> items) {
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

	/// <summary>The engine's map under the names the part calls: sK puts, h reads (default when missing), w removes, J counts.</summary>
	internal class LookupTable<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public LookupTable() {
		}

		public LookupTable(IEqualityComparer<TKey> comparer) : base(comparer) {
		}

		public void sK(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue h(TKey key) {
			return Get(key);
		}

		public void w(TKey key) {
			Remove(key);
		}

		public int J() {
			return Count;
		}

		/// <summary>The keys.</summary>
		public KeyEnumerator x() {
			return new KeyEnumerator(new List<TKey>(Keys));
		}

		/// <summary>Whether a key (of any type) is there.</summary>
		public bool ContainsKey(object key) {
			return key is TKey && base.ContainsKey((TKey)key);
		}
	}

	/// <summary>A map that sorts its keys (the columns of the tables a metadata cache holds).</summary>
	internal class SortedColumnGroups<TKey, TValue> : SortedDictionary<TKey, TValue> {
		public SortedColumnGroups(IComparer<TKey> comparer) : base(comparer) {
		}

		public TValue Get(TKey key) {
			return this[key];
		}

		public void Put(TKey key, TValue value) {
			this[key] = value;
		}
	}

	/// <summary>The metadata caches of the connections, by connection key (callers lock it).</summary>
	internal class CacheDictionary<TKey, TValue> : KeyValueMap<TKey, TValue> {
	}

	/// <summary>The engine's list of columns, with AddAll.</summary>
	internal class ColumnList<T> : ItemList<T> {
		public void AddAll(IEnumerable<T> items) {
			foreach (T item in items) {
				Add(item);
			}
		}

		public T[] ToArray() {
			return ToArray(typeof(T));
		}
	}

	/// <summary>
	/// A case-insensitive map of names to values (a connection's user input, a record's attribute indexes, cookies):
	/// w(key) reads, w(key, value) sets, Set sets text, f counts, g enumerates the keys.
	/// </summary>
	internal class UserInputCollection : Hashtable {
		public UserInputCollection() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public object w(object key) {
			return this[key];
		}

		public void w(object key, object value) {
			this[key] = value;
		}

		public void Set(string key, string value) {
			this[key] = value;
		}

		public int f() {
			return Count;
		}

		public KeyEnumerator g() {
			return new KeyEnumerator(new ArrayList(Keys));
		}
	}

	/// <summary>An enumerator over keys: uZ moves, uI reads.</summary>
	internal sealed class KeyEnumerator {
		private readonly IEnumerator items;

		public KeyEnumerator(IEnumerable items) {
			this.items = items.GetEnumerator();
		}

		public bool uZ() {
			return items.MoveNext();
		}

		public object uI() {
			return items.Current;
		}
	}

	/// <summary>The values of a record, by attribute index: i reads.</summary>
	internal class RecordValues : ArrayList {
		public object i(int index) {
			return index >= 0 && index < Count ? this[index] : null;
		}

		public int k() {
			return Count;
		}

		public void v(int index, object value) {
			this[index] = value;
		}
	}

	/// <summary>A text builder: uI appends, r is the length.</summary>
	internal class QueryBuilder {
		private readonly StringBuilder text;

		public QueryBuilder() {
			text = new StringBuilder();
		}

		public QueryBuilder(string start) {
			text = new StringBuilder(start);
		}

		public QueryBuilder uI(object value) {
			text.Append(value);
			return this;
		}

		public int r() {
			return text.Length;
		}

		/// <summary>Where the part first occurs (-1: nowhere).</summary>
		public int U(string part) {
			return text.ToString().IndexOf(part, StringComparison.Ordinal);
		}

		/// <summary>Replaces the text from start to end (exclusive).</summary>
		public void t(int start, int end, string replacement) {
			text.Remove(start, end - start).Insert(start, replacement);
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>A list of texts (the page tokens of a query kept in the connection's cache): L adds.</summary>
	internal class PageTokenList : List<string> {
		public void L(string value) {
			Add(value);
		}
	}
}
