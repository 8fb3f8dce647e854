using System;
using rxo240o;

namespace rxo240o {
	/// <summary>
	/// Test connection succeeds only if every listed file resolves to an existing path, and any
	/// failure is rethrown as a test connection error.
	/// </summary>
	internal class TestConnectionOperation : FileOperationBase, IOperation {
		public void Ng(OperationContext info) {
			try {
				y(info);
				MJO<WorkbookFile> files = b.s(null);
				using (JZl<WorkbookFile> enumerator = files.E()) {
					while (enumerator.MoveNext()) {
						WorkbookFile file = enumerator.get_Current();
						// A file with no local path and a non-default source is resolved through
						// b.H before the existence check.
						if (file.J == null && file.F != iOf.MM()) {
							b.H(file);
						}
						if (!PY.E(file.J)) {
							throw LocalizedMessageTable.m("ExecuteOperationException", "Excel file [{0}] does not exist or the driver does not have access to the specified path [{0}].", file.F);
						}
					}
				}
				info.Cx("success", "true");
				info.vU();
			} catch (Exception ex) {
				throw LocalizedMessageTable.m("ExecuteOperationException", "Test connection failed: {0}", ErrorText.F(ex));
			}
		}

		public string NO() {
			string text = "";
			return text;
		}
	}
}
