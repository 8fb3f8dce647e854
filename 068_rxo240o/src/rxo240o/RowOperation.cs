using System;
using rxo240o;

namespace rxo240o {
	/// <summary>
	/// Runs one row operation (UpdateRow, AppendRow or DeleteRow) against a spreadsheet file, as a
	/// single statement or as a batch of rows held in the temp store.
	/// </summary>
	internal class RowOperation : FileOperationBase, IOperation, IResultReceiver {
		private string operation;

		public void Ng(OperationContext executeOperationInfo) {
			operation = executeOperationInfo.vh("operation");
			// Fails fast before any file is opened when no operation name was passed in.
			if (PY.FM(operation)) {
				throw LocalizedMessageTable.m("ExecuteOperationException", "The operation to execute was not specified.");
			}
			y(executeOperationInfo);
			// Write operations are refused on aggregated files and on cloud sources, so both
			// checks run before the file is resolved.
			if (b.E()) {
				throw LocalizedMessageTable.m("ExecuteOperationException", "The operations CREATE, DROP, INSERT, UPDATE, DELETE are not permitted when AggregateFiles is set to true.");
			}
			if (b.n()) {
				throw LocalizedMessageTable.m("ExecuteOperationException", "The [{0}] operation is not supported for cloud sources.", operation);
			}
			string csvBasePath = G(j);
			WorkbookFile fileInfo = b.E(csvBasePath);
			B.fQ("ExcelFileManager", b);
			B.fQ("ExcelFile", fileInfo);
			// A statement recognised by CatalogHelpers.Cs takes the batch path, and anything else, including a
			// null statement, is handled as a single row.
			if (j != null && CatalogHelpers.Cs(j.GetStatement())) {
				ExecuteBatch(B, operation, edb);
			} else {
				ExecuteSingle(B, operation, edb);
			}
			// The file stays open unless CloseFile is true, and a missing or unparsable value
			// counts as false.
			bool closeFile = PY.Eb(edb.vR("CloseFile"), false);
			if (closeFile) {
				b.L(fileInfo);
			}
		}

		public string NO() {
			string text = "";
			return text;
		}

		private ObjectList results = new ObjectList();

		/// <summary>
		/// Collects each result row from the inner operation, and ExecuteSingle and ExecuteBatch
		/// read only the first one.
		/// </summary>
		public void hC(OperationRecord result) {
			results.Add(result);
		}

		private void CopyRequestParameters(OperationRecord target) {
			OperationRecord inputs = B.vv();
			string[] names = inputs.vT();
			for (int i = 0; i < names.Length; i++) {
				if (StringUtil.n(names[i], "table") || StringUtil.n(names[i], "@x-http-method") || StringUtil.n(names[i], "operation")) {
					continue;
				}
				if (StringUtil.n(names[i], "RowId")) {
					target.fU("RowId", inputs.vR(names[i]));
				} else if (StringUtil.n(names[i], "rows@next")) {
					target.fU("rows@next", inputs.vR(names[i]));
				}
			}
		}

		/// <summary>
		/// Adds one cell#/dataType#/value# triple per statement column that matches a table column.
		/// Type 16 and the null marker are the defaults for unmatched or null values.
		/// </summary>
		private void AddCellValues(OperationRecord target, bool isInsert) {
			try {
				EvdeFen.Sql.SqlStatement statement = j.GetStatement();
				EvdeFen.Sql.SqlTable sqlTable = statement.GetTable();
				MCD tableColumns = CatalogHelpers.k(x, sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());
				EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = statement.GetColumns();
				bool useInternalName = ProviderSetup.D.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.UseInternalName);
				bool hasHeader = x.Jg("Header", true);
				int columnCount = tableColumns.a();
				bool matched = false;
				bool lastColumnSet = false;
				EvdeFen.Sql.ColumnInfo lastColumn = tableColumns.y(columnCount - 1);
				for (int i = 0; i < columns.Size(); i++) {
					EvdeFen.Sql.SqlColumn sqlColumn = columns.Get(i);
					string text = sqlColumn.GetColumnName();
					string value = NullMarker.y.ToString();
					int dataType = 16;
					matched = false;
					for (int c = 0; c < columnCount; c++) {
						EvdeFen.Sql.ColumnInfo tableColumn = tableColumns.y(c);
						if (PY.Er(text, tableColumn.GetColumnName())) {
							matched = true;
							if (useInternalName) {
								text = tableColumn.GetExtraInfo("internalcolumnname");
								if (PY.FM(text)) {
									text = tableColumn.GetColumnName();
								}
							}
							// Read-only columns keep the default type 16 rather than their
							// declared type.
							if (tableColumn != null && !tableColumn.GetIsReadonly()) {
								dataType = tableColumn.GetDataType();
							}
							break;
						}
					}
					if (!sqlColumn.IsValueNull()) {
						value = sqlColumn.EvaluateValue().GetValueAsString(null);
					}
					// Both the display name and the internal name are compared, because text may
					// already be replaced by the internal name.
					if (PY.Er(text, lastColumn.GetColumnName()) || PY.Er(text, lastColumn.GetExtraInfo("internalcolumnname"))) {
						lastColumnSet = true;
					}
					// On insert a RowId column is passed as the row key, not as a cell value.
					if (isInsert && PY.Er("RowId", text) && value != null) {
						target.fU("RowId", value);
					} else if (matched || (isInsert && !hasHeader)) {
						target.fU("cell#", text);
						target.fU("dataType#", "" + dataType);
						target.fU("value#", value);
					}
				}
				// On insert the last table column is written, with a null value if the statement
				// left it out, so the appended row spans the full width; with no cell matched, none
				// is, and the append refuses as an update does.
				if (isInsert && !lastColumnSet && target.vA("cell") > 0) {
					string lastColumnName = lastColumn.GetColumnName();
					if (useInternalName && !PY.FM(lastColumn.GetExtraInfo("internalcolumnname"))) {
						lastColumnName = lastColumn.GetExtraInfo("internalcolumnname");
					}
					int lastDataType = lastColumn.GetDataType();
					target.fU("cell#", lastColumnName);
					target.fU("dataType#", "" + lastDataType);
					target.fU("value#", NullMarker.y.ToString());
				}
				// A RowId in the WHERE clause identifies the row for update and delete.
				EvdeFen.Sql.SqlExpression sqlExpression = CatalogHelpers.I(statement.GetCriteria(), "RowId", false);
				if (sqlExpression != null) {
					target.fU("RowId", sqlExpression.Evaluate().GetValueAsString(null));
				}
			} catch (Exception ex) {
				throw new hU("ExcelException", "The retrieving columns operation failed.", ex);
			}
		}

		/// <summary>
		/// Builds the batch column list, mapping each statement column to its first writable table
		/// column by name. Unmatched or read-only columns get no entry.
		/// </summary>
		private void AddColumnMappings(OperationRecord target, EvdeFen.Sql.SqlParser parser) {
			try {
				EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = parser.GetStatement().GetColumns();
				EvdeFen.Sql.ColumnInfo[] tableColumns = CatalogHelpers.V(x, null, G(parser), parser.GetStatement().GetTableName());
				if (tableColumns == null) {
					return;
				}
				bool useInternalName = ProviderSetup.D.GetConfigAsBoolean(EvdeFen.Sql.DbOptions.UseInternalName);
				for (int i = 0; i < columns.Size(); i++) {
					EvdeFen.Sql.SqlColumn sqlColumn = columns.Get(i);
					for (int c = 0; c < tableColumns.Length; c++) {
						EvdeFen.Sql.ColumnInfo columnInfo = tableColumns[c];
						if (!PY.Er(sqlColumn.GetColumnName(), columnInfo.GetColumnName()) || columnInfo.GetIsReadonly()) {
							continue;
						}
						string text = null;
						if (useInternalName) {
							text = columnInfo.GetExtraInfo("internalcolumnname");
						}
						if (PY.FM(text)) {
							text = columnInfo.GetColumnName();
						}
						target.fU("cell#", text);
						target.fU("columnname#", columnInfo.GetColumnName());
						int dataType = columnInfo.GetDataType();
						target.fU("dataType#", "" + dataType);
						break;
					}
				}
			} catch (Exception ex) {
				throw new hU("ExcelException", "The retrieving columns operation failed.", ex);
			}
		}

		/// <summary>
		/// The first row writes its values to "value", and later rows write to "value1", "value2"
		/// and so on. For 3 rows the names are value, value1 and value2, each indexed per column.
		/// </summary>
		private void AddRowValues(OperationRecord target, OperationRecord[] rows) {
			if (rows != null) {
				int columnCount = target.vA("columnname");
				for (int i = 0; i < rows.Length; i++) {
					string valueAttr = "value" + ((i == 0) ? "" : "" + i);
					for (int c = 0; c < columnCount; c++) {
						string columnName = target.fg("columnname", c);
						string value = rows[i].vR(columnName);
						target.NM(valueAttr, (value != null) ? value : "", c);
					}
					target.fU("RowId#", rows[i].vR("RowId"));
					target.fU("RowValueAttr#", valueAttr);
				}
			}
		}

		private void ExecuteSingle(OperationContext output, string operationName, OperationRecord input) {
			CopyRequestParameters(input);
			if (StringUtil.n(operationName, "UpdateRow")) {
				AddCellValues(input, false);
				output.iO(new UpdateRowOperation(), input, this);
			} else if (StringUtil.n(operationName, "AppendRow")) {
				AddCellValues(input, true);
				bool useFastInsert = x.Jg("useFastInsert", false);
				if (useFastInsert) {
					output.iO(new FastInsertOperation(), input, this);
				} else {
					output.iO(new InsertOperation(), input, this);
				}
			} else if (StringUtil.n(operationName, "DeleteRow")) {
				AddCellValues(input, false);
				input.fU("count", "1");
				output.iO(new DeleteRowOperation(), input, this);
			} else {
				throw LocalizedMessageTable.m("ExcecuteOperationException", "The operation [{0}] is not supported.", operationName);
			}
			// Affected rows is reported as 1 or 0 only, whatever the number of results.
			output.Cx("@affectedrows", (results.s() >= 1) ? "1" : "0");
			output.vU();
			if (results.s() > 0) {
				output.Cx("RowId", ((OperationRecord)results.V(0)).vR("RowId"));
				output.vU();
			}
		}

		/// <summary>
		/// Applies the rows staged in the temp store for this table. When nothing is staged, no
		/// operation runs and no result is written.
		/// </summary>
		private void ExecuteBatch(OperationContext output, string operationName, OperationRecord input) {
			string sqlTableName = CatalogHelpers.Cg(j.GetStatement());
			TempTableStore tempStore = x.NM();
			OperationRecord[] rows;
			try {
				rows = tempStore.q(sqlTableName);
			} catch (Exception ex) {
				throw new hU("ExecuteOperation", PY.gs(ex));
			}
			if (rows != null && rows.Length != 0) {
				if (StringUtil.n(operationName, "UpdateRow")) {
					AddColumnMappings(input, j);
					AddRowValues(input, rows);
					output.iO(new UpdateRowOperation(), input, this);
				} else if (StringUtil.n(operationName, "AppendRow")) {
					AddColumnMappings(input, j);
					AddRowValues(input, rows);
					bool useFastInsert = x.Jg("useFastInsert", false);
					if (useFastInsert) {
						input.fU("batchInsert", "true");
						output.iO(new FastInsertOperation(), input, this);
					} else {
						output.iO(new InsertOperation(), input, this);
					}
				} else if (StringUtil.n(operationName, "DeleteRow")) {
					// A single count of 1 is sent, while every staged RowId is added as a RowId#
					// entry.
					input.fU("count", "1");
					for (int i = 0; i < rows.Length; i++) {
						input.fU("RowId#", (rows[i]).vR("RowId"));
					}
					output.iO(new DeleteRowOperation(), input, this);
				} else {
					throw LocalizedMessageTable.m("ExcecuteOperationException", "The operation [{0}] is not supported.", operationName);
				}
				try {
					// The staged rows are cleared before the result records are built, and the
					// rows array already holds them.
					tempStore.c(null);
				} catch (Exception ex2) {
					throw new hU("", ErrorText.F(ex2));
				}
				// The column order must match the order in which values are added below: Success,
				// ErrorStatusCode, ErrorMessage, ErrorDescription, RowId, AffectedRows.
				SettingsMap executionInfo = new SettingsMap();
				int index = 0;
				executionInfo.j("Success", index++);
				executionInfo.j("ErrorStatusCode", index++);
				executionInfo.j("ErrorMessage", index++);
				executionInfo.j("ErrorDescription", index++);
				executionInfo.j("RowId", index++);
				executionInfo.j("AffectedRows", index++);
				ObjectList affectedRowIds = new ObjectList();
				if (results.s() > 0) {
					OperationRecord firstResult = (OperationRecord)results.V(0);
					int rowIdCount = firstResult.vA("RowId");
					for (int r = 0; r < rowIdCount; r++) {
						affectedRowIds.Add(firstResult.fg("RowId", r));
					}
				}
				for (int k = 0; k < rows.Length; k++) {
					OperationRecord row = rows[k];
					OperationRecord resultRecord = MRR.m();
					resultRecord.vB(true);
					ObjectList values = new ObjectList();
					string rowId = row.vR("RowId");
					// Appends are always reported as successful. Update and delete succeed only
					// when the first result lists the RowId.
					if (StringUtil.n(operationName, "AppendRow")) {
						values.Add("true");
					} else {
						values.Add("" + affectedRowIds.Contains(rowId));
					}
					values.Add("");
					values.Add("");
					values.Add("");
					values.Add(rowId);
					values.Add("1");
					resultRecord.vZ(executionInfo);
					resultRecord.WQ(values);
					try {
						tempStore.u("LastResultInfo", resultRecord);
					} catch (Exception ex3) {
						throw new hU("", ErrorText.F(ex3));
					}
				}
			}
		}
	}
}
