/*
 * Updates a Bill by id. rz builds a TJK from the context and passes any exception from the private
 * Y to new YK. Y checks the id and may add an IncludeRetElements entry. It then runs a "BillQuery"
 * step through D(d, e, j) and a "BillMod" step through P, with K between them and X and U after
 * them. Each step is opened by D with its name and null, closed in a finally block by base.D with
 * e.CN(), and followed by a Y call under the same name.
 */
using System;

namespace bao220o
{
    class Operation_Bill : BillOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            // The TJK is built before the try, so an exception from its constructor leaves rz
            // without passing through new YK.
            TJK w = new TJK(d);
            try
            {
                this.Y(d, w);
            }
            catch (Exception cf)
            {
                throw new YK(cf);
            }
        }

        public string pu()
        {
            string d = "";
            return d;
        }

        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }

        private void Y(OperationContext d, TJK e)
        {
            string j = d.Oz("id");
            // r is true when oG reports false for the id; otherwise the code-500 error is thrown
            // with "Bill" as the {0} argument.
            bool r = !TextHelpers.oG(j);
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "Bill";
                throw QbErrors.n(u, w, s);
            }
            // The entry is added before the BillQuery step opens, and only when oG reports false
            // for the value.
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            this.D(d, "BillQuery", (string)null);
            try
            {
                try
                {
                    D(d, e, j);
                }
                catch (System.Exception x)
                {
                    System.Exception m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                // base.D skips any override of D in this class, so the closing call always uses
                // the base implementation.
                base.D(d, (string)null, e.CN());
            }
            this.Y(d, "BillQuery", e.Ce());
            this.K(d, e);
            D(d, "BillMod", (string)null);
            try
            {
                try
                {
                    P(d, e);
                }
                catch (System.Exception x)
                {
                    System.Exception m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                base.D(d, (string)null, e.CN());
            }
            // After the Mod step, Y gets null where the query step passed e.Ce().
            this.Y(d, "BillMod", null);
            X(d, e);
            U(d, e);
        }
    }
}
