using System;

namespace Syrilix.Web
{
    /// <summary>
    /// A sign-in method: fills credentials, cookies and headers into the authentication data.
    /// </summary>
    public interface IAuthentication
    {
        void Authenticate(AuthenticationData authenticationData, Boolean forceNewAuth);

        /// <summary>
        /// Identifies the scope under which a sign-in result may be cached and reused.
        /// </summary>
        Object GetScopeIdentifier(AuthenticationData authenticationData);
    }
}
