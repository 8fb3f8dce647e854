/*
 * Leaves the authentication data untouched, so nothing is added to the request, and reports its
 * name as "Anonymous".
 */
namespace Syrilix.Web
{   
    internal class AnonymousAuthentication : BaseAuthentication
    {
        public override string ToString()
        {
            return "Anonymous";
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            // No authentication step required.
        }
    }
}
