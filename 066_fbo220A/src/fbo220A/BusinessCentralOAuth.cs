/*
 * Supplies OAuth settings for a connection. InitCommunication lets the base build the request
 * parameters, then globalCall derives the API host from the OrganizationUrl connection property
 * and sets the scope from the grant type, the auth scheme and the mode given to the constructor.
 * The host is kept in a field, so GetTokenURL returns its initial value until InitCommunication
 * has run on the same instance.
 */
using System;
using EvdeFen.Sql;
using System.Security.Cryptography.X509Certificates;
namespace fbo220A {
    #region mACK
    internal class BusinessCentralOAuth : OAuthMetadata
    {
        #region mACK
        string host = "";
        #endregion
        #region mACK
        /// <summary>
        /// Mode set by the creating command ("AuthURL", "AdminAuthURL" or "AccessToken" in the
        /// commands shown); only "AdminAuthURL" changes the scope chosen in globalCall.
        /// </summary>
        string oauthUse = "AuthURL";
        #endregion

        #region pACK
        public BusinessCentralOAuth()
        {
        }
        #endregion

        #region pACK
        public BusinessCentralOAuth(string oauthUse)
        {
            this.oauthUse = oauthUse;
        }
        #endregion

        #region pACK
        public override string GetClientId()
        {
            // Returns a fixed string literal, which nothing in this class transforms.
            return "OrM+XXDiSgLTY2tEz3bkC3WtZJWy9anSm4NQzmVNqCS5UYGbiDpsr2dK+bcoJ0Rm";
        }
        #endregion

        #region pACK
        public override string GetClientSecret()
        {
            return "5OCPUGLz4RRW3t8fXosPcdJS5tqOlzjbVbAdn8kpW8aqMRfVsG9X5tunq0uPofjU";
        }
        #endregion

        #region pACK
        public override string GetTokenURL()
        {
            return host;
        }
        #endregion
        #region pACK
        public override ParameterSet InitCommunication(IDataContext dataContext)
        {
            ParameterSet httpRequest = base.InitCommunication(dataContext);
            httpRequest = globalCall(dataContext, httpRequest, this.oauthUse);
            return httpRequest;
        }
        #endregion
        #region sACK
        public ParameterSet globalCall(IDataContext dataContext, ParameterSet httpRequest, string oauthUse)
        {
            EvdeFen.Sql.IDataConnection dataConnection = (EvdeFen.Sql.IDataConnection)dataContext.GetContextData("connection");

            string OrganizationUrl = dataConnection.GetConnectionProperty("OrganizationUrl");

            if (Utils.IsNullOrEmpty(OrganizationUrl))
            {
                // A missing OrganizationUrl stops the flow with a ProcedureException before any
                // request parameter is set.
                throw new ProcedureException("", "OrganizationUrl Connection Property cannot be empty");
            }

            host = Utils.GetBaseUrl(OrganizationUrl, true);
            // The bare hosted-service host is swapped for its "api." subdomain so that the scope
            // and the token URL name the API host; any other host is used as GetBaseUrl returns
            // it.
            if (host.Equals("https://businesscentral.dynamics.com"))
            {
                host = "https://api.businesscentral.dynamics.com";
            }

            string OauthGrantType = dataConnection.GetConnectionProperty("oauthgranttype");

            httpRequest.Set("useEvdeFenCallback", "true");
            httpRequest.Set("oauthendpointversion", "2.0");
            // A CLIENT grant type or the azureServicePrincipal scheme gives host + "/.default",
            // and so does AdminAuthURL mode (host H gives "H/.default"); every other case asks for
            // offline_access plus the host's user_impersonation scope.
            if ((!Utils.IsNullOrEmpty(OauthGrantType) && Utils.EqualsIgnoreCase(OauthGrantType, "CLIENT")) ||
                Utils.EqualsIgnoreCase(dataConnection.GetConnectionProperty("authscheme"), "azureServicePrincipal"))
            {
                httpRequest.Set("scope", host + "/.default");
            }
            else if (!Utils.IsNullOrEmpty(oauthUse) && Utils.EqualsIgnoreCase(oauthUse, "AdminAuthURL"))
            {
                httpRequest.Set("scope", host + "/.default");
            }
            else
            {
                httpRequest.Set("scope", "offline_access " + host + "/user_impersonation");
            }

            return httpRequest;
        }
        #endregion
    }
    #endregion
}
