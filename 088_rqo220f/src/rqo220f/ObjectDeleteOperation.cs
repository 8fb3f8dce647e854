namespace rqo220f
{
	using System;

	using XnL;

	internal class ObjectDeleteOperation : ObjectOperationBase, IQbOperation {
		/// <summary>
		/// P runs before the results object is built from the element.
		/// </summary>
		public void pz(OperationItem elem) {
			P(elem);
			QbObject ds = new QbObject(elem);
			try {
				// Delete runs only when b returns false for the results.
				if (!b(ds)) Delete(elem, ds);
			} catch (System.Exception ex) { 
				throw new OperationException(ex);
			}
		}

		public string uB() {
			string NAME = "";
			return NAME;
		}

		private void Delete(OperationItem elem, QbObject results) {
			System.Exception ex;

			string elemValue = elem.Ez("id");
			// The id is checked before any request is sent, so a missing id never reaches a query.
			if (StringUtil.oC(elemValue)) {
				throw OperationErrors.k("500", "The id must be specified.");
			}

			// Both request names come from the results object; the second step begins only after
			// the lookup step's log is written.
			Z(elem, results.Q() + "Query", null);
			try {
				S(elem, results, elemValue);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			ly(elem, results, false, "Query");

			Z(elem, results.M() + "Del", null);
			try {
				H(elem, results);
			} catch (System.Exception _oEx_) {
				ex = _oEx_;
				throw new OperationException(ex);
			} finally {
				Z(elem, (string) null, results.Rq());
			}
			ly(elem, results, false, "Del");
		}
	}
}
