/*
 * Updates a CreditCardCharge by id. rz builds a TJH and passes any exception from K to new YK. K
 * checks the id and may add IncludeRetElements. It runs a "CreditCardChargeQuery" step through l,
 * applies b, and runs a "CreditCardChargeMod" step through X, then calls t and P. Each step is
 * opened by D with its name and null and closed in a finally block by D with cE.CN(), so the
 * closing call runs even after a failure. The Y call for each step gets the step name, and cE.Ce()
 * only after the query.
 */
using bao220o;


namespace bao220o
{
    class Operation_CreditCardCharge : CreditCardChargeOperationBase,IQbOperation
    {
        //----------------------------------------------------------------------
        // Operation_CreditCardCharge::rz
        //----------------------------------------------------------------------
        public void rz(OperationContext pE) {
            // The TJH is built outside the try, so a failure in its constructor leaves rz without
            // being passed to new YK.
            TJH cE = new TJH(pE);
            try {
                K(pE, cE);
            }
            catch (System.Exception pM)
            {
                throw new YK(pM);
            }
        }

        //----------------------------------------------------------------------
        // Operation_CreditCardCharge::pu
        //----------------------------------------------------------------------
        public string pu() {
            string nW = "";
            return nW;
        }

        //----------------------------------------------------------------------
        // Operation_CreditCardCharge::Cm
        //----------------------------------------------------------------------
        protected internal override int Cm() {
            int nW = 1;
            return nW;
        }

        //----------------------------------------------------------------------
        // Operation_CreditCardCharge::K
        //----------------------------------------------------------------------
        private void K(OperationContext pE, TJH cE)  {
            string pU = pE.Oz("id");
            // When oG reports true for the id, the code-500 error names "CreditCardCharge" as {0},
            // before any D call.
            if (TextHelpers.oG(pU)) {
                throw QbErrors.n("500", "Please enter the ID of the {0} you want to update.", new object[] { "CreditCardCharge" });
            }
            if (!TextHelpers.oG(pE.Oz("includeretelements"))) {
                cE.CB("IncludeRetElements=" + pE.Oz("includeretelements"));
            }
            
            D(pE, "CreditCardChargeQuery", (string)null);
            // A single try with catch and finally: the query's exception goes to new YK, and the
            // finally still closes with cE.CN().
            try
            {
                this.l(pE, cE, pU);
            }
            catch (System.Exception pM)
            {
                throw new YK(pM);
            }
            finally 
            {
                D(pE,(string) null, cE.CN());
            }
           
            this.Y(pE, "CreditCardChargeQuery", cE.Ce());

            // b runs on the queried state, after the query's Y call and before the Mod step opens.
            this.b(pE, cE);
            
            this.D(pE, "CreditCardChargeMod", (string)null);
            try
            {
                this.X(pE, cE);
            }
            catch (System.Exception pM)
            {
                throw new YK(pM);
            }
            finally
            {
                this.D(pE, (string)null, cE.CN());
            }

            Y(pE, "CreditCardChargeMod", null);
            // t and P run only after the Mod step's Y call, so a failed Mod skips both.
            t(pE, cE);
            P(pE, cE);
        }
    }
}
