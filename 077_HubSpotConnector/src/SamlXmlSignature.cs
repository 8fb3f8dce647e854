/*
 * Adjusts signature verification for signed assertions. When a signature's info is reported, each
 * reference URI loses its first character and gets the prefix "@AssertionID=" (kind 0) or "@ID="
 * (kind 1); any other kind leaves the URI unchanged. The assertion's certificate, when set,
 * replaces the signer certificate. This runs after parsing and before reference digests are
 * checked, and it does not raise the base class's SignatureInfo event.
 */
namespace HubSpotConnector
{
   internal sealed class SamlXmlSignature : XmlSignature
   {
      internal int idAttributeKind;
      internal SamlAssertionSigner assertion;

      public SamlXmlSignature(object owner, object config, int idKind) : base (owner, config)
      {
         this.idAttributeKind = idKind;
      }
      public void SetAssertion(SamlAssertionSigner value)
      {
         this.assertion = value;
      }
      public override void OnSignatureInfo(string signatureId, bool hasCertificate)
      {
         for (int i = 0; i < this.GetReferences().Count; i++)
         {
            SignatureReference reference = (SignatureReference)this.GetReferences()[i];
            if (this.idAttributeKind == 0)
            {
               reference.SetUri("@AssertionID=" + BinaryConverter.Substring(reference.GetUri(), 1));
            }
            else if (this.idAttributeKind == 1)
            {
               reference.SetUri("@ID=" + BinaryConverter.Substring(reference.GetUri(), 1));
            }
         }
         if (this.assertion != null && this.assertion.GetCertificate() != null)
         {
            this.SetSignerCert(this.assertion.GetCertificate());
         }
      }
   }
}
