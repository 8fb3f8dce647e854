/*
 * Sets up the shop connection. It uses header authentication, maps ShopUrl to the url property,
 * and derives the OAuth authorize and token endpoints from ShopUrl. It also stores authscheme as
 * oauth or accesstoken, which ShopifyHelper.ApplyAuthHeaders reads to choose the token property.
 */
using EvdeFen.Sql;

namespace ShopifyConnector
{
	internal class ShopifyConnection : AuthenticatedConnectorBase
	{

		public ShopifyConnection() {
			ckh = AuthMode.Header;
		}

		public override void ks(IRequestContext a, IDataConnection b, DataRecord properties) {
			InitializeConnection(a, b, properties);
		}

		public override void kx(IRequestContext a, IDataConnection d, DataRecord f) {
			OpenConnection(a, d, f);
		}

		public override void Ov() {
			SetAuthScheme();
		}

		protected internal override string Op(string key) {
			return MapPropertyName(key);
		}

		protected internal override string vY(string instanceUrl, bool authorizeUrl) {
			return BuildGraphQlUrl(instanceUrl, authorizeUrl);
		}

		public void InitializeConnection(IRequestContext a, IDataConnection b, DataRecord properties) {

			base.ks(a, b, properties);

            F = "YOUR_CLIENT_ID";
            x = "YOUR_CLIENT_SECRET";

            if (StringUtil.xf(properties.WJ("IsEvdeFenApp"), false)) {
				this.cki = true;
			}
		}

		public void OpenConnection(IRequestContext a, IDataConnection d, DataRecord f)
		{
			h = d;
			t = f;

			// config reads ShopUrl and calls EndsWith on it, so this step must come first.
			kD("ShopUrl", true, true);

			config();

			base.kx(a, d, f);
		}


		public void SetAuthScheme()
		{
			// ckh is set to Header by the constructor and again in config, so oauth is what these
			// paths store.
			if (ckh == AuthMode.Header) {
				t.vr("authscheme", "oauth");
			}
			else {
				t.vr("authscheme", "accesstoken");
			}

			L("MaxPointsPerCall", false);
		}

		protected internal string MapPropertyName(string key)
		{
			if (key.Equals("ShopUrl"))
				return "url";
			else
				return base.Op(key);
		}

		protected internal string BuildGraphQlUrl(string instanceUrl, bool authorizeUrl) {
			if (authorizeUrl) {
				var shopUrl = base.vY(instanceUrl, true);
				// Only the authorize URL gets the GraphQL path. A shop URL with or without a
				// trailing slash ends up with exactly one slash before admin.
				return shopUrl + (shopUrl.EndsWith("/") ? "" : "/") + "admin/api/2021-10/graphql.json";
			}

			return base.vY(instanceUrl, authorizeUrl);
		}

		private void config() {

			ckh = AuthMode.Header;
			string shopURL = h.GetConnectionProperty("ShopUrl");
			// A shop URL without a trailing slash gets one, so both endpoint URLs have a single
			// slash before admin.
			if (!shopURL.EndsWith("/")) { shopURL += "/"; }

			G = shopURL + "admin/oauth/authorize";
			A = shopURL + "admin/oauth/access_token";
		}
	}
}
