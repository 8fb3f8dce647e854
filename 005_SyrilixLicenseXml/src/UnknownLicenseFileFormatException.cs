/*
 * Thrown by GetLicenseFileFormat when no configured definition fits: each one failed the xmlns
 * regex or was a variant skipped because variants were not requested, as also happens with an
 * empty definition list.
 */
namespace Syrilix.License.Xml
{
    using System;
    using System.Runtime.Serialization;

    using Syrilix.License.Base.Exceptions;

    [Serializable]
    public class UnknownLicenseFileFormatException : LicenseException
    {
        #region Constructors and Destructors

        public UnknownLicenseFileFormatException()
        {
        }

        public UnknownLicenseFileFormatException(string message)
            : base(message)
        {
        }

        public UnknownLicenseFileFormatException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected UnknownLicenseFileFormatException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
