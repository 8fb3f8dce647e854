/*
 * Downloads a bulk operation's JSONL result file with a GET, parsing it as jsonl. The URL comes
 * from the constructor, and ProductMetaFieldsTable passes the one BulkQueryRunner.Execute returns.
 * When a PagedBulkQuery is supplied, its collected field paths and its other:bulkXPath configure
 * the request builder. Otherwise the builder is given /json alone.
 */
namespace ShopifyConnector
{
  internal class JsonlDownloader : IActionHandler
    {
        private readonly PagedBulkQuery bulkQuery;
        private readonly string position;

        public JsonlDownloader(string query, PagedBulkQuery queryExe) {
            bulkQuery = queryExe;
            position = query;
        }

        public void Qg(IRequestContext a) {
            DownloadJsonl(a);
        }

        public string Qt() {
            return GetDisplayName();
        }

        public void DownloadJsonl(IRequestContext a) {
            JsonlRequestBuilder httpRequestDetail = new JsonlRequestBuilder(a);

            httpRequestDetail.m("jsonl");
            httpRequestDetail.I(JsonlRequestBuilder.r);

            if (bulkQuery != null) { 

                httpRequestDetail.gg(bulkQuery.GetClauses());
                httpRequestDetail.y(StringUtil.xo(bulkQuery.GetTableInfo().GetExtraInfo("other:bulkXPath"), "/json"));

            } else {
                
                // for queries of our own making
                httpRequestDetail.y("/json");
            }

            ConnectionInfo connection = (ConnectionInfo) a.Wr("connection");
            var httpJector = ShopifyHelper.CreateGraphQlRequest(connection);
            // The request comes from CreateGraphQlRequest for its auth headers, and position, the
            // URL passed to the constructor, is then handed to YX.
            httpJector.YX(position);

            new WebRequestHandler(httpJector, httpRequestDetail).SendGet();

        }

        public string GetDisplayName() {
            string ret = null;
            return ret;
        }
    }
}
