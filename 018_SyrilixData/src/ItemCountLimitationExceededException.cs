/*
 * Exception type that adds nothing to Exception beyond the usual four constructors, so handlers
 * can only tell it apart by its type.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace Syrilix.Data
{
    /// <summary>
    /// DebuggerNonUserCode makes the debugger step over these constructors.
    /// </summary>
    [Serializable]
    [DebuggerNonUserCode]
    public class ItemCountLimitationExceededException : Exception
    {
        #region Constructors

        public ItemCountLimitationExceededException()
        {
        }

        public ItemCountLimitationExceededException(string message)
            : base(message)
        {
        }

        public ItemCountLimitationExceededException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo during deserialization.
        /// </summary>
        protected ItemCountLimitationExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
