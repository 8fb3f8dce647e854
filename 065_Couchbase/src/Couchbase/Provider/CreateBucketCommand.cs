using System;

namespace Couchbase.Provider {
	// Create bucket command. Uses console to create bucket.
	internal class CreateBucketCommand : ClusterCommandBase, IResultHandler, IExecutionContext {
		// The array of parameters that absolutely need to be sent
		private static string[] RequiredParams = {"name", "authType", "bucketType", "ramQuotaMB"};
		// The array of parameters that can be sent
		private static string[] OptionalParams = {"evictionPolicy", "flushEnabled",
				"parallelDBAndViewCompaction", "replicaIndex", "replicaNumber",
				"threadsNumber", "compressionMode", "conflictResolutionType"};
		
		// Not applicable
		public string GetCreateBucketInfoXml() {
			string no = "";
			return no;
		}
		public void CreateBucket(QueryConnection conn) {
			SetContext(conn);
			
			ResponseHandler handler = new ResponseHandler(conn);
			
			// Validate inputs
			ItemList<string> names = new ItemList<string>();
			ItemList<string> values = new ItemList<string>();
			foreach (string param in RequiredParams) {
				RequireSetting("CreateBucket", param);
				names.Add(param);
				values.Add(conn.Qu(param));
			}
			
			string authT = conn.Qu("authType");
			if (authT.Equals("sasl")) {
				string saslPass = conn.Qu("saslPassword");
				if (!StringUtils.Oj(saslPass)) {
					names.Add("saslPassword");
					values.Add(saslPass);
				}
			} else {
				string proxyPort = conn.Qu("bucketProxyPort");
				if (!StringUtils.Oj(proxyPort)) {
					names.Add("proxyPort");
					values.Add(proxyPort);
				}
			}
			
			// Optional inputs
			foreach (string param in OptionalParams) {
				string value = conn.Qu(param);
				if (!StringUtils.Oj(value)) {
					names.Add(param);
					values.Add(value);
				}
			}
			
			SendRequest("POST", "/pools/default/buckets", names, values, handler);
			
			// This API currently can return before the bucket is fully initialized
			// in REST. So we'll do a GET for bucket which
			// will 404 until it times out, or is initialized
			object waitLock = new object();
			string bucketPath = "/pools/default/buckets/" + StringUtils.Ow(conn.Qu("name"));
			
			int timeout = StringUtils.ns(conn.Qu("Timeout"), 60) * (1000);
			long endTime = ArrayUtils.h() + timeout;
			
			while (timeout <= 0 || ArrayUtils.h() <= endTime) {
				handler = new ResponseHandler(conn);
				handler.EnableOutput(true);
				SendRequest("GET", bucketPath, null, null, handler);
				readyNodes = 0;
				
				// Parse the response and count the nodes
				// that report a status for the bucket
				ExpressionWalker walker = new ExpressionWalker(conn);
				walker.F(true);
				walker.V((IExecutionContext)this);
				walker.t(false);
				walker.o("/nodes");
				walker.i(handler.GetOutput());
				walker.d();
				
				if (readyNodes > 0) {
					break;
				} else {
					try {
						StringUtils.q(waitLock, 500);
					} catch (Exception) {}
				}
			}
			
			if (readyNodes == 0) {
				throw new CouchbaseException("Couchbase", "Timed out while waiting for bucket to be initialized.");
			}

			// Flush metadata
			conn.QS().Mx("*");
			
			conn.TQ("success", "true");
			conn.Qz();
		}
		// Handle incoming callback results
		public void OnBucketStatus(QueryConnection conn) {
			bool noStatus = StringUtils.Oj(conn.QS().MI("status"));
			if (noStatus) {
				// no status for this node
			} else {
				// bucket has a status on this node, so we're done
				readyNodes++;
			}
		}
		
		// A counter to be incremented to check whether
		// the poller is done.
		private int readyNodes = 0;
	}
}
