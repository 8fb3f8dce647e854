using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class VendorCreditModOperation : VendorCreditOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			KQf proxy = new KQf(request);
			try
			{
				UpdateVendorCredit(request, proxy);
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

		protected internal override int Rt()
		{
			int result = 1;
			return result;
		}

		private void UpdateVendorCredit(OperationItem request, KQf proxy)
		{
			var id = request.Ez("id");
			var act = request.Ez("includeretelements");
			if (!StringUtil.oC(act))
			{
				proxy.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
			}
			if (StringUtil.oC(id))
			{
				string message = "Please enter the ID of the {0} you want to update.";
				object[] parameters = { "VendorCredit" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "VendorCreditQuery", null);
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
			Kh(request, "VendorCreditQuery", proxy.Rw());

			wy(request, proxy);
			Z(request, "VendorCreditMod", null);
			try
			{
				tj(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "VendorCreditMod", null);
			tl(request, proxy);
			tC(request, proxy);
		}
	}
}
