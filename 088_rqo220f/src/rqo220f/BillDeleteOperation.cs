namespace rqo220f
{
	using System;

	using XnL;

	internal class BillDeleteOperation : BillOperationBase, IQbOperation {
		public void pz(OperationItem elem) {
			KvS results = new KvS(elem);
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

		private void Delete(OperationItem elem, KvS results) {
			System.Exception ex;

			string elemValue = elem.Ez("id");
			if (StringUtil.oC(elemValue)) {
				// The id must be present before any request is built.
				throw OperationErrors.k("500", "Please enter the ID of the {0} you want to delete.", "Bill");
			}

			Z(elem, "BillQuery", null);
			try {
				this.Y(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				// The request is logged even when the call fails.
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "BillQuery", results.Rw());

			// The delete is sent only after the BillQuery result has been recorded.
			Z(elem, "TxnDel", null);
			try {
				L(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "TxnDel", results.Rw());
			elem.qR("id", elemValue);
			// Success is reported only when both steps return normally.
			elem.qR("success", "true");

			elem.hn();
		}
	}
}
