/*
 * Licence error raised for a deactivated licence. As a LicenseException subclass, it can be caught
 * with the other licence errors or on its own. The constructors forward to the base unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.License.Base.Exceptions
{
    /// <summary>
    /// The licence stands on the black list.
    /// </summary>
    [Serializable]
    public class DeactivatedLicenseException : LicenseException
    {
        public DeactivatedLicenseException()
        {
        }

        public DeactivatedLicenseException(string message)
            : base(message)
        {
        }

        public DeactivatedLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the exception when it is deserialized, which its [Serializable] mark requires.
        /// </summary>
        protected DeactivatedLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
