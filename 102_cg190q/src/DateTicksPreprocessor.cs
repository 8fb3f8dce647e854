/*
 * Turns tick counts into date text. Setup collects each column with data type code 6 in the table
 * named by "query:table", storing its "other:OutputName" in lower case, or its lower-cased column
 * name when no output name is given. Each row then parses those values as long ticks and replaces
 * each one with the string of the Re built from it.
 */
using System;
using EvdeFen.Sql;

namespace cg190q {
    internal class DateTicksPreprocessor : RowPreprocessor {
        public override void Xg(OperationContext context) {
            EvdeFen.Sql.ColumnInfo[] columns = OperationHelpers.W(context, context.ON("query:table")).v();
            for (int index = 0; index < columns.Length; index++) {
                EvdeFen.Sql.ColumnInfo column = columns[index];
                string name = column.GetColumnName();
                if (column.GetDataType() == 6) {
                    // Names are stored in lower case, so row lookups use the lower-case form.
                    dateColumns.Add(TextHelpers.tk(column.GetExtraInfo("other:OutputName")) ? name.ToLower() : column.GetExtraInfo("other:OutputName").ToLower());
                }
            }
        }
        public override void Xr(NamedValueRow row) {
            foreach (string column in dateColumns) {
                string value = row.OT(column);
                if (!TextHelpers.tk(value)) {
                    // long.Parse throws on text that is not a whole number or falls outside the
                    // long range, and that stops the row.
                    long ticks = long.Parse(value);
                    Re date = Re.o(ticks, true);
                    value = date.ToString();
                }
                // Empty values are written back unchanged.
                row.mK(column, value);
            }
        }
        private AVl<string> dateColumns = new AVl<string>();
    }
}
