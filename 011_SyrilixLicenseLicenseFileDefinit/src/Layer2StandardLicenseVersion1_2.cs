/*
 * Defines the "1.2" layout, which adds edition, productional and orderNumber to the seven earlier
 * evidence names for ten bindings in total. IsCommentedEvidence returns true for exactly those
 * three added names. CreateEvidenceBindings maps every name, old and new, to its Type.
 */
using Syrilix.License.Base;
using System;
using System.Collections.Generic;
using Syrilix.License.Xml;

namespace Syrilix.License.LicenseFileDefinitions
{
    public class Layer2StandardLicenseVersion1_2 : XmlLicenseFileDefinition
    {
        private const String VERSION = "1.2";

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
        /// Uses the string == operator, which is ordinal and case-sensitive. "edition" yields true,
        /// but "Edition", null, or any name outside the three yields false.
        /// </summary>
        public override Boolean IsCommentedEvidence(String evidenceName)
        {
            if (evidenceName == EDITION_NAME || evidenceName == PRODUCTIONAL_LICENSE_NAME || evidenceName == ORDER_NUMBER_NAME)
                return true;
            return false;
        }

        /// <summary>
        /// Productional is written first, but Dictionary enumeration order is not guaranteed, so
        /// callers should not depend on it. All three added names bind to LicenseEvidence.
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
