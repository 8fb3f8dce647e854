/*
 * Updates a Check by id. rz builds a TJZ, calls Xd with the context value for "" and 6, and then
 * runs the private Y, passing any exception from either call to new YK. Y checks the id and may
 * add IncludeRetElements. It runs a "CheckQuery" step through b and a "CheckMod" step through f,
 * with c between them and Q and n after them. Each step is opened by D with its name and null,
 * closed in a finally block by D with e.CN(), and followed by the three-argument Y.
 */
using System;

namespace bao220o
{
    class Operation_Check : CheckOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            TJZ w = new TJZ(d);
            try
            {
                string c = d.Oz("");
                // Xd sits inside the same try as Y, so its exceptions also reach new YK.
                Xd(c, 6d);
                this.Y(d, w);
            }
            catch (Exception ff)
            {
                throw new YK(ff);
            }
        }
        public string pu()
        {
            string d = "";
            return d;
        }

        private void Y(OperationContext d, TJZ e)
        {
            string j = d.Oz("id");
            // m is shared by both catch blocks, and each one only hands it to new YK.
            System.Exception m;
            bool r = !TextHelpers.oG(j);
            // The code-500 error is thrown with "Check" as the {0} argument before any D call.
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "Check";
                throw QbErrors.n(u, w, s);
            }
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            D(d, "CheckQuery", (string)null);
            try
            {
                try
                {
                    this.b(d, e, j);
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

            this.Y(d, "CheckQuery", e.Ce());
            // c works on the queried state after Y and before the Mod step opens.
            c(d, e);
            D(d, "CheckMod", (string)null);
            try
            {
                try
                {
                    f(d, e);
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

            this.Y(d, "CheckMod", null);
            Q(d, e);
            this.n(d, e);
        }
        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }
    }
}
