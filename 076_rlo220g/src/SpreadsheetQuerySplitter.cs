using EvdeFen.Sql;

namespace rlo220g {

    /// <summary>
    ///  Splits a select on Sheets into one query per spreadsheet id.
    /// </summary>
    internal class SpreadsheetQuerySplitter : IStatementSplitter {

        /// <summary>
        ///  Intercepts select operation to split it into more queries.
        /// </summary>
        public SQLQuery[] pL(GoogleSheetsConnection operation, SQLQuery query) {
            return SplitBySpreadsheetId(query);
        }

        /// <summary>
        /// This will convert
        ///   SELECT * FROM Sheets WHERE SpreadsheetId in ('abc', 'zyw') (or = / in)
        /// to
        ///   SELECT * FROM Sheets WHERE SpreadSheetId = 'abc';
        ///   SELECT * FROM Sheets WHERE SpreadSheetId = 'zyw';
        /// </summary>
        private SQLQuery[] SplitBySpreadsheetId(SQLQuery query) {
            SQLQuery[] queries = null;
            SqlParser parser = query.GetQuery();
            // Only selects on the Sheets table are split; any other statement returns null and
            // runs as it is.
            if (parser.GetStatementType() == StatementType.SELECT && xa.wp(query.GetQuery().GetStatement().GetTableName(), "Sheets")) {
                SqlQueryStatement select = query.GetQuery().GetSelect();
                if (select.GetCriteria() != null) {
                    PIQ<string> spreadIds = new PIQ<string>();
                    StatementHelper.H(select.GetCriteria(), spreadIds, "SpreadSheetId");
                    // Each SpreadSheetId collected from the criteria becomes its own query. Quotes
                    // are doubled so the id remains one string literal.
                    if (spreadIds.qK() > 0) {
                        queries = new SQLQuery[spreadIds.qK()];
                        for (int index = 0; index < spreadIds.qK(); index++) {
                            string spreadId = spreadIds.nV(index);
                            queries[index] = new SQLQuery(SqlParser.Parse("SELECT * FROM Sheets WHERE SpreadSheetId='" + (spreadId == null ? null : spreadId.Replace("'", "''")) + "'"), 1);
                        }
                        return queries;
                    }
                }
            }
            // A return of null means the query is not split.
            return null;
        }
    }
}
