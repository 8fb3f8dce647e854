namespace fbo220A {
	using System.Collections.Generic;
	using System.Text;
	using EvdeFen.Sql;

	/// <summary>A map of the provider's registries (Put, Get) on the engine's KeyValueMap.</summary>
	internal class ObjectMap<K, V> : KeyValueMap<K, V> {
	}

	/// <summary>A map of text keys to values (Put, Get, ContainsKey).</summary>
	internal class LookupTable : KeyValueMap<string, object> {
	}

	/// <summary>A map: l puts, W gets (default when missing), l() counts, t() walks the keys.</summary>
	internal class PzE<K, V> : KeyValueMap<K, V> {
		public void l(K key, V value) {
			Put(key, value);
		}

		public V W(K key) {
			return Get(key);
		}

		public int l() {
			return Count;
		}

		public KeyWalker t() {
			return new KeyWalker(new List<object>(ToObjects(Keys)));
		}

		private static IEnumerable<object> ToObjects(IEnumerable<K> keys) {
			foreach (K key in keys) {
				yield return key;
			}
		}
	}

	/// <summary>A walk over keys: qB moves to the next, qA is the current one.</summary>
	internal class KeyWalker {
		private readonly List<object> items;
		private int at = -1;

		public KeyWalker(List<object> items) {
			this.items = items;
		}

		public bool qB() {
			return ++at < items.Count;
		}

		public object qA() {
			return items[at];
		}
	}

	/// <summary>A list on the engine's ItemList; LX() counts.</summary>
	internal class PgP<T> : ItemList<T> {
		public int LX() {
			return Size();
		}
	}

	/// <summary>A map of names to values: K puts, s gets.</summary>
	internal class NamedValueMap : KeyValueMap<string, object> {
		public void K(string key, object value) {
			Put(key, value);
		}

		public object s(string key) {
			return Get(key);
		}
	}

	/// <summary>A text builder: qq appends a value and gives the builder back.</summary>
	internal class TextBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public TextBuilder qq(object value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}

	/// <summary>A name and its value.</summary>
	internal class NameValue {
		public readonly string Name;
		public readonly string Value;

		public NameValue(string name, string value) {
			Name = name;
			Value = value;
		}
	}

	/// <summary>
	/// The settings of a request or one row of a result: names (case ignored) to values; Lu sets one.
	/// </summary>
	internal class lhR {
		protected readonly KeyValueMap<string, string> values = new KeyValueMap<string, string>(System.StringComparer.OrdinalIgnoreCase);
		protected readonly List<string> names = new List<string>();

		public void Lu(string name, string value) {
			if (!values.ContainsKey(name)) {
				names.Add(name);
			}
			values[name] = value;
		}
	}

	/// <summary>The parameters of a command or a row it gives (Get, Set, Names in the order they were set).</summary>
	internal class ParameterSet : lhR {
		public ParameterSet() {
		}

		public ParameterSet(ParameterSet other) {
			foreach (string name in other.names) {
				Set(name, other.Get(name));
			}
		}

		public string Get(string name) {
			string value;
			return values.TryGetValue(name, out value) ? value : null;
		}

		public void Set(string name, string value) {
			Lu(name, value);
		}

		public IList<string> Names {
			get { return names; }
		}
	}

	/// <summary>One header of a request: "header:name" and "header:value".</summary>
	internal class HeaderItem : ParameterSet {
	}
}
