using System;
using System.Collections;
using System.Collections.Generic;

namespace uj220e {
	/// <summary>
	/// The part's name for the engine's map (KeyValueMap): c puts, xh reads (null when missing), xz removes, A is the
	/// count, q walks the keys in the order they were put.
	/// </summary>
	internal class RZW<TKey, TValue> : KeyValueMap<TKey, TValue> {
		private readonly List<TKey> order = new List<TKey>();

		public void c(TKey key, TValue value) {
			if(!ContainsKey(key)) {
				order.Add(key);
			}
			Put(key, value);
		}

		public TValue xh(TKey key) {
			return Get(key);
		}

		public void xz(TKey key) {
			order.Remove(key);
			Remove(key);
		}

		public int A() {
			return Count;
		}

		public KeyWalker q() {
			return new KeyWalker(order.FindAll(ContainsKey));
		}
	}

	/// <summary>
	/// The part's name for the engine's list (ItemList): CL is the count, Vj reads an item, g walks the items.
	/// </summary>
	internal class RMp<T> : ItemList<T> {
		public int CL() {
			return Count();
		}

		public T Vj(int index) {
			return this[index];
		}

		public ListWalker<T> g() {
			return new ListWalker<T>(GetEnumerator());
		}
	}

	/// <summary>The rows a delete reports (HandlerHelpers.s); an engine list.</summary>
	internal class ReportedRows<T> : ItemList<T> {
	}

	/// <summary>Walks an RMp: MoveNext, then get_Current; the callers dispose it.</summary>
	internal sealed class ListWalker<T> : IDisposable {
		private readonly IEnumerator<T> items;

		public ListWalker(IEnumerator<T> items) {
			this.items = items;
		}

		public bool MoveNext() {
			return items.MoveNext();
		}

		public T get_Current() {
			return items.Current;
		}

		public void Dispose() {
			items.Dispose();
		}
	}

	/// <summary>Walks a set of keys: Gk moves on, GT is the current one.</summary>
	internal sealed class KeyWalker {
		private readonly IEnumerator items;

		public KeyWalker(IEnumerable items) {
			this.items = items.GetEnumerator();
		}

		public bool Gk() {
			return items.MoveNext();
		}

		public object GT() {
			return items.Current;
		}
	}

	/// <summary>A map of objects by name (names ignore case): J reads, X puts, o walks the names.</summary>
	internal sealed class NamedObjectMap : KeyValueMap<string, object> {
		public NamedObjectMap() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public object J(string key) {
			return Get(key);
		}

		public void X(string key, object value) {
			Put(key, value);
		}

		public KeyWalker o() {
			return new KeyWalker(new List<string>(Keys));
		}
	}

	/// <summary>A text builder: Gj appends and returns the builder.</summary>
	internal sealed class TextBuilder {
		private readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

		public TextBuilder() {
		}

		public TextBuilder(string value) {
			text.Append(value);
		}

		public TextBuilder Gj(string value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>
	/// A set of named values (names ignore case): ji reads (null when missing), Cj sets, jr is the map itself.
	/// </summary>
	internal class NamedValues {
		private readonly RZW<string, string> values = new RZW<string, string>();

		public string ji(string name) {
			return values.xh(name.ToLowerInvariant());
		}

		public void Cj(string name, string value) {
			values.c(name.ToLowerInvariant(), value);
		}

		public RZW<string, string> jr() {
			return values;
		}
	}
}

namespace EvdeFen.Sql {
	/// <summary>A map (engine's KeyValueMap): Add puts, Get reads (null when missing), Keys walks the names.</summary>
	internal class RMap<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public RMap() {
		}

		public RMap(IEqualityComparer<TKey> comparer) : base(comparer) {
		}

		public new int Count() {
			return base.Count;
		}

		public void Add(TKey key, TValue value) {
			Put(key, value);
		}

		public new RKeyEnumerator Keys() {
			return new RKeyEnumerator(new List<TKey>(base.Keys));
		}
	}

	/// <summary>Walks the keys of an RMap.</summary>
	internal sealed class RKeyEnumerator {
		private readonly IEnumerator items;

		public RKeyEnumerator(IEnumerable items) {
			this.items = items.GetEnumerator();
		}

		public bool MoveNext() {
			return items.MoveNext();
		}

		public object Current() {
			return items.Current;
		}
	}

	/// <summary>A set (engine's list) that keeps each value once.</summary>
	internal class RSet<T> : ItemList<T> {
		public new void Add(T item) {
			if(!Contains(item)) {
				base.Add(item);
			}
		}
	}
}
