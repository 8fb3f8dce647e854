/*
 * Builds the base OAuth settings, keeps their AccountEndpoint value for ma() and sets the endpoint
 * version to 2.0, so ma() returns null until mr() has run.
 */
using EvdeFen.Sql;

namespace ehp220I
{
	internal class AccountEndpointOAuthApp : OAuthApp
	{


		private string accountEndpoint;


		public override NamedValues mr(OperationContext context)
		{
			NamedValues settings = base.mr(context);
			this.accountEndpoint = settings.wD("AccountEndpoint");
			settings.Uw("oauthendpointversion", "2.0");
			return settings;
		}

		public override string ma()
		{
			return this.accountEndpoint;
		}
	}
}
