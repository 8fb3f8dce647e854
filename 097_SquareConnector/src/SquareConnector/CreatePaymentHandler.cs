/*
 * Charges a payment by POSTing to the transactions path of the base URL. Execute reads the
 * operation parameters, fills fieldMap with one entry per supported input, builds the JSON body
 * from it and passes itself to ApiRequestRunner as the handler. HandleResponse then turns the
 * reply row into Success and TransactionId output. fieldMap exists only between InitFieldMap and
 * BuildRequestJson, which clears and drops it, so the two must run in that order on each call.
 */
namespace SquareConnector{ 
	internal class CreatePaymentHandler :IOperationHandler,IRequestHandler	{

		/// <summary>
		/// Each entry holds three strings: the parameter name, the JSON path in the body, and the
		/// field-type code as text, which BuildRequestJson parses back to an int.
		/// </summary>
		private ItemList<string[]> fieldMap;
		private ResultRow parameters;

		public void Execute(RequestContext context){
			this.parameters=context.Hz();
			KeywordRegistry.Hr(context.Hc(),this.parameters,false);
			// "transactions" is appended directly to BASE_API_URL with no separator added here.
			string url=context.Hv("BASE_API_URL")+"transactions";
			this.InitFieldMap();
			new ApiRequestRunner().SendRequest(context,"POST",url,this.BuildRequestJson(),this);
		}

		private void InitFieldMap(){
			this.fieldMap=new ItemList<string[]>();
			// Every entry uses type A except AmountMoney (K) and DelayCapture (x). Supporting a
			// new parameter means adding one row here with its path and type.
			this.fieldMap.Add(new string[]{"IdempotencyKey","/json/idempotency_key",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"AmountMoney","/json/amount_money/amount",KeywordRegistry.mr(FieldTypes<FieldType>.K)});
			this.fieldMap.Add(new string[]{"AmountMoneyCurrency","/json/amount_money/currency",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"CardNonce","/json/card_nonce",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"CustomerCardId","/json/customer_card_id",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"DelayCapture","/json/delay_capture",KeywordRegistry.mr(FieldTypes<FieldType>.x)});
			this.fieldMap.Add(new string[]{"ReferenceId","/json/reference_id",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"Note","/json/note",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"CustomerId","/json/customer_id",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			// Billing and shipping parameters map to the same set of sub-fields under
			// billing_address and shipping_address.
			this.fieldMap.Add(new string[]{"BillingAddressLine1","/json/billing_address/address_line_1",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressLine2","/json/billing_address/address_line_2",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressLine3","/json/billing_address/address_line_3",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressLocality","/json/billing_address/locality",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressSubLocality","/json/billing_address/sublocality",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressSubLocality2","/json/billing_address/sublocality_2",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressSubLocality3","/json/billing_address/sublocality_3",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressAdministrativeDistrictLevel1","/json/billing_address/administrative_district_level_1",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressAdministrativeDistrictLevel2","/json/billing_address/administrative_district_level_2",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressAdministrativeDistrictLevel3","/json/billing_address/administrative_district_level_3",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressPostalCode","/json/billing_address/postal_code",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressCountry","/json/billing_address/country",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressFirstName","/json/billing_address/first_name",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressLastName","/json/billing_address/last_name",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BillingAddressOrganization","/json/billing_address/organization",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressLine1","/json/shipping_address/address_line_1",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressLine2","/json/shipping_address/address_line_2",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressLine3","/json/shipping_address/address_line_3",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressLocality","/json/shipping_address/locality",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressSubLocality","/json/shipping_address/sublocality",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressSubLocality2","/json/shipping_address/sublocality_2",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressSubLocality3","/json/shipping_address/sublocality_3",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressAdministrativeDistrictLevel1","/json/shipping_address/administrative_district_level_1",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressAdministrativeDistrictLevel2","/json/shipping_address/administrative_district_level_2",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressAdministrativeDistrictLevel3","/json/shipping_address/administrative_district_level_3",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressPostalCode","/json/shipping_address/postal_code",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressCountry","/json/shipping_address/country",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressFirstName","/json/shipping_address/first_name",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressLastName","/json/shipping_address/last_name",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"ShippingAddressOrganization","/json/shipping_address/organization",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"BuyerEmailAddress","/json/buyer_email_address",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
			this.fieldMap.Add(new string[]{"OrderId","/json/order_id",KeywordRegistry.mr(FieldTypes<FieldType>.A)});
		}

		private string BuildRequestJson(){
			JsonBuilder json=new JsonBuilder();
			string[] field;
			foreach(object item in this.fieldMap){
				field=(string[])(item);
				// Only parameters that pass the mK check are written. For example, Note "gift"
				// becomes /json/note "gift".
				if(!KeywordRegistry.mK(this.parameters.HX(field[0]))){
					json.i(field[1],this.parameters.HX(field[0]),int.Parse(field[2]));
				}
			}
			// DelayCapture is sent as false when the caller gives none.
			if(KeywordRegistry.mK(this.parameters.HX("DelayCapture"))){
				json.i("/json/delay_capture","false",FieldTypes<FieldType>.x);
			}
			// When the caller supplies no IdempotencyKey, a value from KeywordRegistry.U is used
			// instead.
			if(KeywordRegistry.mK(this.parameters.HX("IdempotencyKey"))){
				json.i("/json/idempotency_key",KeywordRegistry.U(),FieldTypes<FieldType>.A);
			}
			// After this, fieldMap is null, so calling BuildRequestJson again without InitFieldMap
			// would throw a NullReferenceException in the foreach.
			this.fieldMap.Clear();
			this.fieldMap=null;
			string body=json.ToString();
			return body;
		}

		public void HandleResponse(RequestContext context){
			// The reply's id becomes TransactionId in a fresh output row with Success set to true.
			string transactionId=context.Hm().HX("id");
			context.Hm().Hc(new SettingsDictionary());
			context.Hm().Hm(new ChangeValueList());
			context.Hm().Bm("Success","true");
			context.Hm().Bm("TransactionId",transactionId); 
			context.AJ();
		}

		public void OnResponse(ResultList<ResultRow> results){
		}

		public string GetBody(){
			string body=null;
			return body;
		}

		public CreatePaymentHandler(){
		}
    }
}
