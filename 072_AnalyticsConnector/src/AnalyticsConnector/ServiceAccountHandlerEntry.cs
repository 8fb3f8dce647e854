/*
 * Runs JwtAuthenticator.Authenticate with a new ServiceAccountHandler; GetBody returns null.
 */
namespace AnalyticsConnector
{
	internal class ServiceAccountHandlerEntry : IAnalyticsCommand
	{

		public string GetBody()
		{
			string body = null;
			return body;
		}


		public void Execute(IExecutionContext context)
		{
			JwtAuthenticator.Authenticate(context, new ServiceAccountHandler());
		}
	}
}
