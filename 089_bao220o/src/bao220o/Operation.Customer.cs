/*
 * Updates a Customer by id. rz builds a CustomerQuery and passes any exception from c to new YK. c
 * checks the id and may add IncludeRetElements. It runs a "CustomerQuery" step through b and
 * applies o, X, R and j. It then sets the billing and shipping values through P and runs a
 * "CustomerMod" step through uo, finishing with P and f. Each step is bracketed by D, with the
 * closing D called with customer.CN() in a finally block.
 */
using System;

namespace bao220o
{
    class Operation_Customer : CustomerOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            CustomerQuery customer = new CustomerQuery(d);
            try
            {
                c(d, customer);
            }
            catch (System.Exception ff)
            {
                throw new YK(ff);
            }
        }
        public string pu()
        {
            string d = "";
            return d;
        }


        private void c(OperationContext d, CustomerQuery customer)
        {
            string j;
            j = d.Oz("id");
            bool r = !TextHelpers.oG(j);
            // When oG reports true for the id, the code-500 error names "Customer" before any D
            // call.
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "Customer";
                throw QbErrors.n(u, w, s);
            }
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                customer.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            D(d, "CustomerQuery", (string)null);
            try
            {
                try
                {
                    this.b(d, customer, j);
                }
                catch (System.Exception x)
                {
                    System.Exception m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, customer.CN());
            }

            this.Y(d, "CustomerQuery", customer.Ce());
            o(d, customer);
            X(d, customer);

            // R and j follow o and X in this order, all before the addresses are set.
            R(d, customer);
            this.j(d, customer);
            // P takes the label "billing" and customer.Q(), and its result goes to customer.l; the
            // shipping line pairs "shipping" and customer.Uk() with Yw.
            customer.l(P(d, "billing", customer.Q()));
            customer.Yw(P(d, "shipping", customer.Uk()));

            D(d, "CustomerMod", (string)null);
            try
            {
                // A single try here, not the nested form used for the query, though the catch
                // still passes to new YK and the finally still closes the step.
                uo(d, customer);                
            }
            catch (System.Exception x)
            {
                System.Exception m = x;
                throw new YK(m);
            }
            finally
            {
                D(d, (string)null, customer.CN());
            }
         
            this.Y(d,"CustomerMod",null);

            // The two-argument P overload differs from the three-argument P used for the
            // addresses.
            P(d, customer);
            f(d, customer);
        }
        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }
    }
}
