using System;
using System.Collections;
using System.Collections.Generic;

namespace cg190q {
	/// <summary>The part's list, on the engine's ItemList: q is the count, DJ reads an item, P walks the items, u gives them as an array.</summary>
	internal class ASI<T> : ItemList<T> {
		public ASI() { }
		public ASI(IEnumerable<T> items) : base(items) { }

		public int q() { return Count(); }
		public T DJ(int index) { return Get(index); }
		public AVz<T> P() { return new AVz<T>(this); }
		public T[] u() { return ToArray(typeof(T)); }
		public T[] E(Type elementType) { return ToArray(elementType); }

		/// <summary>Adds the items of another list.</summary>
		public void n(IEnumerable<T> items) {
			foreach(T item in new List<T>(items)) {
				Add(item);
			}
		}
	}

	/// <summary>The engine's enumerator over a list; callers read it through Current or get_Current() and dispose it.</summary>
	internal sealed class AVz<T> : rxo240o.JZl<T> {
		public AVz(IEnumerable<T> items) : base(items) { }
	}

	internal static class AVzCalls {
		public static T get_Current<T>(this AVz<T> enumerator) { return enumerator.Current; }
	}

	/// <summary>A second list of the part: c is the count, f reads an item.</summary>
	internal class AVl<T> : ASI<T> {
		public int c() { return Count(); }
		public T f(int index) { return Get(index); }
	}

	/// <summary>A row's values by position.</summary>
	internal class AVo : ArrayList {
		public AVo() { }
		public AVo(int capacity) : base(capacity) { }
	}

	/// <summary>A forward iterator over a map's keys (a snapshot): pA moves to the next key, pw is that key.</summary>
	internal sealed class AVb : rxo240o.JZh {
		private object key;
		public AVb(IEnumerable keys) : base(keys) { }

		public bool pA() {
			if(!WD()) {
				return false;
			}
			key = We();
			return true;
		}

		public object pw() { return key; }
	}

	/// <summary>A map of names (ignoring case) to values: u puts, v reads (null when missing), G counts, P walks the keys.</summary>
	internal class AVV : KeyValueMap<string, object> {
		public AVV() : base(StringComparer.OrdinalIgnoreCase) { }

		public void u(string key, object value) { Put(key, value); }
		public object v(string key) { return Get(key); }
		public int G() { return Count; }
		public AVb P() { return new AVb(new List<string>(Keys)); }
	}

	/// <summary>The part's map on the engine's KeyValueMap: k(key, value) puts, k(key) reads (the default when missing), x counts, f walks the keys.</summary>
	internal class ApJ<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void k(TKey key, TValue value) { Put(key, value); }
		public TValue k(TKey key) { return Get(key); }
		public int x() { return Count; }
		public AVb f() { return new AVb(new List<TKey>(Keys)); }
	}

	/// <summary>The engine's string builder: pr appends, u is the length.</summary>
	internal sealed class ADp : rxo240o.JZB {
		public ADp() { }

		public ADp(string text) {
			We(text);
		}

		public ADp pr(string text) {
			We(text);
			return this;
		}

		public int u() { return F(); }
	}

	/// <summary>A request parameter: its name and value.</summary>
	internal sealed class RequestParameter {
		public readonly string Name;
		public readonly string Value;

		public RequestParameter(string name, string value) {
			Name = name;
			Value = value;
		}
	}
}
