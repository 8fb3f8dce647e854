using System;
using System.Collections;
using System.Collections.Generic;

namespace EvdeFen.Sql {
	/// <summary>
	/// The parameters of a statement in order; by index, or by name ignoring case. SetSize/the sized constructor
	/// make empty slots that Set fills.
	/// </summary>
	public class QueryParameterCollection : IEnumerable<QueryParameter> {
		private readonly List<QueryParameter> items = new List<QueryParameter>();

		public QueryParameterCollection() {
		}

		public QueryParameterCollection(int size) {
			SetSize(size);
		}

		public void Add(QueryParameter parameter) {
			items.Add(parameter);
		}

		public void AddAll(QueryParameterCollection other) {
			items.AddRange(other.items);
		}

		public QueryParameter Get(int index) {
			return items[index];
		}

		/// <summary>
		/// The first parameter of that name (ignoring case), or null.
		/// </summary>
		public QueryParameter Get(string name) {
			foreach(QueryParameter p in items) {
				if(p != null && string.Equals(p.GetName(), name, StringComparison.OrdinalIgnoreCase)) {
					return p;
				}
			}
			return null;
		}

		public void Set(int index, QueryParameter parameter) {
			items[index] = parameter;
		}

		/// <summary>
		/// Grows with null slots or cuts to size.
		/// </summary>
		public void SetSize(int size) {
			while(items.Count < size) {
				items.Add(null);
			}
			if(items.Count > size) {
				items.RemoveRange(size, items.Count - size);
			}
		}

		public int Size() {
			return items.Count;
		}

		public int Count {
			get { return items.Count; }
		}

		public void Clear() {
			items.Clear();
		}

		/// <summary>
		/// A new collection with clones of the parameters.
		/// </summary>
		public QueryParameterCollection Clone() {
			QueryParameterCollection rc = new QueryParameterCollection();
			foreach(QueryParameter p in items) {
				rc.items.Add(p == null ? null : p.Clone());
			}
			return rc;
		}

		public SqlCollectionEnum<QueryParameter> GetEnumerator() {
			return new SqlCollectionEnum<QueryParameter>(items);
		}

		IEnumerator<QueryParameter> IEnumerable<QueryParameter>.GetEnumerator() {
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
