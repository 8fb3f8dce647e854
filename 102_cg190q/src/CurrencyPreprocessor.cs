/*
 * Rewrites currency values in place. Setup collects the names of columns in the table named by
 * "tablename" whose "iscurrency" info reads as true, with false as the fallback when it is absent.
 * Each row then passes every non-empty value in those columns through RowHelpers.a.
 */
using System;
using EvdeFen.Sql;

namespace cg190q {
    internal class CurrencyPreprocessor : RowPreprocessor {
        public override void Xg(OperationContext context) {
            EvdeFen.Sql.ColumnInfo[] columns = OperationHelpers.E(context, context.ON("tablename"));
            for (int index = 0; index < columns.Length; index++) {
                EvdeFen.Sql.ColumnInfo column = columns[index];
                if (TextHelpers.Ey(column.GetExtraInfo("iscurrency"), false)) {
                    currencyColumns.Add(column.GetColumnName());
                }
            }
        }
        public override void Xr(NamedValueRow row) {
            // The enumerator is disposed in the finally block, so it is released even if a rewrite
            // throws.
            AVz<string> enumerator = currencyColumns.P();
            try {
                while (enumerator.MoveNext()) {
                    string column = enumerator.Current;
                    string value = row.OT(column);
                    // Empty values are left as they are, and others are rewritten through RowHelpers.a.
                    if (!TextHelpers.tk(value)) {
                        row.mK(column, RowHelpers.a(row.OT(column)));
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
