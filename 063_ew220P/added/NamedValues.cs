using System;
using System.Collections.Generic;

namespace ew220P
{
	/// <summary>
	/// A row of named values, also used for a request's settings: Rs is the column map (name to index, without regard
	/// to case), Rz the values. pR sets, Rj and RT read as text, Rq lists the names that match a pattern ("views*").
	/// </summary>
	internal class NamedValues
	{
		private ObjectMap columns = ObjectMap.CaseInsensitive();
		private RowValues values = new RowValues();

		public object Rs() {
			return columns;
		}

		public object Rz() {
			return values;
		}

		public void pR(string name, string value) {
			Set(name, value);
		}

		public void Set(string name, object value) {
			object index = columns.l(name);
			if (index == null) {
				columns.N(name, values.Size());
				values.Add(value);
			} else {
				values.Set((int)index, value);
			}
		}

		public bool Has(string name) {
			return columns.ContainsKey(name);
		}

		public object Value(string name) {
			object index = columns.l(name);
			return index == null ? null : values.I((int)index);
		}

		public string Rj(string name) {
			object value = Value(name);
			return value == null ? null : value as string ?? value.ToString();
		}

		public string RT(string name) {
			return Rj(name);
		}

		/// <summary>The names of the columns, in order.</summary>
		public List<string> Names() {
			List<string> names = new List<string>();
			KeySnapshotIterator keys = ColumnMapHelpers.lT(columns);
			while (keys.yo()) {
				names.Add((string)keys.yG());
			}
			return names;
		}

		/// <summary>The names that match pattern, where a trailing * stands for any rest.</summary>
		public string[] Rq(string pattern) {
			List<string> names = new List<string>();
			bool prefix = pattern.EndsWith("*");
			string stem = prefix ? pattern.Substring(0, pattern.Length - 1) : pattern;
			foreach (string name in Names()) {
				if (prefix ? name.StartsWith(stem, StringComparison.OrdinalIgnoreCase) : vm.RP(name, stem)) {
					names.Add(name);
				}
			}
			return names.ToArray();
		}

		/// <summary>Empties the row.</summary>
		public void yi(bool clear) {
			if (clear) {
				columns = ObjectMap.CaseInsensitive();
				values = new RowValues();
			}
		}

		/// <summary>Takes a copy of a column map (name to index).</summary>
		public void yB(object columnMap) {
			ObjectMap source = (ObjectMap)columnMap;
			columns = ObjectMap.CaseInsensitive();
			KeySnapshotIterator keys = source.r();
			while (keys.yo()) {
				object key = keys.yG();
				columns.N(key, source.l(key));
			}
		}

		/// <summary>Takes a copy of a row's values.</summary>
		public void yc(object rowValues) {
			values = new RowValues((RowValues)rowValues);
		}

		public NamedValues Copy() {
			NamedValues copy = new NamedValues();
			copy.yB(columns);
			copy.yc(values);
			return copy;
		}
	}
}
