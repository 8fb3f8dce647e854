using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// The exception that is thrown when data entity is not writable
    /// </summary>
    [Serializable]    
    [global::System.Diagnostics.DebuggerNonUserCode]
    public class DataEntityWriteException : Exception
    {
        #region Construct
        /// <summary>
        /// Constructor
        /// </summary>
        public DataEntityWriteException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DataEntityWriteException(string message) : base(message)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DataEntityWriteException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected DataEntityWriteException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
