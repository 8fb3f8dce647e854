using System;

namespace rqo220f {
    internal class ReceivePaymentGetOperation : ReceivePaymentOperationBase, IQbOperation {
        public string uB() {
            string result = "";
            return result;
        }
        public void pz(OperationItem context) {
            ReceivePaymentRecord component = new ReceivePaymentRecord(context);
            component.Rj("WarningCodes=500");
            GetReceivePayment(context, component);
        }
        private void GetReceivePayment(OperationItem context, ReceivePaymentRecord component) {
            // A missing or empty id throws before Z is called, so no query is started.
            string id = context.Ez("id");
            bool hasId = !StringUtil.oC(id);
            if (!hasId) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to retrieve.";
                object[] args = new object[1];
                args[0] = "ReceivePayment";
                throw OperationErrors.k(code, message, args);
            }
            Z(context, "ReceivePaymentQuery", null);
            // Failures are wrapped in OperationException, and Z always receives component.Rq(), on both success
            // and failure.
            try {
                try {
                    N(context, component, id);
                } catch (Exception ex) {
                    throw new OperationException(ex);
                }
            } finally {
                Z(context, null, component.Rq());
            }
            // Reached only when the lookup succeeded.
            this.Kh(context, "ReceivePaymentQuery", null);
            P(context, component, "Get ReceivePayment Success.");
        }
    }
}
