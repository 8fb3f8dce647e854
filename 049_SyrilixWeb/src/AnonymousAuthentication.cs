/*
 * Authentication that adds nothing to the request data and reports its name as Anonymous.
 */
using System;

namespace Syrilix.Web
{
  public class AnonymousAuthentication : BaseAuthentication
  {
    public override String ToString()
    {
      return "Anonymous";
    }

    public override void Authenticate(AuthenticationData authenticationData, Boolean forceNewAuth)
    {
    }
  }
}
