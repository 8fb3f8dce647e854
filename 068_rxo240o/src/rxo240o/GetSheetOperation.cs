using EvdeFen.Sql;
using System;

namespace rxo240o
{
	/// <summary>
	/// Operation that reads a sheet's rows, or the values of mapped ranges, into the result set.
	/// </summary>
	internal class GetSheetOperation : WorkbookOperationBase, IOperation
	{
		public string NO()
		{
			string scheme;

			scheme = "";

			return scheme;
		}

		/// <summary>
		/// Requires "ExcelFileManager" and "ExcelFile" objects and a "sheet" value; any failure
		/// after opening the workbook is rethrown wrapped as a "Get" error.
		/// </summary>
		public void Ng(OperationContext requestInfo)
		{
			WorkbookFileManager excelFileManager;
			WorkbookFile excelFile;
			string sheet;
			WorkbookOptions excelFileOptions;
			ExcelWorkbook workbook = null;

			excelFileManager = (WorkbookFileManager)requestInfo.vD("ExcelFileManager");
			excelFile = (WorkbookFile)requestInfo.vD("ExcelFile");
			if ((excelFileManager == null) || (excelFile == null))
			{
				throw new hU("Get", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
			}

			sheet = requestInfo.vh("sheet");
			if (PY.FM(sheet))
			{
				throw LocalizedMessageTable.m("QueryException", "You must specify a sheet");
			}

			excelFileOptions = WorkbookOperationBase.G(requestInfo);

			try
			{
				workbook = excelFileManager.a(excelFile, excelFileOptions);
				workbook.X();

				ExcelWorksheet sheetImpl = WorkbookOperationBase.r(workbook, sheet);

				// Any "map:" parameter switches to range mode, and ordinary row paging is then
				// skipped entirely.
				ObjectList keys = GetMappedColumns(requestInfo);
				if (keys.s() > 0)
				{
					ReadMappedColumns(requestInfo, workbook, sheetImpl, keys);
				}
				else
				{
					ReadRows(requestInfo, workbook, sheetImpl, excelFile);
				}
			}
			catch (System.Exception e)
			{
				throw new hU("Get", PY.gs(e), e);
			}
		}

		/// <summary>
		/// Collects the names of all parameters that start with "map:", keeping the prefix so the
		/// value can still be looked up by the full name.
		/// </summary>
		private ObjectList GetMappedColumns(OperationContext requestInfo)
		{
			OperationRecord qq;
			string[] parameters;
			bool isMapped;
			ObjectList columns;

			qq = requestInfo.vv();
			parameters = qq.vx("*");

			columns = new ObjectList();
			for (int i = 0; i < parameters.Length; i++)
			{
				isMapped = parameters[i].StartsWith("map:");
				if (isMapped)
				{
					columns.Add(parameters[i]);
				}
			}

			return columns;
		}

		private void ReadMappedColumns(OperationContext requestInfo, ExcelWorkbook workbook, ExcelWorksheet sheet, ObjectList columns)
		{
			CellReaderBase reader;
			string column;
			string columnName;
			string columnValue;

			for (int i = 0; i < columns.s(); i++)
			{
				column = (string)columns.V(i);
				columnName = requestInfo.vh(column);
				// Strips the "map:" prefix after the lookup, so the remainder becomes the output
				// column name.
				column = StringUtil.o(column, "map:".Length);

				if (PY.FM(columnName))
				{
					continue;
				}

				// A name without ":" is not a cell range, so it is resolved as a workbook-defined
				// name first.
				if (!(columnName.IndexOf(":") >= 0))
				{
					columnName = m(columnName, workbook);
				}

				sheet.k(columnName);
				reader = sheet.a();
				sheet.m();

				// Cells are emitted row by row, left to right, under one output column, with
				// rowIdx counting across the whole range; a 2x3 range fills indexes 0 to 5.
				if (!reader.s.y())
				{
					int rowIdx = 0;
					for (int rowNum = reader.s.x; rowNum <= reader.s.h; rowNum++)
					{
						reader.Rh(rowNum);
						for (int colNum = reader.s.f; colNum <= reader.s.drm; colNum++)
						{
							reader.RS(colNum);
							columnValue = reader.RN(null);
							requestInfo.ix(column, columnValue, rowIdx);
							rowIdx++;
						}
					}
				}
			}

			// Only one record is closed, after all mapped values have been set by index.
			requestInfo.vU();
		}

		private void ReadRows(OperationContext requestInfo, ExcelWorkbook workbook, ExcelWorksheet sheet, WorkbookFile excelFile)
		{
			int rowCount;
			int max;
			int nextRow;
			string criteria;
			string orderby;
			bool showEmptyRows;
			IDataConnection conn;
			bool includeResourceCols;
			bool aggregateFiles;
			bool hasHeaders;
			int aggregateFilesToken;

			string[] internalCols;
			string[] internalColTypes;
			string[] rtfCols;
			CellReaderBase reader;
			int firstRowNum;
			int rowNum;
			int rowCount2;
			bool result;
			int colNum;
			string columnValueAsRTF;

			// Page size defaults to 100 and the limit defaults to no limit; rows@next is the sheet
			// row to resume from, and -1 starts at the top.
			rowCount = PY.EO(requestInfo.vh("count"), 100);
			max = PY.EO(requestInfo.vh("limit"), int.MaxValue);
			nextRow = PY.EO(requestInfo.vh("rows@next"), -1);
			criteria = requestInfo.vh("criteria");
			orderby = requestInfo.vh("orderby");
			showEmptyRows = PY.Eb(requestInfo.vh("ShowEmptyRows"), false);

			conn = (IDataConnection)requestInfo.vD("connection");
			includeResourceCols = PY.Eb(conn.GetConnectionProperty("IncludeResourceColumns"), false);
			aggregateFiles = PY.Eb(conn.GetConnectionProperty("AggregateFiles"), false);
			hasHeaders = PY.Eb(conn.GetConnectionProperty("Headers"), true);
			aggregateFilesToken = PY.EO(requestInfo.vh("AggregateFilesToken"), 0);

			// Criteria or ordering need enhanced SQL, and the limit is lifted so every row is read
			// and filtering happens later.
			if (!(PY.FM(criteria) && PY.FM(orderby)))
			{
				bool isEnhancedSql = PY.Eb(requestInfo.vh("SupportEnhancedSQL"), false);
				if (!isEnhancedSql)
				{
					throw LocalizedMessageTable.m("QueryException", "Enable SupportEnhancedSQL to support queries.");
				}
				max = int.MaxValue;
			}

			// Without explicit internal columns, names and types come from the sheet's header
			// columns so the arrays line up with column offsets.
			if (PY.FM(requestInfo.vh("internalcolumns")))
			{
				TypedList<ColumnDescription> columns = WorkbookOperationBase.H(sheet.I(), workbook);

				var cnt = columns.y();
				internalCols = new string[cnt];
				internalColTypes = new string[cnt];
				for (int i = 0; i < columns.y(); i++)
				{
					internalCols[i] = columns.b(i).s;
					internalColTypes[i] = columns.b(i).b;
				}
			}
			else
			{
				internalCols = PY.Jb(requestInfo.vh("internalcolumns"), ";");
				internalColTypes = PY.Jb(requestInfo.vh("columntypes"), ";");
			}
			rtfCols = WorkbookOperationBase.H(internalCols, requestInfo.vh("rtfcolumns"), requestInfo.vh("rtfmappingcolumns"));

			sheet.m();
			reader = sheet.a();

			rowCount2 = 0;
			rowNum = 0;
			// Resuming moves rowNum forward by the rows skipped, so the limit counts from the
			// sheet start; with rows@next 51 and a first data row of 1, rowNum starts at 50.
			if (nextRow > 0)
			{
				rowNum += nextRow - reader.s.x;
				reader.Rh(nextRow);
			}
			firstRowNum = reader.US();

			result = true;
			// The reader walks cell by cell, and a change in its row number marks the end of the
			// previous row, which is only then emitted.
			do
			{
				// A new row has started
				if (firstRowNum != reader.US())
				{
					// Check max limit of rows to return
					if (!(rowCount2 != rowCount && rowNum < max))
					{
						break;
					}

					// Check if the previous row was empty
					if (result == true)
					{
						// Check if the row id is outside the used range and if displaying empty rows
						if (firstRowNum < reader.US() && showEmptyRows)
						{
							while (true)
							{
								if (aggregateFiles)
								{
									firstRowNum += aggregateFilesToken;
								}
								requestInfo.Cx("rowid", "" + WorkbookOperationBase.H(firstRowNum));
								if (aggregateFiles)
								{
									firstRowNum -= aggregateFilesToken;
								}

								// If includeResourceCols = true, add the file path as a column
								if (includeResourceCols)
								{
									requestInfo.Cx("URI", excelFile.F);
								}

								requestInfo.vU();

								firstRowNum++;
								rowCount2++;
								rowNum++;

								if (firstRowNum == reader.US() || !(rowCount2 != rowCount && rowNum < max))
								{
									break;
								}
							}
						}
						else
						{
							// Empty rows are dropped silently, but firstRowNum still has to follow
							// the reader.
							firstRowNum = reader.US();
						}
					}
					else
					{
						result = true;

						rowCount2++;
						rowNum++;

						if (aggregateFiles)
						{
							firstRowNum += aggregateFilesToken;
						}
						requestInfo.Cx("rowid", "" + WorkbookOperationBase.H(firstRowNum));

						firstRowNum = reader.US();

						if (rowCount2 == rowCount && rowNum < max)
						{
							// The page is full with more allowed, so the next page's start row is
							// returned under both names.
							requestInfo.Cx("rows@next", "" + reader.US());
							requestInfo.Cx("nextrow", "" + reader.US());
						}

						if (includeResourceCols)
						{
							requestInfo.Cx("URI", excelFile.F);
						}

						requestInfo.vU();
					}
				}

				// Add columns
				colNum = reader.UN() - reader.s.f;

				if ((rtfCols[colNum] == null))
				{
					columnValueAsRTF = reader.RN(internalColTypes[colNum]);
				}
				else if (PY.Er(rtfCols[colNum], internalCols[colNum]))
				{
					columnValueAsRTF = reader.Uh();
				}
				else
				{
					requestInfo.Cx(rtfCols[colNum], reader.Uh());
					columnValueAsRTF = reader.RN(internalColTypes[colNum]);
				}

				if (result == true)
				{
					// A row stays empty only while every cell read so far is empty; one value
					// makes it non-empty for the rest of the row.
					result = PY.FM(columnValueAsRTF);
				}
				requestInfo.Cx(internalCols[colNum], columnValueAsRTF);
			}

			// Next cell
			while (reader.Ui());

			// Append the last row if it holds data
			if (!result && (firstRowNum != reader.US()) && rowCount2 < rowCount && rowNum < max)
			{
				rowCount2++;
				rowNum++;

				if (aggregateFiles)
				{
					firstRowNum += aggregateFilesToken;
				}
				requestInfo.Cx("rowid", "" + WorkbookOperationBase.H(firstRowNum));

				if (rowCount2 == rowCount && rowNum < max)
				{
					requestInfo.Cx("rows@next", "" + reader.US());
					requestInfo.Cx("nextrow", "" + reader.US());
				}

				if (includeResourceCols)
				{
					requestInfo.Cx("URI", excelFile.F);
				}

				requestInfo.vU();
			}

			if (aggregateFiles)
			{
				// Returns the row offset that the next aggregated file should add to its row ids;
				// without headers there is one extra data row.
				requestInfo.Cx("AggregateFilesToken", PY.Ft((hasHeaders) ? firstRowNum : firstRowNum + 1));
				requestInfo.vU();
			}
		}

		/// <summary>
		/// Resolves a defined name to its address after the "!" with "$" removed; if it cannot be
		/// resolved, the name is returned unchanged.
		/// </summary>
		protected string m(string columnName, ExcelWorkbook workbook)
		{
			int idx = -1;
			String address = workbook.r(columnName);
			if (!PY.FM(address))
			{
				idx = address.IndexOf("!");
				if (idx > 0)
				{
					return PY.pX(StringUtil.o(address, idx + 1), "$", "");
				}
			}
			return columnName;
		}
	}
}
