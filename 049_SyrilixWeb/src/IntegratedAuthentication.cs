/*
 * Sets the current process's default network credentials on the authentication data; forceNewAuth
 * has no effect, and no cookies or headers are added.
 */
using System.Net;

namespace Syrilix.Web
{
    public class IntegratedAuthentication : BaseAuthentication
    {
        public override string ToString()
        {
            return "Windows Integrated";
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            authenticationData.Credentials = CredentialCache.DefaultCredentials;
        }
    }
}
