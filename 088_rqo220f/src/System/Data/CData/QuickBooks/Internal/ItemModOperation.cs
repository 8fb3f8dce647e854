using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class ItemModOperation : ItemOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			KuQ proxy = new KuQ(request);
			try
			{
				UpdateItem(request, proxy);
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

		private void UpdateItem(OperationItem request, KuQ proxy)
		{
			string act = request.Ez("includeretelements");
			if (!StringUtil.oC(act))
			{
				proxy.Rj("IncludeRetElements=" + request.Ez("includeretelements")
							 + ",IncomeAccountRef,ExpenseAccount,SalesOrPurchase,SalesAndPurchase");
			}

			var id = request.Ez("id");
			if (StringUtil.oC(id))
			{
				string message = "Please enter the ID of the {0} you want to update.";
				object[] parameters = { "Item" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "ItemQuery", null);
			try
			{
				N(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "ItemQuery", proxy.Rw());
			if (request.Ez("newname") != null)
			{
				proxy.W(request.Ez("newname"));
			}
			N(request, proxy);

			Z(request, "ItemMod", null);
			try
			{
				U(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "ItemMod", null);
			r(request, proxy);
			b(request, proxy);
		}
	}
}
