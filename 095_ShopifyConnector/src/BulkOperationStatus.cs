/*
 * Holds the state of the shop's current bulk operation as read from one poll response. ReadStatus
 * overwrites the flags and URLs on every call. BulkQueryRunner loops while IsRunning stays true,
 * then asks GetResultUrl for the file to download.
 */
namespace ShopifyConnector
{
	internal class BulkOperationStatus : IQueryDecorator
	{
		/// <summary>
		/// Starts true so that the first poll in BulkQueryRunner's loop runs before any status has
		/// been read.
		/// </summary>
		bool runnning = true;
		bool completed = false;
        string errorCode;
        string bulkOperationUrl;
        string partialDataUrl;
        string operationId;

		public void F(IRequestContext a) {
			ReadStatus(a);
		}

		public void ReadStatus(IRequestContext a) {
			DataRecord rootObj = a.WO();
			var status = rootObj.WJ("data.currentBulkOperation.status");

			completed = StringUtil.xy("COMPLETED", status);
			runnning = StringUtil.xy("RUNNING", status);
			bulkOperationUrl = rootObj.WJ("data.currentBulkOperation.url");
			partialDataUrl = rootObj.WJ("data.currentBulkOperation.partialDataUrl");
			operationId = StringUtil.xo(this.operationId, rootObj.WJ("data.currentBulkOperation.id"));

			if (StringUtil.xy("FAILED", status)) {
				// errorCode is read only for a FAILED status, so otherwise it keeps its earlier
				// value.
				errorCode = rootObj.WJ("data.currentBulkOperation.errorCode");
			}
		}

		/// <summary>
		/// A completed job with a URL yields the full result. Otherwise a partial-data URL is used
		/// when present. With neither, an error naming the operation id and errorCode is thrown.
		/// </summary>
		public string GetResultUrl() {
			if (completed && !StringUtil.wy(bulkOperationUrl)) {
				return bulkOperationUrl;
			} else if (!StringUtil.wy(partialDataUrl)) {
				return partialDataUrl;
			} else {
				throw ShopifyExceptionFactory.Create("500", "Error executing Shopify Bulk Operation '{0}'! {1}", new object[] { operationId, errorCode });
			}
		}

		public bool IsRunning()
		{
			var retVal = runnning;
			return retVal;
		}
	}
}
