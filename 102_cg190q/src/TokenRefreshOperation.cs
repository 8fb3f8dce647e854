namespace cg190q {
    internal class TokenRefreshOperation : Ae {
        public string C() {
            string result = null;
            return result;
        }
        public void I(Age context) {
            JAS token = JAS.MX(context);
            token.HH("refresh");
            // Subclasses hook in after the refresh mode is set and before JAw.q runs.
            this.b(context, token);
            JAw.q(token, context, true, 0);
            P(context, token);
        }
        public virtual void b(Age context, JAS token) {
        }
        public virtual void P(Age context, JAS token) {
            context.Sp("OAuthAccessToken", token.LL());
            context.Sp("OAuthRefreshToken", token.MD());
            // Output is one row, and ExpiresIn is the decimal text of Mi().
            context.Sp("ExpiresIn", string.Concat(token.Mi()));
            context.OD();
        }
    }
}
