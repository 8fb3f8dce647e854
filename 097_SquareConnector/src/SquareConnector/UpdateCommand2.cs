using cuZ;

using EvdeFen.Sql;
using System.Data.Common;

namespace SquareConnector
{
	internal class UpdateCommand2 : SquareQueryBase, IOperationHandler, IResponseHandler
	{
		
		private string currencyCode=null;
		private string priceAmount=null;
		public void Execute(RequestContext context)
		{
			// On the first pass a conditional step is queued that re-enters this handler, and it
			// returns; the actual update runs on the later pass.
			if(!ConditionalStep.tX(context.Hc()))
			{
				context.Hu(new ConditionalStep(this,true));
				return;
			}
			this.Prepare(context);
			string modifierListUrl;
			string url;
			this.ValidatePinRequired();
			this.QueryState.tI();
			string body=this.BuildBody();
			if(KeywordRegistry.vX(TableName,"ModifierOptions"))
			{
				string id=KeywordRegistry.vC(TypeMapper.oq(this.SqlQuery.GetStatement().GetCriteria(),"Id"),null);
				this.ReadPriceColumns();
				// These flags are true when exactly one of Amount and CurrencyCode was set. The
				// GET that fills the other one runs only in that case, and the payload is then
				// rebuilt below.
				bool isMofierIdField=!KeywordRegistry.mK(this.priceAmount) && KeywordRegistry.mK(this.currencyCode);
				bool isMofierPriceAmountField=KeywordRegistry.mK(this.priceAmount) && !KeywordRegistry.mK(this.currencyCode);
				if(isMofierIdField || isMofierPriceAmountField)
				{
					modifierListUrl=this.BaseUrlV1+this.LocationIdValue+"/modifier-lists/"+KeywordRegistry.vC(TypeMapper.oq(this.SqlQuery.GetStatement().GetCriteria(),"ModifierListId"),null);
					this.RequestSettings.Bm("url", modifierListUrl);
					this.RequestSettings.Bm("repeatElementXpath","/json/modifier_options/");
					this.RequestSettings.Bm("requesttype", "GET");
	 				ResultRow[] modifierOption=this.RequestContext.BQ(new ApiRequestRunner(),this.RequestSettings);
					foreach (ResultRow it in modifierOption) 
					{	
						// Matches on Id and stops at the first match, filling only the field the
						// statement left empty. If none matches, the statement's values are kept.
						if(KeywordRegistry.vX(it.HX("Id"),id))
						{
							if(isMofierPriceAmountField) this.priceAmount=it.HX("price_money_amount");  
							if(isMofierIdField) this.currencyCode=it.HX("price_money_currency_code"); 
							break;
						}
					}
					body=this.BuildPayload(this.priceAmount,this.currencyCode);
				}
				this.RequestSettings.Bm("xPath","/json");
			}	

			url=this.BaseUrl()+this.QueryState.Y();
			this.RequestSettings.Bm("url", url);
			this.RequestSettings.Bm("postdata", body);
			// Catalog tables update through POST, and all other tables use PUT.
			this.RequestSettings.Bm("requesttype", KeywordRegistry.r(this.TableName,"catalog",true)?"POST":"PUT");
			this.RequestSettings.Bm("oauthaccesstoken", this.Connection.GetConnectionProperty("oauthaccesstoken"));
			// The answer is the changed row: the answer as a whole (a catalog table's list path
			// would find no row in it), for Customers the single-item XPath when one is configured.
			this.RequestSettings.Bm("xpath","/json");
			this.RequestSettings.Bm("repeatElementXpath","/json");
			if(KeywordRegistry.vX(TableName,"Customers"))
			{
				if(!KeywordRegistry.mK(this.RequestSettings.HX("XPathSingle")))
				{
					this.RequestSettings.Bm("xpath",this.RequestSettings.HX("XPathSingle"));
				}
			}
			this.RequestContext.vR(new ApiRequestRunner(),this.RequestSettings,this);

		}
		
		public string GetBody()
		{
			 string result=null;
			 return result;
		}
        
        public void nd(ResultRow m)
        {
            if(KeywordRegistry.vX(this.TableName,"refunds"))
            {
                // Refund responses get their key columns filled so the updated row can be
                // identified.
                this.ApplyKeys(m);
            }
            if(KeywordRegistry.vX(this.TableName,"ModifierOptions"))
            {
                m.Bm("ModifierListId",m.HX("modifier_list_id"));
            }
            this.RequestContext.AJ();
        }
        
        
        /// <summary>
        /// Reads Amount and CurrencyCode from the SET list. A column that is absent leaves its
        /// field unchanged, and a null value becomes "".
        /// </summary>
        private void ReadPriceColumns()
		{
			foreach(SqlColumn column in this.SqlQuery.GetStatement().GetColumns())
			{
				if(KeywordRegistry.vX("Amount",column.GetColumnName()))
				{
					this.priceAmount=column.GetValueExpr().Evaluate().GetValueAsString("");
				}
				if(KeywordRegistry.vX("CurrencyCode",column.GetColumnName()))
				{
					this.currencyCode=column.GetValueExpr().Evaluate().GetValueAsString("");
				}
			}
		}
	}
}
