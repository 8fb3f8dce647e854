/*
 * Updates a CreditCardCredit by id. rz builds a TaM and passes any exception from G to new YK. G
 * checks the id and may add IncludeRetElements. It runs a "CreditCardCreditQuery" step through b,
 * applies the two-argument Y, and runs a "CreditCardCreditMod" step through v, then calls l and K.
 * Each step is opened by D with its name and null, closed in a finally block by D with e.CN(), and
 * followed by the three-argument Y under the same name.
 */
using System;

namespace bao220o
{
    class Operation_CreditCardCreditMod : CreditCardCreditOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            TaM e = new TaM(d);
            try
            {
                G(d, e);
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
        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }
        private void G(OperationContext d, TaM e)
        {
            string j = d.Oz("id");
            // m is reused by both catch blocks, and each one only passes it to new YK.
            System.Exception m;
            bool r = !TextHelpers.oG(j);
            // The code-500 error uses "CreditCardCredit" as {0} and is thrown before any D call.
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "CreditCardCredit";
                throw QbErrors.n(u, w, s);
            }
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            D(d, "CreditCardCreditQuery", (string)null);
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
            
            this.Y(d, "CreditCardCreditQuery", e.Ce());
            // This is the two-argument Y overload, distinct from the three-argument Y that follows
            // each step.
            this.Y(d, e);
            D(d, "CreditCardCreditMod", (string)null);
            try
            {
                try
                {
                    v(d, e);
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

            this.Y(d, "CreditCardCreditMod", null);
            // l and K run only after the Mod step has completed and its Y call has run.
            this.l(d, e);
            K(d, e);
        }
    }
}
