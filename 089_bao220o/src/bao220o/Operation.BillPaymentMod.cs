/*
 * Updates a BillPayment through check-type requests. rz builds a TJl, calls Xd with the context
 * value for "" and 6, sets lM(1), and hands over to U, passing any exception to new YK. U repeats
 * the Xd call and sets lM(0). It then checks the id and runs a "BillPaymentCheckQuery" step
 * through v and a "BillPaymentCheckMod" step through X, with t(..., "check") between the two. It
 * finishes with Q and with K carrying "Update BillPayment Success.".
 */
namespace bao220o
{
    class Operation_BillPaymentMod : BillPaymentOperationBase, IQbOperation
    {
        public string pu()
        {
            string str = "";
            return str;
        }

        public void rz(OperationContext xParams)
        {
            TJl billPCheckMod = new TJl(xParams);
            try
            {
                string c = xParams.Oz("");
                Xd(c, 6d);
                // lM(1) holds only until U's first lines call lM(0), so both requests run after
                // lM(0).
                billPCheckMod.lM(1);
                U(xParams, billPCheckMod);
            }
            catch (System.Exception ex)
            {
                throw new YK(ex);
            }
        }

        protected internal override int Cm()
        {
            int num = 1;
            return num;
        }

        private void U(OperationContext xParams, TJl billPCheckMod)
        {
            string c = xParams.Oz("");
            Xd(c, 6d);
            // Xd runs a second time with the same arguments before lM(0) is set.
            billPCheckMod.lM(0);
            string str3 = xParams.Oz("id");
            if (TextHelpers.oG(str3))
            {
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", new object[] { "BillPayment" });
            }
            // The query step opens before the IncludeRetElements entry is added.
            this.D(xParams, "BillPaymentCheckQuery", (string)null);
            if (!TextHelpers.oG(xParams.Oz("includeretelements")))
            {
                billPCheckMod.CB("IncludeRetElements=" + xParams.Oz("includeretelements"));
            }
            // A single try carries both catch and finally: the catch passes the exception to new
            // YK, and the finally still runs the closing D.
            try
            {
                v(xParams, billPCheckMod, str3);
            }
            catch (System.Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(xParams, (string)null, billPCheckMod.CN());
            }

            this.Y(xParams, "BillPaymentCheckQuery", billPCheckMod.Ce());
            // t runs after the query's Y call and before the Mod step opens.
            t(xParams, billPCheckMod, "check");
            this.D(xParams, "BillPaymentCheckMod", (string)null);
            try
            {
                X(xParams, billPCheckMod);
            }
            catch (System.Exception ex)
            {
                throw new YK(ex);
            }
            finally
            {
                this.D(xParams, (string)null, billPCheckMod.CN());
            }

            this.Y(xParams, "BillPaymentCheckMod", null);
            Q(xParams, billPCheckMod);

            K(xParams, billPCheckMod, "Update BillPayment Success.");
        }
    }
}
