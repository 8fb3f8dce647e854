using System;

namespace bao220o
{
    class SalesReceiptModOperation:SalesReceiptOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TCv receipt = new TCv(context);

            try
            {
                if (!TextHelpers.oG(context.Oz("id")))
                {
                    this.UpdateSalesReceipt(context, receipt);
                }
                else
                {
                    throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "SalesReceipt");
                }
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
        }

        public string pu()
        {
            string result = "";

            return result;
        }

        private void UpdateSalesReceipt(OperationContext context, TCv receipt)
        {
            CustomerQuery customer = new CustomerQuery(context);

            string billing, shipping;
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                receipt.CB("IncludeRetElements=" + context.Oz("includeretelements"));
            }

            string id = context.Oz("id");
            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "SalesReceipt");

            this.D(context, "SalesReceiptQuery", null);

            try
            {
                this.G(context, receipt, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, receipt.CN());
            }

            this.Y(context, "SalesReceiptQuery", receipt.Ce());

            string customerName = context.Oz("customername");
            string customerId = context.Oz("customerid");

            if (!TextHelpers.oG(customerName) || !TextHelpers.oG(customerId))
            {
                this.D(context, "CustomerQuery", null);

                try
                {
                    if (!TextHelpers.oG(customerName))
                    {
                        this.f(context, customer, customerName);
                        receipt.b(customerName);
                    }
                    else if (!TextHelpers.oG(customerId))
                    {
                        this.b(context, customer, customerId);
                        receipt.l(customerId);
                    }
                }
                catch (Exception ex)
                {
                    throw new YK(ex);
                }
                finally
                {
                    this.D(context, null, customer.CN());
                }

                this.Y(context, "CustomerQuery", customer.Ce());

                billing = customer.Q();
                shipping = customer.Uk();
            }
            else
            {
                billing = receipt.c();
                shipping = receipt.Iv();
            }

            receipt.Y(this.P(context, "billing", billing));
            receipt.rf(this.P(context, "shipping", shipping));

            this.M(context, receipt);
            this.U(context, receipt);

            this.D(context, "SalesReceiptMod", null);

            try
            {
                base.Q(context, receipt);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, receipt.CN());
            }

            this.Y(context, "SalesReceiptMod", null);

            this.A(context, receipt);
            this.R(context, receipt);
        }

        protected internal override int Cm()
        {
            int result = 1;

            return result;
        }
    }
}
