/*
 * Finds the deepest nested level that still has pages left and advances that level's page value.
 * ComputeDepth raises the paginationDepth field from each row using a maximum, so the value never
 * drops, and ApplyPagination reads it later. When the depth is zero nothing is advanced. Otherwise
 * the next page or offset value for that depth goes to QueryHelper.UpdatePaginationDepth. Both
 * methods end by calling nextStage.
 */
namespace ShopifyConnector {
    internal class PaginationDepthHandler : QueryStage, IQueryDecorator {
        private readonly QueryStage nextStage;
        private int paginationDepth;
        public void ApplyPagination(QueryContext context) {
            if (paginationDepth > 0) {
                Dictionary2<int, PaginationInfo> infoMap = (Dictionary2<int, PaginationInfo>)ColumnInfoHelper.eL(context.GetStateStore(), "PaginationDepthToPaginationObjectInfoMap");
                if (infoMap != null && infoMap.ContainsKey(paginationDepth)) {
                    Dictionary2<int, string> pageTokens = QueryHelper.GetPageTokens(context.GetStateStore());
                    PaginationInfo info = infoMap.I(paginationDepth);
                    string nextValue = null;
                    // The stored page value must be an integer string, or int.Parse throws.
                    int startValue = int.Parse(info.GetPageValue());
                    int currentValue = StringUtil.xq(pageTokens.I(paginationDepth), startValue);
                    // For example, param name 'page' with current value 3 gives '4'. 'offset' with
                    // current 50 and a stored page size of 50 gives '100'. Any other name leaves
                    // nextValue null.
                    if (info.GetPageParamName().Equals("page")) {
                        nextValue = StringUtil.wL(currentValue + 1);
                    } else if (info.GetPageParamName().Equals("offset")) {
                        // offset pagination advances by the page size stored for this depth
                        Dictionary2<int, int> pageSizes = (Dictionary2<int, int>)ColumnInfoHelper.eL(context.GetStateStore(), "PaginationDepthToPageSizesMap");
                        nextValue = StringUtil.wL(currentValue + pageSizes.I(paginationDepth));
                    }
                    QueryHelper.UpdatePaginationDepth(context, nextValue, paginationDepth);
                }
            }
            // Runs whether or not a depth was applied, so the chain continues even when
            // paginationDepth is zero.
            nextStage.Ev(context);
        }
        public void ComputeDepth(IRequestContext context) {
            DataRecord row = context.WO();
            if (row.WU("*Pagination_Depth").Length > 0) {
                // iterate each generated Depth column to find max value that has had all tables paginated to the end
                string[] depthColumns = row.WU("*Pagination_Depth");
                foreach (string column in depthColumns) {
                    if (!StringUtil.wy(row.WJ(column))) {
                        // For example, depth columns holding 1 and 2 leave paginationDepth at 2,
                        // and values rejected by StringUtil.wy are skipped before parsing.
                        paginationDepth = System.Math.Max(paginationDepth, int.Parse(row.WJ(column)));
                    }
                }
            } else {
                // check for the totalPages_# & currentPages# of each nested repeat element, update max depth if not on last page
                for (int depth = 1; row.Wt("totalPages_" + depth) == 1; depth++) {
                    int totalPages = int.Parse(row.WJ("totalPages_" + depth));
                    int currentPage = int.Parse(row.WJ("currentPage_" + depth));
                    // The loop walks depth 1, 2 and so on while the Wt check on totalPages_<depth>
                    // gives 1. With totalPages_1 = 3, currentPage_1 = 3, totalPages_2 = 5 and
                    // currentPage_2 = 2, only depth 2 counts.
                    if (currentPage < totalPages) {
                        paginationDepth = System.Math.Max(depth, paginationDepth);
                    }
                }
            }
            nextStage.F(context);
        }
    }
}
