/*
 * Builds the OAuth authorization request. i takes the resource from K and loads the app's values
 * into AzureAdSignIn unless the connection's OAuthGrantType is CLIENT. It then sets V and the
 * prompt parameter and finally calls J with the settings.
 */
namespace ehp220I {
    using System;
    using EvdeFen.ADO;
    using EvdeFen.Sql;

    class AuthorizationUrlBuilder : IOperation {
        public void i(OperationContext operation, OAuthApp app) {
            NamedValues settings;
            settings = app.mr(operation);
            EvdeFen.Sql.IDataConnection tenant;
            tenant = (EvdeFen.Sql.IDataConnection) operation.wp("connection");

            string resource;
            resource = K(tenant, app);

            AzureAdSignIn oauth;
            oauth = new AzureAdSignIn(resource, settings);
            // Only the connection's OAuthGrantType is read here; a GrantType setting has no effect
            // on this path.
            if(!(FS.iS(tenant.GetConnectionProperty("OAuthGrantType")) == false && FS.SG(tenant.GetConnectionProperty("OAuthGrantType"), "CLIENT"))) {
                oauth.f = app.i();
                oauth.ctd = app.H();
            }
            oauth.V = FS.Su(settings.wD("iscdataapp"), FS.Su(settings.wD("UseEvdeFenCallback"), false));

            string prompt;
            prompt = settings.wD("prompt");
            // An empty prompt becomes select_account, and the value is lower-cased before it is
            // stored as param:prompt.
            if(FS.iS(prompt))
            {
                prompt = "select_account";
            }
            settings.Uw("param:prompt", prompt.ToLower());

            oauth.J(operation, settings);
        }

        public virtual string K(EvdeFen.Sql.IDataConnection tenant, OAuthApp app) {
            string resource;
            resource = app.ma();
            return resource;
        }

        public virtual void kZ(OperationContext operation) {

        }

        public string rX() {
            string result = "";
            return result;
        }
    }
}
