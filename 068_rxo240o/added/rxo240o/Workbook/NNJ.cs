namespace rxo240o {
	/// <summary>
	/// The workbooks opened for connections that name their workbook file themselves: m(file,
	/// context) gives the one for that file, opening it on first use.
	/// </summary>
	internal class NNJ {
		private readonly Jfg<string, NiK> workbooks = new Jfg<string, NiK>();

		public NiK m(string file, OperationContext context) {
			if (PY.FM(file)) {
				throw new hU("ExcelException", "No Excel file is set for the connection.");
			}
			lock (workbooks) {
				NiK workbook = workbooks.y(file);
				if (workbook == null) {
					workbook = new Nig(file);
					workbooks.y(file, workbook);
				}
				return workbook;
			}
		}
	}
}
