using System;
using System.Data.CData.QuickBooksOnline;

namespace rno220O
{
	internal class DisconnectHandler : ServiceOperationBase, IRequestHandler
	{

		public void br(OperationContext rSet) // execute
		{
			U = rSet;
			ServiceOperationBase.HttpExchange response = new ServiceOperationBase.HttpExchange(U.jj());
			try
			{
				Disconnect(response);
			}
			catch (System.Exception ex) {
				/// This will catch an authorization exception and not report the error
				/// disconnecting from QuickBooks Online
				if (dK.KZ(ex).Contains("400")) {
					EvdeFen.Sql.ILogger logger = ((aC)U.jh("connection")).GetLogger();
					if(logger != null)
						logger.LogException(2, "300", ex);
					U.qh("success", "false");
					U.jP();
				}
				else
					throw new OperationException(dK.KZ(ex));
			}
			finally
			{
				response.V();
			}
		}

		private void Disconnect(ServiceOperationBase.HttpExchange response)
		{
			string nextr = "";
			H(true);
			// This is the url to QBO.
			string baseUrl = "https://appcenter.intuit.com";
			bool retry = true;
			NamedValueMap headers = new NamedValueMap();
			string connectionUri = null;
			if (!dK.jV(U.jd("secret_key"))) {
				connectionUri = baseUrl + "/api/v1/connection/disconnect";
				nextr = u(response, "GET", connectionUri, headers,
					U.jd("qbedition"), "", retry);

				XmlEventParser p = new XmlEventParser();
				try
				{
					p.ts(nextr);
					p.tP("/PlatformResponse/ErrorCode");
					if (!"0".Equals(p.a()))
					{
						p.tP("/PlatformResponse/ErrorMessage");
						throw new OperationException(p.a());
					}
				}
				catch (System.Exception ex) {
					if(!dK.KZ(ex).Contains("OAuth Token rejected"))
						throw new OperationException(ex);
				}
			}
			else {
				// This is the regular disconnect with client ID and client secret
				connectionUri = "https://developer.api.intuit.com/v2/oauth2/tokens/revoke";
				response.p.ho("Basic " + dK.KN(U.jd("client_id")+":"+U.jd("client_secret")));
				response.p.hF("application/json");
				response.p.Lr(connectionUri);
				response.E.D("{ \"token\": \"" + U.jd("token") + "\" }");
				response.E.m();
			}

			U.qh("success","true");

			U.jP();

		} // Disconnect

		public string bt()
		{
			return "";
		}

	} // DisconnectHandler
} // rno220O
