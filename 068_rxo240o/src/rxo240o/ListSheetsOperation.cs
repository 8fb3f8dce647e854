using EvdeFen.Sql;
using System;

namespace rxo240o
{
	/// <summary>
	/// Operation that lists each sheet as a table and can add the workbook's defined names as extra
	/// entries.
	/// </summary>
	internal class ListSheetsOperation : WorkbookOperationBase, IOperation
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

			ExcelWorkbook workbook;
			bool includeCustomNames;
			WorkbookOptions excelFileOptions;
			NJv[] sheets;

			excelFileManager = (WorkbookFileManager)requestInfo.vD("ExcelFileManager");
			excelFile = (WorkbookFile)requestInfo.vD("ExcelFile");
			if ((excelFileManager == null) || (excelFile == null))
			{
				throw new hU("ListSheets", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
			}

			workbook = null;

			Jfg<string, string> dataDic;
			JZh keys;
			string key;

			try
			{
				includeCustomNames = PY.Eb(requestInfo.vh("includecustomnames"), false);
				excelFileOptions = WorkbookOperationBase.G(requestInfo);

				workbook = excelFileManager.a(excelFile, excelFileOptions);
				workbook.X();

				sheets = workbook.o();
				for (int i = 0; i < sheets.Length; i++)
				{
					requestInfo.Cx("sheet", sheets[i].H);
					requestInfo.Cx("ishidden", "" + sheets[i].i);
					requestInfo.Cx("TableType", "TABLE");
					requestInfo.vU();
				}

				if (includeCustomNames)
				{
					dataDic = workbook.n();
					keys = dataDic.p();

					while (keys.WD())
					{
						key = (string)keys.We();

						// Defined names go in the same "sheet" column as real sheets, with their
						// reference in "value".
						requestInfo.Cx("sheet", key);
						requestInfo.Cx("value", dataDic.y(key));
						requestInfo.Cx("TableType", "TABLE");
						requestInfo.vU();
					}
				}
			}
			catch (Exception e)
			{
				throw new hU("ListSheets", PY.gs(e), e);
			}
		}
	}
}
