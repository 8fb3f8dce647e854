using System;

using EvdeFen.Sql;

namespace cg190q {
    internal class RecordsAffectedOperation : IYouTubeOperation, IRowTaker {
        private readonly bool reportOneWhenEmpty;
        private IYouTubeOperation inner;
        private ASI<NamedValueRow> rows;
        public void I(OperationContext context) {
            NamedValueRow input = EmptyRowFactory.M();
            TextHelpers.ks(context.OU(), input, false);
            input.mK("FromRecordsAffected", "true");
            context.Cm(inner, input, (IRowTaker)this);
            // With reportOneWhenEmpty set, a run that collects no rows still reports 1.
            if (this.reportOneWhenEmpty && rows.q() == 0) {
                x(context, 1);
            } else {
                x(context, rows.q());
            }
            // The count row is committed before any collected row.
            v(context, rows);
        }
        public static void v(OperationContext context, ASI<NamedValueRow> results) {
            AVz<NamedValueRow> enumerator = results.P();
            try {
                while (enumerator.MoveNext()) {
                    NamedValueRow row = enumerator.Current;
                    // Each row is copied into the output row and committed on its own.
                    RowHelpers.W(row, context.OV());
                    context.OD();
                }
            } finally {
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }
        public static void x(OperationContext context, int count) {
            NamedValueRow output = context.OV();
            // string.Concat turns the int into its decimal text, so 3 becomes "3".
            output.mK("@affectedrows", string.Concat(count));
            context.OD();
        }
        public string C() {
            string result = null;
            return result;
        }
        public void SS(NamedValueRow row) {
            rows.Add(row);
        }
    }
}
