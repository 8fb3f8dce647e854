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
    public class InvalidProviderSchemaException : Exception
    {
        #region Constructors

        public InvalidProviderSchemaException()
        {
        }

        public InvalidProviderSchemaException(string message) : base(message)
        {
        }

        public InvalidProviderSchemaException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected InvalidProviderSchemaException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
