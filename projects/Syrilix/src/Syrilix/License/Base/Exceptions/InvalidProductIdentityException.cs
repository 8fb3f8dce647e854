/*
 * Licence error for a licence issued to another product or version. It is a LicenseException
 * subtype, so it can be handled alone or with every other licence error. The constructors pass
 * through to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.License.Base.Exceptions
{
    /// <summary>
    /// The licence is issued for another product or version.
    /// </summary>
    [Serializable]
    public class InvalidProductIdentityException : LicenseException
    {
        public InvalidProductIdentityException()
        {
        }

        public InvalidProductIdentityException(string message)
            : base(message)
        {
        }

        public InvalidProductIdentityException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Used when the exception is deserialized; the base restores its stored state.
        /// </summary>
        protected InvalidProductIdentityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
