/*
 * Describes the "1.0" XML license file layout by overriding members of XmlLicenseFileDefinition.
 * It reports its version string, sets IsObsolete to true and supplies seven bindings from an
 * evidence name to a Type.
 */
using Syrilix.License.Base;
using Syrilix.License.Xml;
using System;
using System.Collections.Generic;

namespace Syrilix.License.LicenseFileDefinitions
{
    public class Layer2StandardLicenseVersion1 : XmlLicenseFileDefinition
    {
        private const String VERSION = "1.0";

        private const String LICENSE_COUNT_NAME = "licenseCount";
        private const String MACHINE_NAMES_NAME = "machineNames";
        private const String PRODUCT_ID_NAME = "product";
        private const String EXPIRY_DATE_NAME = "expiryDate";
        private const String LICENSEE_NAME = "licensee";
        private const String ISSUER_NAME = "issuer";
        private const String ISSUE_DATE_NAME = "issueDate";

        public override String Version { get { return VERSION; } }
        /// <summary>
        /// Among the six definitions in LicenseFileVersions.All, only this one overrides
        /// IsObsolete. Layer2StandardLicenseVersion1_1 has the same seven bindings without this
        /// override.
        /// </summary>
        public override Boolean IsObsolete { get { return true; } }

        /// <summary>
        /// Each call builds a new dictionary, so a caller that changes the result does not affect
        /// later calls. licenseCount, licensee and issuer all map to the plain LicenseEvidence
        /// type.
        /// </summary>
        protected override IDictionary<String, Type> CreateEvidenceBindings()
        {
            return new Dictionary<String, Type>()
            {
                { LICENSE_COUNT_NAME, typeof(LicenseEvidence) },
                { MACHINE_NAMES_NAME, typeof(MachineNamesEvidence) },
                { PRODUCT_ID_NAME, typeof(ProductIdentityEvidence) },
                { EXPIRY_DATE_NAME, typeof(ExpiryDateEvidence) },
                { LICENSEE_NAME, typeof(LicenseEvidence) },
                { ISSUER_NAME, typeof(LicenseEvidence) },
                { ISSUE_DATE_NAME, typeof(DateLicenseEvidence) },
            };
        }
    }
}
