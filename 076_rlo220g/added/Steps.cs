using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace rlo220g {
	/// <summary>
	/// The steps that name a sheet's cells (SheetRequestBase.N): v turns a row of grid data (a "values" list of cells) into cells
	/// and their background colours, P names the cells (by the header row, or by the column letters), C gives the
	/// colour of a column under the name the map gives it.
	/// </summary>
	internal static class CellNamingSteps {
		public static RowStep v(PZl<string, string> colours) {
			return new GridCells();
		}

		public static RowStep P(PZl<string, string> colours) {
			return new CellNames();
		}

		public static RowStep C(PZl<string, string> colours, string table) {
			return new Colours(colours);
		}

		/// <summary>A row of grid data: each cell's formatted value (__cellN) and background colour (__colorN, #rrggbb).</summary>
		private sealed class GridCells : RowStep {
			public override void VM(jcx row) {
				string json = row.yG("values");
				if(row.yM("__count") > 0 || xa.hw(json) || !json.StartsWith("[")) {
					return;
				}
				JArray cells = JArray.Parse(json);
				row.yz("values");
				row.qK("__count", cells.Count.ToString(CultureInfo.InvariantCulture));
				for(int i = 0; i < cells.Count; i++) {
					row.qK("__cell" + i, JsonRequestOperation.Text(cells[i]["formattedValue"]));
					JToken colour = cells[i].SelectToken("effectiveFormat.backgroundColor");
					if(colour != null) {
						row.qK("__color" + i, "#" + Part(colour, "red") + Part(colour, "green") + Part(colour, "blue"));
					}
				}
			}

			private static string Part(JToken colour, string name) {
				JToken value = colour[name];
				return ((int)System.Math.Round((value == null ? 0 : (double)value) * 255)).ToString("x2");
			}
		}

		/// <summary>
		/// Names the cells: with a header (the setting header, true by default) the first row gives the names and is
		/// held back (or, with transform:pushdummy, passed on with empty values); without one the cells take the
		/// letters of their columns from the first column of the setting range.
		/// </summary>
		private sealed class CellNames : RowStep {
			private readonly List<string> names = new List<string>();
			private bool header;
			private bool dummy;
			private int firstColumn;
			private bool held;

			public override void Vb(jlb context) {
				header = xa.wF(context.ya("header"), true);
				dummy = xa.wF(context.ya("transform:pushdummy"), false);
				firstColumn = xa.hw(context.ya("range")) ? 1 : new A1Range(context.ya("range")).k();
				names.Clear();
			}

			public override void VM(jcx row) {
				int count = xa.wS(row.yG("__count"), -1);
				held = false;
				if(count < 0) {
					return;
				}
				if(header && names.Count == 0) {
					for(int i = 0; i < count; i++) {
						names.Add(xa.wO(row.yG("__cell" + i), SheetRanges.Y(firstColumn - 1 + i)));
					}
					held = !dummy;
					if(dummy) {
						foreach(string name in names) {
							row.qK(name, "");
						}
					}
					return;
				}
				for(int i = 0; i < count; i++) {
					string name = i < names.Count ? names[i] : SheetRanges.Y(firstColumn - 1 + i);
					row.qK(name, row.yG("__cell" + i));
					if(row.yM("__color" + i) > 0) {
						row.qK("__color:" + name, row.yG("__color" + i));
					}
				}
			}

			public override bool cp() {
				return held;
			}
		}

		/// <summary>Gives each mapped column's background colour under the mapped name.</summary>
		private sealed class Colours : RowStep {
			private readonly PZl<string, string> colours;

			public Colours(PZl<string, string> colours) {
				this.colours = colours;
			}

			public override void VM(jcx row) {
				foreach(KeyValuePair<string, string> colour in colours) {
					row.qK(colour.Value, row.yG("__color:" + colour.Key));
				}
			}
		}
	}

	/// <summary>Gives each row of a sheet its Id: its row number (its column's number, for COLUMNS) from the setting range.</summary>
	internal sealed class RowIdStep : RowStep {
		private readonly string table;
		private int first;

		public RowIdStep(string table) {
			this.table = table;
		}

		public override void Vb(jlb context) {
			A1Range range = xa.hw(context.ya("range")) ? new A1Range("A1") : new A1Range(context.ya("range"));
			first = xa.wp(context.ya("Orientation"), "COLUMNS") ? range.k() : range.d();
		}

		public override void VM(jcx row) {
			if(row.yM("__index") > 0) {
				row.qK("Id", (first + xa.wS(row.yG("__index"), 0)).ToString(CultureInfo.InvariantCulture));
			}
		}
	}

	/// <summary>The last step: takes the reader's own entries (__...) out of each row.</summary>
	internal sealed class InternalEntriesStep : RowStep {
		public override void VM(jcx row) {
			row.tw().RemoveAll(item => item.Key.StartsWith("__"));
		}
	}

	/// <summary>
	/// Reads a sheet's definition from its rows (SheetColumnsOperation): holds every row back and then pushes one row per column
	/// (ColumnName, DataType as a System.Data.DbType number): with detectTypes, and TypeDetectionScheme not None,
	/// a column whose values are all whole numbers is 11 (Int32), all numbers 8 (Double), all true/false 3
	/// (Boolean), all dates 6 (DateTime); else 16 (String).
	/// </summary>
	internal sealed class ColumnDefinitionStep : RowStep {
		private readonly bool detectTypes;
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(System.StringComparer.OrdinalIgnoreCase);
		private bool detect;

		public ColumnDefinitionStep(bool detectTypes) {
			this.detectTypes = detectTypes;
		}

		public override void Vb(jlb context) {
			detect = detectTypes && !xa.wp(context.ya("TypeDetectionScheme"), "None");
		}

		public override void VM(jcx row) {
			foreach(KeyValuePair<string, string> item in row.tw()) {
				if(item.Key.StartsWith("__") || xa.wp(item.Key, "Id")) {
					continue;
				}
				if(!values.ContainsKey(item.Key)) {
					names.Add(item.Key);
					values[item.Key] = new List<string>();
				}
				if(!xa.hw(item.Value)) {
					values[item.Key].Add(item.Value);
				}
			}
		}

		public override bool cp() {
			return true;
		}

		public override void End(jlb context) {
			foreach(string name in names) {
				jcx column = new jcx();
				column.qK("ColumnName", name);
				column.qK("DataType", detect ? Type(values[name]).ToString(CultureInfo.InvariantCulture) : "16");
				context.Push(column);
			}
		}

		private static int Type(List<string> items) {
			if(items.Count == 0) {
				return 16;
			}
			int whole;
			double number;
			bool flag;
			global::System.DateTime date;
			if(items.TrueForAll(item => int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))) {
				return 11;
			}
			if(items.TrueForAll(item => double.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out number))) {
				return 8;
			}
			if(items.TrueForAll(item => bool.TryParse(item, out flag))) {
				return 3;
			}
			if(items.TrueForAll(item => global::System.DateTime.TryParse(item, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))) {
				return 6;
			}
			return 16;
		}
	}
}
