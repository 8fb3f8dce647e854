using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace cg190q {
	/// <summary>
	/// A row of named values: Oy maps each name (ignoring case) to its position in the values Or; mK sets a value, OT
	/// reads one as text, Op lists the names in order. A value may be a list (OJ counts it, mB reads an item).
	/// pw names the row, pC marks it as a result row.
	/// </summary>
	internal class NamedValueRow {
		private AVV positions;
		private AVo values;
		private object name;
		private bool result;

		public NamedValueRow() : this(new AVV(), new AVo()) {
		}

		protected NamedValueRow(AVV positions, AVo values) {
			this.positions = positions ?? new AVV();
			this.values = values ?? new AVo();
		}

		public AVV Oy() { return positions; }
		public AVo Or() { return values; }
		public void pU(AVV map) { positions = map; }
		public void pV(AVo items) { values = items; }
		public void pw(object rowName) { name = rowName; }
		public void pC(bool isResult) { result = isResult; }

		public string[] Op() {
			string[] names = new string[positions.Count];
			foreach(KeyValuePair<string, object> entry in positions) {
				int index = (int)entry.Value;
				if(index < names.Length) {
					names[index] = entry.Key;
				}
			}
			return Array.FindAll(names, n => n != null);
		}

		/// <summary>The value of a name as it is stored (null when the row has none).</summary>
		public object Oi(string key) {
			object position = positions.v(key);
			return position == null || (int)position >= values.Count ? null : values[(int)position];
		}

		/// <summary>The value of a name as text (the first item of a list).</summary>
		public string OT(string key) {
			IList items = Items(Oi(key));
			return items == null ? Text(Oi(key)) : items.Count == 0 ? null : Text(items[0]);
		}

		public void mK(string key, object value) {
			object position = positions.v(key);
			if(position == null) {
				positions.u(key, values.Count);
				values.Add(value);
			} else {
				while(values.Count <= (int)position) {
					values.Add(null);
				}
				values[(int)position] = value;
			}
		}

		public int OJ(string key) {
			object value = Oi(key);
			return value == null ? 0 : Items(value) != null ? Items(value).Count : 1;
		}

		public string mB(string key, int index) {
			object value = Oi(key);
			return Items(value) != null ? Text(Items(value)[index]) : index == 0 ? Text(value) : null;
		}

		/// <summary>The items of a list value (null for a single value).</summary>
		private static IList Items(object value) {
			return value is string || !(value is IEnumerable) ? null : value as IList ?? new ArrayList(new List<object>(Each((IEnumerable)value)));
		}

		private static IEnumerable<object> Each(IEnumerable items) {
			foreach(object item in items) {
				yield return item;
			}
		}

		private static string Text(object value) {
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A row made from a named set of positions and values (AgT).</summary>
	internal sealed class AUo : NamedValueRow {
		public AUo(AgT data, bool isResult) : base(data.Data.Positions, data.Data.Values) {
			pw(data.Name);
			pC(isResult);
		}
	}

	/// <summary>A name with a row's positions and values.</summary>
	internal sealed class AgT {
		public readonly string Name;
		public readonly AUp Data;

		public AgT(string name, AUp data) {
			Name = name;
			Data = data;
		}
	}

	/// <summary>A row's positions (name to place) and values; the extra values (attributes) are not kept.</summary>
	internal sealed class AUp {
		public readonly AVV Positions;
		public readonly AVo Values;

		public AUp(bool attributes, AVV positions, AVo values, AVo extra) {
			Positions = positions;
			Values = values;
		}
	}

	/// <summary>Makes an empty row (M).</summary>
	internal static class EmptyRowFactory {
		public static NamedValueRow M() { return new NamedValueRow(); }
	}
}
