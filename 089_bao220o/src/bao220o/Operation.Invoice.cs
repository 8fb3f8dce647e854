/*
 * Updates an Invoice by id, with an optional customer, template and culture. rz builds a TYC and
 * runs K, dropping one exception text and passing any other to new YK. K runs an "InvoiceQuery"
 * step through t. When oG reports false for the customername or customerid value, it also runs a
 * "CustomerQuery" step whose Q() and Uk() feed the billing and shipping addresses; otherwise e.c()
 * and e.rW() supply them. It then applies the template, l and U, and runs an "InvoiceMod" step
 * through h. It finishes with o and then o with the chosen culture. Each step is bracketed by D,
 * with the closing call in a finally block.
 */
using System;
using System.Globalization;

namespace bao220o
{
    class Operation_Invoice : InvoiceOperationBase, IQbOperation
    {
        public void rz(OperationContext e)
        {
            TYC a = new TYC(e);
            try
            {
                this.K(e, a);

            }
            catch (System.Exception cf)
            {
                // An exception whose Message contains this IsTaxIncluded text is dropped, and rz
                // returns normally; any other is passed to new YK.
                bool r = cf.Message.Contains("The field \"IsTaxIncluded\" is not supported by this implementation.");
                if (!r)
                {
                    throw new YK(cf);
                }
            }
        }


        public string pu()
        {
            string d = "";
            return d;
        }

        private void K(OperationContext d, TYC e)
        {
            // This object is created on every call but is used only in the customer branch.
            CustomerQuery customer = new CustomerQuery(d);
            string j = d.Oz("id");
            // The IncludeRetElements entry is added before the id check, so it is set even when
            // the id is rejected.
            bool r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            r = !TextHelpers.oG(j);
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "Invoice";
                throw QbErrors.n(u, w, s);
            }
            D(d, "InvoiceQuery", (string)null);
            try
            {
                try
                {
                    this.t(d, e, j);
                }
                catch (System.Exception x)
                {
                    System.Exception m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, e.CN());
            }
            
            this.Y(d, "InvoiceQuery", e.Ce());
            
            string item = d.Oz("customername");
            string item2 = d.Oz("customerid");
            // r is true only when oG reports true for both values, and then the address sources
            // come from e.c() and e.rW().
            r = TextHelpers.oG(item) && TextHelpers.oG(item2);
            string str11;
            string str12;
            if (!r)
            {
                this.D(d, "CustomerQuery", (string)null);                
                try
                {
                    // The name is tried first. With both customername "A" and customerid "B"
                    // given, f runs with "A" and e.o("A") is set; b and e.R run only when oG
                    // reports true for the name.
                    r = TextHelpers.oG(item);
                    if (!r)
                    {
                        f(d, customer, item);
                        e.o(item);
                    }
                    else
                    {
                        this.b(d, customer, item2);
                        e.R(item2);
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
                // These are read after the CustomerQuery step's Y call, so they come from the
                // state that step left.
                str11 = customer.Q();
                str12 = customer.Uk();
            }
            else
            {
                str11 = e.c();
                str12 = e.rW();
            }
            //R2.9 if the template has been assigned
            r = TextHelpers.oG(d.Oz("template"));
            if (!r)
            {
                // nf receives the template value only when oG reports false for it.
                e.nf(d.Oz("template"));
            }

            // pI is taken here, before the Mod step, and is replaced by aZC.E's result for
            // "rcculture" when oG reports false for that value. Only the final o call uses it.
            CultureInfo pI = CultureInfo.CurrentCulture;
            r = TextHelpers.oG(d.Oz("rcculture"));
            if (!r)
            {
                pI = aZC.E(d.Oz("rcculture"));
            }

            // Unlike Estimate, both the billing and the shipping value are always set here.
            e.j(this.P(d, "billing", str11));
            e.nB(this.P(d, "shipping", str12));
            this.l(d, e);
            U(d, e);
           

            D(d, "InvoiceMod", (string)null);
            try
            {
                try
                {
                    this.h(d, e);

                }
                catch (System.Exception x)
                {
                    System.Exception m = x;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, e.CN());
            }
            this.Y(d, "InvoiceMod", null);
            // The two o overloads run in this order, the second with pI.
            o(d, e);
            o(d, e, pI);
        }

        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }
    }
}
