using System;
using System.Collections;

namespace rxo240o {
	internal class DeleteRowOperation : WorkbookOperationBase, IOperation {
		public string NO()
		{
			string result = "";
			return result;
		}

		public void Ng(OperationContext context)
		{
			WorkbookFileManager manager = (WorkbookFileManager)context.vD("ExcelFileManager");
			WorkbookFile file = (WorkbookFile)context.vD("ExcelFile");
			if (manager == null || file == null)
			{
				throw new hU("Delete", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
			}

			string sheet = context.vh("sheet");
			// Rows in a stream source cannot be deleted, so this is rejected before the workbook
			// is opened.
			if (y(context))
			{
				throw LocalizedMessageTable.m("DeleteRowException", "The stream data could not be modified");
			}
			if (PY.FM(sheet))
			{
				throw LocalizedMessageTable.m("DeleteRowException", "You must specify a sheet");
			}

			ObjectList rowIds = new ObjectList();
			NMg.k("count", context);
			int count = PY.EO(context.vh("count"), -1);
			if (count <= 0)
			{
				throw LocalizedMessageTable.m("DeleteRowException", "The row count to delete from the document was not a positive integer.");
			}

			NMg.p("rowid", context.vv());
			int rowIdCount = context.vS("rowid");
			if (rowIdCount != 0)
			{
				int rowId = -1;
				// All row ids are checked before any row is deleted, so one invalid id leaves the
				// workbook unchanged.
				for (int i = 0; i < rowIdCount; i++)
				{
					rowId = PY.EO(context.CA("RowId", i), -1);
					if (rowId < 0)
					{
						throw LocalizedMessageTable.m("DeleteRowException", "The RowId [{0}] is invalid.", rowId);
					}
					rowIds.Add(rowId);
				}
			}

			bool recalculate = PY.Eb(context.vh("recalculate"), true);
			WorkbookOptions settings = G(context);
			ExcelWorkbook workbook = null;
			try
			{
				workbook = manager.a(file, settings);
				workbook.X();
				ExcelWorksheet table = r(workbook, sheet);
				CellReaderBase cells = table.a();
				// Without row ids the used range of the sheet is cleared, from its first row
				// through its last row inclusive.
				if (rowIdCount == 0)
				{
					table.m();
					cells.YW(cells.s.x, cells.s.h - cells.s.x + 1);
				}
				else
				{
					ArrayList sortedRowIds = new ArrayList();
					foreach (object id in rowIds)
					{
						sortedRowIds.Add(id);
					}
					sortedRowIds.Sort();
					sortedRowIds.Reverse();
					IEnumerator enumerator = sortedRowIds.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							int rowId = (int)enumerator.Current;
							// Row ids are 1-based and cell rows are 0-based, so id 5 deletes from
							// row index 4. Deletions run from the largest id down, so earlier deletions
							// do not shift the rows that later ids point to.
							int rowIndex = F(rowId);
							cells.YW(rowIndex, count);
							context.Cx("RowId#", string.Concat(rowId));
						}
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}

				if (recalculate)
				{
					workbook.E();
				}
				bool closeFile = PY.Eb(context.vh("CloseFile"), false);
				if (closeFile)
				{
					workbook.b(true);
				}
				else
				{
					workbook.F(true);
				}
				context.Cx("file", file.J);
				context.Cx("sheet", table.I());
				context.CO("Updated workbook: " + file.J, count + " rows deleted from " + table.I());
			}
			catch (Exception ex)
			{
				throw new hU("Delete", PY.gs(ex), ex);
			}
		}
	}
}
