namespace rto220B
{
    internal class GetUserAuthorizationUrlOperation : rto220B.Um
	{
        public string tp()
        {
            string result = "";
            return result;
        }
        public void tD(rto220B.dFT context)
        {
            rto220B.TwitterRequestClient oauth = new rto220B.TwitterRequestClient(context);
            string callbackUrl;
            string state;
            string url;
            if (GO.vx(context.WD("IsEvdeFenOAuth"), false))
            {
                oauth.uq().P("state", GO.vD(oauth.ur(), "http://localhost:33333/"));
                oauth.u("https://oauth.provider.example/oauth/");
            }
            else
            {
                callbackUrl = oauth.ur();
                state = (string)oauth.uq().j("state");
                if (!(GO.lk(callbackUrl) || GO.lk(state)))
                {
                    oauth.u(callbackUrl + "?state=" + state);
                }
                oauth.uq().Remove("state");
            }
            url = rto220B.Jlx.f(oauth, context, true);
            if (GO.lk(context.WD("oauth_client_id")) || GO.lk(context.WD("oauth_client_secret")))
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
