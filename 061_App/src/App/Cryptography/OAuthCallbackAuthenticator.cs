/*
 * Extends the Azure OAuth options for callback flows. CreateOAuthOptions takes the base result
 * and, for every scheme, gives FP useEvdeFenCallback "true" and oauthendpointversion "2.0". It
 * then adds a scope from context.QG, or else from the connection. GetTokenUrl and GetScope return
 * an empty string rather than the base null.
 */
using EvdeFen.Sql;


namespace App.Cryptography {
	//class OAuthCallbackAuthenticator
	internal class OAuthCallbackAuthenticator : AzureAuthenticator
	{
		public OAuthCallbackAuthenticator() {}

		public OAuthCallbackAuthenticator(string propertyName) {
			AuthUrlProperty = propertyName;
		}
		
		public override BatchRequestItem CreateOAuthOptions(IRequestContext context) {
			BatchRequestItem theReturn = base.CreateOAuthOptions(context);
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)context.Qe("connection");
			string oauthgranttype = connection.GetConnectionProperty("oauthgranttype");
			theReturn.FP("useEvdeFenCallback", "true");
			theReturn.FP("oauthendpointversion", "2.0");
			// The request context's scope is preferred, and when neither source passes the lp
			// check, this method adds no scope of its own.
			if(!StringHelper2.lp(context.QG("scope"))) {
				theReturn.FP("scope", context.QG("scope"));
			}
			else if(!StringHelper2.lp(connection.GetConnectionProperty("scope"))) {
				theReturn.FP("scope", connection.GetConnectionProperty("scope"));
			}
			return theReturn;
		}

		public override string GetTokenUrl() {
			string theReturn = "";
			return theReturn;
		}
		
		public override string GetScope() {
			string theReturn = "";
			return theReturn;
		}
			
		protected internal string AuthUrlProperty = "AuthURL";
	} //'class OAuthCallbackAuthenticator
} //'namespace App.Cryptography
