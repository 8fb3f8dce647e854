namespace rxo240o {
	/// <summary>
	/// The workbook file at a path, read through the streaming reader StreamingWorkbookReader (IFastWorkbookFile). The areas found for
	/// sheets that name none are kept for later calls of w.
	/// </summary>
	internal class StreamedWorkbookFile : IFastWorkbookFile {
		private readonly string path;

		private readonly Jfg<string, string> areas = new Jfg<string, string>();

		public StreamedWorkbookFile(string file) {
			path = file;
		}

		/// <summary>
		/// The sheet's area: the one kept by m, else the dimension the sheet states (null when it states none).
		/// </summary>
		public string w(string sheet) {
			string kept = areas.y(PY.Fa(sheet));
			if (kept != null) {
				return kept;
			}
			SheetRowEnumerator rows = new SheetRowEnumerator(path, sheet, new StreamingReaderOptions());
			try {
				rows.Ug();
				CellPosition range = rows.Uv();
				return CellReferences.z(range) ? CellReferences.lj(range) : null;
			}
			finally {
				rows.UR();
			}
		}

		public string YZ(string sheet, StreamingReaderOptions options) {
			StreamingReaderOptions workbookOnly = new StreamingReaderOptions();
			workbookOnly.O = true;
			workbookOnly.dtr = options != null && options.dtr;
			byte[] unsaved = InMemoryWorkbook.Unsaved(path);
			StreamingWorkbookReader workbook = unsaved == null ? new StreamingWorkbookReader(path, workbookOnly) : new StreamingWorkbookReader(new WrappedStream(new System.IO.MemoryStream(unsaved)), workbookOnly);
			try {
				return workbook.F(sheet);
			}
			finally {
				workbook.c();
			}
		}

		public SheetRowEnumerator b(string queryId, string sheet, StreamingReaderOptions options) {
			return YB(sheet, options);
		}

		public SheetRowEnumerator YB(string sheet, StreamingReaderOptions options) {
			return new SheetRowEnumerator(path, sheet, options);
		}

		public void m(string sheet, string area) {
			areas.y(PY.Fa(sheet), area);
		}

		public void o() {
			areas.Clear();
		}
	}
}
