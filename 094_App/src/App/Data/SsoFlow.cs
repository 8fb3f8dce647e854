/*
 * Makes sure the connection has SSO cookies and adds them as cookie inputs for the next request.
 * RunSsoFlow resolves the provider and checks whether the cookies cached on the connection are
 * missing or expired. If so, it gets a SAML response from the provider-specific object, posts it
 * to ACSUrl and stores the resulting cookies back in the cache. The decision is recorded in
 * startSSOFlow, and the flow ends by passing the cookies to AddCookieInputs.
 */
namespace App.Data {
    using System;

    internal class SsoFlow
    {
        private readonly IListingContext context;

        private readonly ConnectionInfo inputs;

        private readonly EvdeFen.Sql.IDataConnection connection;

        public SsoFlow(IListingContext context, EvdeFen.Sql.IDataConnection connection, ConnectionInfo inputs)
        {
            this.context = context;
            this.inputs = inputs;
            this.connection = connection;
        }

        private static SsoProvider ResolveProvider(String providerName)
        {
            if (KeywordValidator.Oi(providerName, "OKTA"))
            {
                return SsoProvider.Okta;
            }
            if (KeywordValidator.Oi(providerName, "ADFS"))
            {
                return SsoProvider.Adfs;
            }
            if (KeywordValidator.Oi(providerName, "OneLogin"))
            {
                return SsoProvider.OneLogin;
            }
            if (KeywordValidator.Oi(providerName, "PingFederate"))
            {
                return SsoProvider.PingFederate;
            }
            return SsoProvider.Unknown;
        }
        
        public void RunSsoFlow() {
            Uhy sConfiguredSSOcookis = ((NativeDataConnection)connection).gs();
            String sProviderType = inputs.uO("SSOProvider");
            String sType = inputs.uO("");
            SsoProvider enSSOProvider;
            // The type read first takes precedence; SSOProvider decides only when that type names
            // none of the four providers.
            if (KeywordValidator.Oi(sType, "OneLogin"))
            {
                enSSOProvider = SsoProvider.OneLogin;
            }
            else if (KeywordValidator.Oi(sType, "ADFS"))
            {
                enSSOProvider = SsoProvider.Adfs;
            }
            else if (KeywordValidator.Oi(sType, "OKTA"))
            {
                enSSOProvider = SsoProvider.Okta;
            }
            else if (KeywordValidator.Oi(sType, "PingFederate"))
            {
                enSSOProvider = SsoProvider.PingFederate;
            }
            else
            {
                enSSOProvider = ResolveProvider(sProviderType);
            }
            UserInputCollection sNewSSoCookies = (UserInputCollection) iAs.c(sConfiguredSSOcookis,
                        "Cookies");
            // If there are no cached cookies, a new SSO login always happens.
            bool retrieveCookies = sNewSSoCookies == null;
            
            // The expiry check needs a known provider and a stored expiry, and the cookies are
            // fetched again when Q on the current time against that expiry is positive. Only the
            // Okta branch below stores an expiry.
            if (enSSOProvider != SsoProvider.Unknown
                    && iAs.c(sConfiguredSSOcookis,
                            "SSOCookieExpireDateTime") != null)
            {
                DateTimeParameter now = DateTimeParameter.v();
                DateTimeParameter cookiedate = (DateTimeParameter) iAs.c(sConfiguredSSOcookis,
                        "SSOCookieExpireDateTime");
                if (now.Q(cookiedate) > 0)
                {
                    retrieveCookies = true;
                }
            }
            
            inputs.Bl("startSSOFlow", KeywordValidator.vE(retrieveCookies));
            if (retrieveCookies)
            {
                // A fresh collection is started here, so cookies cached earlier are replaced, not
                // merged with the new ones.
                sNewSSoCookies = new UserInputCollection();
                String strSAMLResponse = "";
                if (enSSOProvider == SsoProvider.Okta)
                {
                    iKP oktaObj = new iKP((NativeDataConnection)connection);
                    strSAMLResponse = oktaObj
                            .pu(context);
                    iAs.t(sConfiguredSSOcookis,
                            "SSOCookieExpireDateTime", //$NON-NLS-1$
                            oktaObj.b());
                } else if (enSSOProvider == SsoProvider.Adfs)
                {
                    String sInstanceUrl = KeywordValidator.ON(inputs.uO("RelyingParty"), inputs.uO("InstanceUrl"));
                    iKW adfsObj = new iKW((NativeDataConnection)connection, sInstanceUrl);
                    strSAMLResponse = adfsObj
                            .pu(context);
                } else if (enSSOProvider == SsoProvider.OneLogin)
                {
                    iKO onelogObj = new iKO((NativeDataConnection)connection);
                    strSAMLResponse = onelogObj
                            .pu(context);
                } else if (enSSOProvider == SsoProvider.PingFederate)
                {
                    // PingFederate gets InstanceUrl plus /navpage.do and is called with null
                    // instead of the context.
                    iKx pingObj = new iKx((NativeDataConnection)connection,
                            inputs.uO("InstanceUrl") + "/" //$NON-NLS-1$ //$NON-NLS-2$
                                    + "navpage.do"); //$NON-NLS-1$
                    strSAMLResponse = pingObj
                            .pu(null);
                }
                else {
                    // An unresolved provider fails only when a login is needed; with cached
                    // cookies present, this branch is never reached.
                    throw new MissingColumnException(
                            "500",
                            KeywordValidator.PO("The specified SSOProvider, {0}, is invalid or not supported",
                                    sProviderType));
                }

                UserInputCollection cookies = this.PostSamlResponse(inputs,
                        strSAMLResponse);
                MergeCookies(sNewSSoCookies, cookies);
                iAs.t(sConfiguredSSOcookis,
                        "Cookies", sNewSSoCookies); //$NON-NLS-1$
            }
            AddCookieInputs(sNewSSoCookies);
        }

        private void AddCookieInputs(UserInputCollection ssoJSONCookies)
        {
            KeyEnumerator it = ssoJSONCookies.g();
            while (it.uZ())
            {
                String cookieName = it.uI().ToString();
                String sCookieVal = (string) ssoJSONCookies.w((object) cookieName);

                // Everything from the first semicolon on is dropped, so a cookie value of
                // abc;Path=/ is added as abc.
                if (KeywordValidator.gL(sCookieVal, ";", true)) //$NON-NLS-1$
                {
                    sCookieVal = StringSlicer.N(sCookieVal, 0,
                            sCookieVal.IndexOf(";")); //$NON-NLS-1$
                }
                inputs.BG("cookiename", cookieName);
                inputs.BG("cookievalue", sCookieVal);
            }
        }

        /// <summary>
        /// Appends new SSO cookies data to the existing cookie collection.
        /// </summary>
        /// <param name="sAllCookies">Existing cookie collection that new cookies need to be appended to.</param>
        /// <param name="sNewCookies">New SSO cookie collection to add to existing collection</param>
        private void MergeCookies(UserInputCollection sAllCookies, UserInputCollection sNewCookies) {
            KeyEnumerator it = sNewCookies.g();
            while (it.uZ()) {
                String strCookieName = it.uI().ToString();
                String strCookieValue = (string) sNewCookies.w((object) strCookieName);
                sAllCookies.w((object) strCookieName, (object) strCookieValue);
            }
        }

        private UserInputCollection PostSamlResponse(ConnectionInfo opInputs, String strSAMLResponse)
        {
            hG reqObj = new hG(opInputs, connection.GetLogger());
            reqObj.Vt(opInputs.uO("ACSUrl"));
            reqObj.uh(0);
            reqObj.uF(null);
            Ud uR = new Ud(reqObj);
            // The SAML response is sent to ACSUrl as the SAMLResponse form field, encoded by Gv.
            uR.h("SAMLResponse=" + KeywordValidator.Gv(strSAMLResponse)); //$NON-NLS-1$
            UserInputCollection tempSSOCookieVals = new UserInputCollection();
            try
            {
                new hF().x(uR, "post"); //$NON-NLS-1$
            }
            catch (MissingColumnException)
            {
                // The post is expected to throw MissingColumnException. A 302 status counts as
                // success and its cookies are returned, and any other status rethrows. A post that
                // does not throw at all returns an empty collection.
                if (uR.o() == 302)
                {
                    tempSSOCookieVals = uR.h();
                }
                else {
                    throw;
                }
            }
            return tempSSOCookieVals;
        }
    }
}
