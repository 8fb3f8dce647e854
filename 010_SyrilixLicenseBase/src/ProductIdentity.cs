/*
 * Identifies a product by an id and a four-part version, in which any part may be the wildcard,
 * written as "*" and stored as LicenseContext.WildcardRepresentation. Identities are read and
 * written in a plain "id,major.minor.build.revision" form or an <id>/<version> element form. They
 * are ordered by ordinal id, then version. Every constructor rejects version parts above the
 * wildcard value. Matches requires equal ids and leaves the version check to VersionExtender.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Syrilix.License.Base
{
    [Serializable]
    public class ProductIdentity : IFormattable, IComparable
    {
        private const string BUILD_NUMBER_MATCH_GROUP = "BuildNumber";
        private const string MAJOR_VERSION_MATCH_GROUP = "MajorVersion";
        private const string MINOR_VERSION_MATCH_GROUP = "MinorVersion";
        private const string PLAIN_FORMAT_STRING = "plain";
        private const string PRODUCT_IDENTIFIER_STRING_FORMAT = "{0},{1}.{2}.{3}.{4}";
        private const string PRODUCT_IDENTIFIER_XML_FORMAT = "{0}  <id>{1}</id>{0}  <version>{2}.{3}.{4}.{5}</version>{0}";
        /// <summary>
        /// Plain form: an id with no spaces, a comma with optional spaces around it, then four
        /// parts of digits or "*", for example "Prod,1.2.*.0".
        /// </summary>
        private const string PRODUCT_IDENTITY_REGEX_STRING = @"^(?<ProductId>\S+)\s*,\s*(?<MajorVersion>(\d|\*)+)\.(?<MinorVersion>(\d|\*)+)\.(?<BuildNumber>(\d|\*)+)\.(?<RevisionNumber>(\d|\*)+)$";
        /// <summary>
        /// Element form: an &lt;id&gt; element followed by a &lt;version&gt; element, with any
        /// whitespace around them.
        /// </summary>
        private const string PRODUCT_IDENTITY_REGEX_XML = @"\s*<id.*>(?<ProductId>.+)\s*</id>\s*<version.*>(?<MajorVersion>(\d|\*)+)\.(?<MinorVersion>(\d|\*)+)\.(?<BuildNumber>(\d|\*)+)\.(?<RevisionNumber>(\d|\*)+)</version>\s*";
        private const string PRODUCT_ID_MATCH_GROUP = "ProductId";
        private const string REVISION_NUMBER_MATCH_GROUP = "RevisionNumber";
        private const string VERSION_REGEX = @"(?<MajorVersion>(\d|\*)+)\.(?<MinorVersion>(\d|\*)+)\.(?<BuildNumber>(\d|\*)+)\.(?<RevisionNumber>(\d|\*)+)";
        private const string VERSION_WILDCARD = "*";

        public ProductIdentity(string productId, Version version)
        {
            CheckVersion(version);
            ProductId = productId;
            Version = version;
        }

        public ProductIdentity(string productId, string version)
        {
            if (string.IsNullOrEmpty(productId))
            {
                throw new ArgumentNullException("productId");
            }
            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }

            // Turning the text into a Version is left to VersionExtender.ToVersion; the result
            // must still pass CheckVersion.
            var versionAsVersion = VersionExtender.ToVersion(version);
            
            CheckVersion(versionAsVersion);

            ProductId = productId;
            Version = versionAsVersion;
        }

        public ProductIdentity(string productId, string major, string minor, string build, string revision)
        {
            ProductId = productId;

            // "*" maps to the wildcard value; any other text goes through int.Parse, which throws
            // FormatException for text that is not a number.
            int majorNumber = GetVersionNumber(major);
            int minorNumber = GetVersionNumber(minor);
            int buildNumber = GetVersionNumber(build);
            int revisionNumber = GetVersionNumber(revision);

            var version = new Version(majorNumber, minorNumber, buildNumber, revisionNumber);
            CheckVersion(version);

            Version = version;
        }

        public string ProductId { get; set; }

        public Version Version { get; set; }

        #region IComparable Members

        public static bool operator ==(ProductIdentity x, ProductIdentity y)
        {
            // A null left side equals only a null right side; a non-null left side goes through
            // CompareTo, which ranks any identity above null.
            if ((object) x == null)
            {
                return (object) y == null;
            }

            return x.CompareTo(y) == 0;
        }

        public static bool operator !=(ProductIdentity x, ProductIdentity y)
        {
            if ((object) x == null)
            {
                return (object) y != null;
            }

            return x.CompareTo(y) != 0;
        }

        public static bool operator <(ProductIdentity x, ProductIdentity y)
        {
            if ((object) x == null)
            {
                return (object) y != null;
            }

            return x.CompareTo(y) < 0;
        }

        public static bool operator >(ProductIdentity x, ProductIdentity y)
        {
            if ((object) x == null)
            {
                return (object) y != null;
            }

            return x.CompareTo(y) > 0;
        }

        public static ProductIdentity Parse(string stringProductIdentity)
        {
            // Tries the plain form first, then the element form; if neither matches, an
            // ArgumentException names the input.
            ProductIdentity productIdentity = ParseProductIdentity(stringProductIdentity, PRODUCT_IDENTITY_REGEX_STRING) ?? ParseProductIdentity(stringProductIdentity, PRODUCT_IDENTITY_REGEX_XML);

            if (productIdentity == null)
            {
                throw new ArgumentException(string.Format(Resources.Messages.InvalidProductId, stringProductIdentity));
            }

            return productIdentity;
        }

        #endregion

        #region Object Overrides

        public override bool Equals(object obj)
        {
            // Equal when CompareTo gives 0, meaning the same id and version; GetHashCode uses
            // those same two fields.
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            return ProductId.GetHashCode() ^ Version.GetHashCode();
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            var identity = obj as ProductIdentity;
            if (identity == null)
            {
                // Anything that is not a ProductIdentity, including null, sorts before this one.
                return 1;
            }

            int nameComparrisionValue = String.Compare(ProductId, identity.ProductId, StringComparison.Ordinal);
            if (nameComparrisionValue == 0) // Product names are the same
            {
                return Version.CompareTo(identity.Version);
            }

            return nameComparrisionValue;
        }

        #endregion

        public byte[] GetChecksum()
        {
            // Hashes the id and Version's text, where a wildcard appears as its number, for
            // example "1.2.4000.0" with the default setting.
            return HashGenerator.CalculateHashCode(ProductId, Version);
        }

        public bool Matches(ProductIdentity productIdentity)
        {
            if (productIdentity == null)
            {
                throw new ArgumentNullException("productIdentity");
            }
            if (productIdentity.ProductId != ProductId)
            {
                return false;
            }

            // Passes the argument's version first and this identity's version second, together
            // with the current wildcard value.
            return VersionExtender.Matches(productIdentity.Version, Version, LicenseContext.WildcardRepresentation);
        }


        public string ToString(string format)
        {
            int major = Version.Major;
            int minor = Version.Minor;
            int build = Version.Build;
            int revision = Version.Revision;

            // Returns one version part chosen by name, with the wildcard shown as "*"; a format
            // that is not recognized gives the empty string.
            if (format == "revisionNumber")
            {
                if (revision != LicenseContext.WildcardRepresentation)
                {
                    return revision.ToString(CultureInfo.InvariantCulture);
                }

                return "*";
            }

            if (format == "buildNumber")
            {
                if (build != LicenseContext.WildcardRepresentation)
                {
                    return build.ToString(CultureInfo.InvariantCulture);
                }

                return "*";
            }

            if (format == "minor")
            {
                if (minor != LicenseContext.WildcardRepresentation)
                {
                    return minor.ToString(CultureInfo.InvariantCulture);
                }

                return "*";
            }

            if (format == "major")
            {
                if (major != LicenseContext.WildcardRepresentation)
                {
                    return major.ToString(CultureInfo.InvariantCulture);
                }

                return "*";
            }

            return string.Empty;
        }

        #region IFormattable Members

        public override string ToString()
        {
            return ToString(null, null);
        }

        /// <summary>
        /// formatProvider is not used.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            string major = GetVersionString(Version.Major);
            string minor = GetVersionString(Version.Minor);
            string build = GetVersionString(Version.Build);
            string revision = GetVersionString(Version.Revision);

            if (format == PLAIN_FORMAT_STRING)
            {
                // "plain" gives text such as "Prod,1.2.*.0"; any other format, including null from
                // ToString(), gives the element form with the id XML-encoded.
                return string.Format(PRODUCT_IDENTIFIER_STRING_FORMAT, ProductId, major, minor, build, revision);
            }

            return string.Format(PRODUCT_IDENTIFIER_XML_FORMAT, Environment.NewLine, XmlUtility.Encode(ProductId), major, minor, build, revision);
        }

        #endregion

        private static ProductIdentity ParseProductIdentity(string stringProductIdentity, string regex)
        {
            Match result = Regex.Match(stringProductIdentity, regex);
            if (!result.Success)
            {
                return null;
            }

            string productId = result.Groups[PRODUCT_ID_MATCH_GROUP].Value;

            // The id is decoded whichever form matched, which undoes the encoding done when
            // writing the element form.
            productId = XmlUtility.Decode(productId);

            int major = ReadVersionNumber(result, MAJOR_VERSION_MATCH_GROUP);
            int minor = ReadVersionNumber(result, MINOR_VERSION_MATCH_GROUP);
            int build = ReadVersionNumber(result, BUILD_NUMBER_MATCH_GROUP);
            int revision = ReadVersionNumber(result, REVISION_NUMBER_MATCH_GROUP);

            var version = new Version(major, minor, build, revision);

            return new ProductIdentity(productId, version);
        }

        private static void CheckVersion(Version version)
        {
            // A part may equal the wildcard value but not exceed it: with the default of 4000, a
            // part of 4001 is rejected.
            if (version.Major > LicenseContext.WildcardRepresentation || version.Minor > LicenseContext.WildcardRepresentation || version.Revision > LicenseContext.WildcardRepresentation || version.Build > LicenseContext.WildcardRepresentation)
            {
                throw new ArgumentException(string.Format(Resources.Messages.InvalidVersionNumber, version, LicenseContext.WildcardRepresentation));
            }
        }

        private static int GetVersionNumber(string stringValue)
        {
            if (stringValue == VERSION_WILDCARD) return LicenseContext.WildcardRepresentation;
            return int.Parse(stringValue);
        }

        private static string GetVersionString(int version)
        {
            if (version != LicenseContext.WildcardRepresentation)
            {
                return version.ToString(CultureInfo.InvariantCulture);
            }
            return VERSION_WILDCARD;
        }

        private static int ReadVersionNumber(Match match, string matchGroup)
        {
            return GetVersionNumber(match.Groups[matchGroup].Value);
        }
    }
}
