/*
 * Defines the "1.4" layout, whose ten evidence names and Types match the "1.3" definition entry
 * for entry. It adds a UseFixedHashCalculation override that returns true. LicenseFileVersions.All
 * lists this definition first, ahead of "1.3" down to "1.0".
 */
using Syrilix.License.Xml;
using System;
using System.Collections.Generic;
using Syrilix.License.Base;

namespace Syrilix.License.LicenseFileDefinitions
{
    // This class is like ...Version1_3 but uses fixed hash calculation
    public class Layer2StandardLicenseVersion1_4 : XmlLicenseFileDefinition
    {
        private const String VERSION = "1.4";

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
        /// <summary>
        /// Among the six definitions in LicenseFileVersions.All, only this one overrides
        /// UseFixedHashCalculation.
        /// </summary>
        public override Boolean UseFixedHashCalculation { get { return true; } }

        /// <summary>
        /// Keep these bindings in step with the "1.3" definition if the two are to differ only in
        /// version string and hash flag. Each call allocates a fresh dictionary of ten entries.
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
