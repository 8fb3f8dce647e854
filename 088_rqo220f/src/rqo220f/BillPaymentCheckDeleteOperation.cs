namespace rqo220f
{
	using System;

	using XnL;

	internal class BillPaymentCheckDeleteOperation : BillPaymentOperationBase, IQbOperation {
		public void pz(OperationItem elem) {
			KvG results = new KvG(elem);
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

		private void Delete(OperationItem elem, KvG results) {
			// Mode 0 is set on the results before anything else; BillPaymentCreditCardDeleteOperation uses 1 for the same flow.
			results.@do(0);

			System.Exception ex;

			string elemValue = elem.Ez("id");
			if (StringUtil.oC(elemValue)) {
				throw OperationErrors.k("500", "Please enter the ID of the {0} you want to delete.", "BillPayment");
			}

			// A lookup failure is wrapped in OperationException and stops the method before the delete is sent.
			Z(elem, "BillPaymentCheckQuery", null);
			try {
				L(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				// The request is logged in the finally block, whether the lookup succeeds or
				// fails.
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "BillPaymentCheckQuery", results.Rw());

			Z(elem, "TxnDel", null);
			try {
				H(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "TxnDel", results.Rw());
			// The id and success flag are written only after the delete step completes.
			elem.qR("id", elemValue);
			elem.qR("success", "true");

			elem.hn();
		}
	}
}
