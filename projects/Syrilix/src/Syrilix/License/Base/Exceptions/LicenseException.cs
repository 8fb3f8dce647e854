/*
 * Base type for licence errors, so catching it covers every subclass. Its four constructors follow
 * the standard exception pattern and pass the message, the inner exception and the serialization
 * data through to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.License.Base.Exceptions
{
    /// <summary>
    /// Base of every error that makes a licence unusable.
    /// </summary>
    [Serializable]
    public class LicenseException : Exception
    {
        public LicenseException()
        {
        }

        public LicenseException(string message)
            : base(message)
        {
        }

        public LicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Called during deserialization. Subclasses chain their own serialization constructors to
        /// this one.
        /// </summary>
        protected LicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
