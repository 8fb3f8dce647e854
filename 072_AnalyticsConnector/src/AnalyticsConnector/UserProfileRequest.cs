/*
 * Fetches the people/me resource with the emailAddresses, names and photos fields, using the
 * bearer token from context. The JSON reply is passed to a ResponseProcessor, which is also given
 * this object through a. MapResponseFields fills a JsonRecord via RQ and sets Emails, Name and
 * PhotoUrl on the context before mU.
 */
namespace AnalyticsConnector
{
	internal class UserProfileRequest : IAnalyticsCommand, IResultSink
	{

		private string peopleApiUrl = "https://people.googleapis.com/v1/people/me?personFields=";

		public string GetBody()
		{
			string body = null;
			return body;
		}


		public void Execute(IExecutionContext context)
		{
			HttpRequestBuilder builder = new HttpRequestBuilder(context.mm());
			builder.t("Bearer " + context.mI("token"));
			builder.Ec("application/json");
			builder.Q().Add("/json/error/message");
			builder.af(peopleApiUrl + ConnectionStringParser2.fQ("emailAddresses,names,photos"));
			HttpRequestSender forward = new HttpRequestSender(builder);
			HttpExecutor executor = new HttpExecutor();
			string response = executor.u(forward, "GET");
			ResponseProcessor processor = new ResponseProcessor(context);
			processor.n("/json");
			processor.a(this);
			processor.F(response, "/json");
		}


		public void MapResponseFields(IExecutionContext context)
		{
			JsonRecord record = context.mx();
			record.mH(true);
			ConnectionStringParser2.RQ(context.ms(), record, false);
			context.ms().mz(new DefaultOptions());
			context.ms().mA(new JsonFieldMap());
			string emails = "";
			for (int i = 0; i < record.mw("emailAddresses.value"); i++)
			{
				// The comma follows every address but the last, so two addresses a and b give
				// "a,b" and none gives an empty string.
				if (i != (record.mw("emailAddresses.value") - 1))
				{
					emails = emails + record.EJ("emailAddresses.value", i) + ",";
				}
				else
				{
					emails += record.EJ("emailAddresses.value", i);
				}

			}

			context.Vx("Emails", emails);
			context.Vx("Name", record.mP("names.displayName"));
			context.Vx("PhotoUrl", record.mP("photos.url"));
			context.mU();
		}
	}
}
