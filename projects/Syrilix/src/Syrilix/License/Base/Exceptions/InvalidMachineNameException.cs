/*
 * Licence error for a licence issued to another machine. It derives from LicenseException, so
 * handlers for licence errors in general also catch it. Each constructor only forwards to the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.License.Base.Exceptions
{
    /// <summary>
    /// The licence is not issued for this machine.
    /// </summary>
    [Serializable]
    public class InvalidMachineNameException : LicenseException
    {
        public InvalidMachineNameException()
        {
        }

        public InvalidMachineNameException(string message)
            : base(message)
        {
        }

        public InvalidMachineNameException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor, chained to the base so the stored message and inner
        /// exception come back.
        /// </summary>
        protected InvalidMachineNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
