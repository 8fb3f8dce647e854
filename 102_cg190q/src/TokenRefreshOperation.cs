namespace cg190q {
    internal class TokenRefreshOperation : IYouTubeOperation {
        public string C() {
            string result = null;
            return result;
        }
        public void I(OperationContext context) {
            OAuthTokenSettings token = OAuthTokenSettings.MX(context);
            token.HH("refresh");
            // Subclasses hook in after the refresh mode is set and before OAuthExchange.q runs.
            this.b(context, token);
            OAuthExchange.q(token, context, true, 0);
            P(context, token);
        }
        public virtual void b(OperationContext context, OAuthTokenSettings token) {
        }
        public virtual void P(OperationContext context, OAuthTokenSettings token) {
            context.Sp("OAuthAccessToken", token.LL());
            context.Sp("OAuthRefreshToken", token.MD());
            // The expiry is written as decimal text through string.Concat.
            context.Sp("ExpiresIn", string.Concat(token.Mi()));
            context.OD();
        }
    }
}
