using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Deletes existing Account in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteAccount"]/remarks/remark[@target="doc"]/*' />
	internal class AccountDeleteOperation : 
		AccountOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request) 
		{
			AccountComponent qbfc = new AccountComponent(request); 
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

		private void RunDelete(OperationContext request, AccountComponent qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// An id reported as missing by TextHelpers.oG stops the request before any call is made to
				// the accounting software.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Account"); 
			}
			// The record is first looked up by its id. The delete step then runs against that
			// lookup.
			D(request, "AccountQuery", null);
			try 
			{
				OO(request, qbfc, idVal);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				// This always closes the AccountQuery stage, including when the lookup throws.
				D(request, null, qbfc.CN());
			}
			// Records the query stage with the iterator id. This is reached only when the lookup
			// succeeded.
			this.Y(request, "AccountQuery", qbfc.Ce());

			D(request, "ListDel", null);
			try 
			{
				U(request, qbfc);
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

			// The id and success rows are written only after both the query and the delete have
			// completed without an exception.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
