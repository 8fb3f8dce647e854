/*
 * Updates an Estimate by id and can take its customer from the request. rz builds a TTp and passes
 * any exception from G to new YK. G runs an "EstimateQuery" step through S. When oG reports false
 * for the customername or customerid value, it also runs a "CustomerQuery" step whose Q() and Uk()
 * values feed the billing and shipping addresses; otherwise those come from the TTp itself. The
 * shipping address is written only for some n.Q() values. After f and Q, an "EstimateMod" step
 * runs through S, followed by b and P.
 */
using System;


namespace bao220o
{
    class Operation_Estimate : EstimateOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            TTp n = new TTp(d);
            try
            {
                G(d, n);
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


        private void G(OperationContext d, TTp n)
        {
            // This object is created on every call but is used only in the customer branch.
            CustomerQuery customer = new CustomerQuery(d);
            string j = d.Oz("id");

            // Here the IncludeRetElements entry is added before the id check, so a rejected id
            // still leaves that entry on n.
            bool r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                n.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }

            r = !TextHelpers.oG(j);
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "Estimate";
                throw QbErrors.n(u, w, s);
            }
            D(d, "EstimateQuery", (string)null);
            try
            {
                try
                {
                    this.S(d, n, j);
                }
                catch (System.Exception x)
                {
                    System.Exception m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, n.CN());
            }

            this.Y(d, "EstimateQuery", n.Ce());

            string item = d.Oz("customername");
            string item2 = d.Oz("customerid");

            // r is true only when oG reports true for both values; in that case no CustomerQuery
            // step runs, and the sources are n.o() and n.CB("ShippingAddress").
            r = TextHelpers.oG(item) && TextHelpers.oG(item2);
            string str9;
            string str10;
            if (!r)
            {
                this.D(d, "CustomerQuery", (string)null);                
                try
                {

                    // The name is tried first. With customername "A" and customerid "B", only f
                    // runs with "A" and n.Q("A") is set; b and n.i run only when oG reports true
                    // for the name.
                    r = TextHelpers.oG(item);
                    if (!r)
                    {
                        f(d, customer,item);
                        n.Q(item);
                    }
                    else
                    {
                        this.b(d, customer, item2);
                        n.i(item2);
                    }
                   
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

                this.Y(d, "CustomerQuery", customer.Ce());
               
                // These are read after the CustomerQuery step's Y call, so they reflect the state
                // that step left.
                str9 = customer.Q();
                str10 = customer.Uk();
            }
            else
            {
                str9 = n.o();
                str10 = n.CB("ShippingAddress");
            }
            // The billing value is set on every path; the shipping value depends on the test
            // below.
            n.U(P(d, "billing", str9));

            // r is false, and the shipping entry is skipped, when n.Q() equals one of the six
            // listed strings or when TextHelpers.u(n.Q(), 8, invariant culture) is below 7. For
            // example, n.Q() of "UK3.0" skips it.
            r = !n.Q().Equals("CA2.0") && !n.Q().Equals(
                "CA3.0") && !n.Q().Equals("UK2.0") && !
                n.Q().Equals("UK3.0") && !n.Q().Equals(
                "OZ2.0") && !n.Q().Equals("AU3.0") && !(
                TextHelpers.u(n.Q(), 8d, System.Globalization.
                CultureInfo.InvariantCulture) < 7d);
            // The true branch is empty, so only the else branch has any effect.
            if (!r)
            {
            }
            else
            {
                n.CB("ShippingAddress=" + P(d, "shipping", str10));
            }

            // f and Q run after both addresses are handled and before the Mod step opens.
            f(d, n);
            Q(d, n);
            D(d, "EstimateMod", (string)null);
            try
            {
                try
                {
                    this.S(d, n);
                }
                catch (System.Exception x)
                {
                    System.Exception m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, n.CN());
            }
           
            this.Y(d, "EstimateMod", null);            
            
            this.b(d, n);
            // b and P run only after the Mod step's Y call.
            P(d, n);
        }
        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }
    }
}
