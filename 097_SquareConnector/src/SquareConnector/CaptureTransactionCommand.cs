/*
 * Sends a POST with no body to BASE_API_URL + transactions/<TransactionId>/capture, then sets
 * Success to true. The base value must end with a slash, because nothing is added between the
 * parts.
 */
using cuZ;

using EvdeFen.Sql;
using System.Data.Common;
using EvdeFen;

using EvdeFen.Sql;

namespace SquareConnector
{
	internal class CaptureTransactionCommand : IOperationHandler
	{
		
		public string GetBody()
		{
			 string result=null;
			 return result;
		}
		
		public void Execute(RequestContext context)
		{
			string url = context.Hv("BASE_API_URL")+"transactions/"+context.Hv("TransactionId")+"/capture";

			new ApiRequestRunner().SendRequest(context,"POST",url,null,null);

			context.Hm().HK(null);
			context.Hm().Bm("Success","true");
            
			context.AJ();
		}
	}
}
