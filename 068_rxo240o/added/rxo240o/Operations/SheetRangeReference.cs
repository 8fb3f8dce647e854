using System;

namespace rxo240o {
	/// <summary>
	/// A sheet reference with a cell range, "Sheet1!A1:C10" (or "Sheet1#A1:C10", as DefineTables is stored): o the
	/// sheet, dtq the range (U its first column and J its last, counted from 1 as the row arrays of the sheet readers are, where slot 0
	/// holds the row number; F its first row, counted from 1).
	/// X(reference) reads one, and gives null for a plain sheet name or a malformed range.
	/// </summary>
	internal class SheetRangeReference {
		public string o;
		public Area dtq;

		internal class Area {
			public int U;
			public int J;
			public int F;
		}

		public static SheetRangeReference X(string reference) {
			if(string.IsNullOrEmpty(reference)) {
				return null;
			}
			int separator = reference.LastIndexOfAny(new char[] { '!', '#' });
			if(separator <= 0 || separator == reference.Length - 1) {
				return null;
			}
			string[] cells = reference.Substring(separator + 1).Replace("$", "").Split(':');
			if(cells.Length > 2) {
				return null;
			}
			int firstColumn, firstRow, lastColumn, lastRow;
			if(!Cell(cells[0], out firstColumn, out firstRow)) {
				return null;
			}
			if(cells.Length == 1) {
				lastColumn = firstColumn;
				lastRow = firstRow;
			} else if(!Cell(cells[1], out lastColumn, out lastRow)) {
				return null;
			}
			SheetRangeReference result = new SheetRangeReference();
			result.o = reference.Substring(0, separator).Trim('\'');
			result.dtq = new Area { U = Math.Min(firstColumn, lastColumn), J = Math.Max(firstColumn, lastColumn), F = Math.Min(firstRow, lastRow) };
			return result;
		}

		/// <summary>Reads "B12" as column 2, row 12.</summary>
		private static bool Cell(string text, out int column, out int row) {
			column = -1;
			row = 0;
			int i = 0;
			int letters = 0;
			while(i < text.Length && char.IsLetter(text[i])) {
				letters = letters * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
				i++;
			}
			if(i == 0 || i == text.Length || !int.TryParse(text.Substring(i), out row) || row < 1) {
				return false;
			}
			column = letters;
			return true;
		}
	}
}
