using bao220o;
using System;
namespace bao220o
{
	internal class CreditMemoAddOperation : CreditMemoOperationBase, IQbOperation
	{
		public void rz(OperationContext context)
		{
			Tan request = new Tan(context);
			try
			{
				WriteCreditMemo(context, request);
			}
			catch (System.Exception ex)
			{
				throw new YK(ex);
			}
		}

		public string pu()
		{
			string text = "";
			return text;
		}

		/// <summary>
		/// Looks the customer up first, so its billing and shipping addresses can be copied into
		/// the memo before it is sent.
		/// </summary>
		private void WriteCreditMemo(OperationContext context, Tan request)
		{
			CustomerQuery customerQuery = new CustomerQuery(context);
			string customerName = context.Oz("customername");
			string customerId = context.Oz("customerid");
			// Fails only when both the name and the ID are empty; if both are given, the name wins
			// and the ID is ignored.
			if (TextHelpers.oG(customerName) && TextHelpers.oG(customerId))
			{
				throw QbErrors.n("500", "Customer name or id is missing.");
			}
			D(context, "CustomerQuery", null);
			try
			{
				if (!TextHelpers.oG(customerName))
				{
					f(context, customerQuery, customerName);
					request.K(customerName);
				}
				else
				{
					b(context, customerQuery, customerId);
					request.U(customerId);
				}
			}
			catch (System.Exception ex)
			{
				throw new YK(ex);
			}
			finally
			{
				// Runs in finally, so the customer query's output is recorded even when the lookup
				// throws.
				D(context, null, customerQuery.CN());
			}
			Y(context, "CustomerQuery", customerQuery.Ce());
			request.A(P(context, "billing", customerQuery.Q()));
			request.xG(P(context, "shipping", customerQuery.Uk()));
			K(context, request);
			G(context, request);
			D(context, "CreditMemoAdd", null);
			// An empty "writetofile" sends the memo and reads the result back; any other value
			// writes out the full request instead.
			if (TextHelpers.oG(context.Oz("writetofile")))
			{
				try
				{
					U(context, request);
				}
				catch (System.Exception ex)
				{
					throw new YK(ex);
				}
				finally
				{
					D(context, null, request.CN());
				}
				Y(context, "CreditMemoAdd", null);
				Q(context, request);
				X(context, request);
			}
			else
			{
				request.CB("FullRequest=True");
				XJ(context, request.CN());
			}
		}

		protected internal override int Cm()
		{
			int result = 0;
			return result;
		}
	}
}
