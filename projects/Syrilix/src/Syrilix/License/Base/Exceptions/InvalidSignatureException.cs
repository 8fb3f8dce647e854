/*
 * Licence error raised when the licence key does not match the signed contents of the licence
 * file. It derives from LicenseException, and each constructor forwards straight to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.License.Base.Exceptions
{
    /// <summary>
    /// The licence key does not sign the evidences of the file.
    /// </summary>
    [Serializable]
    public class InvalidSignatureException : LicenseException
    {
        public InvalidSignatureException()
        {
        }

        public InvalidSignatureException(string message)
            : base(message)
        {
        }

        public InvalidSignatureException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor needed by the [Serializable] mark; the base restores the
        /// message and inner exception.
        /// </summary>
        protected InvalidSignatureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
