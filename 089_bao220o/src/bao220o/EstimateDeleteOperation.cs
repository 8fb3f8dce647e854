using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Delete existing Estimate in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteEstimate"]/remarks/remark[@target="doc"]/*' />
	internal class EstimateDeleteOperation : 
		EstimateOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			TTp qbfc = new TTp(request); 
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

		private void RunDelete(OperationContext request, TTp qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// An estimate id is required. When it is missing, nothing is queried.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Estimate"); 
			}
			// The estimate is looked up by id first, then deleted through TxnDel.
			D(request, "EstimateQuery", null);
			try 
			{
				this.S(request, qbfc, idVal);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				// Closes the query stage even if the lookup throws.
				D(request, null, qbfc.CN());
			}
			this.Y(request, "EstimateQuery", qbfc.Ce());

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

			// Success is reported only after both stages complete.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
