// A row or a set of settings: named attributes with one or more values each, and the row's values by index
// with the map of column names to indexes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace bs220P {
	internal class Record {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> attributes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private Hashtable columns = new CxL();
		private ArrayList values = new CgM();
		private bool record;

		// The first value of a name (an attribute, else the row's value of that column), null when it has none.
		public string Pi(string name) { return tL(name, 0); }

		// The value at a column index, null outside the row.
		public string Pi(int index) { return index >= 0 && index < values.Count && values[index] != null ? values[index].ToString() : null; }

		public string tL(string name, int index) {
			List<string> list;
			if (name != null && attributes.TryGetValue(name, out list)) {
				return index < list.Count ? list[index] : null;
			}
			return index == 0 && name != null ? Pi(Jy(name)) : null;
		}

		// Sets a name to one value.
		public void tP(string name, string value) {
			Values(name).Clear();
			Values(name).Add(value);
		}

		// Adds a value to a name.
		public void tJ(string name, string value) { Values(name).Add(value); }

		public void eP(string name, string value, int index) {
			List<string> list = Values(name);
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		public string[] PQ() { return names.ToArray(); }

		public int PQ(string name) {
			List<string> list;
			return attributes.TryGetValue(name, out list) ? list.Count : 0;
		}

		// The names that match a pattern, where a closing "*" matches any rest.
		public string[] Pr(string pattern) {
			List<string> result = new List<string>();
			bool prefix = pattern.EndsWith("*");
			string text = prefix ? pattern.Substring(0, pattern.Length - 1) : pattern;
			foreach (string name in names) {
				if (prefix ? name.StartsWith(text, StringComparison.OrdinalIgnoreCase) : string.Equals(name, text, StringComparison.OrdinalIgnoreCase)) {
					result.Add(name);
				}
			}
			return result.ToArray();
		}

		public bool Pr() { return record; }
		public void PZ(bool value) { record = value; }

		public Hashtable PS() { return columns; }

		// Removes the names that match a pattern (all of them for null).
		public void PS(string pattern) {
			foreach (string name in pattern == null ? PQ() : Pr(pattern)) {
				names.Remove(name);
				attributes.Remove(name);
			}
		}

		public void Jm(Hashtable map) { columns = map; }
		public ArrayList Pd() { return values; }
		public void JF(ArrayList items) { values = items; }

		// The index of a column, -1 when the row has none of that name.
		public int Jy(string name) {
			object index = columns[name];
			return index == null ? -1 : (int)index;
		}

		private List<string> Values(string name) {
			List<string> list;
			if (!attributes.TryGetValue(name, out list)) {
				list = new List<string>();
				attributes[name] = list;
				names.Add(name);
			}
			return list;
		}
	}
}
