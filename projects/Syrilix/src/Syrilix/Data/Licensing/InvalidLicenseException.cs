/*
 * An exception deriving from LicenseException, with constructors taking nothing, a message, or a
 * message and inner exception, plus the protected one used to deserialize an instance.
 */
using System;
using System.Runtime.Serialization;
using Syrilix.License.Base.Exceptions;

namespace Syrilix.Data.Licensing
{
    /// <summary>
    /// The installed licence failed its check; the message tells why.
    /// </summary>
    [Serializable]
    public class InvalidLicenseException : LicenseException
    {
        public InvalidLicenseException()
        {
        }

        public InvalidLicenseException(string message)
            : base(message)
        {
        }

        public InvalidLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected InvalidLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
