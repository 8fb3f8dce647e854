/*
 * Asks for a customer's account activation URL with a POST to
 * customers/{customerid}/account_activation_url.json. In Complete, the account_activation_url
 * value is read through nlc.WO().WJ before the ra and rg calls on the same WO result, and is then
 * given to nlc.CH as AccountActivationUrl.
 */
using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class CustomerAccountActivationOperation : 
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

			string customerId = nlc.Wv("customerid");
			// The check reads the customerid input but the error names the column Id; it throws
			// before any request is made.
			if (StringUtil.wy(customerId)) throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Column {0} is required", new string[]{"Id"}));

			String requestType="POST";
			string url = nlc.Wv("shopurl")+StringUtil.Pv("customers/{0}/account_activation_url.json", new string[]{customerId});
				
			new ShopifyRestRequest().Send(nlc, null, requestType, url, "/json", this);
		}

		public void Complete(IRequestContext nlc) {
			string url = nlc.WO().WJ("account_activation_url");

			nlc.WO().ra(new StringMap());
			nlc.WO().rg(new JsonSerializer());

			nlc.CH("AccountActivationUrl", url);
			
			nlc.Wx();
		}

		public void OnError(ItemList<DataRecord> records) {
			
		}
		
	}
}
