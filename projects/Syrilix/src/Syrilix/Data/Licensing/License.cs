using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Syrilix.Data.Synchronization.Common;
using Syrilix.License.Base;
using Syrilix.License.Base.Exceptions;
using Syrilix.License.LicenseFileDefinitions;
using Syrilix.License.Public;
using Syrilix.License.Xml;

namespace Syrilix.Data.Licensing
{
    /// <summary>
    /// The licence file at the configured path, checked against the running product version. Without a file,
    /// or while the file fails its check, the shareware edition applies.
    /// </summary>
    public class License : ILicense
    {
        private static readonly IProductEdition[] LicensedEditions =
            { new PersonalProductEdition(), new EnterpriseProductEdition(), new InternalProductEdition() };

        private readonly string _licenseFilePath;
        private readonly Version _productVersion;

        /// <summary>The evidences of the licence file, set only while the file has passed its check.</summary>
        private LicenseEvidenceSet _evidenceSet;

        public License(string licenseFilePath, Version productVersion)
        {
            _licenseFilePath = licenseFilePath;
            _productVersion = productVersion;
            Validate(false);
        }

        public string ProductName
        {
            get { return _evidenceSet == null ? null : ((ProductIdentity)_evidenceSet[EvidenceNames.product].Value).ProductId; }
        }

        public string ProductEdition
        {
            get { return Edition.Name; }
        }

        public string OrderNumber
        {
            get { return ReadEvidence(EvidenceNames.orderNumber) ?? string.Empty; }
        }

        public DateTime ExpirationDate
        {
            get
            {
                var expiryDate = ReadEvidence(EvidenceNames.expiryDate);
                return expiryDate == null ? DateTime.MaxValue : DateTimeConverter.Parse(expiryDate);
            }
        }

        public int MaxConnectionCount
        {
            get { return Edition.MaxConnectionCount; }
        }

        public bool IsInstalled
        {
            get { return File.Exists(_licenseFilePath); }
        }

        public bool IsItemCountRestricted
        {
            get { return Edition.IsItemCountRestricted; }
        }

        private IProductEdition Edition
        {
            get
            {
                if (_evidenceSet == null)
                {
                    return new SharewareProductEdition();
                }

                var edition = ReadEvidence(EvidenceNames.edition) ?? string.Empty;
                return LicensedEditions.FirstOrDefault(x => x.Name.Equals(edition, StringComparison.InvariantCultureIgnoreCase))
                    ?? new NamedProductEdition(edition);
            }
        }

        /// <summary>
        /// Reads and checks the licence file again. A missing file is no error: the shareware edition applies.
        /// </summary>
        public void Validate(bool throwException)
        {
            _evidenceSet = null;
            if (!IsInstalled)
            {
                return;
            }

            try
            {
                _evidenceSet = Check(LoadXml(File.ReadAllBytes(_licenseFilePath)));
            }
            catch (LicenseException)
            {
                if (throwException)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Checks the given licence file and, only if it passes, stores it at the licence path.
        /// </summary>
        public void Install(byte[] license)
        {
            var evidenceSet = Check(LoadXml(license));

            var directory = Path.GetDirectoryName(Path.GetFullPath(_licenseFilePath));
            Directory.CreateDirectory(directory);
            File.WriteAllBytes(_licenseFilePath, license);
            _evidenceSet = evidenceSet;
        }

        public byte[] AsBinary()
        {
            return IsInstalled ? File.ReadAllBytes(_licenseFilePath) : new byte[0];
        }

        private IXPathNavigable LoadXml(byte[] license)
        {
            try
            {
                var document = new XmlDocument { XmlResolver = null };
                using (var stream = new MemoryStream(license))
                {
                    document.Load(stream);
                }

                return document;
            }
            catch (XmlException ex)
            {
                throw new LicenseException(string.Format("The license file '{0}' is not valid XML: {1}", _licenseFilePath, ex.Message), ex);
            }
        }

        /// <summary>
        /// Runs the licence check for the product named in the file at the running version; every failure comes
        /// back as a <see cref="LicenseException"/>.
        /// </summary>
        private LicenseEvidenceSet Check(IXPathNavigable licenseXml)
        {
            try
            {
                var evidenceSet = new EvidenceSetXmlSerializer(LicenseFileVersions.All).CreateEvidenceSet(licenseXml);
                var licensedProduct = (ProductIdentity)evidenceSet[EvidenceNames.product].Value;
                LicenseValidator.ValidateLicense(new ProductIdentity(licensedProduct.ProductId, _productVersion), evidenceSet);
                return evidenceSet;
            }
            catch (LicenseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new LicenseException(string.Format("The license file '{0}' could not be checked: {1}", _licenseFilePath, ex.Message), ex);
            }
        }

        private string ReadEvidence(EvidenceNames name)
        {
            if (_evidenceSet == null || !_evidenceSet.Contains(name))
            {
                return null;
            }

            return (_evidenceSet[name].Value ?? string.Empty).ToString();
        }

        /// <summary>
        /// A licensed edition without limits of its own.
        /// </summary>
        private class NamedProductEdition : BaseProductEdition
        {
            private readonly string _name;

            public NamedProductEdition(string name)
            {
                _name = name;
            }

            public override string Name
            {
                get { return _name; }
            }
        }
    }
}
