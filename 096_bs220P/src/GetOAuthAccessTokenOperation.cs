using EvdeFen.Data;
using System.Net;
using System.Net.Mail;

namespace bs220P
{
    /// <summary>
    /// This class is used for Oauth authorization.
    /// </summary>
    internal class GetOAuthAccessTokenOperation : eD
    {
        /// <summary>
        /// Parse and do the Oath authorization for once.
        /// </summary>
        /// <param name="c">The connection object</param>
        public void GF(OperationContext c)
        {
            OAuthExchangeSettings o2 = n(c);

            string m_AuthMode = c.Pt("AuthMode");
            // Any AuthMode other than "WEB", including none, is treated as non-web and passes 1
            // instead of 0.
            bool notWebMode = WK.hq(m_AuthMode) || !WK.hf(m_AuthMode, "WEB");

            if (!notWebMode)
            {
                OAuthFlow.R(o2, c, true, 0);
            }
            else if (notWebMode)
            {
                OAuthFlow.R(o2, c, true, 1);
            }
            q(c, o2);
        }

        /// <summary>
        /// Set property value of OAuth object.
        /// </summary>
        /// <param name="c">The connection object</param>
        /// <returns>Will return an OAuth object with basic properties set</returns>
        public static OAuthExchangeSettings n(OperationContext c)
        {
            OAuthExchangeSettings o2 = OAuthExchangeSettings.nt(c);
            o2.wZ("Smartsheet Authorization Successful!");
            o2.nK("Smartsheet Authorization Failed!");
            // The verifier is copied as given; a null value reaches R unchanged.
            o2.R(c.Pt("verifier"));
            if (!WK.hq(c.Pt("callback_url")))
            {
                o2.Eg().B("redirect_uri", c.Pt("callback_url"));
            }
            if (!WK.hq(c.Pt("scope")))
            {
                o2.Eg().B("scope", c.Pt("scope"));
            }
            // Tokens are stored back on the connection before PK publishes them as the single
            // result row.
            o2.nw("shouldEncryptSecret");
            return o2;
        }

        /// <summary>
        /// Process the result of authorization
        /// </summary>
        /// <param name="c">The connection object</param>
        /// <param name="o2">OAuth object that contains result</param>
        public static void q(OperationContext c, OAuthExchangeSettings o2)
        {
            c.Xh("OAuthAccessToken", o2.a());
            // A response without a refresh_token stores an empty string for the refresh token.
            c.Xh("OAuthRefreshToken", "" + o2.Eg().B("refresh_token"));
            // Concatenation turns a missing expires_in into a string rather than failing.
            c.Xh("ExpiresIn", "" + o2.Eg().B("expires_in"));
            c.PK();
        }

        /// <summary>
        /// Getter for NextState property. Only used with XPops.
        /// </summary>
        /// <returns>
        /// Always null.
        /// </returns>
        public string GQ() { return null; }
    }
}
