using System;
using System.Globalization;

namespace rqo220f
{
    internal class InvoiceAddOperation : InvoiceOperationBase, IQbOperation
	{
        public void pz(OperationItem context)
		{
            KuD invoice = new KuD(context);
			try
			{
				CreateInvoice(context, invoice);
			}
			catch (Exception ex)
			{
				// Any failure while building or sending the invoice reaches the caller wrapped in
				// OperationException.
				throw new OperationException(ex);
			}
		}

        public string uB()
		{
            string result = "";
            return result;
		}

        private void CreateInvoice(OperationItem context, KuD invoice)
		{
            CustomerComponent customerQuery = new CustomerComponent(context);
            string customerName = context.Ez("customername");
            string customerId = context.Ez("customerid");


            // At least one of customer name or id is required; when both are given, the name is
            // used and the id is ignored.
            if (!(b(customerName) || b(customerId)))
			{
                throw OperationErrors.k("500", "Customer name or id is missing.");
			}
            

            Z(context, "CustomerQuery", null);
			try
			{
                if (b(customerName))
				{
                    KS(context, customerQuery, customerName);
                    invoice.G(customerName);
				}
				else
				{
                    Kb(context, customerQuery, customerId);
                    invoice.M(customerId);
				}
			}
			catch (Exception ex)
			{
				throw new OperationException(ex);
			}
			finally
			{
                // Runs in finally so Z receives the customer query's Rq() even when the lookup
                // throws.
                Z(context, null, customerQuery.Rq());
			}
            Kh(context, "CustomerQuery", customerQuery.Rw());
            invoice.Q(N(context, "billing", customerQuery.Q()));
            invoice.RF(N(context, "shipping", customerQuery.BG()));

            // The template is set only when a value is given.
            if (!StringUtil.oC(context.Ez("template")))
			{
                invoice.Rv(context.Ez("template"));
			}

            c(context, invoice);
            k(context, invoice);

            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture for reading the result defaults to the current culture unless rcculture
            // is supplied.
            if (!StringUtil.oC(context.Ez("rcculture")))
			{
                culture = XzD.O(context.Ez("rcculture"));
			}


            // Without a writetofile value the invoice is sent and its result read; with one, only
            // the full request is written out.
            Z(context, "InvoiceAdd", null);
            if (StringUtil.oC(context.Ez("writetofile")))
			{
				try
				{
                    a(context, invoice);
				}
				catch (Exception ex)
				{
					throw new OperationException(ex);
				}
				finally
				{
                    Z(context, null, invoice.Rq());
				}
                Kh(context, "InvoiceAdd", null);

                Q(context, invoice);
                G(context, invoice, culture);
			}
			else
			{
                invoice.Rj("FullRequest=True");
                Wf(context, invoice.Rq());
			}
		}

        protected internal override int Rt()
		{
            int result = 0;
            return result;
		}
	}
}
