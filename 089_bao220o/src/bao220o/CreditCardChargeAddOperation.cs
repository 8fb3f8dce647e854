using System;

using bao220o;

namespace bao220o {
    class CreditCardChargeAddOperation : CreditCardChargeOperationBase, IQbOperation {

        public void rz(OperationContext context) {
            TJH request = new TJH(context);
            try {
                Execute(context, request);
            } catch (System.Exception Exception) {
                // Every failure, including one already wrapped inside Execute, leaves here as a
                // YK.
                throw new YK(Exception);
            }
        }

        public string pu() {
            string result = "";
            return result;
        }

        private void Execute(OperationContext context, TJH request) {
            b(context, request);
            D(context, "CreditCardChargeAdd", null);
            bool sendRequest = !TextHelpers.oG(context.Oz("writetofile"));
            // Only this branch calls n and then t and P.
            if (!sendRequest) {
                try {
                    try {
                        n(context, request);
                    } catch (System.Exception Exception) {
                        throw new YK(Exception);
                    }
                } finally {
                    // Runs even when n throws, so D still receives request.CN() before the wrapped
                    // YK propagates.
                    D(context, null, request.CN());
                }
                Y(context, "CreditCardChargeAdd", null);
                t(context, request);
                P(context, request);
            } else {
                // FullRequest=True is set before request.CN() is read, so XJ gets the request with
                // that flag.
                request.CB("FullRequest=True");
                XJ(context, request.CN());
            }
        }

        protected internal override int Cm() {
            int result = 0;
            return result;
        }

    }
}
