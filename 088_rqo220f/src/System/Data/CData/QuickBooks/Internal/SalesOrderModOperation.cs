using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class SalesOrderModOperation : SalesOrderOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			SalesOrderRecord proxy = new SalesOrderRecord(request);
			try
			{
				UpdateSalesOrder(request, proxy);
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

		private void UpdateSalesOrder(OperationItem request, SalesOrderRecord proxy)
		{
			var customerProxy = new CustomerComponent(request);
			var act = request.Ez("includeretelements");
			if (!StringUtil.oC(act))
			{
				proxy.Rj("IncludeRetElements=" + request.Ez("includeretelements") + ",SalesOrderLineRet,SalesOrderLineGroupRet");
			}

			var id = request.Ez("id");
			if (StringUtil.oC(id))
			{
				string message = "Please enter the ID of the {0} you want to update.";
				object[] parameters = { "SalesOrder" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "SalesOrderQuery", null);
			try
			{
				Y(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "SalesOrderQuery", proxy.Rw());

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
						proxy.X(customerName);
					}
					else
					{
						Kb(request, customerProxy, customerId);
						proxy.J(customerId);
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
                billing = proxy.r();
                shipping = proxy.sj();
			}

            proxy.r(N(request, "billing", billing));
            proxy.VL(N(request, "shipping", shipping));

			J(request, proxy);
			
			//And finally, the transaction itself
			S(request, proxy);
			Z(request, "SalesOrderMod", null);
			try
			{
				k(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "SalesOrderMod", null);

			Q(request, proxy);
			e(request, proxy);
		}

		protected internal override int Rt()
		{
			int result = 1;
			return result;
		}
	}
}
