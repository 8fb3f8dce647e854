using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Delete existing Item in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteItem"]/remarks/remark[@target="doc"]/*' />
	internal class ItemDeleteOperation : 
		ItemOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			TYD qbfc = new TYD(request); 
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

		private void RunDelete(OperationContext request, TYD qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// An item id is required before any call is made.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Item"); 
			}
			// Items are list records, so the delete stage is ListDel.
			D(request, "ItemQuery", null);
			try 
			{
				U(request, qbfc, idVal);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				D(request, null, qbfc.CN());
			}
			this.Y(request, "ItemQuery", qbfc.Ce());

			D(request, "ListDel", null);
			try 
			{
				// This D overload takes qbfc and performs the delete. It is not the stage-logging
				// overload.
				D(request, qbfc);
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

			// The rows are written only after both stages have succeeded.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
