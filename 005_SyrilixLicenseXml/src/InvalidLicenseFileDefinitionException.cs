/*
 * Reports a license file whose root element has no usable license key: CreateEvidenceSet throws it
 * when the attribute named by LicenseKeyAttributeName is missing or empty.
 */
namespace Syrilix.License.Xml
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class InvalidLicenseFileDefinitionException : Exception
    {
        #region Constructors and Destructors

        public InvalidLicenseFileDefinitionException()
        {
        }

        public InvalidLicenseFileDefinitionException(string message)
            : base(message)
        {
        }

        public InvalidLicenseFileDefinitionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo when a serialized instance is read back.
        /// </summary>
        protected InvalidLicenseFileDefinitionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
