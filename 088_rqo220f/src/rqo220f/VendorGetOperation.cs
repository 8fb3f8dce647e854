using System;

namespace rqo220f {
    internal class VendorGetOperation : VendorOperationBase, IQbOperation {
        public void pz(OperationItem context) {
            VendorComponent component = new VendorComponent(context);
            component.Rj("WarningCodes=500");
            GetVendor(context, component);
        }
        public string uB() {
            string result = "";
            return result;
        }
        private void GetVendor(OperationItem context, VendorComponent component) {
            string id = context.Ez("id");
            string name = context.Ez("name");
            // Either id or name is enough. This handler gives its own message when both are
            // missing.
            bool hasKey = !StringUtil.oC(id) || !StringUtil.oC(name);
            if (!hasKey) {
                throw OperationErrors.k("500", "Either id or name must be provided.", new object[0]);
            }
            Z(context, "VendorQuery", null);
            try {
                try {
                    // hasKey now means "id is empty". A non-empty id is used and name is ignored.
                    hasKey = StringUtil.oC(id);
                    if (!hasKey) {
                        this.Kl(context, component, id);
                    } else {
                        KC(context, component, name);
                    }
                } catch (Exception ex) {
                    throw new OperationException(ex);
                }
            } finally {
                Z(context, null, component.Rq());
            }
            this.Kh(context, "VendorQuery", null);
            this.G(context, component);
        }
    }
}
