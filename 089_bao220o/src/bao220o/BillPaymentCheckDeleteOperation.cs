using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Delete existing BillPaymentCheck in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteBillPaymentCheck"]/remarks/remark[@target="doc"]/*' />
	internal class BillPaymentCheckDeleteOperation : 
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
			// Mode 0 must be set before anything else. BillPaymentCreditCardDeleteOperation uses 1 with the same TJl type and base,
			// and that value alone decides which bill-payment variant is handled.
			qbfc.lM(0); 
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// The message says BillPayment for both the check and the credit-card variants.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "BillPayment"); 
			}
			D(request, "BillPaymentCheckQuery", null);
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
				// Closes the query stage even when the lookup throws.
				D(request, null, qbfc.CN());
			}
			this.Y(request, "BillPaymentCheckQuery", qbfc.Ce());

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
			// This is reached only after the TxnDel step completed.
			this.Y(request, "TxnDel", qbfc.Ce());

			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
