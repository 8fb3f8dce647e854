using System.Collections.Generic;

namespace rxo240o {
	/// <summary>
	/// The rows of one sheet, read forward through the streaming reader StreamingWorkbookReader: Ug() starts reading,
	/// UU() moves to the next row (false after the last), UK() gives its values (slot 0 the row
	/// number, then one slot per column, column A at 1), UW() tells whether it is empty, Uv() the area
	/// read (first column O, last column w, first row m, last row f; null while unknown), Ul() the
	/// columns seen with their value kinds, UR() closes the reader.
	/// A sheet given as "Sheet!A1:C9", or an area in the options' W, limits the rows and columns to that
	/// area; every row is then as wide as the area. An open workbook of the same file with changes not yet
	/// saved (InMemoryWorkbook.Unsaved) is read instead of the file.
	/// </summary>
	internal class SheetRowEnumerator : IRowReceiver {
		private sealed class Row {
			public int Number;

			public bool Empty;

			public object[] Values;
		}

		private readonly StreamingWorkbookReader reader;

		private readonly string sheet;

		private readonly CellPosition area;

		private readonly Queue<Row> pending = new Queue<Row>();

		private readonly List<int> kinds = new List<int>();

		private Row last;

		private Row current;

		private CellPosition range;

		private bool started;

		public SheetRowEnumerator(string path, string sheetReference, StreamingReaderOptions options) {
			string sheetName = sheetReference;
			string reference = options == null ? null : options.W;
			int separator = sheetReference == null ? -1 : sheetReference.LastIndexOf('!');
			if (separator > 0) {
				sheetName = CellReferences.V(sheetReference.Substring(0, separator));
				reference = sheetReference.Substring(separator + 1).Replace("$", "");
			}
			sheet = sheetName;
			StreamingReaderOptions readOptions = options ?? new StreamingReaderOptions();
			if (!PY.FM(reference)) {
				int[] bounds = CellReferences.X(reference);
				if (bounds[0] > 0 && bounds[2] > 0) {
					area = new CellPosition(bounds[0], bounds[1] > 0 ? bounds[1] : bounds[0], bounds[2], bounds[3] > 0 ? bounds[3] : int.MaxValue);
					// The reader is told to take no dimension of its own, so every row comes whole and
					// is cut to the area here.
					readOptions = Copy(readOptions);
					readOptions.H = true;
					range = area;
				}
			}
			// Changes held in memory by an open workbook of the same file are read instead of the file.
			byte[] unsaved = InMemoryWorkbook.Unsaved(path);
			reader = unsaved == null ? new StreamingWorkbookReader(path, readOptions) : new StreamingWorkbookReader(new WrappedStream(new System.IO.MemoryStream(unsaved)), readOptions);
		}

		public void Ug() {
			if (!started) {
				started = true;
				reader.t(sheet, this);
			}
		}

		public bool UU() {
			Ug();
			while (pending.Count == 0 && reader.F()) {
			}
			if (pending.Count == 0) {
				current = null;
				return false;
			}
			current = pending.Dequeue();
			return true;
		}

		public object[] UK() {
			if (current == null) {
				return null;
			}
			int width = area != null ? area.w + 1 : (current.Values != null ? current.Values.Length : 1);
			if (range != null && area == null && CellReferences.z(range)) {
				width = System.Math.Max(width, range.w + 1);
			}
			object[] values = new object[width];
			if (current.Values != null) {
				for (int i = 1; i < current.Values.Length && i < width; i++) {
					if (area == null || i >= area.O) {
						values[i] = current.Values[i];
					}
				}
			}
			values[0] = current.Number;
			return values;
		}

		public bool UW() {
			if (current == null || current.Empty || current.Values == null) {
				return true;
			}
			for (int i = 1; i < current.Values.Length; i++) {
				if (current.Values[i] != null && (area == null || i >= area.O && i <= area.w)) {
					return false;
				}
			}
			return true;
		}

		public CellPosition Uv() {
			return range;
		}

		public SheetColumn[] Ul() {
			int width = kinds.Count;
			if (area != null) {
				width = System.Math.Max(width, area.w + 1);
			}
			else if (range != null && CellReferences.z(range)) {
				width = System.Math.Max(width, range.w + 1);
			}
			if (width == 0) {
				return null;
			}
			SheetColumn[] columns = new SheetColumn[width];
			columns[0] = new SheetColumn("RowId", 11);
			for (int i = 1; i < width; i++) {
				int kind = i < kinds.Count && kinds[i] != 0 ? kinds[i] : 16;
				columns[i] = new SheetColumn(CellReferences.G(i), kind);
			}
			return columns;
		}

		public void UR() {
			reader.c();
		}

		public void RR(bool fixedWidth) {
		}

		public void iQ(int firstColumn, int lastColumn, int firstRow, int lastRow) {
			if (area == null) {
				range = new CellPosition(firstColumn, lastColumn, firstRow, lastRow);
			}
		}

		public void eQ(int row, bool empty) {
			if (area != null && (row < area.m || row > area.f)) {
				last = null;
				return;
			}
			last = new Row();
			last.Number = row;
			last.Empty = empty;
			pending.Enqueue(last);
		}

		public void RU(object[] values) {
			if (last != null) {
				last.Values = values;
			}
		}

		public void eM(int column, int kind) {
			while (kinds.Count <= column) {
				kinds.Add(0);
			}
			kinds[column] = kind;
		}

		private static StreamingReaderOptions Copy(StreamingReaderOptions options) {
			StreamingReaderOptions copy = new StreamingReaderOptions();
			copy.O = options.O;
			copy.dtr = options.dtr;
			copy.X = options.X;
			copy.j = options.j;
			copy.H = options.H;
			copy.E = options.E;
			copy.g = options.g;
			copy.B = options.B;
			copy.W = options.W;
			copy.P = options.P;
			return copy;
		}
	}
}
