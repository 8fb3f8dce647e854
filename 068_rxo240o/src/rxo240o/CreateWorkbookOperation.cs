using System;

namespace rxo240o {
	internal class CreateWorkbookOperation : WorkbookOperationBase, IOperation {
		public string NO()
		{
			string result = "";
			return result;
		}

		/// <summary>
		/// A workbook that does not exist yet is created and saved; an existing one is loaded first
		/// so that its other sheets are kept.
		/// </summary>
		public void Ng(OperationContext context)
		{
			WorkbookFileManager manager = (WorkbookFileManager)context.vD("ExcelFileManager");
			WorkbookFile file = (WorkbookFile)context.vD("ExcelFile");
			if (manager == null || file == null)
			{
				throw new hU("Create", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
			}

			WorkbookOptions settings = G(context);
			// All sheets must be loaded so that saving does not drop sheets that were never read.
			settings.R = true;
			ExcelWorkbook workbook = null;
			try
			{
				workbook = manager.a(file, settings);
				bool exists = PY.E(file.J);
				if (exists)
				{
					workbook.X();
				}
				NMg.k("sheet", context);
				ExcelWorksheet table = workbook.H(context.vh("sheet"));
				CellReaderBase cells = table.a();
				string columnNames = context.vh("columnnames");
				string[] names = new string[0];
				if (!PY.FM(columnNames))
				{
					names = PY.Jb(columnNames, ",");
				}
				string columnFormats = context.vh("columnformats");
				string[] formats = new string[0];
				if (!PY.FM(columnFormats))
				{
					formats = PY.Jb(columnFormats, ",");
				}
				// Header names go into row 0, one column each; a format is applied only where one
				// is given at the same position.
				for (int i = 0; i < names.Length; i++)
				{
					cells.RS(i);
					cells.Rh(0);
					cells.RC(names[i]);
					if (formats.Length > i && formats[i] != null)
					{
						cells.RY(formats[i]);
					}
				}

				if (exists)
				{
					bool closeFile = PY.Eb(context.vh("CloseFile"), false);
					if (closeFile)
					{
						workbook.b(true);
					}
					else
					{
						workbook.F(true);
					}
				}
				else
				{
					workbook.b(false);
				}
			}
			catch (Exception ex)
			{
				throw new hU("Create", PY.gs(ex), ex);
			}
		}
	}
}
