/*
 * Holds the XML reply of an entitlement token check, read by XmlSerializer from the
 * VerifyEntitlementTokenResponse root element in the data-contract namespace. Every field,
 * including dates, flags and seat counts, stays a raw string, so callers must parse values such as
 * IsValid, IsExpired or Seats themselves.
 */
using System.Xml;
using System.Xml.Serialization;
using Syrilix.Xml;

namespace Syrilix.SharePoint
{
    [XmlRoot("VerifyEntitlementTokenResponse", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.OfficeMarketplace.ServicePlatform.VerificationAgent.Service.Contract")]
    public class VerifyEntitlementTokenResponse
    {
        [XmlElement("AssetId")]
        public string AssetId { get; set; }

        [XmlElement("DeploymentId")]
        public string DeploymentId { get; set; }

        [XmlElement("EntitlementAcquisitionDate")]
        public string EntitlementAcquisitionDate { get; set; }

        [XmlElement("EntitlementExpiryDate")]
        public string EntitlementExpiryDate { get; set; }

        [XmlElement("EntitlementType")]
        public string EntitlementType { get; set; }

        [XmlElement("IsExpired")]
        public string IsExpired { get; set; }

        [XmlElement("IsSiteLicense")]
        public string IsSiteLicense { get; set; }

        [XmlElement("IsTest")]
        public string IsTest { get; set; }

        [XmlElement("IsValid")]
        public string IsValid { get; set; }

        [XmlElement("ProductId")]
        public string ProductId { get; set; }

        [XmlElement("Seats")]
        public string Seats { get; set; }

        [XmlElement("SignInDate")]
        public string SignInDate { get; set; }

        [XmlElement("TokenExpiryDate")]
        public string TokenExpiryDate { get; set; }

        [XmlElement("UserId")]
        public string UserId { get; set; }

        /// <summary>
        /// Serializes the current property values again on each read, so it shows later edits
        /// rather than the text first received.
        /// </summary>
        public string RawXml => XmlSerializerUtil.SerializeToString(this, true);
    }
}
