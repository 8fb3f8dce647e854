using EvdeFen.Sql;

namespace ehp220I
{
	internal class RefreshOAuthAccessTokenOperation : AccessTokenHandler
	{
		public override void kZ(OperationContext context)
		{
			b(context, new AccountEndpointOAuthApp());
		}
	}
}
