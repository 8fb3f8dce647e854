/*
 * Describes WS-Trust 1.3 to a channel factory: the Issue request-type URI, the Bearer key-type
 * URI, and the matching TrustVersion that Assign sets.
 */
using System.ServiceModel.Security;
using Microsoft.IdentityModel.Protocols.WSTrust;

namespace Syrilix.Web
{
    internal class Trust13Format : ITrustFormat
    {
        public string Issue => "http://docs.oasis-open.org/ws-sx/ws-trust/200512/Issue";

        public string Bearer => "http://docs.oasis-open.org/ws-sx/ws-trust/200512/Bearer";

        public void Assign(WSTrustChannelFactory factory)
        {
            factory.TrustVersion = TrustVersion.WSTrust13;
        }

        /// <summary>
        /// Returns a short version label instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return "13";
        }
    }
}
