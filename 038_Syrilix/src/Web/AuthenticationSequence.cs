/*
 * Runs several authentications in turn on the same AuthenticationData, so later steps can read or
 * extend what earlier ones added. Its scope identifier joins the members' identifiers with ";",
 * and its name lists the member names separated by ",", both through helper extensions.
 */
using System.Collections.Generic;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class AuthenticationSequence : BaseAuthentication
    {
        private readonly IEnumerable<IAuthentication> _authentications;

        public AuthenticationSequence(IEnumerable<IAuthentication> authentications)
        {
            ErrorHandling.CheckForNull(nameof(authentications), authentications);

            _authentications = authentications;
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            ErrorHandling.CheckForNull(nameof(authenticationData), authenticationData);

            // An exception stops the sequence, and the remaining steps do not run.
            foreach (IAuthentication authentication in _authentications)
            {
                authentication.Authenticate(authenticationData, forceNewAuth);
            }
        }

        public override object GetScopeIdentifier(AuthenticationData authenticationData)
        {
            return _authentications.Select(x => x.GetScopeIdentifier(authenticationData).ToString()).Concat(";");
        }

        public override string ToString()
        {
            return _authentications.Select(x => x.ToString()).ToString(',');
        }
    }
}
