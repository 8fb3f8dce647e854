using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class Klz : Kvf, YA
	{
		public void pz(XhK request)
		{
			KQK proxy = new KQK(request);
			try
			{
				UpdateVendor(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new uO(e);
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

		private void UpdateVendor(XhK request, KQK proxy)
		{
			var id = request.Ez("id");
			string act = request.Ez("includeretelements");
			if (!ft.oC(act))
			{
				proxy.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
			}
			if (ft.oC(id))
			{
				string message = "Please enter the ID of the {0} you want to update.";
				object[] parameters = { "Vendor" };
				throw KfP.k("500", message, parameters);
			}
			Z(request, "VendorQuery", null);
			try
			{
				Kl(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new uO(e);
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
				throw new uO(e);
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
