/*
 * Creates an order through a remote orders endpoint and, when AutoCharge is set, follows it with a
 * charge request to a transactions endpoint. Execute gathers the request values, builds the order
 * JSON with BuildOrderJson and AddAggregateItems, and sends it with this handler as the callback.
 * HandleResponse keeps the order id and total from the order reply, which BuildTransactionJson
 * later reads for the charge. The isOrderResponse flag tells HandleResponse which of the two
 * replies it is handling.
 */
using System;
using EvdeFen.Sql;

namespace SquareConnector{
	internal class CreateOrderHandler:IOperationHandler,IRequestHandler	{

		/// <summary>
		/// Set only when the AutoCharge value matches "true" through vX; it decides whether a
		/// second request is sent.
		/// </summary>
		private bool autoCharge=false;
		private RequestContext context=null;
		private ConnectionWrapper connection=null;
		private ResultRow parameters=null;
		/// <summary>
		/// This and the two fields below are filled only by HandleResponse from the order reply and
		/// are read by BuildTransactionJson.
		/// </summary>
		private string totalAmount=null;
		private string totalCurrency=null;
		private string orderId=null;
		private string cardNonce=null;
		private string customerCardId=null;
		private string customerId=null;
		/// <summary>
		/// Starts true and is flipped just before the transaction request, so the next reply goes
		/// to the charge branch of HandleResponse.
		/// </summary>
		private bool isOrderResponse=true;

		protected internal ParamInfoSet orderParams=null;
		/// <summary>
		/// Shared by BuildOrderJson and AddAggregateItems, which both write into it before it is
		/// serialized.
		/// </summary>
		protected internal JsonBuilder orderBody=new JsonBuilder();

		public void Execute(RequestContext context){
			this.context=context;
			this.connection=(ConnectionWrapper)context.Hy("connection");
			this.parameters=context.Hz();
			orderParams=TypeMapper.f(context,"CreateOrder");
			KeywordRegistry.Hr(context.Hc(),parameters,false);
			string ordersUrl=context.Hv("BASE_API_URL")+"orders";
			if(!KeywordRegistry.mK(parameters.HX("AutoCharge")) && KeywordRegistry.vX(parameters.HX("AutoCharge"),"true")){
				autoCharge=true;
			}
			if(!KeywordRegistry.mK(parameters.HX("CardNonce"))){
				cardNonce=parameters.HX("CardNonce");
			}
			if(!KeywordRegistry.mK(parameters.HX("CustomerCardId"))){
				customerCardId=parameters.HX("CustomerCardId");
			}
			if(!KeywordRegistry.mK(parameters.HX("CustomerId"))){
				customerId=parameters.HX("CustomerId");
			}
			if(autoCharge){
				// Following its error text, autocharge needs CardNonce, or else both CustomerId
				// and CustomerCardId; the check runs before any request is sent.
				if(KeywordRegistry.mK(cardNonce) && (KeywordRegistry.mK(customerId) || KeywordRegistry.mK(customerCardId))){
					throw ErrorFactory.s("","You must specify either CardNonce or (CustomerCardId and CustomerId) in order to use the autocharge feature.",new object[0]);
				}
			}
			// The order body is built here, so every parameter read above has been taken first.
			new ApiRequestRunner().SendRequest(context,"POST",ordersUrl,BuildOrderJson(),this);
			if(autoCharge){
				string transactionsUrl=context.Hv("BASE_API_URL")+"transactions";
				// Must change before the second send, otherwise the transaction reply would be
				// read as an order reply.
				isOrderResponse=false;
				new ApiRequestRunner().SendRequest(context,"POST",transactionsUrl,BuildTransactionJson(),this);
			}
		}

		private string BuildOrderJson(){
			string[] taxFields=new string[]{
				"OrderTaxAmountMoneyAmount",
				"OrderTaxAmountMoneyCurrency",
				"OrderTaxAppliedMoneyAmount",
				"OrderTaxAppliedMoneyCurrency",
				"OrderTaxCatalogObjectId",
				"OrderTaxName",
				"OrderTaxPercentage",
				"OrderTaxScope",
				"OrderTaxType",
				"OrderTaxUID"
			};
			string[] discountFields= new string[]{
				"OrderDiscountAmountMoneyAmount",
				"OrderDiscountAmountMoneyCurrency",
				"OrderDiscountAppliedMoneyAmount",
				"OrderDiscountAppliedMoneyCurrency",
				"OrderDiscountCatalogObjectId",
				"OrderDiscountName",
				"OrderDiscountPercentage",
				"OrderDiscountScope",
				"OrderDiscountType",
				"OrderDiscountUID"
			};
			for(int i=0;i<orderParams.U();i++){
				var paramInfo=orderParams.x(i);
				// Only input-direction parameters for which context.Hd returns a count above zero
				// add anything to the body.
				if(paramInfo.GetParamType()==(int)System.Data.ParameterDirection.Input && context.Hd(paramInfo.GetParameterName())>0){
					// Tax and discount fields are written one by one only while the matching
					// OrderTaxes or OrderDiscounts value passes the mK check.
					if(KeywordRegistry.HO(taxFields,paramInfo.GetParameterName(),true) && KeywordRegistry.mK(context.Hv("OrderTaxes"))){
						orderBody.i("/json/"+paramInfo.GetExtraInfo("other:internalname"),context.Hv(paramInfo.GetParameterName()),TypeMapper.ok(paramInfo.GetDataType(),FieldTypes<FieldType>.A));
					}else if(KeywordRegistry.HO(discountFields,paramInfo.GetParameterName(),true) && KeywordRegistry.mK(context.Hv("OrderDiscounts"))){
						orderBody.i("/json/"+paramInfo.GetExtraInfo("other:internalname"),context.Hv(paramInfo.GetParameterName()),TypeMapper.ok(paramInfo.GetDataType(),FieldTypes<FieldType>.A));
					}else{
						string value=context.Hv(paramInfo.GetParameterName());
						// Parameters marked other:aggregate either take the OrderItemPostData
						// value (OrderLineItems) or are expanded row by row.
						if(!KeywordRegistry.mK(paramInfo.GetExtraInfo("other:aggregate"))){
							if(KeywordRegistry.vX(paramInfo.GetParameterName(),"OrderLineItems")){
								orderBody.i("/json/"+paramInfo.GetExtraInfo("other:internalname"),parameters.HX("OrderItemPostData"),FieldTypes<FieldType>.apb);
							}else{
								AddAggregateItems(value);
							}
						}else{
							orderBody.i("/json/"+paramInfo.GetExtraInfo("other:internalname"),value,TypeMapper.ok(paramInfo.GetDataType(),FieldTypes<FieldType>.A));
						}
					}
				}	
			}
			string body=orderBody.ToString();
			return body;
		}

		private void AddAggregateItems(string aggregate){
			try{
				// Each parsed row becomes one array element in the body.
				ResultRow[] rows=ocP.c(this.connection.vI(),aggregate,aggregate,"",true,true);
				for(int index =0;index<rows.Length;index++){
					ResultRow row=rows[index];
					foreach(EvdeFen.Sql.SpParameterInfo spInfo in orderParams.M()){
						if(!KeywordRegistry.mK(row.HX(spInfo.GetParameterName()))){
							// The index goes into the path, e.g. for the third row Hy gets the
							// internal name with "[0]" and "[2]".
							orderBody.i("/json/"+KeywordRegistry.Hy(spInfo.GetExtraInfo("other:internalname"),"[0]","["+index+"]"),row.HX(spInfo.GetParameterName()),TypeMapper.ok(spInfo.GetDataType(),FieldTypes<FieldType>.A));
						}
					}
				}
			}catch(Exception ex){
				// Any failure in parsing or writing is rethrown wrapped in
				// ConnectorWrapperException.
				throw new ConnectorWrapperException(ex);
			}
		}

		private string BuildTransactionJson(){
			JsonBuilder json= new JsonBuilder();
			json.i("/json/idempotency_key",KeywordRegistry.U(),FieldTypes<FieldType>.A);
			// The amount uses field type K, while every other value here uses A.
			json.i("/json/amount_money/amount",totalAmount,FieldTypes<FieldType>.K);
			json.i("/json/amount_money/currency",totalCurrency,FieldTypes<FieldType>.A);
			json.i("/json/order_id",orderId,FieldTypes<FieldType>.A);
			// Card fields are added only when present, so the body carries whichever payment
			// source Execute accepted.
			if(!KeywordRegistry.mK(cardNonce)){
				json.i("/json/card_nonce",cardNonce,FieldTypes<FieldType>.A);
			}
			if(!KeywordRegistry.mK(customerCardId)){
				json.i("/json/customer_card_id",customerCardId,FieldTypes<FieldType>.A);
			}
			if(!KeywordRegistry.mK(customerId)){
				json.i("/json/customer_id",customerId,FieldTypes<FieldType>.A);
			}
			string body=json.ToString();
			return body;
		}

		public void HandleResponse(RequestContext context){
			ResultRow row;
			if(isOrderResponse){
				row=context.Hm();
				orderId=row.HX("order_id");
				totalAmount=row.HX("order_total_money_amount");
				totalCurrency=row.HX("order_total_money_currency");
				// Without autocharge the order reply is final: the output row reports Charged
				// false and context.AJ is called. With autocharge, output waits for the
				// transaction reply.
				if(!autoCharge){
					context.Hm().Hc(new SettingsDictionary());
					context.Hm().Hm(new ChangeValueList());
					context.Hm().Bm("Success","true");
					context.Hm().Bm("OrderId",orderId);
					context.Hm().Bm("Charged","false");
					context.AJ();
				}
			}else{
				// The transaction reply produces output with the orderId kept from the earlier
				// order reply.
				row=context.Hm();
				string transactionId=row.HX("transaction_id");
				context.Hm().Hc(new SettingsDictionary());
				context.Hm().Hm(new ChangeValueList());
				context.Hm().Bm("Success","true");
				context.Hm().Bm("OrderId",orderId);
				context.Hm().Bm("Charged","true");
				context.Hm().Bm("TransactionId",transactionId);
				context.AJ();
			}
		}

		public void OnResponse(ResultList<ResultRow> results){
		}

		public string GetBody(){
			string body=null;
			return body;
		}

		public CreateOrderHandler(){
		}
    }
}
