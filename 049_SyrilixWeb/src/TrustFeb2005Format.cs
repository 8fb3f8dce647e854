/*
 * Describes the February 2005 WS-Trust variant: its own Issue and bearer URIs, and Assign sets the
 * older TrustVersion on the factory.
 */
using System.ServiceModel.Security;
using Microsoft.IdentityModel.Protocols.WSTrust;

namespace Syrilix.Web
{
    internal class TrustFeb2005Format : ITrustFormat
    {
        public string Issue => "http://schemas.xmlsoap.org/ws/2005/02/trust/Issue";

        /// <summary>
        /// The bearer key type comes from a 2005/05 identity namespace, not from the trust
        /// namespace used for Issue.
        /// </summary>
        public string Bearer => "http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey";

        public void Assign(WSTrustChannelFactory factory)
        {
            factory.TrustVersion = TrustVersion.WSTrustFeb2005;
        }

        public override string ToString()
        {
            return "2005";
        }
    }
}
