namespace ShopifyConnector {
    /// <summary>
    /// Marks each element on a paginated child path with how deep pagination reached, and marks
    /// each repeat element with whether it held any content.
    /// </summary>
    internal class PaginationTracker : PagedGraphQlReaderBase {
        private readonly string repeatElementPath;
        private readonly ItemList<string> paginatedPaths;
        private bool inRepeatElement = false;
        private bool isEmptyRow = true;
        private int depthIndex = 0;
        private bool trackDepth = false;
        private bool childPathFound = false;
        public PaginationTracker(IRequestContext context, ItemList<string> paths, string repeatPath) : base(context) {
            this.paginatedPaths = paths;
            repeatElementPath = repeatPath;
            trackDepth = paths != null;
        }
        /** 
         * <p>Event fired when a child element is read. Tracks the paginated child paths and the repeat element.</p>
         */
        public override void ProcessRecord(string child) {
            base.ProcessRecord(child);
            // Advances one depth each time the next listed paginated path is entered, so
            // depthIndex counts how many nested paginated paths are open.
            if (trackDepth && !akd && !akc && depthIndex < this.paginatedPaths.vH() && xP.w(((JsonlRequestBuilder)this).A.f(), "/json/data/" + this.paginatedPaths.CW(depthIndex))) {
                // use to keep track of if child paginiated path was found
                childPathFound = false;
                depthIndex++;
            }
            // A repeat event opens the repeat element; any later child read inside it means the
            // row is not empty.
            if (akc && xP.w(ajq.ToString(), repeatElementPath)) {
                // used to capture a repeat event
                inRepeatElement = true;
            } else if (inRepeatElement && isEmptyRow && xP.w(((JsonlRequestBuilder)this).A.f(), repeatElementPath)) {
                // indicates that the crudRepeatElement is not empty
                isEmptyRow = false;
            }
        }
        /** 
         * <p>Event fired when the parser leaves a child element. Adds the pagination depth and empty row information.</p>
         */
        public override void FinishRecord(string child) {
            base.FinishRecord(child);
            // Only the first close of the current depth's path writes a depth column, because
            // childPathFound blocks later closes until a deeper path is entered.
            if (trackDepth && !childPathFound && depthIndex - 1 >= 0 && depthIndex - 1 < this.paginatedPaths.vH() && xP.w(((JsonlRequestBuilder)this).A.f(), "/json/data/" + this.paginatedPaths.CW(depthIndex - 1))) {
                childPathFound = true;
                // With a single paginated path, an empty row gets no depth column, so it cannot
                // pull the next page.
                if (this.paginatedPaths.vH() != 1 || !isEmptyRow) {
                    try {
                        ((JsonlRequestBuilder)this).A.c(((JsonlRequestBuilder)this).A.f() + "/" + "Pagination_Depth", "Pagination_Depth", StringUtil.wL(depthIndex));
                    } catch (ApiException ex) {
                        ((iq)this).o = ex;
                    }
                }
            }
            if (inRepeatElement && xP.w(((JsonlRequestBuilder)this).A.f(), repeatElementPath)) {
                // the crudRepeatElement is being closed
                try {
                    ((JsonlRequestBuilder)this).A.c(repeatElementPath + "/Is_Empty_Row", "Is_Empty_Row", StringUtil.wA(isEmptyRow));
                } catch (ApiException ex) {
                    ((iq)this).o = ex;
                }
                // Reset before the next repeat element so one row's state never leaks into the
                // next.
                inRepeatElement = false;
                // set to default true, because its checked always and set if text or attributes present
                isEmptyRow = true;
            }
        }
    }
}
