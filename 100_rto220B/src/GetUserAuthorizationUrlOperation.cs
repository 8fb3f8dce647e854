namespace rto220B
{
    internal class GetUserAuthorizationUrlOperation : rto220B.ITwitterOperation
	{
        public string tp()
        {
            string result = "";
            return result;
        }
        public void tD(rto220B.OperationContext context)
        {
            rto220B.TwitterRequestClient oauth = new rto220B.TwitterRequestClient(context);
            string callbackUrl;
            string state;
            string url;
            if (TextHelpers.vx(context.WD("IsEvdeFenOAuth"), false))
            {
                oauth.uq().P("state", TextHelpers.vD(oauth.ur(), "http://localhost:33333/"));
                oauth.u("https://oauth.provider.example/oauth/");
            }
            else
            {
                callbackUrl = oauth.ur();
                state = (string)oauth.uq().j("state");
                if (!(TextHelpers.lk(callbackUrl) || TextHelpers.lk(state)))
                {
                    oauth.u(callbackUrl + "?state=" + state);
                }
                oauth.uq().Remove("state");
            }
            url = rto220B.Jlx.f(oauth, context, true);
            if (TextHelpers.lk(context.WD("oauth_client_id")) || TextHelpers.lk(context.WD("oauth_client_secret")))
            {
                throw rto220B.ErrorMessages.b("GetUserAuthorizationURL", "The OAuthClientId and OAuthClientSecret connection properties must be specified.", new object[0]);
            }
            context.lA("url", url);
            context.lA("token", oauth.uI());
            context.lA("secret_key", oauth.uF());
            context.Wx();
        }
    }
}
