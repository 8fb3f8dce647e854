using System.Globalization;

namespace rxo240o {
	/// <summary>
	/// Appends rows to a sheet of a workbook file (the fast insert): H(sheet, cells, rows) chooses the
	/// sheet and the columns (internal column names such as "A"), t() finds the sheet's last used row,
	/// whose number (1-based) k() gives, H(values, types) appends one row (types are the value kind
	/// codes: 3 bool, 5/6/17 date and time, 7-15 numbers, others text), F() saves the workbook, n()
	/// closes it.
	/// </summary>
	internal class FastRowAppender {
		private readonly InMemoryWorkbook workbook;

		private readonly string path;

		private int[] columns;

		private int lastRow;

		private int appended;

		public FastRowAppender(string file) {
			path = file;
			workbook = new InMemoryWorkbook(null, new object());
			workbook.y(file);
		}

		public void H(string sheet, TypedList<string> cells, int rows) {
			int index = -1;
			for (int i = 0; i < workbook.t(); i++) {
				workbook.k(i);
				if (PY.Er(workbook.c(), sheet)) {
					index = i;
					break;
				}
			}
			if (index < 0) {
				throw new ComponentException(301, "Sheet is invalid: " + sheet);
			}
			workbook.k(index);
			columns = new int[cells.y()];
			for (int i = 0; i < columns.Length; i++) {
				columns[i] = CellReferences.y(cells.b(i)) - 1;
			}
		}

		public void t() {
			CellArea used = CellArea.r(workbook.a("RefDimension"));
			lastRow = used.h + 1;
			workbook.b(0, 0, 1, 1);
			if (lastRow == 1 && PY.FM(workbook.o())) {
				// "A1" is also the dimension of an empty sheet.
				lastRow = 0;
			}
			appended = 0;
		}

		public int k() {
			return lastRow;
		}

		public void H(TypedList<string> values, TypedList<string> types) {
			int row = lastRow + appended;
			for (int i = 0; i < columns.Length && i < values.y(); i++) {
				if (columns[i] < 0) {
					continue;
				}
				workbook.b(row, columns[i], 1, 1);
				workbook.s(TypeOf(i < types.y() ? types.b(i) : null));
				workbook.d(values.b(i));
			}
			appended++;
		}

		public void F() {
			workbook.E(true);
			workbook.X(path);
		}

		public void n() {
			workbook.a();
		}

		private static int TypeOf(string kind) {
			int code;
			if (!int.TryParse(kind, NumberStyles.Integer, CultureInfo.InvariantCulture, out code)) {
				return 0;
			}
			switch (code) {
				case 3:
					return 2;
				case 5:
				case 6:
				case 17:
					return 6;
				case 7:
				case 8:
				case 10:
				case 11:
				case 12:
				case 14:
				case 15:
					return 1;
				default:
					return 0;
			}
		}
	}
}
