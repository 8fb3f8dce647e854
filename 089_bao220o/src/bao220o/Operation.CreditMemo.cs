/*
 * Updates a CreditMemo by id. rz builds a Tan and passes any exception from the private Y to new
 * YK. Y checks the id and may add IncludeRetElements. It runs a "CreditMemoQuery" step through R,
 * applies K and then G, and runs a "CreditMemoMod" step through i, then calls Q and X. Each step
 * is bracketed by D, with the closing D called with e.CN() in a finally block, and each is
 * followed by a three-argument Y.
 */
using System;


namespace bao220o
{
    class Operation_CreditMemo : CreditMemoOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            Tan w = new Tan(d);
            try
            {
                // The Tan is built before the try, so only failures from Y onward are passed to
                // new YK.
                this.Y(d, w);
            }
            catch (System.Exception ff)
            {
                throw new YK(ff);
            }
        }

        public string pu()
        {
            string str = "";
            return str;
        }

        private void Y(OperationContext d, Tan e)
        {


            string j = d.Oz("id");
            System.Exception m;
            bool r = !TextHelpers.oG(j);
            // r is false when oG reports true for the id, and the code-500 error then names
            // "CreditMemo".
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "CreditMemo";
                throw QbErrors.n(u, w, s);
            }
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            D(d, "CreditMemoQuery", j);
            try
            {
                try
                {
                    R(d, e, j);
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

            this.Y(d, "CreditMemoQuery", e.Ce());
            
            // K and then G run between the query's Y call and the opening of the Mod step.
            this.K(d, e);
            
            this.G(d, e);
            
            D(d, "CreditMemoMod", (string)null);
            try
            {
                try
                {
                    // An exception here goes to new YK, and the finally still closes the step with
                    // e.CN().
                    this.i(d, e);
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
            this.Y(d, "CreditMemoQuery", null);
            Q(d, e);
            X(d, e);
        }
        protected internal override int Cm()
        {
            int num = 1;
            return num;
        }
    }
}
