using System;
using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dwo220E {
	/// <summary>A map of names to values (headers, column positions): h puts, E gets (null when absent), Q counts.</summary>
	internal class EnO : KeyValueMap<string, object> {
		public void h(string key, object value) { this[key] = value; }
		public object E(string key) { object value; return TryGetValue(key, out value) ? value : null; }
		public int Q() { return Count; }

		/// <summary>A copy as a map of texts.</summary>
		public object Clone() {
			OzO<string, string> copy = new OzO<string, string>();
			foreach(KeyValuePair<string, object> entry in this) copy[entry.Key] = Convert.ToString(entry.Value);
			return copy;
		}
	}

	/// <summary>A map (OzO) on the engine's KeyValueMap.</summary>
	internal class OzO<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public TValue U(TKey key) { return this[key]; }
		public void cl(TKey key, TValue value) { this[key] = value; }
		public void F(TKey key) { Remove(key); }
		public int E() { return Count; }
		public TValue E(TKey key) { TValue value; return TryGetValue(key, out value) ? value : default(TValue); }

		/// <summary>The keys, to walk with VH/Vd.</summary>
		public Ech b() {
			List<string> keys = new List<string>();
			foreach(TKey key in Keys) keys.Add(Convert.ToString(key));
			return new Ech(keys.ToArray());
		}
	}

	/// <summary>A list on the engine's ItemList: xt counts, k enumerates, y gives the items as an array.</summary>
	internal class Ogr<T> : ItemList<T> {
		public Ogr() {
		}

		public Ogr(int capacity) : base(capacity) {
		}

		public int xt() { return Size(); }
		public EnF<T> k() { return new EnF<T>(GetEnumerator()); }
		public T[] y() { return ToArray(typeof(T)); }
		public T[] v(Type elementType) { return ToArray(elementType); }
		public T fe(int index) { return Get(index); }

		/// <summary>Appends every item of the other list.</summary>
		public void N(Ogr<T> other) { foreach(T item in other) Add(item); }
	}

	/// <summary>A list of values with room made ahead (F).</summary>
	internal class EcB<T> : ItemList<T> {
		public EcB() {
		}

		public EcB(int capacity) : base(capacity) {
		}

		public void F(int capacity) {
		}

		public int xt() { return Size(); }
		public int D() { return Size(); }
		public T E(int index) { return Get(index); }
		public void k(T item, int index) { Set(index, item); }
		public T[] v(Type elementType) { return ToArray(elementType); }

		public object Clone() {
			EcB<T> copy = new EcB<T>();
			foreach(T item in this) copy.Add(item);
			return copy;
		}
	}

	/// <summary>An enumerator over a list's items.</summary>
	internal sealed class EnF<T> : IEnumerator<T> {
		private readonly IEnumerator<T> inner;

		public EnF(IEnumerator<T> inner) { this.inner = inner; }
		public T Current { get { return inner.Current; } }
		object IEnumerator.Current { get { return inner.Current; } }
		public bool MoveNext() { return inner.MoveNext(); }
		public void Reset() { inner.Reset(); }
		public void Dispose() { inner.Dispose(); }
	}

	/// <summary>A name and value pair (a query parameter): F is the name.</summary>
	internal sealed class Vw {
		public string F;
		public string u;

		public Vw(string name, string value) {
			F = name;
			u = value;
		}
	}
}
