/*
 * Builds License objects over a fresh temporary folder per test and checks the fallback when no
 * valid file is installed. A missing, malformed, foreign-schema or unsigned file leaves the
 * shareware edition, with item counts restricted and no product name. Install refuses unsigned
 * bytes without writing the file, and the evidence check of a parsed licence raises the expiry
 * error ahead of the signature error.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Syrilix.Data.Licensing;
using Syrilix.License.Base;
using Syrilix.License.Base.Exceptions;
using Syrilix.License.LicenseFileDefinitions;
using Syrilix.License.Xml;
using Xunit;

namespace BackEnd.Tests.Licensing
{
    /// <summary>
    /// No valid licence exists here (none is made): the tests cover the rule for a server without one and the refusal
    /// of files that do not hold a valid signature.
    /// </summary>
    public class LicenseTests : IDisposable
    {
        private static readonly Version ProductVersion = new Version(1, 2, 3, 4);
        /// <summary>
        /// Each test instance gets its own GUID-named folder: the constructor creates it and
        /// Dispose deletes it recursively. xUnit builds a new instance per test, so tests never
        /// share files.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "license-" + Guid.NewGuid().ToString("N"));

        public LicenseTests()
        {
            Directory.CreateDirectory(_directory);
        }

        public void Dispose()
        {
            Directory.Delete(_directory, true);
        }

        private string LicensePath => Path.Combine(_directory, "License.xml");

        /// <summary>
        /// Produces a licence in the license1.4 schema namespace, with the expiry date written by
        /// DateTimeConverter. The key is passed in and not derived from the other elements, so the
        /// file cannot pass a signature check.
        /// </summary>
        private static string LicenseXml(DateTime expiryDate, string licenseKey = "AAAAAAAAAAAAAAAA")
        {
            return "<?xml version='1.0' encoding='utf-8'?>"
                   + "<license licenseKey='" + licenseKey + "' xmlns='http://www.syrilix.example/schemas/license1.4'>"
                   + "<product>CloudConnector, 1.*.*.*</product>"
                   + "<edition>Enterprise</edition>"
                   + "<licensee>Test</licensee>"
                   + "<expiryDate>" + DateTimeConverter.ToString(expiryDate) + "</expiryDate>"
                   + "</license>";
        }

        private static void AssertSharewareRule(License license)
        {
            Assert.Equal("Shareware", license.ProductEdition);
            Assert.True(license.IsItemCountRestricted);
            Assert.Null(license.ProductName);
        }

        [Fact]
        public void MissingLicenseFileGivesTheSharewareRule()
        {
            var license = new License(LicensePath, ProductVersion);

            AssertSharewareRule(license);
            Assert.False(license.IsInstalled);
            // With no file, AsBinary is empty and Validate(true) does not throw: the shareware
            // rule counts as valid.
            Assert.Empty(license.AsBinary());
            license.Validate(true);
        }

        [Theory]
        [InlineData("this is not xml")]
        [InlineData("<license licenseKey='AAAA' xmlns='http://www.syrilix.example/schemas/license9.9'><edition>Enterprise</edition></license>")]
        [InlineData("tampered")]
        public void InvalidOrTamperedLicenseFileIsRefused(string content)
        {
            // "tampered": a well-formed licence file whose key does not sign its evidences.
            File.WriteAllText(LicensePath, content == "tampered" ? LicenseXml(DateTime.Today.AddYears(1)) : content);

            var license = new License(LicensePath, ProductVersion);

            // IsInstalled reports that a file is present, so even a refused file counts as
            // installed while the edition falls back to shareware.
            Assert.True(license.IsInstalled);
            AssertSharewareRule(license);
            Assert.ThrowsAny<LicenseException>(() => license.Validate(true));
        }

        [Fact]
        public void RefusedLicenseIsNotInstalled()
        {
            var license = new License(LicensePath, ProductVersion);

            Assert.ThrowsAny<LicenseException>(() => license.Install(Encoding.UTF8.GetBytes(LicenseXml(DateTime.Today.AddYears(1)))));

            // A failed Install leaves no License.xml behind, and the object keeps the shareware
            // rule.
            Assert.False(File.Exists(LicensePath));
            AssertSharewareRule(license);
        }

        [Theory]
        [InlineData(-1, typeof(LicenseExpiredException))]
        [InlineData(0, typeof(InvalidSignatureException))]
        [InlineData(30, typeof(InvalidSignatureException))]
        public void ExpiryDateIsCheckedBeforeTheSignature(int daysFromToday, Type expectedException)
        {
            var document = new XmlDocument();
            document.LoadXml(LicenseXml(DateTime.Today.AddDays(daysFromToday)));
            var evidenceSet = new EvidenceSetXmlSerializer(LicenseFileVersions.All).CreateEvidenceSet(document);
            var identity = new ProductIdentity("CloudConnector", ProductVersion);

            // Yesterday's date raises LicenseExpiredException. Today and 30 days ahead pass the
            // expiry check and fail at the signature, so an expiry date of today is not yet
            // expired.
            var exception = Assert.ThrowsAny<LicenseException>(() => evidenceSet.CheckLicense(string.Empty, identity));

            Assert.IsType(expectedException, exception);
        }
    }
}
