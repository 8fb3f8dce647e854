/*
 * Exception type with only message constructors; SqlInsertStatement throws it when an insert has
 * more fields than values or fewer.
 */
using System;


namespace Syrilix.Data
{
    public class InvalidSqlQueryException : Exception
    {
        public InvalidSqlQueryException(string message) : base(message)
        {
        }

        public InvalidSqlQueryException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
