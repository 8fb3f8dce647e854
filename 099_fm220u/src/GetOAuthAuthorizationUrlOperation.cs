/*
 * Builds the OAuth authorization URL from the settings loaded off the context, stores it under
 * url, and then calls jT.
 */
namespace fm220u {
	internal class GetOAuthAuthorizationUrlOperation: IProviderOperation {
		public string Dz() {
			return "";
		}
		public void DU(OperationContext c) {
			OAuthSettings oauth = OAuthSettings.XS(c);
			string url = OAuthRequests.Q(oauth, c, true);
			c.FM("url", url);
			c.jT();
		}
	}
}
