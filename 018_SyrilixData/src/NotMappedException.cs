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
    public class NotMappedException : Exception
    {
        #region Exception Constructors

        public NotMappedException()
        {
        }

        public NotMappedException(string message) : base(message)
        {
        }

        public NotMappedException(string message, Exception innerException) : base(message, innerException)
        {
        }

       /// <summary>
       /// Rebuilds the exception from SerializationInfo during deserialization.
       /// </summary>
       protected NotMappedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
