/*
 * Declares an exception type adding nothing to Exception; its constructors forward an optional
 * message, inner exception or serialized state to the base, and the debugger treats it as non-user
 * code.
 */
using System;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Base
{
    [Serializable]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public class CorruptedMetabaseException : Exception
    {
        #region Construct
        public CorruptedMetabaseException()
        {
        }

        public CorruptedMetabaseException(string message) : base(message)
        {
        }

        public CorruptedMetabaseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; it lets the base restore message and inner exception when a
        /// serialized instance is rebuilt.
        /// </summary>
        protected CorruptedMetabaseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion
    }
}
