using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class SalesReceiptModOperation : SalesReceiptOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			SalesReceiptRecord proxy = new SalesReceiptRecord(request);
			try
			{
				var old = request.Ez("id");
				if (!StringUtil.oC(old))
				{
					UpdateSalesReceipt(request, proxy);
				}
				else
				{
					string message = "Please enter the ID of the {0} you want to update.";
					object[] parameters = { "SalesReceipt" };
					throw OperationErrors.k("500", message, parameters);
				}
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
		}

		public string uB()
		{
			string result = "";
			return result;
		}

		private void UpdateSalesReceipt(OperationItem request, SalesReceiptRecord proxy)
		{
			var customerProxy = new CustomerComponent(request);
			string act = request.Ez("includeretelements");
			if (!StringUtil.oC(act))
			{
				proxy.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
			}

			var id = request.Ez("id");
			if (StringUtil.oC(id))
			{
				string message = "Please enter the ID of the {0} you want to update.";
				object[] parameters = { "SalesReceipt" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "SalesReceiptQuery", null);
			try
			{
				X(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "SalesReceiptQuery", proxy.Rw());

			string billing, shipping;

			var customerName = request.Ez("customername");
			var customerId = request.Ez("customerid");
			if (StringUtil.oC(customerName) == false || StringUtil.oC(customerId) == false)
			{
				/*Always query the customer when one is specified*/
				Z(request, "CustomerQuery", null);
				try
				{
					if (!StringUtil.oC(customerName))
					{
						KS(request, customerProxy, customerName);
						proxy.i(customerName);
					}
					else if (StringUtil.oC(customerId) == false)
					{
						Kb(request, customerProxy, customerId);
						proxy.Y(customerId);
					}
				}
				catch (System.Exception e)
				{
					throw new OperationException(e);
				}
				finally
				{
					Z(request, null, customerProxy.Rq());
				}
				Kh(request, "CustomerQuery", customerProxy.Rw());

                billing = customerProxy.Q();
                shipping = customerProxy.BG();
			}
			else
			{
				billing = proxy.b();
				shipping = proxy.ur();
			}

			proxy.S(N(request, "billing", billing));
			proxy.SZ(N(request, "shipping", shipping));

			O(request, proxy);
			X(request, proxy);

			Z(request, "SalesReceiptMod", null);
			try
			{
				r(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "SalesReceiptMod", null);
			J(request, proxy);
			c(request, proxy);
		}

		protected internal override int Rt()
		{
			int result = 1;
			return result;
		}
	}
}
