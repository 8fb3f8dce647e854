/*
 * Exception thrown by ProductLicenseValidator when the product's SharePoint feature definition is
 * absent from the local farm, so no license file path can be derived.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint.Base.License
{
    [Serializable]
    public class FeatureNotInstalledException : Exception
    {
        public FeatureNotInstalledException()
        {
        }

        public FeatureNotInstalledException(string message) : base(message)
        {
        }

        public FeatureNotInstalledException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected FeatureNotInstalledException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
