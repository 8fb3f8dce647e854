/*
 * Builds OAuth settings from the context, then outputs the OAuth 1 sign-in URL plus those
 * settings' token and key.
 */
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class GetOAuthAuthorizationUrlOperation : IOperation {

  public string tR () {
  return "";
  }

  public void lz (OperationContext context) {

  OAuthSettings oauth = bz220n.OAuthSetup.B(context);

  context.CU("url", OAuth1SignIn.K(oauth, context, true));

  context.CU("AuthToken", oauth.NG());

  context.CU("AuthKey", oauth.No());
  context.MJ();
  }

  public GetOAuthAuthorizationUrlOperation () {
  }


}
}
