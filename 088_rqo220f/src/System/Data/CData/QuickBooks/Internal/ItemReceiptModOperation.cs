using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class ItemReceiptModOperation : ItemReceiptOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			ItemReceiptRecord proxy = new ItemReceiptRecord(request);
			try
			{
				UpdateItemReceipt(request, proxy);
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

		private void UpdateItemReceipt(OperationItem request, ItemReceiptRecord proxy)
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
				object[] parameters = { "ItemReceipt" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "ItemReceiptQuery", null);
			try
			{
				M(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "ItemReceiptQuery", proxy.Rw());
			O(request, proxy);

			Z(request, "ItemReceiptMod", null);
			try
			{
				b(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "ItemReceiptMod", null);
			i(request, proxy);
			M(request, proxy);
		}
	}
}
