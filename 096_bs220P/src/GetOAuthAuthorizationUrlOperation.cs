using EvdeFen.Data;
using System.Net.Mail;

namespace bs220P
{
    /// <summary>
    /// This class is used to Initialize the Oauth authorization process.
    /// </summary>
    internal class GetOAuthAuthorizationUrlOperation : eD
    {
        /// <summary>
        /// Getter for NextState property. Only used for XPops.
        /// </summary>
        /// <returns>Always null.</returns>
        public string GQ()
        {
            return null;
        }

        /// <summary>
        /// Get the Url which is used to request Oauth2 authorization.
        /// </summary>
        /// <param name="c">The connection object</param>
        public void GF(OperationContext c)
        {
            OAuthExchangeSettings o2 = OAuthExchangeSettings.nt(c);
            o2.H(c.Pt("version"));
            o2.g(c.Pt("authorize_url"));
            if (!WK.hq(c.Pt("scope")))
            {
                o2.Eg().B("scope", c.Pt("scope"));
            }
            // This check runs twice with the same value, so the second pass only rewrites the same
            // entry.
            if (!WK.hq(c.Pt("grant_type")))
            {
                o2.Eg().B("response_type", c.Pt("grant_type"));
            }
            if (!WK.hq(c.Pt("grant_type")))
            {
                o2.Eg().B("response_type", c.Pt("grant_type"));
            }
            if (!WK.hq(c.Pt("callback_url")))
            {
                o2.Eg().B("redirect_uri", c.Pt("callback_url"));
            }

            // Only the authorization URL is produced; no token request is made in this step.
            string url = OAuthFlow.g(o2, c, true);
            c.Xh("url", url);
            c.PK();
        }
    }
}
