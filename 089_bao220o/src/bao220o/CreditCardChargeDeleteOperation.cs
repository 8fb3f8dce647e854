using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Delete existing CreditCardCharge in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteCreditCardCharge"]/remarks/remark[@target="doc"]/*' />
	internal class CreditCardChargeDeleteOperation : 
		CreditCardChargeOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request) 
		{
			TJH qbfc = new TJH(request); 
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

		private void RunDelete(OperationContext request, TJH qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// A credit card charge id is required. When it is missing, nothing is sent.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "CreditCardCharge"); 
			}
			// The charge is looked up first. The TxnDel stage follows only if the lookup succeeds.
			D(request, "CreditCardChargeQuery", null);
			try 
			{
				this.l(request, qbfc, idVal);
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
			this.Y(request, "CreditCardChargeQuery", qbfc.Ce());

			D(request, "TxnDel", null);
			try 
			{
				j(request, qbfc);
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

			// The success rows are written only after both steps have finished.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}

}
