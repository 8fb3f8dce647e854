using System;
using EvdeFen.Sql;

namespace cg190q {
    internal class CurrencyPreprocessor : RowPreprocessor {
        public override void Xg(Age context) {
            // Currency columns are those whose metadata sets "iscurrency", and only they are
            // converted in Xr.
            EvdeFen.Sql.ColumnInfo[] columns = pc.E(context, context.ON("tablename"));
            for (int index = 0; index < columns.Length; index++) {
                EvdeFen.Sql.ColumnInfo column = columns[index];
                if (mg.Ey(column.GetExtraInfo("iscurrency"), false)) {
                    currencyColumns.Add(column.GetColumnName());
                }
            }
        }
        public override void Xr(AUn row) {
            AVz<string> enumerator = currencyColumns.P();
            try {
                while (enumerator.MoveNext()) {
                    string column = enumerator.Current;
                    string value = row.OT(column);
                    // Empty values are left as they are, and others are rewritten through FzU.a.
                    if (!mg.tk(value)) {
                        row.mK(column, FzU.a(row.OT(column)));
                    }
                }
            } finally {
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }
        private ASI<string> currencyColumns = new ASI<string>();
    }
}
