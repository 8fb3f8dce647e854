/*
 * Defines the "1.2a" layout with the same ten bindings as the "1.2" definition. It adds an
 * XmlNamespace override and sets IsVariantVersion to true. Its IsCommentedEvidence leaves edition
 * out, so only productional and orderNumber return true. Edition is still bound to LicenseEvidence
 * like the other two.
 */
using Syrilix.License.Base;
using System;
using System.Collections.Generic;
using Syrilix.License.Xml;

namespace Syrilix.License.LicenseFileDefinitions
{
    public class Layer2StandardLicenseVersion1_2a : XmlLicenseFileDefinition
    {
        private const String VERSION = "1.2a";

        private const String LICENSE_COUNT_NAME = "licenseCount";
        private const String MACHINE_NAMES_NAME = "machineNames";
        private const String PRODUCT_ID_NAME = "product";
        private const String EXPIRY_DATE_NAME = "expiryDate";
        private const String LICENSEE_NAME = "licensee";
        private const String ISSUER_NAME = "issuer";
        private const String ISSUE_DATE_NAME = "issueDate";
        private const String EDITION_NAME = "edition";
        private const String PRODUCTIONAL_LICENSE_NAME = "productional";
        private const String ORDER_NUMBER_NAME = "orderNumber";

        public override String Version { get { return VERSION; } }
        public override String XmlNamespace { get { return "http://www.licensing.example/schemas/license1.2"; } }
        /// <summary>
        /// Among the six definitions in LicenseFileVersions.All, only this one overrides
        /// IsVariantVersion.
        /// </summary>
        public override bool IsVariantVersion { get { return true; } }
        /// <summary>
        /// For example, "productional" returns true here. "edition" returns false, although the
        /// "1.2" definition returns true for it. Comparison is ordinal and case-sensitive, and null
        /// gives false.
        /// </summary>
        public override Boolean IsCommentedEvidence(String evidenceName)
        {
            if (evidenceName == PRODUCTIONAL_LICENSE_NAME || evidenceName == ORDER_NUMBER_NAME)
                return true;
            return false;
        }

        /// <summary>
        /// Builds a new dictionary on each call with ten distinct keys taken from the constants
        /// above. Renaming a constant changes the key used for that Type, and a duplicate key would
        /// make the initializer throw ArgumentException.
        /// </summary>
        protected override IDictionary<String, Type> CreateEvidenceBindings()
        {
            return new Dictionary<String, Type>()
            {
                { PRODUCTIONAL_LICENSE_NAME, typeof(LicenseEvidence) },
                { LICENSE_COUNT_NAME, typeof(LicenseEvidence) },
                { MACHINE_NAMES_NAME, typeof(MachineNamesEvidence) },
                { PRODUCT_ID_NAME, typeof(ProductIdentityEvidence) },
                { EXPIRY_DATE_NAME, typeof(ExpiryDateEvidence) },
                { LICENSEE_NAME, typeof(LicenseEvidence) },
                { ISSUER_NAME, typeof(LicenseEvidence) },
                { ISSUE_DATE_NAME, typeof(DateLicenseEvidence) },
                { EDITION_NAME, typeof(LicenseEvidence) },
                { ORDER_NUMBER_NAME, typeof(LicenseEvidence) }
            };
        }
    }
}
