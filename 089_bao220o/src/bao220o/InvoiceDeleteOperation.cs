using bao220o;
using System;
namespace bao220o
{
	/// <summary>
	/// Delete existing Invoice in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteInvoice"]/remarks/remark[@target="doc"]/*' />
	internal class InvoiceDeleteOperation : InvoiceOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			TYC qbfc = new TYC(request); 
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

		private void RunDelete(OperationContext request, TYC qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// An invoice id is required. When it is missing, nothing is sent.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Invoice"); 
			}
			// The invoice is looked up first, then deleted as a transaction through TxnDel.
			D(request, "InvoiceQuery", null);
			try 
			{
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
			this.Y(request, "InvoiceQuery", qbfc.Ce());

			D(request, "TxnDel", null);
			try 
			{
				i(request, qbfc);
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

			// Success is reported only after both stages complete without an exception.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
