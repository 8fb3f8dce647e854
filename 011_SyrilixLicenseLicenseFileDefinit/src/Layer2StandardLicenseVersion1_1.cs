/*
 * Defines the "1.1" XML license file layout on top of XmlLicenseFileDefinition. It has the same
 * seven evidence bindings as the "1.0" definition and no IsObsolete override.
 */
using Syrilix.License.Base;
using Syrilix.License.Xml;
using System;
using System.Collections.Generic;

namespace Syrilix.License.LicenseFileDefinitions
{
    public class Layer2StandardLicenseVersion1_1 : XmlLicenseFileDefinition
    {
        private const String VERSION = "1.1";

        private const String LICENSE_COUNT_NAME = "licenseCount";
        private const String MACHINE_NAMES_NAME = "machineNames";
        private const String PRODUCT_ID_NAME = "product";
        private const String EXPIRY_DATE_NAME = "expiryDate";
        private const String LICENSEE_NAME = "licensee";
        private const String ISSUER_NAME = "issuer";
        private const String ISSUE_DATE_NAME = "issueDate";

        public override String Version { get { return VERSION; } }
        /// <summary>
        /// This definition reports Int32.MaxValue (2147483647) for WildcardRepresentation. None of
        /// the other five definitions in LicenseFileVersions.All overrides this property.
        /// </summary>
        public override Int32 WildcardRepresentation { get { return Int32.MaxValue; } }

        /// <summary>
        /// Keys must stay distinct. A repeated key in this collection initializer makes
        /// Dictionary.Add throw ArgumentException on every call, so no bindings would be returned.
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
