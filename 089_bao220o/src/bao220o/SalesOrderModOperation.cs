using System;

namespace bao220o
{
    class SalesOrderModOperation:SalesOrderOperationBase,IQbOperation
    {
        public void rz(OperationContext context)
        {
            TCD order = new TCD(context);

            try
            {
                this.UpdateSalesOrder(context, order);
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

        private void UpdateSalesOrder(OperationContext context, TCD order)
        {
            CustomerQuery customer = new CustomerQuery(context);

            string billing, shipping;
            if (!TextHelpers.oG(context.Oz("includeretelements")))
            {
                order.CB("IncludeRetElements=" + context.Oz("includeretelements") + ",SalesOrderLineRet,SalesOrderLineGroupRet");
            }

            string id = context.Oz("id");
            if (TextHelpers.oG(id))
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", "SalesOrder");

            this.D(context, "SalesOrderQuery", null);

            try
            {
                this.c(context, order, id);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, order.CN());
            }

            this.Y(context, "SalesOrderQuery", order.Ce());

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
                        order.h(customerName);
                    }
                    else
                    {
                        this.b(context, customer, customerId);
                        order.c(customerId);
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
                billing = order.U();
                shipping = order.mf();
            }

            order.Y(this.P(context, "billing", billing));
            order.Ya(this.P(context, "shipping", shipping));

            this.S(context, order);
            this.j(context, order);

            this.D(context, "SalesOrderMod", null);

            try
            {
                this.W(context, order);
            }
            catch (Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(context, null, order.CN());
            }

            this.Y(context, "SalesOrderMod", null);

            this.o(context, order);
            this.i(context, order);
        }

        protected internal override int Cm()
        {
            int result = 1;

            return result;
        }
    }
}
