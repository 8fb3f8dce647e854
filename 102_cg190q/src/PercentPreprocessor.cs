/*
 * Strips percent signs from numeric text. Setup collects the columns with data type codes 7, 8 or
 * 15 from the table named by "tablename". Each row then passes every non-empty value in those
 * columns to TextHelpers.kg with "%" and an empty string, and writes the result back.
 */
using System;
using EvdeFen.Sql;

namespace cg190q {
    internal class PercentPreprocessor : RowPreprocessor {
        public override void Xg(OperationContext context) {
            EvdeFen.Sql.ColumnInfo[] columns = OperationHelpers.E(context, context.ON("tablename"));
            for (int index = 0; index < columns.Length; index++) {
                EvdeFen.Sql.ColumnInfo column = columns[index];
                int dataType = column.GetDataType();
                if (dataType == 7 || dataType == 8 || dataType == 15) {
                    percentColumns.Add(column.GetColumnName());
                }
            }
        }
        public override void Xr(NamedValueRow row) {
            AVz<string> enumerator = percentColumns.P();
            try {
                while (enumerator.MoveNext()) {
                    string column = enumerator.Current;
                    string value = row.OT(column);
                    // Empty values are skipped and keep their value.
                    if (!TextHelpers.tk(value)) {
                        row.mK(column, TextHelpers.kg(value, "%", ""));
                    }
                }
            } finally {
                // Disposing in the finally block releases the enumerator even if a row write
                // throws.
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }
        private ASI<string> percentColumns = new ASI<string>();
    }
}
