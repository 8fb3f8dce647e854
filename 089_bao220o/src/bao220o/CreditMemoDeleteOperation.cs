using bao220o;
using System;
namespace bao220o{
	/// <summary>
	/// Delete existing CreditMemo in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteCreditMemo"]/remarks/remark[@target="doc"]/*' />
	internal class CreditMemoDeleteOperation : 
		CreditMemoOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			Tan qbfc = new Tan(request); 
			try
			{
				this.RunDelete(request, qbfc);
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

		private void RunDelete(OperationContext request, Tan qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// A credit memo id is required. When it is missing, nothing is queried.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "CreditMemo"); 
			}
			// The memo is looked up by id before the TxnDel stage.
			D(request, "CreditMemoQuery", null);
			try 
			{
				R(request, qbfc, idVal);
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
			this.Y(request, "CreditMemoQuery", qbfc.Ce());

			D(request, "TxnDel", null);
			try 
			{
				E(request, qbfc);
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

			// The id and success rows are written only after both stages complete.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
