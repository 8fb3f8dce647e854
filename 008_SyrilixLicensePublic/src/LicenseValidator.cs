/*
 * Validates a product license by turning an XML license document into an evidence set with a
 * serializer built from one or more license file definitions. It then checks that set against a
 * public key read from an embedded resource. The static overload skips parsing and checks an
 * evidence set that is already built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.XPath;
using Syrilix.License.Base;
using Syrilix.License.Xml;

namespace Syrilix.License.Public
{
    public class LicenseValidator
    {
        private const string PUBLIC_KEY_RESOURCE_NAME = "Syrilix.License.Public.PublicKey.xml";
        private readonly EvidenceSetXmlSerializer _serializer;
        private readonly List<IXmlLicenseFileDefinition> _licenseFileDefinitions = new List<IXmlLicenseFileDefinition>();

        public LicenseValidator(IXmlLicenseFileDefinition licenseFileDefinition)
        {
            _licenseFileDefinitions.Add(licenseFileDefinition);
            _serializer = new EvidenceSetXmlSerializer(_licenseFileDefinitions);
        }

        public LicenseValidator(IEnumerable<IXmlLicenseFileDefinition> licenseFileDefinitions)
        {
            // Copies the sequence into a new list, replacing the field's initial list, so later
            // changes to the caller's collection don't reach the serializer.
            _licenseFileDefinitions = new List<IXmlLicenseFileDefinition>(licenseFileDefinitions);
            _serializer = new EvidenceSetXmlSerializer(_licenseFileDefinitions);
        }

        public void ValidateLicense(ProductIdentity productIdentity, IXPathNavigable licenseFile)
        {
            LicenseEvidenceSet evidenceSet = _serializer.CreateEvidenceSet(licenseFile);
            ValidateLicense(productIdentity, evidenceSet);
        }

        public void ValidateLicense(ProductIdentity productIdentity, IXPathNavigable licenseFile, System.Type[] disabledEvidences)
        {
            // The disabled evidence types are only passed along to the serializer.
            LicenseEvidenceSet evidenceSet = _serializer.CreateEvidenceSet(licenseFile, disabledEvidences);
            ValidateLicense(productIdentity, evidenceSet);
        }

        public static void ValidateLicense(ProductIdentity productIdentity, LicenseEvidenceSet evidenceSet)
        {
            // The key is read again from the resource on every check.
            evidenceSet.CheckLicense(GetPublicKey(), productIdentity);
        }

        private static string GetPublicKey()
        {
            // If no resource has this exact name, the stream is null and the StreamReader
            // constructor throws.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(PUBLIC_KEY_RESOURCE_NAME);
            StreamReader reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
