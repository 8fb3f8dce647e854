using System;

namespace bao220o
{
	
	internal class InvoiceAddOperation : InvoiceOperationBase, IQbOperation
	{
		public void rz(OperationContext context)
		{
			TYC request = new TYC(context);
			try
			{
				this.ProcessInvoice(context, request);
			}
			catch (Exception exception)
			{
				throw new YK(exception);
			}
		}

		
		public string pu()
		{
			string result = "";
			return result;
		}

		private void ProcessInvoice(OperationContext context, TYC request)
		{
			CustomerQuery customerQuery = new CustomerQuery(context);
			string customerName = context.Oz("customername");
			string customerId = context.Oz("customerid");
			// At least one of name or id must be present; when both are given, the name wins.
			bool check = o(customerName) || o(customerId);
			if (!check)
			{
				throw QbErrors.n("500", "Customer name or id is missing.");
			}
			this.D(context, "CustomerQuery", (string)null);
			try
			{
				check = !o(customerName);
				if (!check)
				{
					this.f(context, customerQuery, customerName);
					request.o(customerName);
				}
				else
				{
					this.b(context, customerQuery, customerId);
					request.R(customerId);
				}
			}
			catch (Exception exception)
			{
				throw new YK(exception);
			}
			finally
			{
				// Runs even when the lookup throws, so the customer query is still recorded.
				this.D(context, (string)null, customerQuery.CN());
			}
			this.Y(context, "CustomerQuery", customerQuery.Ce());
			// Billing and shipping addresses come from the resolved customer, so the lookup must
			// finish first.
			request.j(this.P(context, "billing", customerQuery.Q()));
			request.nB(this.P(context, "shipping", customerQuery.Uk()));
			check = TextHelpers.oG(context.Oz("template"));
			if (!check)
			{
				request.nf(context.Oz("template"));
			}
			this.l(context, request);
			this.U(context, request);
			System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
			check = TextHelpers.oG(context.Oz("rcculture"));
			if (!check)
			{
				// An "rcculture" value overrides the current culture for the result.
				cultureInfo = aZC.E(context.Oz("rcculture"));
			}
			this.D(context, "InvoiceAdd", (string)null);
			// The invoice is submitted only when "writetofile" is empty; any value skips
			// submission and only the full request is returned.
			check = !TextHelpers.oG(context.Oz("writetofile"));
			if (!check)
			{
				try
				{
					this.A(context, request);
				}
				catch (Exception exception)
				{
					throw new YK(exception);
				}
				finally
				{
					this.D(context, (string)null, request.CN());
				}
				this.Y(context, "InvoiceAdd", null);
				this.o(context, request);
				this.o(context, request, cultureInfo);
				return;
			}
			// Marks the output as the full request rather than a submission result.
			request.CB("FullRequest=True");
			this.XJ(context, request.CN());
		}
		
		protected internal override int Cm()
		{
			int result = 0;
			return result;
		}
	}
}
