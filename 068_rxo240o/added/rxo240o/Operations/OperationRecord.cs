using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace rxo240o {
	/// <summary>
	/// A record of part 068: the settings an operation runs with, and each result an operation emits. It holds named
	/// attributes, each with one or more string values: fU(name, value) sets one ("name#" adds one more value, so
	/// "cell#" three times gives cell[0..2]); vR(name) reads the first, fg(name, index) any, vA(name) counts them,
	/// NM(name, value, index) replaces one. Names match without regard to case and keep their order (vT, vx).
	/// A result row may also be held as one array of values (vB(true)) with a map from column name to slot (vZ) and
	/// the values (WQ); vR then reads a mapped column from the array.
	/// </summary>
	internal class OperationRecord {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private bool arrayMode;
		private IDictionary columnMap;
		private IList row;

		/// <summary>Sets the attribute to the value; a name ending in '#' adds the value to the attribute's values.</summary>
		public void fU(string name, string value) {
			if(name.EndsWith("#")) {
				Values(name.Substring(0, name.Length - 1)).Add(value);
			} else {
				List<string> list = Values(name);
				list.Clear();
				list.Add(value);
			}
		}

		/// <summary>The first value of the attribute (in array mode, a mapped column's value), or null.</summary>
		public string vR(string name) {
			if(arrayMode && row != null && columnMap != null) {
				object slot = MappedSlot(name);
				if(slot != null) {
					int index = (int)slot;
					if(index < row.Count) {
						object value = row[index];
						return value == null ? null : value as string ?? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
					}
					return null;
				}
			}
			List<string> list;
			return values.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
		}

		/// <summary>The number of values the attribute has.</summary>
		public int vA(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list.Count : 0;
		}

		/// <summary>The value at index, or null.</summary>
		public string fg(string name, int index) {
			List<string> list;
			return values.TryGetValue(name, out list) && index >= 0 && index < list.Count ? list[index] : null;
		}

		/// <summary>Puts the value at index among the attribute's values (the list grows with nulls to reach it).</summary>
		public void NM(string name, string value, int index) {
			List<string> list = Values(name);
			while(list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		/// <summary>The attribute names, in the order they were first set.</summary>
		public string[] vT() {
			return names.ToArray();
		}

		/// <summary>The attribute names that match the pattern, where '*' stands for any text.</summary>
		public string[] vx(string pattern) {
			Regex regex = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			return names.FindAll(n => regex.IsMatch(n)).ToArray();
		}

		/// <summary>Whether the record holds its row as an array of values.</summary>
		public void vB(bool value) {
			arrayMode = value;
		}

		/// <summary>The map from column name to the column's slot in the row array.</summary>
		public void vZ(IDictionary map) {
			columnMap = map;
		}

		/// <summary>The row's values (slots as vZ maps them).</summary>
		public void WQ(IList values) {
			row = values;
		}

		/// <summary>A copy: the attributes and the row array are copied, the column map is shared.</summary>
		public OperationRecord Copy() {
			OperationRecord copy = new OperationRecord();
			foreach(string name in names) {
				copy.names.Add(name);
				copy.values[name] = new List<string>(values[name]);
			}
			copy.arrayMode = arrayMode;
			copy.columnMap = columnMap;
			copy.row = row == null ? null : new ArrayList(row);
			return copy;
		}

		/// <summary>Whether the record holds any attribute or row values.</summary>
		public bool HasValues() {
			return names.Count > 0 || row != null;
		}

		/// <summary>Drops the attributes and the row values; the array mode and the column map stay.</summary>
		public void ClearValues() {
			names.Clear();
			values.Clear();
			row = null;
		}

		private object MappedSlot(string name) {
			if(columnMap.Contains(name)) {
				return columnMap[name];
			}
			foreach(DictionaryEntry entry in columnMap) {
				if(string.Equals(entry.Key as string, name, StringComparison.OrdinalIgnoreCase)) {
					return entry.Value;
				}
			}
			return null;
		}

		private List<string> Values(string name) {
			List<string> list;
			if(!values.TryGetValue(name, out list)) {
				list = new List<string>();
				values[name] = list;
				names.Add(name);
			}
			return list;
		}
	}

	/// <summary>
	/// Makes records: m() a new empty one.
	/// </summary>
	internal static class MRR {
		public static OperationRecord m() {
			return new OperationRecord();
		}
	}
}
