using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// An ordered collection of statement elements (columns, expressions, tables...), as the parsed statements hand
	/// them out (GetColumns, GetGroupBy, GetParameters...).
	/// </summary>
	public class SqlCollection<T> : IEnumerable<T> {
		private readonly List<T> items = new List<T>();

		public void Add(T item) {
			items.Add(item);
		}

		/// <summary>Inserts item at index.</summary>
		public void Add(int index, T item) {
			items.Insert(index, item);
		}

		public void RemoveAt(int index) {
			items.RemoveAt(index);
		}

		/// <summary>The items as an array.</summary>
		public static implicit operator T[](SqlCollection<T> collection) {
			return collection == null ? null : collection.items.ToArray();
		}

		/// <summary>The number of items (as an array's Length).</summary>
		public int Length {
			get { return items.Count; }
		}

		/// <summary>The item at an index (as an array's).</summary>
		public T this[int index] {
			get { return items[index]; }
			set { items[index] = value; }
		}

		public T Get(int index) {
			return items[index];
		}

		public int Size() {
			return items.Count;
		}

		public int Count {
			get { return items.Count; }
		}

		public void Set(int index, T item) {
			items[index] = item;
		}

		public void AddAll(SqlCollection<T> other) {
			items.AddRange(other.items);
		}

		/// <summary>
		/// A new collection with the same items.
		/// </summary>
		public object Clone() {
			SqlCollection<T> c = new SqlCollection<T>();
			c.items.AddRange(items);
			return c;
		}

		public bool Contains(T item) {
			return items.Contains(item);
		}

		public int IndexOf(T item) {
			return items.IndexOf(item);
		}

		public bool Remove(T item) {
			return items.Remove(item);
		}

		public void Clear() {
			items.Clear();
		}

		public SqlCollectionEnum<T> GetEnumerator() {
			return new SqlCollectionEnum<T>(items);
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	
		/// <summary>The items as a list (058's LdapQueryBuilder reads them so).</summary>
		public static implicit operator System.Collections.Generic.List<T>(SqlCollection<T> collection) {
			return collection == null ? null : new System.Collections.Generic.List<T>(collection);
		}

		/// <summary>The items as an array (the type argument names the array type, as 058 passes it).</summary>
		public T[] ToArray(System.Type arrayType) {
			System.Collections.Generic.List<T> items = this;
			return items.ToArray();
		}
	}
}
