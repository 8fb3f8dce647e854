/*
 * Deletes a Customer by "id". Kb queries it into a KXt result, whose constructor passes the
 * element and itself to XzD.Wi. Then i runs "ListDel" on that result. Z brackets and Kh logs each
 * step before "success" is set and hn is called.
 */
namespace rqo220f
{
	using System;

	using XnL;

	internal class KXb : Kjj, YA {
		public void pz(XhK elem) {
			KXt results = new KXt(elem);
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

		private void Delete(XhK elem, KXt results) {
			System.Exception ex;

			string elemValue = elem.Ez("id");
			if (ft.oC(elemValue)) {
				throw KfP.k("500", "Please enter the ID of the {0} you want to delete.", "Customer");
			}

			Z(elem, "CustomerQuery", null);
			try {
				this.Kb(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new uO(ex);
			} finally {
				// Rq output goes to Z even if Kb throws.
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "CustomerQuery", results.Rw());

			Z(elem, "ListDel", null);
			try {
				this.i(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new uO(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "ListDel", results.Rw());
			elem.qR("id", elemValue);
			elem.qR("success", "true");

			elem.hn();
		}

		private static string operationName = "deletecustomer";
	}
}
