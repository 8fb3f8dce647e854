using cuZ;

using EvdeFen.Sql;
using System.Data.Common;
using EvdeFen;

using EvdeFen.Sql;

namespace SquareConnector
{
	internal class ItemFeeDeleteCommand : IOperationHandler
	{
		
		/// <summary>
		/// Sends a body-less DELETE to items/{itemId}/fees/{feeId}. Result is set to "true" once the
		/// send returns.
		/// </summary>
		public void Execute(RequestContext context)
		{
			string itemId = context.Hc().HX("itemId");
			string feeId = context.Hc().HX("feeId");
			// Empty ids are not checked here and produce a malformed path.
			string url = context.Hv("BASE_API_URL")+"items/"+itemId+"/fees/"+feeId;

			new ApiRequestRunner().SendRequest(context,"DELETE",url,null,null);

			context.Hm().Bm("Result", "true");
            
			context.AJ();
		}

		public string GetBody()
		{
			 string result=null;
			 return result;
		}
	}
}
