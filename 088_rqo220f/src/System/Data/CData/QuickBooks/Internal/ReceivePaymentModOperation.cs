using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class ReceivePaymentModOperation : ReceivePaymentOperationBase, IQbOperation
	{
		public string uB()
		{
			string result = "";
			return result;
		}

		public void pz(OperationItem request)
		{
			ReceivePaymentRecord proxy = new ReceivePaymentRecord(request);
			try
			{
				string env = request.Ez("");
				Wh(env, 6d);
				UpdateReceivePayment(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
		}

		protected internal override int Rt()
		{
			int result = 1;
			return result;
		}

		private void UpdateReceivePayment(OperationItem request, ReceivePaymentRecord proxy)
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
				object[] parameters = { "ReceivePayment" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "ReceivePaymentQuery", XzD.ckd);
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

			Kh(request, "ReceivePaymentQuery", proxy.Rw());

			W(request, proxy);
			Z(request, "ReceivePaymentMod", null);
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
			Kh(request, "ReceivePaymentMod", null);
			T(request, proxy);

			P(request, proxy, "");
		}
	}
}
