namespace rxo240o {
	/// <summary>
	/// What the worksheet parser WorksheetXmlReader reports to its reader (StreamingWorkbookReader): JZ(first column, last column, first
	/// row, last row) the sheet's dimension, RK(row) a row starts, Rg(row) it ends, Mv(row, column,
	/// value, style, type) a cell, YT(column, style) a column's style.
	/// </summary>
	internal interface IWorksheetListener {
		void JZ(int firstColumn, int lastColumn, int firstRow, int lastRow);
		void RK(int row);
		void Rg(int row);
		void Mv(int row, int column, object value, string style, string type);
		void YT(int column, string style);
	}
}
