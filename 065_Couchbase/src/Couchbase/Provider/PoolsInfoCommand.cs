namespace Couchbase.Provider {
	// Implementation of info command
	internal class PoolsInfoCommand : ClusterCommandBase, IExecutionContext, IResultHandler {
		// Describes the output of the command
		public string GetPoolsInfoXml() {
			string info = "<mirorel:info><mirorel:output name='*' desc='' /></mirorel:info>";
			return info;
		}
		
		// Reads the pools info from the server
		public void ReadPools(QueryConnection conn) {
			SetContext(conn);
			
			// Perform GET to get info from server, parse the response, and send it
			// as a single row to the caller
			ResponseHandler handler = new ResponseHandler(conn);
			handler.EnableOutput(true);
			SendRequest("GET", "/pools", null, null, handler);
			
			ExpressionWalker walker = new ExpressionWalker(conn);
			walker.F(true);
			walker.V((IExecutionContext)this);
			walker.t(false);
			walker.o("$");
			walker.i(handler.GetOutput());
			walker.d();
		}
		
		public void WriteSuccess(QueryConnection conn) {
			conn.TQ("success", "true");
			conn.Qz();
		}
	}
}
