using System;

namespace rqo220f {
    internal class ChargeGetOperation : ChargeOperationBase, IQbOperation {
        public void pz(OperationItem context) {
            StatementChargeRecord component = new StatementChargeRecord(context);
            component.Rj("WarningCodes=500");
            this.GetStatementCharge(context, component);
        }
        public string uB() {
            string result = "";
            return result;
        }
        private void GetStatementCharge(OperationItem context, StatementChargeRecord component) {
            // A missing or empty id throws before Z is called. The query name passed to Z and Kh
            // is "ChargeQuery".
            string id = context.Ez("id");
            bool hasId = !StringUtil.oC(id);
            if (!hasId) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to retrieve.";
                object[] args = new object[1];
                args[0] = "StatementCharge";
                throw OperationErrors.k(code, message, args);
            }
            Z(context, "ChargeQuery", null);
            // Failures are wrapped in OperationException, and Z always receives component.Rq(), on both success
            // and failure.
            try {
                try {
                    T(context, component, id);
                } catch (Exception ex) {
                    throw new OperationException(ex);
                }
            } finally {
                Z(context, null, component.Rq());
            }
            // Reached only when the lookup succeeded.
            this.Kh(context, "ChargeQuery", null);
            N(context, component);
        }
    }
}
