namespace rxo240o {
	/// <summary>
	/// The options of the streaming workbook reader StreamingWorkbookReader: O reads only the workbook part (sheets and
	/// defined names; with dtr also the tables of each sheet), X OLE DB compatibility of shared strings,
	/// j string decoding (_xHHHH_ escapes), H ignores the sheet's dimension (rows of any width), E drops
	/// calculation errors, g takes a cell's kind from its style's own type, B returns every value as
	/// text, W the dimension to read, P the rows to skip at the top.
	/// </summary>
	internal class StreamingReaderOptions {
		public bool O;

		public bool dtr;

		public bool X;

		public bool j;

		public bool H;

		public bool E;

		public bool g;

		public bool B;

		public string W;

		public int P;
	}
}
