/*
 * Adds access-token request parameters: HubSpotQueries.B runs first, then state when State is set,
 * then redirect_uri from CallbackUrl when that is set and the boolean flag beside it is false.
 */
using EvdeFen.Sql;
using HubSpotConnector;

namespace HubSpotConnector {
  internal class OAuthAccessTokenBuilder : OAuthTokenRequestBase {
    public override void AddAuthParams(ActionContext c, MetadataItem e) {
      ConnectionProperties param = e.vp();
      HubSpotQueries.B(c, e);

      if (!StringHelper.Qj(c.Dl("State"))) 
        param.o("state", c.Dl("State"));

      if (!(StringHelper.oh(c.Dl("IsCDataOAuth"), false) || StringHelper.Qj(c.Dl("CallbackUrl"))))
        param.o("redirect_uri", c.Dl("CallbackUrl"));
    }
  }
}
