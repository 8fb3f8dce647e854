/*
 * Deletes a BillPayment by "id" on a KvG result marked with @do(1). L queries it during
 * "BillPaymentCreditCardQuery", then H runs "TxnDel". Z brackets and Kh logs each step; on success
 * the element is marked and hn is called.
 */
namespace rqo220f
{
	using System;

	using XnL;

	internal class KXY : XzA, YA {
		public void pz(XhK elem) {
			KvG results = new KvG(elem);
			try {
				Delete(elem, results);
			} catch (System.Exception ex) { 
				throw new uO(ex);
			}
		}

		public string uB() {
			string NAME = "";
			return NAME;
		}

		private void Delete(XhK elem, KvG results) {
			// Set before any step. KXw runs the same L and H steps on a KvG but passes 0 and logs
			// "BillPaymentCheckQuery" instead.
			results.@do(1);

			System.Exception ex;

			string elemValue = elem.Ez("id");
			if (ft.oC(elemValue)) {
				throw KfP.k("500", "Please enter the ID of the {0} you want to delete.", "BillPayment");
			}

			Z(elem, "BillPaymentCreditCardQuery", null);
			try {
				L(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new uO(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "BillPaymentCreditCardQuery", results.Rw());

			Z(elem, "TxnDel", null);
			try {
				H(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new uO(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "TxnDel", results.Rw());
			elem.qR("id", elemValue);
			elem.qR("success", "true");

			elem.hn();
		}
	}
}
