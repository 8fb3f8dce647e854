using bao220o;
using System;
namespace bao220o
{
	/// <summary>
	/// Delete existing Customer in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteCustomer"]/remarks/remark[@target="doc"]/*' />
	internal class CustomerDeleteOperation : CustomerOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			CustomerQuery qbfc = new CustomerQuery(request); 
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

		private void RunDelete(OperationContext request, CustomerQuery qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// A customer id is required before any request is made.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Customer"); 
			}
			// Customers are list records, so the delete stage below is ListDel, not TxnDel.
			D(request, "CustomerQuery", null);
			try 
			{
				this.b(request, qbfc, idVal);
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
			this.Y(request, "CustomerQuery", qbfc.Ce());

			D(request, "ListDel", null);
			try 
			{
				this.Z(request, qbfc);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				D(request, null, qbfc.CN());
			}
			this.Y(request, "ListDel", qbfc.Ce());

			// The reply rows are written only after both stages have succeeded.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
		/// <summary>
		/// The action name for this delete. It is not read in the code shown here.
		/// </summary>
		private static string actionName = "deletecustomer";
	}
}
