namespace rqo220f
{
	using System;

	using XnL;

	internal class AccountDeleteOperation : AccountOperationBase, IQbOperation {
		public void pz(OperationItem elem) {
			XzP response = new XzP(elem);
			try {
				Delete(elem, response);
			} catch (System.Exception ex) { 
				throw new OperationException(ex);
			}
		}

		public string uB() {
			string NAME = "";
			return NAME;
		}

		private void Delete(OperationItem elem, XzP results) {
			System.Exception ex;

			string elemValue = elem.Ez("id");
			if (StringUtil.oC(elemValue)) {
				// The record is looked up first, so a delete never goes out for an id that the
				// query fails on.
				throw OperationErrors.k("500", "Please enter the ID of the {0} you want to delete.", "Account");
			}

			Z(elem, "AccountQuery", null);
			try {
				this.Ku(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				// The request is logged in the finally block, so it is recorded even when the
				// lookup throws.
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "AccountQuery", results.Rw());

			Z(elem, "ListDel", null);
			try {
				base.H(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "ListDel", results.Rw());
			// Id and success are written only after both steps have finished without an exception.
			elem.qR("id", elemValue);
			elem.qR("success", "true");

			elem.hn();
		}
	}
}
