/*
 * Validates a product license read from productkey.xml inside the root directory of the product's
 * SharePoint feature definition. Subclasses supply the feature id, product id and version.
 * Validate first checks that the feature and the file exist, throwing the specific exceptions,
 * then passes the parsed evidence set to the license library. The public properties read single
 * evidence values from the same lazily loaded, cached evidence set and return defaults when the
 * file or value is missing. ClearCache forces a reload from disk on the next access.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Syrilix.License.Base;
using Syrilix.License.LicenseFileDefinitions;
using Syrilix.License.Public;
using Syrilix.License.Xml;
using Microsoft.SharePoint.Administration;

namespace Syrilix.SharePoint.Base.License
{
    public abstract class ProductLicenseValidator
    {
        /// <summary>
        /// Placeholders are {0} feature id, {1} product id and {2} version, filled in by
        /// CheckLicenseFilePath.
        /// </summary>
        private const string FEATURE_NOT_FOUND_MESSAGE
            = "The SharePoint-Feature (ID: '{0}') of the product {1} (Version: {2}) could not be found in the SharePoint-farm! Please make sure the product has been installed properly.";

        private const string LICENSE_FILE_NOT_FOUND_MESSAGE
            = "The license file '{0}' for the product {1} (Version: {2}) could not be found! Please make sure the product has been licensed properly.";

        private const string PRODUCT_KEY_FILE_NAME = "productkey.xml";

        /// <summary>
        /// Stays null until LoadLicense succeeds, and is reset by ClearCache.
        /// </summary>
        private LicenseEvidenceSet _license;

        protected abstract Guid FeatureId { get; }
        protected abstract string ProductId { get; }
        protected abstract Version ProductVersion { get; }

        public string Edition
        {
            get { return ReadLicenseEvidence<string>(EvidenceNames.edition); }
        }

        public DateTime ExpiryDate
        {
            get { return ReadLicenseEvidence<DateTime>(EvidenceNames.expiryDate); }
        }

        public bool IsProductional
        {
            get { return ReadLicenseEvidence<bool>(EvidenceNames.productional); }
        }

        public string Licensee
        {
            get { return ReadLicenseEvidence<string>(EvidenceNames.licensee); }
        }

        private LicenseEvidenceSet License
        {
            get
            {
                // When the file is missing, LoadLicense returns null without caching, so every
                // later access tries the disk again.
                return _license ?? LoadLicense();
            }
        }

        [Obsolete("Diese Methode sollte nicht mehr verwendet werden: Verwenden Sie stattdessen die ClearCache()-Methode der ProductLicenseValidator-Instanz.")]
        public static void ClearLicenseCache()
        {
        }

        public void ClearCache()
        {
            _license = null;
        }

        /// <summary>
        /// Prüft die Gültigkeit der Produkt-Lizenz.
        /// </summary>
        public void Validate()
        {
            // Runs first so that a missing feature or file surfaces as its own exception instead
            // of a null license reaching the validator.
            CheckLicenseFilePath();
            CheckLicense(ProductId, ProductVersion, License);
        }

        private void CheckLicenseFilePath()
        {
            var licensePath = GetLicenseFilePath(FeatureId);

            if (licensePath == null)
            {
                throw new FeatureNotInstalledException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        FEATURE_NOT_FOUND_MESSAGE,
                        FeatureId,
                        ProductId,
                        ProductVersion));
            }

            if (!File.Exists(licensePath))
            {
                throw new LicenseFileNotFoundException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        LICENSE_FILE_NOT_FOUND_MESSAGE,
                        licensePath,
                        ProductId,
                        ProductVersion));
            }
        }

        /// <summary>
        /// Derived classes can override this to supply the XML another way. If the feature is
        /// missing, the path is null and File.Exists returns false, so this also returns null,
        /// which LoadLicense treats as no license.
        /// </summary>
        protected virtual IXPathNavigable ReadLicenseXml()
        {
            var licensePath = GetLicenseFilePath(FeatureId);

            if (!File.Exists(licensePath))
            {
                return null;
            }

            // Load license into XmlDocument
            var xmlDoc = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities referenced
            // by the license file.
            xmlDoc.XmlResolver = null;
            using (var stream = File.Open(licensePath, FileMode.Open, FileAccess.Read))
            {
                xmlDoc.Load(stream);
            }
            return xmlDoc;
        }

        /// <summary>
        /// Prüft die Gültigkeit einer Lizenz.
        /// </summary>
        private static void CheckLicense(
            string productId, Version version, LicenseEvidenceSet license)
        {
            var identity = new ProductIdentity(productId, version);

            LicenseValidator.ValidateLicense(identity, license);
        }

        private static SPFeatureDefinition GetFeature(Guid featureId)
        {
            // Scans the farm's feature definitions by id and yields null when none matches, which
            // GetLicenseFilePath passes on.
            return SPFarm.Local.FeatureDefinitions.FirstOrDefault(x => x.Id.Equals(featureId));
        }

        /// <summary>
        /// Ermittelt den Pfad zur Lizenzdatei.
        /// </summary>
        private static string GetLicenseFilePath(Guid featureId)
        {
            var feat = GetFeature(featureId);

            if (feat == null)
            {
                return null;
            }

            // For example, a feature root directory R gives the path R\productkey.xml.
            return Path.Combine(feat.RootDirectory, PRODUCT_KEY_FILE_NAME);
        }

        private LicenseEvidenceSet LoadLicense()
        {
            var xml = ReadLicenseXml();

            // If the license xml could not be found by the variant reader, return null
            if (xml == null)
            {
                return null;
            }
            var reader = new EvidenceSetXmlSerializer(LicenseFileVersions.All);
            _license = reader.CreateEvidenceSet(xml);
            return _license;
        }

        /// <summary>
        /// Each call goes through License, so a missing file triggers a fresh load attempt. No
        /// license, absent evidence or a null value all give default(T), for example false for
        /// IsProductional or DateTime.MinValue for ExpiryDate.
        /// </summary>
        private T ReadLicenseEvidence<T>(EvidenceNames evidenceName)
        {
            // return default value if no license can be found or initialized
            if (License == null)
            {
                return default(T);
            }
            // return default value if the evidence does not exist
            if (!License.Contains(evidenceName))
            {
                return default(T);
            }
            var value = License[evidenceName].Value;
            if (value == null)
            {
                return default(T);
            }
            // String dates are parsed by DateTimeConverter instead of the culture-dependent
            // ChangeType below.
            if (typeof(T) == typeof(DateTime) && value is string)
            {
                return (T)(object)DateTimeConverter.Parse(value.ToString());
            }
            // Other values are converted using the current culture, and a value that cannot be
            // converted makes ChangeType throw.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
        }
    }
}
