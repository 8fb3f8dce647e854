using bao220o;
using System;
namespace bao220o{
	/// <summary>
	/// Delete existing CreditCardCredit in the target datastore.
	/// </summary>
	/// /// <include file="include.xml" path='docs/class[@name="DeleteCreditCardCredit"]/remarks/remark[@target="doc"]/*' />
	internal class CreditCardCreditDeleteOperation : 
		CreditCardCreditOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request)
		{
			TaM qbfc = new TaM(request); 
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

		private void RunDelete(OperationContext request, TaM qbfc)
		{
			string idVal = request.Oz("id");
			if (TextHelpers.oG(idVal)) 
			{
				// A credit card credit id is required before any call is made.
				throw QbErrors.n("500","Please enter the ID of the {0} you want to delete.", "CreditCardCredit"); 
			}
			// Transaction type: the lookup is followed by a TxnDel stage.
			D(request, "CreditCardCreditQuery", null);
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
				// Closes the query stage whether or not the lookup threw.
				D(request, null, qbfc.CN());
			}
			this.Y(request, "CreditCardCreditQuery", qbfc.Ce());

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

			// Output is produced only after both stages succeed. Failures surface as YK.
			request.Ny("id", idVal); 
			request.Ny("success", "true"); 
			request.dx();
		}
	}
}
