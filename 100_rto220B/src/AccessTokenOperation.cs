using System;

namespace rto220B
{
    internal class AccessTokenOperation : OperationDispatcherBase, ITwitterOperation, IOperationRowHandler
    {
        public void tD(OperationContext context)
        {
            t = context;
            S = context.Wc();
			TextHelpers.Cx(context.WW(), S, false);
            ConnectionProperties.R(context, S);
            // The state is appended only when a callback URL is set, differs from the default URL,
            // has no query string yet, and a state exists. For example, "cb" with state "s1"
            // becomes "cb/?state=s1".
            if (!(TextHelpers.lk(S.WA("callbackurl"))) && ("https://oauth.provider.example/oauth/").Equals(S.WA("callbackurl")) == false && !(TextHelpers.lk(S.WA("state"))) && S.WA("callbackurl").IndexOf('?') == -1)
            {
                String callbackUrl = S.WA("callbackurl");
                if (!(callbackUrl.EndsWith("/")))
                    callbackUrl = callbackUrl + "/";
                S.Jo("callbackurl", (callbackUrl + "?state=" + S.WA("state")));
                // The state is cleared so it is not also sent as a separate parameter.
                S.Jo("state", null);
            }
            // When a token is already supplied, it is returned as is and no request is made.
            if (!(TextHelpers.lk(S.WA("token"))))
            {
                context.lA("secret_key", S.WA("secret_key"));
                context.lA("access_token", S.WA("token"));
                context.Wx();
            }
            else
            {
                try
                {
                    // Web-mode values are renamed to the names the handler reads: authtoken
                    // becomes token and authkey becomes secret_key.
                    S.Jo("token", S.WA("authtoken"));
                    S.Jo("secret_key", S.WA("authkey"));
                    context.NJ(new AuthOperation(), S, this);
                }
                catch (System.Exception ex)
                {
                    // Any failure is rethrown wrapped in OperationException, with the original exception kept
                    // inside it.
                    throw new OperationException(ex);
                }
            }
            // Entries collected through tc during the call above are copied into new output rows
            // in the order they were received.
            for (int i = 0; i < V.a(); i++)
            {
                dnp source = (dnp)V.S(i);
                dSO output = (dSO)t.WI();
                dnp target = output.j();
                target.WE(source.L());
                t.Wx();
            }
        }

        public string tp()
        {
            TextBuilder info = new TextBuilder();
            info.Il("<mirorel:info                     desc='Gets the OAuth token from Facebook.'>");
            info.Il("<input name='AuthMode'        description='The type of authentication mode to use. Use App for getting authentication tokens via a Windows forms app. Use Web for getting authentication tokens via a Web app.' />");
            info.Il("<input name='AuthToken'       description='The auth token returned by GetOAuthAuthorizationUrl. Only required for the Web auth mode.'/>");
            info.Il("<input name='AuthKey'         description='The AuthKey parameter returned by GetOAuthAuthorizationUrl. Only required for the Web auth mode.'/>");
            info.Il("<input name='Scope'           description='A comma-separated list of permissions to request from the user. Please check the Facebook API for a list of available permissions.'/>");
            info.Il("<input name='Callback_URL'    description='The URL the user will be redirected to after authorizing your application. Only needed when the auth mode is Web. Note that this must match the site URL and app domain you have specified in your Facebook app settings.'/>");
            info.Il("<input name='Verifier'        description='The verifier returned from Facebook after the user has authorized your app to have access to their data. This value will be returned as a parameter to the to the callback URL in GetAuthURL.'/>");
            info.Il("<output name='Token'          description='The access token used for communication with Facebook.'/>");
            info.Il("<output name='Expires'        description='The remaining lifetime on the access token. A -1 denotes that it will not expire.'/>");
            info.Il("</mirorel:info>");
            string result = info.ToString();
            return result;
        }
        /// <summary>
        /// Callback that collects each returned entry into V. tD writes them out afterwards.
        /// </summary>
        public void tc(NamedValueItem item)
        {
            dnp entry = ((dSO)item).j();
            V.Add(entry);
        }
    }
}
