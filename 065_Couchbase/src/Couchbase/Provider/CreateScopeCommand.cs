using System;

namespace Couchbase.Provider {
	// Create scope command. Uses console to create scope.
	internal class CreateScopeCommand : ClusterCommandBase, IResultHandler, IExecutionContext {
		private string scopeName; // scope name
		private bool found = false;
		
		// Not applicable
		public string GetScopeInfoXml() {
			string no = "";
			return no;
		}
		public void CreateScope(QueryConnection conn) {
			SetContext(conn);
			RequireSetting("CreateScope", "bucket");
			RequireSetting("CreateScope", "name");
			
			ResponseHandler handler = new ResponseHandler(conn);
			string collBucket = conn.Qu("bucket");
			string collName = conn.Qu("name");
			
			// Create the scope
			string path = "/pools/default/buckets/"+StringUtils.Ow(collBucket)+"/scopes";
			ItemList<string> names = new ItemList<string>();
			names.Add("name");
			ItemList<string> values = new ItemList<string>();
			values.Add(collName);
			SendRequest("POST", path, names, values, handler);

			// This API currently can return before the scope is fully initialized
			// in REST. So we'll do a GET for the scope which
			// will 404 until it times out, or is initialized
			object waitLock = new object();
			string scopesPath = "/pools/default/buckets/" + StringUtils.Ow(conn.Qu("bucket")) + "/scopes";
			scopeName = collName;
			
			int timeout = StringUtils.ns(conn.Qu("Timeout"), 60) * (1000);
			long endTime = ArrayUtils.h() + timeout;
			
			while (timeout <= 0 || ArrayUtils.h() <= endTime) {
				handler = new ResponseHandler(conn);
				handler.EnableOutput(true);
				SendRequest("GET", scopesPath, null, null, handler);
				found = false;
				
				ExpressionWalker walker = new ExpressionWalker(conn);
				walker.F(true);
				walker.V((IExecutionContext)this);
				walker.t(false);
				walker.o("/scopes");
				walker.i(handler.GetOutput());
				walker.d();
				
				if (found) {
					break;
				} else {
					try {
						StringUtils.q(waitLock, 500);
					} catch (Exception) {}
				}
			}
			
			if (!found) {
				throw new CouchbaseException("Couchbase", "Timed out while waiting for scope to be initialized.");
			}

			// Flush metadata
			conn.QS().Mx("*");
			
			conn.TQ("success", "true");
			conn.Qz();
		}
		// Handle incoming callback results
		public void OnScopeStatus(QueryConnection conn) {
			QueryOptions collMD = conn.QS();
			bool failed = !scopeName.Equals(collMD.MI("name"));
			if (!failed) {
				// found it
				found = true;
			}
		}
	}
}
