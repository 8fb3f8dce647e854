/*
 * Builds the column schema for a worksheet-backed table. aI resolves the define table and its
 * workbook and sheet ids, and reads the used range to set the last row, last column and first
 * column. It then fetches the rows through either a JSON range request (with a header) or a
 * SheetCellsRequest (without one). The response holds four blocks of equal length. The k mode
 * ("ColumnFormat", "RowScan" or "None") picks the reader that turns those blocks into ColumnSpec
 * or ScannedColumn entries. While looking for the header, the readers move headerRow forward and
 * add one to ckp for each row they skip. WriteColumns then emits a synthetic Id key row followed
 * by one schema row per column.
 */
using System;
using EvdeFen.Internal;
using EvdeFen.Sql;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace fx220L {
	internal class SheetColumnListOperation : WorksheetOperationBase, IOperation {

		/// <summary>
		/// The same instance is passed to A for the Id name and for every column name.
		/// </summary>
		private pEs nameRange = new pEs();

		/// <summary>
		/// Index into the response array of the row that supplies the column names. It is offset by
		/// its block's start and moved forward past skipped rows.
		/// </summary>
		private int headerRow = 0;

		/// <summary>
		/// -1 means not yet read. ValidateColumns fills this and rowCount once, from the first
		/// response row.
		/// </summary>
		private int columnCount = -1;

		private int rowCount = -1;

		private string schemaName;

		/// <summary>
		/// First column number of the used range. Columns that lie to its left are given the "@"
		/// format.
		/// </summary>
		private int firstColumn = 0;

		public void aI(OperationContext batchRow) {

			x(batchRow);
			W();
			// ckp is reset here because SkipEmptyRows and FindHeaderRow add to it, and
			// ReadColumnFormats uses the result as the row offset inside each block.
			this.ckp = 0;
			IOperation requester;
			pEm columnList = new pEm();
			EvdeFen.Sql.TableInfo defineTable = hf.E(batchRow, m, true);
			s(defineTable);
			schemaName = defineTable.GetSchemaName();
			string sheetId = defineTable.GetExtraInfo("other:SheetId");
			string workbookId = defineTable.GetExtraInfo("other:WorkbookId");
			// No request URL can be built without a workbook id, so the operation stops here with
			// a 500 error naming m.
			if (bh.GX(workbookId)) {
				throw OperationErrors.r("500", "A worksheet could not be found that matches the definition of the define table [{0}]", new object[] { m });
			}
			string baseWorksheetUri = C(defineTable.GetExtraInfo("DriveId")) + "/items/" + workbookId + "/workbook/worksheets/";
			bool isSimpleNames = bh.GU(N.GetConnectionProperty("UseSimpleNames"), false);
			string culture = ckg.GV("culture");
			cko = bh.GU(ckg.GV("header"), true);
			int depth = 0;
			int scanCount = 0;
			// These modes request the text, numberFormat, valueTypes and formulas arrays, in that
			// order. With a header they read 100 rows, and without one they read 1.
			if (bh.GF("ColumnFormat", k) || bh.GF("None", k)) {
				ckg.mG("repeatelementxpath", "/json/text[i]", 0);
				ckg.mG("repeatelementxpath", "/json/numberFormat[i]", 1);
				ckg.mG("repeatelementxpath", "/json/valueTypes[i]", 2);
				ckg.mG("repeatelementxpath", "/json/formulas[i]", 3);
				if (cko) {
					depth = 100;
				} else {
					depth = 1;
				}
			} else if (bh.GF("RowScan", k)) {
				scanCount = bh.H(ckg.GV("RowScanDepth"), 0);
				ckg.mG("repeatelementxpath", "/json/values[i]", 0);
				ckg.mG("repeatelementxpath", "/json/numberFormat[i]", 1);
				ckg.mG("repeatelementxpath", "/json/text[i]", 2);
				ckg.mG("repeatelementxpath", "/json/formulas[i]", 3);
				if (scanCount > 0) {
					depth = scanCount;
				}
			}
			ckg.TG("elementpath#", "json/columnCount");
			ckg.TG("elementname#", "rss:colcount");
			ckg.TG("elementpath#", "json/rowCount");
			ckg.TG("elementname#", "rss:rowcount");
			ckg.TG("elementpath#", "json/rowIndex");
			ckg.TG("elementname#", "rss:rowindex");
			ckg.TG("useIndexParentNodes", "true");
			ckg.TG("requesttype", "GET");
			ckg.TG("pushprefix", "excel");
			ckg.TG("pushRepeatElementName", "true");
			
			p(ckg, defineTable);
			// GetUsedRange has to run before the range is built, because it sets ckr, cks, ckq and
			// firstColumn, and its returned last-column letter forms the end of the address.
			string maxRange = GetUsedRange(baseWorksheetUri, sheetId);
			string fullRange;
			if (cko) {
				fullRange = "";
				if (scanCount > 0 && bh.GF("RowScan", k)) {
					if (a == null) {
						// For example, with last column "F" and scanCount 50, this gives
						// "Range(address='A1:F50')". The default branch below, with depth 100,
						// gives "A1:F100".
						fullRange = fullRange + "Range(address='A1:" + maxRange + scanCount + "')";
					} else {
						a.A(a.g() + scanCount);
						fullRange += a.o();
					}
				} else if (ckv && a != null) {
					fullRange += a.o();
				} else {
					fullRange = fullRange + "Range(address='A1:" + maxRange + depth + "')";
				}
				string uri = baseWorksheetUri + sheetId + "/" + fullRange;
				ckg.TG("url", uri);
				requester = new JsonRequest();
			} else {
				if (a == null) {
					ckg.TG("maxrow", bh.yP((depth)));
				} else if (ckv) {
					// a.g() and a.p() are saved and then passed back afterwards, so ckq and 1
					// apply only while the range string is being read.
					int fullFirstRow = a.g();
					int fullColCount = a.p();
					a.C(ckq);
					a.K(1);
					ckg.TG("range", a.K());
					a.C(fullFirstRow);
					a.K(fullColCount);
				} else {
					if (scanCount > 0 && bh.GF("RowScan", k) || bh.GF("ColumnFormat", k)) {
						ckg.TG("range", a.K());
					}
				}
				ckg.TG("url", baseWorksheetUri);
				// RowScan results do not carry a start row number.
				if (!bh.GF("RowScan", k)) {
					ckg.TG("OTHER:STARTROWNUMBER", String.Format("{0}", ckq));
				}
				ckg.TG("lastColumn", maxRange);
				ckg.TG("isListColumns", "true");
				ckg.TG("sheetname", sheetId);
				requester = new SheetCellsRequest();
			}
			ValueRow[] columns = ckh.BD(requester, ckg);
			if (bh.GF("ColumnFormat", k)) {
				ReadColumnFormats(columns, columnList);
			} else if (bh.GF("RowScan", k)) {
				AZm<string, int> elementInfo = GetElementOffsets(columns);
				// This is the distance from the block selected by cku to the formulas block. For
				// example, a selected block at 0 and formulas at 6 give 6, so row i is checked
				// against row i + 6.
				int indexDelta = ((int)elementInfo.t("formulas")) - ((int)elementInfo.t(WorksheetOperationBase.o(cku)));
				if (cko) {
					ReadHeaderColumns(columns, columnList, elementInfo);
				} else {
					this.ReadKeyColumns(columns, columnList, elementInfo);
				}
				ScanColumnTypes(culture, k, scanCount, columns, columnList, indexDelta);
			} else if (bh.GF("None", k)) {
				ReadTextColumns(columns, columnList);
			}
			this.WriteColumns(isSimpleNames, columnList);
		}

		/// <summary>
		/// Fetches the usedRange address and parses the element at index 1 of bh.UT(range, "!") as
		/// a CellRange. From it, ckr falls back to 100 and cks to "C" when the parsed values are
		/// missing. ckq is the first row plus one when there is a header; for example, first row 1
		/// gives ckq 2.
		/// </summary>
		private string GetUsedRange(string driveUrl, string sheetId) {
			ValueRow reqProps = ckh.GR();
			bh.io(ckg, reqProps, false);
			reqProps.TG("url", driveUrl + sheetId + "/usedRange/address");
			reqProps.mG("repeatelementxpath", "/json", 0);
			ValueRow[] usedRange = ckh.BD(new JsonRequest(), reqProps);
			string range = usedRange[0].GV("excel:value");
			String ref0 = bh.UT(range, "!")[1];
			CellRange found0 = new CellRange(ref0);
			if (found0.d() > 0) {
				this.ckr = found0.d();
			} else {
				this.ckr = 100;
			}

			if (found0.U() != null) {
				this.cks = found0.U();
			} else {
				this.cks = "C";
			}
			this.firstColumn = found0.p();
			if (cko) {
				this.ckq = found0.g() + 1;
			} else {
				this.ckq = found0.g();
			}
			string found;
			{
				found = this.cks;
			}
			return found;
		}

		/// <summary>
		/// With a header, the names come from the header row's excel:_ list, and blank names are
		/// replaced by letters. Without one, the sorted excel:* keys are upper-cased and the
		/// six-character "excel:" prefix is dropped, so "excel:ab" becomes "AB", and "_" is
		/// skipped.
		/// </summary>
		private void ReadTextColumns(ValueRow[] columns, pEm table2Columns) {
			this.ValidateColumns(columns);
			if (cko) {
				this.FindHeaderRow(columns, GetElementOffsets(columns));
				int count = columns[this.headerRow].Gu("excel:_");
				for (int i = 0; i < count; ++i) {
					string columnName = columns[this.headerRow].TS("excel:_", i);
					if (bh.GX(columnName)) {
						columnName = GetColumnLetter(i);
					}
					table2Columns.Add(new WorksheetOperationBase.ColumnSpec(columnName, "string", "text"));
				}
			} else {
				String[] keyList = columns[0].GP("excel:*");
				bh.UK(keyList, new LengthComparer());
				for (int i = 0; i < keyList.Length; ++i) {
					string columnName = keyList[i].ToUpper().Substring(6);
					if ("_".Equals(columnName)) {
						continue;
					}
					table2Columns.Add(new WorksheetOperationBase.ColumnSpec(columnName, "string", "text"));
				}
			}
		}

		private void ReadColumnFormats(ValueRow[] columns, pEm table2Columns) {
			this.ValidateColumns(columns);
			if (cko) {
				AZm<string, int> elementInfo = GetElementOffsets(columns);
				this.FindHeaderRow(columns, elementInfo);
				int count = columns[this.headerRow].Gu("excel:_");
				string[] names = new string[count];
				string[] valueTypes = new string[count];
				string[] formulas = new string[count];
				string[] formats = new string[count];
				for (int i = 0; i < count; ++i) {
					string columnName = columns[this.headerRow].TS("excel:_", i);
					if (bh.GX(columnName)) {
						if (ckv && a != null) {
							columnName = GetColumnLetter(i + a.p() - 1);
						} else {
							columnName = GetColumnLetter(i);
						}
					}
					names[i] = columnName;
					// Each other block is read at its start plus ckp, the same number of rows that
					// were skipped before the header.
					valueTypes[i] = columns[elementInfo.t("valueTypes") + ckp].TS("excel:_", i);
					formulas[i] = columns[elementInfo.t("formulas") + ckp].TS("excel:_", i);
					formats[i] = columns[elementInfo.t("numberFormat") + ckp].TS("excel:_", i);
				}
				for (int i = 0; i < names.Length; ++i) {
					string format = formats[i];
					string valueType = valueTypes[i];
					string columnName = names[i];
					// Columns to the left of the used range's first column are typed "@". For
					// example, with firstColumn 3 and no range, columns 0 and 1 get "@".
					if (i + (a != null ? a.p() - 1 : 0) < firstColumn - 1) {
						table2Columns.Add(new WorksheetOperationBase.ColumnSpec(columnName, CellNumberFormats.F("@"), "@"));
						continue;
					}
					string dataType;
					// A formula cell starting with "=" is typed as "@" when base.I holds. A
					// "General" format falls back to the valueType, and any other format goes
					// through CellNumberFormats.F.
					if (formulas[i].StartsWith("=") && base.I) {
						dataType = CellNumberFormats.F("@");
					} else if (bh.GF(format, "General")) {
						if (bh.GF(valueType, "Double")) {
							dataType = "decimal";
						} else if (bh.GF(valueType, "Boolean")) {
							dataType = "boolean";
						} else {
							dataType = "string";
						}
					} else {
						dataType = CellNumberFormats.F(format);
					}
					table2Columns.Add(new WorksheetOperationBase.ColumnSpec(columnName, dataType, format));
				}
			} else {
				AZm<string, int> elementInfo = GetElementOffsets(columns);
				int formulaRow = elementInfo.t("formulas");
				int formatRow = elementInfo.t("numberFormat");
				int typeRow = elementInfo.t("valueTypes");
				// Without a header, the keys come from the formula row. The format and type rows
				// are looked up by the same cell key.
				String[] keyList = columns[formulaRow].GP("excel:*");
				bh.UK(keyList, new LengthComparer());
				for (int i = 0; i < keyList.Length; ++i) {
					string columnName = keyList[i].ToUpper().Substring(6);
					if ("_".Equals(columnName)) {
						continue;
					}
					if (i < firstColumn - 1) {
						table2Columns.Add(new WorksheetOperationBase.ColumnSpec(columnName, CellNumberFormats.F("@"), "@"));
						continue;
					}
					string cellKey = "excel:" + CellRange.l(i).ToLower();
					string dataType;
					if (bh.o(columns[formulaRow].GV(cellKey), "=", true) && base.I) {
						dataType = "string";
					} else {
						dataType = bh.GF(columns[typeRow].GV(cellKey), "String") ? CellNumberFormats.F("@") : CellNumberFormats.F(columns[formatRow].GV(cellKey));
					}
					table2Columns.Add(new WorksheetOperationBase.ColumnSpec(columnName, dataType, columns[formatRow].GV(cellKey)));
				}
			}
		}

		/// <summary>
		/// Assumes the response consists of four blocks of equal length and keys each block start
		/// by its first row's repeatElementName. For example, 12 rows give offsets 0, 3, 6 and 9.
		/// With 10 rows, integer division gives 0, 2, 4 and 6.
		/// </summary>
		private AZm<string, int> GetElementOffsets(ValueRow[] columns) {
			int firstIndex = 0;
			int secondIndex = columns.Length / 4;
			int thirdIndex = secondIndex * 2;
			int fourthIndex = secondIndex * 3;
			string firstName = columns[firstIndex].GV("json:repeatElementName");
			string secondName = columns[secondIndex].GV("json:repeatElementName");
			string thirdName = columns[thirdIndex].GV("json:repeatElementName");
			string fourthName = columns[fourthIndex].GV("json:repeatElementName");
			AZm<string, int> found0 = new AZm<string, int>();
			found0.p(firstName, firstIndex);
			found0.p(secondName, secondIndex);
			found0.p(thirdName, thirdIndex);
			found0.p(fourthName, fourthIndex);
			return found0;
		}

		/// <summary>
		/// Moves headerRow to the start of the selected block, then past rows where Vo holds,
		/// stopping at the last row. The names come from that row. Any row in the first block with
		/// more cells adds further columns named by GetColumnLetter; for example, a 3-cell header
		/// with a 5-cell row adds indexes 3 and 4.
		/// </summary>
		private void ReadHeaderColumns(ValueRow[] columns, pEm table2Columns, AZm<string, int> elementInfo) {
			this.ValidateColumns(columns);
			this.headerRow += elementInfo.t(WorksheetOperationBase.o(cku));
			while (this.headerRow < columns.Length - 1 && Vo(columns[this.headerRow])) {
				++this.headerRow;
			}

			int max = columns[this.headerRow].Gu("excel:_");
			int maxColumn = max;
			for (int i = 0; i < max; ++i) {
				string columnName = columns[this.headerRow].TS("excel:_", i).Trim();
				if (bh.GX(columnName)) {
					columnName = GetColumnLetter(i);
				}
				AddColumn(table2Columns, bh.yz(columnName));
			}

			for (int i = this.headerRow; i < columns.Length / 4; ++i) {
				if (columns[i].Gu("excel:_") > maxColumn) {
					maxColumn = columns[i].Gu("excel:_");
				}
			}
			for (int i = max; i < maxColumn; ++i) {
				AddColumn(table2Columns, GetColumnLetter(i));
			}
		}

		/// <summary>
		/// Adds every excel:* key of every row in the first block. The "_" key turns into the name
		/// "_", and WriteColumns later drops it.
		/// </summary>
		private void ReadKeyColumns(ValueRow[] columns, pEm table2Columns, AZm<string, int> elementInfo) {
			this.ValidateColumns(columns);
			this.headerRow += ((int)elementInfo.t(WorksheetOperationBase.o(cku)));
			for (int ei = 0; ei < (columns.Length / 4); ++ei) {
				String[] keyList = columns[ei].GP("excel:*");
				bh.UK(keyList, new LengthComparer());
				String key, columnName;
				String[] temporaryArray0 = keyList;
				for (int i1 = 0; i1 < temporaryArray0.Length; ++i1) {
					key = temporaryArray0[i1];
					columnName = key.ToUpper().Substring(6);
					AddColumn(table2Columns, columnName);
				}
			}
		}

		/// <summary>
		/// Starts at the text block. If the row after the header row is also text, ckp gets one
		/// extra increment, along with whatever the second skip adds.
		/// </summary>
		private void FindHeaderRow(ValueRow[] columns, AZm<string, int> elementInfo) {
			int statIndex = elementInfo.t("text");
			this.headerRow = this.SkipEmptyRows(columns, statIndex, columns.Length);
			if (cko && IsNextText(columns, this.headerRow, columns.Length)) {
				ckp++;
				this.SkipEmptyRows(columns, this.headerRow + 1, columns.Length);
			}
		}

		/// <summary>
		/// Steps forward while Vo holds and the next row is still text, adding one to ckp for each
		/// row skipped. Because of the text test, it never leaves the text block.
		/// </summary>
		private int SkipEmptyRows(ValueRow[] columns, int index, int totalLength) {
			while (Vo((columns[index])) && IsNextText(columns, index, totalLength)) {
				ckp++;
				index++;
			}
			int found0 = index;
			return found0;
		}

		private bool IsNextText(ValueRow[] columns, int index, int totalLength) {
			int next = index + 1;
			bool found0 = next < totalLength && bh.GF(columns[next].GV("json:repeatelementname"), "text");
			return found0;
		}

		/// <summary>
		/// rowCount is the reported row count plus the row index. A single response row where both
		/// counts are 1 and bh.GX holds for excel:a ends with the "No columns exist" error.
		/// </summary>
		private void ValidateColumns(ValueRow[] columns) {
			if (columnCount < 0) {
				columnCount = bh.yk(columns[0].GV("rss:colcount"));
			}
			if (this.rowCount < 0) {
				this.rowCount = bh.yk(columns[0].GV("rss:rowcount")) + bh.yk(columns[0].GV("rss:rowindex"));
			}
			if (columns.Length == 1 && columnCount == 1 && (this.rowCount == 1) && bh.GX(columns[0].GV("excel:a"))) {
				//can't have columns with no name
				string found0;
				{
					found0 = "No columns exist on this worksheet.";
				}
				throw OperationErrors.r("500", found0, new object[0]);
			}
		}

		/// <summary>
		/// Every scanned column starts with all the listed type flags set. A duplicate is dropped
		/// only when there is no header; with a header, every name is added.
		/// </summary>
		private void AddColumn(pEm table2Columns, string columnName) {
			ScannedValueTypes parts = new ScannedValueTypes();
			parts.k();
			parts.q = true;
			parts.W = true;
			parts.n = true;
			parts.C = true;
			parts.apr = true;
			parts.E = true;
			parts.U = true;
			ScannedColumn newColumn = new ScannedColumn(columnName, parts);
			if (!(table2Columns.Contains(newColumn) && !cko)) {
				table2Columns.Add(newColumn);
			}
		}

		/// <summary>
		/// i is zero-based. When a range is set and ckv is false, the range's start column shifts
		/// it; for example, a.p() of 3 and i of 0 pass 3 to CellRange.l.
		/// </summary>
		private string GetColumnLetter(int i) {
			int baseIndex = 0;
			if (a != null && !ckv) {
				baseIndex = a.p() - 1;
			}
			string found;
			{
				found = CellRange.l((i + baseIndex + 1));
			}
			return found;
		}

		/// <summary>
		/// Runs only for RowScan with a positive scanCount. It scans from the row after the header
		/// (or the header row itself when there is none) for a quarter of the response, cut off at
		/// the array length. For each non-String column, a formula-cell match on "=" under base.I
		/// forces "string". Otherwise the cell value goes to b with the culture (header) or to d.
		/// </summary>
		private void ScanColumnTypes(string culture, string lengthInfo, int scanCount, ValueRow[] columns, pEm table2Columns, int indexDelta) {
			if (scanCount > 0 && pEl.n(lengthInfo, "RowScan")) {
				int startColumnName = cko ? this.headerRow + 1 : this.headerRow;
				int endColumnName = startColumnName + (columns.Length / 4) - 1;
				if (endColumnName > columns.Length) {
					endColumnName = columns.Length;
				}
				for (int j = 0; j < table2Columns.t(); ++j) {
					ScannedColumn col = (ScannedColumn)table2Columns.K(j);
					if (!bh.GF(col.p(), "String")) {
						for (int i = startColumnName; i < endColumnName; ++i) {
							if (base.I && indexDelta > 0 && bh.o(columns[i + indexDelta].TS(cko ? "excel:_" : "excel:" + col.v().ToLower(), cko ? j : 0), "=", true)) {
								col.H("string");
								continue;
							}
							if (cko) {
								col.b(columns[i].TS("excel:_", j), culture);
							} else {
								col.d(columns[i].TS("excel:" + col.v().ToLower(), 0));
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Emits the synthetic Id key row, which carries the worksheet metadata.
		/// SelectRowsOperation reads OTHER:HEADERINDEX and other:lastColumn back from its first
		/// column's extra info.
		/// </summary>
		private void WriteIdColumn() {
			string columnName = this.A("Id", nameRange, false);
			ckh.Bj("ColumnName", columnName);
			ckh.Bj("TableName", ckg.GV("TableName"));
			ckh.Bj("BaseSchemaName", schemaName);
			ckh.Bj("IsKey", "true");
			ckh.Bj("DataTypeName", "int");
			ckh.Bj("IsReadOnly", "true");
			ckh.Bj("Description", "The primary key of the table.");
			if (ckv && a != null) {
				ckh.Bj("OTHER:HEADERINDEX", String.Format("{0}", cko ? a.g() + 1 : a.g()));
			} else {
				ckh.Bj("OTHER:HEADERINDEX", String.Format("{0}", ckq));
			}
			ckh.Bj("other:columncount", String.Format("{0}", columnCount));
			ckh.Bj("other:rowcount", String.Format("{0}", this.rowCount));
			ckh.Bj("other:maxrow", String.Format("{0}", this.ckr));
			ckh.Bj("other:lastColumn", cks);
			ckh.Ge();
		}

		/// <summary>
		/// Id is written first. A column is then skipped if it lies before the range start in
		/// no-header ckv mode, or if its mapped name is "_".
		/// </summary>
		private void WriteColumns(bool isSimpleNames, pEm columns) {
			WriteIdColumn();
			for (int col = 0; col < columns.t(); col++) {
				if (ckv && !cko && a != null && col + 1 < a.p()) {
					continue;
				}

				String columnName;
				string dataType, columnNameProperty = "";
				object nextColumn = columns.K(col);
				if (nextColumn is ScannedColumn) {
					columnName = this.A(((ScannedColumn)nextColumn).v(), nameRange, isSimpleNames);
					dataType = ((ScannedColumn)nextColumn).p();
				} else {
					columnName = this.A(((WorksheetOperationBase.ColumnSpec)nextColumn).J(), nameRange, isSimpleNames);
					dataType = ((WorksheetOperationBase.ColumnSpec)nextColumn).b();
					columnNameProperty = ((WorksheetOperationBase.ColumnSpec)nextColumn).n();
				}
				if (bh.GF(columnName, "_")) {
					continue;
				}
				ckh.Bj("ColumnName", columnName);
				ckh.Bj("TableName", ckg.GV("TableName"));
				ckh.Bj("BaseSchemaName", schemaName);
				ckh.Bj("IsKey", "false");
				// FormattedValue outside RowScan and the None mode both force "string". Otherwise
				// "unknown" maps to string and "currency" to decimal, and the raw type is kept in
				// other:CalculatedDataType.
				if (bh.GF(cku, "FormattedValue") && !bh.GF(k, "RowScan") || bh.GF(k, "None")) {
					ckh.Bj("DataTypeName", "string");
				} else {
					if (pEl.n(dataType, "unknown")) {
						ckh.Bj("DataTypeName", "string");
					} else if (pEl.n(dataType, "currency")) {
						ckh.Bj("DataTypeName", "decimal");
					} else {
						ckh.Bj("DataTypeName", dataType);
					}
				}
				ckh.Bj("other:CalculatedDataType", dataType);
				this.WriteColumnIndex(col);
				this.WriteColumnFormat(k, columnNameProperty);
				ckh.Bj("IsReadOnly", "false");
				ckh.Bj("Description", "This field is dynamic and maps to the corresponding spreadsheet column.");
				ckh.Ge();
			}
		}

		/// <summary>
		/// For example, with RowScan and no header, col 2 is written as index 1. With ckv, no
		/// header and a.p() of 3, col 4 is written as 2.
		/// </summary>
		private void WriteColumnIndex(int col) {
			if (ckv) {
				if (cko) {
					ckh.Bj("other:ColumnIndex", String.Format("{0}", col));
				} else if (a == null) {
					ckh.Bj("other:ColumnIndex", String.Format("{0}", col));
				} else {
					ckh.Bj("other:ColumnIndex", String.Format("{0}", (col - a.p() + 1)));
				}
			} else if (bh.GF("RowScan", k)) {
				if (cko) {
					ckh.Bj("other:ColumnIndex", String.Format("{0}", col));
				} else {
					ckh.Bj("other:ColumnIndex", String.Format("{0}", (col-1)));
				}
			} else {
				ckh.Bj("other:ColumnIndex", String.Format("{0}", col));
			}
		}

		/// <summary>
		/// Only ColumnFormat mode stores the column's own format. Every other mode writes "@".
		/// </summary>
		private void WriteColumnFormat(string lengthInfo, string prop) {
			if (bh.GF("ColumnFormat", lengthInfo)) {
				ckh.Bj("OTHER:COLUMNFORMAT", prop);
			} else {
				ckh.Bj("OTHER:COLUMNFORMAT", "@");
			}
		}

		public string au() {
			string found = "";
			return found;
		}
	}
		/// <summary>
		/// Orders strings by length first and then by CompareTo, so keys such as "excel:z" sort
		/// before "excel:aa".
		/// </summary>
		internal sealed class LengthComparer : IComparer {

			public int Compare(object a, object c) {
				string left = (string)a;
				string right = (string)c;
				int result;
				if (left.Length != right.Length) {
					if (left.Length > right.Length) {
						result = 1;
					} else {
						result = -1;
					}
				} else {
					result = left.CompareTo(right);
				}
				return result;
			}
		}
}
