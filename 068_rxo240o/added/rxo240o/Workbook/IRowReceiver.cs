namespace rxo240o {
	/// <summary>
	/// The receiver of the rows that the streaming reader StreamingWorkbookReader produces: RR(fixed) tells whether rows
	/// come as arrays of the range's width, iQ(first column, last column, first row, last row) the range
	/// read, eQ(row, empty) a row (RU(values) follows with its values, slot 0 the row number, when it
	/// is not empty), eM(column, kind) a column's value kind.
	/// </summary>
	internal interface IRowReceiver {
		void RR(bool fixedWidth);
		void iQ(int firstColumn, int lastColumn, int firstRow, int lastRow);
		void eQ(int row, bool empty);
		void RU(object[] values);
		void eM(int column, int kind);
	}
}
