using bao220o;
using System;
namespace bao220o{
	/// <summary>
	/// Deletes existing Bill in the target datastore.
	/// </summary>
	internal class BillDeleteOperation : BillOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			TJK qbfc = new TJK(request); 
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

		private void RunDelete(OperationContext request, TJK qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// A bill id is required. Without one, nothing is queried or deleted.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Bill"); 
			}
			// Bills are transactions, so the delete stage below is TxnDel rather than ListDel.
			D(request, "BillQuery", null);
			try 
			{
				D(request, qbfc, idVal);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				// The cast to string picks the base D overload that closes the stage, not the
				// overload that takes the qbfc object.
				base.D(request, (string)null, qbfc.CN());
			}
			this.Y(request, "BillQuery", qbfc.Ce());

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
				// Closes the TxnDel stage whether or not the delete threw.
				base.D(request, (string)null, qbfc.CN());
			}
			this.Y(request, "TxnDel", qbfc.Ce());

			// The reply is produced only after both stages succeed. Any failure is rethrown as YK.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
