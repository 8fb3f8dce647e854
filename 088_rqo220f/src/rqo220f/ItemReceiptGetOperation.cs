using System;

namespace rqo220f {
    internal class ItemReceiptGetOperation : ItemReceiptOperationBase, IQbOperation {
        /// <summary>
        /// Configures the component before the lookup. The id check inside GetItemReceipt runs only
        /// after this setup.
        /// </summary>
        public void pz(OperationItem context) {
            ItemReceiptRecord component = new ItemReceiptRecord(context);
            component.Rj("WarningCodes=500");
            component.c(true);
            this.GetItemReceipt(context, component);
        }
        public string uB() {
            string result = "";
            return result;
        }
        private void GetItemReceipt(OperationItem context, ItemReceiptRecord component) {
            // A missing or empty id throws before Z is called, so no query is started.
            string id = context.Ez("id");
            bool hasId = !StringUtil.oC(id);
            if (!hasId) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to retrieve.";
                object[] args = new object[1];
                args[0] = "ItemReceipt";
                throw OperationErrors.k(code, message, args);
            }
            Z(context, "ItemReceiptQuery", null);
            // The inner catch wraps every failure in OperationException. The finally then passes component.Rq() to
            // Z whether the lookup succeeded or not.
            try {
                try {
                    M(context, component, id);
                } catch (Exception ex) {
                    throw new OperationException(ex);
                }
            } finally {
                Z(context, null, component.Rq());
            }
            // Kh and the result call run only when the lookup did not throw.
            this.Kh(context, "ItemReceiptQuery", null);
            M(context, component);
        }
    }
}
