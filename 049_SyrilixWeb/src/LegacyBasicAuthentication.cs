/*
 * Overrides Authenticate so that it only sets a NetworkCredential built from User, Password and
 * Domain on the authentication data. It ignores forceNewAuth and adds no cookies or headers.
 */
using System.Net;

namespace Syrilix.Web
{
    public class LegacyBasicAuthentication : BasicAuthentication
    {
        public LegacyBasicAuthentication(string name, string user, string password)
            : base(name, user, password)
        {
        }

        public override void Authenticate(AuthenticationData authenticationData, bool forceNewAuth)
        {
            authenticationData.Credentials = new NetworkCredential(User, Password, Domain);
        }

        public override string ToString()
        {
            return "legacy " + Name + "-authentication with user '" + User + "'";
        }
    }
}
