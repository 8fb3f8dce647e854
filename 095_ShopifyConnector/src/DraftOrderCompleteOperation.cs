/*
 * Completes a draft order with a PUT that has no body, sent to draft_orders/{id}/complete.json
 * under the shopurl value, using this object as the handler. Complete then gives nlc.CH the pair
 * Success and OK.
 */
using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class DraftOrderCompleteOperation : 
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

			string draftOrderId = nlc.Wv("id");
			if (StringUtil.wy(draftOrderId)) throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Column {0} is required", new string[]{"Id"}));
			// The paymentpending input goes through StringUtil.xf with false as the default
			// argument.
			bool isPaymentPending = StringUtil.xf(nlc.Wv("paymentpending"), false);

			String requestType="PUT";
			string url = nlc.Wv("shopurl")+StringUtil.Pv("draft_orders/{0}/complete.json", new string[]{draftOrderId});
			// Only when the flag is true is the query string added, so id 5 yields
			// "draft_orders/5/complete.json?payment_pending=true".
			if (isPaymentPending) url+="?payment_pending=true";
				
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
