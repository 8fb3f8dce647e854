using System;
using System.Collections.Generic;
using System.Globalization;

namespace rxo240o {
	/// <summary>
	/// The forward-only reader engine under ForwardOnlyWorkbookEngine, on the streaming reader StreamingWorkbookReader: p(path) or L(stream) opens
	/// the workbook, d(sheet) starts a sheet, k() moves to the next stored cell (false after the last),
	/// c()/m() give its row and column (0-based), d() its value as text, w() the same raw, I() its type
	/// ("n" number, "b" bool, "date", "e" error, "s" text), s(column) the value type of a column; t(query)
	/// answers NamedRange=name, Dimension and Use1904; F() closes the workbook.
	/// </summary>
	internal class ForwardOnlyWorkbookReader : IRowReceiver {
		private readonly IForwardOnlyReaderOwner owner;

		private readonly object syncRoot;

		private StreamingWorkbookReader reader;

		private readonly Queue<object[]> rows = new Queue<object[]>();

		private readonly Dictionary<int, int> columnKinds = new Dictionary<int, int>();

		private object[] currentRow;

		private int cellIndex;

		private CellPosition range;

		public ForwardOnlyWorkbookReader(IForwardOnlyReaderOwner listener, object lockObject) {
			owner = listener;
			syncRoot = lockObject;
		}

		public void p(string path) {
			F();
			reader = new StreamingWorkbookReader(path, new StreamingReaderOptions());
		}

		public void L(WrappedStream stream) {
			F();
			reader = new StreamingWorkbookReader(stream);
		}

		public void F() {
			if (reader != null) {
				reader.c();
				reader = null;
			}
			rows.Clear();
			currentRow = null;
		}

		public void d(string sheet) {
			rows.Clear();
			columnKinds.Clear();
			currentRow = null;
			range = null;
			try {
				reader.t(sheet, this);
			}
			catch (Exception ex) {
				if (owner != null) {
					owner.eN(1, ex.Message);
				}
				throw new ComponentException(201, ex.Message, ex);
			}
		}

		public bool k() {
			while (true) {
				if (currentRow != null) {
					for (cellIndex++; cellIndex < currentRow.Length; cellIndex++) {
						if (currentRow[cellIndex] != null) {
							return true;
						}
					}
					currentRow = null;
				}
				while (rows.Count == 0 && reader != null && reader.F()) {
				}
				if (rows.Count == 0) {
					return false;
				}
				currentRow = rows.Dequeue();
				cellIndex = 0;
			}
		}

		public int c() {
			return currentRow == null ? -1 : (int)currentRow[0] - 1;
		}

		public int m() {
			return currentRow == null ? -1 : cellIndex - 1;
		}

		public string d() {
			object value = Value();
			if (value == null) {
				return null;
			}
			if (value is bool) {
				return (bool)value ? "1" : "0";
			}
			if (value is double) {
				return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			}
			if (value is CellDate) {
				return ((CellDate)value).Value.ToOADate().ToString("R", CultureInfo.InvariantCulture);
			}
			if (value is CellDateTime) {
				return ((CellDateTime)value).Value.ToOADate().ToString("R", CultureInfo.InvariantCulture);
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public string w() {
			return d();
		}

		public string I() {
			return TypeOf(Value());
		}

		public string s(int column) {
			int kind;
			if (!columnKinds.TryGetValue(column + 1, out kind)) {
				return "s";
			}
			switch (kind) {
				case 3:
					return "b";
				case 5:
				case 6:
				case 17:
					return "date";
				case 8:
				case 11:
					return "n";
				default:
					return "s";
			}
		}

		public string t(string query) {
			int equals = query.IndexOf('=');
			string name = equals < 0 ? query : query.Substring(0, equals);
			if (string.Equals(name, "NamedRange", StringComparison.OrdinalIgnoreCase)) {
				return reader.j().y(PY.Fa(query.Substring(equals + 1)));
			}
			if (string.Equals(name, "Dimension", StringComparison.OrdinalIgnoreCase)) {
				return CellReferences.z(range) ? CellReferences.lj(range) : null;
			}
			if (string.Equals(name, "Use1904", StringComparison.OrdinalIgnoreCase)) {
				ParsedWorkbookParts parts = reader.y();
				return parts.H != null && parts.H.w() ? "true" : "false";
			}
			return null;
		}

		public void RR(bool fixedWidth) {
		}

		public void iQ(int firstColumn, int lastColumn, int firstRow, int lastRow) {
			range = new CellPosition(firstColumn, lastColumn, firstRow, lastRow);
		}

		public void eQ(int row, bool empty) {
		}

		public void RU(object[] values) {
			rows.Enqueue(values);
		}

		public void eM(int column, int kind) {
			columnKinds[column] = kind;
		}

		private object Value() {
			return currentRow == null || cellIndex <= 0 || cellIndex >= currentRow.Length ? null : currentRow[cellIndex];
		}

		private static string TypeOf(object value) {
			if (value == null) {
				return null;
			}
			if (value is double || value is int) {
				return "n";
			}
			if (value is bool) {
				return "b";
			}
			if (value is CellDate || value is CellDateTime || value is CellTime) {
				return "date";
			}
			string text = value as string;
			if (text != null && text.StartsWith("#") && CellReferences.H("FORMULA", text)) {
				return "e";
			}
			return "s";
		}
	}
}
