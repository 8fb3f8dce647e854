/*
 * Fetches a purchase order by id. pz builds a Kfv, sends "WarningCodes=500" through Rj and sets
 * L(true). GetPurchaseOrder then checks the id, runs P between two Z calls, and finishes with Kh
 * and W on success.
 */
using System;

namespace rqo220f {
    internal class Knb : KjR, YA {
        public void pz(XhK context) {
            Kfv component = new Kfv(context);
            component.Rj("WarningCodes=500");
            component.L(true);
            GetPurchaseOrder(context, component);
        }
        public string uB() {
            string result = "";
            return result;
        }
        private void GetPurchaseOrder(XhK context, Kfv component) {
            string id = context.Ez("id");
            bool hasId = !ft.oC(id);
            if (!hasId) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to retrieve.";
                object[] args = new object[1];
                args[0] = "PurchaseOrder";
                throw KfP.k(code, message, args);
            }
            Z(context, "PurchaseOrderQuery", null);
            try {
                try {
                    P(context, component, id);
                } catch (Exception ex) {
                    throw new uO(ex);
                }
            } finally {
                // This Z call with component.Rq() sits in finally, so it runs whether P succeeded
                // or threw.
                Z(context, null, component.Rq());
            }
            this.Kh(context, "PurchaseOrderQuery", null);
            W(context, component);
        }
    }
}
