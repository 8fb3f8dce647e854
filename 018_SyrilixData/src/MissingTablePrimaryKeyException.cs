/*
 * Exception type with the usual four constructors and no members of its own, so handlers can only
 * tell it apart by its type.
 */
using System;
using System.Runtime.Serialization;


namespace Syrilix.Data
{
    public class MissingTablePrimaryKeyException : Exception
    {
        #region Constructors

        public MissingTablePrimaryKeyException()
        {
        }

        public MissingTablePrimaryKeyException(string message) : base(message)
        {
        }

        public MissingTablePrimaryKeyException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Takes SerializationInfo and StreamingContext and passes them to the base constructor.
        /// </summary>
        protected MissingTablePrimaryKeyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
