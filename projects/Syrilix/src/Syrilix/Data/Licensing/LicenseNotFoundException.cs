/*
 * A kind of InvalidLicenseException that takes only a message, plus the protected constructor used
 * when it is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Licensing
{
    /// <summary>No licence was found for the current user.</summary>
    [Serializable]
    public class LicenseNotFoundException : InvalidLicenseException
    {
        public LicenseNotFoundException(string message) : base(message)
        {
        }

        protected LicenseNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
