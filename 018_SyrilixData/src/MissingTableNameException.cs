/*
 * Serializable exception type with the usual four constructors and no members of its own; handlers
 * can only tell it apart by its type.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace Syrilix.Data
{
    [Serializable]
    [DebuggerNonUserCode]
    public class MissingTableNameException : Exception
    {
        #region Constructors

        public MissingTableNameException()
        {
        }

        public MissingTableNameException(string message) : base(message)
        {
        }

        public MissingTableNameException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo during deserialization.
        /// </summary>
        protected MissingTableNameException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
