using System;

namespace rqo220f {
    internal class PurchaseOrderGetOperation : PurchaseOrderOperationBase, IQbOperation {
        public void pz(OperationItem context) {
            PurchaseOrderRecord component = new PurchaseOrderRecord(context);
            component.Rj("WarningCodes=500");
            component.L(true);
            GetPurchaseOrder(context, component);
        }
        public string uB() {
            string result = "";
            return result;
        }
        private void GetPurchaseOrder(OperationItem context, PurchaseOrderRecord component) {
            // A missing or empty id throws before Z is called, so no query is started.
            string id = context.Ez("id");
            bool hasId = !StringUtil.oC(id);
            if (!hasId) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to retrieve.";
                object[] args = new object[1];
                args[0] = "PurchaseOrder";
                throw OperationErrors.k(code, message, args);
            }
            Z(context, "PurchaseOrderQuery", null);
            // Failures are wrapped in OperationException, and Z always receives component.Rq(), on both success
            // and failure.
            try {
                try {
                    P(context, component, id);
                } catch (Exception ex) {
                    throw new OperationException(ex);
                }
            } finally {
                Z(context, null, component.Rq());
            }
            // Reached only when the lookup succeeded.
            this.Kh(context, "PurchaseOrderQuery", null);
            W(context, component);
        }
    }
}
