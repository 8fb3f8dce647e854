using System;

namespace rxo240o {
	internal class DropWorksheetOperation : WorkbookOperationBase, IOperation {
		public string NO()
		{
			string result = "";
			return result;
		}

		/// <summary>
		/// Drops the named sheet, using "sheet1" when no name is given. A workbook that does not
		/// exist yet is created and saved.
		/// </summary>
		public void Ng(OperationContext context)
		{
			WorkbookFileManager manager = (WorkbookFileManager)context.vD("ExcelFileManager");
			WorkbookFile file = (WorkbookFile)context.vD("ExcelFile");
			if (manager == null || file == null)
			{
				throw new hU("Drop", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
			}

			WorkbookOptions settings = G(context);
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

				NMg.w("sheet", context.vv());
				workbook.j(a(context, "sheet", "sheet1"));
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
				throw new hU("Drop", PY.gs(ex), ex);
			}
		}
	}
}
