// The JSON bodies the part sends (JsonBodyWriter, written by paths) and reads back (RL), and the row bodies of SmartsheetOperationBase's INSERT and
// UPDATE.
using System;
using System.Globalization;
using EvdeFen.Sql;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace bs220P {
	/// <summary>How JsonBodyWriter writes a value: k as text, q as true/false, M as a number.</summary>
	internal partial class JsonBodyValueKind {
		public static readonly JsonBodyValueKind k = new JsonBodyValueKind();
		public static readonly JsonBodyValueKind q = new JsonBodyValueKind();
		public static readonly JsonBodyValueKind M = new JsonBodyValueKind();
	}

	/// <summary>
	/// A JSON body written by paths: Y("/json/a/b[2]/c", value) sets that value (text unless a kind says otherwise),
	/// making the objects and arrays on the way ("json[0]" makes the body an array); u empties it; ToString is the JSON.
	/// </summary>
	internal partial class JsonBodyWriter {
		private JToken root;

		public void Y(string path, string value) { Y(path, value, JsonBodyValueKind.k); }

		public void Y(string path, string value, JsonBodyValueKind kind) {
			JToken node = null;
			string[] names = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < names.Length; i++) {
				string name = names[i];
				int index = -1;
				if (name.EndsWith("]")) {
					index = int.Parse(name.Substring(name.IndexOf('[') + 1).TrimEnd(']'));
					name = name.Substring(0, name.IndexOf('['));
				}
				bool last = i == names.Length - 1;
				JToken item = last ? Value(value, kind) : null;
				if (i == 0) {
					if (index < 0) {
						root = root ?? new JObject();
						node = root;
					} else {
						root = root ?? new JArray();
						node = Item((JArray)root, index, item);
					}
					continue;
				}
				JObject parent = (JObject)node;
				if (index < 0 && last) {
					parent[name] = item;
					continue;
				}
				if (parent[name] == null) {
					parent[name] = index < 0 ? (JToken)new JObject() : new JArray();
				}
				node = index < 0 ? parent[name] : Item((JArray)parent[name], index, item);
			}
		}

		public void u() { root = null; }

		public override string ToString() { return root == null ? "{}" : root.ToString(Formatting.None); }

		// The item at an index (objects made up to it), set to the value when one is given.
		private static JToken Item(JArray array, int index, JToken value) {
			while (array.Count <= index) {
				array.Add(new JObject());
			}
			if (value != null) {
				array[index] = value;
			}
			return array[index];
		}

		private static JToken Value(string value, JsonBodyValueKind kind) {
			if (value == null) {
				return JValue.CreateNull();
			}
			if (kind == JsonBodyValueKind.q) {
				return new JValue(WK.hB(value, false));
			}
			decimal number;
			if (kind == JsonBodyValueKind.M && decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number)) {
				return new JValue(number == decimal.Truncate(number) && Math.Abs(number) < long.MaxValue ? (object)(long)number : number);
			}
			return new JValue(value);
		}
	}

	/// <summary>Reads a JSON answer (W) at a path (h): s is the text there, L the number of items of an array there.</summary>
	internal partial class RL {
		private JToken answer;
		private JToken node;

		// The reader's processing options ("StringProcessingOptions=3"): the answer is read as it stands.
		public void v(string options) { }

		public void W(string json) {
			answer = JsonRowReader.Parse(json);
			node = answer;
		}

		public void h(string path) { node = JsonRowReader.Select(answer, path); }

		public string s() { return node is JValue ? JsonRowReader.Text((JValue)node) : node == null ? null : node.ToString(Formatting.None); }

		public int L() { return node is JArray ? ((JArray)node).Count : 0; }
	}

	internal partial class SmartsheetOperationBase {
		/// <summary>
		/// The row body of an INSERT/UPDATE from the statement's values: RowId as the row's id, ToTop as its place, the
		/// other columns as cells by their column ids.
		/// </summary>
		protected internal JsonBodyWriter C(string action, RtV<RestRequest.ColumnValue> values) {
			JsonBodyWriter body = new JsonBodyWriter();
			int cell = 0;
			foreach (RestRequest.ColumnValue item in values) {
				cell = Cell(body, "/json", item.H, item.I, cell);
			}
			return body;
		}

		/// <summary>The cells (and the row's place for an insert) of the index-th row of an INSERT/UPDATE ... SELECT.</summary>
		protected internal void p(string action, JsonBodyWriter body, js rows, jt mapping, int index) {
			int cell = 0;
			for (int i = 0; i < mapping.bex.Length; i++) {
				if (!WK.hf(mapping.bex[i].GetColumnName(), "RowId")) {
					cell = Cell(body, "/json[" + index + "]", mapping.bex[i], rows.ew(mapping.bey[i]), cell);
				}
			}
			if (WK.hf(action, "insert")) {
				body.Y("/json[" + index + "]/toBottom", "true", JsonBodyValueKind.q);
			}
		}

		/// <summary>The id of the index-th row of an INSERT/UPDATE ... SELECT (its RowId column).</summary>
		protected internal void U(JsonBodyWriter body, js rows, jt mapping, int index) {
			for (int i = 0; i < mapping.bex.Length; i++) {
				if (WK.hf(mapping.bex[i].GetColumnName(), "RowId")) {
					body.Y("/json[" + index + "]/id", rows.ew(mapping.bey[i]), JsonBodyValueKind.M);
				}
			}
		}

		private int Cell(JsonBodyWriter body, string row, ColumnInfo column, string value, int cell) {
			if (WK.hf(column.GetColumnName(), "RowId")) {
				body.Y(row + "/id", value, JsonBodyValueKind.M);
			} else if (WK.hf(column.GetColumnName(), "ToTop")) {
				body.Y(row + "/toTop", value, JsonBodyValueKind.q);
			} else if (!WK.hq(column.GetExtraInfo("OTHER:COLUMNID"))) {
				body.Y(row + "/cells[" + cell + "]/columnId", column.GetExtraInfo("OTHER:COLUMNID"), JsonBodyValueKind.M);
				body.Y(row + "/cells[" + cell + "]/value", s(value, column.GetDataType()), WK.hf(column.GetExtraInfo("OTHER:COLUMNTYPE"), "boolean") ? JsonBodyValueKind.q : column.GetDataType() == (int)System.Data.DbType.Decimal ? JsonBodyValueKind.M : JsonBodyValueKind.k);
				return cell + 1;
			}
			return cell;
		}
	}

	internal partial class WK {
		/// <summary>A value as the body takes it.</summary>
		public static string FY(string value) { return value; }
	}
}
