// Stand-in for the Windows Identity Foundation 3.5 assembly Microsoft.IdentityModel: the WS-Trust client bindings.
using System;
using System.IdentityModel.Tokens;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.ServiceModel.Security.Tokens;

namespace Microsoft.IdentityModel.Protocols.WSTrust.Bindings
{
    /// <summary>
    /// A binding to a WS-Trust endpoint: SOAP 1.2 with WS-Addressing 1.0 over HTTPS, secured as the
    /// security mode says (message, transport, or transport with message credentials).
    /// </summary>
    public abstract class WSTrustBindingBase : Binding
    {
        protected WSTrustBindingBase(SecurityMode securityMode)
        {
            SecurityMode = securityMode;
        }

        public SecurityMode SecurityMode { get; set; }

        public TrustVersion TrustVersion { get; set; } = TrustVersion.WSTrust13;

        public override string Scheme => SecurityMode == SecurityMode.Message ? "http" : "https";

        public override BindingElementCollection CreateBindingElements()
        {
            var elements = new BindingElementCollection();
            var security = SecurityMode == SecurityMode.Transport ? null : CreateSecurityBindingElement();
            if (security != null)
            {
                security.MessageSecurityVersion = TrustVersion == TrustVersion.WSTrustFeb2005
                    ? MessageSecurityVersion.WSSecurity11WSTrustFebruary2005WSSecureConversationFebruary2005WSSecurityPolicy11BasicSecurityProfile10
                    : MessageSecurityVersion.WSSecurity11WSTrust13WSSecureConversation13WSSecurityPolicy12BasicSecurityProfile10;
                elements.Add(security);
            }

            elements.Add(new TextMessageEncodingBindingElement(MessageVersion.Soap12WSAddressing10, System.Text.Encoding.UTF8));
            elements.Add(CreateTransport());
            return elements;
        }

        protected abstract SecurityBindingElement CreateSecurityBindingElement();

        protected virtual HttpTransportBindingElement CreateTransport()
        {
            return SecurityMode == SecurityMode.Message ? new HttpTransportBindingElement() : new HttpsTransportBindingElement();
        }
    }

    public class WindowsWSTrustBinding : WSTrustBindingBase
    {
        public WindowsWSTrustBinding() : this(SecurityMode.Message)
        {
        }

        public WindowsWSTrustBinding(SecurityMode securityMode) : base(securityMode)
        {
        }

        protected override SecurityBindingElement CreateSecurityBindingElement()
        {
            return SecurityMode == SecurityMode.Message
                ? SecurityBindingElement.CreateSspiNegotiationBindingElement(true)
                : SecurityBindingElement.CreateSspiNegotiationOverTransportBindingElement(true);
        }

        protected override HttpTransportBindingElement CreateTransport()
        {
            var transport = base.CreateTransport();
            if (SecurityMode == SecurityMode.Transport)
            {
                transport.AuthenticationScheme = System.Net.AuthenticationSchemes.Negotiate;
            }

            return transport;
        }
    }

    public class CertificateWSTrustBinding : WSTrustBindingBase
    {
        public CertificateWSTrustBinding() : this(SecurityMode.Message)
        {
        }

        public CertificateWSTrustBinding(SecurityMode securityMode) : base(securityMode)
        {
        }

        protected override SecurityBindingElement CreateSecurityBindingElement()
        {
            return SecurityMode == SecurityMode.Message
                ? SecurityBindingElement.CreateMutualCertificateBindingElement()
                : SecurityBindingElement.CreateCertificateOverTransportBindingElement();
        }

        protected override HttpTransportBindingElement CreateTransport()
        {
            var transport = base.CreateTransport();
            if (SecurityMode == SecurityMode.Transport && transport is HttpsTransportBindingElement https)
            {
                https.RequireClientCertificate = true;
            }

            return transport;
        }
    }

    public class UserNameWSTrustBinding : WSTrustBindingBase
    {
        private readonly HttpClientCredentialType _clientCredentialType;

        public UserNameWSTrustBinding() : this(SecurityMode.Message)
        {
        }

        public UserNameWSTrustBinding(SecurityMode securityMode) : this(securityMode, HttpClientCredentialType.None)
        {
        }

        public UserNameWSTrustBinding(SecurityMode securityMode, HttpClientCredentialType clientCredentialType) : base(securityMode)
        {
            _clientCredentialType = clientCredentialType;
        }

        protected override SecurityBindingElement CreateSecurityBindingElement()
        {
            return SecurityMode == SecurityMode.Message
                ? SecurityBindingElement.CreateUserNameForSslBindingElement()
                : SecurityBindingElement.CreateUserNameOverTransportBindingElement();
        }

        protected override HttpTransportBindingElement CreateTransport()
        {
            var transport = base.CreateTransport();
            if (SecurityMode == SecurityMode.Transport)
            {
                transport.AuthenticationScheme = _clientCredentialType == HttpClientCredentialType.Digest
                    ? System.Net.AuthenticationSchemes.Digest
                    : System.Net.AuthenticationSchemes.Basic;
            }

            return transport;
        }
    }

    public class KerberosWSTrustBinding : WSTrustBindingBase
    {
        public KerberosWSTrustBinding() : this(SecurityMode.Message)
        {
        }

        public KerberosWSTrustBinding(SecurityMode securityMode) : base(securityMode)
        {
        }

        protected override SecurityBindingElement CreateSecurityBindingElement()
        {
            return SecurityMode == SecurityMode.Message
                ? SecurityBindingElement.CreateKerberosBindingElement()
                : SecurityBindingElement.CreateKerberosOverTransportBindingElement();
        }
    }

    public class IssuedTokenWSTrustBinding : WSTrustBindingBase
    {
        public IssuedTokenWSTrustBinding() : base(SecurityMode.TransportWithMessageCredential)
        {
        }

        public SecurityKeyType KeyType { get; set; } = SecurityKeyType.SymmetricKey;

        public bool EnableRsaProofKeys { get; set; }

        protected override SecurityBindingElement CreateSecurityBindingElement()
        {
            var parameters = new IssuedSecurityTokenParameters { KeyType = KeyType };
            if (KeyType == SecurityKeyType.AsymmetricKey && !EnableRsaProofKeys)
            {
                throw new InvalidOperationException("Asymmetric proof keys need EnableRsaProofKeys.");
            }

            return SecurityMode == SecurityMode.Message
                ? SecurityBindingElement.CreateIssuedTokenForSslBindingElement(parameters)
                : SecurityBindingElement.CreateIssuedTokenOverTransportBindingElement(parameters);
        }
    }
}
