/*
 * Runs a two-request update for one record whose type comes from the "objecttype" value. rz calls
 * c, builds a TSS from the context and runs U only when this.Y(gg) returns false. U checks the id,
 * runs a request named e.Q() plus "Query" through X, rebuilds the TSS with the EditSequence it
 * read, and runs the matching "Mod" request through M. Each request is opened by D with its name,
 * closed by D with e.CN() in a finally block, and then followed by a Y call or by o.
 */
using System;

namespace bao220o
{
    class Operation_Account : ObjectOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            c(d);
            TSS gg = new TSS(d);
            bool f = this.Y(gg);
            // When Y(gg) returns true, rz ends here without opening any request.
            if (!f)
            {
                U(d, gg);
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

        protected internal void U(OperationContext d, TSS e)
        {
            string j = d.Oz("id");
            // Both null and "" are rejected with code 500 before the first D call.
            bool r = j == null || j.Equals("");
            if (r)
            {
                throw QbErrors.n("500", "The id must be specified.", new object[0]);
            }
            D(d, e.Q() + "Query", (string)null);
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            // The inner catch passes any exception from X to new YK, and the outer finally still
            // calls D with e.CN(), so the closing D runs on success and on failure alike.
            try
            {
                try
                {
                    X(d, e, j);
                }
                catch (Exception ww)
                {
                    Exception x = ww;
                    throw new YK(x);
                }
            }
            finally
            {
                D(d, (string)null, e.CN());
            }
            this.Y(d, e.Q() + "Query", e.Ce());
            // EditSequence is read before e.A() and set again after the object name, type and id
            // key; objecttype "Vendor", for example, yields the key "VendorID" paired with j.
            string g = e.h("EditSequence");
            e.A();
            e.l(d.Oz("objectname"));
            e.U(d.Oz("objecttype"));
            e.D(d.Oz("objecttype") + "ID", j);
            e.D("EditSequence", g);
            f(e);
            D(d, e.Q() + "Mod", (string)null);
            try
            {
                try
                {
                    M(d, e);
                }
                catch (Exception ww)
                {
                    Exception x = ww;
                    throw new YK(x);
                }
            }
            finally
            {
                D(d, (string)null, e.CN());
            }
            o(d, e, false, "Mod");
        }
    }
}
