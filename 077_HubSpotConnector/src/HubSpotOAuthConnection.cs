/*
 * Sets up the OAuth connection: Connect fills the authorize and token endpoints and the default
 * client values, sets v when both oauthclientid and oauthclientsecret pass the Qj test, and then
 * defers to ConnectionBase.Connect.
 */
namespace HubSpotConnector {
    using EvdeFen.Sql;

    internal class HubSpotOAuthConnection : ConnectionBase {
        public override void Connect(ActionContext c, IDataConnection d, ResultRow f) {
            this.V = "https://app.hubspot.com/oauth/authorize";
            this.p = "https://api.hubapi.com/oauth/v1/token";
            this.J = "YOUR_OAUTH_CLIENT_ID";
            this.dgs = "YOUR_OAUTH_CLIENT_SECRET";
            bool g = !StringHelper.Qj(d.GetConnectionProperty("oauthclientid"))
                || !StringHelper.Qj(d.GetConnectionProperty("oauthclientsecret"));

            if (!g) {
                this.v = true;
            }

            this.dgq = default(ConnectionBase.AuthMode);
            base.Connect(c, d, f);
        }

        public override void RegisterParameters() {
            this.X("PageSize");
            this.X("UseDisplayNames");
            this.X("UseSimpleNames");
            this.X("Archived");
            this.X("ExpandAssociations");
            this.C("NumberColumnMode", "DOUBLE,DECIMAL,STRING");
            // retrystatuscodes is registered with "500" among its arguments.
            this.X("retrystatuscodes", false, null, false, "500");
        }
    }
}
