/*
 * Splits JSON held in aggregate columns into separate columns. Setup scans the table named by
 * "TableName" for columns whose "other:isInsideAggregate" info is non-empty, and records a [target
 * column, aggregate column, field] triple in X for each one. Each row then parses the text of
 * every aggregate column through w and copies the named field into the target column. Xg() reports
 * whether any triple was recorded.
 */
using EvdeFen.Sql;

namespace cg190q {
    internal class AggregateFieldPreprocessor : RowPreprocessor {
        internal JsonResponseReader w;
        public override void Xg(OperationContext context) {
            FVT reader = new FVT();
            w = new JsonResponseReader(reader.P());
            w.oo(false);
            EvdeFen.Sql.ColumnInfo[] columns = OperationHelpers.W(context, context.ON("TableName")).v();
            for (int index = 0; index < columns.Length; index++) {
                EvdeFen.Sql.ColumnInfo column = columns[index];
                if (!TextHelpers.tk(column.GetExtraInfo("other:isInsideAggregate"))) {
                    string[] parts = TextHelpers.jj(column.GetExtraInfo("other:isInsideAggregate"), "_");
                    string aggregateName = parts[0];
                    // The field name is everything after the aggregate name and one separator
                    // character, so "stats_view_count" gives aggregate "stats" and field
                    // "view_count", and later underscores stay in the field name.
                    string fieldName = column.GetExtraInfo("other:isInsideAggregate").Substring(aggregateName.Length + 1);
                    string[] mapping = new string[3];
                    mapping[0] = column.GetColumnName();
                    mapping[1] = aggregateName;
                    mapping[2] = fieldName;
                    X.Add(mapping);
                }
            }
        }
        public override void Xr(NamedValueRow row) {
            for (int index = 0; index < X.c(); index++) {
                string[] mapping = X.f(index);
                // Rows with an empty aggregate value are skipped, and their target column is left
                // untouched.
                if (!TextHelpers.tk(row.OT(mapping[1]))) {
                    w.o(row.OT(mapping[1]), "/json");
                    // The field is read from the first item that w.t() yields after the parse.
                    row.mK(mapping[0], w.t().DJ(0).OT(mapping[2]));
                }
            }
        }
        public override bool Xg() {
            bool result = X.c() != 0;
            return result;
        }
        protected internal AVl<string[]> X = new AVl<string[]>();
    }
}
