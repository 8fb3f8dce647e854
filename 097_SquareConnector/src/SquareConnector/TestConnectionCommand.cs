/*
 * Tests a connection with one small GET, sent only when testConnectionLocationId is "true";
 * otherwise Execute does nothing after Prepare. With API version v1 and no LocationId it throws
 * error 500. Version v1 queries settlements?limit=1, and other versions query payments?limit=1.
 */
using cuZ;

using EvdeFen.Sql;

namespace SquareConnector
{
	internal class TestConnectionCommand : SquareQueryBase, IOperationHandler
	{
		
		
		public void Execute(RequestContext context)
		{
			this.Prepare(context);
			string url;
			if(KeywordRegistry.vX(this.RequestSettings.HX("testConnectionLocationId"),"true"))
			{
				if(KeywordRegistry.vX(this.ApiVersion,"v1") && KeywordRegistry.mK(this.RequestSettings.HX("LocationId")))
				{
					throw ErrorFactory.s("500","LocationId is needed to execute the query.");
				}
				url = KeywordRegistry.vX(this.ApiVersion,"v1")?this.BuildUrl("settlements")+"settlements?limit=1":this.BaseUrl()+"payments?limit=1";
				this.RequestSettings.Bm("requesttype","GET");
				this.RequestSettings.Bm("url",url);
				context.BQ(new ApiRequestRunner(),this.RequestSettings);
			}
		}
		
		public string GetBody()
		{
			 string result=null;
			 return result;
		}
		
	}
}
