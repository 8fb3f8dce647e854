/*
 * Copies a connection's OAuth, API key and data center settings into the parameters that a
 * MailChimp request starts from. ApplyConnectionProperties reads each property from the
 * MailChimpConnection stored under "connection" in the execution context, and passes to og only
 * those that StringUtil.oN does not flag. The data center is resolved in this order: the explicit
 * property, the value kept in _persist_datacenter, the part of the API key after its last '-', and
 * then a lookup with the access token. A data center worked out this way is written back to the
 * connection, so later calls take the cheaper branch.
 */
namespace MailChimpConnector {
	using System;
	using System.Linq;
	/// <summary>
	/// Provides a set of static methods to facilitate common provider operations.
	/// </summary>
	internal class ConnectionParameterBuilder {
		/// <summary>
		/// Moves common connection properties into the Properties collection for the call to MailChimp given the specified connection.
		/// </summary>
		public static void ApplyConnectionProperties(ExecutionContext context, RequestParameters parameters) {
			MailChimpConnection connection = (MailChimpConnection)context.gK("connection");
			
			string accessToken = "";
			string apiKey = "";
			
			// isEmpty is reused for every check below, and og is called for a property only when
			// oN returns false for it.
			bool isEmpty = StringUtil.oN(connection.GetConnectionProperty("oauthclientid"));
			if (!isEmpty) {
				parameters.og("client_id", connection.GetConnectionProperty("oauthclientid"));
			}
			isEmpty = StringUtil.oN(connection.GetConnectionProperty("oauthclientsecret"));
			if (!isEmpty) {
				parameters.og("client_secret", connection.GetConnectionProperty("oauthclientsecret"));
			}
			isEmpty = StringUtil.oN(connection.GetConnectionProperty("oauthaccesstoken"));
			if (!isEmpty) {
				// accessToken and apiKey are kept for the data center fallback further down.
				accessToken = connection.GetConnectionProperty("oauthaccesstoken");
				parameters.og("oauthaccesstoken", accessToken);
			}
			isEmpty = StringUtil.oN(connection.GetConnectionProperty("OAuthLaunchBrowserCmd"));
			if (!isEmpty) {
				parameters.og("launch_browser_cmd", connection.GetConnectionProperty("OAuthLaunchBrowserCmd"));
			}
			isEmpty = StringUtil.oN(connection.GetConnectionProperty("callbackurl"));
			if (!isEmpty) {
				parameters.og("callbackurl", connection.GetConnectionProperty("callbackurl"));
			}
			isEmpty = StringUtil.oN(connection.GetConnectionProperty("apikey"));
			if (!isEmpty) {
				apiKey = connection.GetConnectionProperty("apikey");
				parameters.og("apikey", apiKey);
			}
			
			// A data center of "None", as compared by Yb, counts as unset and sends resolution on
			// to the fallbacks.
			isEmpty = StringUtil.oN(connection.GetConnectionProperty("datacenter"))
				|| StringUtil.Yb("None", connection.GetConnectionProperty("datacenter"));
			if (!isEmpty) {
				parameters.og("datacenter", connection.GetConnectionProperty("datacenter"));
			} else {
				isEmpty = StringUtil.oN(connection.GetConnectionProperty("_persist_datacenter"));
				if (!isEmpty) {
					parameters.og("datacenter", connection.GetConnectionProperty("_persist_datacenter"));
				} else {
					string dataCenter = "";
					isEmpty = StringUtil.oN(apiKey);
					if (!isEmpty) {
						// Here isEmpty holds whether the key contains '-', so a key without one
						// throws. Otherwise StringHelper.c gets the position just after the last
						// '-': for "abc-xyz" the last '-' is at index 3, so the position is 4.
						isEmpty = !(apiKey.IndexOf('-') == -1);
						if (!isEmpty) {
							throw new MailChimpException("MailChimpError", "Failed to get data center from API key.");
						}
						
						dataCenter = StringHelper.c(apiKey, apiKey.LastIndexOf('-') + 1);
					} else {
						isEmpty = StringUtil.oN(accessToken);
						if (!isEmpty) {
							dataCenter = MailChimpApiBase.GetDataCenter(context, accessToken);
						}
					}
					isEmpty = StringUtil.oN(dataCenter);
					if (!isEmpty) {
						// Storing the result on the connection means the next call takes the
						// _persist_datacenter branch and skips the GetDataCenter lookup.
						connection.SetConnectionProperty("_persist_datacenter", dataCenter);
						parameters.og("datacenter", dataCenter);
					}
				}
			}
			
			// Unlike the properties above, this key is passed on whether or not the connection
			// property is set.
			parameters.og("TransactionalAPIkey", connection.GetConnectionProperty("transactionalapikey"));
			
			CriteriaHelper.b(parameters, connection);
		}
	}
}
