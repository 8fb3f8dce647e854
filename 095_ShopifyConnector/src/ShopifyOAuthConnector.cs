/*
 * Sets up OAuth against the shop named by the ShopUrl connection property. BeginExecution stores
 * the connection and settings in h and t, then builds the authorize and access-token addresses,
 * and only then calls the base class. SetShopUrl reads h and t, so it needs BeginExecution to have
 * run first.
 */
namespace ShopifyConnector {
    internal class ShopifyOAuthConnector : AuthenticatedConnectorBase {
        public override void ConfigureConnection(IRequestContext context, EvdeFen.Sql.IDataConnection connection, DataRecord settings) {
            base.ConfigureConnection(context, connection, settings);
            this.F = "YOUR_APP_ID";
            this.x = "YOUR_APP_SECRET";
            // cki is only ever set to true here and is never cleared.
            if (StringUtil.xf(settings.WJ("IsEvdeFenApp"), false)) {
                cki = true;
            }
        }
        public override void BeginExecution(IRequestContext context, EvdeFen.Sql.IDataConnection connection, DataRecord settings) {
            h = connection;
            t = settings;
            // Set the authorize and access url values to contact Shopify
            SetOAuthUrls();
            // Call parent implementation
            base.BeginExecution(context, connection, settings);
        }
        public override void SetShopUrl() {
            string url = h.GetConnectionProperty("ShopUrl");
            // A slash is added only when ShopUrl lacks one, so 'shop/' and 'shop' both end up with
            // a single slash before the admin API path.
            url = url + (url.EndsWith("/") ? "" : "/") + "admin/api/2021-10/";
            t.vr("ShopUrl", url);
        }
        private void SetOAuthUrls() {
            ckh = AuthenticatedConnectorBase.AuthMode.OAuth;
            string url = h.GetConnectionProperty("ShopUrl");
            if (!url.EndsWith("/")) {
                url += "/";
            }
            G = url + "admin/oauth/authorize";
            A = url + "admin/oauth/access_token";
        }
    }
}
