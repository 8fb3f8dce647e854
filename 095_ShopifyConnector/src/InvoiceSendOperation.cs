using System;

namespace ShopifyConnector {
	//    INTEGRATION PROCEDURES     //
	
	
	
	internal class InvoiceSendOperation : 
			IActionHandler, 
			IOperation
	{
		protected internal IRequestContext context;

		public string GetTag(){
			String pOut=null;
			return pOut;
		}
		
		/// <summary>
		/// This map is static and shared by all instances, and every Execute writes both entries
		/// into it again.
		/// </summary>
		private static Dictionary2<string, InvoiceTemplate> templates = new Dictionary2<string, InvoiceTemplate>();
				
		private sealed class InvoiceTemplate
		{
			public string resourceElement;
			public string urlFormat;

			public InvoiceTemplate(string resourceElement, string urlFormat)
			{
				this.resourceElement=resourceElement;
				this.urlFormat=urlFormat;
			}
		}

		public InvoiceSendOperation()
		{
		}
		
		public void Execute(IRequestContext nlc){
			context=nlc;

			//DRAFT ORDER And CUSTOMER Only
			templates.h("invoice", new InvoiceTemplate("draft_order_invoice", "draft_orders/{0}/send_invoice.json"));
			templates.h("invite", new InvoiceTemplate("customer_invite", "customers/{0}/send_invite.json"));

			string resourceId = nlc.Wv("id");
			if (StringUtil.wy(resourceId)) throw ShopifyExceptionFactory.Create("500", StringUtil.Pv("Column {0} is required", new string[]{"Id"}));

			InvoiceTemplate resource=null;

			//If ThisId is for a CustomerId, it needs to use the customer Api,  the SendInvoice query only works for draft Order Ids, and returns
			//For customer :: {"errors":["draft_order This id could not be found"]}

			//OperationName determines whether the integration is being used for SendCustomerInvite or SendDraftOrderInvoice
			if(StringUtil.xy(context.Wv("operationname"), "SendInvite")) {
				resource = templates.I("invite");
			} else {
				resource = templates.I("invoice");
			}
				
			String from = nlc.Wv("from");
			String to = nlc.Wv("to");
			String bcc = nlc.Wv("bcc");
			String subject = nlc.Wv("subject");
			String customMessage = nlc.Wv("customMessage");
				
			String url = nlc.Wv("shopurl")+StringUtil.Pv(resource.urlFormat, new string[] { resourceId });
			JsonBuilder json = new JsonBuilder();
			if(!StringUtil.wy(to)) json.u("/json/"+resource.resourceElement+"/to", to, JsonFormatter<JsonFormat>.Q);
			if(!StringUtil.wy(from)) json.u("/json/"+resource.resourceElement+"/from", from, JsonFormatter<JsonFormat>.Q);
			if(!StringUtil.wy(bcc)){
				// bcc is written as a JSON array, one item per comma-separated address.
				json.u("/json/"+resource.resourceElement+"/bcc", "", JsonFormatter<JsonFormat>.aix); //Create the array 
				int bccCounter = 0;
				String[] bccEmails = StringUtil.Pq(bcc, ",");
				foreach(String emails in bccEmails)json.u("/json/"+resource.resourceElement+"/bcc["+bccCounter++ +"]", emails, JsonFormatter<JsonFormat>.Q);
			}
			if(!StringUtil.wy(subject)) json.u("/json/"+resource.resourceElement+"/subject", subject, JsonFormatter<JsonFormat>.Q);
			if(!StringUtil.wy(customMessage)) json.u("/json/"+resource.resourceElement+"/custom_message", customMessage, JsonFormatter<JsonFormat>.Q); 
			// With no fields set the body still holds an empty resource element.
			if(json.ToString().Length==0)
				json.u("/json/"+resource.resourceElement, "", JsonFormatter<JsonFormat>.g); //Empty json body will be used to send

			new ShopifyRestRequest().Send(nlc, json.ToString(), "POST", url, "/json", this);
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
