namespace rqo220f
{
	using System;

	using XnL;

	internal class EmployeeDeleteOperation : EmployeeOperationBase, IQbOperation {
		public void pz(OperationItem elem) {
			KKR results = new KKR(elem);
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

		private void Delete(OperationItem elem, KKR results) {
			System.Exception ex;

			string elemValue = elem.Ez("id");
			// The id is checked before either request is built.
			if (StringUtil.oC(elemValue)) {
				throw OperationErrors.k("500", "Please enter the ID of the {0} you want to delete.", "Employee");
			}

			Z(elem, "EmployeeQuery", null);
			try {
				this.Y(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				// The request is logged even when the lookup throws.
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "EmployeeQuery", results.Rw());

			// Employees are removed with a list delete rather than a transaction delete.
			Z(elem, "ListDel", null);
			try {
				this.G(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			this.Kh(elem, "ListDel", results.Rw());
			// Id and success are set only if both steps return normally.
			elem.qR("id", elemValue);
			elem.qR("success", "true");

			elem.hn();
		}
	}
}
