/*
 * Runs several authentications in order against the same AuthenticationData, so each one can add
 * credentials, cookies or headers; an exception from one stops the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Web
{
  public class AuthenticationSequence : BaseAuthentication
  {
    private readonly IEnumerable<IAuthentication> _authentications;

    public AuthenticationSequence(IEnumerable<IAuthentication> authentications)
    {
      ErrorHandling.CheckForNull(nameof(authentications), authentications);

      _authentications = authentications;
    }

    public override void Authenticate(AuthenticationData authenticationData, Boolean forceNewAuth)
    {
      ErrorHandling.CheckForNull(nameof(authenticationData), authenticationData);

      foreach (var authentication in _authentications)
      {
        authentication.Authenticate(authenticationData, forceNewAuth);
      }
    }

    public override Object GetScopeIdentifier(AuthenticationData authenticationData)
    {
      // Combines each member's scope identifier with ';'.
      return _authentications.Select(x => x.GetScopeIdentifier(authenticationData).ToString()).ConcatToString(";");
    }

    public override String ToString()
    {
      // The name is the members' names joined by commas, e.g. 'Anonymous,Microsoft_Modern'.
      return String.Join(",", _authentications.Select(x => x.ToString()));
    }
  }
}
