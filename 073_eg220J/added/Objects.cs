using System;
using System.Collections.Generic;
using eg220J;

namespace EvdeFen.Objects {
	/// <summary>
	/// A row's column map (the part's name for the engine's KeyValueMap): names to slots, and the other maps the
	/// operations keep (XPath to name, slot to value). Text keys compare ignoring case.
	/// </summary>
	internal class LXp : KeyValueMap<object, object> {
		public LXp() : base(new KeyComparer()) {
		}

		public void x(object key, object value) {
			Put(key, value);
		}

		public int U() {
			return Count;
		}

		public int b(object key) {
			return Convert.ToInt32(Get(key));
		}

		private sealed class KeyComparer : IEqualityComparer<object> {
			public new bool Equals(object a, object b) {
				string first = a as string;
				string second = b as string;
				return first != null && second != null ? string.Equals(first, second, StringComparison.OrdinalIgnoreCase) : object.Equals(a, b);
			}

			public int GetHashCode(object key) {
				string text = key as string;
				return text != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(text) : key.GetHashCode();
			}
		}
	}

	/// <summary>
	/// A row's values by slot; a slot holds every value of its column (a JSON array gives several).
	/// </summary>
	internal class LXR : ItemList<yfH<string>> {
		/// <summary>Sizes the record to count slots.</summary>
		public void D(int count) {
			while(Count() > count) {
				RemoveAt(Count() - 1);
			}
			while(Count() < count) {
				Add(new yfH<string>());
			}
		}

		/// <summary>Sets a slot to one value.</summary>
		public void x(int index, string value) {
			yfH<string> values = At(index);
			values.Clear();
			values.Add(value);
		}

		internal yfH<string> At(int index) {
			if(Count() <= index) {
				D(index + 1);
			}
			return this[index];
		}
	}

	/// <summary>
	/// An item: named values over a column map (Kq) and a record (KB). A name ending in '#' adds a further value;
	/// after Kh(true) every gd does.
	/// </summary>
	internal class LWL {
		private LXp columns = new LXp();
		private LXR record = new LXR();
		private bool addValues;

		public LXp Kq() {
			return columns;
		}

		public void Kq(LXp columns) {
			this.columns = columns;
		}

		public LXR KB() {
			return record;
		}

		public void KB(LXR record) {
			this.record = record;
		}

		public void Kh(bool addValues) {
			this.addValues = addValues;
		}

		public void gd(string name, string value) {
			bool add = addValues || name.EndsWith("#");
			name = name.TrimEnd('#');
			if(!columns.ContainsKey(name)) {
				columns.x(name, columns.U());
			}
			yfH<string> values = record.At(columns.b(name));
			if(!add) {
				values.Clear();
			}
			values.Add(value);
		}

		public string KJ(string name) {
			return KL(name) > 0 ? Values(name).CR(0) : null;
		}

		public int KL(string name) {
			yfH<string> values = Values(name);
			return values == null ? 0 : values.gX();
		}

		public string gy(string name, int index) {
			return Values(name).CR(index);
		}

		/// <summary>Removes a column's values; "*" removes them all.</summary>
		public void Kn(string name) {
			if(name == "*") {
				record.Clear();
			} else if(Values(name) != null) {
				Values(name).Clear();
			}
		}

		/// <summary>The names that hold a value.</summary>
		public string[] KV() {
			List<string> names = new List<string>();
			foreach(object name in columns.Keys) {
				if(name is string && KL((string)name) > 0) {
					names.Add((string)name);
				}
			}
			return names.ToArray();
		}

		private yfH<string> Values(string name) {
			if(name == null || !columns.ContainsKey(name)) {
				return null;
			}
			int index = columns.b(name);
			return index < record.Count() ? record[index] : null;
		}
	}
}
