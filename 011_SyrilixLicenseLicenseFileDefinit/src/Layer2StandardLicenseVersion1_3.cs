/*
 * Defines the "1.3" layout with the same ten evidence names and Types as the "1.2" definition. Its
 * only overrides are Version and CreateEvidenceBindings. Unlike "1.2" and "1.2a", it has no
 * IsCommentedEvidence override.
 */
using System;
using System.Collections.Generic;
using Syrilix.License.Base;
using Syrilix.License.Xml;

namespace Syrilix.License.LicenseFileDefinitions
{
    public class Layer2StandardLicenseVersion1_3 : XmlLicenseFileDefinition
    {
        private const String VERSION = "1.3";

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
        /// Returns a new dictionary on each call that maps each of the ten names to a Type.
        /// machineNames, product, expiryDate and issueDate are the only keys bound to their own
        /// specialised evidence Types; the other six all use LicenseEvidence.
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
