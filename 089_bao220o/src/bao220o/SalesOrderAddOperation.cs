using bao220o;
using System;
using System.Data.CData.Reckon;
using System.Windows.Forms;
using ED;

namespace bao220o {
	/// <summary>
	///SalesOrders
	/// </summary>
	internal class SalesOrderAddOperation : SalesOrderOperationBase, IQbOperation {
		public void rz(OperationContext context) {
			TCD request = new TCD(context);
			try {
				AddSalesOrder(context, request);
			}
			catch(Exception ex) {
				throw new YK(ex);
			}
		}

		public string pu() {
			string result = "";
			return result;
		}

		private void AddSalesOrder(OperationContext context, TCD request) {
			CustomerQuery customerQuery = new CustomerQuery(context);
			string customerName = context.Oz("customername");
			string customerId = context.Oz("customerid");
			// Fails before any query runs when both the name and the id are empty, so at least one
			// must be supplied.
			if(TextHelpers.oG(customerName) && TextHelpers.oG(customerId)) { throw QbErrors.n("500", "Customer name or id is missing."); }
			D(context, "CustomerQuery", null);
			try {
				// The name takes precedence, so the id is used only when the name is empty.
				if(!TextHelpers.oG(customerName)) {
					f(context, customerQuery, customerName);
					request.h(customerName);
				} else {
					b(context, customerQuery, customerId);
					request.c(customerId);
				}
			}
			catch(Exception ex) {
				throw new YK(ex);
			}
			finally { D(context, null, customerQuery.CN()); }
			Y(context, "CustomerQuery", customerQuery.Ce());
			request.Y(P(context, "billing", customerQuery.Q()));
			request.Ya(P(context, "shipping", customerQuery.Uk()));
			S(context, request);
			j(context, request);
			D(context, "SalesOrderAdd", null);
			// An empty "writetofile" value submits the order; any other value only records the
			// full request.
			if(TextHelpers.oG(context.Oz("writetofile"))) {
				try { c(context, request); }
				catch(Exception ex) {
					throw new YK(ex);
				}
				finally { D(context, null, request.CN()); }
				// Called only after c succeeded, since a failure there is rethrown as YK.
				Y(context, "SalesOrderAdd", null);
				o(context, request);
				i(context, request);
			} else {
				request.CB("FullRequest=True");
				XJ(context, request.CN());
			}
		}

		protected internal override int Cm() {
			int result = 0;
			return result;
		}
	}
}
