namespace rxo240o {
	/// <summary>
	/// The workbooks opened for connections that name their workbook file themselves: m(file,
	/// context) gives the one for that file, opening it on first use.
	/// </summary>
	internal class OpenWorkbooks {
		private readonly Jfg<string, IFastWorkbookFile> workbooks = new Jfg<string, IFastWorkbookFile>();

		public IFastWorkbookFile m(string file, OperationContext context) {
			if (PY.FM(file)) {
				throw new hU("ExcelException", "No Excel file is set for the connection.");
			}
			lock (workbooks) {
				IFastWorkbookFile workbook = workbooks.y(file);
				if (workbook == null) {
					workbook = new StreamedWorkbookFile(file);
					workbooks.y(file, workbook);
				}
				return workbook;
			}
		}
	}
}
