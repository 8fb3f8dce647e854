/*
 * Flags one comment as spam or as not spam with a POST that has no body, sent under the shopurl
 * value through ShopifyRestRequest.Send with this object as the handler. Complete then gives
 * nlc.CH the pair Success and OK.
 */
using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class CommentSpamOperation : 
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
			string spam = nlc.Wv("spam");
			// Only the id is checked here; the spam value only chooses the endpoint below.
			if (StringUtil.wy(commentId)) throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Column {0} is required", new string[]{"id", "spam"}));

			String requestType="POST";
			string url;
			// Only a spam value that passes StringUtil.xy against "yes" takes the spam.json
			// branch. Every other value posts to comments/{id}/not_spam.json.
			if(!StringUtil.xy(spam, "yes")) url = nlc.Wv("shopurl")+StringUtil.Pv("comments/{0}/not_spam.json", new string[]{commentId});
			else url = nlc.Wv("shopurl")+StringUtil.Pv("comments/{0}/spam.json", new string[]{commentId});
			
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
