/*
 * Licence error raised once the licence's expiry date has passed. It derives from
 * LicenseException, so general licence handlers also catch it. The constructors only forward.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.License.Base.Exceptions
{
    /// <summary>
    /// The expiry date of the licence has passed.
    /// </summary>
    [Serializable]
    public class LicenseExpiredException : LicenseException
    {
        public LicenseExpiredException()
        {
        }

        public LicenseExpiredException(string message)
            : base(message)
        {
        }

        public LicenseExpiredException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; the base restores the message and inner exception.
        /// </summary>
        protected LicenseExpiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
