using System;
using System.Collections.Generic;

namespace rto220B {
	/// <summary>
	/// An item: an operation's settings or a row, as names (ignoring case, in order) with one or more values. A name
	/// ending in '#' adds one more value (aggregatexpaths#); "name#n" is the n-th value (from 1); the plain name gives
	/// the first. WA reads, Jo sets (all values of the name become that one), JF reads the i-th value (from 0), Wc
	/// counts a name's values, WM removes a name ("*": all), Wp lists the names.
	/// </summary>
	internal class NamedValueItem {
		private readonly List<KeyValuePair<string, List<string>>> items = new List<KeyValuePair<string, List<string>>>();

		public string WA(string name) {
			int index;
			List<string> values = Find(Split(name, out index));
			if(values == null) {
				return null;
			}
			int at = index < 0 ? 0 : index - 1;
			return at < values.Count ? values[at] : null;
		}

		public string JF(string name, int index) {
			List<string> values = Find(name);
			return values != null && index < values.Count ? values[index] : null;
		}

		public int Wc(string name) {
			List<string> values = Find(name);
			return values == null ? 0 : values.Count;
		}

		public string Jo(string name, string value) {
			int index;
			string baseName = Split(name, out index);
			List<string> values = Find(baseName);
			if(values == null) {
				values = new List<string>();
				items.Add(new KeyValuePair<string, List<string>>(baseName, values));
			}
			if(index == 0) {
				values.Add(value);
			} else if(index < 0) {
				values.Clear();
				values.Add(value);
			} else {
				while(values.Count < index) {
					values.Add(null);
				}
				values[index - 1] = value;
			}
			return value;
		}

		public void WM(string name) {
			items.RemoveAll(item => name == "*" || Same(item.Key, name));
		}

		public string[] Wp() {
			return items.ConvertAll(item => item.Key).ToArray();
		}

		/// <summary>Every name with its values, in order (for copies).</summary>
		internal List<KeyValuePair<string, List<string>>> Entries() {
			return items;
		}

		private List<string> Find(string name) {
			foreach(KeyValuePair<string, List<string>> item in items) {
				if(Same(item.Key, name)) {
					return item.Value;
				}
			}
			return null;
		}

		/// <summary>The name without its '#' part: index 0 for "name#", n for "name#n", -1 for a plain name.</summary>
		private static string Split(string name, out int index) {
			index = -1;
			int mark = name.LastIndexOf('#');
			if(mark < 0) {
				return name;
			}
			string number = name.Substring(mark + 1);
			if(number.Length == 0) {
				index = 0;
				return name.Substring(0, mark);
			}
			int value;
			if(int.TryParse(number, out value) && value > 0) {
				index = value;
				return name.Substring(0, mark);
			}
			return name;
		}

		private static bool Same(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>An item whose contents can be taken out and put into another (j).</summary>
	internal class dSO : NamedValueItem {
		public dnp j() {
			return new dnp(this);
		}
	}

	/// <summary>The contents of an item: L takes them (a copy), WE puts them in.</summary>
	internal sealed class dnp {
		private readonly NamedValueItem item;

		public dnp(NamedValueItem item) {
			this.item = item;
		}

		public List<KeyValuePair<string, List<string>>> L() {
			return item.Entries().ConvertAll(entry => new KeyValuePair<string, List<string>>(entry.Key, new List<string>(entry.Value)));
		}

		public void WE(List<KeyValuePair<string, List<string>>> contents) {
			foreach(KeyValuePair<string, List<string>> entry in contents) {
				item.WM(entry.Key);
				foreach(string value in entry.Value) {
					item.Jo(entry.Key + "#", value);
				}
			}
		}
	}
}
