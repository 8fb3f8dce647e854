/*
 * Starts a bulk query and waits for it to finish. The constructor wraps the given selection in a
 * bulkOperationRunQuery mutation. Execute posts it, with this object as the decorator, so
 * ReadJobState captures the returned id, status and user errors. It then polls
 * currentBulkOperation through a BulkOperationStatus until it stops running, and returns the
 * result file URL. Throttle errors are checked after the start request and after each poll.
 */
namespace ShopifyConnector
{
	internal class BulkQueryRunner : IQueryDecorator
	{
		private readonly ThrottleStatusTracker tracker;
		private readonly string payload;
		private string operationId;
		private string status;
		private string userErrors;
		private QueryContext queryContext;

		public BulkQueryRunner(string query) {
			this.tracker = new ThrottleStatusTracker(new EmptyRowHandler());
			JsonBuilder json = new JsonBuilder();
			json.u("/json/query", ShopifyHelper.BuildBulkQuery(query), JsonFormatter<JsonFormat>.Q);
			this.payload = json.ToString();
		}

		public string Execute(IRequestContext a) {
			queryContext = new QueryContext(a);
			HttpRequest request = ShopifyHelper.CreateGraphQlRequest((ConnectionInfo) a.Wr("connection"));
			JsonlRequestBuilder requestDetail = new JsonlRequestBuilder(a);
			requestDetail.e(this);
			requestDetail.y("/json/data/bulkOperationRunQuery/");

			WebRequestHandler handler = new WebRequestHandler(request, requestDetail);
			handler.SetUrl(this.payload);
			handler.SendPost();

			// operationId, status and userErrors are filled by ReadJobState while SendPost runs,
			// so this check must come after the post.
			if (!(StringUtil.wy(userErrors) && !StringUtil.wy(operationId) && !StringUtil.wy(status))) {
				throw ShopifyExceptionFactory.Create("500", "Error creating bulk select job: {0}", new object[] { userErrors });
			}

			if (queryContext.GetLogger() != null) {
				queryContext.GetLogger().Log(2, "[BULKOP]\t", "Bulk operation " + operationId + " status: " + status);
			}

			ErrorPolicy errorPolicy = ShopifyHelper.CreateErrorPolicy();
			ShopifyHelper.CheckThrottle(errorPolicy, queryContext.GetStateStore());

			int delay = 1000;
			BulkOperationStatus operationStatus = new BulkOperationStatus();

			while (operationStatus.IsRunning()) {
				// A fresh handler is built for each poll, but it reuses request, operationStatus
				// and errorPolicy, so the status keeps accumulating in one object.
				WebRequestHandler poll = new WebRequestHandler(request, QueryHelper.CreateResponse(a, operationStatus, null, errorPolicy));
				poll.SetUrl("{\"query\":\"query {currentBulkOperation {id, status, errorCode, createdAt, completedAt, objectCount, fileSize, url, partialDataUrl} }\" }");
				poll.SendPost();

				ShopifyHelper.CheckThrottle(errorPolicy, queryContext.GetStateStore());

				if (operationStatus.IsRunning()) {
					StringUtil.P(new object(), delay);
					// The delay grows by half with truncation on each pass: 1000, 1500, 2250,
					// 3375, then 5062.
					delay = (int)(delay * 1.5);
				}
			}

			return operationStatus.GetResultUrl();
		}

		public void F(IRequestContext a) {
			ReadJobState(a);
		}

		public void ReadJobState(IRequestContext a) {
			// Reset needs queryContext, which Execute assigns before the post that triggers this
			// callback.
			this.tracker.Reset(queryContext);
			operationId = a.WO().WJ("bulkOperation.id");
			status = a.WO().WJ("bulkOperation.status");
			userErrors = a.WO().WJ("usererrors.message");
		}
	}
}
