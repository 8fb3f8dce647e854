using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Delete existing BillPaymentCreditCard in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteBillPaymentCreditCard"]/remarks/remark[@target="doc"]/*' />
	internal class BillPaymentCreditCardDeleteOperation : 
		BillPaymentOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			TJl qbfc = new TJl(request); 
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

		private void RunDelete(OperationContext request, TJl qbfc)
		{
			// Mode 1 sets the shared TJl to the credit-card variant. BillPaymentCheckDeleteOperation uses 0 for checks. Set it
			// before the lookup.
			qbfc.lM(1); 
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// The missing-id message is the same as the check variant's, BillPayment.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "BillPayment"); 
			}
			D(request, "BillPaymentCreditCardQuery", null);
			try 
			{
				v(request, qbfc, idVal);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				// Closes the query stage even if the lookup failed.
				D(request, null, qbfc.CN());
			}
			this.Y(request, "BillPaymentCreditCardQuery", qbfc.Ce());

			D(request, "TxnDel", null);
			try 
			{
				P(request, qbfc);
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

			// These rows are written only when the lookup and the delete both completed.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
