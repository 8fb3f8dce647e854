using System;
using System.Collections;
using System.Collections.Generic;
using HubSpotConnector;

/// <summary>
/// A map of named values in the order they were added, names compared without case (the part names it from the global
/// namespace too): o puts, k reads (or with no argument walks the names), e counts.
/// </summary>
public class ConnectionProperties : KeyValueMap<string, object> {
	public ConnectionProperties() : base(StringComparer.OrdinalIgnoreCase) {
	}

	public void o(string name, object value) {
		this[name] = value;
	}

	public object k(string name) {
		return base.Get(name);
	}

	public void o(object name, object value) {
		this[(string)name] = value;
	}

	public bool Remove(object name) {
		return base.Remove((string)name);
	}

	public object k(object name) {
		return base.Get((string)name);
	}

	public object Get(object name) {
		return base.Get((string)name);
	}

	public bool ContainsKey(object name) {
		return base.ContainsKey((string)name);
	}

	public MapEntryEnumerator k() {
		return new MapEntryEnumerator(Keys);
	}

	public MapEntryEnumerator GetKeys() {
		return k();
	}

	public MapEntryEnumerator GetKeyEnumerator() {
		return k();
	}

	public int e() {
		return base.Count;
	}

	public new int Count() {
		return base.Count;
	}

	public new void Add(string name, object value) {
		this[name] = value;
	}

	public void SetProperty(string name, object value) {
		this[name] = value;
	}
}

namespace HubSpotConnector {
	/// <summary>
	/// A list of values by position: C counts, H and g read, B sets (position first), r sets (value first), L pads
	/// with nulls up to a size, d removes.
	/// </summary>
	public partial class ValueList : List<object> {
		public ValueList() {
		}

		public ValueList(int capacity) : base(capacity) {
		}

		public ValueList(System.Collections.ICollection values) {
			foreach (object value in values) {
				Add(value);
			}
		}

		public int C() {
			return Count;
		}

		public object H(int index) {
			return this[index];
		}

		public object g(int index) {
			return this[index];
		}

		public object Get(int index) {
			return this[index];
		}

		public void B(int index, object value) {
			this[index] = value;
		}

		public void Set(int index, object value) {
			this[index] = value;
		}

		public void r(object value, int index) {
			L(index + 1);
			this[index] = value;
		}

		public void L(int size) {
			while (Count < size) {
				Add(null);
			}
		}

		public void d(int index) {
			RemoveAt(index);
		}

		/// <summary>Sets the value at a position (as r).</summary>
		public void Add(int index, object value) {
			r(value, index);
		}

		public void SetCapacity(int capacity) {
			if (Capacity < capacity) {
				Capacity = capacity;
			}
		}
	}

	/// <summary>
	/// A row of named attributes, each holding one or more text values (a script item): names map to positions in
	/// the values. A name ending in "#" adds a value to the attribute, "name#2" sets its second value.
	/// Oc reads the first value, KK sets it, KI adds one, KR reads one by position, OJ counts them, UU sets one by
	/// position, WS lists the names; Wb and WD give the name map and the values (the first value of each attribute).
	/// </summary>
	public class ResultRow {
		private readonly ConnectionProperties names = new ConnectionProperties();
		private readonly ValueList values = new ValueList();
		private readonly Dictionary<string, List<string>> all = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private ConnectionProperties properties;
		private bool fresh;

		public ResultRow() {
		}

		private static string BaseName(string name, out int position) {
			position = 0;
			int mark = name.IndexOf('#');
			if (mark < 0) {
				return name;
			}
			string index = name.Substring(mark + 1);
			position = index.Length == 0 ? -1 : int.Parse(index);
			return name.Substring(0, mark);
		}

		private List<string> Values(string name, bool create) {
			List<string> list;
			if (!all.TryGetValue(name, out list) && create) {
				list = new List<string>();
				all[name] = list;
				names.o(name, values.Count);
				values.Add(null);
			}
			return list;
		}

		private void Mirror(string name) {
			List<string> list = all[name];
			values[(int)names.k(name)] = list.Count == 0 ? null : list[0];
		}

		/// <summary>Sets the attribute's value ("name#" adds one, "name#n" sets the n-th).</summary>
		public void KK(string name, string value) {
			int position;
			string key = BaseName(name, out position);
			if (position < 0) {
				KI(key, value);
			} else if (position > 0) {
				UU(key, value, position - 1);
			} else {
				List<string> list = Values(key, true);
				list.Clear();
				list.Add(value);
				Mirror(key);
			}
		}

		public void Set(string name, string value) {
			KK(name, value);
		}

		public void Add(string name, string value) {
			KK(name, value);
		}

		/// <summary>Adds a value to the attribute.</summary>
		public void KI(string name, string value) {
			int position;
			string key = BaseName(name, out position);
			Values(key, true).Add(value);
			Mirror(key);
		}

		public void Append(string name, string value) {
			KI(name, value);
		}

		/// <summary>Sets the attribute's value at a position (the values before it are padded with nulls).</summary>
		public void UU(string name, string value, int index) {
			List<string> list = Values(name, true);
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
			Mirror(name);
		}

		public void SetAt(string name, string value, int index) {
			UU(name, value, index);
		}

		/// <summary>The attribute's first value (null when it has none).</summary>
		public string Oc(string name) {
			int position;
			string key = BaseName(name, out position);
			List<string> list = Values(key, false);
			if (list == null) {
				object index = names.k(key);
				return index is int && (int)index < values.Count ? values[(int)index] as string : null;
			}
			if (list.Count == 0) {
				return null;
			}
			return position > 0 ? (position <= list.Count ? list[position - 1] : null) : list[0];
		}

		public string Get(string name) {
			return Oc(name);
		}

		public string GetString(string name) {
			return Oc(name);
		}

		public string KR(string name, int index) {
			List<string> list = Values(name, false);
			return list == null || index >= list.Count ? null : list[index];
		}

		public string GetAt(string name, int index) {
			return KR(name, index);
		}

		public int OJ(string name) {
			List<string> list = Values(name, false);
			return list == null ? 0 : list.Count;
		}

		public int Count(string name) {
			return OJ(name);
		}

		public void Remove(string name) {
			if (all.Remove(name)) {
				int index = (int)names.k(name);
				names.Remove(name);
				values.RemoveAt(index);
				foreach (string other in new List<string>(names.Keys)) {
					int at = (int)names.k(other);
					if (at > index) {
						names.o(other, at - 1);
					}
				}
			}
		}

		public string[] WS() {
			return new List<string>(names.Keys).ToArray();
		}

		public object Wb() {
			return names;
		}

		public object GetColumns() {
			return names;
		}

		public object WD() {
			return values;
		}

		public object GetValues() {
			return values;
		}

		/// <summary>Marks the row as started afresh (a row filled from another one).</summary>
		public void ON(bool value) {
			fresh = value;
		}

		/// <summary>Whether the row has no property bag yet.</summary>
		public bool WN() {
			return properties == null;
		}

		public void Ob(ConnectionProperties bag) {
			properties = bag;
		}
	}
}
