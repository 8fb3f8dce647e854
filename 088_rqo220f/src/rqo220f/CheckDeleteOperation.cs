namespace rqo220f
{
	using System;

	using XnL;

	internal class CheckDeleteOperation : CheckOperationBase, IQbOperation {
		public void pz(OperationItem elem) {
			CheckComponent results = new CheckComponent(elem);
			try {
				Delete(elem, results);
			} catch (System.Exception ex) { 
				throw new OperationException(ex);
			}
		}

		public string uB() {
			string NAME = "";
			return NAME;
		}

		private void Delete(OperationItem elem, CheckComponent results) {
			System.Exception ex;

			string elemValue = elem.Ez("id");
			// The id is checked before either request is built.
			if (StringUtil.oC(elemValue)) {
				throw OperationErrors.k("500", "Please enter the ID of the {0} you want to delete.", "Check");
			}

			Z(elem, "CheckQuery", null);
			try {
				O(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				// The lookup request is logged even when the lookup throws.
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "CheckQuery", results.Rw());

			Z(elem, "TxnDel", null);
			try {
				r(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				// Unlike the lookup step, this log call passes a label with the delete request.
				Z(elem, "Check Delete Request:", results.Rq());
			}
			this.Kh(elem, "TxnDel", results.Rw());
			// Id and success are set only if both steps return normally.
			elem.qR("id", elemValue);
			elem.qR("success", "true");

			elem.hn();
		}
	}
}
