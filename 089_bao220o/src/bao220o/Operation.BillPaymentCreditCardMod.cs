namespace bao220o
{
    class Operation_BillPaymentCreditCardMod : BillPaymentOperationBase, IQbOperation
    {
        public string pu()
        {
            string d = "";
            return d;
        }

        public void rz(OperationContext d)
        {
            TJl e = new TJl(d);
            try
            {
                string c = d.Oz("");
                Xd(c, 6d);
                e.lM(1);
                this.n(d, e);
            }
            catch (System.Exception ff)
            {
                throw new YK(ff);
            }
        }

        protected internal override int Cm()
        {
            int d = 1;
            return d;
        }

        private void n(OperationContext d, TJl e)
        {
            string j = d.Oz("id");
            System.Exception m;
            bool r = !TextHelpers.oG(j);
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "BillPayment";
                throw QbErrors.n(u, w, s);
            }
            r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            D(d, "BillPaymentCreditCardQuery", (string)null);
            try
            {
                try
                {
                    v(d, e, j);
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
            this.Y(d, "BillPaymentCreditCardQuery", e.Ce());
            t(d, e, "credit");
            D(d, "BillPaymentCreditCardMod", (string)null);
            try
            {
                try
                {
                    X(d, e);
                }
                catch (System.Exception y)
                {
                    m = y;
                    throw new YK(m);
                }
            }
            finally
            {
                D(d, (string)null, e.CN());
            }
            this.Y(d, "BillPaymentCreditCardMod", null);
            Q(d, e);
            K(d, e, "Update BillPayment Success.");
        }
    }
}
