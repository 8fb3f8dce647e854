using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class TimeTrackingModOperation : TimeTrackingOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			TimeTrackingComponent proxy = new TimeTrackingComponent(request);
			try
			{
				UpdateTimeTracking(request, proxy);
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

		private void UpdateTimeTracking(OperationItem request, TimeTrackingComponent proxy)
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
				object[] parameters = { "TimeTracking" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "TimeTrackingQuery", null);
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
			Kh(request, "TimeTrackingQuery", proxy.Rw());

			N(request, proxy);
			Z(request, "TimeTrackingMod", null);
			try
			{
				P(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "TimeTrackingMod", null);
			base.O(request, proxy);
			S(request, proxy);
		}
	}
}
