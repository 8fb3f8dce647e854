/*
 * Licence error raised when a licence file lacks an entry that is asked for. It derives from
 * LicenseException, so it is caught with the other licence errors, and its constructors forward to
 * the base.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.License.Base.Exceptions
{
    /// <summary>
    /// A licence file lacks an evidence that is asked for.
    /// </summary>
    [Serializable]
    public class MissingEvidenceException : LicenseException
    {
        public MissingEvidenceException()
        {
        }

        public MissingEvidenceException(string message)
            : base(message)
        {
        }

        public MissingEvidenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception on deserialization by chaining to the base, as [Serializable]
        /// requires.
        /// </summary>
        protected MissingEvidenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
