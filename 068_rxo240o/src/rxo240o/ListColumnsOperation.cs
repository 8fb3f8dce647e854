using rxo240o;

namespace rxo240o {
	/// <summary>
	/// Lists columns by running the columns operation for every file in the schema and adding the
	/// base catalog and schema to each row.
	/// </summary>
	internal class ListColumnsOperation : FileOperationBase, IOperation, IResultReceiver {
		private WorkbookFile currentFile;

		public string NO() {
			string text = "";
			return text;
		}

		public void Ng(OperationContext info) {
			y(info);
			IOperationFactory operations = g.r();
			IOperation columnsOperation = operations.RC();
			B.fQ("ExcelFileManager", b);
			string schemaName = B.vh("SchemaName");
			MJO<WorkbookFile> files = b.s(schemaName);
			using (JZl<WorkbookFile> enumerator = files.E()) {
				while (enumerator.MoveNext()) {
					WorkbookFile file = enumerator.get_Current();
					// hC reads currentFile, so it must be set before the inner operation calls
					// back.
					currentFile = file;
					B.fQ("ExcelFile", file);
					B.iO(columnsOperation, edb, this);
				}
			}
			B.Cx("BaseCatalogName", x.GetCatalogName());
			B.Cx("BaseSchemaName", x.GetSchemaName());
		}

		public void hC(OperationRecord result) {
			string text = result.vR("internalcolumnname");
			if (!PY.FM(text)) {
				B.Cx("other:internalcolumnname", text);
			}
			B.Cx("BaseCatalogName", x.GetCatalogName());
			B.Cx("BaseSchemaName", currentFile.U);
			B.vU();
		}
	}
}
