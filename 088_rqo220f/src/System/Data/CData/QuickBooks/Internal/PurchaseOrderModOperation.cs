using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class PurchaseOrderModOperation : PurchaseOrderOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			PurchaseOrderRecord proxy = new PurchaseOrderRecord(request);
			try
			{
				UpdatePurchaseOrder(request, proxy);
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

		private void UpdatePurchaseOrder(OperationItem request, PurchaseOrderRecord proxy)
		{
			VendorComponent vendorProxy = new VendorComponent(request);
			string act = request.Ez("includeretelements");
			if (!StringUtil.oC(act))
			{
				proxy.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
			}

			var id = request.Ez("id");
			if (StringUtil.oC(id))
			{
				string message = "Please enter the ID of the {0} you want to update.";
				object[] parameters = { "PurchaseOrder" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "PurchaseOrderQuery", null);
			try
			{
				P(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "PurchaseOrderQuery", proxy.Rw());

			var idx = 0;
			while (idx < proxy.D())
			{
				if (proxy.VD(idx).Contains("%"))
				{
					proxy.f(idx);
					idx--;
				}
				idx++;
			}

			var vendorId = request.Ez("vendorid");
			var vendorName = request.Ez("vendorname");
			if (StringUtil.oC(vendorName) == false || StringUtil.oC(vendorId) == false)
			{
				/*Always query the vendor when one is specified*/
				Z(request, "VendorQuery", null);
				try
				{
					if (!StringUtil.oC(vendorName))
					{
						KC(request, vendorProxy, vendorName);
						proxy.Rw(vendorName);
					}
					else
					{
						Kl(request, vendorProxy, vendorId);
						proxy.RT(vendorId);
					}
				}
				catch (System.Exception e)
				{
					throw new OperationException(e);
				}
				finally
				{
					Z(request, null, vendorProxy.Rq());
				}
				Kh(request, "VendorQuery", vendorProxy.Rw());
			}

            proxy.RK(N(request, "vendor", ""));
			L(request, proxy, "update");
			L(request, proxy);

			f(request, proxy);
			Z(request, "PurchaseOrderMod", null);
			try
			{
				S(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "PurchaseOrderMod", null);

			Y(request, proxy);
			W(request, proxy);
		}

		protected internal override int Rt()
		{
			int result = 1;
			return result;
		}
	}
}
