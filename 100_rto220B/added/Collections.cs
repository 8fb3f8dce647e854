using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using EvdeFen.Sql;

namespace rto220B {
	/// <summary>
	/// A map of names (ignoring case, in the order they were put) to values, walked as DictionaryEntry: the request
	/// parameters, form fields, headers and the mappings of response paths. P puts, j gets (null when absent), u counts,
	/// n walks the names.
	/// </summary>
	internal class OrderedNameMap : OrderedDictionary {
		public OrderedNameMap() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public void P(object key, object value) {
			this[key] = value;
		}

		public object j(object key) {
			return this[key];
		}

		public bool ContainsKey(object key) {
			return Contains(key);
		}

		public int u() {
			return Count;
		}

		public dce n() {
			return new dce(Keys);
		}
	}

	/// <summary>Walks a set of values: IF tells whether one is left, Iv gives it.</summary>
	internal sealed class dce {
		private readonly IEnumerator items;
		private bool ahead;
		private bool left;

		public dce(ICollection items) {
			this.items = new ArrayList(items).GetEnumerator();
		}

		public bool IF() {
			if(!ahead) {
				left = items.MoveNext();
				ahead = true;
			}
			return left;
		}

		public object Iv() {
			IF();
			ahead = false;
			return items.Current;
		}
	}

	/// <summary>A map (the engine's KeyValueMap): ts puts, R gets (the default when absent).</summary>
	internal class pZm<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void ts(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue R(TKey key) {
			return Get(key);
		}
	}

	/// <summary>A list (the engine's ItemList): ll gets by index, Jc counts.</summary>
	internal class paJ<T> : ItemList<T> {
		public T ll(int index) {
			return Get(index);
		}

		public int Jc() {
			return Count();
		}
	}

	/// <summary>A list (the engine's ItemList): m gets by index, P counts.</summary>
	internal class dcU<T> : ItemList<T> {
		public T m(int index) {
			return Get(index);
		}

		public int P() {
			return Count();
		}
	}

	/// <summary>An untyped list (the engine's ItemList): S gets by index, a counts.</summary>
	internal class dcm : ItemList<object> {
		public object S(int index) {
			return Get(index);
		}

		public int a() {
			return Count();
		}
	}

	/// <summary>A comparer of items (hI) that also gives each item's key (tB).</summary>
	internal abstract class KeyedComparer<T> : IComparer<T> {
		public abstract int hI(T left, T right);

		protected internal abstract string tB(T item);

		public int Compare(T left, T right) {
			return hI(left, right);
		}
	}
}
