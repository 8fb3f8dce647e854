/*
 * Thrown by AppLicense.ValidateResponse when the response cannot be parsed, its product id does
 * not match, or the license is invalid, free or a disallowed test license.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.SharePoint
{
    [Serializable]
    [DebuggerNonUserCode()]
    public class AppLicenseValidateException : Exception
    {

        public AppLicenseValidateException() { }

        public AppLicenseValidateException(string message) : base(message) { }

        public AppLicenseValidateException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Serialization constructor, which the Serializable attribute relies on.
        /// </summary>
        protected AppLicenseValidateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
