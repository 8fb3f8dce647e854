/*
 * Exception for a mapping failure that can carry the table and column it concerns, which callers
 * read through two read-only properties.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Data
{
    [Serializable]
    [DebuggerNonUserCode]
    internal class InvalidMappingException : Exception
    {
        private readonly string _columnName;
        private readonly string _tableName;

        public InvalidMappingException()
        {
        }

        public InvalidMappingException(string message) : base(message)
        {
        }

        public InvalidMappingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Only this constructor sets the table and column, and its message comes last, unlike the
        /// other constructors where the message comes first.
        /// </summary>
        public InvalidMappingException(string tableName, string columnName, string message) : base(message)
        {
            _tableName = tableName;
            _columnName = columnName;
        }

        protected InvalidMappingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Null unless the table-and-column constructor was used, and the same holds for TableName.
        /// </summary>
        public string ColumnName
        {
            get { return _columnName; }
        }

        public string TableName
        {
            get { return _tableName; }
        }
    }
}
