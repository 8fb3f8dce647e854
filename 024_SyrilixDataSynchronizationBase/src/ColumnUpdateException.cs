/*
 * Exception type adding no state or behavior of its own; each constructor passes its arguments
 * unchanged to Exception.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Base
{
    [Serializable]
    [DebuggerNonUserCode]
    public class ColumnUpdateException : Exception
    {
        public ColumnUpdateException()
        {
        }

        public ColumnUpdateException(string message) : base(message)
        {
        }

        public ColumnUpdateException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Called during deserialization; the base constructor restores message and inner exception
        /// from info.
        /// </summary>
        protected ColumnUpdateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
