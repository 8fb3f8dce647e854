using System;
using rxo240o;

namespace rxo240o {
	/// <summary>
	/// Lists sheets and named ranges from each file, followed by the defined tables of the schema.
	/// </summary>
	internal class ListTablesOperation : FileOperationBase, IOperation, IResultReceiver {
		private WorkbookFile currentFile;

		public string NO() {
			string text = "";
			return text;
		}

		public void Ng(OperationContext info) {
			y(info);
			B.fQ("ExcelFileManager", b);
			string schemaName = B.vh("SchemaName");
			MJO<WorkbookFile> files = b.s(schemaName);
			using (JZl<WorkbookFile> enumerator = files.E()) {
				while (enumerator.MoveNext()) {
					WorkbookFile file = enumerator.get_Current();
					currentFile = file;
					B.fQ("ExcelFile", file);
					try {
						B.iO(new FastListSheetsOperation(), edb, this);
					} catch (Exception ex) {
						if (edd != null) {
							edd.Log(2, ExcelLogModule.wf, PY.gs(ex));
						}
					}
				}
			}
			MJO<NMS> definedTables = b.V(schemaName);
			using (JZl<NMS> tableEnumerator = definedTables.E()) {
				while (tableEnumerator.MoveNext()) {
					NMS definedTable = tableEnumerator.get_Current();
					B.Cx("TableName", definedTable.x);
					B.Cx("TableType", "TABLE");
					B.Cx("Description", "Retrieve data from the \"" + definedTable.a + "\" defined table.");
					B.Cx("BaseCatalogName", x.GetCatalogName());
					B.Cx("BaseSchemaName", definedTable.H);
					B.vU();
				}
			}
		}

		public void hC(OperationRecord result) {
			string text = result.vR("sheet");
			B.Cx("TableName", text);
			B.Cx("TableType", "TABLE");
			B.Cx("IsHidden", PY.Fb(PY.Eb(result.vR("IsHidden"), false)));
			B.Cx("BaseCatalogName", x.GetCatalogName());
			B.Cx("BaseSchemaName", currentFile.U);
			string text2 = result.vR("value");
			// A result without a range value is described as a sheet, and one with a value as a
			// named range.
			B.Cx("Description", PY.FM(text2) ? ("Retrieve data from the \"" + text + "\" sheet. ") : ("Retrieve data from the \"" + text + "\" named range. The range is \"" + text2 + "\""));
			B.Cx("other:sheet", text);
			SettingsMap extraInfo = (SettingsMap)B.vD("StorageExtraInfo");
			if (extraInfo != null) {
				JZh keys = PY.gQ(extraInfo);
				while (keys.WD()) {
					string text3 = (string)keys.We();
					string key = "other:" + text3;
					// Storage extra info only fills keys that the result left empty, never
					// replacing its own values.
					if (PY.FM(result.vR(key))) {
						B.Cx(key, (string)extraInfo.a(text3));
					}
				}
			}
			B.Cx("other:uri", b.u());
			B.vU();
		}
	}
}
