/*
 * Thrown by AppLicense.ValidateResponse for a trial license that is flagged expired or whose
 * expiry date is past or unparsable, since a failed parse leaves DateTime.MinValue.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace Syrilix.SharePoint
{
    [Serializable]
    [DebuggerNonUserCode()]
    public class LicenseExpiredException : Exception
    {
        public LicenseExpiredException() { }

        public LicenseExpiredException(string message) : base(message) { }

        public LicenseExpiredException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected LicenseExpiredException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
