/*
 * Reports that a license file declares the namespace of a definition marked IsObsolete;
 * GetLicenseFileFormat throws it on the first such match instead of returning that definition, so
 * reading stops there.
 */
namespace Syrilix.License.Xml
{
    using System;
    using System.Runtime.Serialization;

    using Syrilix.License.Base.Exceptions;
    using Syrilix.License.Xml.Resources;

    [Serializable]
    public class ObsoleteLicenseFileFormatException : LicenseException
    {
        #region Constructors and Destructors

        public ObsoleteLicenseFileFormatException()
        {
        }

        /// <summary>
        /// Formats the ObsoleteLicenseFileFormat resource with the definition's Version; a null
        /// definition fails before the base constructor runs.
        /// </summary>
        public ObsoleteLicenseFileFormatException(IXmlLicenseFileDefinition licenseFileDefinition)
            : base(string.Format(Messages.ObsoleteLicenseFileFormat, licenseFileDefinition.Version))
        {
        }

        public ObsoleteLicenseFileFormatException(string message)
            : base(message)
        {
        }

        public ObsoleteLicenseFileFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ObsoleteLicenseFileFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
