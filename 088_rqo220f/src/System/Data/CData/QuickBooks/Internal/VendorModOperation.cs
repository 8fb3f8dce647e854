using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class VendorModOperation : VendorOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			VendorComponent proxy = new VendorComponent(request);
			try
			{
				UpdateVendor(request, proxy);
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

		private void UpdateVendor(OperationItem request, VendorComponent proxy)
		{
			var id = request.Ez("id");
			string act = request.Ez("includeretelements");
			if (!StringUtil.oC(act))
			{
				proxy.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
			}
			if (StringUtil.oC(id))
			{
				string message = "Please enter the ID of the {0} you want to update.";
				object[] parameters = { "Vendor" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "VendorQuery", null);
			try
			{
				Kl(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}

			Kh(request, "VendorQuery", proxy.Rw());

			O(request, proxy);
			Z(request, "VendorMod", null);
			try
			{
				H(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "VendorMod", null);
			U(request, proxy);
			G(request, proxy);
		}
	}
}
