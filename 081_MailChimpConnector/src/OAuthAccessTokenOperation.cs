/*
 * Gets an OAuth 2.0 access token from the MailChimp token endpoint and returns it with a
 * datacenter. Execute validates grant_type and authmode, configures OAuthSettings, then runs
 * OAuth2Flow. In APP mode it first builds the authorization URL; in WEB mode it works from the
 * supplied verifier and refresh token. On failure it probes the token endpoint for an error
 * description; on success it outputs the token, expires_in of -1 and the datacenter.
 */
using System;
using System.Data.Common;

using System.Security.Policy;
using EvdeFen.Sql;

namespace MailChimpConnector
{
  internal class OAuthAccessTokenOperation : OAuthAuthorizationBuilder, IRequest
  {
    public void Execute(ExecutionContext context)
    {
      this.ValidateInputs(context);

      OAuthSettings oauth = OAuthSettings.Uf(context);
      oauth.S("2.0");
      oauth.QS("MailChimp Authorization Successful!");
      oauth.Qo("MailChimp Authorization Failed!");
      oauth.U("https://login.mailchimp.com/oauth2/token");

      // Upper-cased before the comparison, so 'app' in any letter case selects the APP branch.
      string sAuthMode = StringUtil.Yj(context.HZ("authmode"), "Web").ToUpper();

      try
      {
        if (sAuthMode.Equals("APP"))
        {
          OAuthAuthorizationBuilder.BuildAuthorizationUrl(oauth, context);
          if (!StringUtil.oN(context.HZ("callbackurl")))
            oauth.P(context.HZ("callbackurl"));
          else
            oauth.P("");
          // The final argument is 1 here and 0 in the WEB branch; this is the only difference
          // between the two OAuth2Flow calls.
          OAuth2Flow.S(oauth, context, true, 1);
        }
        else
        {
          oauth.t(context.HZ("verifier"));
          oauth.Qm(context.HZ("refreshToken"));
          oauth.P(context.HZ("callbackurl"));
          OAuth2Flow.S(oauth, context, true, 0);
        }
      }
      catch (MailChimpException ex)
      {
        // The error probe runs only when both the token URL and its parameters are available; if
        // it finds no error text, the original exception is rethrown.
        string sTokenURL = oauth.Yj();
        string sTokenParameters = oauth.YF();
        if (!StringUtil.oN(sTokenURL) && !StringUtil.oN(sTokenParameters))
          CheckTokenError(context, sTokenURL, sTokenParameters);
        throw ex;
      }
      context.nM("expires_in", "-1");
      context.nM("oauthtoken", oauth.YU());
      // A supplied DataCenter is kept as given; otherwise GetDataCenter makes one extra HTTP call
      // with the new token to resolve it.
      if (StringUtil.oN(context.HZ("DataCenter")))
        context.nM("DataCenter", MailChimpApiBase.GetDataCenter(context, oauth.YU()));
      else
        context.nM("DataCenter", context.HZ("DataCenter"));
      context.gu();
    }

    private void ValidateInputs(ExecutionContext context)
    {
      string lowerInvariant1 = StringUtil.Yj(context.HZ("grant_type"), "CODE");
      if (!StringUtil.Yb(lowerInvariant1, "CODE") && !StringUtil.Yb(lowerInvariant1, "REFRESH"))
        throw new MailChimpException("500", "Allowed values for \"grant_type\" input are CODE and REFRESH.");

      string lowerInvariant2 = StringUtil.Yj(context.HZ("authmode"), "WEB");
      if (!StringUtil.Yb(lowerInvariant2, "APP") && !StringUtil.Yb(lowerInvariant2, "WEB"))
        throw new MailChimpException("500", "Allowed values for \"authmode\" input are APP and WEB.");
    }

    /// <summary>
    /// Reads the row at index 0 of the token endpoint's JSON and throws its error text, for example
    /// 'invalid_grant =&gt; Invalid code' when a description is present. Nothing is thrown when
    /// there is no row or no error field.
    /// </summary>
    private static void CheckTokenError(ExecutionContext context, string sUrl, string sParams)
    {
      UniqueList<RequestParameters> results = null;
      JsonRowReader parser = new JsonRowReader(context);
      parser.I(sParams);
      parser.h(sUrl, "/json");
      results = parser.u();
      if (results != null && results.oM() > 0)
      {
        RequestParameters first = results.nT(0);
        string str1 = "";
        if (first.gg("error") != null)
        {
          str1 += first.gg("error");
          if (first.gg("error_description") != null)
            str1 = str1 + " => " + first.gg("error_description");
        }
        if (!"".Equals(str1))
          throw new MailChimpException("", str1);
      }
    }

    public string GetOperationName()
    {
      string e = null;
      return e;
    }
  }
}
