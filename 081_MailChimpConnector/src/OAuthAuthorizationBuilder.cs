/*
 * Fills OAuthSettings with the MailChimp OAuth 2.0 authorize endpoint, the callback URL, response
 * type 'code' and an optional state, then returns OAuth2Flow.S's result. Both the access-token and
 * the authorization-URL operations call it.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;

namespace MailChimpConnector
{
  internal class OAuthAuthorizationBuilder
  {
    public static string BuildAuthorizationUrl(OAuthSettings oauth, ExecutionContext context)
    {
      oauth.S("2.0");
      oauth.f("https://login.mailchimp.com/oauth2/authorize");

      string str = context.HZ("callbackurl");
      if (!StringUtil.oN(str))
      {
        if (StringUtil.k(str, "localhost", true))
          str = System.Text.RegularExpressions.Regex.Replace(str, "localhost", "127.0.0.1", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      }

      oauth.P(str);
      oauth.Kf("code");

      string sState = context.HZ("state");
      if (!StringUtil.oN(sState))
        oauth.YB().e("state", sState);

      return OAuth2Flow.S(oauth, context, true);
    }
  }
}
