/*
 * Reads sheet values for a select. Vs builds the Sheets API url for the range, using the plain
 * values endpoint or, when the select asks for EffectiveFormatBackgroundColor, the grid-data
 * endpoint with a fields filter. VL then pages the result, keeping the row iterator in the
 * StateStore under ITERATOR so that later calls go on reading from it.
 */
using EvdeFen.Sql;

namespace rlo220g {

    /// <summary>
    ///  ResultSet implementation.
    /// </summary>
    internal class SheetSelectOperation : SelectOperationBase {
        protected internal IOperation U;
        protected internal SelectPageState i;
        private int pageSize;
        private StateStore stateStore;

        /// <summary>
        ///  Builds the request url for the sheet range.
        /// </summary>
        public override void Vs() {
            cuh = "https://sheets.googleapis.com/v4/spreadsheets/" + F();
            // Must run before d is built and the url is chosen, because the background color
            // columns decide both.
            CollectBackgroundColorColumns();
            d = SheetRequestBase.I(backgroundColorColumns, t);
            string parameters, fields;
            // Without background colors the values endpoint is used and rows are read from
            // /json/values; otherwise grid data is requested and rows come from
            // /json/sheets/data/rowData.
            if (backgroundColorColumns.F() == 0) {
                cuh += "/values/";
                this.c.F();
                S = "/json/values";
            } else {
                cuh += "?includeGridData=true&ranges=";
                S = "/json/sheets/data/rowData";
            }
            parameters = SheetRequestBase.v(N);
            fields = xa.hh("sheets(data.rowData.values(formattedValue,effectiveFormat.backgroundColor))");
            // The grid form already holds a '?', so fields follows with '&'; the values form adds
            // '?' and the parameters from SheetRequestBase.v. The sheet title is quoted and passed
            // through xa.hh.
            cuh = cuh + "'" + xa.hh(Q()) + "'!" + cuk.H() + ((backgroundColorColumns.F() > 0) ? "&prettyPrint=false&fields=" + fields : "?" + parameters);

            N.qK("range", cuk.H());
        }

        private void CollectBackgroundColorColumns() {
            SqlCollection<SqlColumn> columns = m.GetStatement().GetColumns();
            foreach (SqlColumn column in columns) {
                // Each parameter of an EffectiveFormatBackgroundColor formula is mapped,
                // lowercased, to the formula's lowercased alias; parameters are cast to
                // SqlGeneralColumn.
                if (column is SqlFormulaColumn) {
                    SqlFormulaColumn formula = (SqlFormulaColumn)column;
                    if (xa.wp(column.GetColumnName(), "EffectiveFormatBackgroundColor")) {
                        foreach (SqlExpression parameter in formula.GetParameters()) {
                            string columnName = ((SqlGeneralColumn)parameter).GetColumnName();
                            backgroundColorColumns.j(columnName.ToLower(), formula.GetAlias().ToLower());
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Virtual method to start processing the raw query results.  This includes paging.
        /// </summary>
        public override void VL() {
            pageSize = xa.wS(N.yG("PageSize"), 1000);
            stateStore = (StateStore)((OperationBase)this).F.yc("StateStore");
            i = (SelectPageState)stateStore.hs("ITERATOR");
            // A new iterator is built when none is stored or rows@next is not set; otherwise the
            // stored one goes on from where the last page stopped.
            if (i == null || xa.hw(((OperationBase)this).F.ya("rows@next"))) {
                C();
                if (U == null) {
                    U = d;
                }
                i = new SelectPageState();
                ((OperationBase)this).F.qO("OpSettings", y);
                i.q = ((OperationBase)this).F.qw(U, N);
                int timeout = xa.wS(N.yG("Timeout"), 300);
                i.q.ti(timeout);
                // With the default PageSize of 1000, each T call reads at most 1000 rows and te is
                // given 5000.
                i.q.te(pageSize * 5);
                i.q.ta(1);
                stateStore.pu("ITERATOR", i);
                T();
            } else {
                T();
            }
        }

        public virtual void T() {
            int count = 0;
            try {
                while (i.q.tp() && count < pageSize) {
                    i.q.tn(((OperationBase)this).F);
                    count++;
                }
            } catch (Tn) {
                stateStore.hu("ITERATOR");
                throw;
            }
        }

        /// <summary>
        /// Lowercased source column name to the lowercased alias of its background color formula,
        /// filled by CollectBackgroundColorColumns.
        /// </summary>
        private PZl<string, string> backgroundColorColumns = new PZl<string, string>();
    }
}
