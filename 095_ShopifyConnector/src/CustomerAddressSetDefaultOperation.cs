/*
 * Makes one address a customer's default with a PUT that has no body, sent to
 * customers/{customerid}/addresses/{customeraddressid}/default.json under the shopurl value.
 * Complete then gives nlc.CH the pair Success and OK.
 */
using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class CustomerAddressSetDefaultOperation : 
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

			string customeraddressid = nlc.Wv("customeraddressid");
			string customerid = nlc.Wv("customerid");
			// The customer id is checked before the address id, and both errors name the column
			// Id. Customer 7 with address 9 yields "customers/7/addresses/9/default.json".
			if (StringUtil.wy(customerid)) throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Column {0} is required", new string[]{"Id"}));
			if (StringUtil.wy(customeraddressid)) throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Column {0} is required", new string[]{"Id"}));

			String requestType="PUT";
			string url = nlc.Wv("shopurl")+StringUtil.Pv("customers/{0}/addresses/{1}/default.json", new string[]{customerid,customeraddressid});
				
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
