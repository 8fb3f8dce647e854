using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class ChargeModOperation : ChargeOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			StatementChargeRecord proxy = new StatementChargeRecord(request);
			try
			{
				UpdateStatementCharge(request, proxy);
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

		private void UpdateStatementCharge(OperationItem request, StatementChargeRecord proxy)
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
				object[] parameters = { "StatementCharge" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "ChargeQuery", null);
			try
			{
				T(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "ChargeQuery", proxy.Rw());

			S(request, proxy);
			Z(request, "ChargeMod", null);
			try
			{
				v(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "ChargeMod", null);
			k(request, proxy);
			N(request, proxy);
		}

		protected internal override int Rt()
		{
			int result = 1;
			return result;
		}
	}
}
