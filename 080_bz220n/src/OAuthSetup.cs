using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class OAuthSetup : IOperation {
  public string tR () {
  return "";
  }

  /// <summary>
  /// Sets up OAuth 1.0 with the initiate, authorize and token endpoints under the connection url.
  /// </summary>
  public static OAuthSettings B (OperationContext context) {
  string url = context.MC("url");

  OAuthSettings oauth = OAuthSettings.Ic(context);
  oauth.T("1.0");
  oauth.j(url + "/oauth/token");
  oauth.m(url + "/oauth/initiate");
  oauth.W(url + "/oauth/authorize");
  oauth.jZ("Magento Authorization Successful!");
  oauth.su("Magento Authorization Failed!");
  oauth.jj(2);
  oauth.u(oauth.Nw());

  return oauth;
  }

  public static void W (OperationContext context, OAuthSettings oauth) {
  context.CU("OAuthAccessToken", oauth.NG());
  context.CU("OAuthAccessTokenSecret", oauth.No());
  // ExpiresIn "-1" marks tokens that carry no expiry.
  context.CU("ExpiresIn", "-1");
  context.MJ();
  }

  public void lz (OperationContext context) {
  OAuthSettings oauth = OAuthSetup.B(context);

  string authMode = context.MC("AuthMode");

  // WEB mode reuses the earlier request token; other modes pass 1 to OAuth1SignIn.W instead of 0.
  if (!pq.Lb(authMode) && pq.Np(authMode, "WEB")) {
  oauth.Z(context.MC("AuthToken"));

  oauth.ju(context.MC("AuthKey"));

  OAuth1SignIn.W(oauth, context, true, 0);
  }
  else {
  oauth.ju(context.MC("AuthKey"));

  OAuth1SignIn.W(oauth, context, true, 1);
  }

  W(context, oauth);
  }

  public OAuthSetup () {
  }


}
}
