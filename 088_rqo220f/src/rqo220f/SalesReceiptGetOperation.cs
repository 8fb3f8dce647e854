using System;

namespace rqo220f {
    internal class SalesReceiptGetOperation : SalesReceiptOperationBase, IQbOperation {
        public void pz(OperationItem context) {
            SalesReceiptRecord component = new SalesReceiptRecord(context);
            component.Rj("WarningCodes=500");
            GetSalesReceipt(context, component);
        }
        public string uB() {
            string result = "";
            return result;
        }
        private void GetSalesReceipt(OperationItem context, SalesReceiptRecord component) {
            // A missing or empty id throws before Z is called. The message names "SalesReceipts",
            // while the query name is singular.
            string id = context.Ez("id");
            bool hasId = !StringUtil.oC(id);
            if (!hasId) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to retrieve.";
                object[] args = new object[1];
                args[0] = "SalesReceipts";
                throw OperationErrors.k(code, message, args);
            }
            Z(context, "SalesReceiptQuery", null);
            // Failures are wrapped in OperationException, and Z always receives component.Rq(), on both success
            // and failure.
            try {
                try {
                    X(context, component, id);
                } catch (Exception ex) {
                    throw new OperationException(ex);
                }
            } finally {
                Z(context, null, component.Rq());
            }
            // Reached only when the lookup succeeded.
            this.Kh(context, "SalesReceiptQuery", null);
            this.c(context, component);
        }
    }
}
