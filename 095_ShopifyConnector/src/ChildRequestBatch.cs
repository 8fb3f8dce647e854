/*
 * Runs one ShopifyRestRequest for the stored record through context.CJ when Run is called and
 * keeps the returned array. GetResults returns null until Run has finished, and GetResultList
 * always returns null.
 */
namespace ShopifyConnector {
    internal class ChildRequestBatch : so {
        private readonly DataRecord record;
        private readonly IRequestContext context;
        private DataRecord[] results;
        public ChildRequestBatch(IRequestContext context, DataRecord record) {
            this.context = context;
            this.record = record;
        }
        public void Run() {
            results = context.CJ((IActionHandler) new ShopifyRestRequest(), record);
        }
        public DataRecord[] GetResults() {
            return results;
        }
        public ItemList<DataRecord> GetResultList() {
            return null;
        }
    }
}
