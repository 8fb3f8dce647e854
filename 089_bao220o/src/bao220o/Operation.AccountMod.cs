using System;

namespace bao220o
{
    class Operation_AccountMod : AccountOperationBase, IQbOperation
    {
        public void rz(OperationContext d)
        {
            AccountComponent account = new AccountComponent(d);
            try
            {
                string c = d.Oz("");
                Xd(c, 6d);
                M(d, account);
            }
            catch (System.Exception e)
            {
                throw new YK(e);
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


        private void M(OperationContext d, AccountComponent e)
        {
            bool r = TextHelpers.oG(d.Oz("includeretelements"));
            if (!r)
            {
                e.CB("IncludeRetElements=" + d.Oz("includeretelements"));
            }
            string j;
            j = d.Oz("id");
            r = !TextHelpers.oG(j);
            if (!r)
            {
                string u = "500";
                string w = "Please enter the ID of the {0} you want to update.";
                object[] s = new object[1];
                s[0] = "Account";
                throw QbErrors.n(u, w, s);
            }
            D(d, "AccountQuery", (string)null);
            try
            {
                try
                {
                    OO(d, e, j);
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
            this.Y(d, "AccountQuery", e.Ce());
            D(d, e);
            D(d, "AccountMod", (string)null);
            try
            {
                try
                {
                    this.Y(d, e);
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
            this.Y(d, "AccountMod", null);
            P(d, e);
        }
    }
}
