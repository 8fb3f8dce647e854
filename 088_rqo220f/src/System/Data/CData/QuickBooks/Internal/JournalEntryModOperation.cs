using System;
using System.Data.CData.QuickBooks;
namespace System.Data.CData.QuickBooks.Internal
{
	internal class JournalEntryModOperation : JournalEntryOperationBase, IQbOperation
	{
		public void pz(OperationItem request)
		{
			JournalEntryRecord proxy = new JournalEntryRecord(request);
			try
			{
				UpdateJournalEntry(request, proxy);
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

		private void UpdateJournalEntry(OperationItem request, JournalEntryRecord proxy)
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
				object[] parameters = { "JournalEntry" };
				throw OperationErrors.k("500", message, parameters);
			}
			Z(request, "JournalEntryQuery", null);
			try
			{
				b(request, proxy, id);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "JournalEntryQuery", proxy.Rw());

			Q(request, proxy);
			S(request, proxy);
			Z(request, "JournalEntryMod", null);
			try
			{
				T(request, proxy);
			}
			catch (System.Exception e)
			{
				throw new OperationException(e);
			}
			finally
			{
				Z(request, null, proxy.Rq());
			}
			Kh(request, "JournalEntryMod", null);
			f(request, proxy);
			P(request, proxy);
		}
	}
}
