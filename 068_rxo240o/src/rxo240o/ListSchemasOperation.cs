using rxo240o;

namespace rxo240o {
	internal class ListSchemasOperation : FileOperationBase, IOperation {
		public string NO() {
			string text = "";
			return text;
		}

		public void Ng(OperationContext info) {
			y(info);
			string catalogName = x.GetCatalogName();
			// A null schema lists every file, and each file yields one schema row.
			MJO<WorkbookFile> files = b.s(null);
			using (JZl<WorkbookFile> enumerator = files.E()) {
				while (enumerator.MoveNext()) {
					WorkbookFile file = enumerator.get_Current();
					B.Cx("BaseCatalogName", catalogName);
					B.Cx("BaseSchemaName", file.U);
					B.vU();
				}
			}
		}
	}
}
