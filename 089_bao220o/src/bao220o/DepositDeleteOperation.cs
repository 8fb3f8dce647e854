using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Delete existing Deposit in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteDeposit"]/remarks/remark[@target="doc"]/*' />
	internal class DepositDeleteOperation : 
		DepositOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			TTo qbfc = new TTo(request); 
			try
			{
				RunDelete(request, qbfc);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
		}

		/// <include file="include.xml" path='docs/method[@name="Target.GetDestinationTypes()"]/*' />
		public string pu()
		{
			string destTypes = "";
			return destTypes;
		}

		private void RunDelete(OperationContext request, TTo qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// A deposit id is required. When it is missing, nothing is sent.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Deposit"); 
			}
			D(request, "DepositQuery", null);
			try 
			{
				// This is the three-argument t, which does the lookup. The two-argument t below
				// does the delete.
				t(request, qbfc, idVal);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				// Closes the query stage even when the lookup fails.
				D(request, null, qbfc.CN());
			}
			this.Y(request, "DepositQuery", qbfc.Ce());

			D(request, "TxnDel", null);
			try 
			{
				t(request, qbfc);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				D(request, null, qbfc.CN());
			}
			this.Y(request, "TxnDel", qbfc.Ce());

			// Success is reported only after both stages finish.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}

}
