namespace rqo220f
{
	using System;

	using XnL;

	internal class CreditCardCreditDeleteOperation : CreditCardCreditOperationBase, IQbOperation {
		public void pz(OperationItem elem) {
			KXP results = new KXP(elem);
			try {
				this.Delete(elem, results);
			} catch (System.Exception ex) { 
				throw new OperationException(ex);
			}
		}

		public string uB() {
			string NAME = "";
			return NAME;
		}

		private void Delete(OperationItem elem, KXP results) {
			System.Exception ex;

			string elemValue = elem.Ez("id");
			// The id is checked before either request is built.
			if (StringUtil.oC(elemValue)) {
				throw OperationErrors.k("500", "Please enter the ID of the {0} you want to delete.", "CreditCardCredit");
			}

			Z(elem, "CreditCardCreditQuery", null);
			try {
				this.G(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				// The request is logged even when the lookup throws.
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "CreditCardCreditQuery", results.Rw());

			// The delete is sent only after the lookup result has been recorded.
			Z(elem, "TxnDel", null);
			try {
				this.v(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "TxnDel", results.Rw());
			// Id and success are set only if both steps return normally.
			elem.qR("id", elemValue);
			elem.qR("success", "true");

			elem.hn();
		}
	}
}
