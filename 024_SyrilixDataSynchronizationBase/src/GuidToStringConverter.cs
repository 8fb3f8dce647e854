/*
 * Converts a value for a string target column to its text form, limited to the column's MaxLength.
 */
using System;
using System.Data;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
  internal class GuidToStringConverter : IDataColumnConverter
  {
    public object Convert(DataColumn sourceColumn, DataColumn targetColumn, object value)
    {
      ErrorHandling.CheckForNull(@"sourceColumn", sourceColumn);
      ErrorHandling.CheckForNull(@"targetColumn", targetColumn);

      // Null and DBNull pass through when the target allows nulls; otherwise an empty string is
      // stored.
      if (value == null) return targetColumn.AllowDBNull ? null : (object)String.Empty;
      if (value == DBNull.Value) return targetColumn.AllowDBNull ? DBNull.Value : (object)String.Empty;

      var stringValue = value.ToString();
      // A MaxLength of -1 means the column sets no limit, so the full text is returned.
      if (targetColumn.MaxLength == -1) return stringValue;
      return stringValue.SubstringOrAll(0, targetColumn.MaxLength);
    }
  }
}
