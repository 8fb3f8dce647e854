/*
 * Adds authorization-URL parameters: HubSpotQueries.B runs first, then state when State is set,
 * then redirect_uri from CallbackUrl when that is set and the boolean flag beside it is false.
 */
using EvdeFen.Sql;
using HubSpotConnector;

namespace HubSpotConnector {  
  internal class OAuthAuthorizationUrlBuilder : OAuthAuthorizationRequestBase {
    public override void AddAuthorizationParams(ActionContext b, MetadataItem k) {
      ConnectionProperties qp = k.vp();
      HubSpotQueries.B(b, k);

      if (!StringHelper.Qj(b.Dl("State"))) 
        qp.o("state", b.Dl("State"));

      if (!(StringHelper.oh(b.Dl("IsCDataOAuth"), false) || StringHelper.Qj(b.Dl("CallbackUrl"))))
        qp.o("redirect_uri", b.Dl("CallbackUrl"));
    }
  }
}
