using System;

using EvdeFen.Sql;

namespace cg190q {
    internal class RecordsAffectedOperation : Ae, oU {
        private readonly bool reportOneWhenEmpty;
        private Ae inner;
        private ASI<AUn> rows;
        public void I(Age context) {
            AUn input = Yg.M();
            mg.ks(context.OU(), input, false);
            input.mK("FromRecordsAffected", "true");
            // Rows the inner call produces come back through SS and collect in rows.
            context.Cm(inner, input, (oU)this);
            // With no rows, reportOneWhenEmpty reports 1 instead of 0. Otherwise the row count is
            // reported, e.g. 3 rows give 3.
            if (this.reportOneWhenEmpty && rows.q() == 0) {
                x(context, 1);
            } else {
                x(context, rows.q());
            }
            // The affected-rows row is written before the collected rows.
            v(context, rows);
        }
        public static void v(Age context, ASI<AUn> results) {
            AVz<AUn> enumerator = results.P();
            try {
                while (enumerator.MoveNext()) {
                    AUn row = enumerator.Current;
                    FzU.W(row, context.OV());
                    context.OD();
                }
            } finally {
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }
        public static void x(Age context, int count) {
            AUn output = context.OV();
            output.mK("@affectedrows", string.Concat(count));
            context.OD();
        }
        public string C() {
            string result = null;
            return result;
        }
        public void SS(AUn row) {
            rows.Add(row);
        }
    }
}
