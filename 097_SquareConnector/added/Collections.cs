namespace SquareConnector {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using EvdeFen.Sql;

	/// <summary>
	/// The part's map (the engine's KeyValueMap): j puts, T gets (the default value for a missing key), V is the count,
	/// s walks the keys. A command hands its context variables on as a Hashtable (a copy).
	/// </summary>
	internal class ContextVariableMap<TKey, TValue> : KeyValueMap<TKey, TValue> {
		public void j(TKey key, TValue value) {
			Put(key, value);
		}

		public TValue T(TKey key) {
			return Get(key);
		}

		public int V() {
			return Count;
		}

		public KeyEnumerator s() {
			return new KeyEnumerator(Keys.Cast<object>());
		}

		public static implicit operator Hashtable(ContextVariableMap<TKey, TValue> map) {
			Hashtable copy = new Hashtable();
			foreach (KeyValuePair<TKey, TValue> entry in map) {
				copy[entry.Key] = entry.Value;
			}
			return copy;
		}
	}

	/// <summary>
	/// Walks a map's keys (the engine's enumerator JZl): Aw moves to the next, AK gives it.
	/// </summary>
	internal class KeyEnumerator : rxo240o.JZl<object> {
		public KeyEnumerator(IEnumerable<object> keys) : base(keys) {
		}

		public bool Aw() {
			return MoveNext();
		}

		public object AK() {
			return Current;
		}
	}

	/// <summary>
	/// The part's list (the engine's ItemList): FB is the count, uw an item, Fy the items to walk.
	/// </summary>
	internal class ResultList<T> : ItemList<T> {
		public int FB() {
			return Size();
		}

		public T uw(int index) {
			return Get(index);
		}

		public IEnumerable<T> Fy() {
			return this;
		}
	}

	/// <summary>
	/// The values of a row, by position (ResultRow.Hm).
	/// </summary>
	internal class ChangeValueList : ItemList<object> {
	}

	/// <summary>
	/// A map of names (ignoring case) to values: a and AddEntry set, W gets.
	/// </summary>
	internal class SettingsDictionary : KeyValueMap<string, object> {
		public SettingsDictionary() : base(StringComparer.OrdinalIgnoreCase) {
		}

		public void a(string name, object value) {
			Put(name, value);
		}

		public void AddEntry(string name, object value) {
			Put(name, value);
		}

		public object W(string name) {
			return Get(name);
		}
	}

	/// <summary>
	/// A text being built (the engine's JZB): AF appends, AA finds a text, V is the length, Ap cuts it to a length.
	/// </summary>
	internal class StringAccumulator : rxo240o.JZB {
		public StringAccumulator(string text) {
			We(text);
		}

		public StringAccumulator AF(string text) {
			We(text);
			return this;
		}

		public int AA(string text) {
			return ToString().IndexOf(text, StringComparison.Ordinal);
		}

		public int V() {
			return F();
		}

		public void Ap(int length) {
			G(length);
		}
	}

	/// <summary>
	/// A row of name/value pairs (names ignore case): the input settings of an operation and the rows the service's
	/// answers give. A name may hold several values (Hd counts them, uz reads one); HX reads the first, Bm replaces them
	/// with one, Add appends one. Hc and Hm set the row from a map of names to positions and a list of values.
	/// </summary>
	internal class ResultRow {
		private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();
		private SettingsDictionary positions = new SettingsDictionary();
		private ChangeValueList values = new ChangeValueList();

		public string HX(string name) {
			foreach (KeyValuePair<string, string> entry in entries) {
				if (KeywordRegistry.vX(entry.Key, name)) {
					return entry.Value;
				}
			}
			return null;
		}

		public void Bm(string name, string value) {
			int at = entries.FindIndex(entry => KeywordRegistry.vX(entry.Key, name));
			entries.RemoveAll(entry => KeywordRegistry.vX(entry.Key, name));
			entries.Insert(at < 0 ? entries.Count : Math.Min(at, entries.Count), new KeyValuePair<string, string>(name, value));
		}

		public void Add(string name, string value) {
			entries.Add(new KeyValuePair<string, string>(name, value));
		}

		public int Hd(string name) {
			return entries.Count(entry => KeywordRegistry.vX(entry.Key, name));
		}

		public string uz(string name, int index) {
			return entries.Where(entry => KeywordRegistry.vX(entry.Key, name)).ElementAt(index).Value;
		}

		/// <summary>The names of the row, each once, in their order.</summary>
		public string[] An() {
			return entries.Select(entry => entry.Key).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
		}

		/// <summary>Keeps the entries whose name starts with prefix ("*": all of them) and removes the others (null: all).</summary>
		public void HK(string prefix) {
			entries.RemoveAll(entry => prefix == null || (prefix != "*" && !entry.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)));
		}

		public void Hc(SettingsDictionary positions) {
			this.positions = positions;
			Rebuild();
		}

		public void Hm(ChangeValueList values) {
			this.values = values;
			Rebuild();
		}

		private void Rebuild() {
			entries.Clear();
			foreach (KeyValuePair<string, object> position in positions.OrderBy(pair => Convert.ToInt32(pair.Value))) {
				int index = Convert.ToInt32(position.Value);
				if (index < values.Size()) {
					object value = values.Get(index);
					entries.Add(new KeyValuePair<string, string>(position.Key, value == null ? null : value.ToString()));
				}
			}
		}
	}

	/// <summary>
	/// A procedure's parameters (TypeMapper.f): U is the count, x one parameter, M all of them.
	/// </summary>
	internal class ParamInfoSet {
		private readonly SpParameterInfo[] parameters;

		public ParamInfoSet(SpParameterInfo[] parameters) {
			this.parameters = parameters;
		}

		public int U() {
			return parameters.Length;
		}

		public SpParameterInfo x(int index) {
			return parameters[index];
		}

		public SpParameterInfo[] M() {
			return parameters;
		}
	}
}
