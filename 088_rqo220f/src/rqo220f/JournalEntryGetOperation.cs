using System;

namespace rqo220f {
    internal class JournalEntryGetOperation : JournalEntryOperationBase, IQbOperation {
        public void pz(OperationItem context) {
            JournalEntryRecord component = new JournalEntryRecord(context);
            component.Rj("WarningCodes=500");
            GetJournalEntry(context, component);
        }
        public string uB() {
            string result = "";
            return result;
        }
        private void GetJournalEntry(OperationItem context, JournalEntryRecord component) {
            // A missing or empty id throws before Z is called, so no query is started.
            string id = context.Ez("id");
            bool hasId = !StringUtil.oC(id);
            if (!hasId) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to retrieve.";
                object[] args = new object[1];
                args[0] = "JournalEntry";
                throw OperationErrors.k(code, message, args);
            }
            Z(context, "JournalEntryQuery", null);
            // Failures are wrapped in OperationException, and Z always receives component.Rq(), on both success
            // and failure.
            try {
                try {
                    b(context, component, id);
                } catch (Exception ex) {
                    throw new OperationException(ex);
                }
            } finally {
                Z(context, null, component.Rq());
            }
            // Reached only when the lookup succeeded.
            this.Kh(context, "JournalEntryQuery", null);
            P(context, component);
        }
    }
}
