using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class PriceLevelModOperation : PriceLevelOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			PriceLevelRecord proxy = new PriceLevelRecord(request);
			try
			{
				string env = request.Ez("");
				Wh(env, 4d);
				UpdatePriceLevel(request, proxy);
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

		private void UpdatePriceLevel(OperationItem request, PriceLevelRecord proxy)
		{
			string act = request.Ez("includeretelements");
			if (!StringUtil.oC(act))
			{
				proxy.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
			}

			var id = request.Ez("id");
			if (StringUtil.oC(id))
			{
				string message = "Please enter the ID of the {0} you want to update.";
				object[] parameters = { "PriceLevel" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "PriceLevelQuery", null);
			try
			{
				f(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "PriceLevelQuery", proxy.Rw());
			T(request, proxy);
			e(request, proxy);
			Z(request, "PriceLevelMod", null);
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
			Kh(request, "PriceLevelMod", null);
			v(request, proxy, "");
		}
	}
}
