/*
 * Exchanges the stored refresh token for a new access token and saves the result through
 * GetOAuthAccessTokenOperation.q. If that exchange throws ProviderException, the refresh URL is
 * requested again through a JsonRowReader with this object passed to it by hr.x; S throws the
 * message column as a 500 error. If this second attempt fails in any way, the original
 * ProviderException is rethrown.
 */
using EvdeFen.Data;
using System;
using System.Net.Mail;

namespace bs220P
{
    internal class RefreshOAuthAccessTokenOperation : eD, IAnswerRowHandler
    {
        public void GF(OperationContext c)
        {
            OAuthExchangeSettings ret = OAuthExchangeSettings.nt(c);
            try
            {
                ret.wC("refresh");
                ret.nn(c.Pt("oauthrefreshtoken"));
                ret.nw("shouldEncryptSecret");
                OAuthFlow.R(ret, c, true, 0);

                GetOAuthAccessTokenOperation.q(c, ret);
            }
            catch (ProviderException e)
            {
                try
                {
                    // The refresh URL is taken from the settings object the failed exchange used.
                    string refreshUrl = ret.En();
                    JsonRowReader hr = new JsonRowReader(c);
                    hr.x(this);
                    hr.Y(refreshUrl);
                }
                catch (Exception) { throw e; }
            }
        }
        /// <summary>
        /// Throws the error message returned by the server.
        /// </summary>
        /// <param name="c">The connection object</param>
        public void S(OperationContext c)
        {
            // The message column of the context's current record becomes the text of the thrown
            // error.
            string message = c.PJ().Pi("message");
            throw DriverMessageSource.g("500", message, new object[0]);
        }
        public void d(RtV<Record> data) { }
        /// <summary>
        /// Getter for NextState property. Only used with XPops.
        /// </summary>
        /// <returns>Always null.</returns>
        public string GQ() { return null; }
    }
}
