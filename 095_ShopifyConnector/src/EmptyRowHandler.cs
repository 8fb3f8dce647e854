/*
 * Acts only on rows whose Is_Empty_Row column, which PaginationTracker writes, is read as true;
 * PreProcess does nothing.
 */
namespace ShopifyConnector {
    internal class EmptyRowHandler : QueryStage, IQueryDecorator {
        public void PreProcess(QueryContext context) {
        }
        /** 
         * <p>Removes the empty-row found from non-operation exposed arrays.</p>
         */
        public override void F(IRequestContext context) {
            if (StringUtil.xf(context.WO().WJ("Is_Empty_Row"), true)) {
                context.Wx();
            }
        }
    }
}
