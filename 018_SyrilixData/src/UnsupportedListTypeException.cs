/*
 * Serializable exception type with the usual four constructors and no members of its own; handlers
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
    public class UnsupportedListTypeException : Exception
    {
        #region Constructors

        public UnsupportedListTypeException()
        {
        }

        public UnsupportedListTypeException(string message) : base(message)
        {
        }

        public UnsupportedListTypeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected UnsupportedListTypeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
