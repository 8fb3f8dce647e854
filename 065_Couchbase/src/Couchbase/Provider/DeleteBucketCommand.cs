namespace Couchbase.Provider {
	// Delete bucket command. Uses console to delete bucket.
	internal class DeleteBucketCommand : ClusterCommandBase, IResultHandler {
		// Not applicable
		public string GetDeleteBucketInfoXml() {
			string no = "";
			return no;
		}
		public void DeleteBucket(QueryConnection conn) {
			SetContext(conn);
			
			// Validate inputs
			RequireSetting("DeleteBucket", "name");
			ResponseHandler handler = new ResponseHandler(conn);
			
			// Need name
			string bName = conn.Qu("name");
			
			SendRequest("DELETE", "/pools/default/buckets/" + StringUtils.Ow(bName),
					null, null, handler);
			
			conn.TQ("success", "true");
			conn.Qz();
		}
	}
}
