using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Delete existing Check in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteCheck"]/remarks/remark[@target="doc"]/*' />
	internal class CheckDeleteOperation : 
		CheckOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			TJZ qbfc = new TJZ(request); 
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

		private void RunDelete(OperationContext request, TJZ qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// The id is required. When TextHelpers.oG reports it as missing, the request stops here.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "Check"); 
			}
			D(request, "CheckQuery", null);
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
				D(request, null, qbfc.CN());
			}
			this.Y(request, "CheckQuery", qbfc.Ce());

			D(request, "TxnDel", null);
			try 
			{
				v(request, qbfc);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				// Unlike the other delete classes, this closing call passes a label instead of
				// null, together with the CN value.
				D(request, "Check Delete Request:", qbfc.CN());
			}
			// This is reached only when the delete did not throw.
			this.Y(request, "TxnDel", qbfc.Ce());

			// The id is echoed back with success set to true only after both stages succeed.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
