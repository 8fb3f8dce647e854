/*
 * Serializable exception type with the usual four constructors and no members of its own, so
 * handlers can only tell it apart by its type.
 */
using System;
using System.Runtime.Serialization;


namespace Syrilix.Data
{    
    [Serializable]
    public class InvalidConnectionStringException : Exception
    {
        #region Constructors

        public InvalidConnectionStringException()
        {
        }

        public InvalidConnectionStringException(string message) : base(message)
        {
        }

        public InvalidConnectionStringException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo during deserialization.
        /// </summary>
        protected InvalidConnectionStringException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
