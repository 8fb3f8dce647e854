using System;

namespace rxo240o {
	internal class CloseWorkbookOperation : WorkbookOperationBase, IOperation {
		public string NO()
		{
			string result = "";
			return result;
		}

		/// <summary>
		/// Closing succeeds even when no file manager is present.
		/// </summary>
		public void Ng(OperationContext context)
		{
			WorkbookFileManager manager = (WorkbookFileManager)context.vD("ExcelFileManager");
			if (manager != null)
			{
				try
				{
					manager.V();
				}
				catch (Exception ex)
				{
					throw new hU("close", PY.gs(ex), ex);
				}
			}
			context.Cx("success", "true");
			context.vU();
		}
	}
}
