/*
 * Serializable exception type with the usual four constructors and no members of its own, so
 * handlers can only tell it apart by its type.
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
    public class ODataRequestException : Exception
    {
        #region Constructors

        public ODataRequestException()
        {
        }

        public ODataRequestException(string message)
            : base(message)
        {
        }

        public ODataRequestException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ODataRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
