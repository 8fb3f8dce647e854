/*
 * Handles a delete request: rz prepares the context, builds a TSS from it and, unless Y returns
 * true, hands off to RunDelete. RunDelete runs two phases: a Query phase that looks up the record
 * by id, then a Del phase. Each phase is bracketed by D calls and followed by o. Exceptions from
 * either phase are rethrown wrapped in YK.
 */
using System;
using bao220o;
namespace bao220o{
	/// <summary>
	/// Deletes an existing record in the target datastore.
	/// </summary>
	/// <include file="include.xml" path='docs/class[@name="Customer"]/remarks/remark[@target="doc"]/*' />
	internal class ObjectDeleteOperation : 
		ObjectOperationBase, IQbOperation
	{
		/// <include file="include.xml" path='docs/method[@name="Target.Process(HttpNarrowRequest)"]/*' />
		public void rz(OperationContext request) 
		{
			base.c(request); 
			TSS xqbfc = new TSS(request); 
			try
			{
				// A true result from Y ends processing without any delete.
				bool succ = Y(xqbfc);
				if (!succ) 
				{
					RunDelete(request, xqbfc);
					return;
				}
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

		private void RunDelete(OperationContext request, TSS xqbfc)
		{
			string idVal = request.Oz("id");
			// When TextHelpers.oG rejects the id, no phase runs and the error carries code 500.
			if (TextHelpers.oG(idVal)) 
			{
				throw QbErrors.n("500", "The id must be specified."); 
			}
			D(request, xqbfc.Q() + "Query", null);
			try 
			{
				X(request, xqbfc, idVal);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				// This is in finally, so the closing D call runs even when X throws.
				D(request, null, xqbfc.CN());
			}
			o(request, xqbfc, false, "Query"); 
			D(request, xqbfc.i() + "Del", null);
			try 
			{
				A(request, xqbfc);
			}
			catch(System.Exception e)
			{
				throw new YK(e);
			}
			finally 
			{
				D(request, null, xqbfc.CN());
			}
			o(request, xqbfc, false, "Del"); 
		}

	}
}
