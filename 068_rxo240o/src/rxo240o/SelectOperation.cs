using System;
using rxo240o;

namespace rxo240o {
	/// <summary>
	/// Select over one file, or over every file when AggregateFiles is on, streaming rows out
	/// through hC.
	/// </summary>
	internal class SelectOperation : FileOperationBase, IOperation, IResultReceiver {
		private string aggregateFilesToken = "";

		public void Ng(OperationContext info) {
			y(info);
			CopyRowId(edb);
			edb.fU("query", "");
			IOperationFactory operations = g.r();
			AddColumnInfo(edb);
			info.fQ("ExcelFileManager", b);
			if (b.E()) {
				MJO<WorkbookFile> files = b.a();
				for (int i = 0; i < files.hD(); i++) {
					WorkbookFile fileInfo = files.hf(i);
					info.fQ("ExcelFile", fileInfo);
					edb.fU("CurrentFileIndex", "" + i);
					// The token returned by the previous file is passed to the next, so aggregated
					// reads continue in order.
					edb.fU("AggregateFilesToken", aggregateFilesToken);
					try {
						info.iO(operations.Rh(), edb, this);
					} catch (Exception) {
						if (edd != null) {
							edd.Log(2, ExcelLogModule.wf, PY.GH("Warning info: the Sheet [{0}] on the file [{1}] was not found or different with the metadata file [{2}]", edb.vR("sheet"), fileInfo.J, b.s(fileInfo.U).hf(0)
								.J));
						}
					}
				}
			} else {
				string csvBasePath = G(j);
				info.fQ("ExcelFile", b.E(csvBasePath));
				info.iO(operations.Rh(), edb, this);
			}
		}

		public string NO() {
			string text = "";
			return text;
		}

		/// <summary>
		/// A result that carries a token only updates state, and every other result is emitted as a
		/// row.
		/// </summary>
		public void hC(OperationRecord result) {
			string text = result.vR("AggregateFilesToken");
			if (!PY.FM(text)) {
				aggregateFilesToken = text;
			} else {
				B.vU();
			}
		}

		private void CopyRowId(OperationRecord target) {
			OperationRecord inputs = B.vv();
			string[] names = inputs.vT();
			for (int i = 0; i < names.Length; i++) {
				if (PY.Er(names[i], "RowId")) {
					target.fU("RowId", inputs.vR(names[i]));
				}
			}
		}

		/// <summary>
		/// Sends the internal column names and types, joined by semicolons and without RowId, and
		/// validates that the only formula allowed is RTF with exactly one known column.
		/// </summary>
		private void AddColumnInfo(OperationRecord target) {
			string text = B.vh("Table");
			if (PY.FM(text)) {
				text = B.vh("TableName");
			}
			if (PY.FM(text)) {
				return;
			}
			JZB rtfColumns = new JZB();
			JZB rtfMappingColumns = new JZB();
			JZB internalColumns = new JZB();
			JZB columnTypes = new JZB();
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlCollection = j.GetSelect().GetColumns();
			EvdeFen.Sql.ColumnInfo[] array = CatalogHelpers.V(x, null, G(j), text);
			int count = array.Length;
			for (int i = 0; i < count; i++) {
				if (PY.Er("RowId", array[i].GetExtraInfo("internalcolumnname"))) {
					continue;
				}
				if (internalColumns.F() != 0) {
					internalColumns.We(";");
					columnTypes.We(";");
				}
				internalColumns.We(array[i].GetExtraInfo("internalcolumnname"));
				columnTypes.We(ValueKindNames.b(array[i].GetDataType()));
			}
			target.fU("internalcolumns", internalColumns.ToString());
			target.fU("columntypes", columnTypes.ToString());
			for (int c = 0; c < sqlCollection.Size(); c++) {
				EvdeFen.Sql.SqlColumn sqlColumn = sqlCollection.Get(c);
				if (!(sqlColumn is EvdeFen.Sql.SqlFormulaColumn)) {
					continue;
				}
				EvdeFen.Sql.SqlFormulaColumn sqlFormulaColumn = (EvdeFen.Sql.SqlFormulaColumn)sqlColumn;
				if (!PY.Er(sqlColumn.GetColumnName(), "RTF")) {
					throw new hU("ExcelException", "The '" + sqlFormulaColumn.GetColumnName() + "' is not supported.");
				}
				EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = sqlFormulaColumn.GetParameters();
				string internalName = null;
				if (parameters.Size() == 1 && parameters.Get(0) is EvdeFen.Sql.SqlGeneralColumn) {
					string text2 = ((EvdeFen.Sql.SqlGeneralColumn)parameters.Get(0)).GetColumnName();
					for (int k = 0; k < array.Length; k++) {
						if (array[k].GetColumnName().Equals(text2)) {
							internalName = array[k].GetExtraInfo("internalcolumnname");
							break;
						}
					}
					if (!PY.FM(text2) && !PY.FM(internalName)) {
						rtfColumns.We(internalName).We(";");
						rtfMappingColumns.We(sqlFormulaColumn.GetAlias()).We(";");
						continue;
					}
				}
				throw new hU("ExcelException", "The '" + sqlFormulaColumn.GetColumnName() + "' is not supported.");
			}
			if (rtfColumns.F() > 0) {
				target.fU("RTFColumns", rtfColumns.ToString());
				target.fU("RTFMappingColumns", rtfMappingColumns.ToString());
			}
		}
	}
}
