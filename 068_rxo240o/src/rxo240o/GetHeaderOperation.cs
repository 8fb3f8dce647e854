using System;

namespace rxo240o
{
	/// <summary>
	/// Operation that describes a sheet's columns: a synthetic RowId key first, then one entry per
	/// sheet column.
	/// </summary>
	internal class GetHeaderOperation : WorkbookOperationBase, IOperation
	{
		public string NO()
		{
			string scheme;

			scheme = "";

			return scheme;
		}

		public void Ng(OperationContext requestInfo)
		{
			EvdeFen.Sql.IDataConnection conn;
			WorkbookFileManager excelFileManager;
			WorkbookFile excelFile;
			WorkbookOptions excelFileOptions;
			string sheet;
			ExcelWorkbook workbook = null;
			TypedList<ColumnDescription> columns = null;
			bool includeResourceCols;

			conn = (EvdeFen.Sql.IDataConnection)requestInfo.vD("connection");
			excelFileManager = (WorkbookFileManager)requestInfo.vD("ExcelFileManager");
			excelFile = (WorkbookFile)requestInfo.vD("ExcelFile");
			if ((excelFileManager == null) || (excelFile == null))
			{
				throw new hU("GetHeader", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
			}

			sheet = requestInfo.vh("sheet");
			if (PY.FM(sheet))
			{
				throw LocalizedMessageTable.m("GetHeaderException", "You must specify a sheet");
			}

			excelFileOptions = WorkbookOperationBase.G(requestInfo);

			try
			{
				workbook = excelFileManager.a(excelFile, excelFileOptions);
				workbook.X();
				ExcelWorksheet sheetImpl = WorkbookOperationBase.r(workbook, sheet);

				columns = sheetImpl.u();
			}
			catch (System.Exception e)
			{
				throw new hU("GetHeader", PY.gs(e), e);
			}

			var colNames = new string[columns.y()];
			var internalColNames = new string[columns.y()];
			var colTypes = new string[columns.y()];

			string[] customColNames;
			string customColNamesString;
			customColNames = new string[] { };
			// Custom names from "headernames" replace header names by position; if fewer names are
			// given, the remaining columns keep their own names.
			customColNamesString = requestInfo.vh("headernames");
			if (!PY.FM(customColNamesString))
			{
				customColNames = PY.Jb(customColNamesString, ",");
			}

			// Use the custom header names if given, else the Name column
			for (int i = 0; i < columns.y(); i++)
			{
				var column = columns.b(i);
				if (i < customColNames.Length)
				{
					colNames[i] = customColNames[i];
				}
				else
				{
					colNames[i] = column.Q;
				}
				internalColNames[i] = column.s;

				// Use the internal name if there was no header or no name
				if (PY.FM(colNames[i]))
				{
					colNames[i] = internalColNames[i];
				}
				colTypes[i] = column.b;
			}

			// RowId is put in front during the name pass so that no sheet column gets the key's
			// name, then it is dropped again.
			var tempColumns = new string[colNames.Length + 1];
			tempColumns[0] = "RowId";
			ArrayHelpers.r(colNames, 0, tempColumns, 1, colNames.Length);
			tempColumns = WorkbookOperationBase.E(tempColumns);
			ArrayHelpers.r(tempColumns, 1, colNames, 0, colNames.Length);

			requestInfo.Cx("ColumnName", "RowId");
			requestInfo.Cx("InternalColumnName", "RowId");
			requestInfo.Cx("DataTypeName", "int");
			requestInfo.Cx("IsKey", "true");
			requestInfo.Cx("IsReadOnly", "true");
			requestInfo.Cx("Description", "The auto generated primary key of the table");
			requestInfo.vU();

			for (int i = 0; i < colNames.Length; i++)
			{
				requestInfo.Cx("ColumnName", colNames[i]);
				requestInfo.Cx("InternalColumnName", internalColNames[i]);
				requestInfo.Cx("DataTypeName", colTypes[i]);
				requestInfo.Cx("IsKey", "false");
				requestInfo.Cx("IsReadOnly", "false");
				requestInfo.Cx("Description", "The column is auto generated and mapped to a column in the worksheet");
				requestInfo.vU();
			}

			// The URI column is only listed when the connection also adds it to each row in the
			// read operation.
			includeResourceCols = PY.Eb(conn.GetConnectionProperty("IncludeResourceColumns"), false);
			if (includeResourceCols)
			{
				requestInfo.Cx("IsKey", "false");
				requestInfo.Cx("IsReadOnly", "true");
				requestInfo.Cx("Description", "The URI that the row of data pertains to");
				requestInfo.Cx("DataTypeName", "string");
				requestInfo.Cx("InternalColumnName", "URI");
				requestInfo.Cx("ColumnName", "URI");
				requestInfo.vU();
			}
		}
	}
}
