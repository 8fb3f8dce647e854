/*
 * Updates a Deposit by id. rz builds a TTo, calls Xd with the context value for "" and 7, and runs
 * the private D, passing any exception to new YK. D checks the id and may add IncludeRetElements.
 * It runs a "DepositQuery" step through t, applies G, and runs a "DepositMod" step through the
 * two-argument Y, then calls b and P. Each step is bracketed by the three-argument D, with the
 * closing call using e.CN() in a finally block.
 */
using System;


namespace bao220o
{
    class Operation_Deposit : DepositOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            try
            {
                // The TTo is built inside the try, so a failure in its constructor is also passed
                // to new YK.
                TTo e = new TTo(d);
                string j = d.Oz("");
                // Xd receives 7 here, where Check and BillPaymentMod pass 6.
                Xd(j, 7d);
                D(d, e);
            }
            catch (System.Exception f)
            {
                throw new YK(f);
            }
        }
        public string pu()
        {
            string d = "";
            return d;
        }


        /// <summary>
        /// This two-argument D sits beside the three-argument D; calls such as D(d, "DepositQuery",
        /// null) resolve to the latter by their argument types.
        /// </summary>
        private void D(OperationContext d, TTo e)
        {
            string j = d.Oz("id");
            System.Exception m;
            bool r = !TextHelpers.oG(j);
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "Deposit";
                throw QbErrors.n(u, w, s);
            }
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            D(d, "DepositQuery", (string)null);
            try
            {
                try
                {
                    this.t(d, e, j);
                }
                catch (System.Exception x)
                {
                    m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, e.CN());
            }
            this.Y(d, "DepositQuery", e.Ce());
            
            // G runs between the query's Y call and the opening of the Mod step.
            this.G(d, e);
            
            D(d, "DepositMod", (string)null);
            try
            {
                try
                {
                    // The two-argument Y sends the Mod request; the three-argument Y after the
                    // finally uses the step name and null.
                    this.Y(d, e);
                }
                catch (System.Exception x)
                {
                    m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, e.CN());
            }
            this.Y(d, "DepositMod", null);
            this.b(d, e);
            P(d, e);
        }
        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }
    }
}
