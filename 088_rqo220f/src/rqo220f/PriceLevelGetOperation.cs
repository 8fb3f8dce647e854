using System;

namespace rqo220f {
    internal class PriceLevelGetOperation : PriceLevelOperationBase, IQbOperation {
        public void pz(OperationItem context) {
            PriceLevelRecord component = new PriceLevelRecord(context);
            component.Rj("WarningCodes=500");
            this.GetPriceLevel(context, component);
        }
        public string uB() {
            string result = "";
            return result;
        }
        private void GetPriceLevel(OperationItem context, PriceLevelRecord component) {
            string id = context.Ez("id");
            string name = context.Ez("name");
            // Either id or name is enough. The message still asks for an ID when both are empty.
            bool hasKey = !StringUtil.oC(id) || !StringUtil.oC(name);
            if (!hasKey) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to retrieve.";
                object[] args = new object[1];
                args[0] = "PriceLevel";
                throw OperationErrors.k(code, message, args);
            }
            Z(context, "PriceLevelQuery", null);
            try {
                try {
                    // hasKey is reused here and now means "id is empty". A non-empty id takes
                    // precedence over name.
                    hasKey = StringUtil.oC(id);
                    if (!hasKey) {
                        f(context, component, id);
                    } else {
                        P(context, component, name);
                    }
                } catch (Exception ex) {
                    throw new OperationException(ex);
                }
            } finally {
                Z(context, null, component.Rq());
            }
            this.Kh(context, "PriceLevelQuery", null);
            this.v(context, component, "");
        }
    }
}
