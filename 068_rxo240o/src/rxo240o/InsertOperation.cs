using System;

namespace rxo240o
{
	/// <summary>
	/// Operation that appends or inserts rows of cell values into a sheet, then saves the workbook.
	/// </summary>
	internal class InsertOperation : WorkbookOperationBase, IOperation
	{
		public string NO()
		{
			string scheme;

			scheme = "";

			return scheme;
		}

		public void Ng(OperationContext requestInfo)
		{
			WorkbookFileManager excelFileManager;
			WorkbookFile excelFile;
			string sheet;
			bool AllowFormula;
			WorkbookOptions excelFileOptions;
			ExcelWorkbook workbook = null;

			excelFileManager = (WorkbookFileManager)requestInfo.vD("ExcelFileManager");
			excelFile = (WorkbookFile)requestInfo.vD("ExcelFile");
			if ((excelFileManager == null) || (excelFile == null))
			{
				throw new hU("Insert", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
			}

			sheet = requestInfo.vh("sheet");
			if (PY.FM(sheet))
			{
				throw LocalizedMessageTable.m("AppendException", "You must specify a sheet");
			}

			// Formulas in values are allowed unless turned off.
			AllowFormula = PY.Eb(requestInfo.vh("allowformula"), true);

			excelFileOptions = WorkbookOperationBase.G(requestInfo);

			try
			{
				workbook = excelFileManager.a(excelFile, excelFileOptions);
				workbook.X();

				ExcelWorksheet sheetImpl = WorkbookOperationBase.r(workbook, sheet);

				var rowReader = sheetImpl.a();

				NMg.p("cell", requestInfo.vv());
				var columnNames = WorkbookOperationBase.s(requestInfo, "cell");
				var columnNums = WorkbookOperationBase.E(sheetImpl, columnNames);

				var columnDataTypes = WorkbookOperationBase.s(requestInfo, "dataType");

				if (columnNums.Length == 0)
				{
					throw LocalizedMessageTable.m("AppendException", "No cells specified");
				}

				var rowNum = PY.EO(requestInfo.vh("rowid"), -1);

				// Without a rowid the values go after the last used row, or into the only row when
				// the data range is empty.
				if (rowNum == -1)
				{
					if (rowReader.Uf())
					{
						rowNum = rowReader.s.h;
					}
					else
					{
						rowNum = rowReader.s.h + 1;
					}
				}
				else
				{
					// A given rowid is turned into a sheet row and one row is inserted there,
					// shifting the existing rows down.
					rowNum = WorkbookOperationBase.F(rowNum);
					rowReader.Yl(rowNum, 1);
				}

				var rowValueNames = WorkbookOperationBase.s(requestInfo, "RowValueAttr");

				// When no value attributes are named, a single row is read from "value".
				if (rowValueNames.Length == 0)
				{
					rowValueNames = new string[] { "value" };
					NMg.p("value", requestInfo.vv());
				}

				for (int i = 0; i < rowValueNames.Length; i++)
				{
					var columnValues = WorkbookOperationBase.s(requestInfo, rowValueNames[i]);
					// Each value set has to have one entry per target cell.
					if (columnNums.Length != columnValues.Length)
					{
						throw LocalizedMessageTable.m("AppendException", "The cells and values must match.");
					}

					// Set row values
					t(rowReader, rowNum, columnNums, columnValues, columnDataTypes, AllowFormula);

					// Increment row
					requestInfo.Cx("RowId#", "" + WorkbookOperationBase.H(rowNum));
					rowNum++;
				}

				// Recalculation is on unless turned off, and runs before saving so formulas
				// reflect the new cells.
				bool doRecalculation = PY.Eb(requestInfo.vh("recalculate"), true);
				if (doRecalculation == true)
				{
					workbook.E();
				}

				bool CloseFile = PY.Eb(requestInfo.vh("CloseFile"), false);
				if (CloseFile == true)
				{
					workbook.b(true);
				}
				else
				{
					workbook.F(true);
				}

				requestInfo.Cx("file", excelFile.J);
				requestInfo.Cx("sheet", sheetImpl.I());
				requestInfo.Cx("range", sheetImpl.V());
				requestInfo.CO("Updated workbook: " + excelFile.J, "Cell updated in " + sheetImpl.I());
			}
			catch (System.Exception e)
			{
				throw new hU("Insert", PY.gs(e), e);
			}
		}
	}
}
