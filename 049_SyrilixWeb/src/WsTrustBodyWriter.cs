/*
 * Writes a RequestSecurityToken as a WCF message body by handing it to a WSTrustRequestSerializer
 * at the moment the body is written.
 */
using System.Xml;
using System.ServiceModel.Channels;
using System.IdentityModel.Protocols.WSTrust;
using Syrilix.Common;

namespace Syrilix.Web
{
    internal class WsTrustBodyWriter : BodyWriter
    {
        private readonly RequestSecurityToken _securityToken;
        private readonly WSTrustRequestSerializer _serializer;

        /// <summary>
        /// Passing false marks the body as unbuffered, so it is not declared writable more than
        /// once.
        /// </summary>
        public WsTrustBodyWriter(WSTrustRequestSerializer serializer, RequestSecurityToken securityToken)
            : base(false)
        {
            ErrorHandling.CheckForNull("serializer", serializer);
            _serializer = serializer;
            _securityToken = securityToken;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            // A new serialization context is created on each write.
            _serializer.WriteXml(_securityToken, writer, new WSTrustSerializationContext());
        }
    }
}
