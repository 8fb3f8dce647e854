/*
 * Restores one comment by sending a POST with no body to comments/{id}/restore.json under the
 * shopurl value, with this object as the handler for ShopifyRestRequest.Send; Complete then gives
 * nlc.CH the pair Success and OK.
 */
using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class CommentRestoreOperation : 
			IActionHandler, 
			IOperation
	{
		protected internal IRequestContext context;

		public string GetTag(){
			String pOut=null;
			return pOut;
		}
		
		public void Execute(IRequestContext nlc){
			context=nlc;

			string commentId = nlc.Wv("id");
			// The id check runs before any request, so a failing id throws a 500 ApiException and
			// nothing is sent. An id of 42 yields "comments/42/restore.json".
			if (StringUtil.wy(commentId)) throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Column {0} is required", new string[]{"Id"}));

			String requestType="POST";
			string url = nlc.Wv("shopurl")+StringUtil.Pv("comments/{0}/restore.json", new string[]{commentId});
				
			new ShopifyRestRequest().Send(nlc, null, requestType, url, "/json", this);
		}

		public void Complete(IRequestContext nlc) {
			nlc.WO().ra(new StringMap());
			nlc.WO().rg(new JsonSerializer());

			nlc.CH("Success", "OK");
			
			nlc.Wx();
		}

		public void OnError(ItemList<DataRecord> records) {
			
		}

	}
}
