/*
 * Exception for mapping errors that can also carry the table and column involved.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Syrilix.Data
{
  [Serializable]
  [DebuggerNonUserCode]
  public class InvalidMappingException : Exception
  {
    private readonly string _columnName;
    private readonly string _tableName;

    public InvalidMappingException()
      : base()
    {
    }

    public InvalidMappingException(string message)
      : base(message)
    {
    }

    public InvalidMappingException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Only this constructor sets TableName and ColumnName; every other constructor, including
    /// deserialization, leaves them null.
    /// </summary>
    public InvalidMappingException(string tableName, string columnName, string message)
      : base(message)
    {
      _tableName = tableName;
      _columnName = columnName;
    }

    protected InvalidMappingException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }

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
