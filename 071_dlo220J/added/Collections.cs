using System.Collections;
using System.Collections.Generic;
using rxo240o;

namespace dlo220J {
	/// <summary>
	/// The part's name for the engine's list (ItemList): FQ is the count, jy reads an item, C walks it.
	/// </summary>
	internal class QDH<T> : ItemList<T> {
		public int FQ() {
			return Count();
		}

		public T jy(int index) {
			return this[index];
		}

		public PfA<T> C() {
			return new PfA<T>(this);
		}
	}

	/// <summary>
	/// Walks a list (the engine's enumerator JZl); the callers dispose it.
	/// </summary>
	internal sealed class PfA<T> : JZl<T> {
		public PfA(IEnumerable<T> source) : base(source) {
		}
	}

	/// <summary>
	/// The part's name for the engine's map (KeyValueMap): k puts, e reads (null when missing), f is the count, b walks
	/// the keys.
	/// </summary>
	internal class PJY<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void k(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue e(TKey key) {
			return Get(key);
		}

		public int f() {
			return Count;
		}

		public PfN b() {
			return new PfN(new List<TKey>(Keys));
		}
	}

	/// <summary>
	/// Walks keys (a copy taken when it starts): hn tells whether there is one more, hM takes it.
	/// </summary>
	internal sealed class PfN {
		private readonly IEnumerator items;
		private bool ahead;
		private bool more;

		public PfN(IEnumerable items) {
			this.items = items.GetEnumerator();
		}

		public bool hn() {
			if(!ahead) {
				more = items.MoveNext();
				ahead = true;
			}
			return more;
		}

		public object hM() {
			hn();
			ahead = false;
			return items.Current;
		}
	}

	/// <summary>
	/// A map of names to values (the engine's KeyValueMap; the request parameters, the column renames): Y puts, N
	/// reads (null when missing).
	/// </summary>
	internal class NameValueMap : KeyValueMap<string, object> {
		public void Y(string name, object value) {
			Put(name, value);
		}

		public object N(string name) {
			return Get(name);
		}

		/// <summary>The names.</summary>
		public string[] Names() {
			return new List<string>(Keys).ToArray();
		}
	}

	/// <summary>An untyped list (the criteria a query evaluation could not take).</summary>
	internal class Pfv : ItemList<object> {
	}

	/// <summary>An untyped list: l is the count, P reads an item, x removes one.</summary>
	internal class THB : ItemList<object> {
		public int l() {
			return Count();
		}

		public object P(int index) {
			return this[index];
		}

		public void x(int index) {
			RemoveAt(index);
		}
	}

	/// <summary>
	/// Follow-up queries an operation leaves for the data-access layer (a row's key to fetch on its own): WO adds one.
	/// </summary>
	internal sealed class FollowUpQueries {
		private readonly Queue<string> items = new Queue<string>();

		public void WO(string query) {
			items.Enqueue(query);
		}

		/// <summary>Takes the next one (null when none is left).</summary>
		public string Take() {
			return items.Count == 0 ? null : items.Dequeue();
		}
	}

	/// <summary>Reads and writes of hash tables by key.</summary>
	internal static class HashtableHelpers {
		public static object e(Hashtable table, object key) {
			return table[key];
		}

		public static void b(Hashtable table, object key, object value) {
			table[key] = value;
		}
	}
}
