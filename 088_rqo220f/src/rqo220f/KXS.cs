/*
 * Deletes a Bill named by "id". Y queries it into a KvS result, then L runs "TxnDel". Z brackets
 * and Kh logs each step, and on success the element gets "id", "success" and an hn call.
 */
namespace rqo220f
{
	using System;

	using XnL;

	internal class KXS : Xzt, YA {
		public void pz(XhK elem) {
			KvS results = new KvS(elem);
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

		private void Delete(XhK elem, KvS results) {
			System.Exception ex;

			string elemValue = elem.Ez("id");
			// ft.oC screens the id; a flagged id throws code "500" before any step runs.
			if (ft.oC(elemValue)) {
				throw KfP.k("500", "Please enter the ID of the {0} you want to delete.", "Bill");
			}

			Z(elem, "BillQuery", null);
			try {
				this.Y(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new uO(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "BillQuery", results.Rw());

			Z(elem, "TxnDel", null);
			// L runs only if the BillQuery step returned normally.
			try {
				L(elem, results);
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
