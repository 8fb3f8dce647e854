/*
 * Sends a GraphQL query for the shop id as a POST. The same ErrorPolicy object goes to the
 * response builder and then to ShopifyHelper.CheckThrottle together with the connection's state
 * store.
 */
using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class ShopInfoOperation : 
			IActionHandler
	{
		public void Execute(IRequestContext nlc)
		{
			QueryContext connection = new QueryContext(nlc);

			//query the shop id
			string query =  QueryHelper.WrapAsJsonQuery("query q{shop {\r\nid\r\n}}");

			ErrorPolicy httpHeaders = ShopifyHelper.CreateErrorPolicy();
			
			WebRequestHandler iContextEventDispatcher = new WebRequestHandler(ShopifyHelper.CreateGraphQlRequest((ConnectionInfo) connection.GetConnection()), QueryHelper.CreateResponse(nlc, null, null, (QueryOptions) httpHeaders));
			
			iContextEventDispatcher.SetUrl(query);
			iContextEventDispatcher.SendPost();

			// Runs only after SendPost returns, so it sees the policy object as it stood after the
			// request.
			ShopifyHelper.CheckThrottle(httpHeaders, connection.GetStateStore());
		}

		
		public string GetTag(){
			// Returns an empty string, while the other operations return null.
			String pOut = "";
			
			return pOut;
		}
		
	}
}
