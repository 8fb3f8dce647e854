using System;

namespace Couchbase.Provider {
	// Create collection command. Uses console to create collection.
	internal class CreateCollectionCommand : ClusterCommandBase, IResultHandler, IExecutionContext {
		private string scopeName; // required scope name
		private string collectionName; // required collection name
		private bool found = false; // whether we found the collection
		
		// Not applicable
		public string GetCollectionInfoXml() {
			string no = "";
			return no;
		}
		public void CreateCollection(QueryConnection conn) {
			SetContext(conn);
			RequireSetting("CreateCollection", "bucket");
			RequireSetting("CreateCollection", "scope");
			RequireSetting("CreateCollection", "name");
			
			ResponseHandler handler = new ResponseHandler(conn);
			string collBucket = conn.Qu("bucket");
			string collScope = conn.Qu("scope");
			string collName = conn.Qu("name");
			
			
			// Create the collection
			string path = "/pools/default/buckets/"+StringUtils.Ow(collBucket)+"/scopes/"+StringUtils.Ow(collScope)+"/collections";
			ItemList<string> names = new ItemList<string>();
			names.Add("name");
			ItemList<string> values = new ItemList<string>();
			values.Add(collName);
			SendRequest("POST", path, names, values, handler);
			
			// This API currently can return before the collection is fully initialized
			// in REST. So we'll do a GET for the collection which
			// will 404 until it times out, or is initialized
			object waitLock = new object();
			string scopesPath = "/pools/default/buckets/" + StringUtils.Ow(conn.Qu("bucket")) + "/scopes";
			scopeName = collScope;
			collectionName = collName;
			
			ColumnInfoMap thePaths = new ColumnInfoMap();
			thePaths.B("/scopes/collections/name", "collection");
			thePaths.B("/scopes/name", "scope");
			ItemList<string> pathList = new ItemList<string>();
			pathList.Add("/scopes");
			pathList.Add("/scopes/collections");
			
			int timeout = StringUtils.ns(conn.Qu("Timeout"), 60) * (1000);
			long endTime = ArrayUtils.h() + timeout;
			
			while (timeout <= 0 || ArrayUtils.h() <= endTime) {
				handler = new ResponseHandler(conn);
				handler.EnableOutput(true);
				SendRequest("GET", scopesPath, null, null, handler);
				found = false;
				
				ExpressionWalker walker = new ExpressionWalker(conn);
				walker.C(thePaths);
				walker.V((IExecutionContext)this);
				walker.t(false);
				walker.e(pathList);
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
				throw new CouchbaseException("Couchbase", "Timed out while waiting for collection to be initialized.");
			}

			// Flush metadata
			conn.QS().Mx("*");
			
			conn.TQ("success", "true");
			conn.Qz();
		}
		// Handle incoming callback results
		public void OnCollectionStatus(QueryConnection conn) {
			QueryOptions collMD = conn.QS();
			bool failed = !scopeName.Equals(collMD.MI("scope")) ||
				!collectionName.Equals(collMD.MI("collection"));
			if (!failed) {
				// found it
				found = true;
			}
		}
	}
}
