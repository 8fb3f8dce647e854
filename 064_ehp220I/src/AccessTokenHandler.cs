/*
 * Prepares the settings for an OAuth token request and hands them to a sign-in object. b reads the
 * connection from the operation context, takes the resource from P, and branches on the
 * connection's authscheme. A managed-identity scheme goes straight to ManagedIdentitySignIn. Every
 * other scheme passes through grant-type checks, prompt and client defaults, an optional SAML_1
 * assertion step and optional certificate settings before AzureAdSignIn.Y runs.
 * processAzureADCertAuthSettings only writes into the shared NamedValues, so it has to run before
 * Y reads them.
 */
namespace ehp220I {
    using System;
    using EvdeFen.ADO;
    using EvdeFen.Sql;

    class AccessTokenHandler : IOperation {
        public virtual void kZ(OperationContext operation) {

        }

        public void b(OperationContext operation, OAuthApp app) {
            NamedValues settings;
            settings = app.mr(operation);
            EvdeFen.Sql.IDataConnection tenant;
            tenant = (EvdeFen.Sql.IDataConnection) operation.wp("connection");
            string resource;
            // Goes through the virtual P, so a subclass can choose a resource other than the app's
            // own.
            resource = this.P(tenant, app);

            string authScheme;
            authScheme = tenant.GetConnectionProperty("authscheme");
            // Managed identity needs only the resource. Returning here skips the prompt,
            // grant-type and certificate handling below.
            if(FS.SG(authScheme, "AzureMSI"))
            {
                settings.Uw("Resource", resource);
                operation.aC(new ManagedIdentitySignIn(), settings);
                return;
            }
            // Service-principal sign-in needs the tenant property AzureAdSignIn.E.
            if(FS.SG("AzureServicePrincipal", authScheme) && FS.iS(tenant.GetConnectionProperty(AzureAdSignIn.E))) {
                throw new Nc("500", "When connecting with AzureServicePrincipal Authentication, the " + AzureAdSignIn.E + " must be specified!");
            }
            
            string oauthGrantType;
            oauthGrantType = settings.wD("GrantType");

            // An empty prompt setting becomes select_account, and the value is always lower-cased
            // before it is stored as the param:prompt request parameter.
            string prompt = settings.wD("prompt");
            if(FS.iS(prompt))
            {
                prompt = "select_account";
            }
            settings.Uw("param:prompt", prompt.ToLower());
            
            // A GrantType set on the operation wins; the connection's OAuthGrantType is used only
            // when that setting is empty.
            if(FS.iS(oauthGrantType))
                oauthGrantType = tenant.GetConnectionProperty("OAuthGrantType");
            if(FS.SG(oauthGrantType, "CLIENT") && FS.iS(tenant.GetConnectionProperty(AzureAdSignIn.E))) {
                throw new Nc("", "When using CLIENT OAuthGrantType, the " + AzureAdSignIn.E + " must be specified!");
            }

            AzureAdSignIn oauth;
            oauth = new AzureAdSignIn(resource, settings);

            // Unless the grant type is CLIENT, SAML_1 or password, the app's own values go into f
            // and ctd. For SAML_1 or password, when neither the settings nor the connection has an
            // oauthclientid, the app's value from e fills that setting instead.
            if(!(FS.iS(oauthGrantType) == false && (FS.SG(oauthGrantType, "CLIENT") || FS.SG(oauthGrantType, "SAML_1") || FS.SG(oauthGrantType, "password")))) {
                oauth.f = app.i();
                oauth.ctd = app.H();
            } else if((FS.SG(oauthGrantType, "SAML_1") || FS.SG(oauthGrantType, "password")) && FS.iS(settings.wD("oauthclientid")) && FS.iS(tenant.GetConnectionProperty("oauthclientid"))) {
                settings.Uw("oauthclientid", app.e());
            }
            // The iscdataapp setting decides V. If it gives no value, UseEvdeFenCallback decides,
            // and false is the last default.
            oauth.V = FS.Su(settings.wD("iscdataapp"), FS.Su(settings.wD("UseEvdeFenCallback"), false));
            if(FS.SG(oauthGrantType, "SAML_1")) {
                // For SAML_1 the user and password come from the settings, and from the connection
                // property of the same name only where the setting is empty.
                if(FS.iS(settings.wD("user")) && FS.iS(tenant.GetConnectionProperty("user")) == false) {
                    settings.Uw("user", tenant.GetConnectionProperty("user"));
                }

                if(FS.iS(settings.wD("password")) && FS.iS(tenant.GetConnectionProperty("password")) == false) {
                    settings.Uw("password", tenant.GetConnectionProperty("password"));
                }

                string assertion;
                // The federated assertion is required. An empty result stops with a WSTrustAuth
                // error; otherwise its FS.fL form is stored as the verifier.
                assertion = FederatedSignIn.R(settings, settings, tenant);
                if(FS.iS(assertion) == false)
                    settings.Uw("verifier", FS.fL(assertion));
                else
                    throw new Nc("WSTrustAuth", "Failed to get ws-trust assertion.");
            }

            // Certificate settings are added only for the listed schemes, never for OAUTHJWT, and
            // only when the connection has an oauthjwtcert.
            if(!FS.SG(authScheme, "OAUTHJWT") && (FS.SJ(new string[] {
                    "AzureServicePrincipal",
                    "AzureAd",
                    "oauth",
                    "auto",
                    "AzureADOpenID"
            }, authScheme) && FS.iS(tenant.GetConnectionProperty("oauthjwtcert"))==false))
            {
                processAzureADCertAuthSettings(tenant, settings);
            }
            oauth.Y(operation, settings);
        }

        /// <summary>
        /// Writes the JWT client-assertion settings into sp. It throws when the tenant property
        /// AzureAdSignIn.E is empty, or when the grant type is code and no CallbackUrl is set.
        /// </summary>
        private static void processAzureADCertAuthSettings (EvdeFen.Sql.IDataConnection tenant, NamedValues sp) {
            string issuer;
            string authScheme;
            issuer = FS.Sa(tenant.GetConnectionProperty("OAuthJWTIssuer"), tenant.GetConnectionProperty("oauthclientid"));
            authScheme = tenant.GetConnectionProperty("authscheme");
            // setup header params
            sp.Uw("jwt_signature_algorithm", "RS256");
            sp.Uw("jwt_extraHeaderParams", "x5t");
            sp.Uw("jwt_extraHeaderParamsValue", OAuthApp.S(tenant));

            // setup claims
            sp.kw("jwt_extraClaimParams", "nbf", 0);
            // The claim names and claim values are two parallel lists joined by index: 0 is nbf, 1
            // is jti and 2 is sub, and sub carries the issuer.
            sp.kw("jwt_extraClaimParamsValue", Convert.ToString(NS.o().gq()), 0);
            sp.kw("jwt_extraClaimParams", "jti", 1);
            sp.kw("jwt_extraClaimParamsValue", FS.M(), 1);
            sp.kw("jwt_extraClaimParams", "sub", 2);
            sp.kw("jwt_extraClaimParamsValue", issuer, 2);

            sp.Uw("jwt_assertion_name", "client_assertion");
            sp.Uw("jwt_cert_subject", FS.Sa(tenant.GetConnectionProperty("OAuthJWTSubject"), "*"));
            sp.Uw("jwt_issuer", issuer);
            sp.Uw("param:client_id", issuer);
            sp.Uw("param:client_assertion_type", "urn:ietf:params:oauth:client-assertion-type:jwt-bearer");

            string grantType;
            grantType = FS.Sa(sp.wD("GrantType"), tenant.GetConnectionProperty("oauthgranttype"));
            // Client credentials apply to the AzureServicePrincipal and OAuthJWT schemes unless
            // the grant type is CLIENT. A code grant uses authorization_code with the CallbackUrl
            // as redirect_uri. Any other grant type sets no param:grant_type here.
            if(!FS.SG(grantType, "CLIENT") && FS.SJ(new string[] { "AzureServicePrincipal", "OAuthJWT" }, authScheme) == true) {
                sp.Uw("param:grant_type", "client_credentials");
            } else if( FS.SG(grantType, "code") ) {
                string callbackUrl;
                callbackUrl = tenant.GetConnectionProperty("CallbackUrl");
                if( FS.iS( callbackUrl ) ) {
                    throw new Nc("300", "When connecting with Azure AD Certificate Authentication and CODE grant type, the Callback Url must be specified!");
                }
                sp.Uw("param:redirect_uri", tenant.GetConnectionProperty("CallbackUrl") );

                sp.Uw("param:grant_type", "authorization_code");
            }

            string tenantId;
            tenantId = tenant.GetConnectionProperty(AzureAdSignIn.E);
            if(FS.iS(tenantId)) {
                throw new Nc("300", "When connecting with Azure AD Certificate Authentication, the AzureTenant must be specified!");
            }
            // The audience is the Azure AD token endpoint for the given tenant.
            sp.Uw("jwt_audience", "https://login.microsoftonline.com/" + tenantId + "/oauth2/token");
        }

        /// <summary>
        /// Virtual so a subclass can derive the resource from the connection; this version ignores
        /// the connection and returns the app's ma value.
        /// </summary>
        public virtual string P(EvdeFen.Sql.IDataConnection tenant, OAuthApp app) {
            string resource;
            resource = app.ma();
            return resource;
        }

        public string rX() {
            string result = "";
            return result;
        }
    }
}
