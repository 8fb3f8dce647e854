/*
 * Serializable exception type with the usual four constructors; DataRowExtender.Values throws it
 * when a requested column name is missing from the table.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace Syrilix.Data
{
    [Serializable]
    [DebuggerNonUserCode]
    public class UnknownColumnException : Exception
    {
        #region Exception Constructors

        public UnknownColumnException()
        {
        }

        public UnknownColumnException(string message) : base(message)
        {
        }

        public UnknownColumnException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo during deserialization.
        /// </summary>
        protected UnknownColumnException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
