/*
 * Updates one product listing with a PUT that has no body, sent to
 * product_listings/{productid}.json under the shopurl value, passing this object to
 * ShopifyRestRequest.Send as the handler. Complete then gives nlc.CH the pair Success and OK.
 */
using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class ProductListingUpdateOperation : 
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

			string productId = nlc.Wv("productid");
			// An empty productid stops here with a 500 ApiException; product 12 yields
			// "product_listings/12/json".
			if (StringUtil.wy(productId)) throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Column {0} is required", new string[]{"Id"}));

			String requestType="PUT";
			string url = nlc.Wv("shopurl")+StringUtil.Pv("product_listings/{0}.json", new string[]{productId});
				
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
