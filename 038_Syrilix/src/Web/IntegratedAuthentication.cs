using System.Net;
#pragma warning disable 618

namespace Syrilix.Web
{
    internal class IntegratedAuthentication : BaseAuthentication
    {
        public override string ToString()
        {
            return "Windows Integrated";
        }

        /// <summary>
        /// Always uses the process's current Windows identity, so forceNewAuth has no effect here.
        /// </summary>
        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            authenticationData.Credentials = CredentialCache.DefaultCredentials;
        }
    }
}
