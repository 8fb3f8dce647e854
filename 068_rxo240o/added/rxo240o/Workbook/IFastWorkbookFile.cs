namespace rxo240o {
	/// <summary>
	/// A workbook file opened for the fast row operations: w(sheet) the sheet's area reference, YZ(sheet,
	/// options) the sheet (or "Sheet!area") that a sheet or defined name stands for, b(query, sheet,
	/// options) and YB(sheet, options) the rows of a sheet, m(sheet, area) the area found for a sheet
	/// that names none, o() closes it.
	/// </summary>
	internal interface IFastWorkbookFile {
		string w(string sheet);
		string YZ(string sheet, StreamingReaderOptions options);
		SheetRowEnumerator b(string queryId, string sheet, StreamingReaderOptions options);
		SheetRowEnumerator YB(string sheet, StreamingReaderOptions options);
		void m(string sheet, string area);
		void o();
	}
}
